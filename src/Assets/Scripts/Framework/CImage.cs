/*
 * The material comes from the materials manager by texture and is handed back on release. draw
 * queues the mesh for the object's camera, while drawNow renders it at once.
 */
using UnityEngine;

// one textured quad of the texture's size, origin at its bottom-left corner
public class CImage : CPreDrawable, IDrawable
{
	CTexture tex;
	Mesh mesh;
	Material material;
	
	public CImage( CTexture _tex )
	{
		tex = _tex;
		mesh = new Mesh();
		MeshBuilder.buildNxN( mesh, tex, new CFrame( new CRect( 0, 0, tex.width, tex.height ) ), 2, E_TRANSFORM.NONE );
		material = Fwk.getMaterialsMgr().useMaterial( tex );
	}
	
	public CImage( string path ) : this( Fwk.getResMgr().getResource( path ).getTexture() ){}
	
	public override void release()
	{
		if ( isReleased() )
			return;
		// Release is guarded so the mesh is destroyed and the material unused only once.
		Object.DestroyImmediate( mesh, true );
		Fwk.getMaterialsMgr().unuseMaterial( material );
		base.release();
	}
	
	public override Vector3 getSize(){ return new Vector3( tex.width, tex.height, 0 ); }
	
	public override void draw()
	{
		// A fully transparent image is not queued.
		if ( getAlpha() > 0 )
			Graphics.DrawMesh( mesh, buildMatrix( tex.isFiltering() ), getDrawMaterial( material ), 0, getCamera() );
	}
	
	// at once, inside a camera's onPostRender
	public void drawNow()
	{
		getDrawMaterial( material ).SetPass( 0 );
		Graphics.DrawMeshNow( mesh, buildMatrix( tex.isFiltering() ) );
	}
}
