/// @ingroup class_app_plugins
public interface IOdnoclassniki
{
	void release ();

	/// <summary>
	/// Connection checks and requests take no callback; outcomes are read through getResult.
	/// </summary>
	void checkConnection ();

	/// Запрос списка друзей.
	/// @param count Количество запрашиваемых друзей.
	void sendGetFriendsRequest (int count);

	/// @return Строковое представление информации о друзьях.
	string unloadFriendsInfo ();

	/// Отправка приглашения о вступлении в игру.
	/// @param uids Список id пользователей, разделенных ",", кому отправить приглашения.
	/// @param inviteText Текст приглашения.
	void inviteFriends (string uids, string inviteText);

	/// @return true - если это был последний запрос простого списка друзей,
	///   false - если есть ещё запросы.
	bool isEndOfFriendsList ();

	/// <summary>
	/// The friends list may take several requests; isEndOfFriendsList tells when it is done.
	/// </summary>
	E_RESULT getResult ();
}
