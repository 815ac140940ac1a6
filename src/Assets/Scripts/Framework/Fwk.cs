using UnityEngine;

// the framework's facade: logging to the console and the logger, services
public static class Fwk
{
	static CConsole console;
	static ILogger logger;
	
	public static IConsole getConsole()
	{
		if ( console == null )
			console = new CConsole();
		return console;
	}
	
	public static ILogger getLogger()
	{
		if ( logger == null )
			logger = new CLogger();
		return logger;
	}
	
	// the render managers shared by every sprite
	static CMaterialsMgr materialsMgr;
	static CMeshesMgr meshesMgr;
	
	public static CMaterialsMgr getMaterialsMgr()
	{
		if ( materialsMgr == null )
			materialsMgr = new CMaterialsMgr();
		return materialsMgr;
	}
	
	public static CMeshesMgr getMeshesMgr()
	{
		if ( meshesMgr == null )
			meshesMgr = new CMeshesMgr();
		return meshesMgr;
	}
	
	public static void message( string msg )
	{
		getConsole().addMessage( msg );
		getLogger().addRecord( E_RECORD.MESSAGE, msg );
	}
	
	public static void error( string msg )
	{
		getConsole().addError( msg );
		getLogger().addError( msg );
	}
	
	public static void warning( string msg )
	{
		getConsole().addWarning( msg );
		getLogger().addWarning( msg );
	}
	
	public static void debugle( string msg )
	{
		if ( !Config.isDebugEnabled() )
			return;
		getConsole().addDebugle( msg );
		getLogger().addDebugle( msg );
	}
	
	// an exception caught in a Unity message: logged, never rethrown
	public static void makeException( System.Exception e )
	{
		getConsole().addException( e );
		getLogger().addException( e );
	}
	
	// the services, made on first use
	static CResourcesMgr resMgr;
	static CSoundsMgr sndMgr;
	static CMusicMgr musMgr;
	static CTouchMgr touch;
	static CGesturesMgr gesturesMgr;
	static CDriver driver;
	static IMain main;
	static bool quitting;
	
	public static CResourcesMgr getResMgr(){ return resMgr ?? ( resMgr = new CResourcesMgr() ); }
	public static CSoundsMgr getSndMgr(){ return sndMgr ?? ( sndMgr = new CSoundsMgr() ); }
	public static CMusicMgr getMusMgr(){ return musMgr ?? ( musMgr = new CMusicMgr() ); }
	public static CTouchMgr getTouch(){ return touch ?? ( touch = new CTouchMgr() ); }
	
	// the configuration read at the start, in the resources (the host may name another, e.g. config_debug.dat)
	public static string configName = "config.dat";
	
	// the start: once config.dat is read (through WWW: on Android the resources are inside the package) the services,
	// the main camera, the gestures and the main object, driven every frame after the services' work
	public static void startInit( System.Type mainType, System.Type userConfigType )
	{
		// The console and logger are made first so that releasing a previous run, and the loading,
		// can log.
		getConsole();
		getLogger();
		// A second start releases everything left from the previous one first.
		releaseAll();
		quitting = false;
		driver = new CDriver( mainType, userConfigType );
	}
	
	// called inside the main object's process, the release waits until it returns
	public static void quit()
	{
		// With a driver running, the release waits for its next update, after the main object's
		// process has returned; without one it happens at once.
		quitting = true;
		if ( driver == null )
			finishQuit();
	}
	
	static void finishQuit()
	{
		quitting = false;
		releaseAll();
		Application.Quit();
	}
	
	static void releaseAll()
	{
		// Released in roughly reverse order of making: the main object first, the resources
		// manager last.
		if ( main != null )
			main.release();
		Plugins.release();
		if ( driver != null )
			driver.release();
		if ( gesturesMgr != null )
			gesturesMgr.release();
		if ( touch != null )
			touch.release();
		if ( musMgr != null )
			musMgr.release();
		if ( sndMgr != null )
			sndMgr.release();
		if ( resMgr != null )
			resMgr.release();
		main = null;
		driver = null;
		gesturesMgr = null;
		touch = null;
		musMgr = null;
		sndMgr = null;
		resMgr = null;
	}
	
	class CDriver : CRelator
	{
		System.Type mainType;
		System.Type userConfigType;
		WWW config;
		
		public CDriver( System.Type _mainType, System.Type _userConfigType )
		{
			mainType = _mainType;
			userConfigType = _userConfigType;
			config = new WWW( Platform.getWWWLocalPrefix() + Platform.getResourcesPath() + "/" + configName );
			createGO();
			enableUpdate();
			// The request may already be finished; otherwise onUpdate polls it each frame.
			if ( config.isDone )
				start();
		}
		
		public override void onUpdate()
		{
			// No service is processed until config.dat has been read.
			if ( config != null )
			{
				if ( config.isDone )
					start();
				return;
			}
			if ( !quitting )
			{
				// Order each frame: resources, sounds, music, touch, then the main object.
				getResMgr().process();
				getSndMgr().process();
				getMusMgr().process();
				getTouch().process();
				if ( main != null )
					main.process();
			}
			if ( quitting )
				finishQuit();
		}
		
		void start()
		{
			WWW www = config;
			// Cleared first so start runs only once, even when it returns early on error.
			config = null;
			if ( !string.IsNullOrEmpty( www.error ) )
			{
				Fwk.error( "Can't start: " + configName + " is missing (" + www.error + ")" );
				www.Dispose();
				release();
				return;
			}
			Config.load( new System.IO.MemoryStream( www.bytes ), userConfigType );
			www.Dispose();
			if ( Config.isDebugEnabled() )
				console.enableView();
			getResMgr();
			getSndMgr();
			getMusMgr();
			getTouch();
			MainCamera.init();
			gesturesMgr = new CGesturesMgr();
			// The main type needs a public parameterless constructor and must implement IMain.
			main = (IMain)System.Activator.CreateInstance( mainType );
		}
	}
}
