/*
 * Each instance joins a static list on construction, in creation order; release removes it. The
 * console walks this list for commands and help.
 */
using UnityEngine;
using System.Collections.Generic;

public class CObject
{
	// live objects, asked by the console
	static LinkedList<CObject> objects = new LinkedList<CObject>();
	
	/// <summary>
	/// The node doubles as the released flag, which makes release idempotent.
	/// </summary>
	LinkedListNode<CObject> node;
	
	public CObject()
	{
		node = objects.AddLast( this );
	}
	
	public static LinkedList<CObject> getObjects(){ return objects; }
	
	public virtual void release()
	{
		if ( node == null )
			return;
		objects.Remove( node );
		node = null;
	}
	
	public bool isReleased(){ return node == null; }
	
	/// <summary>
	/// Each message is prefixed with the runtime type name of the object, such as "CMusicMgr: ".
	/// </summary>
	public void message( string msg ){ Fwk.message( GetType().Name + ": " + msg ); }
	public void error( string msg ){ Fwk.error( GetType().Name + ": " + msg ); }
	public void warning( string msg ){ Fwk.warning( GetType().Name + ": " + msg ); }
	public void debugle( string msg ){ Fwk.debugle( GetType().Name + ": " + msg ); }
	
	public virtual bool onConsole( CCommand cmd ){ return false; }
	public virtual void onConsoleHelp( LinkedList<string> helps ){}
	
	protected void addHelp( LinkedList<string> helps, string command, string description )
	{
		helps.AddLast( command + " - " + description );
	}
}
