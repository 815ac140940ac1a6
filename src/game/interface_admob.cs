/// @ingroup class_app_modules_plugins
public interface IAdMob
{
	/// <summary>
	/// request takes the application identifier as its only parameter.
	/// </summary>
	void release ();

	/// Отправление "добавить"-запроса.
	/// @param appId Идентификатор приложения.
	void request (string appId);
}
