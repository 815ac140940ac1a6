/*
 * Three IService implementations answer device and app queries. CAndroidService loads a Java class
 * through AndroidJavaClass and calls its static getters, returning a fixed fallback when a call
 * throws. It also controls screen dimming through Screen.sleepTimeout, remembering the timeout
 * found at construction so enableDimming can restore it. CTestService and CWebService return
 * constants; the device identifier comes from SystemInfo in the test version and is a fixed string
 * in the web version.
 */
using UnityEngine;

public class CAndroidService : CObject, IService
{
	public CAndroidService()
	{
		try
			{
			// If loading the class throws, the dimming lines below are skipped and defaultDimming
			// stays 0.
			aClass = new AndroidJavaClass( "com.torvazo.plugins.Service" );
			defaultDimming = Screen.sleepTimeout;
			// A non-positive timeout is one of Unity's SleepTimeout special values (NeverSleep is
			// -1, SystemSetting is -2). It is replaced by SystemSetting and applied, so
			// enableDimming later restores the system setting rather than never-sleep.
			if( defaultDimming <= 0 )
			{
				defaultDimming = SleepTimeout.SystemSetting;
				Screen.sleepTimeout = defaultDimming;
			}
		}
		catch( System.Exception e )
		{
				error( e.ToString() );
		}		
	}
	public string getLanguage()
	{
		try
		{
		return aClass.CallStatic<string>( "getLanguage" );
		}
		catch( System.Exception e )
		{
			error( e.ToString() );
		}
		// Most fallbacks match the constants in CTestService and CWebService, so a failed call
		// reads like a non-Android build. getMacAddress is the exception and returns an empty
		// string.
		return "en";
	}
	public string getBundleVersion()
	{
		try
		{
		return aClass.CallStatic<string>( "getBundleVersion" );
		}
		catch( System.Exception e )
		{
			error( e.ToString() );
		}
		return "unknown";
	}	
	public string getBundleIdentifier()
	{
		try
		{
		return aClass.CallStatic<string>( "getBundleIdentifier" );
		}
		catch( System.Exception e )
		{
			error( e.ToString() );
		}
		return "com.torvazo.default";
	}	
	public string getDeviceIdentifier()
	{
		// This reads from Unity directly rather than from the Java class, so it does not depend on
		// aClass having loaded.
		return( SystemInfo.deviceUniqueIdentifier );
	}	
	public long getHeapSize()
	{
		try
		{
		return aClass.CallStatic<long>( "getHeapSize" );
		}
		catch( System.Exception e )
		{
			error( e.ToString() );
		}
		return 0;
	}	
	public string getMacAddress()
	{
		try
		{
		return aClass.CallStatic<string>( "getMacAddress" );
		}
		catch( System.Exception e )
		{
			error( e.ToString() );
		}
		return string.Empty;
	}	
	public bool isGameCenterSupport()
	{
		return false;
	}
	public void disableDimming()
	{
		try
		{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}
		catch( System.Exception e )
		{
			error( e.ToString() );
		}
	}
	public void enableDimming()
	{
		try
		{
		Screen.sleepTimeout = defaultDimming;
		}
		catch( System.Exception e )
		{
			error( e.ToString() );
		}
	}
	public bool	isDimmingEnabled()
	{
		try
		{
		// Dimming counts as enabled for any timeout other than NeverSleep, including the restored
		// default.
		return Screen.sleepTimeout != SleepTimeout.NeverSleep;
		}
		catch( System.Exception e )
		{
			error( e.ToString() );
		}
		// If reading the timeout throws, dimming is reported as enabled.
		return true;
	}
	public bool	isCanOpenUrl( string url )
	{
		return false;
	}
	public string getIDFA()
	{
		return "idfa_android";
	}
		
	private int defaultDimming;
	private	AndroidJavaClass aClass;
}

public class CTestService : CObject, IService
{
	public 		CTestService()
	{
	}
//=====================================================================================
//	public
//=====================================================================================
	public string 			getLanguage()
	{
		return( "en" );
	}
	public string			getBundleVersion()
	{
		return( "unknown" );
	}
	public string			getBundleIdentifier()
	{
		return( "com.torvazo.default" );
	}
	public long				getHeapSize()
	{
		return 0;
	}
	public string			getMacAddress()
	{
		return( "unknown" );		
	}
	public string			getDeviceIdentifier()
	{
		return( SystemInfo.deviceUniqueIdentifier );
	}
	public bool				isGameCenterSupport()
	{
		// The test service reports game-center support as true, while the Android and web versions
		// report false.
		return true;
	}
	public void 			disableDimming()
	{}
	public void 			enableDimming()
	{}
	public bool				isDimmingEnabled()
	{
		return true;
	}
	public bool				isCanOpenUrl( string url )
	{
		return false;
	}
	public string getIDFA()
	{
		return "idfa_test";
	}
}

public class CWebService : IService
{
	//! ARELATOR interface
	public 		CWebService() {}
	public void				release() {}
	
	public string 			getLanguage()
	{
		return "en";
	}
	public string			getBundleVersion()
	{
		return "unknown";
	}		
	public string			getBundleIdentifier()
	{
		return "com.torvazo.default";
	}
	public string			getMacAddress()
	{
		return "unknown";		
	}
	public long				getHeapSize()
	{
		return 0;
	}
	public string			getDeviceIdentifier()
	{
		return "unknown";		
	}
	public bool				isGameCenterSupport()
	{
		return false;
	}
	public void 			disableDimming()
	{}
	public void 			enableDimming()
	{}
	public bool				isDimmingEnabled()
	{
		return true;
	}
	public bool				isCanOpenUrl( string url )
	{
		return false;
	}
	public string getIDFA()
	{
		return "unknown";
	}
}
