/// @ingroup class_app_plugins
public interface IPurchases
{
	void release ();

	void checkSupported ();

	void buy (string id);

	/// @return Результат выполнения последнего действия.
	E_RESULT getResult ();

	/// <summary>
	/// restore buffers its results; robRestored hands them over as one string.
	/// </summary>
	void restore ();

	/// @return Строка с забуфёреными покупками.
	string robRestored ();

	bool isNeedPopup ();

	void checkPurchases ();

	/// @return Строка покупок магазина.
	string robPurchases ();

	/// Показать рекламу магазина.
	void showAdv ();
}
