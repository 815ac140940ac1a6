/*
 * Fires its action as soon as a touch begins instead of on release; the down frame is the up
 * frame, so a press changes no image.
 */
using UnityEngine;

// a button that acts at touch begin (a drag may follow); no down frame
public class CTapButton : CButton, ITapButton
{
	public CTapButton( string sprite, string tex, string sound, string unactiveSound, IActionsReceiver receiver,
		int actionId, int unactiveActionId, int upFrame, int unactiveFrame )
		: base( sprite, tex, sound, unactiveSound, receiver, actionId, unactiveActionId, upFrame, upFrame, unactiveFrame )
	{}
	
	/// <summary>
	/// Same button without a sound for the inactive case.
	/// </summary>
	public CTapButton( string sprite, string tex, string sound, IActionsReceiver receiver,
		int actionId, int unactiveActionId, int upFrame, int unactiveFrame )
		: this( sprite, tex, sound, null, receiver, actionId, unactiveActionId, upFrame, unactiveFrame )
	{}
	
	public override void onTouchBegin( Vector2 posite )
	{
		base.onTouchBegin( posite );
		fire();
	}
	
	/// <summary>
	/// Empty, so the release does nothing more: the action already ran at touch begin.
	/// </summary>
	public override void onTouchSuccess(){}
}
