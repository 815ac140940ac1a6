using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// Test helper: runs the game from _Root as the host example does (the main camera, a GameObject holding _Root,
// frames of 1/30 s), with a fresh save folder, and gives input as a user does.
public static class CPlay
{
	public static string save;

	public static void start( string configName = "config.dat", string saveFolder = null )
	{
		Engine.reset();
		save = saveFolder ?? Path.Combine( Path.GetTempPath(), "goal-" + Guid.NewGuid().ToString( "N" ) );
		Directory.CreateDirectory( save );
		Engine.persistentDataPath = save;
		Fwk.configName = configName;
		var camera = new GameObject( "Main Camera" );
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		new GameObject( "Root" ).AddComponent<_Root>();
		Engine.frame();
	}

	// restarts the game on the same save folder (the next start of the app)
	public static void restart( string configName = "config.dat" )
	{
		Engine.quit();
		start( configName, save );
	}

	public static void frames( int n ){ Engine.frames( n ); }

	public static void tap( float x, float y )
	{
		Engine.setPointer( x, y, true );
		Engine.frame();
		Engine.setPointer( x, y, false );
		Engine.frame();
	}

	public static void tap( Vector2 p ){ tap( p.x, p.y ); }

	// runs frames until the condition holds (false if it never did)
	public static bool until( Func<bool> condition, int maxFrames = 600 )
	{
		for ( int i = 0; i < maxFrames; ++i )
		{
			if ( condition() )
				return true;
			Engine.frame();
		}
		return condition();
	}

	public static CGame game(){ return find<CGame>(); }

	// the first live framework object of that type (scenes, panels, menus...)
	public static T find<T>() where T : class
	{
		foreach ( CObject obj in CObject.getObjects() )
			if ( obj is T found )
				return found;
		return null;
	}

	public static List<Engine.CDrawn> drawn( string texture )
	{
		return Engine.getDrawn().FindAll( d => d.texture == texture );
	}

	public static bool isDrawn( string texture ){ return drawn( texture ).Count > 0; }
}
