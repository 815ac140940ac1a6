/*
 * Three IPurchases implementations follow one pattern: start an operation (checkSupported, buy,
 * restore or checkPurchases), then poll getResult. CAndroidPurchases forwards every call by name
 * to a supplied AndroidJavaObject, logging exceptions and returning NONE, false, null or an empty
 * string as fallbacks. CTestPurchases keeps one pending operation in state, lets one second of
 * Timer.delta pass in onUpdate, then shows a CGuiDialog and maps the choice to the result.
 * CWebPurchases reports SUCCESS at once for checkSupported, buy and restore, and hands out queued
 * strings from robPurchases.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CAndroidPurchases : CObject, IPurchases
{
	public CAndroidPurchases( AndroidJavaObject _aObj )
	{
		aObj = _aObj;
	}
	
	public void checkSupported()
	{
		try
		{
		aObj.Call( "checkSupported" );
		}
		catch( System.Exception e )
		{
			error( e.ToString() );
		}
	}
	public void buy( string id )
	{	
		try
		{
		aObj.Call( "buy", id );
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
		// The int from Java is cast directly, so the Java side must number its results the same
		// way as E_RESULT.
		return (E_RESULT)aObj.Call<int>( "getResult" );
		}
		catch( System.Exception e )
		{
			error( e.ToString() );
		}
		return E_RESULT.NONE;
	}
	public void restore()
	{
		try
		{
		aObj.Call( "restore" );
		}
		catch( System.Exception e )
		{
			error( e.ToString() );
		}
	}
	public string robRestored()
	{
		try
		{
		return aObj.Call<string>( "robRestored" );
		}
		catch( System.Exception e )
		{
			error( e.ToString() );
		}
		// On failure this returns null, while robPurchases returns an empty string, so callers of
		// robRestored must handle null.
		return null;
	}		
	public bool	isNeedPopup()
	{
		try
		{
		return aObj.Call<bool>( "isNeedPopup" );
		}
		catch( System.Exception e )
		{
			error( e.ToString() );
		}
		return false;
	}
	public void checkPurchases()
	{
		try
		{
		aObj.Call( "checkPurchases" );
		}
		catch( System.Exception e )
		{
			error( e.ToString() );
		}
	}
	public string robPurchases()
	{
		try
		{
		return aObj.Call<string>( "robPurchases" );
		}
		catch( System.Exception e )
		{
			error( e.ToString() );
		}
		return string.Empty;
	}
	public void	showAdv()
	{
		try
		{
		aObj.Call( "showAdv" );
		}
		catch( System.Exception e )
		{
			error( e.ToString() );
		}
	}	
	
	private AndroidJavaObject aObj;
}

public class CTestPurchases : CRelator, IPurchases
{
	public CTestPurchases()
	{
		// Only result is set here. state and waitTime keep their defaults, NONE and 0, so onUpdate
		// does nothing until a start call.
		result = E_RESULT.NONE;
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
	
	//! INATIVEPURCHASES interface
	public void 			checkSupported()
	{
		result = E_RESULT.NONE;
		// Each start call resets waitTime and result and overwrites state, so starting a new
		// operation abandons any pending one. A dialog already shown stays open and is answered
		// under the new state's mapping.
		waitTime = 0.0f;
		state = E_STATE.CHECK;
	}
	public void 			buy( string id )
	{
		result = E_RESULT.NONE;
		waitTime = 0.0f;
		// The id is used only to show it in the buy dialog text.
		pursId = id;
		state = E_STATE.BUY;
	}
	public E_RESULT 		getResult()
	{
		return result;
	}
	public void				restore()
	{
		result = E_RESULT.NONE;
		waitTime = 0.0f;
		state = E_STATE.RESTORE;
	}
	public string			robRestored()
	{
		// Always null here, whereas CWebPurchases returns an empty string.
		return null;
	}		
	public bool 			isNeedPopup()
	{
		return true;
	}	 
	
	//! ARELATOR interface
	override public void onUpdate()
	{
		// Each branch adds Timer.delta while no dialog exists. With frames of 0.3 s, waitTime goes
		// 0.3, 0.6, 0.9, 1.2, so the dialog opens on the fourth frame.
		if( state == E_STATE.BUY )
		{
			if( dialog == null )
			{
				waitTime += Timer.delta;
				if( waitTime >= WAIT_TIME )
				{
					var stringList = new LinkedList<string>();
					stringList.AddLast( "Do you want buy the '" + pursId + "'" );				
					stringList.AddLast( "Yes" );
					stringList.AddLast( "Fail" );
					stringList.AddLast( "No" );					
					dialog = new CGuiDialog( stringList );				
				}
			}
			else if( dialog.getIndex() >= 0 )
			{
				// In the buy dialog, index 0 gives SUCCESS, 1 gives FAIL and any higher index
				// gives CANCEL. The check and restore dialogs below only separate 0 from
				// everything else.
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
				// Returning to NONE and clearing the dialog stops this branch, so the result stays
				// put until the next start call.
				state = E_STATE.NONE;
				dialog.release();
				dialog = null;
			}
		}
		else if( state == E_STATE.CHECK )
		{
			if( dialog == null )
			{
				waitTime += Timer.delta;
				if( waitTime >= WAIT_TIME )
				{
					var stringList = new LinkedList<string>();
					stringList.AddLast( "Check purchases support" );				
					stringList.AddLast( "Success" );
					stringList.AddLast( "Fail" );
					dialog = new CGuiDialog( stringList );				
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
		else if( state == E_STATE.RESTORE )
		{
			if( dialog == null )
			{
				waitTime += Timer.delta;
				if( waitTime >= WAIT_TIME )
				{
					var stringList = new LinkedList<string>();
					stringList.AddLast( "Check restore result" );				
					stringList.AddLast( "Success" );
					stringList.AddLast( "Fail" );
					dialog = new CGuiDialog( stringList );				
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
	public void checkPurchases()
	{
		// No dialog or delay here: the result is FAIL immediately.
		result = E_RESULT.FAIL;
	}
	public string robPurchases()
	{
		return string.Empty;
	}
	public void	showAdv()
	{
	}	
//=====================================================================================
//	private
//=====================================================================================
	private enum				E_STATE	{ NONE, BUY, CHECK, RESTORE };
	
	private E_RESULT			result;
	private float				waitTime;		
	private E_STATE				state;		
	private string				pursId;
	private CGuiDialog			dialog;
	
	private const float			WAIT_TIME			= 1.0f;	
}

public class CWebPurchases : IPurchases
{
	//! ARELATOR interface
	public 		CWebPurchases() {}
	public void				release() {}
	
	//! INATIVEPURCHASES interface
	public void 			checkSupported()
	{
		result = E_RESULT.SUCCESS;
	}
	public void 			buy( string id )
	{
		result = E_RESULT.SUCCESS;
	}
	public E_RESULT 		getResult()
	{
		return result;
	}
	public void				restore()
	{
		result = E_RESULT.SUCCESS;
	}
	public string			robRestored()
	{
		return string.Empty;
	}		
	public bool 			isNeedPopup()
	{
		return false;
	}	 
	public void checkPurchases()
	{
		// This leaves the result at NONE, unlike the other start calls here, which report SUCCESS
		// at once.
		result = E_RESULT.NONE;
	}
	public string robPurchases()
	{
		// Works as a first-in, first-out queue: it returns and removes the oldest string, or
		// returns an empty string when the list is empty.
		if( stringArray.Count == 0 )
		{
			return string.Empty;
		}
		string s = (string)stringArray[0];
		stringArray.RemoveAt( 0 );
		return s;
	}
	public void	showAdv()
	{
	}	
//=====================================================================================
//	private
//=====================================================================================
	private E_RESULT	result;
	private System.Collections.ArrayList	stringArray = new System.Collections.ArrayList();
}
