/*
 * A bounded buffer of 1000 records that drops the oldest when full. robLog hands over the whole
 * list and starts an empty one, so each record is returned once.
 */
using UnityEngine;
using System.Collections.Generic;

// keeps the records until somebody takes them (robLog)
public class CLogger : ILogger
{
	const int MAX_RECORDS = 1000;
	
	LinkedList<CRecord> records = new LinkedList<CRecord>();
	
	public void release(){ records.Clear(); }
	
	public void addError( object obj ){ addRecord( E_RECORD.ERROR, obj ); }
	public void addWarning( object obj ){ addRecord( E_RECORD.WARNING, obj ); }
	public void addDebugle( object obj ){ addRecord( E_RECORD.DEBUGLE, obj ); }
	public void addException( System.Exception e ){ addRecord( E_RECORD.EXCEPTION, e ); }
	
	public void addRecord( E_RECORD record, object obj )
	{
		records.AddLast( new CRecord( record, obj == null ? "null" : obj.ToString() ) );
		if ( records.Count > MAX_RECORDS )
			records.RemoveFirst();
	}
	
	public LinkedList<CRecord> robLog()
	{
		LinkedList<CRecord> log = records;
		records = new LinkedList<CRecord>();
		return log;
	}
}
