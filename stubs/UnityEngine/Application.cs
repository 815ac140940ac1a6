// Stand-in for UnityEngine.Application (Unity 4 API): a Linux desktop player whose data folders are those of the repository.
using System;
using System.IO;

namespace UnityEngine
{
	public sealed class Application
	{
		static string repo;

		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string dataPath { get { return root() + "/src/Assets"; } }
		public static string streamingAssetsPath { get { return root() + "/resources"; } }

		public static string persistentDataPath
		{
			get
			{
				string path = Engine.persistentDataPath;
				Directory.CreateDirectory( path );
				return path;
			}
		}

		public static void OpenURL( string url )
		{
			Console.Out.WriteLine( "OpenURL: " + url );
			Engine.urls.Add( url );
		}

		public static void Quit() { Engine.isQuitRequested = true; }

		// the repository: first folder holding Game.csproj above the current directory, else above the program
		static string root()
		{
			if ( repo != null )
				return repo;
			foreach ( string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory } )
				for ( DirectoryInfo d = new DirectoryInfo( start ); d != null && repo == null; d = d.Parent )
					if ( File.Exists( Path.Combine( d.FullName, "Game.csproj" ) ) )
						repo = d.FullName;
			return repo ?? ( repo = Directory.GetCurrentDirectory() );
		}
	}
}
