/// @ingroup class_platform_gesture_manager
public enum E_GESTURE
{
	/// <summary>
	/// COUNT is not a gesture; it equals the number of gestures above, 3.
	/// </summary>
	TAP,
	DRAG,
	HOLD,
	COUNT
}
