// Stand-in for UnityEngine.Mesh (Unity 4 API): vertex, uv and triangle arrays with real bounds.
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] verts = new Vector3[ 0 ];
		Vector2[] uvs = new Vector2[ 0 ];
		int[] tris = new int[ 0 ];

		public Bounds bounds { get; set; }
		public int vertexCount { get { return verts.Length; } }

		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }

		public Vector2[] uv
		{
			get { return (Vector2[])uvs.Clone(); }
			set
			{
				if ( value.Length != 0 && value.Length != verts.Length )
					Debug.LogError( "Mesh.uv is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array." );
				else
					uvs = (Vector2[])value.Clone();
			}
		}

		// as Unity: indices must reference existing vertices, and setting triangles recalculates the bounds
		public int[] triangles
		{
			get { return (int[])tris.Clone(); }
			set
			{
				// Only the index range is checked here, so a length that is not a multiple of
				// three is accepted; Unity rejects such an array with an error.
				foreach ( int i in value )
				{
					if ( i < 0 || i >= verts.Length )
					{
						Debug.LogError( "Failed setting triangles. Some indices are referencing out of bounds vertices." );
						return;
					}
				}
				tris = (int[])value.Clone();
				RecalculateBounds();
			}
		}

		public void RecalculateBounds()
		{
			Bounds b = new Bounds();
			if ( verts.Length > 0 )
			{
				b = new Bounds( verts[ 0 ], Vector3.zero );
				foreach ( Vector3 v in verts )
					b.Encapsulate( v );
			}
			bounds = b;
		}

		public void Clear()
		{
			verts = new Vector3[ 0 ];
			uvs = new Vector2[ 0 ];
			tris = new int[ 0 ];
			bounds = new Bounds();
		}
	}
}
