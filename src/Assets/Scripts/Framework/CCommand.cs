/*
 * Splits a command line into lowercase words separated by spaces and answers questions about them.
 * parse counts the words in a first pass, then fills an array of that size in a second. Zero or
 * one word becomes a single trimmed element, so an empty or all-space input yields one empty word
 * and get(0) still works. Only the space character separates words; a tab stays inside a word.
 */
using UnityEngine;

public class CCommand
{
	string[] words;
	
	public CCommand( string str ) { parse( str.ToLower() ); }
	
	/// <summary>
	/// The words are already lowercase, so a mixed-case argument never matches.
	/// </summary>
	public bool isEqual( string str ){ return words[0] == str; }
	/// <summary>
	/// The option is searched anywhere inside the last word; for example for "load map -fv",
	/// isOptionExists("v") is true.
	/// </summary>
	public bool isOptionExists( string opt ){ return words[ words.Length - 1 ].ToLower().LastIndexOf( opt.ToLower() ) >= 0; }
	public string get( int index ){ return words[index]; }
	public int getCount(){ return words.Length; }
	
	void parse( string str )
	{
		int count = 0;
		bool beginWord = false;
		for ( var i = 0; i < str.Length; ++i )
		{
			if ( beginWord )
			{
				if ( str[i] == ' ' )
					beginWord = false;
			}
			else
			{
			    if ( str[i] != ' ' )
				{
					beginWord  = true;
					++count;
				}
			}
		}
		
		if ( count <= 1 )
			words = new string[]{ str.Trim( ' ' ) };
		else
		{
			words = new string[count];
			
			int  beginIndex = 0;
			beginWord = false;
			count = 0;
			for ( var i = 0; i < str.Length; ++i )
			{
				if ( beginWord )
				{
					if ( str[i] == ' ' )
					{
						beginWord		= false;
						words[ count ]	= str.Substring( beginIndex, i - beginIndex );
						++count;
					}
				}
				else
				{
				    if ( str[i] != ' ' )
					{
						beginWord  = true;
						beginIndex = i;
					}
				}
				
				// The last word has no trailing space to close it, so it is cut here when the
				// final character belongs to a word.
				if ( beginWord && i == str.Length - 1 && str[i] != ' ' )
				{
					words[ count ] = str.Substring( beginIndex, i - beginIndex + 1 );
					++count;
				}
			}
		}
	}
}
