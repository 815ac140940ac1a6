// Stand-in for UnityEngine.Resources (Unity 4 API): textures from src/Assets/Resources (png, then jpg).
using System;
using System.IO;

namespace UnityEngine
{
	public sealed class Resources
	{

		public static Object Load( string path, Type systemTypeInstance )
		{
			// Only textures load here; Unity also loads other asset types.
			if ( !systemTypeInstance.IsAssignableFrom( typeof( Texture2D ) ) )
				return null;
			foreach ( string ext in new[] { ".png", ".jpg" } )
			{
				string file = Application.dataPath + "/Resources/" + path + ext;
				if ( File.Exists( file ) )
				{
					Texture2D tex = new Texture2D( 2, 2 );
					tex.LoadImage( File.ReadAllBytes( file ) );
					tex.name = path;
					return tex;
				}
			}
			return null;
		}

		public static void UnloadUnusedAssets() {}
	}
}
