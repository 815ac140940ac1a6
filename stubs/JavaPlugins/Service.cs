// Stand-in for the Java plugin com.torvazo.plugins.Service (the device's system services): locale, bundle, heap, device id.
using System;
using UnityEngine;

namespace com.torvazo.plugins
{
	public static class Service
	{
		// the system locale's language: the first two letters of LANG
		public static string getLanguage()
		{
			string lang = Environment.GetEnvironmentVariable( "LANG" ) ?? string.Empty;
			if ( lang.Length >= 2 && char.IsLetter( lang[ 0 ] ) && char.IsLetter( lang[ 1 ] ) )
				return lang.Substring( 0, 2 ).ToLowerInvariant();
			return "en";
		}
		
		// the build's version (Game assembly)
		public static string getBundleVersion(){ return typeof( Service ).Assembly.GetName().Version.ToString( 2 ); }
		
		// the package named by the config's store link (market://details?id=<package>)
		public static string getBundleIdentifier()
		{
			string url = Config.getUserConfig().ratemeUrl ?? string.Empty;
			int at = url.IndexOf( "id=" );
			return at < 0 ? "com.torvazo.default" : url.Substring( at + 3 ).Split( '&' )[ 0 ];
		}
		
		public static long getHeapSize(){ return GC.GetGCMemoryInfo().TotalAvailableMemoryBytes; }
		
		public static string getMacAddress(){ return SystemInfo.deviceUniqueIdentifier; }
	}
}
