using UnityEngine;

// the scene's main camera: orthographic, one unit a pixel, origin bottom-left, posite = the point at the screen centre
public static class MainCamera
{
	public const float Z = -1000.0f;
	
	static Camera camera;
	
	// takes the scene's main camera (makes one if there is none) and sets it up
	public static void init()
	{
		camera = Camera.main;
		if ( camera == null )
		{
			GameObject go = new GameObject( "Main Camera" );
			go.tag = "MainCamera";
			camera = go.AddComponent<Camera>();
		}
		setup( camera );
		camera.clearFlags = CameraClearFlags.SolidColor;
		camera.depth = 0;
		setPosite2( Render.getHalfWidth(), Render.getHalfHeight() );
	}
	
	// the ortho setup shared with the other cameras (CCamera)
	public static void setup( Camera c )
	{
		c.orthographic = true;
		c.orthographicSize = Render.getHalfHeight();
		c.nearClipPlane = 0.01f;
		c.farClipPlane = 5000.0f;
		c.transform.rotation = Quaternion.identity;
		c.transform.position = new Vector3( Render.getHalfWidth(), Render.getHalfHeight(), Z );
	}
	
	public static Camera getCamera()
	{
		if ( camera == null )
			init();
		return camera;
	}
	
	public static void setColor( Color color ){ getCamera().backgroundColor = color; }
	
	public static Vector2 getPosite2(){ return getCamera().transform.position; }
	public static void setPosite2( Vector2 posite ){ setPosite2( posite.x, posite.y ); }
	public static void setPosite2( float x, float y ){ getCamera().transform.position = new Vector3( x, y, Z ); }
	public static void setPositeY( float y ){ setPosite2( getPosite2().x, y ); }
	
	// world of the main camera (graphics applied)
	public static Vector2 toSelfScreen( IGraphics graphics, Vector3 posite ){ return graphics.preparePosite( posite ); }
	
	// screen pixels as the main camera shows them
	public static Vector2 toScreenCoords( IGraphics graphics, Vector3 posite )
	{
		return toSelfScreen( graphics, posite ) - getPosite2() + new Vector2( Render.getHalfWidth(), Render.getHalfHeight() );
	}
	
	public static Vector3 fromSelfScreen( IGraphics graphics, Vector2 screen ){ return graphics.depreparePosite( new Vector3( screen.x, screen.y, 0 ) ); }
	
	public static Vector3 fromScreenCoords( IGraphics graphics, Vector2 screen )
	{
		return fromSelfScreen( graphics, screen + getPosite2() - new Vector2( Render.getHalfWidth(), Render.getHalfHeight() ) );
	}
}
