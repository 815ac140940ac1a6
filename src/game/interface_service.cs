/// @ingroup class_app_modules_service
public interface IService
{
	void release ();

	string getLanguage ();

	string getBundleVersion ();

	string getBundleIdentifier ();

	string getMacAddress ();

	string getIDFA ();

	long getHeapSize ();

	string getDeviceIdentifier ();

	bool isGameCenterSupport ();

	/// <summary>
	/// Dimming has paired enable and disable calls, and isDimmingEnabled reads the current setting
	/// back.
	/// </summary>
	void disableDimming ();

	void enableDimming ();

	bool isDimmingEnabled ();

	/// @return Можно ли открыть ссылку?
	bool isCanOpenUrl (string url);
}
