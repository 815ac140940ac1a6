// Stand-in for UnityEngine.Graphics (Unity 4 API): draws nothing; logs each mesh's texture and screen rectangle per camera.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Graphics
	{
		class CQueued
		{
			public string name;
			public Vector3 min, max;
			public int layer;
			public Camera camera;
		}

		static List<CQueued> queue = new List<CQueued>();

		// queued for this frame's rendering: drawn by the given camera, or by every camera whose culling mask has the layer
		public static void DrawMesh( Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera )
		{
			if ( mesh == null )
				throw new ArgumentNullException( "mesh" );
			if ( material == null )
				throw new ArgumentNullException( "material" );
			CQueued q = new CQueued { name = nameOf( material ), layer = layer, camera = camera };
			if ( worldBounds( mesh, matrix, out q.min, out q.max ) )
				queue.Add( q );
		}

		// drawn at once with the material of the last SetPass, by the camera rendering now
		public static void DrawMeshNow( Mesh mesh, Matrix4x4 matrix )
		{
			Vector3 min, max;
			Camera cam = Camera.current ?? Camera.main;
			if ( cam != null && worldBounds( mesh, matrix, out min, out max ) )
				project( cam, min, max, nameOf( Material.current ) );
		}

		internal static void render( Camera cam )
		{
			foreach ( CQueued q in queue )
				if ( q.camera == cam || ( q.camera == null && ( cam.cullingMask & ( 1 << q.layer ) ) != 0 ) )
					project( cam, q.min, q.max, q.name );
		}

		internal static void clear() { queue.Clear(); }

		static string nameOf( Material m )
		{
			if ( m == null )
				return "";
			// a material named for what it draws (a text's) names the record before its texture
			if ( m.name != "" )
				return m.name;
			Texture t = m.mainTexture;
			if ( t != null && t.name != "" )
				return t.name;
			return m.shader == null ? "" : m.shader.name;
		}

		static bool worldBounds( Mesh mesh, Matrix4x4 matrix, out Vector3 min, out Vector3 max )
		{
			Bounds b = mesh.bounds;
			min = max = matrix.MultiplyPoint3x4( b.min );
			if ( mesh.vertexCount == 0 )
				return false;
			for ( int i = 0; i < 8; ++i )
			{
				Vector3 p = matrix.MultiplyPoint3x4( new Vector3( ( i & 1 ) == 0 ? b.min.x : b.max.x, ( i & 2 ) == 0 ? b.min.y : b.max.y, ( i & 4 ) == 0 ? b.min.z : b.max.z ) );
				min = new Vector3( Mathf.Min( min.x, p.x ), Mathf.Min( min.y, p.y ), Mathf.Min( min.z, p.z ) );
				max = new Vector3( Mathf.Max( max.x, p.x ), Mathf.Max( max.y, p.y ), Mathf.Max( max.z, p.z ) );
			}
			return true;
		}

		// the screen rectangle of a world box; nothing is logged when the camera can't see it
		internal static void project( Camera cam, Vector3 min, Vector3 max, string name )
		{
			Vector3 lo = new Vector3( float.MaxValue, float.MaxValue, float.MaxValue ), hi = -lo;
			for ( int i = 0; i < 8; ++i )
			{
				Vector3 s = cam.WorldToScreenPoint( new Vector3( ( i & 1 ) == 0 ? min.x : max.x, ( i & 2 ) == 0 ? min.y : max.y, ( i & 4 ) == 0 ? min.z : max.z ) );
				lo = new Vector3( Mathf.Min( lo.x, s.x ), Mathf.Min( lo.y, s.y ), Mathf.Min( lo.z, s.z ) );
				hi = new Vector3( Mathf.Max( hi.x, s.x ), Mathf.Max( hi.y, s.y ), Mathf.Max( hi.z, s.z ) );
			}
			Rect r = cam.pixelRect;
			if ( hi.z < cam.nearClipPlane || lo.z > cam.farClipPlane || hi.x < r.xMin || lo.x > r.xMax || hi.y < r.yMin || lo.y > r.yMax )
				return;
			Engine.record( name, new Rect( lo.x, lo.y, hi.x - lo.x, hi.y - lo.y ) );
		}
	}
}
