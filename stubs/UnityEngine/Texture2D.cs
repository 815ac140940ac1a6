// Stand-in for UnityEngine.Texture2D (Unity 4 API): a real RGBA8 pixel buffer, row 0 at the bottom; PNG/JPEG through Stb.
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
	public sealed class Texture2D : Texture
	{
		byte[] data;
		int w, h;
		TextureFormat fmt;
		bool readable = true;

		public Texture2D( int width, int height ) : this( width, height, TextureFormat.ARGB32, true ) {}
		/// <summary>
		/// The mipmap flag is ignored and no mip levels are made, while Unity builds a mip chain
		/// when it is true.
		/// </summary>
		public Texture2D( int width, int height, TextureFormat format, bool mipmap ) { init( width, height, format ); }

		public override int width { get { return w; } }
		public override int height { get { return h; } }
		public TextureFormat format { get { return fmt; } }

		void init( int width, int height, TextureFormat format )
		{
			w = width;
			h = height;
			fmt = format;
			data = new byte[ w * h * 4 ];
		}

		void check()
		{
			if ( !readable )
				throw new UnityException( "Texture '" + name + "' is not readable, the texture memory can not be accessed from scripts." );
		}

		static int wrap( int v, int size, TextureWrapMode mode )
		{
			return mode == TextureWrapMode.Clamp ? Mathf.Clamp( v, 0, size - 1 ) : ( ( v % size ) + size ) % size;
		}

		static byte quant( float v ) { return (byte)( Mathf.Clamp01( v ) * 255f + 0.5f ); }

		Color read( int i ) { return new Color( data[ i ] / 255f, data[ i + 1 ] / 255f, data[ i + 2 ] / 255f, data[ i + 3 ] / 255f ); }

		void write( int i, Color c )
		{
			data[ i ] = quant( c.r );
			data[ i + 1 ] = quant( c.g );
			data[ i + 2 ] = quant( c.b );
			data[ i + 3 ] = fmt == TextureFormat.RGB24 ? (byte)255 : quant( c.a );
		}

		public Color GetPixel( int x, int y )
		{
			check();
			return read( ( wrap( y, h, wrapMode ) * w + wrap( x, w, wrapMode ) ) * 4 );
		}

		public void SetPixel( int x, int y, Color color )
		{
			check();
			if ( x >= 0 && y >= 0 && x < w && y < h )
				write( ( y * w + x ) * 4, color );
		}

		public Color[] GetPixels( int x, int y, int blockWidth, int blockHeight )
		{
			check();
			inside( x, y, blockWidth, blockHeight );
			Color[] colors = new Color[ blockWidth * blockHeight ];
			for ( int j = 0; j < blockHeight; ++j )
				for ( int i = 0; i < blockWidth; ++i )
					colors[ j * blockWidth + i ] = read( ( ( y + j ) * w + x + i ) * 4 );
			return colors;
		}

		public void SetPixels( int x, int y, int blockWidth, int blockHeight, Color[] colors )
		{
			check();
			inside( x, y, blockWidth, blockHeight );
			if ( colors.Length < blockWidth * blockHeight )
				throw new UnityException( "SetPixels: array size is too small" );
			for ( int j = 0; j < blockHeight; ++j )
				for ( int i = 0; i < blockWidth; ++i )
					write( ( ( y + j ) * w + x + i ) * 4, colors[ j * blockWidth + i ] );
		}

		void inside( int x, int y, int bw, int bh )
		{
			if ( x < 0 || y < 0 || bw < 0 || bh < 0 || x + bw > w || y + bh > h )
				throw new UnityException( "Texture rectangle is out of bounds" );
		}

		/// <summary>
		/// The Apply overloads upload nothing, because pixels are read straight from the buffer; in
		/// Unity, pixel changes reach rendering only after Apply.
		/// </summary>
		public void Apply() {}
		public void Apply( bool updateMipmaps ) {}
		public void Apply( bool updateMipmaps, bool makeNoLongerReadable ) { readable &= !makeNoLongerReadable; }

		// nothing is rendered: the screen holds the clearing colour of the cameras drawn so far
		public void ReadPixels( Rect source, int destX, int destY, bool recalculateMipMaps )
		{
			check();
			Color c = Camera.screenColor();
			for ( int j = 0; j < (int)source.height; ++j )
				for ( int i = 0; i < (int)source.width; ++i )
				{
					int sx = (int)source.x + i, sy = (int)source.y + j;
					if ( sx >= 0 && sy >= 0 && sx < Screen.width && sy < Screen.height )
						SetPixel( destX + i, destY + j, c );
				}
		}

		public byte[] EncodeToPNG()
		{
			check();
			byte[] flipped = new byte[ data.Length ];
			for ( int y = 0; y < h; ++y )
				System.Array.Copy( data, y * w * 4, flipped, ( h - 1 - y ) * w * 4, w * 4 );
			MemoryStream stream = new MemoryStream();
			new ImageWriter().WritePng( flipped, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream );
			return stream.ToArray();
		}

		// PNG gives ARGB32, JPEG RGB24; bytes that are no image leave Unity's 8x8 "?" texture and false
		public bool LoadImage( byte[] bytes )
		{
			ImageResult img = null;
			try
			{
				img = ImageResult.FromMemory( bytes, StbImageSharp.ColorComponents.RedGreenBlueAlpha );
			}
			catch ( System.Exception ) {}
			readable = true;
			if ( img == null )
			{
				// The failure texture is filled plain red, without the question mark drawn on
				// Unity's red 8x8 texture.
				init( 8, 8, TextureFormat.ARGB32 );
				for ( int i = 0; i < data.Length; i += 4 )
					write( i, Color.red );
				return false;
			}
			init( img.Width, img.Height, bytes[ 0 ] == 0xFF && bytes[ 1 ] == 0xD8 ? TextureFormat.RGB24 : TextureFormat.ARGB32 );
			for ( int y = 0; y < h; ++y )
				System.Array.Copy( img.Data, ( h - 1 - y ) * w * 4, data, y * w * 4, w * 4 );
			return true;
		}
	}
}
