/// @ingroup class_app_shop_unlock
public interface IUnlockAlgReceiver
{
	/// <summary>
	/// Takes no argument, unlike IPurseAlgReceiver.onPurseSuccess, which passes an int.
	/// </summary>
	void onPurseSuccess ();
	void onPurseMessage (CMessage msg);
	void onPurseEnd ();
}
