/*
 * Listens to game and level events, awards specs for play feats and records attempt, session and
 * replay counts for the current level in the game store. onLevelBegin must come first, because it
 * binds the level the other handlers read. A kill is checked for several rewards: a boss reward
 * scaled by path length to the cup, five quick kills in a row, ten kills by queue shells fed by
 * three or more passive towers, and three kills close in place and time. A one-time star reward is
 * also checked when the final waves are cleared. Each reward passes through a random cut whose
 * odds fall as the stored attempt count rises, and most other events are ignored.
 */
using System.Collections.Generic;
using UnityEngine;

public class CSpector : IGameCollector, ILevelCollector {
    /// <summary>
    /// A kill cluster: the time and position of the kill that opened it, and the number of kills
    /// counted near it.
    /// </summary>
    private class CInHex3 {
        public float time;
        public int kills;
        public Vector2 posite;

        public CInHex3(CLevel level, CCreep creep) {
            time = level.getTime();
            kills = 1;
            posite = creep.getPosite2();
        }
    }

    private LinkedList<CInHex3> inHex3;
    /// <summary>
    /// kill5For03 counts kills that each follow the previous one within 0.3 s, and kill5For03time
    /// is the time of the last kill. queueKills counts qualifying queue-shell kills. onLevelBegin
    /// resets none of these three.
    /// </summary>
    private int kill5For03; 
    private float kill5For03time;
    private int queueKills;

    private CLevel lastLevel;
    /// <summary>
    /// These flags make the session and replay counters rise at most once per level.
    /// </summary>
    private bool fixSession;
    private bool fixReplay;
//---------------------------------------------------------------
    public CSpector() {}
//---------------------------------------------------------------
    public void onLevelBegin(CLevel _level) {
        lastLevel = _level;
        inHex3 = new LinkedList<CInHex3>();
        fixReplay = false;
        fixSession = false;
    }
//---------------------------------------------------------------
    public void onLevelEnd() {}
//---------------------------------------------------------------
    public void onUnlockSuccess() {}
//---------------------------------------------------------------
    public void onUnlockCancel() { }
//---------------------------------------------------------------
    public void onUnlockBuy() {}
//---------------------------------------------------------------
    public void onCreepKill(CCreep creep, CShell shell) { 
        // The star reward is computed first so that the next reward paid can carry it as its uncut
        // part. It is then zeroed so it is paid only once.
        int tripleSpecs = getGiveTripleSpecs(creep);

        if(tripleSpecs > 0) {
            Fwk.debugle("Specs give: " + tripleSpecs.ToString() + " 'for stars'");
        }

        if(creep.isBoss()) {
            LinkedList<SHex> path = new LinkedList<SHex>();
            if(lastLevel.getGraph().calcPath(creep.getHex(), lastLevel.getCupHex(), path, E_SEARCH.DEFAULT)) {
                // Example: a 12-hex path gives 12/5 + 1 = 3 specs. Boss kills skip all the streak
                // checks.
                int count = path.Count / 5 + 1;
                giveSpecs(creep, count, tripleSpecs);
                tripleSpecs = 0;
                Fwk.debugle("Specs give: " + count.ToString() + " 'for boss'");
            }
        } else {
            if(kill5For03time < 0) {
                kill5For03time = lastLevel.getTime();
                kill5For03 = 1;
            } else {
                // The gap is measured from the previous kill, not from the first one in the
                // streak, so five kills 0.2 s apart qualify even though they span 0.8 s. After a
                // reward the counter drops to 0, so five more quick kills are needed.
                if(lastLevel.getTime() - kill5For03time < 0.3f) {
                    kill5For03++;
                    if(kill5For03 >= 5) {
                        kill5For03 = 0;
                        giveSpecs(creep, 1, tripleSpecs);
                        tripleSpecs = 0;
                        Fwk.debugle("Specs give: 1 'for kill 5 in 0.3 sec'");
                    }
                } else {
                    // A slower kill starts a new streak of one.
                    kill5For03 = 1;
                }
                kill5For03time = lastLevel.getTime();
            }

            // Counts only kills by a CQueueShell fed by at least 3 passive towers. The 10th kill
            // pays 1 spec and restarts the count.
            if(queueKills < 10 && shell != null && shell.GetType() == typeof(CQueueShell) && (((CQueueShell)shell).getPassivesCount() >= 3)) {
                queueKills++;
                if(queueKills >= 10) {
                    giveSpecs(creep, 1, tripleSpecs);
                    Fwk.debugle("Specs give: 1 'for kill 10 in queue'");
                    queueKills = 0;
                    tripleSpecs = 0;
                }
            }

            // Kills within 1.5 hex lengths of a cluster's first kill count toward it.
            float R = lastLevel.getGrid().getHexLength() * 1.5f;
            var iter = inHex3.First;
            bool found = false;
            while(iter != null) {
                // Clusters older than 0.3 s are pruned during the same walk.
                if(lastLevel.getTime() - iter.Value.time > 0.3f) {
                    var n = iter.Next;
                    inHex3.Remove(iter);
                    iter = n;
                } else {
                    // One kill is added to every live cluster within R. Each cluster that reaches
                    // 3 kills is removed and pays 1 spec, so several can pay on the same kill.
                    if((iter.Value.posite - creep.getPosite2()).magnitude <= R) {
                        iter.Value.kills++;
                        found = true;
                    }

                    if(iter.Value.kills >= 3) {
                        var n = iter.Next;
                        inHex3.Remove(iter);
                        iter = n;
                        giveSpecs(creep, 1, tripleSpecs);
                        Fwk.debugle("Specs give: 1 'for kill 3 in 1 hex'");
                        tripleSpecs = 0;
                    } else {
                        iter = iter.Next;
                    }
                }
            }

            // A new cluster is opened only when the kill fell into none of the existing ones.
            if(!found) {
                inHex3.AddLast(new CInHex3(lastLevel, creep));
            }
            
        }

        // The first kill or creep win of a level counts one session.
        if(!fixSession) {
            fixSession = true;
            lastLevel.getGame().getStore().incCurLevelSessions();
        }

        // A star reward not carried by another reward is paid alone, with a count of 0, so only
        // the uncut part is given.
        if(tripleSpecs > 0) {
            giveSpecs(creep, 0, tripleSpecs);
        }
    }
//---------------------------------------------------------------
    public void onTowerBuy(CTower tower) {}
//---------------------------------------------------------------
    public void onTowerUpgrade(CTower tower) {}
//---------------------------------------------------------------
    public void onTowerSell(CTower tower) {}
//---------------------------------------------------------------
    public void onAppBackground() {}
//---------------------------------------------------------------
    public void onAppForeground() {
        // The null check covers the time before any level has begun. The pause panel is added only
        // when the level is not already paused.
        if(lastLevel != null) {
            if(!lastLevel.isPaused()) {
                lastLevel.getScene().addPanel(typeof(CPausePanel));
            }
        }
    }
//---------------------------------------------------------------
    public void onLevelWin() {
        // A win always adds an attempt, which lowers the odds in cutCount for later rewards.
        lastLevel.getGame().getStore().getCurLevelData().specsAttemp++;
    }
//---------------------------------------------------------------
    public void onLevelLose() {
        // A loss adds an attempt only while isHaveHalfWaves is false.
        if(!lastLevel.isHaveHalfWaves()) {
            lastLevel.getGame().getStore().getCurLevelData().specsAttemp++;
        }
    }
//---------------------------------------------------------------
    public void onLifeLose() {
        // The first life lost after isHaveHalfLifes turns false counts one replay per level.
        if(!fixReplay && !lastLevel.isHaveHalfLifes()) {
            fixReplay = true;
            lastLevel.getGame().getStore().incCurLevelReplays();
        }
    }
//---------------------------------------------------------------
    public void onLifeLoseAll() {}
//---------------------------------------------------------------
    public void onCreepWin(CCreep creep) {
        if(!fixSession) {
            fixSession = true;
            lastLevel.getGame().getStore().incCurLevelSessions();
        }

        // A creep reaching its goal can still complete the star check; bosses are excluded.
        if(!creep.isBoss()) {
            int tripleSpecs = getGiveTripleSpecs(creep);

            if(tripleSpecs > 0) {
                giveSpecs(creep, 0, tripleSpecs);
                Fwk.debugle("Specs give: " + tripleSpecs.ToString() + " 'for stars'");
            }
        }
    }
//---------------------------------------------------------------
    public void onLevelPausePanelOn() { }
//---------------------------------------------------------------
    public void onLevelPausePanelOff() { }
//---------------------------------------------------------------
    public void onLevelPauseOn() {}
//---------------------------------------------------------------
    public void onLevelPauseOff() { }
//---------------------------------------------------------------
    public void onLevelScale(int scale) { }
//---------------------------------------------------------------
    public void onLevelRefresh() {
        // A restart adds an attempt if isHaveHalfWaves is false or the level has already given
        // local specs.
        if(!lastLevel.isHaveHalfWaves() || lastLevel.getLocalSpecs() > 0) {
            lastLevel.getGame().getStore().getCurLevelData().specsAttemp++;
        }
    }
//---------------------------------------------------------------
    public void onWaveShift(float timeLeft) { }
//---------------------------------------------------------------
    public void onWaveBegin(CWaveData wave) { }
//---------------------------------------------------------------
    public void onFirstCreepRestart(CCreep creep) { }
//---------------------------------------------------------------
    public void onFirstCreepAttack(CCreep creep) { }
//---------------------------------------------------------------
    public void onBonusUse(CBonus bonus) { }
//---------------------------------------------------------------
    public void onLevelWaitWin() { }
//---------------------------------------------------------------
    public void onLevelWaitLose() { }
//---------------------------------------------------------------
    public void onTutorialStart(CTutorial tutorial) { }
//---------------------------------------------------------------
    public void onTutorialComplete(CTutorial tutorial, bool complete) { }
//---------------------------------------------------------------
    public void onTutorialRealStart(CTutorial tutorial) {}
//---------------------------------------------------------------
    public void onMainMenu() {}
//---------------------------------------------------------------
    public void onPurseScreenEnter() {}
//---------------------------------------------------------------
    public void onPurseButtonClick(int index) {}
//---------------------------------------------------------------
    public void onPurseSuccess(int index) {}
//---------------------------------------------------------------
    public void onPurseAutobuy() {}
//---------------------------------------------------------------
    public void onPurseItem(string dataName, E_ITEM_TYPE itemType) {}
//---------------------------------------------------------------
    public void onAchievementsClick() {}
//---------------------------------------------------------------
    public void onScoresClick() {}
//---------------------------------------------------------------
    public void onResetProgress() {}
//---------------------------------------------------------------
    public void onRatemeSelect(int value) {}
//---------------------------------------------------------------
    public void onRatemeShow() {}
//---------------------------------------------------------------
    public void onFacebookLogin(E_RESULT result) {}
//---------------------------------------------------------------
    public void onFacebookShare(bool byAllStars) {}
//---------------------------------------------------------------
    public void onShopEnterByMenu() {}
//---------------------------------------------------------------
    public void onTellFriendsClick() {}
//---------------------------------------------------------------
    public void onTellFriendsSuccess() {}
//---------------------------------------------------------------
    public void onLoadingStart() {}
//---------------------------------------------------------------
    public void onComicsStart() {}
//---------------------------------------------------------------
    public void onBannerShow() {}
//---------------------------------------------------------------
    public void onBannerClick() {}
//---------------------------------------------------------------
    private int cutCount(int count) {
        int result = 0;
        // Each unit is kept with probability q. Example: specsAttemp 0 gives q = 1.5, so every
        // roll keeps; 1 gives 0.75; 2 gives 0.5, about half kept on average.
        var q = 1.5f / (lastLevel.getGame().getStore().getCurLevelData().specsAttemp + 1);

        for(int i = 0; i < count; i++) {
            if(Rand.getFloat(0, 1) <= q) {
                result++;
            }
        }

        return result;
    }
//---------------------------------------------------------------
    private void giveSpecs(int count) {
        giveSpecs(count, 0);
    }
//---------------------------------------------------------------
    private void giveSpecs(int count, int uncutCount) {
        // The full count is recorded before the random cut.
        lastLevel.addPotencialSpecs(count);
        // After a progress reset, levels below 3 drop the uncut star part.
        if(lastLevel.getGame().getSpecial().progressReseted && lastLevel.getGame().getStore().getCurLevel() < 3) {
            uncutCount = 0;
        }

        count = cutCount(count) + uncutCount;
        if(count > 0) {
            // An effect is shown only when something is left after the cut.
            var effect = new CSpectacleEffect(lastLevel, string.Empty);
            effect.setSpecs(count);
            effect.activate();
        }
    }
//---------------------------------------------------------------
    private void giveSpecs(IParty target, int count) {
        giveSpecs(target, count, 0);
    }
//---------------------------------------------------------------
    private void giveSpecs(IParty target, int count, int uncutCount) {
        lastLevel.addPotencialSpecs(count);
        if(lastLevel.getGame().getSpecial().progressReseted && lastLevel.getGame().getStore().getCurLevel() < 3) {
            uncutCount = 0;
        }

        count = cutCount(count) + uncutCount;
        if(count > 0) {
            var effect = new CSpectacleEffect(lastLevel, string.Empty);
            effect.setSpecs(target, count);
            effect.activate();
        }
    }
//---------------------------------------------------------------
    private int getGiveTripleSpecs(CCreep creep) {
        int result = 0;
        // The star reward is possible only once the waves manager reports that all waves have
        // ended.
        if((lastLevel.getWavesMgr() != null) && (lastLevel.getWavesMgr().isEnded())) {
            int specs = 0;
            // The tier is 3 for full lives, 2 if isHaveHalfLifes is true, 1 for any remaining life
            // and 0 otherwise.
            if(lastLevel.getLifes() == lastLevel.getMaxLifes()) {
                specs = 3;
            } else if(lastLevel.isHaveHalfLifes()) {
                specs = 2;
            } else if(lastLevel.getLifes() > 0) {
                specs = 1;
            } else {
                specs = 0;
            }

            // It is paid only when no star reward is stored yet, the tier is higher, the creep's
            // wave has ended and no living creep of that wave remains.
            if(specs > lastLevel.getGame().getStore().getCurLevelData().tripleSpecs &&  
                lastLevel.getGame().getStore().getCurLevelData().tripleSpecs <= 0 &&  
                lastLevel.getWavesMgr().isEnded(creep.getWave())) {
                bool waveCleared = true;
                for(var cl = lastLevel.getPartys(E_PARTY.CREEP).First; cl != null; cl = cl.Next) {
                    if(!((CCreep)cl.Value).isDied() && ((CCreep)cl.Value).getWave() == creep.getWave()) {
                        waveCleared = false;
                        break;
                    }
                }

                if(waveCleared) {
                    // The difference is paid and the tier is stored so it cannot pay again.
                    // Example: stored 0 with full lives pays 3.
                    result = specs - lastLevel.getGame().getStore().getCurLevelData().tripleSpecs;
                    lastLevel.getGame().getStore().getCurLevelData().tripleSpecs = specs;
                }
            }
        }

        return result;
    }
}
