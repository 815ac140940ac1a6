/*
 * Builds a one-pixel, point-filtered texture of the given colour and wraps it as a 1x1 CTexture;
 * release destroys the texture.
 */
using UnityEngine;

// a 1x1 texture of one colour (scaled up by CImage)
public class CPixel
{
	CTexture tex;
	
	public CPixel( Color color )
	{
		Texture2D pixel = new Texture2D( 1, 1, TextureFormat.ARGB32, false );
		pixel.name = "pixel";
		pixel.filterMode = FilterMode.Point;
		pixel.SetPixel( 0, 0, color );
		// Uploads the pixel without mipmaps and drops the readable CPU copy, so the colour can't
		// be changed afterwards.
		pixel.Apply( false, true );
		tex = new CTexture();
		tex.orignTex = pixel;
		tex.width = 1;
		tex.height = 1;
	}
	
	public CTexture getTexture(){ return tex; }
	
	public void release()
	{
		if ( tex.orignTex != null )
			Object.DestroyImmediate( tex.orignTex, true );
		tex.orignTex = null;
	}
}
