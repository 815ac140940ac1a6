/*
 * Three ITapjoy implementations of a single request-then-poll call. CAndroidTapjoy forwards
 * request to a supplied AndroidJavaObject and casts the int it reports back to E_RESULT, falling
 * back to NONE on exceptions. CTestTapjoy shows a CGuiDialog with the app id and turns the choice
 * into the result in onUpdate. CWebTapjoy ignores requests and reports SUCCESS.
 */
using UnityEngine;

public class CAndroidTapjoy : CObject, ITapjoy
{
	public CAndroidTapjoy( AndroidJavaObject _aObj )
	{
		aObj = _aObj;
	}
	
	public void request( string appId, string secretKey )
	{
		try
		{
		aObj.Call( "request", appId, secretKey );
		}
		catch( System.Exception e )
		{
			error( e.ToString() );
		}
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
	
	private AndroidJavaObject aObj;
}

public class CTestTapjoy : CRelator, ITapjoy
{
	public 		CTestTapjoy()
	{
		// result is not set here, so before the first request getResult returns default(E_RESULT).
		createGO();
		enableUpdate();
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
	//! ARELATOR interface
	override public void onUpdate()
	{
		// Index 0 gives SUCCESS and any other non-negative index gives FAIL. The dialog is then
		// dropped, so the result is set once per request.
		if( dialog != null && dialog.getIndex() >= 0 )
		{
			if( dialog.getIndex() == 0 )
			{
				result = E_RESULT.SUCCESS;
			}
			else
			{
				result = E_RESULT.FAIL;
			}
			dialog.release();
			dialog = null;
		}
	}
	public void request( string appId, string secretKey )
	{
		if( dialog != null )
		{
			dialog.release();			
		}
		// Only the app id appears in the dialog text; secretKey is not shown.
		dialog = new CGuiDialog( "TapjoyConnect\nAppId = '" + appId + "'", "SUCCESS", "FAIL" );
		result = E_RESULT.NONE;		
	}
	public E_RESULT getResult()
	{
		return result;
	}
//=====================================================================================
//	private
//=====================================================================================
	private E_RESULT result;
	private CGuiDialog	dialog;
}

public class CWebTapjoy : CObject, ITapjoy
{
	public		CWebTapjoy() {}
	public void request( string appId, string secretKey )
	{
	}
	public E_RESULT getResult()
	{
		return E_RESULT.SUCCESS;
	}
}
