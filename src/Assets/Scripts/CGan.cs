/*
 * Turns game callbacks into analytics events sent through Plugins.getGan(), always with
 * getGameVersion() as the event category and usually a level name or "System" as the action. The
 * constructor builds per-tower counters, restores persisted counters with load, counts the launch
 * as a run, reports install or update, and writes the file back with save. During a level, tower,
 * speed, pause and wave callbacks build up counters that trackLevelEnd reports on a win, loss or
 * restart. One-time flags and totals that span launches live in statistics.dat, where save writes
 * a fixed field order that load reads back according to the format number.
 */
using System;
using System.IO;
using UnityEngine;


public class CGan : IGameCollector, ILevelCollector
{
	/// <summary>
	/// Level count used as the cap and the "all done" value in level reports; index LEVELS-1 (39)
	/// is the final level, and stars on it mark the game as finished.
	/// </summary>
	private const int LEVELS = 40;
	/// <summary>
	/// Static, so it survives across instances. It stays empty unless load reads a stored version,
	/// and an empty value at the constructor's comparison is what reports an install rather than an
	/// update.
	/// </summary>
	private static string gameVersion = string.Empty;
	/// <summary>
	/// Written first by save. load uses the stored number to decide which later fields exist, so
	/// new fields must be appended and gated on a higher number.
	/// </summary>
	private const int FORMAT_VERSION = 4;
	
	public int lastPlayingLevel = 0;
	private int lvlNum;
	
    public class CTowerStatistics
    {
        /// <summary>
        /// Set by the constructor from the available tower list and used as the slot count in every
        /// towerTypes loop.
        /// </summary>
        public static int TOWER_TYPES_COUNT = 0;
		
        public string towerName = string.Empty;
        public int build;
        public int sell;
        public int upgrade1;
        public int upgrade2;

        /// <summary>
        /// Sends one event per nonzero counter, named from the tower name plus a suffix, under the
        /// given level name; zero counters are skipped.
        /// </summary>
        public void createStatMessages(string tempNameOfLevel)
        {
            if (build > 0)
            {
                trackEvent(tempNameOfLevel, towerName + "_build", build);
            }
            if (sell > 0)
            {
                trackEvent(tempNameOfLevel, towerName + "_sell", sell);
            }
            if (upgrade1 > 0)
            {
                trackEvent(tempNameOfLevel, towerName + "_upgrade_1", upgrade1);
            }
            if (upgrade2 > 0)
            {
                trackEvent(tempNameOfLevel, towerName + "_upgrade_2", upgrade2);
            }
        }
    }

    /// <summary>
    /// Start of the current speed interval. onLevelBegin, onLevelScale and trackLevelEnd reset it
    /// to now after crediting the elapsed seconds.
    /// </summary>
    public DateTime lastTimeScaleTime;
    public DateTime pauseOnTime;
    /// <summary>
    /// Seconds spent at 1x, 2x and 4x in the current level. They can go negative for a while when
    /// pause or background time is subtracted before the enclosing interval is credited.
    /// </summary>
    public int timeScaleOneX;
    public int timeScaleTwoX;
    public int timeScaleFourX;
    /// <summary>
    /// Seconds the pause panel was open in the current level, minus any background time spent while
    /// paused.
    /// </summary>
    public int menuPauseTime;
    /// <summary>
    /// Set when the app goes to background with the level paused, so onAppForeground charges the
    /// absence to pause time instead of to a speed.
    /// </summary>
    public bool isPauseOnBackground;
    /// <summary>
    /// The *Sended flags are saved and never cleared in this class, so each makes its event fire
    /// once across launches.
    /// </summary>
    public bool purseAddLevelSended;
    public bool purseAddStarsSended;
    /// <summary>
    /// Consecutive restarts and losses. Each one resets the other, a win resets both, and both are
    /// reported with the first purchase.
    /// </summary>
    public int refreshesInRow;
    public int losesInRow;
    public bool ratemeLevelSended;
    public int ratemeCount;
    /// <summary>
    /// purseAddTime and shopEnterTime hold app seconds from earlier sessions, added at each
    /// backgrounding until the first purchase or shop entry adds the live session and reports the
    /// total.
    /// </summary>
    public int purseAddTime = 0;
    public bool purseAddTimeSended;
    public int shopEnterTime = 0;
    public bool shopEnterTimeSended;
    public bool shopEnterLevelSended;
    /// <summary>
    /// Start of the current foreground session, set at construction and on each return to
    /// foreground.
    /// </summary>
    public DateTime gameStartTime;
    /// <summary>
    /// Time of the last backgrounding, persisted; gameRun measures the gap from it.
    /// </summary>
    public DateTime gameEndTime;
    /// <summary>
    /// Time the app went to background, used on return to measure the absence.
    /// </summary>
    public DateTime gameAbsenceTime;
    /// <summary>
    /// Slots are named in order of first purchase, so named slots are contiguous from index 0 and
    /// loops stop at the first empty name.
    /// </summary>
    public CTowerStatistics[] towerTypes;
    //--
    static DateTime OLD_DATE = new DateTime(1900, 1, 1);
    /// <summary>
    /// Moment of the first answer to the unlock offer. firstUnlock stays false afterwards, so later
    /// answers keep this first time.
    /// </summary>
    DateTime firstUnlockTime;
    bool firstUnlock;
    /// <summary>
    /// Per-level counts of speed changes and wave shifts, reset at level begin.
    /// </summary>
    int timeScaleCount;
    int waveRunCount;
    /// <summary>
    /// Launch counts indexed by day of month minus one; gameRun flushes nonzero entries when the
    /// day changes.
    /// </summary>
    int[] runsPerDay;
    /// <summary>
    /// Day of month of the last run. It is -1 before any run, so the first gameRun skips the flush.
    /// </summary>
    int lastRunDay;
    /// <summary>
    /// Purchase cents accumulated since the last backgrounding, when they are sent as custom
    /// dimension 2 and cleared.
    /// </summary>
    int accumMoney;
    CGame game;
    /// <summary>
    /// Level from the latest onLevelBegin; later callbacks read its scale, lives, gold and wave.
    /// </summary>
    CLevel lastLevel;

    /// <summary>
    /// Times start at the 1900 sentinel, so a gap measured from them, such as the first gameRun gap
    /// when nothing was loaded, is large. load must come before gameRun and the version check
    /// because both read loaded fields, and save then persists the counted run and the new version.
    /// </summary>
    public CGan(CGame _game)
    {
        game = _game;
        gameStartTime = DateTime.Now;
        lastTimeScaleTime = OLD_DATE;
        pauseOnTime = OLD_DATE;
        gameEndTime = OLD_DATE;
        firstUnlock = true;
        lastRunDay = -1;
        runsPerDay = new int[31];
        sumGameTime = 0;
        firstPurse = true;

        CTowerStatistics.TOWER_TYPES_COUNT = DB.makeAvailableTowers().Length;
        towerTypes = new CTowerStatistics[CTowerStatistics.TOWER_TYPES_COUNT];
		
        for (int i = 0; i < CTowerStatistics.TOWER_TYPES_COUNT; i++)
        {
            towerTypes[i] = new CTowerStatistics();
        }
        // Custom dimension 4 carries the store test mode name, lowercased only for UPDATE.
        if (game.getStore().getTestMode() == CStore.E_TEST_MODE.UPDATE)
        {
            Plugins.getGan().setCustomDimension(4, game.getStore().getTestMode().ToString().ToLower());
        }
        else
        {
            Plugins.getGan().setCustomDimension(4, game.getStore().getTestMode().ToString());
        }        
        load();
        gameRun();
        // A version that differs from the stored one counts as an install when nothing was stored
        // and as an update otherwise; in both cases the new version is then stored.
        if (getGameVersion() != gameVersion)
        {//first install or update
            if (string.IsNullOrEmpty(gameVersion))
            {
                trackEvent("System", "install", 0);
                // Custom dimension 1 records the install date as year.month.day without zero
                // padding.
                Plugins.getGan().setCustomDimension(1, DateTime.Now.Year + "." + DateTime.Now.Month + "." + DateTime.Now.Day);
            }
            else
            {
                trackEvent("System", "update", 0);
            }
            gameVersion = getGameVersion();
        }
        trackEvent("System", "run", 1);
        save();
    }
	
    public void process()
    {
        // Adds frame time in seconds to sumGameTime, which is persisted and reported on the first
        // purse button click.
        sumGameTime += Timer.delta;
    }

    /// <summary>
    /// Starts per-level tracking. It remembers the level and its number for level names, resets the
    /// speed, pause and tower counters, and opens the first speed interval at now.
    /// </summary>
    public void onLevelBegin(CLevel _level)
    {
        lastLevel = _level;
        lvlNum = game.getStore().getCurLevel();
        lastPlayingLevel = lvlNum;

        trackEvent(getLevelName(lvlNum), "run_count", 1);

        timeScaleOneX = 0;
        timeScaleTwoX = 0;
        timeScaleFourX = 0;
        menuPauseTime = 0;
        lastTimeScaleTime = DateTime.Now;
        // Counters are zeroed up to and including the first unnamed slot; the slots after it were
        // never filled, so the loop stops there.
        for (int i = 0; i < CTowerStatistics.TOWER_TYPES_COUNT; i++)
        {
            towerTypes[i].build = 0;
            towerTypes[i].sell = 0;
            towerTypes[i].upgrade1 = 0;
            towerTypes[i].upgrade2 = 0;
            if (string.IsNullOrEmpty(towerTypes[i].towerName))
            {
                break;
            }
        }
        timeScaleCount = 0;
        waveRunCount = 0;
    }

    public void onLevelEnd()
    {
    }

    public void onCreepKill(CCreep creep, CShell shell)
    {
    }

    /// <summary>
    /// Finds the slot holding this tower's data name, or claims the first empty one, and counts a
    /// build either way. If every slot holds another name, the purchase is not counted.
    /// </summary>
    public void onTowerBuy(CTower tower)
    {
        string buyTowerName = tower.getDataName();
        for (int i = 0; i < CTowerStatistics.TOWER_TYPES_COUNT; i++)
        {
            if (towerTypes[i].towerName == buyTowerName)
            {
                towerTypes[i].build += 1;
                return;
            }
            else if (string.IsNullOrEmpty(towerTypes[i].towerName))
            {
                towerTypes[i].towerName = buyTowerName;
                towerTypes[i].build += 1;
                return;
            }
        }
    }

    /// <summary>
    /// A data name ending in '2' counts as upgrade2 under the name with that '2' removed, so
    /// "name2" matches the slot "name". Any other name counts as upgrade1 under its full name. Only
    /// existing slots are updated.
    /// </summary>
    public void onTowerUpgrade(CTower tower)
    {
        string upgradeTowerName = tower.getDataName();
        char lastSymbol = upgradeTowerName[upgradeTowerName.Length - 1];
        bool lastLevelUpgrade;
        if (lastSymbol == '2')
        {
            upgradeTowerName = upgradeTowerName.Substring(0, upgradeTowerName.Length - 1);
            lastLevelUpgrade = true;
        }
        else
        {
            lastLevelUpgrade = false;
        }
        for (int i = 0; i < CTowerStatistics.TOWER_TYPES_COUNT; i++)
        {
            if (towerTypes[i].towerName == upgradeTowerName)
            {
                if (lastLevelUpgrade)
                {
                    towerTypes[i].upgrade2++;
                }
                else
                {
                    towerTypes[i].upgrade1++;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Counts a sale only for a tower whose name already has a slot from a purchase.
    /// </summary>
    public void onTowerSell(CTower tower)
    {
        string sellTowerName = tower.getDataName();
        for (int i = 0; i < CTowerStatistics.TOWER_TYPES_COUNT; i++)
        {
            if (towerTypes[i].towerName == sellTowerName)
            {
                towerTypes[i].sell++;
                break;
            }
        }
    }

    /// <summary>
    /// Ends a foreground session. It sends and clears the accumulated purchase cents, adds the
    /// session length to the pre-purchase and pre-shop totals, and records the time for gameRun and
    /// onAppForeground.
    /// </summary>
    public void onAppBackground()
    {
        
        Plugins.getGan().setCustomDimension(2, accumMoney.ToString());
        accumMoney = 0;

        TimeSpan appTime = new TimeSpan(DateTime.Now.Ticks - gameStartTime.Ticks);
        purseAddTime += (int)appTime.TotalSeconds;
        shopEnterTime += (int)appTime.TotalSeconds;
        gameEndTime = DateTime.Now;
        int sessionTime = (int)appTime.TotalSeconds;

        // Session lengths outside 1 to 9999 seconds are not reported.
        if (sessionTime > 0 && sessionTime < 10000)
        {
            trackEvent("System", "session_time", sessionTime);
        }
        
        // Only a level that is paused during real play marks the absence as pause time.
        if (game.getStore().isRealPlay() && lastLevel.isPaused())
        {
            isPauseOnBackground = true;
        }
        gameAbsenceTime = DateTime.Now;
    }

    /// <summary>
    /// Starts a new session; gameRun may count a run if at least 30 minutes have passed. The
    /// absence is subtracted from the counter that will later be credited with it: the pause total
    /// when the panel was open, otherwise the current speed counter, because the open interval
    /// since lastTimeScaleTime spans the absence.
    /// </summary>
    public void onAppForeground()
    {
        gameRun();
        gameStartTime = DateTime.Now;

        TimeSpan appTime = new TimeSpan(DateTime.Now.Ticks - gameAbsenceTime.Ticks);
        if (isPauseOnBackground)
        {
            isPauseOnBackground = false;
            menuPauseTime -= (int)appTime.TotalSeconds;
        }
        else if (game.getStore().isRealPlay())
        {
            if (lastLevel.getScale() == 1.0f)
            {
                timeScaleOneX -= (int)appTime.TotalSeconds;
            }
            else if (lastLevel.getScale() == 2.0f)
            {
                timeScaleTwoX -= (int)appTime.TotalSeconds;
            }
            else if (lastLevel.getScale() == 4.0f)
            {
                timeScaleFourX -= (int)appTime.TotalSeconds;
            }
        }
    }

    /// <summary>
    /// Reports the time since the first unlock answer in hundredths of a day, which is seconds
    /// divided by 864; for example, 172800 s (two days) gives 200. Values outside 1 to 299999 are
    /// dropped.
    /// </summary>
    public void onUnlockSuccess()
    {
        int unlockTime;
        TimeSpan unlockTimeSpan = new TimeSpan(DateTime.Now.Ticks - firstUnlockTime.Ticks);
        unlockTime = (int)((float)unlockTimeSpan.TotalSeconds / 864f);
        if (unlockTime > 0 && unlockTime < 300000)
        {
            trackEvent("System", "unlock_time", unlockTime);
        }
    }

    /// <summary>
    /// Only the first answer, buy or cancel, sets firstUnlockTime. The flag is persisted, so this
    /// holds across launches.
    /// </summary>
    public void onUnlockBuy()
    {
        if (firstUnlock)
        {
            firstUnlock = false;
            firstUnlockTime = DateTime.Now;
        }
        trackEvent("System", "unlock_yes", 0);
    }

    /// <summary>
    /// Follows the same first-answer rule as onUnlockBuy.
    /// </summary>
    public void onUnlockCancel()
    {
        if (firstUnlock)
        {
            firstUnlock = false;
            firstUnlockTime = DateTime.Now;
        }
        trackEvent("System", "unlock_no", 0);
    }

    public void onTutorialStart(CTutorial tutorial)
    {
    }

    public void onTutorialRealStart(CTutorial tutorial)
    {
    }

    public void onTutorialComplete(CTutorial tutorial, bool success)
    {
    }

    /// <summary>
    /// Marks when the pause panel opened; onLevelPausePanelOff measures from this time.
    /// </summary>
    public void onLevelPausePanelOn()
    {
        pauseOnTime = DateTime.Now;
        trackEvent(getLevelName(lvlNum), "menu_pause_count", 1);
    }

    /// <summary>
    /// Adds the panel time to menuPauseTime and subtracts it from the current speed counter,
    /// because the open speed interval includes it and will later be credited in full. A scale
    /// other than exactly 1, 2 or 4 subtracts from no counter.
    /// </summary>
    public void onLevelPausePanelOff()
    {
        TimeSpan pauseTimeSpan = new TimeSpan(DateTime.Now.Ticks - pauseOnTime.Ticks);
        menuPauseTime += (int)pauseTimeSpan.TotalSeconds;
        if (lastLevel.getScale() == 1.0f)
        {
            timeScaleOneX -= (int)pauseTimeSpan.TotalSeconds;
        }
        else if (lastLevel.getScale() == 2.0f)
        {
            timeScaleTwoX -= (int)pauseTimeSpan.TotalSeconds;
        }
        else if (lastLevel.getScale() == 4.0f)
        {
            timeScaleFourX -= (int)pauseTimeSpan.TotalSeconds;
        }
    }

    /// <summary>
    /// Reports the outcome and closes the level's totals; a win ends both streaks.
    /// </summary>
    public void onLevelWin()
    {
        string tempNameOfLevel = getLevelName(lvlNum);
        trackEvent(tempNameOfLevel, "win_count", 1);
        trackEvent(tempNameOfLevel, "win_lives", lastLevel.getLifes());
        trackEvent(tempNameOfLevel, "win_money", lastLevel.getGold());
        trackEvent(tempNameOfLevel, "win_staginess", lastLevel.getLocalSpecs());
        trackLevelEnd(tempNameOfLevel);
        refreshesInRow = 0;
        losesInRow = 0;
    }

    /// <summary>
    /// A loss extends the loss streak and ends the restart streak.
    /// </summary>
    public void onLevelLose()
    {
        string tempNameOfLevel = getLevelName(lvlNum);
        trackEvent(tempNameOfLevel, "lose_count", 1);
        trackEvent(tempNameOfLevel, "lose_wave", lastLevel.getWavesMgr().getCurWave());
        trackEvent(tempNameOfLevel, "lose_money", lastLevel.getGold());
        trackEvent(tempNameOfLevel, "lose_staginess", lastLevel.getLocalSpecs());
        trackLevelEnd(tempNameOfLevel);
        refreshesInRow = 0;
        losesInRow++;
    }

    public void onLifeLose()
    {
    }

    public void onLifeLoseAll()
    {
    }

    public void onCreepWin(CCreep creep)
    {
    }

    public void onLevelPauseOn()
    {
    }

    public void onLevelPauseOff()
    {
    }

    /// <summary>
    /// Credits the elapsed interval to the speed before the change, following a 1, 2, 4, 1 cycle:
    /// switching to 2 credits 1x, switching to 4 credits 2x, and switching back to 1 credits 4x.
    /// Any other value only counts the change and restarts the interval.
    /// </summary>
    public void onLevelScale(int scale)
    {
        timeScaleCount++;
        TimeSpan scaleTimeSpan = new TimeSpan(DateTime.Now.Ticks - lastTimeScaleTime.Ticks);
        if (scale == 2)
        {
            timeScaleOneX += (int)scaleTimeSpan.TotalSeconds;
        }
        if (scale == 4)
        {
            timeScaleTwoX += (int)scaleTimeSpan.TotalSeconds;
        }
        if (scale == 1)
        {
            timeScaleFourX += (int)scaleTimeSpan.TotalSeconds;
        }
        lastTimeScaleTime = DateTime.Now;
    }

    /// <summary>
    /// A restart extends the restart streak and ends the loss streak.
    /// </summary>
    public void onLevelRefresh()
    {
        string tempNameOfLevel = getLevelName(lvlNum);
        trackEvent(tempNameOfLevel, "restart_count", 1);
        trackEvent(tempNameOfLevel, "restart_lives", lastLevel.getLifes());
        trackEvent(tempNameOfLevel, "restart_wave", lastLevel.getWavesMgr().getCurWave());
        trackEvent(tempNameOfLevel, "restart_money", lastLevel.getGold());
        trackEvent(tempNameOfLevel, "restart_staginess", lastLevel.getLocalSpecs());
        trackLevelEnd(tempNameOfLevel);
        refreshesInRow++;
        losesInRow = 0;
    }


    /// <summary>
    /// Reports the seconds left, truncated, when a wave is shifted, and clears waveStarted so the
    /// next onWaveBegin does not also report 0.
    /// </summary>
    public void onWaveShift(float timeLeft)
    {
        string tempNameOfLevel = getLevelName(lvlNum);
        waveRunCount++;
        trackEvent(tempNameOfLevel, "wave_time_count", (int)timeLeft);
        waveStarted = false;
    }

    private bool waveStarted;
    /// <summary>
    /// The first begin only sets waveStarted. A later begin with no shift in between reports 0 for
    /// the wave that ran its full time, so together with onWaveShift and trackLevelEnd each wave
    /// yields one wave_time_count.
    /// </summary>
    public void onWaveBegin(CWaveData wave)
    {
        if (waveStarted)
        {
            trackEvent(getLevelName(lvlNum), "wave_time_count", 0);
        }
        else
        {
            waveStarted = true;
        }
    }

    public void onFirstCreepRestart(CCreep creep)
    {
    }

    public void onFirstCreepAttack(CCreep creep)
    {
    }

    /// <summary>
    /// The bonus name is the data name up to its last "_bonus"; for example, "fire_bonus" becomes
    /// "fire" and is reported as "fire_wave" with the current wave.
    /// </summary>
    public void onBonusUse(CBonus bonus)
    {
        string tempNameOfLevel = getLevelName(lvlNum);
        string name = bonus.getDataName();
        string bonusName = name.Substring(0, name.LastIndexOf("_bonus"));
        trackEvent(tempNameOfLevel, bonusName + "_wave", lastLevel.getWavesMgr().getCurWave());
    }
	

    /// <summary>
    /// Reports a purchase with its context: the max level (or LEVELS once the final level has
    /// stars), the last played level, the store spectacles value, and whether it happened in real
    /// play or with the gray-tower advert panel on screen. Level and spectacles values out of range
    /// are skipped.
    /// </summary>
    public void onPurseItem(string dataName, E_ITEM_TYPE itemType)
    {
		trackEvent("System", "buy_count_" + dataName, 1);

        if (game.getStore().getLevelData(LEVELS-1).stars > 0)
        {
            trackEvent("System", "buy_level_" + dataName, LEVELS);
        }
        else
        {
            int levNum = game.getStore().getMaxLevel();
            if (levNum >= 0 && levNum <= LEVELS)
            {
                trackEvent("System", "buy_level_" + dataName, levNum);
            }
        }
        
		if (lastPlayingLevel >= 0 && lastPlayingLevel <= LEVELS)
		{
			trackEvent("System", "buy_last_level_" + dataName, lastPlayingLevel);
		}
        
		int specs = game.getStore().spectacles;
        if (specs >= 0 && specs <= 100000)
        {
            trackEvent("System", "buy_staginess_" + dataName, specs);
        }
        if (game.getStore().isRealPlay())
        {
            trackEvent("System", "buy_ingame_" + dataName, 1);
        }
        if (CItemAdvertPanel.anyAdvertGrayTowersOnScreen)
        {
            trackEvent("System", "buy_gray_" + dataName, 1);
        }
    }

    public void onMainMenu()
    {
    }

    public void onLoadingStart()
    {
    }

    public void onComicsStart()
    {
    }

    public void onBannerShow()
    {
        trackEvent("Banner", "shows", 1);
    }

    public void onBannerClick()
    {
        trackEvent("Banner", "clicks", 1);
    }

    /// <summary>
    /// Writes the persisted fields in the exact order load reads them. FileMode.Create overwrites
    /// the file, and any exception is logged instead of thrown.
    /// </summary>
    public void save()
    {
        try
        {
            using FileStream fileStream = File.Open(Platform.getSavePath() + "/statistics.dat", FileMode.Create);
            BinaryWriter writer = new BinaryWriter(fileStream);
            writer.Write(FORMAT_VERSION);
            writer.Write(gameVersion);
            writer.Write(lastPlayingLevel);
            writer.Write(purseAddLevelSended);
            writer.Write(purseAddStarsSended);
            writer.Write(refreshesInRow);
            writer.Write(losesInRow);
            writer.Write(ratemeLevelSended);
            writer.Write(ratemeCount);
            writer.Write(purseAddTime);
            writer.Write(purseAddTimeSended);
            writer.Write(shopEnterTime);
            writer.Write(shopEnterTimeSended);
            writer.Write(shopEnterLevelSended);
            writer.Write(firstUnlock);
            writer.Write(firstUnlockTime.Ticks);
            writer.Write(gameEndTime.Ticks);
            writer.Write(lastRunDay);
            for (int i = 0; i < 31; i++)
            {
                writer.Write(runsPerDay[i]);
            }
            writer.Write(accumMoney);
            writer.Write(sumGameTime);
            writer.Write(firstPurse);
            fileStream.Close();
        }
        catch
        {
            Fwk.error("Can't save statistics to file");
        }
    }

    /// <summary>
    /// Counts a launch for today when at least 30 minutes (1800 s) have passed since gameEndTime;
    /// for example, returning after 10 minutes adds nothing. On a new day, it first sends each
    /// nonzero day count and clears it.
    /// </summary>
    void gameRun()
    {
        if (lastRunDay >= 0)
        {
            if (lastRunDay != DateTime.Now.Day)
            {
                for (int i = 0; i < runsPerDay.Length; i++)
                {
                    if (runsPerDay[i] > 0)
                    {
                        trackEvent("System", "runs_per_day", runsPerDay[i]);
                        runsPerDay[i] = 0;
                    }
                }
            }
        }

        DateTime currentTime = DateTime.Now;
        TimeSpan deltaBeginApp = new TimeSpan(currentTime.Ticks - gameEndTime.Ticks);
		
        if (deltaBeginApp.TotalSeconds >= 30 * 60)
        {
            // The index is day of month minus one, 0 to 30, matching the 31 entries.
            runsPerDay[DateTime.Now.Day - 1]++;
        }
		
        lastRunDay = DateTime.Now.Day;
    }

    /// <summary>
    /// Closes the level's statistics. It reports an open wave as 0, credits the final interval to
    /// the current speed, then reports the speed, pause, tower and count totals.
    /// </summary>
    void trackLevelEnd(string tempNameOfLevel)
    {
        if (waveStarted)
        {
            waveStarted = false;
            trackEvent(tempNameOfLevel, "wave_time_count", 0);
        }

        TimeSpan scaleTimeSpan = new TimeSpan(DateTime.Now.Ticks - lastTimeScaleTime.Ticks);
        if (lastLevel.getScale() == 1.0f)
        {
            timeScaleOneX += (int)scaleTimeSpan.TotalSeconds;
        }
        if (lastLevel.getScale() == 2.0f)
        {
            timeScaleTwoX += (int)scaleTimeSpan.TotalSeconds;
        }
        if (lastLevel.getScale() == 4.0f)
        {
            timeScaleFourX += (int)scaleTimeSpan.TotalSeconds;
        }
        lastTimeScaleTime = DateTime.Now;

        trackEvent(tempNameOfLevel, "time_scale_1x_time", timeScaleOneX);
        trackEvent(tempNameOfLevel, "time_scale_2x_time", timeScaleTwoX);
        trackEvent(tempNameOfLevel, "time_scale_4x_time", timeScaleFourX);
        trackEvent(tempNameOfLevel, "menu_pause_time", menuPauseTime);
        for (int i = 0; i < CTowerStatistics.TOWER_TYPES_COUNT; i++)
        {
            if (!string.IsNullOrEmpty(towerTypes[i].towerName))
            {
                towerTypes[i].createStatMessages(tempNameOfLevel);
            }
            else
            {
                break;
            }
        }
        trackEvent(tempNameOfLevel, "time_scale_count", timeScaleCount);
        trackEvent(tempNameOfLevel, "wave_run_count", waveRunCount);
    }

    /// <summary>
    /// Reads fields in save's order, gated on the stored format number. Versions 1–2 have one extra
    /// boolean and earlier versions four, which are read and discarded; versions 2, 3 and 4 add the
    /// unlock and run data, then accumMoney, then sumGameTime and firstPurse. A missing file keeps
    /// the defaults, and a failure partway keeps the fields already read.
    /// </summary>
    void load()
    {
        try
        {
            if (File.Exists(Platform.getSavePath() + "/statistics.dat"))
            {
                using FileStream fileStream = Utils.openFile(Platform.getSavePath() + "/statistics.dat");
                BinaryReader reader = new BinaryReader(fileStream);
                int fileVersion = reader.ReadInt32();
                gameVersion = reader.ReadString();
                lastPlayingLevel = reader.ReadInt32();
                purseAddLevelSended = reader.ReadBoolean();
                purseAddStarsSended = reader.ReadBoolean();
                refreshesInRow = reader.ReadInt32();
                losesInRow = reader.ReadInt32();
                ratemeLevelSended = reader.ReadBoolean();
                ratemeCount = reader.ReadInt32();
                purseAddTime = reader.ReadInt32();
                purseAddTimeSended = reader.ReadBoolean();
                shopEnterTime = reader.ReadInt32();
                shopEnterTimeSended = reader.ReadBoolean();
                shopEnterLevelSended = reader.ReadBoolean();
                if (fileVersion >= 1 && fileVersion <= 2)
                {
                    reader.ReadBoolean();
                }
                else if (fileVersion < 1)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        reader.ReadBoolean();
                    }
                }
                if (fileVersion >= 2)
                {
                    firstUnlock = reader.ReadBoolean();
                    firstUnlockTime = new DateTime(reader.ReadInt64());
                    gameEndTime = new DateTime(reader.ReadInt64());
                    lastRunDay = reader.ReadInt32();
                    for (int i = 0; i < 31; i++)
                    {
                        runsPerDay[i] = reader.ReadInt32();
                    }
                }
                if (fileVersion >= 3)
                {
                    accumMoney = reader.ReadInt32();
                }
                if (fileVersion >= 4)
                {
                    sumGameTime = reader.ReadSingle();
                    firstPurse = reader.ReadBoolean();
                }
                fileStream.Close();
            }
        }
        catch
        {
            Fwk.error("Can't load statistics from file");
        }
    }
	
    public void onPurseScreenEnter()
    {
        trackEvent("System", "purse_enter", 1);
    }
	
	/// <summary>
	/// Total frame time in seconds across launches, accumulated by process.
	/// </summary>
	private float sumGameTime = 0;
    /// <summary>
    /// Persisted, and cleared on the first purse button click ever.
    /// </summary>
    private bool firstPurse;
	
    /// <summary>
    /// Event names use the 1-based index. The first click ever reports total play time only if its
    /// index is 0 to 2; a larger index still clears firstPurse.
    /// </summary>
    public void onPurseButtonClick(int index)
    {
        trackEvent("System", "purse_add_click_" + (index + 1), 1);

        if (firstPurse)
        {
            firstPurse = false;
            if (index <= 2)
            {
                trackEvent("System", "purse_add_small", (int) sumGameTime);
            }
        }
    }
	
    /// <summary>
    /// Records a successful purchase. Dimension 3 is set to "yes" for index 3 or higher while the
    /// max level is at most 9. The price is added in cents, truncated; for example, 2.5 dollars
    /// adds 250. The level, streak, star and time reports are each sent once across launches
    /// through persisted flags.
    /// </summary>
    public void onPurseSuccess(int index)
    {
        if (index >= 3 && game.getStore().getMaxLevel() <= 9)
        {
            Plugins.getGan().setCustomDimension(3, "yes");
        }
        accumMoney += (int)(Config.getUserConfig().purchases[index].dollars * 100);
        trackEvent("System", "purse_add_ok_" + (index + 1), 1);

        if (!purseAddLevelSended)
        {
            if (game.getStore().getLevelData(LEVELS-1).stars > 0)
            {
                trackEvent("System", "purse_add_level", LEVELS);
            }
            else
            {
                int levNum = game.getStore().getMaxLevel();
                if (levNum >= 0 && levNum <= LEVELS)
                {
                    trackEvent("System", "purse_add_level", levNum);
                }
            }
            purseAddLevelSended = true;
            if (refreshesInRow > 0)
            {
                trackEvent("System", "purse_add_replay_count", refreshesInRow);
            }
            if (losesInRow > 0)
            {
                trackEvent("System", "purse_add_lose_count", losesInRow);
            }
        }
        if (!purseAddStarsSended)
        {
            int starsCount = 0;
            for (int i = 0; i < LEVELS; i++)
            {
                // Only star values from 1 to 3 are summed.
                if (game.getStore().getLevelData(i).stars > 0 && game.getStore().getLevelData(i).stars <= 3)
                {
                    starsCount += game.getStore().getLevelData(i).stars;
                }
            }
            trackEvent("System", "purse_add_stars", starsCount);
            purseAddStarsSended = true;
        }
        if (!purseAddTimeSended)
        {
            // Time to first purchase is the earlier sessions' total plus the current session;
            // values outside 1 to 299999 s are dropped.
            TimeSpan appTime = new TimeSpan(DateTime.Now.Ticks - gameStartTime.Ticks);
            purseAddTime += (int)appTime.TotalSeconds;
            if (purseAddTime > 0 && purseAddTime < 300000)
            {
                trackEvent("System", "purse_add_time", purseAddTime);
            }
            purseAddTimeSended = true;
        }

        // Buckets by the 0-based max level and reports it 1-based: 0–9 go to episode_1, 10–19 to
        // episode_2, 20–29 to episode_3, 30–38 to episode_4, and 39 or more to episode_4 unless
        // the final level has stars, in which case episode_all. For example, max level 15 sends
        // episode_2 with 16.
        int level = game.getStore().getMaxLevel();
        if (level < 10)
        {
            trackEvent("System", "purse_add_" + (index + 1) + "_episode_1", level + 1);
        }
        else if (level < 20)
        {
            trackEvent("System", "purse_add_" + (index + 1) + "_episode_2", level + 1);
        }
        else if (level < 30)
        {
            trackEvent("System", "purse_add_" + (index + 1) + "_episode_3", level + 1);
        }
        else if (level < 39)
        {
            trackEvent("System", "purse_add_" + (index + 1) + "_episode_4", level + 1);
        }
        else if (game.getStore().getLevelData(39).stars == 0)
        {
            trackEvent("System", "purse_add_" + (index + 1) + "_episode_4", level + 1);
        }
        else if (game.getStore().getLevelData(39).stars > 0)
        {
            trackEvent("System", "purse_add_" + (index + 1) + "_episode_all", level + 1);
        }
    }

    public void onPurseAutobuy()
    {
        trackEvent("System", "autobuy_count", 1);
    }

    public void onAchievementsClick()
    {
        trackEvent("System", "achivments_click", 1);
    }

    public void onScoresClick()
    {
        trackEvent("System", "leaderboard_click", 1);
    }

    /// <summary>
    /// Reads the level and star totals from the store as they are at call time.
    /// </summary>
    public void onResetProgress()
    {
        lastPlayingLevel = 0;
        
        trackEvent("System", "reset_count", 1);

        if (game.getStore().getLevelData(39).stars > 0)
        {
            trackEvent("System", "reset_level", LEVELS);
        }
        else
        {
            trackEvent("System", "reset_level", game.getStore().getMaxLevel());
        }
        int starsCount = 0;
        for (int i = 0; i < LEVELS; i++)
        {
            if (game.getStore().getLevelData(i).stars > 0 && game.getStore().getLevelData(i).stars <= 3)
            {
                starsCount += game.getStore().getLevelData(i).stars;
            }
        }
        trackEvent("System", "reset_stars", starsCount);
    }

    /// <summary>
    /// A positive value means yes, negative means no, and zero means later. Yes reports how many
    /// times the prompt was shown (counted by onRatemeShow) and, once across launches, the max
    /// level.
    /// </summary>
    public void onRatemeSelect(int value)
    {
        if (value > 0)
        {
            trackEvent("System", "rateme_yes", 0);
            trackEvent("System", "rateme_count", ratemeCount);
            if (!ratemeLevelSended)
            {
                if (game.getStore().getLevelData(39).stars > 0)
                {
                    trackEvent("System", "rateme_level", LEVELS);
                }
                else
                {
                    trackEvent("System", "rateme_level", game.getStore().getMaxLevel());
                }
                ratemeLevelSended = true;
            }
        }
        else if (value < 0)
        {
            trackEvent("System", "rateme_no", 0);
        }
        else
        {
            trackEvent("System", "rateme_later", 1);
        }
    }

    public void onRatemeShow()
    {
        ratemeCount++;
    }

    public void onLevelWaitWin()
    {
    }

    public void onLevelWaitLose()
    {
    }

    /// <summary>
    /// Reports the time and level of the first shop entry from the menu, each once across launches;
    /// the time includes earlier sessions' totals, as in onPurseSuccess.
    /// </summary>
    public void onShopEnterByMenu()
    {
        if (!shopEnterTimeSended)
        {
            TimeSpan appTime = new TimeSpan(DateTime.Now.Ticks - gameStartTime.Ticks);
            shopEnterTime += (int)appTime.TotalSeconds;
            if (shopEnterTime > 0 && shopEnterTime < 300000)
            {
                trackEvent("System", "shop_enter1_time", shopEnterTime);
            }
            shopEnterTimeSended = true;
        }
        
        if (!shopEnterLevelSended)
        {
            if (game.getStore().getLevelData(LEVELS-1).stars > 0)
            {
                trackEvent("System", "shop_enter1_level", LEVELS);
            }
            else
            {
                int levNum = game.getStore().getMaxLevel();
                if (levNum >= 0 && levNum <= LEVELS)
                {
                    trackEvent("System", "shop_enter1_level", levNum);
                }
            }
            shopEnterLevelSended = true;
        }
    }

    public void onTellFriendsClick()
    {
        trackEvent("System", "tell_count", 1);
    }

    public void onTellFriendsSuccess()
    {
        trackEvent("System", "tell_ok", 1);
    }

    public void onTellOdnoclassnikiFriendsSuccess()
    {
        trackEvent("System", "tell_odnoclassniki_done", 1);
    }

    /// <summary>
    /// Bundle version and platform joined by an underscore. It is the category of every event and
    /// the value persisted to detect installs and updates.
    /// </summary>
    public static string getGameVersion()
    {
        return Plugins.getService().getBundleVersion() + "_" + Platform.getCurrent();
    }

    /// <summary>
    /// Groups levels in tens, 1-based: 0 gives "level_1.1", 15 gives "level_2.6", and 39 gives
    /// "level_4.10".
    /// </summary>
    string getLevelName(int levelNumber)
    {
        return "level_" + (levelNumber / 10 + 1) + "." + (levelNumber % 10 + 1);
    }

    /// <summary>
    /// An all-stars share sends post5. Otherwise a share at level 9, 19, 29 or 39, the last of each
    /// ten, sends post1 to post4, and other levels send nothing.
    /// </summary>
    public void onFacebookShare(bool byAllStars)
    {
        if (byAllStars)
        {
            trackEvent("System", "facebook_post5", 1);
        }
        else if (game.getStore().getCurLevel() == 9)
        {
            trackEvent("System", "facebook_post1", 1);
        }
        else if (game.getStore().getCurLevel() == 19)
        {
            trackEvent("System", "facebook_post2", 1);
        }
        else if (game.getStore().getCurLevel() == 29)
        {
            trackEvent("System", "facebook_post3", 1);
        }
        else if (game.getStore().getCurLevel() == 39)
        {
            trackEvent("System", "facebook_post4", 1);
        }
    }

    public void onFacebookLogin(E_RESULT result)
    {
        if (result == E_RESULT.SUCCESS)
        {
            trackEvent("System", "facebook_oAuth_login", 1);
        }
        else if (result == E_RESULT.FAIL)
        {
            trackEvent("System", "facebook_oAuth_error", 1);
        }
        else if (result == E_RESULT.CANCEL)
        {
            trackEvent("System", "facebook_oAuth_cancel", 1);
        }
    }

    /// <summary>
    /// Routes every event with getGameVersion() as the category. It is static so that
    /// CTowerStatistics can call it.
    /// </summary>
    private static void trackEvent(string action, string property, int value)
    {
        Plugins.getGan().trackEvent(getGameVersion(), action, property , value);
    }

}
