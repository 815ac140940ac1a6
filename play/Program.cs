// The host example: does Unity's part for the game. It builds the scene that Unity would load (the main camera and a
// GameObject holding _Root), runs the stand-in's frames at 1/30 s and reads commands from standard input, one a line.
using System;
using System.IO;
using System.Globalization;
using UnityEngine;

static class Program
{
	static void Main( string[] args )
	{
		if ( args.Length > 0 )
			Fwk.configName = args[0];
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.persistentDataPath = Path.GetFullPath( "save" );
		GameObject camera = new GameObject( "Main Camera" );
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		new GameObject( "Root" ).AddComponent<_Root>();
		Engine.frame();

		string line;
		while ( !Engine.isQuitRequested && ( line = Console.ReadLine() ) != null )
		{
			string[] a = line.Trim().Split( ' ', 2 );
			string arg = a.Length > 1 ? a[1] : "";
			switch ( a[0] )
			{
				case "frames": Engine.frames( Math.Max( 1, int.Parse( arg ) ) ); break;
				case "tap": pointer( arg, true ); Engine.frame(); pointer( arg, false ); break;
				case "down": pointer( arg, true ); break;
				case "move": pointer( arg, true ); break;
				case "up": pointer( arg, false ); break;
				case "key": Engine.pressKey( (KeyCode)Enum.Parse( typeof( KeyCode ), arg, true ) ); break;
				case "gui": Engine.pressGui( arg ); break;
				case "type": Engine.typeText( arg ); break;
				case "pause": Engine.pause( true ); break;
				case "resume": Engine.pause( false ); break;
				case "screen":
					foreach ( Engine.CDrawn d in Engine.getDrawn() )
						Console.WriteLine( "screen: " + d.texture + " " + d.rect );
					break;
				case "quit": Engine.quit(); return;
				case "": break;
				default: Console.WriteLine( "unknown command: " + line ); continue;
			}
			Engine.frame();
		}
	}

	static void pointer( string arg, bool pressed )
	{
		string[] xy = arg.Split( ' ' );
		Engine.setPointer( float.Parse( xy[0] ), float.Parse( xy[1] ), pressed );
	}
}
