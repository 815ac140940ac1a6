/*
 * Three IFacebook implementations share the pattern of authorize or upload followed by polling
 * getResult. CAndroidFacebook wraps a supplied AndroidJavaObject and forwards each call by method
 * name. It logs any exception through error() and returns a fallback (an empty string or NONE)
 * when a query fails. CTestFacebook records which request is pending, waits one second of
 * Timer.delta in onUpdate, then shows a CGuiDialog and turns the chosen index into the result.
 * CWebFacebook does nothing, reports FAIL and returns a fixed token string.
 */
using UnityEngine;

public class CAndroidFacebook : CObject, IFacebook
{
	public CAndroidFacebook( AndroidJavaObject _aObj )
	{
		aObj = _aObj;
	}
	
	public void authorize( string accessToken, string timeInterval )
	{
		try
		{
		// Null arguments become empty strings before crossing to Java, so the Java method always
		// receives two strings.
		if( accessToken == null ) accessToken = string.Empty;
		if( timeInterval == null ) timeInterval = string.Empty;
		aObj.Call( "authorize", accessToken, timeInterval );
		}
		catch( System.Exception e )
		{
			error( e.ToString() );
		}
	}
	public void upload( string imageLink, string message, string linkName, string link )
	{
		try
		{
		aObj.Call( "upload", imageLink, message, linkName, link );
		}
		catch( System.Exception e )
		{
			error( e.ToString() );
		}
	}
	public string getTimeInterval()
	{
		try
		{
		return aObj.Call<string>( "getTimeInterval" );
		}
		catch( System.Exception e )
		{
			error( e.ToString() );
		}
		return string.Empty;
	}
	public string getAccessToken()
	{
		try
		{
		return aObj.Call<string>( "getAccessToken" );
		}
		catch( System.Exception e )
		{
			error( e.ToString() );
		}
		return string.Empty;
	}
	public E_RESULT getResult()
	{
		try
		{
		// The int from Java is cast straight to E_RESULT, so both sides must number the enum
		// members the same way. A value outside the enum stays an unnamed E_RESULT value.
		return (E_RESULT)aObj.Call<int>( "getResult" );
		}
		catch( System.Exception e )
		{
			error( e.ToString() );
		}
		return E_RESULT.NONE;
	}		
	
	private AndroidJavaObject aObj;
}

public class CTestFacebook : CRelator, IFacebook
{
	public CTestFacebook()
	{
		createGO();
		enableUpdate();
		result = E_RESULT.NONE;
	}
//=====================================================================================
//	protected
//=====================================================================================
	//! ARELATOR interface
	override public void release()
	{
		base.release();
		if( dialog != null )
		{
			dialog.release();			
		}
	}
	
	public E_RESULT 		getResult()
	{
		return result;
	}
	//! ARELATOR interface
	override public void 	onUpdate()
	{
		// Both branches work in two phases. First they count time while no dialog exists. Once a
		// dialog exists, they wait for a non-negative index, map it, return to NONE and drop the
		// dialog.
		if( state == E_STATE.AUTHORIZE )
		{
			if( dialog == null )
			{
				waitTime += Timer.delta;
				if( waitTime >= WAIT_TIME )
				{
					dialog = new CGuiDialog( title, "OK", "FAIL", "CANCEL" );
				}
			}
			else if( dialog.getIndex() >= 0 )
			{
				// Index 0 maps to SUCCESS, 1 maps to FAIL and any higher index maps to CANCEL.
				if( dialog.getIndex() == 0 )
				{
					result = E_RESULT.SUCCESS;
				}
				else if( dialog.getIndex() == 1 )
				{
					result = E_RESULT.FAIL;
				}
				else
				{
					result = E_RESULT.CANCEL;
				}
				
				state = E_STATE.NONE;
				dialog.release();
				dialog = null;
			}
		}
		else if( state == E_STATE.UPLOAD_IMAGE )
		{
			if( dialog == null )
			{
				waitTime += Timer.delta;
				if( waitTime >= WAIT_TIME )
				{
					dialog = new CGuiDialog( title, "SUCCESS", "FAIL" );
				}
			}
			else if( dialog.getIndex() >= 0 )
			{
				if( dialog.getIndex() == 0 )
				{
					result = E_RESULT.SUCCESS;
				}
				else 
				{
					result = E_RESULT.FAIL;
				}
				state = E_STATE.NONE;
				dialog.release();
				dialog = null;
			}
		}
	}	
//=====================================================================================
//	public
//=====================================================================================
	public void 			authorize( string accessToken, string timeInterval )
	{
		// Calling authorize or upload while a dialog is open changes state and title but keeps
		// that dialog, and its choice is then mapped by the new state's branch. A new dialog also
		// waits a fresh second, because waitTime is reset here.
		state = E_STATE.AUTHORIZE;
		waitTime = 0.0f; 
		result = E_RESULT.NONE;
		title = "Do you want authoirize";
	}
	public void 			upload( string imageLink, string message, string linkName, string link )
	{
		state = E_STATE.UPLOAD_IMAGE;
		waitTime = 0.0f; 
		result = E_RESULT.NONE;
		title = "Upload image result";
	}
	public string			getAccessToken()
	{
		// Returns a fixed token whatever authorize was given.
		return "test_token";
	}
	public string			getTimeInterval()
	{
		return string.Empty;
	}
//=====================================================================================
//	private
//=====================================================================================
	private const float		WAIT_TIME		= 1.0f;
	private	E_STATE			state;
	private E_RESULT 		result;
	private CGuiDialog		dialog;
	private float 			waitTime;
	private string			title;
	
	private enum			E_STATE
	{
		NONE,
		AUTHORIZE,
		UPLOAD_IMAGE
	}
}

public class CWebFacebook : IFacebook
{
	//! ARELATOR interface
	public CWebFacebook() {}
	public void release() {}
	//! INATIVEFACEBOOK interface
	public void 	authorize( string accessToken, string timeInterval )
	{
	}
	public void 	upload( string imageLink, string message, string linkName, string link )
	{
	}
	public string 	getTimeInterval()
	{
		return string.Empty;
	}
	public string 	getAccessToken()
	{
		return "unknown";
	}
	public E_RESULT getResult()
	{
		return E_RESULT.FAIL;
	}		
}
