/*
 * Subclasses rebuild the mesh by calling beginQuads, then addQuad once per glyph, then endQuads,
 * which also sets min and size. The material is owned by this object, uses the alpha shader on the
 * font atlas, and takes the object's colour at each draw.
 */
using UnityEngine;
using System.Collections.Generic;

// a mesh of glyph quads over a font atlas; its material is named after the text, so the draw log shows the text
public class CDrawableText : CPreDrawable, IDrawable
{
	CTexture tex;
	Mesh mesh = new Mesh();
	Material material;
	Vector3 min;
	Vector3 size;
	List<Vector3> vertices = new List<Vector3>();
	List<Vector2> uvs = new List<Vector2>();
	
	public CDrawableText( CTexture _tex )
	{
		tex = _tex;
		material = new Material( Fwk.getMaterialsMgr().getAlphaShader() );
		material.mainTexture = tex.orignTex;
	}
	
	public override void release()
	{
		if ( isReleased() )
			return;
		base.release();
		Object.DestroyImmediate( mesh, true );
		Object.DestroyImmediate( material, true );
	}
	
	public override void draw()
	{
		// Text with no placed glyphs draws nothing.
		if ( mesh.vertexCount == 0 )
			return;
		material.color = getColor();
		Graphics.DrawMesh( mesh, buildMatrix( tex.isFiltering() ), material, 0, getCamera() );
	}
	
	public override Vector3 getSize(){ return size; }
	public override Vector3 getMin(){ return min; }
	
	protected void beginQuads()
	{
		vertices.Clear();
		uvs.Clear();
	}
	
	// the glyph's bitmap hangs below-right of its top-left corner p
	protected void addQuad( CChar ch, Vector2 p )
	{
		// A glyph without an atlas cell adds no quad.
		if ( !ch.isPlaced() )
			return;
		CRect r = ch.getRect();
		float x1 = p.x + r.width;
		float y0 = p.y - r.height;
		// Vertex order: bottom-left, top-left, top-right, bottom-right.
		vertices.Add( new Vector3( p.x, y0, 0 ) );
		vertices.Add( new Vector3( p.x, p.y, 0 ) );
		vertices.Add( new Vector3( x1, p.y, 0 ) );
		vertices.Add( new Vector3( x1, y0, 0 ) );
		float w = tex.orignTex.width;
		float h = tex.orignTex.height;
		float u0 = r.x / w, u1 = ( r.x + r.width ) / w;
		// Atlas rows count from the top but v counts from the bottom, so rows are flipped.
		// Example: height 64, r.y 16, r.height 16 gives v0 = 32/64 = 0.5 and v1 = 48/64 = 0.75.
		float v0 = ( tex.height - r.y - r.height ) / h, v1 = ( tex.height - r.y ) / h;
		uvs.Add( new Vector2( u0, v0 ) );
		uvs.Add( new Vector2( u0, v1 ) );
		uvs.Add( new Vector2( u1, v1 ) );
		uvs.Add( new Vector2( u1, v0 ) );
	}
	
	// builds the mesh from the quads added since beginQuads; metrics are the quads' box
	protected void endQuads( string text )
	{
		// Each quad becomes two triangles, 0-1-2 and 0-2-3, over its four vertices.
		int[] triangles = new int[ vertices.Count / 4 * 6 ];
		for ( int q = 0; q < vertices.Count / 4; ++q )
		{
			triangles[ q * 6 ] = q * 4;
			triangles[ q * 6 + 1 ] = q * 4 + 1;
			triangles[ q * 6 + 2 ] = q * 4 + 2;
			triangles[ q * 6 + 3 ] = q * 4;
			triangles[ q * 6 + 4 ] = q * 4 + 2;
			triangles[ q * 6 + 5 ] = q * 4 + 3;
		}
		mesh.Clear();
		mesh.vertices = vertices.ToArray();
		mesh.uv = uvs.ToArray();
		mesh.triangles = triangles;
		mesh.RecalculateBounds();
		// Empty text leaves min and size at zero.
		min = size = Vector3.zero;
		if ( vertices.Count > 0 )
		{
			Vector3 max = min = vertices[ 0 ];
			foreach ( Vector3 v in vertices )
			{
				min = new Vector3( Mathf.Min( min.x, v.x ), Mathf.Min( min.y, v.y ), 0 );
				max = new Vector3( Mathf.Max( max.x, v.x ), Mathf.Max( max.y, v.y ), 0 );
			}
			size = max - min;
		}
		material.name = text == null ? "" : text;
	}
}
