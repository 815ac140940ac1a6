/*
 * Wraps a Unity texture with its pixel size. The Texture2D constructor copies every pixel into a
 * new texture without mipmaps and uploads it with Apply, which also drops the CPU copy when
 * noLongerReadable is true; after that, GetPixel on it, as CCharData uses, no longer works.
 */
using UnityEngine;

public class CTexture
{
	public Texture	orignTex;
	public int		width;
	public int		height;
	
	public CTexture()
	{
		orignTex = null;
		width = 0;
		height = 0;
	}
	
	public CTexture( Texture2D tex, bool noLongerReadable )
	{
		orignTex = new Texture2D( tex.width, tex.height, tex.format, false );
		width		= tex.width;
		height	= tex.height;
		
		for ( var i = 0; i < width; ++i )
		{
			for ( var j = 0; j < height; ++j )
				(orignTex as Texture2D).SetPixel( i, j, tex.GetPixel( i, j ) ); 
		}
		(orignTex as Texture2D).Apply( false, noLongerReadable );
	}
	
	/// <summary>
	/// True for any mode other than point sampling; throws while orignTex is null, as after the
	/// empty constructor.
	/// </summary>
	public bool isFiltering()
	{
		return orignTex.filterMode != FilterMode.Point;
	}
	
	public Texture2D getOrign2D()
	{
		return orignTex as Texture2D;
	}
}
