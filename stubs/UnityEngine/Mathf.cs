// Stand-in for UnityEngine.Mathf (Unity 4 API): real math, only the members the game calls.
using System;

namespace UnityEngine
{
	public struct Mathf
	{
		public const float PI = 3.14159274f;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = 0.0174532924f;
		public const float Rad2Deg = 57.29578f;
		public static readonly float Epsilon = float.Epsilon;

		public static float Sin( float f ) { return (float)Math.Sin( f ); }
		public static float Cos( float f ) { return (float)Math.Cos( f ); }
		public static float Tan( float f ) { return (float)Math.Tan( f ); }
		public static float Atan2( float y, float x ) { return (float)Math.Atan2( y, x ); }
		public static float Sqrt( float f ) { return (float)Math.Sqrt( f ); }
		public static float Abs( float f ) { return Math.Abs( f ); }
		public static int Abs( int v ) { return Math.Abs( v ); }
		public static float Min( float a, float b ) { return a < b ? a : b; }
		public static int Min( int a, int b ) { return a < b ? a : b; }
		public static float Min( params float[] v ) { if ( v.Length == 0 ) return 0f; float m = v[0]; for ( int i = 1; i < v.Length; ++i ) if ( v[i] < m ) m = v[i]; return m; }
		public static int Min( params int[] v ) { if ( v.Length == 0 ) return 0; int m = v[0]; for ( int i = 1; i < v.Length; ++i ) if ( v[i] < m ) m = v[i]; return m; }
		public static float Max( float a, float b ) { return a > b ? a : b; }
		public static int Max( int a, int b ) { return a > b ? a : b; }
		public static float Max( params float[] v ) { if ( v.Length == 0 ) return 0f; float m = v[0]; for ( int i = 1; i < v.Length; ++i ) if ( v[i] > m ) m = v[i]; return m; }
		public static int Max( params int[] v ) { if ( v.Length == 0 ) return 0; int m = v[0]; for ( int i = 1; i < v.Length; ++i ) if ( v[i] > m ) m = v[i]; return m; }
		public static float Pow( float f, float p ) { return (float)Math.Pow( f, p ); }
		public static float Log( float f ) { return (float)Math.Log( f ); }
		public static float Floor( float f ) { return (float)Math.Floor( f ); }
		public static float Ceil( float f ) { return (float)Math.Ceiling( f ); }
		public static float Round( float f ) { return (float)Math.Round( f ); }
		public static int FloorToInt( float f ) { return (int)Math.Floor( f ); }
		public static int CeilToInt( float f ) { return (int)Math.Ceiling( f ); }
		public static int RoundToInt( float f ) { return (int)Math.Round( f ); }
		public static float Sign( float f ) { return f >= 0f ? 1f : -1f; }
		public static float Clamp( float v, float min, float max ) { return v < min ? min : ( v > max ? max : v ); }
		public static int Clamp( int v, int min, int max ) { return v < min ? min : ( v > max ? max : v ); }
		public static float Clamp01( float v ) { return v < 0f ? 0f : ( v > 1f ? 1f : v ); }
		public static float Lerp( float a, float b, float t ) { return a + ( b - a ) * Clamp01( t ); }
		public static float Repeat( float t, float length ) { return t - Floor( t / length ) * length; }
		public static bool Approximately( float a, float b ) { return Math.Abs( b - a ) < Max( 1e-06f * Max( Math.Abs( a ), Math.Abs( b ) ), Epsilon * 8f ); }
	}
}
