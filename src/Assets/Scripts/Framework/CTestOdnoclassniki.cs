/*
 * Two IOdnoclassniki implementations. CAndroidOdnoclassniki forwards each request to a supplied
 * AndroidJavaObject by method name and returns fallbacks (an empty string, false or NONE) when a
 * call throws; its release also calls the Java release. CWebOdnoclassniki answers checkConnection
 * at once and returns a fixed JSON array of friend records from unloadFriendsInfo. For friend
 * requests and invites it starts a background thread that sets the response to SUCCESS after more
 * than three seconds, so callers poll getResult until it leaves NONE.
 */
using UnityEngine;
using System;
using System.Threading;

public class CAndroidOdnoclassniki : CObject, IOdnoclassniki
{
	public CAndroidOdnoclassniki( AndroidJavaObject _aObj )
	{
		aObj = _aObj;
	}
	
	public void checkConnection()
	{
		try
		{
		aObj.Call( "checkConnection" );
		}
		catch( System.Exception e )
		{
			error( e.ToString() );
		}
	}
	public void sendGetFriendsRequest( int count )
	{
		try
		{
		aObj.Call( "sendGetFriendsRequest", count );
		}
		catch( System.Exception e )
		{
			error( e.ToString() );
		}
	}
	public string unloadFriendsInfo()
	{
		try
		{
		return aObj.Call<string>( "unloadFriendsInfo" );
		}
		catch( System.Exception e )
		{
			error( e.ToString() );
		}
		return string.Empty;
	}
	public void	inviteFriends( string ids, string text )
	{
		try
		{
		aObj.Call( "inviteFriends", ids, text );
		}
		catch( System.Exception e )
		{
			error( e.ToString() );
		}
	}
	public bool	isEndOfFriendsList()
	{
		try
		{
		return aObj.Call<bool>( "isEndOfFriendsList" );
		}
		catch( System.Exception e )
		{
			error( e.ToString() );
		}
		return false;
	}
	public E_RESULT getResult()
	{
		try
		{
		return (E_RESULT)aObj.Call<int>( "getResult" );
		}
		catch( System.Exception e )
		{
			error( e.ToString() );
		}
		return E_RESULT.NONE;
	}	
	
	//! ARELATOR interface
	override public void release()
	{
		// The base release runs first, then the Java object is told to release, and a failure
		// there is only logged.
		base.release();
		try
		{
		aObj.Call( "release" );
		}		
		catch( System.Exception e )
		{
			error( e.ToString() );
		}
	}		
	
	private AndroidJavaObject aObj;
}

public class CWebOdnoclassniki : IOdnoclassniki
{
	//! ARELATOR interface
	public 			CWebOdnoclassniki() {}
	public void		release() {}
	
	public void checkConnection()
	{
		// The NONE write is overwritten at once, so the result is SUCCESS as soon as
		// checkConnection returns.
		response = E_RESULT.NONE;
		response = E_RESULT.SUCCESS;
	}
	public void sendGetFriendsRequest( int count )
	{
		response = E_RESULT.NONE;
		// startTime must be set before the thread starts, because waitResponse measures from it. A
		// second request restarts the clock for any thread still waiting.
		startTime = DateTime.Now;
		var t = new Thread(waitResponse);
		t.Start();
	}
	public string unloadFriendsInfo()
	{
		return( "[{\"uid\":\"100000000001\",\"first_name\":\"Ололоёеs₩:\",\"last_name\":\"1234556789876554444232323232\",\"pic_2\":\"http://usd1.odnoklassniki.ru/res/stub_128x96.gif\"},{\"uid\":\"100000000002\",\"first_name\":\"Anna\",\"last_name\":\"Testova\",\"pic_2\":\"http://photos.example/getImage?photoId=100000000102&photoType=2\"},{\"uid\":\"100000000003\",\"first_name\":\"Petr\",\"last_name\":\"Samplov\",\"pic_2\":\"http://photos.example/getImage?photoId=100000000103&photoType=2\"},{\"uid\":\"100000000004\",\"first_name\":\"QA\",\"last_name\":\"HalfTest\",\"pic_2\":\"http://usd1.odnoklassniki.ru/res/stub_128x96.gif\"}]" );
	}
	public void	inviteFriends( string ids, string text )
	{
		response = E_RESULT.NONE;
		startTime = DateTime.Now;
		var t = new Thread(waitResponse);
		t.Start();
	}
	public bool	isEndOfFriendsList()
	{
		return false;
	}
	public E_RESULT getResult()
	{
		return response;
	}		
	public void waitResponse()
	{
		while( true )
		{
			timeSpan = new TimeSpan(DateTime.Now.Ticks - startTime.Ticks);
			// The seconds are truncated to an int before the comparison, so the loop ends only
			// after four whole seconds. At 3.9 s the cast gives 3, which is not greater than 3.
			if( (int)timeSpan.TotalSeconds > 3 )
				break;
		}
		response = E_RESULT.SUCCESS;
	}	
	
	private DateTime startTime;
	private TimeSpan timeSpan;
	private E_RESULT	response;
}
