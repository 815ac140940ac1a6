/*
 * Scales the button down to 0.9 while it is pressed and active, and back to 1 otherwise, each time
 * the base button updates its state.
 */
using UnityEngine;

// shows a press by scaling down instead of a down frame
public class CScaleButton : CButton
{
	const float DOWN_SCALE = 0.9f;
	
	public CScaleButton( string sprite, string tex, string sound, string unactiveSound, IActionsReceiver receiver,
		int actionId, int unactiveActionId, int upFrame, int downFrame, int unactiveFrame )
		: base( sprite, tex, sound, unactiveSound, receiver, actionId, unactiveActionId, upFrame, downFrame, unactiveFrame )
	{}
	
	protected override void updateState()
	{
		base.updateState();
		setEqualScale2( isPressed() && isActiveEnabled() ? DOWN_SCALE : 1f );
	}
}
