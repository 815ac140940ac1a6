/// @ingroup class_app_shop_purse
public interface IPurseAlgReceiver
{
	/// <summary>
	/// This success callback takes an int, unlike the parameterless one in IUnlockAlgReceiver.
	/// </summary>
	void onPurseSuccess (int giveSpces);

	/// @param msg Сообщение.
	void onPurseMessage (CMessage msg);

	void onPurseEnd ();
}
