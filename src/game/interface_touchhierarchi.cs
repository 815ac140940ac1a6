/// @ingroup class_app_gui_touchmanager
public interface ITouchHierarchi
{
	/// <summary>
	/// IActionsReceiver extends this, so action receivers must expose isTouchEnabled.
	/// </summary>
	bool isTouchEnabled ();
}
