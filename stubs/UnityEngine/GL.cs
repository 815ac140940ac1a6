// Stand-in for UnityEngine.GL (Unity 4 API): immediate drawing that draws nothing; each Begin/End logs "GL" and its rectangle.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GL
	{
		public const int LINES = 1;
		public const int TRIANGLES = 4;
		public const int TRIANGLE_STRIP = 5;
		public const int QUADS = 7;

		enum E_SPACE { WORLD, ORTHO, PIXEL }

		static E_SPACE space;
		static Stack<E_SPACE> stack = new Stack<E_SPACE>();
		static Vector3 min, max;
		static int count;

		public static void PushMatrix() { stack.Push( space ); }
		public static void PopMatrix() { space = stack.Count > 0 ? stack.Pop() : E_SPACE.WORLD; }
		public static void LoadOrtho() { space = E_SPACE.ORTHO; }
		public static void LoadPixelMatrix() { space = E_SPACE.PIXEL; }

		public static void Begin( int mode ) { count = 0; }
		public static void Color( Color c ) {}
		public static void Vertex3( float x, float y, float z ) { Vertex( new Vector3( x, y, z ) ); }

		public static void Vertex( Vector3 v )
		{
			min = count == 0 ? v : new Vector3( Mathf.Min( min.x, v.x ), Mathf.Min( min.y, v.y ), Mathf.Min( min.z, v.z ) );
			max = count == 0 ? v : new Vector3( Mathf.Max( max.x, v.x ), Mathf.Max( max.y, v.y ), Mathf.Max( max.z, v.z ) );
			count++;
		}

		// ortho: 0..1 over the viewport; pixel: pixels of the viewport; else world points seen by the rendering camera
		public static void End()
		{
			Camera cam = Camera.current ?? Camera.main;
			Rect view = cam != null ? cam.pixelRect : new Rect( 0f, 0f, Screen.width, Screen.height );
			if ( count == 0 )
				return;
			if ( space == E_SPACE.ORTHO )
				Engine.record( "GL", new Rect( view.x + min.x * view.width, view.y + min.y * view.height, ( max.x - min.x ) * view.width, ( max.y - min.y ) * view.height ) );
			else if ( space == E_SPACE.PIXEL )
				Engine.record( "GL", new Rect( view.x + min.x, view.y + min.y, max.x - min.x, max.y - min.y ) );
			else if ( cam != null )
				Graphics.project( cam, min, max, "GL" );
		}

		internal static void reset()
		{
			space = E_SPACE.WORLD;
			stack.Clear();
			count = 0;
		}
	}
}
