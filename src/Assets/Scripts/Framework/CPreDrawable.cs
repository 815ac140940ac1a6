using UnityEngine;

// a drawable object: graphics module (world -> drawn space), camera and colour
public class CPreDrawable : CObject3D, IPreDrawable
{
	static IGraphics baseGraphics;
	
	IGraphics graphics;
	Camera camera;
	Color color = Color.white;
	Material tinted;	// own material while the colour isn't white
	
	public CPreDrawable()
	{
		if ( baseGraphics == null )
			baseGraphics = new CBaseGraphics();
		graphics = baseGraphics;
		camera = MainCamera.getCamera();
	}
	
	public override void release()
	{
		if ( isReleased() )
			return;
		dropTinted();
		base.release();
	}
	
	public virtual void draw(){}
	
	protected virtual void onChangeCamera(){}
	protected virtual void onChangeGraphics(){}
	
	public void setGraphics( IGraphics _graphics )
	{
		graphics = _graphics;
		onChangeGraphics();
	}
	
	public IGraphics getGraphics(){ return graphics; }
	
	public void setCamera( Camera _camera )
	{
		camera = _camera;
		onChangeCamera();
	}
	
	public void setCamera( CCamera _camera ){ setCamera( _camera.getCamera() ); }
	public void setMainCamera(){ setCamera( MainCamera.getCamera() ); }
	public Camera getCamera(){ return camera; }
	
	public virtual void setAlpha( float _alpha ){ color.a = _alpha; }
	public float getAlpha(){ return color.a; }
	public void setColor( Color _color ){ color = _color; }
	public Color getColor(){ return color; }
	
	// back to the shared white material
	public void useDefaultShader()
	{
		color = Color.white;
		dropTinted();
	}
	
	// the shared material of the texture, or a tinted copy of it for a non-white colour
	protected Material getDrawMaterial( Material shared )
	{
		if ( color == Color.white )
			return shared;
		if ( tinted == null )
			tinted = new Material( Fwk.getMaterialsMgr().getAlphaShader() );
		tinted.mainTexture = shared.mainTexture;
		tinted.color = color;
		return tinted;
	}
	
	// world matrix of the object through its graphics module
	protected Matrix4x4 buildMatrix( bool filtering )
	{
		Matrix4x4 m;
		graphics.buildMatrix( getPosite(), getRotate(), getScale(), filtering, out m );
		return m;
	}
	
	void dropTinted()
	{
		if ( tinted == null )
			return;
		Object.DestroyImmediate( tinted, true );
		tinted = null;
	}
}
