/// @ingroup class_app_gui_email
public interface IEMailAlgReceiver
{
	void onEMailSuccess ();

	void onEMailEnd ();

	/// <summary>
	/// Receives a CMessage, separate from the success and end notifications.
	/// </summary>
	void onEMailMessage (CMessage msg);
}
