/// @ingroup class_app_plugins
public interface ISocial
{
	void release ();

	void authenticate ();

	bool isAuthenticated ();

	/// @return Результат выполнения последнего действия.
	E_RESULT getResult ();

	/// <summary>
	/// Achievement progress is a double percent, while scores are long.
	/// </summary>
	void reportAchiv (string id, double percent);

	void reportScore (string id, long score);

	void presentAllAchivs ();

	void presentAllScores ();

	void resetAllAchivs ();
}
