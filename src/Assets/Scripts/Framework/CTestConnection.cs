/*
 * Two IConnection implementations. CTestConnection answers check() by waiting one second of
 * Timer.delta and then showing a CGuiDialog whose choice becomes the result, while CWebConnection
 * does nothing and always reports SUCCESS. CTestConnection moves NONE → WAIT → SELECT → NONE
 * inside onUpdate, which runs because the constructor calls createGO() and enableUpdate(). Callers
 * poll getResult() until it leaves NONE.
 */
using UnityEngine;
using System.Collections.Generic;

public class CTestConnection : CRelator, IConnection
{
	public 		CTestConnection()
	{
		createGO();
		enableUpdate();
		result = E_RESULT.NONE;
		state = E_STATE.NONE;
	}
//=====================================================================================
//	protected
//=====================================================================================
	//! ARELATOR interface
	override public void release()
	{
		base.release();
		// A dialog may still be open if release comes during selection, so it is released on its
		// own after the base.
		if( dialog != null )
		{
			dialog.release();			
		}
	}	
	//! ARELATOR interface	
	override public void onUpdate()
	{
		if( state == E_STATE.WAIT )
		{
			// check() resets sumTime, so each check waits the full WAIT_TIME from that call. With
			// frames of 0.4 s, sumTime reaches 1.2 on the third frame, so the dialog appears then
			// rather than at exactly 1.0.
			sumTime += Timer.delta;
			if( sumTime >= WAIT_TIME )
			{
				state = E_STATE.SELECT;
				
				var stringList = new LinkedList<string>();
				stringList.AddLast( "Check connection" );
				stringList.AddLast( "Success" );
				stringList.AddLast( "Fail" );
				
				if( dialog != null )
				{
					dialog.release();
				}
				dialog = new CGuiDialog( stringList );
			}
		}
		else if( state == E_STATE.SELECT )
		{
			if( dialog == null )
				return;

			// A negative index means nothing is chosen yet, so the state stays SELECT and is
			// checked again next frame. Index 0 counts as success and any other non-negative index
			// as failure.
			if( dialog.getIndex() >= 0 )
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
	public void				check()
	{
		// Clearing the result first means a poller cannot see the outcome of an earlier check.
		result = E_RESULT.NONE;
		state = E_STATE.WAIT;
		sumTime = 0.0f;
	}
	public E_RESULT			getResult()
	{
		return result;
	}	
//=====================================================================================
//	private
//=====================================================================================
	private const float		WAIT_TIME		= 1.0f;
	private float 			sumTime;
	private	E_RESULT		result;	
	private	E_STATE			state;
	private CGuiDialog		dialog;
	private enum			E_STATE
	{
		NONE,
		WAIT,
		SELECT,
	}	
}

public class CWebConnection : IConnection
{
	//! ARELATOR interface
	public		CWebConnection()	{}
	public void	release()			{}
	
	public void				check()
	{	
	}
	public E_RESULT			getResult()
	{
		return E_RESULT.SUCCESS;
	}
}
