using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

// Test helper: runs the game from _Root as the host example does (the main camera, a GameObject holding _Root,
// frames of 1/30 s), with a fresh save folder, and gives input as a user does.
public static class CPlay
{
	public static string save;

	public static void start( string configName = "config.dat", string saveFolder = null, CultureInfo culture = null )
	{
		Engine.reset();
		// Threads the game starts get the invariant culture. Only this thread gets the device
		// culture under test.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = culture ?? CultureInfo.InvariantCulture;
		// A new folder is made unless one is given. restart() passes the old one, so the saves
		// carry over.
		save = saveFolder ?? Path.Combine( Path.GetTempPath(), "goal-" + Guid.NewGuid().ToString( "N" ) );
		Directory.CreateDirectory( save );
		Engine.persistentDataPath = save;
		Fwk.configName = configName;
		var camera = new GameObject( "Main Camera" );
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		new GameObject( "Root" ).AddComponent<_Root>();
		// the last run, stopped in the middle of a scene switch, left its next scene unreleased: drop it, so find() sees this run
		foreach ( CObject obj in new List<CObject>( CObject.getObjects() ) )
			if ( obj is CScene )
				obj.release();
		// One frame runs the start of _Root.
		Engine.frame();
	}

	// restarts the game on the same save folder (the next start of the app)
	public static void restart( string configName = "config.dat" )
	{
		// quit() runs first, so the last run writes its saves before the next start reads them.
		Engine.quit();
		start( configName, save );
	}

	public static void frames( int n ){ Engine.frames( n ); }

	// a new player's start: the first comics skipped with Back, then the main menu
	public static void toMenu()
	{
		start();
		Assert.True( until( () => isDrawn( "comics1" ) ) );
		frames( 5 );
		Engine.pressKey( KeyCode.Escape );
		Assert.True( until( () => find<CMainMenu>() != null && isDrawn( "back" ) ) );
		frames( 30 );
	}

	public static bool size( Rect r, float width, float height ){ return Mathf.Abs( r.width - width ) < 1 && Mathf.Abs( r.height - height ) < 1; }

	public static void tap( float x, float y )
	{
		// The press and the release each need their own frame to register as a tap.
		Engine.setPointer( x, y, true );
		Engine.frame();
		Engine.setPointer( x, y, false );
		Engine.frame();
	}

	public static void tap( Vector2 p ){ tap( p.x, p.y ); }

	// runs frames until the condition holds (false if it never did)
	public static bool until( Func<bool> condition, int maxFrames = 600 )
	{
		// The condition is checked before each frame and once after the last. The default of 600
		// frames is 20 s at 1/30 s.
		for ( int i = 0; i < maxFrames; ++i )
		{
			if ( condition() )
				return true;
			Engine.frame();
		}
		return condition();
	}

	public static CGame game(){ return find<CGame>(); }

	// the newest live framework object of that type (scenes, panels, menus...): earlier games' objects come first
	public static T find<T>() where T : class
	{
		// The list is walked from its end, so later objects win. Released ones are skipped.
		for ( var node = CObject.getObjects().Last; node != null; node = node.Previous )
			if ( node.Value is T found && !node.Value.isReleased() )
				return found;
		return null;
	}

	public static List<Engine.CDrawn> drawn( string texture )
	{
		// Names must match exactly. OnGUI labels appear as "GUI:" plus the label.
		return Engine.getDrawn().FindAll( d => d.texture == texture );
	}

	public static bool isDrawn( string texture ){ return drawn( texture ).Count > 0; }

	// the middle of a drawn rectangle, where a tap hits it
	extension( Rect r )
	{
		public Vector2 center { get { return new Vector2( r.x + r.width / 2, r.y + r.height / 2 ); } }
	}
}
