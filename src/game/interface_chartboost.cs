using UnityEngine;

/// @ingroup class_app_modules_plugins
public interface IChartboost
{
	/// @param appId Id of application.
	/// @param appSignature Application signature.
	void init (string appId, string appSignature);

	/// <summary>
	/// Members spell it Intrestitial; implementations must match that spelling exactly.
	/// </summary>
	void showIntrestitial (string location);

	void cacheIntrestitial (string location);

	bool hasCachedIntrestitial (string location);

	/// @return Last result.
	E_RESULT getResult ();

	void release ();
}
