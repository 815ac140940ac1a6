using UnityEngine;

// the framework's facade: logging to the console and the logger, services
public static class Fwk
{
	static IConsole console;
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
}
