/// @ingroup class_app_level
public interface ILevelCollector
{
	/// <summary>
	/// Creep, tower, level, wave, bonus and tutorial events pass their objects directly.
	/// </summary>
	void onCreepKill (CCreep creep, CShell shell);
	void onCreepWin (CCreep creep);
	void onFirstCreepRestart (CCreep creep);
	void onFirstCreepAttack (CCreep creep);

	void onTowerBuy (CTower tower);
	void onTowerUpgrade (CTower tower);
	void onTowerSell (CTower tower);

	/// @param level The level.
	void onLevelBegin (CLevel level);
	void onLevelEnd ();
	void onLevelScale (int scale);
	void onLevelRefresh ();
	void onLevelWaitWin ();
	void onLevelWin ();
	void onLevelWaitLose ();
	void onLevelLose ();
	void onLevelPauseOn ();
	void onLevelPauseOff ();
	void onLevelPausePanelOn ();
	void onLevelPausePanelOff ();
	/// <summary>
	/// The wave shift reports remaining time as a float; onLevelEnd passes nothing.
	/// </summary>
	void onWaveShift (float timeLeft);
	void onWaveBegin (CWaveData wave);
	void onLifeLose ();
	void onLifeLoseAll ();

	void onBonusUse (CBonus bonus);

	/// @param tutorial Tutorial with parameters.
	void onTutorialStart (CTutorial tutorial);
	/// <summary>
	/// onTutorialRealStart is separate from onTutorialStart and also receives the CTutorial.
	/// </summary>
	void onTutorialRealStart (CTutorial tutorial);

	/// @param tutorial Tutorial with parameters.
	/// @param complete If tutorial was complete.
	void onTutorialComplete (CTutorial tutorial, bool complete);
}
