/*
 * Queues achievement progress and scores for a social service reached through Plugins.getSocial()
 * and sends them through a state machine that the caller advances by calling process repeatedly.
 * trySend starts a round only from NONE: once signed in it queues each entry whose current value
 * is above the value last sent, then checks connectivity through CConnector, resets all
 * achievements if that was requested, sends queued entries one at a time and finally opens the
 * achievement or score screen if asked. Failures end the round in NONE with haveError set. write
 * and read save and restore the entries and the pending reset flag.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class CSocialSender
{
	private enum E_STATE
	{
		NONE,
		AUTHENTICATE,
		CHECK_CONNECTION,
		RESET,
		SEND,
		PRESENT
	}
	
	private enum E_PRESENT
	{
		NONE,
		ACHIVES,
		SCORES
	}
	
	/// <summary>
	/// Achievement progress; lastPercent is the value the service last confirmed, so only an
	/// increase is sent.
	/// </summary>
	private class CAchiv : ISended
	{
		public string id;
		public double curPercent;
		public double lastPercent;
		
		public CAchiv( string _id, double _curPercent )
		{
			id			= _id;
			curPercent	= _curPercent;
			lastPercent	= 0;
		}
		
		public CAchiv( string _id, double _curPercent, double _lastPercent )
		{
			id			= _id;
			curPercent	= _curPercent;
			lastPercent	= _lastPercent;
		}
		
		public void send()
		{
			Plugins.getSocial().reportAchiv( id, curPercent );
		}
		
		public void success()
		{
			lastPercent = curPercent;
		}
		
		public bool isNeedSend()
		{
			return curPercent > lastPercent;
		}
		
		/// <summary>
		/// Clearing both values means the achievement is not sent again until its progress rises
		/// above 0.
		/// </summary>
		public void reset()
		{
			curPercent = 0;
			lastPercent = 0;
		}
	}
	
	/// <summary>
	/// Same scheme for a score, without a reset.
	/// </summary>
	private class CScore : ISended
	{
		public string id;
		public long curScore;
		public long lastScore;
		
		public CScore( string _id, long _curScore )
		{
			id			= _id;
			curScore	= _curScore;
			lastScore	= 0;
		}
		
		public CScore( string _id, long _curScore, long _lastScore )
		{
			id = _id;
			curScore = _curScore;
			lastScore = _lastScore;
		}
		
		public void send()
		{
			Plugins.getSocial().reportScore( id, curScore );
		}
		
		public void success()
		{
			lastScore = curScore;
		}
		
		public bool isNeedSend()
		{
			return curScore > lastScore;
		}
	}
	
	/// <summary>
	/// Common shape that lets achievements and scores share one send queue.
	/// </summary>
	interface ISended
	{
		void send();
		bool isNeedSend();
		void success();
	}
	
	const int FORMAT_VERSION = 1;
	
	E_STATE state;
	E_PRESENT present;
	
	bool haveError;
	
	bool connectionError;
	CConnector connector;
	
	Dictionary<string, CScore> scores;
	Dictionary<string, CAchiv> achives;
	
	bool wantResetAllAchives;
	
	LinkedList<ISended> sendeds; 
	
	bool authenticated;
	bool sending;
	
	public CSocialSender( CConnector _connector )
	{
		connector	= _connector;
		scores	= new Dictionary<string, CScore>();
		achives	= new Dictionary<string, CAchiv>();
		sendeds	= new LinkedList<ISended>();
		
		// Authentication starts as soon as the sender exists; process picks up its result in the
		// AUTHENTICATE state.
		state = E_STATE.AUTHENTICATE;
		Plugins.getSocial().authenticate();
	}
	
	/// <summary>
	/// Only the stored value changes; nothing is sent before the next trySend, and a lower value is
	/// stored but not sent until it rises above lastPercent.
	/// </summary>
	public void changeAchiv( string id, double percent )
	{
		CAchiv achiv = null;
		if ( achives.ContainsKey( id ) )
		{
			achiv = achives[ id ];
			achiv.curPercent = percent;
		}
		else
		{
			achiv = new CAchiv( id, percent );
			achives[ id ] = achiv;
		}
	}
	
	public void changeScore( string id, long value )
	{
		CScore score = null;
		if ( scores.ContainsKey( id ) )
		{
			score = scores[ id ];
			score.curScore = value;
		}
		else
		{
			score = new CScore( id, value );
			scores[ id ] = score;
		}
	}
	
	public void trySend()
	{
		// Calls made while a round runs are ignored, but a present request set just before is
		// still acted on if that round has not yet left SEND.
		if ( state == E_STATE.NONE )
		{
			haveError = false;
			connectionError = false;
			if ( isAuthenticated() )
			{
				var achiv = achives.GetEnumerator();
				while ( achiv.MoveNext() )
				{
					// Contains keeps an entry that is still waiting from an earlier round from
					// being queued twice.
					if ( achiv.Current.Value.isNeedSend() && !sendeds.Contains( achiv.Current.Value ) )
						sendeds.AddLast( achiv.Current.Value );
				}
				
				var score = scores.GetEnumerator();
				while ( score.MoveNext() )
				{
					if ( score.Current.Value.isNeedSend() && !sendeds.Contains( score.Current.Value ) )
						sendeds.AddLast( score.Current.Value );
				}
				
				state = E_STATE.CHECK_CONNECTION;
				connector.check();
				sending = false;
			}
			else
			{
				// When not signed in, authentication starts again; a SUCCESS seen in process calls
				// trySend, which then queues and sends.
				state = E_STATE.AUTHENTICATE;
				Plugins.getSocial().authenticate();
			}
		}
	}
	
	public double getAchiv( string id )
	{
		if ( achives.ContainsKey( id ) )
			return achives[ id ].curPercent;
			
		return 0;
	}
	
	public long getScore( string id )
	{
		if ( scores.ContainsKey( id ) )
			return scores[ id ].curScore;
			
		return 0;
	}
	
	public void process()
	{
		if ( state == E_STATE.AUTHENTICATE )
		{
			E_RESULT result = Plugins.getSocial().getResult();
			if ( result != E_RESULT.NONE )
			{
				state = E_STATE.NONE;
				if ( result == E_RESULT.SUCCESS )
				{
					if ( !isAuthenticated() )
						Fwk.error( "GameCenter authenticate bug" );
				}
				
				// SUCCESS goes straight on to trySend, FAIL ends the round with an error, and any
				// other result ends it quietly; the last two drop the present request.
				if ( result == E_RESULT.SUCCESS )
					trySend();
				else if ( result == E_RESULT.FAIL )
				{
					present = E_PRESENT.NONE;
					haveError = true;
				}
				else
					present = E_PRESENT.NONE;
			}
		}
		else if ( state == E_STATE.CHECK_CONNECTION )
		{
			// NONE from the connector means the check is still running, so the state stays.
			E_RESULT result = connector.getResult();
			if ( result == E_RESULT.SUCCESS )
			{
				if ( wantResetAllAchives )
				{
					state = E_STATE.RESET;
					Plugins.getSocial().resetAllAchivs();
				}
				else
				{
					state = E_STATE.SEND;
				}
			}
			else if ( result == E_RESULT.FAIL )
			{
				state = E_STATE.NONE;
				present = E_PRESENT.NONE;
				haveError = true;
				connectionError = true;
			}			
		}
		else if ( state == E_STATE.RESET )
		{
			E_RESULT result = Plugins.getSocial().getResult();
			if ( result == E_RESULT.SUCCESS )
			{
				// The flag clears only after the service confirms, so a failed reset is tried
				// again in a later round and is kept by write.
				wantResetAllAchives = false;
				state = E_STATE.SEND;
			}
			else if ( result == E_RESULT.FAIL )
			{
				state = E_STATE.NONE;
				present = E_PRESENT.NONE;
				haveError = true;
			}
		}
		else if ( state == E_STATE.SEND )
		{
			// Only one entry is in flight at a time, always the last in the queue. It is removed
			// on success and on failure, but only success updates its last-sent value, so a failed
			// entry is queued again by a later trySend while the rest of this queue is still sent.
			if ( sending )
			{
				if ( Plugins.getSocial().getResult() == E_RESULT.SUCCESS )
				{
					sendeds.Last.Value.success();
					sendeds.RemoveLast();
					sending = false;
				}
				else if ( Plugins.getSocial().getResult() == E_RESULT.FAIL )
				{
					sendeds.RemoveLast();
					sending = false;
					haveError = true;
				}
			}
			else if ( sendeds.Count > 0 )
			{
				sendeds.Last.Value.send();
				sending = true;
			}
			else if ( present == E_PRESENT.ACHIVES )
			{
				state = E_STATE.PRESENT;
				Plugins.getSocial().presentAllAchivs();
			}
			else if ( present == E_PRESENT.SCORES )
			{
				state = E_STATE.PRESENT;
				Plugins.getSocial().presentAllScores();
			}
			else
			{
				state = E_STATE.NONE;
			}
		}
		else if ( state == E_STATE.PRESENT )
		{
			E_RESULT result = Plugins.getSocial().getResult();
			if ( result == E_RESULT.SUCCESS )
			{
				state = E_STATE.NONE;
				present = E_PRESENT.NONE;
			}
			else if ( result == E_RESULT.FAIL )
			{
				state = E_STATE.NONE;
				present = E_PRESENT.NONE;
				haveError = true;
			}
		}
	}
	
	/// <summary>
	/// True between rounds, including after a failed one; isHaveError tells the outcome.
	/// </summary>
	public bool isDone()
	{
		return state == E_STATE.NONE;
	}
	
	public bool isHaveError()
	{
		return haveError;
	}
	
	public bool isHaveConnectionError()
	{
		return connectionError;
	}
	
	/// <summary>
	/// Zeros all local achievement progress and asks for a reset on the service in the next round
	/// that passes the connection check.
	/// </summary>
	public void reset()
	{
		wantResetAllAchives = true;
		var achiv = achives.GetEnumerator();
		while ( achiv.MoveNext() )
		{
			achiv.Current.Value.reset();
		}
	}
	
	public void presentAchives()
	{
		present = E_PRESENT.ACHIVES;
		trySend();
	}
	
	public void presentScores()
	{
		present = E_PRESENT.SCORES;
		trySend();
	}
	
	public void cancelPresent()
	{
		present = E_PRESENT.NONE;
	}
	
	/// <summary>
	/// Layout: a version int, the achievement count then key, current and last percent for each,
	/// the score count then key, current and last score for each, and the reset flag; read consumes
	/// the same order.
	/// </summary>
	public void write( BinaryWriter bin )
	{
		bin.Write( FORMAT_VERSION );
		
		bin.Write( achives.Count );
		var achiv = achives.GetEnumerator();
		while ( achiv.MoveNext() )
		{
			bin.Write( achiv.Current.Key );
			bin.Write( achiv.Current.Value.curPercent );
			bin.Write( achiv.Current.Value.lastPercent );
		}
		
		bin.Write( scores.Count );
		var score = scores.GetEnumerator();
		while ( score.MoveNext() )
		{
			bin.Write( score.Current.Key );
			bin.Write( score.Current.Value.curScore );
			bin.Write( score.Current.Value.lastScore );
		}
		
		bin.Write( wantResetAllAchives );
	}
	
	public void read( BinaryReader bin )
	{
		achives.Clear();
		scores.Clear();
		
		// The version int is read to move past it.
		bin.ReadInt32();
		
		int count = bin.ReadInt32();
		for ( var i = 0; i < count; ++i )
		{
			string key = bin.ReadString();
			// Arguments are evaluated left to right, so the first double is the current percent
			// and the second the last one sent, matching write.
			achives[ key ] = new CAchiv( key, bin.ReadDouble(), bin.ReadDouble() );
		}
		
		count = bin.ReadInt32();
		for ( var i = 0; i < count; ++i )
		{
			string key = bin.ReadString();
			scores[ key ] = new CScore( key, bin.ReadInt64(), bin.ReadInt64() );
		}
		
		wantResetAllAchives = bin.ReadBoolean();
	}
	
	private bool isAuthenticated()
	{
		return Plugins.getSocial().isAuthenticated();
	}
}
