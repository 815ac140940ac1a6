using UnityEngine;

// an extra camera (GUI, overlays) with the main camera's ortho setup that keeps the default view; drawn after it by depth
public class CCamera : CRelator
{
	Camera camera;
	
	public CCamera()
	{
		createGO();
		camera = getGO().AddComponent<Camera>();
		MainCamera.setup( camera );
		camera.clearFlags = CameraClearFlags.Depth;
		camera.depth = 1;
	}
	
	public Camera getCamera(){ return camera; }
	public void setDepth( float depth ){ camera.depth = depth; }
	
	// the relator's onPostRender is called after this camera renders
	public void enablePostRender( CRelator relator )
	{
		ComRenderRelation relation = getGO().GetComponent<ComRenderRelation>();
		if ( relation == null )
			relation = getGO().AddComponent<ComRenderRelation>();
		addPostRender( relator, relation );
	}
	
	public new void disablePostRender(){ base.disablePostRender(); }
	public new bool isPostRenderEnabled(){ return base.isPostRenderEnabled(); }
}
