/*
 * Maps characters to glyphs and keeps a font height. The stream constructor reads a version, the
 * height and a glyph count, each passed through Utils.reverseInt or reverseShort, then a 16-bit
 * character code and a CCharData record for each glyph, handing the version on to every record.
 * add merges glyphs without replacing keys that already exist, and sets the height only while it
 * is still zero.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class CFontData
{
	Dictionary<char, CCharData>	chars;
	float					height;
	
	public CFontData()
	{
		chars = new Dictionary<char, CCharData>();
 	}
	
	public CFontData( Stream stream )
	{
		chars = new Dictionary<char, CCharData>();
		
		BinaryReader bin	= new BinaryReader( stream );
		int          version = Utils.reverseInt( bin.ReadInt32() );
		
		height = Utils.reverseShort( bin.ReadInt16() );
		
		int charCount = Utils.reverseInt( bin.ReadInt32() );
		for ( var i = 0; i < charCount; ++i )
		{
			int charIndex = Utils.reverseShort( bin.ReadInt16() );
			// A character code repeated in the stream makes Dictionary.Add throw.
			chars.Add( (char)charIndex, new CCharData( bin, version ) );
		}
	}
	
	public CCharData findChar( char c )
	{
		if ( chars.ContainsKey( c ) )
			return chars[c];
		return null;
	}
	
	public void add( CFontData fontData )
	{
		var enumerator = fontData.chars.GetEnumerator();
		while ( enumerator.MoveNext() )
		{
			var pair = enumerator.Current;
			if ( !chars.ContainsKey( pair.Key ) )
				chars.Add( pair.Key, pair.Value );
		}
		
		if ( height == 0 )
			height = fontData.height;
	}
	
	/// <summary>
	/// A duplicate key is ignored, not replaced; the first glyph added to a font whose height is
	/// zero sets the height to that glyph's pixel height.
	/// </summary>
	public void add( CCharData charData, char key )
	{
		if ( !chars.ContainsKey( key ) )
				chars.Add( key, charData );
		
		if ( height == 0 )
			height = charData.getHeight();
	}
	
	public float getHeight() { return height; }
	public void setHeight( float _height ) { height = _height; }
	
	/// <summary>
	/// Both maxima start at 0, so an empty font returns 0.
	/// </summary>
	public int calcMaxWidth()
	{
		int result = 0;
		
		foreach ( var c in chars.Keys )
		{
			if ( result < chars[ c ].getWidth() )
				result = chars[ c ].getWidth();
		}
		
		return result;
	}
	
	public int calcMaxHeight()
	{
		int result = 0;
		
		foreach ( var c in chars.Keys )
		{
			if ( result < chars[ c ].getHeight() )
				result = chars[ c ].getHeight();
		}
		
		return result;
	}
	
	public int getCount() { return chars.Count; }
	
	public CFontData clone()
	{
		CFontData result = new CFontData();
		
		result.height	= height;
		result.chars	= new Dictionary<char, CCharData>();
		
		var enumerator = chars.GetEnumerator();
		while ( enumerator.MoveNext() )
		{
			var pair = enumerator.Current;
			// The clone gets a new dictionary holding the same CCharData objects as the original.
			result.chars.Add( pair.Key, pair.Value );
		}
		
		return result;
	}
}
