using UnityEngine;
using System.IO;
using System.Collections.Generic;

public static class Utils
{
	// angle of the direction from -> to, clockwise from up (+y), in [0, 2pi): the animators' direction tables, the arrows'
	// frames and setRotate2 count so (0 = back/up, 90 = right, 180 = front/down)
	public static float calcAngle( Vector2 from, Vector2 to )
	{
		// Atan2 with its arguments swapped measures clockwise from +y. A delta of (1, 0) gives
		// pi/2 and (0, -1) gives pi; (-1, 0) gives -pi/2, shifted to 3pi/2.
		float angle = Mathf.Atan2( to.x - from.x, to.y - from.y );
		return angle < 0 ? angle + 2 * Mathf.PI : angle;
	}
	
	// the same in degrees, [0, 360)
	public static float calcAngleDeg( Vector2 from, Vector2 to )
	{
		float angle = calcAngle( from, to ) * Mathf.Rad2Deg;
		// A value just below 2pi can round to 360 in floats, so it is folded to 0 to keep the
		// range.
		return angle >= 360 ? 0 : angle;
	}
	
	public static float getSigned( float v ){ return v > 0 ? 1 : ( v < 0 ? -1 : 0 ); }
	
	// 0xRRGGBB
	public static Color hexToColor( uint rgb )
	{
		// Alpha is always 1: 0xFF8000 gives (1, 128/255, 0, 1).
		return new Color( ( ( rgb >> 16 ) & 0xFF ) / 255f, ( ( rgb >> 8 ) & 0xFF ) / 255f, ( rgb & 0xFF ) / 255f, 1 );
	}
	
	public static Vector2 readVector2( BinaryReader bin )
	{
		float x = bin.ReadSingle();
		return new Vector2( x, bin.ReadSingle() );
	}
	
	public static Vector3 readVector3( BinaryReader bin )
	{
		float x = bin.ReadSingle();
		float y = bin.ReadSingle();
		return new Vector3( x, y, bin.ReadSingle() );
	}
	
	public static void writeVector2( BinaryWriter bin, Vector2 v )
	{
		bin.Write( v.x );
		bin.Write( v.y );
	}
	
	public static void writeVector3( BinaryWriter bin, Vector3 v )
	{
		bin.Write( v.x );
		bin.Write( v.y );
		bin.Write( v.z );
	}
	
	public static LinkedList<int> readIntList( BinaryReader bin )
	{
		LinkedList<int> list = new LinkedList<int>();
		// A count of zero or less gives an empty list.
		for ( int count = bin.ReadInt32(); count > 0; --count )
			list.AddLast( bin.ReadInt32() );
		return list;
	}
	
	public static void writeIntList( BinaryWriter bin, LinkedList<int> list )
	{
		bin.Write( list.Count );
		foreach ( int v in list )
			bin.Write( v );
	}
	
	// byte order swap (big-endian files)
	public static short reverseShort( short v ){ return (short)( ( ( v & 0xFF ) << 8 ) | ( ( v >> 8 ) & 0xFF ) ); }
	public static int reverseInt( int v )
	{
		// Shifting the unsigned value keeps the sign bit from filling in from the left.
		uint u = (uint)v;
		return (int)( ( u >> 24 ) | ( ( u >> 8 ) & 0xFF00 ) | ( ( u << 8 ) & 0xFF0000 ) | ( u << 24 ) );
	}
	
	public static FileStream openFile( string path ){ return File.OpenRead( path ); }
	
	// screen pixels (origin bottom-left) of a posite drawn through the graphics by the camera
	public static Vector2 toScreenCoords( Camera camera, IGraphics graphics, Vector3 posite )
	{
		return camera.WorldToScreenPoint( graphics.preparePosite( posite ) );
	}
	
	// default skin for the IMGUI tools
	public static void clearGuiSkin(){ GUI.skin = null; }
}
