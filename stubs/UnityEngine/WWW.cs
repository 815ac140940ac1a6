// Stand-in for UnityEngine.WWW (Unity 4 API): reads local files (file:// urls, relative ones from the repository root, and plain paths) at once; there is no network.
using System;
using System.IO;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		byte[] data;
		string path, fail;

		public string url { get; private set; }
		/// <summary>
		/// isDone is always true in this stub, unlike Unity, where it stays false until the
		/// download ends.
		/// </summary>
		public bool isDone { get { return true; } }
		public string error { get { return fail; } }
		public byte[] bytes { get { return data ?? new byte[ 0 ]; } }
		public AudioClip audioClip { get { return GetAudioClip( true ); } }

		// each read makes a new texture, named after the file
		public Texture2D texture
		{
			get
			{
				Texture2D tex = new Texture2D( 2, 2 );
				tex.LoadImage( data );
				tex.name = Path.GetFileNameWithoutExtension( path ?? url );
				return tex;
			}
		}

		public WWW( string url )
		{
			this.url = url;
			if ( url.StartsWith( "http://", StringComparison.OrdinalIgnoreCase ) || url.StartsWith( "https://", StringComparison.OrdinalIgnoreCase ) )
			{
				fail = "Could not resolve host: " + new Uri( url ).Host + " (there is no network)";
				return;
			}
			path = url;
			if ( url.StartsWith( "file://", StringComparison.OrdinalIgnoreCase ) )
			{
				path = Uri.UnescapeDataString( url.Substring( 7 ) );
				// a relative file:// url (the config's banner server) is read from the repository root, the folder holding resources/
				if ( !Path.IsPathRooted( path ) )
					path = Path.Combine( Path.GetDirectoryName( Application.streamingAssetsPath ), path );
			}
			try
			{
				data = File.ReadAllBytes( path );
			}
			catch ( Exception )
			{
				fail = "Couldn't open file " + path;
			}
		}

		public AudioClip GetAudioClip( bool threeD ) { return data == null ? null : AudioClip.fromBytes( Path.GetFileNameWithoutExtension( path ), data ); }

		public void Dispose() { data = null; }
	}
}
