/*
 * Each drawing call first sets a coloured primitive material through the materials manager, then
 * sends GL.LINES vertex pairs, giving one segment or closed outline per call.
 */
using UnityEngine;

// the screen's sizes and debug lines drawn inside onPostRender (points already prepared by a graphics module)
public static class Render
{
	const int CIRCLE_SEGMENTS = 24;
	
	public static float getWidth(){ return Screen.width; }
	public static float getHeight(){ return Screen.height; }
	/// <summary>
	/// Float division, so an odd width such as 961 gives 480.5.
	/// </summary>
	public static float getHalfWidth(){ return Screen.width / 2.0f; }
	public static float getHalfHeight(){ return Screen.height / 2.0f; }
	
	public static void drawLine( Vector3 a, Vector3 b, Color color, int layer )
	{
		Fwk.getMaterialsMgr().preparePrimitive( color );
		GL.Begin( GL.LINES );
		GL.Vertex( a );
		GL.Vertex( b );
		GL.End();
	}
	
	public static void drawCircle( Vector3 center, float radius, Color color, int layer )
	{
		Fwk.getMaterialsMgr().preparePrimitive( color );
		GL.Begin( GL.LINES );
		// Each of the 24 segments sends both of its ends, so neighbours repeat a vertex; at i = 23
		// the end uses i = 24, whose angle of 2π closes the circle at its start.
		for ( int i = 0; i < CIRCLE_SEGMENTS; ++i )
		{
			GL.Vertex( center + circlePoint( i, radius ) );
			GL.Vertex( center + circlePoint( i + 1, radius ) );
		}
		GL.End();
	}
	
	public static void drawRect( CRect rect, Color color, int layer )
	{
		// Corners run a, b, c, d around the rect from (x, y), and each edge is sent as its own
		// pair.
		Vector3 a = new Vector3( rect.x, rect.y, 0 ), b = new Vector3( rect.x + rect.width, rect.y, 0 );
		Vector3 c = new Vector3( rect.x + rect.width, rect.y + rect.height, 0 ), d = new Vector3( rect.x, rect.y + rect.height, 0 );
		Fwk.getMaterialsMgr().preparePrimitive( color );
		GL.Begin( GL.LINES );
		GL.Vertex( a ); GL.Vertex( b );
		GL.Vertex( b ); GL.Vertex( c );
		GL.Vertex( c ); GL.Vertex( d );
		GL.Vertex( d ); GL.Vertex( a );
		GL.End();
	}
	
	static Vector3 circlePoint( int i, float radius )
	{
		float angle = i * 2.0f * Mathf.PI / CIRCLE_SEGMENTS;
		return new Vector3( Mathf.Cos( angle ) * radius, Mathf.Sin( angle ) * radius, 0 );
	}
}
