// Stand-in for UnityEngine.Quaternion (Unity 4 API): real math, only the members the game calls.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion( float x, float y, float z, float w ) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion( 0f, 0f, 0f, 1f ); } }

		// Unity order: rotate about z, then x, then y (q = qy * qx * qz)
		public static Quaternion Euler( float ex, float ey, float ez )
		{
			float hx = ex * Mathf.Deg2Rad * 0.5f, hy = ey * Mathf.Deg2Rad * 0.5f, hz = ez * Mathf.Deg2Rad * 0.5f;
			Quaternion qx = new Quaternion( (float)Math.Sin( hx ), 0f, 0f, (float)Math.Cos( hx ) );
			Quaternion qy = new Quaternion( 0f, (float)Math.Sin( hy ), 0f, (float)Math.Cos( hy ) );
			Quaternion qz = new Quaternion( 0f, 0f, (float)Math.Sin( hz ), (float)Math.Cos( hz ) );
			return qy * qx * qz;
		}

		public Vector3 eulerAngles
		{
			get
			{
				float m12 = 2f * ( y * z - w * x );
				float ex, ey, ez;
				if ( m12 < 0.999999f && m12 > -0.999999f )
				{
					ex = (float)Math.Asin( -m12 );
					ey = (float)Math.Atan2( 2f * ( x * z + w * y ), 1f - 2f * ( x * x + y * y ) );
					ez = (float)Math.Atan2( 2f * ( x * y + w * z ), 1f - 2f * ( x * x + z * z ) );
				}
				else
				{
					ex = m12 < 0f ? Mathf.PI / 2f : -Mathf.PI / 2f;
					ey = (float)Math.Atan2( -2f * ( x * z - w * y ), 1f - 2f * ( y * y + z * z ) );
					ez = 0f;
				}
				return new Vector3( wrap( ex * Mathf.Rad2Deg ), wrap( ey * Mathf.Rad2Deg ), wrap( ez * Mathf.Rad2Deg ) );
			}
		}
		static float wrap( float a ) { a = Mathf.Repeat( a, 360f ); return a >= 360f ? 0f : a; }

		public static Quaternion Inverse( Quaternion q ) { return new Quaternion( -q.x, -q.y, -q.z, q.w ); }
		public static float Dot( Quaternion a, Quaternion b ) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

		public static Quaternion operator *( Quaternion l, Quaternion r )
		{
			return new Quaternion( l.w * r.x + l.x * r.w + l.y * r.z - l.z * r.y, l.w * r.y + l.y * r.w + l.z * r.x - l.x * r.z,
				l.w * r.z + l.z * r.w + l.x * r.y - l.y * r.x, l.w * r.w - l.x * r.x - l.y * r.y - l.z * r.z );
		}
		public static Vector3 operator *( Quaternion q, Vector3 v )
		{
			float x2 = q.x * 2f, y2 = q.y * 2f, z2 = q.z * 2f;
			float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2, xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
			float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
			return new Vector3( ( 1f - ( yy + zz ) ) * v.x + ( xy - wz ) * v.y + ( xz + wy ) * v.z,
				( xy + wz ) * v.x + ( 1f - ( xx + zz ) ) * v.y + ( yz - wx ) * v.z,
				( xz - wy ) * v.x + ( yz + wx ) * v.y + ( 1f - ( xx + yy ) ) * v.z );
		}
		public static bool operator ==( Quaternion a, Quaternion b ) { return Dot( a, b ) > 0.999999f; }
		public static bool operator !=( Quaternion a, Quaternion b ) { return !( a == b ); }

		public override bool Equals( object o ) { if ( !( o is Quaternion ) ) return false; Quaternion q = (Quaternion)o; return x.Equals( q.x ) && y.Equals( q.y ) && z.Equals( q.z ) && w.Equals( q.w ); }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2 ^ w.GetHashCode() >> 1; }
		public override string ToString() { return string.Format( CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w ); }
	}
}
