using UnityEngine;
using System.Collections.Generic;

// the single pointer as Unity's Input reports it (pixels, origin bottom-left); a press goes to the front-most
// (smallest touch z) enabled object under it, else to every enabled IEmptyTouched
public class CTouchMgr : CObject
{
	List<ITouched> toucheds = new List<ITouched>();
	List<IEmptyTouched> empties = new List<IEmptyTouched>();
	ITouched touched;	// the object the press began on
	bool emptyTouch;	// the press began on nothing
	
	public Vector2 getPosite2(){ return Input.mousePosition; }
	public float getPositeX(){ return Input.mousePosition.x; }
	public float getPositeY(){ return Input.mousePosition.y; }
	public bool isDown(){ return Input.GetMouseButtonDown( 0 ) && !Fwk.getConsole().isShowed(); }	// no touch through the console
	public bool isUp(){ return Input.GetMouseButtonUp( 0 ); }
	
	public void reg( ITouched obj )
	{
		if ( !toucheds.Contains( obj ) )
			toucheds.Add( obj );
	}
	
	public void unreg( ITouched obj )
	{
		toucheds.Remove( obj );
		if ( touched == obj )
			touched = null;
	}
	
	public void reg( IEmptyTouched obj )
	{
		if ( !empties.Contains( obj ) )
			empties.Add( obj );
	}
	
	public void unreg( IEmptyTouched obj ){ empties.Remove( obj ); }
	
	// every frame: begin on press (ties go to the last registered), move while held, end (and success if still over it) on release
	public void process()
	{
		Vector2 posite = getPosite2();
		if ( isDown() )
		{
			touched = null;
			foreach ( ITouched obj in toucheds )
				if ( obj.isTouchEnabled() && obj.isTouchSelected( posite ) && ( touched == null || obj.getTouchZ() <= touched.getTouchZ() ) )
					touched = obj;
			emptyTouch = touched == null;
			if ( touched != null )
				touched.onTouchBegin( posite );
			else
				foreach ( IEmptyTouched obj in empties.ToArray() )
					if ( empties.Contains( obj ) && obj.isEmptyTouchEnabled() )
						obj.onTouchBeginEmpty( posite );
		}
		else if ( touched != null && Input.GetMouseButton( 0 ) )
			touched.onTouchMove( posite );
		if ( isUp() )
		{
			ITouched obj = touched;
			touched = null;
			if ( obj != null )
			{
				obj.onTouchEnd( posite );
				if ( toucheds.Contains( obj ) && obj.isTouchSelected( posite ) )
					obj.onTouchSuccess();
			}
			else if ( emptyTouch )
				foreach ( IEmptyTouched empty in empties.ToArray() )
					if ( empties.Contains( empty ) && empty.isEmptyTouchEnabled() )
						empty.onTouchEndEmpty( posite );
			emptyTouch = false;
		}
	}
}
