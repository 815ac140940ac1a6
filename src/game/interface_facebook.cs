/// @ingroup class_app_plugins
public interface IFacebook
{
	void release ();

	/// <summary>
	/// Both arguments are strings, the same types that getAccessToken and getTimeInterval return.
	/// </summary>
	void authorize (string accessToken, string timeInterval);

	void upload (
			 string imageLink,
			 string message,
			 string linkName,
			 string link
			 );

	string getTimeInterval ();

	string getAccessToken ();

	E_RESULT getResult ();
}
