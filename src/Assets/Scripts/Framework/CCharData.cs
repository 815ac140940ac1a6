/*
 * Holds one glyph of a bitmap font and paints it into a Texture2D at a given position. The glyph
 * is either a grid of coverage values read from a binary stream or colours copied out of a region
 * of a texture, and each constructor fills only one of the two. drawToTexture, getWidth and
 * getHeight use lines when it is present and otherwise texture. Both grids are indexed column
 * first, [x][y], with y counting down from the top, so every write flips y against Unity's
 * bottom-up pixel rows. clone copies both grids row by row, so the copy has its own arrays.
 */
using UnityEngine;
using System.IO;

public class CCharData
{
	short	deltaX;
	short	deltaY;
	short	realWidth;
	
	//metric
	short[][]	lines;
	
	//texture
	Color[][]	texture;
	
	public CCharData( BinaryReader bin, int version )
	{
		deltaX		= Utils.reverseShort( bin.ReadInt16() );
		deltaY		= Utils.reverseShort( bin.ReadInt16() );
		realWidth	= Utils.reverseShort( bin.ReadInt16() );
		// count is the number of columns; if it is zero or negative no grid is read and lines
		// stays null, so the glyph draws nothing and reports width and height 0.
		short count	= Utils.reverseShort( bin.ReadInt16() );
		if ( count <= 0 )
			lines = null;
		else
		{
			lines = new short[count][];
			// The second count is the height shared by every column, and the values follow column
			// by column; for example 3 columns of 5 are 15 shorts after the two counts.
			count = Utils.reverseShort( bin.ReadInt16() );
			for ( int i = 0; i < lines.Length; ++i )
			{
				lines[i] = new short[count];
				
				for ( int j1 = 0; j1 < count; ++j1 )
					lines[i][j1] = Utils.reverseShort( bin.ReadInt16() );
			}
		}
	}
	
	public CCharData( short _realWidth, int _deltaX, int _deltaY, CFrame frame, CTexture tex )
	{
		realWidth	= _realWidth;
		deltaX		= (short)_deltaX;
		deltaY		= (short)_deltaY;
		
		// The frame's first source rectangle gives the region, with its y measured from the top of
		// the texture, so row i reads Unity pixel row tex.height - 1 - y - i; for example in a
		// 64-high texture, y 10 and i 0 read row 53.
		texture = new Color[ (int)frame.sources[ 0 ].width ][];
		for ( var j = 0; j < texture.Length; ++j )
		{
			texture[ j ] = new Color[ (int)frame.sources[ 0 ].height ];
			for ( var i = 0; i < texture[ j ].Length; ++i )
				texture[ j ][ i ] = ( tex.orignTex as Texture2D ).GetPixel( (int)frame.sources[ 0 ].x + j, tex.height - 1 - (int)frame.sources[ 0 ].y - i );
		}
	}
	
	CCharData(){}
	
	public void drawToTexture( Texture2D tex, int startX, int startY )
	{
		if ( lines != null )
		{
			for ( var i = 0; i < lines.Length; ++i )
			{
				for ( var j = 0; j < lines[ i ].Length; ++j )
				{
					// Values become alpha in reverse: 0 draws opaque white and 255 fully
					// transparent; for example 51 gives alpha 0.8. The caller must call Apply on
					// tex before the written pixels are shown.
					float value = lines[ i ][ j ];
					tex.SetPixel( startX + i, tex.height - 1 - ( startY + j ), new Color( 1, 1, 1, 1.0f - value / 255.0f ) );
				}
			}
		}
		else if ( texture != null )
		{
			for ( var i = 0; i < texture.Length; ++i )
			{
				for ( var j = 0; j < texture[ i ].Length; ++j )
					tex.SetPixel( startX + i, tex.height - 1 - ( startY + j ), texture[ i ][ j ] );
			}
		}
	}
	
	public short getRealWidth(){ return realWidth; }
	public short getWidth()		{ return lines == null ? ( texture == null ? (short)0 : (short)texture.Length ) : (short)lines.Length; }
	/// <summary>
	/// Height is read from column 0 because both constructors give every column the same length.
	/// </summary>
	public short getHeight()	{ return lines == null ? ( texture == null ? (short)0 : (short)texture[ 0 ].Length ) : (short)lines[ 0 ].Length; }
	public short getDeltaX()	{ return deltaX; }
	public short getDeltaY()	{ return deltaY; }
	
	public CCharData clone()
	{
		CCharData result = new CCharData();
		
		result.deltaX		= deltaX;
		result.deltaY		= deltaY;
		result.realWidth	= realWidth;
		if ( lines != null )
		{
			result.lines	= new short[ lines.Length ][];
			for ( int i = 0; i < result.lines.Length; ++i )
			{
				result.lines[ i ] = new short[ lines[ i ].Length ];
				System.Array.Copy( lines[ i ], result.lines[ i ], lines[ i ].Length );
			}
		}
		
		if ( texture != null )
		{
			result.texture = new Color[ texture.Length ][];
			for ( int i = 0; i < result.texture.Length; ++i )
			{
				result.texture[ i ] = new Color[ texture[ i ].Length ];
				System.Array.Copy( texture[ i ], result.texture[ i ], texture[ i ].Length );
			}
		}
		
		return result;
	}
}
