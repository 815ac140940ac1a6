/// <summary>
/// Decides when a level shows its buy panel. onLevelBegin shows it either when a flag from the
/// previous attempt is pending, or when the current level has no stars yet and the level before it
/// has fewer than three. onLevelRefresh sets that flag if the attempt being restarted was lost, or
/// if a wave began while the current wave number was at least 2. A win clears the flag, and both
/// conditions reset at every level begin. Its other callbacks ignore their events.
/// </summary>
public class CLevelsInformer : ILevelCollector
{
	private bool needShowPanel = false;
	private CLevel currentLevel;

	private bool refreshAfterLose;
	private bool creepWaveGreater3;

	public void onCreepKill(CCreep creep, CShell shell) {}
	public void onCreepWin(CCreep creep) {}
	public void onFirstCreepRestart(CCreep creep) {}
	public void onFirstCreepAttack(CCreep creep) {}
	public void onTowerBuy(CTower tower) {}
	public void onTowerUpgrade(CTower tower) {}
	public void onTowerSell(CTower tower) {}
	
	public void onLevelBegin( CLevel level )
	{
		currentLevel = level;
		refreshAfterLose = false;
		creepWaveGreater3 = false;
		if (needShowPanel)
		{
			needShowPanel = false;
			level.showBuyPanel();
		}
		else
		{
			if (currentLevel.getGame().getStore().getCurLevelData().stars < 1)
			{
				int prevLevel = currentLevel.getGame().getStore().getCurLevel()-1;
				if (prevLevel >= 0 && currentLevel.getGame().getStore().getLevelData(prevLevel).stars < 3)
				{
					level.showBuyPanel();
				}
			}
		}
	}
	public void onUnlockSuccess() {}
	public void onUnlockCancel() {}
	public void onLevelEnd() {}
	public void onLevelScale(int scale) {}

	public void onLevelRefresh()
	{
		if (refreshAfterLose || creepWaveGreater3)
		{
			needShowPanel = true;
		}
	}

	public void onLevelWaitWin(){}

	public void onLevelWin(){ needShowPanel = false; }
	
	public void onLevelWaitLose() {}
	
	public void onLevelLose() { refreshAfterLose = true; }
	
	public void onLevelPauseOn() {}
	public void onLevelPauseOff() {}
	public void onLevelPausePanelOn() {}
	public void onLevelPausePanelOff() {}
	public void onWaveShift(float timeLeft) {}
	public void onWaveBegin( CWaveData wave ) 
	{
		if (!creepWaveGreater3 && currentLevel.getWavesMgr().getCurWave() >= 2)
		{
			creepWaveGreater3 = true;
		}
	}
	public void onLifeLose() {}
	public void onLifeLoseAll() {}
	public void onBonusUse(CBonus bonus) {}
	public void onTutorialStart(CTutorial tutorial) {}
	public void onTutorialRealStart(CTutorial tutorial) {}
	public void onTutorialComplete(CTutorial tutorial, bool complete) {}
}
