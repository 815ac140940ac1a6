/*
 * Binds a CObject to a Unity GameObject whose ComRelations component points back at it. Flags on
 * that component switch update, pause and quit on or off. A ComGuiRelation is added for gui, and
 * the relator is registered in one camera's ComRenderRelation for post-render. createGO must run
 * before any enable call; otherwise each enable call reports an error and does nothing. release
 * unregisters from the render relation and destroys the GameObject.
 */
using UnityEngine;

public class CRelator : CObject
{
	GameObject go;
	ComRelations relations;
	ComGuiRelation guiRelation;
	ComRenderRelation renderRelation;	// the camera relation that calls onPostRender
	
	public virtual void onUpdate(){}
	public virtual void onGui(){}
	public virtual void onPause( bool pause ){}
	public virtual void onQuit(){}
	public virtual void onPostRender(){}
	
	public override void release()
	{
		if ( isReleased() )
			return;
		base.release();
		// Only called when registered, so disablePostRender's error isn't raised on release.
		if ( renderRelation != null )
			disablePostRender();
		if ( go != null )
		{
			// destroyed at the end of the frame: silence it now
			relations.relUpdate = relations.relPause = relations.relQuit = false;
			disableGui();
			GameObject.Destroy( go );
			go = null;
		}
	}
	
	protected GameObject getGO(){ return go; }
	
	protected void createGO()
	{
		if ( go != null )
		{
			error( "GameObject already created" );
			return;
		}
		// The GameObject is named after the runtime type, so each subclass shows under its own
		// name.
		go = new GameObject( GetType().Name );
		relations = go.AddComponent<ComRelations>();
		relations.callObject = this;
	}
	
	bool checkGO()
	{
		if ( go == null )
			error( "GameObject not created" );
		return go != null;
	}
	
	protected void enableUpdate(){ if ( checkGO() ) relations.relUpdate = true; }
	protected void disableUpdate(){ if ( checkGO() ) relations.relUpdate = false; }
	protected void enablePause(){ if ( checkGO() ) relations.relPause = true; }
	protected void enableQuit(){ if ( checkGO() ) relations.relQuit = true; }
	
	protected void enableGui()
	{
		// A second enableGui adds no second component.
		if ( !checkGO() || guiRelation != null )
			return;
		guiRelation = go.AddComponent<ComGuiRelation>();
		guiRelation.callObject = this;
	}
	
	protected void disableGui()
	{
		if ( guiRelation == null )
			return;
		// Object.Destroy takes effect only after the current frame, so the component is disabled
		// first to stop further gui calls now.
		guiRelation.enabled = false;
		Object.Destroy( guiRelation );
		guiRelation = null;
	}
	
	// registers in the main camera's render relation
	protected void enablePostRender()
	{
		Camera camera = Camera.main;
		if ( camera == null )
		{
			error( "No main camera" );
			return;
		}
		ComRenderRelation relation = camera.gameObject.GetComponent<ComRenderRelation>();
		if ( relation == null )
			relation = camera.gameObject.AddComponent<ComRenderRelation>();
		addPostRender( this, relation );
	}
	
	// registers a relator in the render relation of some camera (CCamera passes its own)
	protected static void addPostRender( CRelator relator, ComRenderRelation relation )
	{
		// A relator sits in one relation at a time: moving to another camera's relation first
		// removes it from the old one.
		if ( relator.renderRelation != null && relator.renderRelation != relation )
			relator.disablePostRender();
		relator.renderRelation = relation;
		relation.addRelator( relator );
	}
	
	protected void disablePostRender()
	{
		if ( renderRelation == null )
		{
			error( "Post render not enabled" );
			return;
		}
		renderRelation.removeRelator( this );
		renderRelation = null;
	}
	
	protected bool isPostRenderEnabled()
	{
		// Checks that the relation still lists this relator, not only that the field is set.
		return renderRelation != null && renderRelation.relatorIsExists( this );
	}
}
