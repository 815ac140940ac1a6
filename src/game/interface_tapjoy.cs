public interface ITapjoy
{
	void release ();

	/// <summary>
	/// request takes the app id and key together; the outcome comes from getResult.
	/// </summary>
	void request (string appId, string secretKey);

	/// @return Last result.
	E_RESULT getResult ();
}
