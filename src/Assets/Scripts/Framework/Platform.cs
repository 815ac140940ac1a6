using UnityEngine;

public static class Platform
{
	public static E_PLATFORM getCurrent()
	{
		switch ( Application.platform )
		{
			case RuntimePlatform.IPhonePlayer:		return E_PLATFORM.IOS;
			case RuntimePlatform.Android:			return E_PLATFORM.ANDROID;
			case RuntimePlatform.WindowsEditor:
			case RuntimePlatform.OSXEditor:			return E_PLATFORM.EDITOR;
			case RuntimePlatform.WindowsWebPlayer:
			case RuntimePlatform.OSXWebPlayer:		return E_PLATFORM.BROWSER;
			case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.LinuxPlayer:		return E_PLATFORM.PC;
			default:								return E_PLATFORM.UNKNOWN;
		}
	}
	
	// writable folder of the save files
	public static string getSavePath(){ return Application.persistentDataPath; }
	
	// read-only folder of the bundled resources
	public static string getResourcesPath(){ return Application.streamingAssetsPath; }
	
	// Android's streaming assets path is already an url
	public static string getWWWLocalPrefix(){ return getCurrent() == E_PLATFORM.ANDROID ? string.Empty : "file://"; }
	
	// pixels of a finger touch: a third of an inch
	public static float getFingerSize()
	{
		return ( Screen.dpi > 0 ? Screen.dpi : 160f ) / 3f;
	}
	
	// iOS 6 or later ("iPhone OS 6.1")
	public static bool checkIOS6()
	{
		if ( getCurrent() != E_PLATFORM.IOS )
			return false;
		foreach ( string word in SystemInfo.operatingSystem.Split( ' ' ) )
		{
			int major;
			if ( int.TryParse( word.Split( '.' )[0], out major ) )
				return major >= 6;
		}
		return false;
	}
}
