// Stand-in for UnityEngine.Bounds (Unity 4 API): real math, only the members the game calls.
using System.Globalization;

namespace UnityEngine
{
	public struct Bounds
	{
		Vector3 m_Center, m_Extents;

		public Bounds( Vector3 center, Vector3 size ) { m_Center = center; m_Extents = size * 0.5f; }

		public Vector3 min { get { return m_Center - m_Extents; } set { SetMinMax( value, max ); } }
		public Vector3 max { get { return m_Center + m_Extents; } set { SetMinMax( min, value ); } }

		public void SetMinMax( Vector3 min, Vector3 max ) { m_Extents = ( max - min ) * 0.5f; m_Center = min + m_Extents; }
		public void Encapsulate( Vector3 p ) { Vector3 a = min, b = max; SetMinMax( new Vector3( Mathf.Min( a.x, p.x ), Mathf.Min( a.y, p.y ), Mathf.Min( a.z, p.z ) ), new Vector3( Mathf.Max( b.x, p.x ), Mathf.Max( b.y, p.y ), Mathf.Max( b.z, p.z ) ) ); }

		public override string ToString() { return string.Format( CultureInfo.InvariantCulture, "Center: {0}, Extents: {1}", m_Center, m_Extents ); }
	}
}
