using UnityEngine;
using System.Collections.Generic;

// the debug console: keeps the last records, prints them to the log, executes command lines
public class CConsole : IConsole
{
	const int MAX_RECORDS = 300;
	
	LinkedList<CRecord> records = new LinkedList<CRecord>();
	bool released;
	
	public bool isReleased(){ return released; }
	
	public void release()
	{
		released = true;
		records.Clear();
	}
	
	public bool isShowed(){ return false; }
	
	public void addError( object obj ){ addRecord( E_RECORD.ERROR, obj ); }
	public void addWarning( object obj ){ addRecord( E_RECORD.WARNING, obj ); }
	public void addMessage( object obj ){ addRecord( E_RECORD.MESSAGE, obj ); }
	public void addDebugle( object obj ){ addRecord( E_RECORD.DEBUGLE, obj ); }
	public void addException( object obj ){ addRecord( E_RECORD.EXCEPTION, obj ); }
	
	public void addRecord( E_RECORD record, object obj )
	{
		string str = obj == null ? "null" : obj.ToString();
		records.AddLast( new CRecord( record, str ) );
		if ( records.Count > MAX_RECORDS )
			records.RemoveFirst();
		
		switch ( record )
		{
			case E_RECORD.ERROR:
			case E_RECORD.EXCEPTION:	Debug.LogError( str ); break;
			case E_RECORD.WARNING:		Debug.LogWarning( str ); break;
			case E_RECORD.INPUT:		Debug.Log( "> " + str ); break;
			default:					Debug.Log( str ); break;
		}
	}
	
	public void execute( string command )
	{
		addRecord( E_RECORD.INPUT, command );
		CCommand cmd = new CCommand( command.Trim() );
		// the objects may be created or released by a command: walk a copy
		CObject[] objects = new CObject[ CObject.getObjects().Count ];
		CObject.getObjects().CopyTo( objects, 0 );
		
		if ( cmd.isEqual( "help" ) )
		{
			LinkedList<string> helps = new LinkedList<string>();
			foreach ( CObject obj in objects )
				obj.onConsoleHelp( helps );
			foreach ( string help in helps )
				Fwk.message( help );
			return;
		}
		foreach ( CObject obj in objects )
			if ( !obj.isReleased() && obj.onConsole( cmd ) )
				return;
		Fwk.error( "unknown command: " + command );
	}
}
