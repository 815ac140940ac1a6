/*
 * Limits how often connectivity is checked through Plugins.getCon(). check starts a request only
 * when none is running and either the last result was not SUCCESS or 60 seconds have passed, so a
 * success is reused for a minute. getResult polls the plugin while a request runs and turns a
 * request still unanswered after 60 seconds into FAIL.
 */
using UnityEngine;
using System;

public class CConnector
{
	private const float CHECK_TIME = 60;
	
	private DateTime lastCheckTime;
	private E_RESULT result;
	private bool runCheck;
	
	public CConnector()
	{
		// A start time far in the past, together with result NONE, lets the first call to check
		// start a request.
		lastCheckTime = new DateTime( 1900, 1, 1 );
		result = E_RESULT.NONE;
	}
	
	public void check()
	{
		if ( !runCheck )
		{
			TimeSpan timeSpan = new TimeSpan( DateTime.Now.Ticks - lastCheckTime.Ticks );
			if ( timeSpan.TotalSeconds >= CHECK_TIME || result != E_RESULT.SUCCESS )
			{
				result = E_RESULT.NONE;
				Plugins.getCon().check();
				lastCheckTime = DateTime.Now;
				runCheck = true;
			}
		}
	}
	
	public E_RESULT getResult()
	{
		if ( runCheck )
		{
			result = Plugins.getCon().getResult();
			if ( result != E_RESULT.NONE )
				runCheck = false;
			else
			{
				TimeSpan timeSpan = new TimeSpan( DateTime.Now.Ticks - lastCheckTime.Ticks );
				if ( timeSpan.TotalSeconds >= CHECK_TIME )
				{
					result = E_RESULT.FAIL;
					runCheck = false;
				}
			}
		}
		
		return result;
	}
}
