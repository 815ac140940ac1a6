// Stand-in for UnityEngine.Color (Unity 4 API): real math, only the members the game calls.
using System.Globalization;

namespace UnityEngine
{
	public struct Color
	{
		public float r, g, b, a;

		public Color( float r, float g, float b, float a ) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color( float r, float g, float b ) { this.r = r; this.g = g; this.b = b; a = 1f; }

		public static Color black { get { return new Color( 0f, 0f, 0f, 1f ); } }
		public static Color white { get { return new Color( 1f, 1f, 1f, 1f ); } }
		public static Color red { get { return new Color( 1f, 0f, 0f, 1f ); } }
		public static Color green { get { return new Color( 0f, 1f, 0f, 1f ); } }
		public static Color yellow { get { return new Color( 1f, 0.921568632f, 0.0156862754f, 1f ); } }
		public static Color gray { get { return new Color( 0.5f, 0.5f, 0.5f, 1f ); } }

		public static Color operator -( Color x, Color y ) { return new Color( x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a ); }
		public static bool operator ==( Color x, Color y ) { Color d = x - y; return d.r * d.r + d.g * d.g + d.b * d.b + d.a * d.a < 9.99999944e-11f; }
		public static bool operator !=( Color x, Color y ) { return !( x == y ); }

		public override bool Equals( object o ) { if ( !( o is Color ) ) return false; Color c = (Color)o; return r.Equals( c.r ) && g.Equals( c.g ) && b.Equals( c.b ) && a.Equals( c.a ); }
		public override int GetHashCode() { return r.GetHashCode() ^ g.GetHashCode() << 2 ^ b.GetHashCode() >> 2 ^ a.GetHashCode() >> 1; }
		public override string ToString() { return string.Format( CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a ); }
	}
}
