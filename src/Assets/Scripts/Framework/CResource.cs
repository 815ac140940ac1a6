using UnityEngine;
using System.IO;

// one loaded file, its kind by the extension; options after a space: " -readable" keeps a texture readable,
// " -bilinear" filters it (default: point). A file that failed gives empty bytes, an 8x8 texture, a 1-frame sprite, an empty font.
public class CResource
{
	string name;
	string file;
	E_RESOURCE type;
	bool asset;
	byte[] bytes;
	Texture2D tex;
	AudioClip clip;
	CTexture texture;
	CSpriteData sprite;
	CFontData font;
	
	// a texture of Unity's resources: wrapped as it is, never destroyed
	public CResource( Texture2D _tex )
	{
		init( _tex != null ? _tex.name : string.Empty );
		type = E_RESOURCE.IMAGE;
		tex = _tex;
		asset = _tex != null;
	}
	
	public CResource( WWW www, string _name )
	{
		init( _name );
		if ( !string.IsNullOrEmpty( www.error ) )
			Fwk.error( "Can't load " + file + ": " + www.error );
		else
			bytes = www.bytes;
		if ( type == E_RESOURCE.IMAGE )
			tex = www.texture;
		else if ( type == E_RESOURCE.SOUND && bytes != null )
			clip = www.audioClip;
	}
	
	// an empty resource: the file is not there
	public CResource( string _name )
	{
		init( _name );
	}
	
	void init( string _name )
	{
		name = _name;
		int space = name.IndexOf( ' ' );
		file = space < 0 ? name : name.Substring( 0, space );
		switch ( Path.GetExtension( file ).ToLower() )
		{
			case ".bin":	type = E_RESOURCE.SPRITE; break;
			case ".png":
			case ".jpg":	type = E_RESOURCE.IMAGE; break;
			case ".wav":
			case ".mp3":
			case ".ogg":	type = E_RESOURCE.SOUND; break;
			case ".fnt":	type = E_RESOURCE.FONT; break;
			default:		type = E_RESOURCE.BYTES; break;
		}
	}
	
	public AudioClip getClip(){ return clip; }
	
	public byte[] getBytes(){ return bytes ?? new byte[ 0 ]; }
	
	public CTexture getTexture()
	{
		if ( texture != null )
			return texture;
		if ( tex == null )
		{
			tex = new Texture2D( 8, 8 );
			tex.name = Path.GetFileNameWithoutExtension( file );
		}
		if ( !asset )
		{
			tex.filterMode = name.Contains( " -bilinear" ) ? FilterMode.Bilinear : FilterMode.Point;
			tex.Apply( false, !name.Contains( " -readable" ) );
		}
		texture = new CTexture();
		texture.orignTex = tex;
		texture.width = tex.width;
		texture.height = tex.height;
		return texture;
	}
	
	public CFontData getFont()
	{
		if ( font == null )
			font = bytes == null ? new CFontData() : new CFontData( new MemoryStream( bytes ) );
		return font;
	}
	
	// .bin sprite (BinaryReader, little-endian):
	// Int32 framesCount; per frame: Int32 sourcesCount; per source: Single x, y, width, height (texture pixels, y from
	// the image top), Single x, y (its place in the frame), Int32 transform (E_TRANSFORM); then Single x, y (centerPosite);
	// Int32 animsCount; per anim: Int32 count, count x Int32 frame index, Single time (seconds a frame)
	public CSpriteData getSprite()
	{
		if ( sprite != null )
			return sprite;
		if ( bytes == null )
			return sprite = new CSpriteData( new CFrame( new CRect( 0, 0, 8, 8 ), new Vector2( 4, 4 ) ) );
		BinaryReader bin = new BinaryReader( new MemoryStream( bytes ) );
		sprite = new CSpriteData();
		sprite.frames = new CFrame[ bin.ReadInt32() ];
		for ( int i = 0; i < sprite.frames.Length; ++i )
		{
			CFrame frame = sprite.frames[ i ] = new CFrame();
			int count = bin.ReadInt32();
			frame.sources = new CRect[ count ];
			frame.posites = new Vector2[ count ];
			frame.transes = new E_TRANSFORM[ count ];
			for ( int j = 0; j < count; ++j )
			{
				frame.sources[ j ] = new CRect( bin.ReadSingle(), bin.ReadSingle(), bin.ReadSingle(), bin.ReadSingle() );
				frame.posites[ j ] = Utils.readVector2( bin );
				frame.transes[ j ] = (E_TRANSFORM)bin.ReadInt32();
			}
			frame.centerPosite = Utils.readVector2( bin );
		}
		int anims = bin.ReadInt32();
		sprite.animates = new int[ anims ][];
		sprite.times = new float[ anims ];
		for ( int i = 0; i < anims; ++i )
		{
			sprite.animates[ i ] = new int[ bin.ReadInt32() ];
			for ( int j = 0; j < sprite.animates[ i ].Length; ++j )
				sprite.animates[ i ][ j ] = bin.ReadInt32();
			sprite.times[ i ] = bin.ReadSingle();
		}
		return sprite;
	}
	
	public void release()
	{
		if ( tex != null && !asset )
			Object.DestroyImmediate( tex );
		if ( clip != null )
			Object.DestroyImmediate( clip );
		tex = null;
		clip = null;
		texture = null;
		bytes = null;
		sprite = null;
		font = null;
	}
}
