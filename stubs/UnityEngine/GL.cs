// Stand-in for UnityEngine.GL (Unity 4 API): immediate drawing that draws nothing; each Begin/End logs "GL" and its rectangle.
namespace UnityEngine
{
	public sealed class GL
	{
		public const int LINES = 1;

		static Vector3 min, max;
		static int count;

		public static void Begin( int mode ) { count = 0; }

		public static void Vertex( Vector3 v )
		{
			min = count == 0 ? v : new Vector3( Mathf.Min( min.x, v.x ), Mathf.Min( min.y, v.y ), Mathf.Min( min.z, v.z ) );
			max = count == 0 ? v : new Vector3( Mathf.Max( max.x, v.x ), Mathf.Max( max.y, v.y ), Mathf.Max( max.z, v.z ) );
			count++;
		}

		// world points seen by the rendering camera
		public static void End()
		{
			Camera cam = Camera.current ?? Camera.main;
			if ( count > 0 && cam != null )
				Graphics.project( cam, min, max, "GL" );
		}
	}
}
