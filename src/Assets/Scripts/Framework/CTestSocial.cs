/*
 * Two ISocial implementations. CTestSocial answers every request (authenticate, achievement and
 * score reports, and the show and reset calls) by replacing any open CGuiDialog with a new one,
 * setting result to NONE and recording in state how the answer is read. onUpdate then sets the
 * result from the player's choice and drops the dialog. CWebSocial ignores every call, reports
 * FAIL and is never authenticated.
 */
using UnityEngine;

public class CTestSocial : CRelator, ISocial
{
	public 		CTestSocial()
	{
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
		if( dialog != null )
		{
			// In YES_NO and AUTHENTICATE, only index 0 (SUCCESS) and index 1 (FAIL) close the
			// dialog. Any other index, negative or higher, leaves it open with the result still
			// NONE.
			if( state == E_STATE.YES_NO )
			{
				if( dialog.getIndex() == 0 )
				{
					dialog.release();
					dialog = null;
					result = E_RESULT.SUCCESS;
				}
				else if( dialog.getIndex() == 1 )
				{
					dialog.release();
					dialog = null;
					result = E_RESULT.FAIL;
				}
			}
			else if( state == E_STATE.OK )
			{
				// Single-button dialogs: any choice counts as SUCCESS.
				if( dialog.getIndex() >= 0 )
				{
					dialog.release();
					dialog = null;
					result = E_RESULT.SUCCESS;
				}
			}
			else if( state == E_STATE.AUTHENTICATE )
			{
				if( dialog.getIndex() == 0 )
				{
					dialog.release();
					dialog = null;
					result = E_RESULT.SUCCESS;
					// authenticated becomes true only here, and nothing in this class resets it,
					// so it stays true once set.
					authenticated = true;
				}
				else if( dialog.getIndex() == 1 )
				{
					dialog.release();
					dialog = null;
					result = E_RESULT.FAIL;
				}
			}
		}
	}
	public E_RESULT getResult()
	{
		return result;
	}
	public void	authenticate()
	{
		result = E_RESULT.NONE;
		// Releasing the previous dialog means an unanswered earlier request never gets a result;
		// only the newest dialog is read.
		if( dialog != null )
		{
			dialog.release();
		}
		dialog = new CGuiDialog( "Social authenticate", "SUCCESS", "FAIL" );		
		state = E_STATE.AUTHENTICATE;
	}
	public void	reportAchiv( string id, double percent )
	{
		result = E_RESULT.NONE;
		if( dialog != null )
		{
			dialog.release();
		}
		dialog = new CGuiDialog( "Social report achiv\nid=" + id.ToString() + "\nvalue=" + percent.ToString(), "SUCCESS", "FAIL" );		
		state = E_STATE.YES_NO;
	}
	public void	reportScore( string id, long score )
	{
		result = E_RESULT.NONE;
		if( dialog != null )
		{
			dialog.release();
		}
		dialog = new CGuiDialog( "Social report score\nid=" + id.ToString() + "\nvalue=" + score.ToString(), "SUCCESS", "FAIL" );		
		state = E_STATE.YES_NO;		
	}
	public void	presentAllAchivs()
	{
		result = E_RESULT.NONE;
		if( dialog != null )
		{
			dialog.release();
		}
		dialog = new CGuiDialog( "Social show achives", "OK" );
		state = E_STATE.OK;		
	}	
	public void	resetAllAchivs()
	{
		result = E_RESULT.NONE;
		if( dialog != null )
		{
			dialog.release();
		}
		dialog = new CGuiDialog( "Social report reset all achivs", "SUCCESS", "FAIL" );
		state = E_STATE.YES_NO;		
	}	
	public void	presentAllScores()
	{
		result = E_RESULT.NONE;
		if( dialog != null )
		{
			dialog.release();
		}
		dialog = new CGuiDialog( "Social show scores", "OK" );
		state = E_STATE.OK;		
	}
	public bool	isAuthenticated()
	{
		return authenticated;
	}
//=====================================================================================
//	private
//=====================================================================================
	private enum E_STATE	{ YES_NO, OK, AUTHENTICATE	}
	
	private E_RESULT		result;
	private CGuiDialog		dialog;
	private	E_STATE			state;
	private	bool			authenticated;
}

public class CWebSocial : ISocial
{
	//! ARELATOR interface
	public		CWebSocial()	{}
	public void release()		{}
	
	public void	authenticate()
	{
	}
	public E_RESULT getResult()
	{
		return E_RESULT.FAIL;
	}
	public void	reportAchiv( string id, double percent )
	{
	}
	public void	reportScore( string id, long score )
	{
	}
	public void	presentAllAchivs()
	{
	}	
	public void	presentAllScores()
	{
	}	
	public void	resetAllAchivs()
	{
	}	
	public bool	isAuthenticated()
	{
		return false;
	}
}
