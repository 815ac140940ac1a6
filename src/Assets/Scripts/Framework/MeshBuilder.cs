using UnityEngine;

// builds sprite frame meshes; transforms pivot on the frame origin (J2ME Sprite.TRANS_* order)
public static class MeshBuilder
{
	public static Vector2 transform( Vector2 p, E_TRANSFORM trans )
	{
		switch ( trans )
		{
			case E_TRANSFORM.MIRROR_ROT180: return new Vector2( p.x, -p.y );
			case E_TRANSFORM.MIRROR: return new Vector2( -p.x, p.y );
			case E_TRANSFORM.ROT180: return new Vector2( -p.x, -p.y );
			case E_TRANSFORM.MIRROR_ROT270: return new Vector2( -p.y, -p.x );
			case E_TRANSFORM.ROT90: return new Vector2( p.y, -p.x );
			case E_TRANSFORM.ROT270: return new Vector2( -p.y, p.x );
			case E_TRANSFORM.MIRROR_ROT90: return new Vector2( p.y, p.x );
		}
		return p;
	}
	
	// a point of source i (local to its rect) in frame space: the source turns inside its own box, placed at posites[i], then trans
	static Vector2 place( CFrame frame, int i, Vector2 p, E_TRANSFORM trans )
	{
		E_TRANSFORM t = frame.transes[ i ];
		Vector2 size = new Vector2( frame.sources[ i ].width, frame.sources[ i ].height );
		Vector2 a = transform( Vector2.zero, t ), b = transform( size, t );
		Vector2 origin = new Vector2( Mathf.Min( a.x, b.x ), Mathf.Min( a.y, b.y ) );
		return transform( transform( p, t ) - origin + frame.posites[ i ], trans );
	}
	
	// the frame's bounding box under trans, relative to the frame origin
	public static void getBounds( CFrame frame, E_TRANSFORM trans, out Vector2 min, out Vector2 max )
	{
		min = max = Vector2.zero;
		for ( int i = 0; i < frame.sources.Length; ++i )
		{
			for ( int c = 0; c < 4; ++c )
			{
				Vector2 p = place( frame, i, new Vector2( ( c & 1 ) * frame.sources[ i ].width, ( c >> 1 ) * frame.sources[ i ].height ), trans );
				min = i == 0 && c == 0 ? p : new Vector2( Mathf.Min( min.x, p.x ), Mathf.Min( min.y, p.y ) );
				max = i == 0 && c == 0 ? p : new Vector2( Mathf.Max( max.x, p.x ), Mathf.Max( max.y, p.y ) );
			}
		}
	}
	
	// one n x n vertex grid per source; UVs from the source rect (image pixels, y from top) on the possibly larger texture
	public static void buildNxN( Mesh mesh, CTexture tex, CFrame frame, int n, E_TRANSFORM trans )
	{
		int count = frame.sources.Length;
		Vector3[] vertices = new Vector3[ count * n * n ];
		Vector2[] uv = new Vector2[ vertices.Length ];
		int[] triangles = new int[ count * ( n - 1 ) * ( n - 1 ) * 6 ];
		float texW = tex.orignTex.width, texH = tex.orignTex.height;
		int v = 0, t = 0;
		for ( int i = 0; i < count; ++i )
		{
			CRect r = frame.sources[ i ];
			Vector2 ex = place( frame, i, Vector2.right, trans ) - place( frame, i, Vector2.zero, trans );
			Vector2 ey = place( frame, i, Vector2.up, trans ) - place( frame, i, Vector2.zero, trans );
			bool mirrored = ex.x * ey.y - ex.y * ey.x < 0;
			int first = v;
			for ( int y = 0; y < n; ++y )
			{
				for ( int x = 0; x < n; ++x )
				{
					float fx = x / (float)( n - 1 ), fy = y / (float)( n - 1 );
					vertices[ v ] = place( frame, i, new Vector2( fx * r.width, fy * r.height ), trans );
					uv[ v ] = new Vector2( ( r.x + fx * r.width ) / texW, ( tex.height - r.y - r.height + fy * r.height ) / texH );
					++v;
				}
			}
			// clockwise as seen by the camera, whatever the transform
			for ( int y = 0; y < n - 1; ++y )
			{
				for ( int x = 0; x < n - 1; ++x )
				{
					int bl = first + y * n + x, br = bl + 1, tl = bl + n, tr = tl + 1;
					int[] quad = mirrored ? new int[]{ bl, tr, tl, bl, br, tr } : new int[]{ bl, tl, tr, bl, tr, br };
					foreach ( int q in quad )
						triangles[ t++ ] = q;
				}
			}
		}
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.triangles = triangles;
		mesh.RecalculateBounds();
	}
}
