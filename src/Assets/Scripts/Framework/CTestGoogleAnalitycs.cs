/*
 * Three IGoogleAnalitycs implementations differ only in where an event goes.
 * CAndroidGoogleAnalitycs forwards trackEvent and setCustomDimension by name to a supplied
 * AndroidJavaObject and logs any exception through error(). CTestGoogleAnalitycs writes each call
 * as a text line through Fwk.message, and CWebGoogleAnalitycs discards it. None of them returns a
 * result, so callers never poll analytics.
 */
using UnityEngine;

public class CAndroidGoogleAnalitycs : CObject, IGoogleAnalitycs
{
	public CAndroidGoogleAnalitycs( AndroidJavaObject _aObj )
	{
		aObj = _aObj;
	}
	
	public void trackEvent( string category, string action, string label, int value )
	{
		try
		{
		aObj.Call( "trackEvent", category, action, label, value );
		}
		catch( System.Exception e )
		{
			error( e.ToString() );
		}
	}
	public void setCustomDimension( int index, string value )
	{
		try
		{
		aObj.Call( "setCustomDimension", index, value );
		}
		catch( System.Exception e )
		{
			error( e.ToString() );
		}
	}
	
	private AndroidJavaObject aObj;
}

public class CTestGoogleAnalitycs : CRelator, IGoogleAnalitycs
{
	/// <summary>
	/// Unlike the other test classes, this one calls neither createGO nor enableUpdate, since it
	/// has no onUpdate work.
	/// </summary>
	public 		CTestGoogleAnalitycs()
	{
	}
//=====================================================================================
//	public
//=====================================================================================
	public void 			trackEvent( string category, string action, string label, int value )
	{
		// Every argument is quoted in the log line, so an empty label still shows up as ''.
		Fwk.message( "GAN track event: category '" + category + "' action '" + action + "' label '" + label + "' value '" + value.ToString() + "'" );
	}
	public void	setCustomDimension( int index, string value )
	{
		Fwk.message( "GAN setCustomDimension: index '" + index.ToString() + "' value '" + value + "'" );
	}
}

public class CWebGoogleAnalitycs : IGoogleAnalitycs
{
	//! ARELATOR interface
	public 		CWebGoogleAnalitycs() {}
	public void				release() {}
//=====================================================================================
//	public
//=====================================================================================
	public void 			trackEvent( string category, string action, string label, int value ) {}
	public void				setCustomDimension( int index, string value ) {}
}
