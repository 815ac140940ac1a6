/*
 * Keeps the last 300 records and sends each one to Unity's log at the level of its type. execute
 * records the line as input, wraps it in a CCommand and offers it to the live CObjects in creation
 * order until one accepts it; "help" instead gathers help lines from all of them. enableView needs
 * a GameObject for the update and OnGUI callbacks, which toggle and draw the view.
 */
using UnityEngine;
using System.Collections.Generic;

// the debug console: keeps the last records, prints them to the log, executes command lines; with debug on
// the BackQuote key shows it over the game (OnGUI: the last records, a command field and "Run")
public class CConsole : CRelator, IConsole
{
	const int MAX_RECORDS = 300;
	const int LINES = 24;
	const float LINE_HEIGHT = 22f;
	const float DELTA = 10f;
	const float BUTTON_WIDTH = 100f;
	
	LinkedList<CRecord> records = new LinkedList<CRecord>();
	bool showed;
	string command = "";
	
	public override void release()
	{
		base.release();
		records.Clear();
	}
	
	// called by the framework's start when debug is on
	public void enableView()
	{
		showed = false;
		if ( getGO() == null )
			createGO();
		enableUpdate();
		enableGui();
	}
	
	public bool isShowed(){ return showed && Config.isDebugEnabled(); }
	
	public override void onUpdate()
	{
		if ( Input.GetKeyDown( KeyCode.BackQuote ) )
			showed = !showed;
	}
	
	public override void onGui()
	{
		if ( !showed )
			return;
		float width = Render.getWidth();
		// Top of the command row: 10 * 2 + 24 * 22 = 548; the box adds one line and a margin,
		// giving 580.
		float y = DELTA * 2 + LINES * LINE_HEIGHT;
		GUI.Box( new Rect( 0, 0, width, y + LINE_HEIGHT + DELTA ), "" );
		// Only the last 24 records are drawn; with fewer records skip is negative and none are
		// skipped.
		int skip = records.Count - LINES;
		float lineY = DELTA;
		foreach ( CRecord record in records )
		{
			if ( skip-- > 0 )
				continue;
			// Only the first line of a multi-line record is shown here, while addRecord sent the
			// whole text to the log.
			string str = record.str.Split( '\n' )[0];
			GUI.Label( new Rect( DELTA, lineY, width - DELTA * 2, LINE_HEIGHT ), record.type == E_RECORD.INPUT ? "> " + str : str );
			lineY += LINE_HEIGHT;
		}
		command = GUI.TextField( new Rect( DELTA, y, width - BUTTON_WIDTH - DELTA * 3, LINE_HEIGHT ), command );
		// A blank or whitespace-only command does nothing and is kept in the field.
		if ( GUI.Button( new Rect( width - BUTTON_WIDTH - DELTA, y, BUTTON_WIDTH, LINE_HEIGHT ), "Run" ) && command.Trim().Length > 0 )
		{
			string line = command;
			command = "";
			execute( line );
		}
	}
	
	public void addError( object obj ){ addRecord( E_RECORD.ERROR, obj ); }
	public void addWarning( object obj ){ addRecord( E_RECORD.WARNING, obj ); }
	public void addMessage( object obj ){ addRecord( E_RECORD.MESSAGE, obj ); }
	public void addDebugle( object obj ){ addRecord( E_RECORD.DEBUGLE, obj ); }
	public void addException( object obj ){ addRecord( E_RECORD.EXCEPTION, obj ); }
	
	public void addRecord( E_RECORD record, object obj )
	{
		string str = obj == null ? "null" : obj.ToString();
		records.AddLast( new CRecord( record, str ) );
		// Over 300 records, the oldest is dropped.
		if ( records.Count > MAX_RECORDS )
			records.RemoveFirst();
		
		switch ( record )
		{
			case E_RECORD.ERROR:
			case E_RECORD.EXCEPTION:	Debug.LogError( str ); break;
			case E_RECORD.WARNING:		Debug.LogWarning( str ); break;
			// Input is echoed with the same "> " prefix as on screen.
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
		// The first live object that returns true consumes the command; objects released by an
		// earlier step of the walk are skipped.
		foreach ( CObject obj in objects )
			if ( !obj.isReleased() && obj.onConsole( cmd ) )
				return;
		Fwk.error( "unknown command: " + command );
	}
}
