/*
 * A sprite that acts as a button. enableTouch registers it with Fwk's touch handler, which calls
 * the IButton methods below; these keep the pressed flag, and updateState turns the pressed and
 * active flags into the shown frame. onTouchSuccess calls fire, which plays the state's sound and
 * sends an action id to the receiver. An inactive button still takes touches, but it fires its
 * unactive sound and action instead.
 */
using UnityEngine;

public class CButton : CSprite, IButton
{
	string sound;
	string unactiveSound;
	IActionsReceiver receiver;
	int actionId;
	int unactiveActionId;
	int upFrame;
	int downFrame;
	int unactiveFrame;
	bool touchEnabled;
	bool active = true;
	bool pressed;
	
	/// <summary>
	/// updateState is virtual, so a subclass override runs here, before the subclass constructor
	/// body has set its own fields.
	/// </summary>
	public CButton( string sprite, string tex, string _sound, string _unactiveSound, IActionsReceiver _receiver,
		int _actionId, int _unactiveActionId, int _upFrame, int _downFrame, int _unactiveFrame ) : base( sprite, tex )
	{
		sound = _sound;
		unactiveSound = _unactiveSound;
		receiver = _receiver;
		actionId = _actionId;
		unactiveActionId = _unactiveActionId;
		upFrame = _upFrame;
		downFrame = _downFrame;
		unactiveFrame = _unactiveFrame;
		updateState();
	}
	
	/// <summary>
	/// Without an unactive frame, the up frame is shown while inactive.
	/// </summary>
	public CButton( string sprite, string tex, string _sound, string _unactiveSound, IActionsReceiver _receiver,
		int _actionId, int _unactiveActionId, int _upFrame, int _downFrame )
		: this( sprite, tex, _sound, _unactiveSound, _receiver, _actionId, _unactiveActionId, _upFrame, _downFrame, _upFrame )
	{}
	
	public override void release()
	{
		// Touch is dropped before the base release, so the touch handler no longer holds a
		// released button.
		disableTouch();
		base.release();
	}
	
	public void enableTouch()
	{
		// The flag keeps reg and unreg paired: repeated calls neither register twice nor
		// unregister an unknown button.
		if ( touchEnabled )
			return;
		touchEnabled = true;
		Fwk.getTouch().reg( this );
	}
	
	public void disableTouch()
	{
		if ( !touchEnabled )
			return;
		touchEnabled = false;
		Fwk.getTouch().unreg( this );
		// Dropping touch during a press clears pressed, so the button is not left drawn down.
		pressed = false;
		updateState();
	}
	
	public void setReceiver( IActionsReceiver _receiver ){ receiver = _receiver; }
	public void setUpFrame( int frame ){ upFrame = frame; updateState(); }
	public void setDownFrame( int frame ){ downFrame = frame; updateState(); }
	public void setUnactiveFrame( int frame ){ unactiveFrame = frame; updateState(); }
	
	public void enableActive(){ active = true; updateState(); }
	public void disableActive(){ active = false; updateState(); }
	public bool isActiveEnabled(){ return active; }
	
	protected bool isPressed(){ return pressed; }
	
	// shows the frame of the current state
	protected virtual void updateState()
	{
		// Inactive wins over pressed, and pressed wins over up.
		setFrame( !active ? unactiveFrame : pressed ? downFrame : upFrame );
	}
	
	// sound and action of a tap
	protected void fire()
	{
		string name = active ? sound : unactiveSound;
		if ( name != null )
			Fwk.getSndMgr().playSound( name );
		// When inactive, a negative unactiveActionId sends no action, though the unactive sound
		// still plays if it is not null.
		if ( active )
			receiver.onAction( actionId );
		else if ( unactiveActionId >= 0 )
			receiver.onAction( unactiveActionId );
	}
	
	// screen offset of the camera that draws the button: GUI cameras stay at the screen centre
	Vector2 getScreenShift()
	{
		// Touches are in screen space, and the main camera scrolls, so its offset from the screen
		// centre is subtracted. Example: camera at (600,400) on a 960x640 screen gives a shift of
		// (120,80).
		if ( getCamera() != MainCamera.getCamera() )
			return Vector2.zero;
		return MainCamera.getPosite2() - new Vector2( Render.getHalfWidth(), Render.getHalfHeight() );
	}
	
	public bool isTouchSelected( Vector2 touchPosite )
	{
		Vector2 min = getPosite2() + getMin2() - getScreenShift();
		CRect touchRect = new CRect( min.x, min.y, getSizeX(), getSizeY() );
		// The finger size is passed to CRect.isCrossed along with the touch point.
		return touchRect.isCrossed( touchPosite, Platform.getFingerSize() );
	}
	
	public Vector2 getTouchCenter(){ return getPosite2() + getCenter2() - getScreenShift(); }
	public float getTouchZ(){ return getPositeZ(); }
	
	public bool isTouchEnabled()
	{
		// The button's own registration and its receiver must both allow touch.
		return touchEnabled && receiver.isTouchEnabled();
	}
	
	public virtual void onTouchBegin( Vector2 posite )
	{
		pressed = true;
		updateState();
	}
	
	public void onTouchMove( Vector2 posite )
	{
		// Only a change is applied, so sliding off shows the up frame and sliding back shows the
		// down frame again.
		if ( pressed != isTouchSelected( posite ) )
		{
			pressed = !pressed;
			updateState();
		}
	}
	
	public void onTouchEnd( Vector2 posite )
	{
		pressed = false;
		updateState();
	}
	
	public virtual void onTouchSuccess(){ fire(); }
}
