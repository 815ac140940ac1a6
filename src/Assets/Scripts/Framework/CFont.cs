/*
 * Builds one atlas with a cell for every glyph of the data, each cell as large as the largest
 * glyph. useChars counts uses per character and draws a glyph into a free cell on its first use;
 * unuseChars gives the cell back when the count drops to zero. A text must release exactly the
 * string it used.
 */
using UnityEngine;
using System.Collections.Generic;

// glyphs of a CFontData in one atlas texture: a glyph is drawn into a free cell while texts use it
public class CFont
{
	CFontData data;
	CTexture tex;
	int cellWidth;
	int cellHeight;
	int columns;
	Stack<int> freeCells = new Stack<int>();
	Dictionary<char, CChar> chars = new Dictionary<char, CChar>();
	CChar empty = new CChar( null );
	
	public CFont( CFontData _data )
	{
		data = _data;
		// At least one cell, even for an empty font.
		int count = Mathf.Max( data.getCount(), 1 );
		cellWidth = Mathf.Max( data.calcMaxWidth(), 1 );
		cellHeight = Mathf.Max( data.calcMaxHeight(), 1 );
		// A near-square grid: 10 glyphs give 4 columns and (10 + 3) / 4 = 3 rows of cells.
		columns = Mathf.CeilToInt( Mathf.Sqrt( count ) );
		// Cells are pushed in descending order, so pops hand them out from cell 0 upward.
		for ( int i = count - 1; i >= 0; --i )
			freeCells.Push( i );
		
		Texture2D atlas = new Texture2D( columns * cellWidth, ( count + columns - 1 ) / columns * cellHeight, TextureFormat.ARGB32, false );
		atlas.filterMode = FilterMode.Point;
		atlas.name = "font";
		atlas.Apply( false, false );
		tex = new CTexture();
		tex.orignTex = atlas;
		tex.width = atlas.width;
		tex.height = atlas.height;
	}
	
	public void release()
	{
		if ( tex.orignTex != null )
			Object.DestroyImmediate( tex.orignTex, true );
		chars.Clear();
	}
	
	public CTexture getTexture(){ return tex; }
	public float getHeight(){ return data.getHeight(); }
	
	// never null: a char the font lacks shows as '?', else as space, else as an empty glyph
	public CChar getChar( char c )
	{
		CChar ch;
		if ( chars.TryGetValue( c, out ch ) )
			return ch;
		CCharData charData = data.findChar( c );
		if ( charData == null )
			return c == ' ' ? empty : getChar( c == '?' ? ' ' : '?' );
		ch = new CChar( charData );
		chars.Add( c, ch );
		return ch;
	}
	
	public void useChars( string text )
	{
		bool drawn = false;
		for ( int i = 0; i < text.Length; ++i )
		{
			CChar ch = getChar( text[ i ] );
			// Every occurrence is counted, but only a first use with a positive width and a free
			// cell draws a glyph.
			if ( ch.use() > 1 || ch.getWidth() <= 0 || ch.isPlaced() || freeCells.Count == 0 )
				continue;
			int cell = freeCells.Pop();
			int x = cell % columns * cellWidth;
			int y = cell / columns * cellHeight;
			ch.getData().drawToTexture( tex.getOrign2D(), x, y );
			ch.place( cell, new CRect( x, y, ch.getWidth(), ch.getHeight() ) );
			drawn = true;
		}
		// One Apply uploads all glyphs drawn in this call.
		if ( drawn )
			tex.getOrign2D().Apply( false, false );
	}
	
	public void unuseChars( string text )
	{
		for ( int i = 0; i < text.Length; ++i )
		{
			CChar ch = getChar( text[ i ] );
			// The cell returns to the free stack when the last user lets go.
			if ( ch.unuse() == 0 && ch.isPlaced() )
			{
				freeCells.Push( ch.getCell() );
				ch.place( -1, new CRect() );
			}
		}
	}
}
