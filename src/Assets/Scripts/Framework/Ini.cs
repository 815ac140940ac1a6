using UnityEngine;
using System.Collections.Generic;

// UTF-8 text: "[section]" lines and "key = value" lines; blank lines and ;, #, // comments skipped
public static class Ini
{
	// every key of every section (later duplicate wins)
	public static Dictionary<string, string> parse( byte[] data )
	{
		Dictionary<string, string> result = new Dictionary<string, string>();
		foreach ( Dictionary<string, string> section in parseEx( data ).Values )
			foreach ( KeyValuePair<string, string> pair in section )
				result[ pair.Key ] = pair.Value;
		return result;
	}
	
	// section -> key -> value; keys before the first section go to section ""
	public static Dictionary<string, Dictionary<string, string>> parseEx( byte[] data )
	{
		Dictionary<string, Dictionary<string, string>> result = new Dictionary<string, Dictionary<string, string>>();
		Dictionary<string, string> section = null;
		string text = System.Text.Encoding.UTF8.GetString( data ).TrimStart( '\uFEFF' );
		foreach ( string rawLine in text.Split( '\n' ) )
		{
			string line = rawLine.Trim();
			if ( line.Length == 0 || line[0] == ';' || line[0] == '#' || line.StartsWith( "//" ) )
				continue;
			if ( line[0] == '[' && line[ line.Length - 1 ] == ']' )
			{
				string name = line.Substring( 1, line.Length - 2 ).Trim();
				if ( !result.TryGetValue( name, out section ) )
					result[ name ] = section = new Dictionary<string, string>();
				continue;
			}
			int eq = line.IndexOf( '=' );
			if ( eq < 0 )
				continue;
			if ( section == null )
				result[ string.Empty ] = section = new Dictionary<string, string>();
			section[ line.Substring( 0, eq ).Trim() ] = line.Substring( eq + 1 ).Trim();
		}
		return result;
	}
}
