/// <summary>
/// Tracks all-time player counts (kills, tower buys, upgrades, sells and uses of each bonus type)
/// from game and level events. It turns them into achievement percentages and leaderboard scores
/// and passes those to a CSocialSender, which holds the reported values. Every progress update goes
/// through changeAchiv, which only raises a stored percent, caps it at 100, and shows a panel in
/// the current level when a percent reaches 100. onLevelBegin and onLevelEnd set and clear
/// lastLevel, and onLevelWin reads it without a null check. Counters and the sender's state persist
/// in achivs.dat through save and load, in one fixed field order.
/// </summary>
public class CAchiver : IGameCollector, ILevelCollector{
    /// <summary>
    /// Written first to achivs.dat by save; load reads it back as the first int.
    /// </summary>
    private const int FORMAT_VERSION = 1;
    // All time game progress
    private int killsCount;
    private int sellsCount;
    private int upgradesCount;
    private int buysCount;
    private int radiusUses;
    private int freezeUses;
    private int fakeUses;
    private int richUses;
    private int defenseUses;
    private int damageUses;
    /// <summary>
    /// Achievement ids indexed by E_ACHIV position, filled in the constructor.
    /// </summary>
    private string[] achivs;
    /// <summary>
    /// Leaderboard ids indexed by E_SCORE position.
    /// </summary>
    private string[] scores;
    // Prepare to social network files
    private CSocialSender socSender;
    // save params
    private bool canSave;
    /// <summary>
    /// The running level, or null between onLevelEnd and the next onLevelBegin; changeAchiv shows
    /// no panel while it is null.
    /// </summary>
    private CLevel lastLevel;
    public CAchiver(CConnector connector){
        // Created before load runs, because load hands its reader to this sender.
        this.socSender = new CSocialSender(connector);
        //---- Prepare achievs

        this.achivs = new string[(int)E_ACHIV.COUNT];
        // Slots are assigned by number and must match the order of E_ACHIV: slot 7 is KILL100,
        // slot 0 is KILL10000 and slot 13 is RADIUS50.
        this.achivs[7] = "Goal_Defense_Achieve_CruelSport";
        this.achivs[6] = "Goal_Defense_Achieve_GameNoRules";
        this.achivs[0] = "Goal_Defense_Achieve_SportLegend";
        this.achivs[8] = "Goal_Defense_Achieve_Champion";
        this.achivs[14] = "Goal_Defense_Achieve_Captain";
        this.achivs[15] = "Goal_Defense_Achieve_Bear";
        this.achivs[16] = "Goal_Defense_Achieve_Union";
        this.achivs[17] = "Goal_Defense_Achieve_KongFu";
        this.achivs[9] = "Goal_Defense_Achieve_Insistent";
        this.achivs[10] = "Goal_Defense_Achieve_FieldChange";
        this.achivs[11] = "Goal_Defense_Achieve_League";
        this.achivs[12] = "Goal_Defense_Achieve_BigTeam";
        this.achivs[13] = "Goal_Defense_Achieve_AirAttack";
        this.achivs[1] = "Goal_Defense_Achieve_Winter";
        this.achivs[2] = "Goal_Defense_Achieve_FakeBase";
        this.achivs[3] = "Goal_Defense_Achieve_DoubleMoney";
        this.achivs[4] = "Goal_Defense_Achieve_Protector";
        this.achivs[5] = "Goal_Defense_Achieve_HardFist";

        // Slots 0-3 match E_SCORE.EP1-EP4, and slot 4 matches ALL.
        this.scores = new string[(int)E_SCORE.COUNT];
        this.scores[0] = "Goal_Defense_Box1";
        this.scores[1] = "Goal_Defense_Box2";
        this.scores[2] = "Goal_Defense_Box3";
        this.scores[3] = "Goal_Defense_Box4";
        this.scores[4] = "Goal_Defense_Total";
        //----
        this.load();
    }
    //---- prepare social network files
    public CSocialSender getSender(){
        return this.socSender;
    }
    //----- get From level
    public void onLevelBegin(CLevel _level){
        this.lastLevel = _level;
        // Replay progress is the level's replays times 10, so 3 replays give 30 percent and 10
        // give 100; a level with fewer replays than an earlier one leaves the value unchanged
        // because changeAchiv never lowers it.
        this.changeAchiv(E_ACHIV.REPLAY10, this.lastLevel.getGame().getStore().getCurLevelData().replays*10f);
    }
    public void onLevelEnd(){
        this.lastLevel = null;
    }
    //----- get from game
    public void reset(){
        // Zeroes the in-memory counters and the sender's state; nothing here writes achivs.dat.
        this.killsCount = 0;
        this.sellsCount = 0;
        this.upgradesCount = 0;
        this.buysCount = 0;
        this.radiusUses = 0;
        this.freezeUses = 0;
        this.fakeUses = 0;
        this.richUses = 0;
        this.defenseUses = 0;
        this.damageUses = 0;
        this.socSender.reset();
    }
    public void onCreepKill(CCreep creep, CShell shell){
        //---- All time game progress
        if(this.killsCount < int.MaxValue){
            this.killsCount++;
            this.changeAchiv(E_ACHIV.KILL100, this.killsCount);
            this.changeAchiv(E_ACHIV.KILL1000, this.killsCount/10f);
            this.changeAchiv(E_ACHIV.KILL10000, this.killsCount/100f);
        }
    }
    public void onTowerBuy(CTower tower){
        if(this.buysCount < int.MaxValue){
            this.buysCount++;
            this.changeAchiv(E_ACHIV.BUY100, this.buysCount);
        }
    }
    public void onTowerUpgrade(CTower tower){
        if(this.upgradesCount < int.MaxValue){
            this.upgradesCount++;
            this.changeAchiv(E_ACHIV.UPGRADE100, this.upgradesCount);
        }
    }
    public void onTowerSell(CTower tower){
        if(this.sellsCount < int.MaxValue){
            this.sellsCount++;
            this.changeAchiv(E_ACHIV.SELL100, this.sellsCount);
        }
    }
    //---- Nothink
    public void onAppBackground(){}
    public void onAppForeground(){}
    public void onTutorialStart(CTutorial tutorial){}
    public void onTutorialRealStart(CTutorial tutorial){}
    public void onTutorialComplete(CTutorial tutorial, bool complete){}
    public void onUnlockSuccess(){}
    public void onUnlockCancel(){}
    public void onUnlockBuy(){}
    public void onLevelWin(){
        // Episodes 0-2 map to their own achievement and score, and any other episode index falls
        // into the EP4 branch.
        int episode = this.lastLevel.getGame().getStore().getCurEpisode();
        E_ACHIV achiv;
        E_SCORE score;
        if(episode == 0){
            achiv = E_ACHIV.EP1STARS;
            score = E_SCORE.EP1;
        } else if(episode == 1){
            achiv = E_ACHIV.EP2STARS;
            score = E_SCORE.EP2;
        } else if(episode == 2){
            achiv = E_ACHIV.EP3STARS;
            score = E_SCORE.EP3;
        } else{
            achiv = E_ACHIV.EP4STARS;
            score = E_SCORE.EP4;
        }
        // Stars of unlocked levels in this episode are summed and scaled against 30, so 15 stars
        // give 50 percent.
        int stars = 0;
        for(int i = 0; i < CStore.LEVELS_PER_EPISODE; i++){
            if(!this.lastLevel.getGame().getStore().getLevelData(episode*CStore.LEVELS_PER_EPISODE + i).locked)
                stars += this.lastLevel.getGame().getStore().getLevelData(episode*CStore.LEVELS_PER_EPISODE + i).stars;
        }
        this.changeAchiv(achiv, stars*100.0f/30);
        stars = 0;
        // The same sum over level indices 0-39 is scaled against 120, so 60 stars give 50 percent
        // for ALLSTARS.
        for(int i = 0; i < 40; i++){
            if(!this.lastLevel.getGame().getStore().getLevelData(i).locked)
                stars += this.lastLevel.getGame().getStore().getLevelData(i).stars;
        }
        this.changeAchiv(E_ACHIV.ALLSTARS, stars*100.0f/120);

        // Total score over the same 40 unlocked levels is truncated to int; changeScore submits it
        // only if it beats the stored value.
        float scoreSum = 0;
        for(int i = 0; i < 40; i++){
            if(!this.lastLevel.getGame().getStore().getLevelData(i).locked)
                scoreSum += this.lastLevel.getGame().getStore().getLevelData(i).score;
        }
        this.changeScore(CAchiver.E_SCORE.ALL, (int)scoreSum);
        scoreSum = 0;
        for(int i = 0; i < CStore.LEVELS_PER_EPISODE; i++){
            if(!this.lastLevel.getGame().getStore().getLevelData(episode*CStore.LEVELS_PER_EPISODE + i).locked)
                scoreSum += this.lastLevel.getGame().getStore().getLevelData(episode*CStore.LEVELS_PER_EPISODE + i).score;
        }
        this.changeScore(score, (int)scoreSum);
    }
    public void onLevelLose(){}
    public void onLifeLose(){}
    public void onLifeLoseAll(){}
    public void onCreepWin(CCreep creep){}
    public void onLevelPauseOn(){}
    public void onLevelPauseOff(){}
    public void onLevelScale(int scale){}
    public void onLevelRefresh(){}
    public void onWaveShift(float timeLeft){}
    public void onWaveBegin(CWaveData wave){}
    public void onFirstCreepRestart(CCreep creep){}
    public void onFirstCreepAttack(CCreep creep){}
    public void onMainMenu(){
        // The main menu is one of two places that call trySend; onComicsStart is the other.
        this.socSender.trySend();
    }
    public void onBonusUse(CBonus bonus){
        //---- All time game progress
        if(bonus.GetType() == typeof(CRadiusBonus)){//радиус
            if(this.radiusUses < int.MaxValue){
                this.radiusUses++;
                this.changeAchiv(E_ACHIV.RADIUS50, this.radiusUses*2f);
            }
        } else if(bonus.GetType() == typeof(CFreezeBonus)){//застывание
            if(this.freezeUses < int.MaxValue){
                this.freezeUses++;
                this.changeAchiv(E_ACHIV.FREEZE50, this.freezeUses*2f);
            }
        } else if(bonus.GetType() == typeof(CFakeBonus)){//поддельное здоровье
            if(this.fakeUses < int.MaxValue){
                this.fakeUses++;
                this.changeAchiv(E_ACHIV.FAKE50, this.fakeUses*2f);
            }
        } else if(bonus.GetType() == typeof(CRichBonus)){//богатство
            if(this.richUses < int.MaxValue){
                this.richUses++;
                this.changeAchiv(E_ACHIV.RICH50, this.richUses*2f);
            }
        } else if(bonus.GetType() == typeof(CDefenseBonus)){//защита
            if(this.defenseUses < int.MaxValue){
                this.defenseUses++;
                this.changeAchiv(E_ACHIV.DEFENSE50, this.defenseUses*2f);
            }
        } else if(bonus.GetType() == typeof(CDamageBonus)){//сила
            if(this.damageUses < int.MaxValue){
                this.damageUses++;
                this.changeAchiv(E_ACHIV.DAMAGE50, this.damageUses*2f);
            }
        }
    }
    public void onPurseItem(string dataName, E_ITEM_TYPE itemType){}
    public void onPurseScreenEnter(){}
    public void onPurseButtonClick(int index){}
    public void onPurseSuccess(int index){}
    public void onPurseAutobuy(){}
    public void onAchievementsClick(){}
    public void onScoresClick(){}
    public void onResetProgress(){}
    public void onRatemeSelect(int value){}
    public void onRatemeShow(){}
    public void onLevelWaitWin(){}
    public void onLevelWaitLose(){}
    public void onFacebookLogin(E_RESULT result){}
    public void onFacebookShare(bool byAllStars){}
    public void onShopEnterByMenu(){}
    public void onTellFriendsClick(){}
    public void onTellFriendsSuccess(){}
    public void onLoadingStart(){}
    public void onComicsStart(){
        this.socSender.trySend();
    }
    public void onBannerShow(){}
    public void onBannerClick(){}
    //---- 
    public void onLevelPausePanelOn(){}
    public void onLevelPausePanelOff(){}
    public void giveAchiv(int index, float percent){
        // The int is cast to E_ACHIV without a check, so it must lie in 0-17; any other value
        // throws on the achivs lookup.
        this.changeAchiv((CAchiver.E_ACHIV)index, percent);
    }
    //--- file operations
    public void save(){
        // FileMode.Create replaces any earlier file. Any exception while opening or writing is
        // caught and only passed to Fwk.error, so the caller gets no exception.
        try{
            using System.IO.FileStream outFile = System.IO.File.Open(Platform.getSavePath() + "/" + "achivs.dat", System.IO.FileMode.Create);
            System.IO.BinaryWriter writer = new System.IO.BinaryWriter(outFile);
            writer.Write(FORMAT_VERSION);
            writer.Write(this.killsCount);
            writer.Write(this.sellsCount);
            writer.Write(this.upgradesCount);
            writer.Write(this.buysCount);
            writer.Write(this.radiusUses);
            writer.Write(this.freezeUses);
            writer.Write(this.fakeUses);
            writer.Write(this.richUses);
            writer.Write(this.defenseUses);
            writer.Write(this.damageUses);
            // The sender's data follows the ten counters, and load reads it back at the same
            // position.
            this.socSender.write(writer);
            outFile.Close();
        } catch{
            Fwk.error("save file achivs.dat");
        }
    }
    private void changeAchiv(E_ACHIV achiv, float percent){
        // Current progress comes from the sender, not from a field here. At 100 or more nothing
        // changes; otherwise the new value is capped at 100 and sent only if it is higher, e.g.
        // stored 40 with new 130 sends 100.
        double curPercent = this.socSender.getAchiv(this.achivs[(int)achiv]);
        if(curPercent < 100){
            if(percent > 100)
                percent = 100;
            if(curPercent < percent){
                this.socSender.changeAchiv(this.achivs[(int)achiv], percent);
                // The panel appears only while a level is active, so reaching 100 outside a level
                // updates the sender alone. Its name is built from the one-based position, so
                // KILL10000 at position 0 gets "achiv1".
                if(percent >= 100 && this.lastLevel != null){
                    CAchivPanel panel = (CAchivPanel)this.lastLevel.getScene().addPanel(typeof(CAchivPanel), true);
                    panel.prepare((int)achiv, "achiv" + ((int)achiv + 1));
                }
            }
        }
    }
    private void changeScore(E_SCORE score, int value){
        long curScore = this.socSender.getScore(this.scores[(int)score]);
        // Scores only go up; an equal or lower value is ignored.
        if(curScore < value){
            this.socSender.changeScore(this.scores[(int)score], value);
        }
    }
    private void load(){
        // With no file, the counters keep their default of zero.
        if(System.IO.File.Exists(Platform.getSavePath() + "/" + "achivs.dat")){
            try{
                using System.IO.FileStream inFile = Utils.openFile(Platform.getSavePath() + "/" + "achivs.dat");
                System.IO.BinaryReader reader = new System.IO.BinaryReader(inFile);
                // Fields are read in exactly the order save writes them, version first. A short
                // file throws partway, leaving earlier fields set and later ones unchanged, and
                // the error is only logged.
                int version = reader.ReadInt32();
                this.killsCount = reader.ReadInt32();
                this.sellsCount = reader.ReadInt32();
                this.upgradesCount = reader.ReadInt32();
                this.buysCount = reader.ReadInt32();
                this.radiusUses = reader.ReadInt32();
                this.freezeUses = reader.ReadInt32();
                this.fakeUses = reader.ReadInt32();
                this.richUses = reader.ReadInt32();
                this.defenseUses = reader.ReadInt32();
                this.damageUses = reader.ReadInt32();
                this.socSender.read(reader);
                inFile.Close();
            } catch{
                Fwk.error("load file achivs.dat");
            }
        }
    }
    //---- private class
    private enum E_ACHIV{
        /// <summary>
        /// Positions here index achivs and are passed to CAchivPanel, so reordering them means
        /// reordering the constructor assignments too.
        /// </summary>
        KILL10000,
        FREEZE50,
        FAKE50,
        RICH50, 
        DEFENSE50,
        DAMAGE50,
        KILL1000,
        KILL100,
        ALLSTARS,
        REPLAY10,
        SELL100, 
        UPGRADE100, 
        BUY100, 
        RADIUS50,
        EP1STARS, 
        EP2STARS, 
        EP3STARS, 
        EP4STARS,
        COUNT
    }
    enum E_SCORE{
        /// <summary>
        /// Positions index scores; onLevelWin picks EP1-EP4 from the episode number.
        /// </summary>
        EP1,
        EP2,
        EP3,
        EP4,
        ALL,
        COUNT
    }
}
