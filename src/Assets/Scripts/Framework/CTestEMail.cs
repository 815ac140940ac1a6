/*
 * Three IEMail implementations share a call-then-poll contract: send or sendImage sets the result
 * to NONE, and the caller polls getResult until it changes. CAndroidEMail calls static methods of
 * a Java class through AndroidJavaClass and stores the outcome in futureResult, which getResult
 * publishes one poll later. CTestEMail shows a CGuiDialog with the message fields and maps the
 * chosen index to SUCCESS, CANCEL or FAIL in onUpdate. CWebEMail ignores every call and reports
 * SUCCESS, and checkSupported sets SUCCESS directly in the other two.
 */
using UnityEngine;
using System.Collections.Generic;

public class CAndroidEMail : CObject, IEMail
{
	public 		CAndroidEMail()
	{
		// The result starts as FAIL, so getResult reports failure before any send. If the Java
		// class cannot be loaded, aClass stays null, and each later call throws inside its try and
		// sets futureResult to FAIL.
		result = E_RESULT.FAIL;
		try
		{
		aClass = new AndroidJavaClass( "com.torvazo.plugins.EMail" );
		}
		catch( System.Exception e )
		{
			error( e.ToString() );
		}
	}
//=====================================================================================
//	public
//=====================================================================================
	public void 			send( string title, string theme, string text )
	{
		try
		{
			// Setting NONE before the call makes the next getResult report NONE even though
			// futureResult is already known, so a poller always sees at least one pending poll.
			result = E_RESULT.NONE;
			aClass.CallStatic( "send", title, theme, text );
			futureResult = E_RESULT.SUCCESS;
		}
		catch( System.Exception e )
		{
			error( e.ToString() );
			futureResult = E_RESULT.FAIL;
		}
	}
	public void				sendImage( string title, string theme, string text, string fileName, string fileMark )
	{
		try
		{
			result = E_RESULT.NONE;
			// The Java method returns a bool here, so a false return counts as FAIL. In send, any
			// return without an exception counts as SUCCESS.
			bool sendResult = aClass.CallStatic<bool>( "sendImage", title, theme, text, fileName, fileMark );
			futureResult = sendResult? E_RESULT.SUCCESS: E_RESULT.FAIL; 
		}
		catch( System.Exception e )
		{
			error( e.ToString() );
			futureResult = E_RESULT.FAIL;
		}
	}
	public void				checkSupported()
	{
		result = E_RESULT.SUCCESS;
	}
	public E_RESULT			getResult()
	{
		// This returns the value held before the call, and only when that value was NONE is
		// futureResult copied in. After send, the first call returns NONE and sets result to
		// SUCCESS, the second returns SUCCESS, and later calls keep returning it.
		var r = result;
		if( result == E_RESULT.NONE )
		{
			result = futureResult;			
		}
		return r;
	}
//=====================================================================================
//	private
//=====================================================================================
	private AndroidJavaClass	aClass;
	private E_RESULT			result;
	private E_RESULT			futureResult;
	
	private enum			E_STATE
	{
		NONE,
		SEND,
		WAIT,
	}
}

public class CTestEMail : CRelator, IEMail
{
	public 		CTestEMail()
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
//=====================================================================================
//	public
//=====================================================================================
	public void 			send( string title, string theme, string text )
	{
		result = E_RESULT.NONE;
		// A dialog still open from an earlier request is released and replaced, so only the latest
		// request can set the result.
		if( dialog != null )
		{
			dialog.release();			
		}
		var stringList = new LinkedList<string>();
		stringList.AddLast( "Title: '" + title + "'\nTheme: '" + theme + "'\nText: '" + text + "'" );				
		stringList.AddLast( "Success" );
		stringList.AddLast( "Cancel" );
		stringList.AddLast( "Fail" );
		
		dialog = new CGuiDialog( stringList );				
	}
	public void				sendImage( string title, string theme, string text, string fileName, string fileMark )
	{
		result = E_RESULT.NONE;
		if( dialog != null )
		{
			dialog.release();			
		}
		var stringList = new LinkedList<string>();
		stringList.AddLast( "Title: '" + title + "'\nTheme: '" + theme + "'\nText: '" + text + "'\nFileName: '" + fileName + "'" );
		stringList.AddLast( "Success" );
		stringList.AddLast( "Cancel" );
		stringList.AddLast( "Fail" );
		
		dialog = new CGuiDialog( stringList );				
	}
	public void				checkSupported()
	{
		result = E_RESULT.SUCCESS;
	}
	//! ARELATOR interface	
	override public void onUpdate()
	{
		// Index 0 gives SUCCESS, 1 gives CANCEL and any higher index gives FAIL, while a negative
		// index means no choice yet. The dialog is then dropped, so the result is set once per
		// request.
		if( dialog != null && dialog.getIndex() >= 0 )
		{
			if( dialog.getIndex() == 0 )
			{
				result = E_RESULT.SUCCESS;
			}
			else if( dialog.getIndex() == 1 )
			{
				result = E_RESULT.CANCEL;				
			}
			else
			{
				result = E_RESULT.FAIL;
			}
			dialog.release();
			dialog = null;
		}
	}
	public E_RESULT			getResult()
	{
		return result;
	}
//=====================================================================================
//	private
//=====================================================================================
	private E_RESULT		result;
	private CGuiDialog		dialog;
}

public class CWebEMail : IEMail
{
	//! ARELATOR interface
	public 		CWebEMail() {}
	public void				release() {}
	public void 			send( string title, string theme, string text )	{}
	public void				sendImage( string title, string theme, string text, string fileName, string fileMark ) {}
	public void				checkSupported() {}
	public E_RESULT			getResult() { return E_RESULT.SUCCESS; }	
}
