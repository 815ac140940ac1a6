/*
 * Holds localized texts parsed by Ini.parse and tracks the selected language as an index into the
 * configured list, starting from the device language.
 */
using System.Collections.Generic;
using UnityEngine;


public class CLoc
{
	private Dictionary<string, string> texts;
	
	private int langIndex;
	
	public CLoc()
	{
		setLanguage( Plugins.getService().getLanguage() );
	}
	
	/// <summary>
	/// A missing key, or texts not yet parsed, logs an error and returns "?".
	/// </summary>
	public string getText( string key )
	{
		string text;
		try { 
			text = texts[ key ];
		}catch {
			Fwk.error( "loc text id = '"+key+"' not found" );
			text = "?";
		}
		return text;
	}
	
	public void parseTexts( byte[] data )
	{
		texts = Ini.parse( data );
	}
	
	public string getLanguage()
	{
		return Config.getUserConfig().languages[langIndex];
	}

	public void nextLanguage()
	{
		langIndex ++;
		if( langIndex >= Config.getUserConfig().languages.Length ) langIndex = 0;
	}
	
	/// <summary>
	/// An unknown language leaves langIndex unchanged, which is 0 for a new instance.
	/// </summary>
	public void setLanguage( string newLang )
	{
		for( int i=0; i<Config.getUserConfig().languages.Length; ++i )
		{
			if( newLang == Config.getUserConfig().languages[i] ) langIndex = i;
		}
	}
	
	public bool isRussian()
	{
		return getLanguage() == "ru";
	}
}
