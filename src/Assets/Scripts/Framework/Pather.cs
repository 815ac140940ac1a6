using UnityEngine;
using System.Collections.Generic;

// resource names: replacements set by the game plus the built-in art folders
// "@x@" (screen size, e.g. "960x640") and "@x" (gameplay size, e.g. "640");
// a name may carry loader options after a space: "@x/gui/figures.png -readable"
public static class Pather
{
	const string SCREEN_KEY = "@x@";
	const string GAMEPLAY_KEY = "@x";
	
	static Dictionary<string, string> replaces = new Dictionary<string, string>();
	static List<string> keys;	// longest first, built on demand
	
	public static void addReplace( string key, string value )
	{
		replaces[ key ] = value;
		keys = null;
	}
	
	public static void removeReplace( string key )
	{
		replaces.Remove( key );
		keys = null;
	}
	
	public static bool isReplaceExists( string key ){ return replaces.ContainsKey( key ); }
	public static string getReplace( string key ){ return replaces[ key ]; }
	
	public static string getReplaceFileName( string name )
	{
		if ( keys == null )
		{
			keys = new List<string>( replaces.Keys );
			keys.Add( SCREEN_KEY );
			keys.Add( GAMEPLAY_KEY );
			keys.Sort( ( a, b ) => b.Length - a.Length );
		}
		foreach ( string key in keys )
			if ( name.Contains( key ) )
				name = name.Replace( key, getValue( key ) );
		return name;
	}
	
	static string getValue( string key )
	{
		string value;
		if ( replaces.TryGetValue( key, out value ) )
			return value;
		if ( key == SCREEN_KEY )
			return (int)getScreenSize().x + "x" + (int)getScreenSize().y;
		return ( (int)getGameplaySize() ).ToString();
	}
	
	public static string getLocalPath( string name )
	{
		name = getReplaceFileName( name );
		int space = name.IndexOf( ' ' );
		return Platform.getResourcesPath() + "/" + ( space < 0 ? name : name.Substring( 0, space ) );
	}
	
	public static Vector2 getScreenSize(){ return new Vector2( Screen.width, Screen.height ); }
	
	// art size of the gameplay: the screen's short side, by the art buckets 320/480/640
	public static float getGameplaySize()
	{
		float side = Mathf.Min( Screen.width, Screen.height );
		return side >= 640 ? 640 : ( side >= 480 ? 480 : 320 );
	}
}
