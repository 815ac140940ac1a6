/*
 * Turns level happenings into a queue of timed crowd reactions and passes them to the subclass
 * through reactionNow and reactionOff. Registered with the game's collector, it receives kill,
 * tower, life, wave and creep-path callbacks and appends CEvent entries, some only once through
 * first-time flags. process walks the whole queue every frame: an event waits out its startTime,
 * asks reactionNow, retries while refused, then runs for lengthTime and calls reactionOff before
 * removal. Endless events stay until reactionOff(CEvent) drops them. When the level waits for a
 * win or loss, the queue is cleared, one last reaction is queued and every later event is refused.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class CAuditoryEvents : CParty, ILevelCollector {
    protected enum E_REACTION { BAD, VERY_BAD, GOOD, VERY_GOOD, WAVE, VUVUZEL };

    /// <summary>
    /// startTime is a delay before the request, lengthTime is the run time, and a negative length
    /// marks the event endless. waitQueue is true while the subclass refuses it. The one-argument
    /// form is a 0.75 s reaction.
    /// </summary>
    class CEvent {
        public E_REACTION reaction;
        public float startTime;
        public float lengthTime;
        public bool waitQueue;
        public bool endless;

        public CEvent(E_REACTION _reaction, float start, float len) {
            reaction = _reaction;
            startTime = start;
            lengthTime = len;
            endless = lengthTime < 0;
        }

        public CEvent(E_REACTION _reaction, float len) {
            reaction = _reaction;
            startTime = 0;
            lengthTime = len;
            endless = lengthTime < 0;
        }

        public CEvent(E_REACTION _reaction) {
            reaction = _reaction;
            startTime = 0;
            lengthTime = 0.75f;
            endless = false;
        }
    };

    LinkedList<CEvent> m_events;
    /// <summary>
    /// Once-per-level flags, except m_attack15Wave, which onWaveBegin clears for each wave.
    /// </summary>
    bool m_killFirst, m_upgradeFirst, m_buildFirst, m_loseLifeFirst, m_fiveSecWavePause, m_attack15Wave;
    bool m_finish;
    /// <summary>
    /// Kept so that onWaveShift can cancel the scheduled vuvuzela.
    /// </summary>
    CEvent m_fiveSecWavePauseEvent;
    /// <summary>
    /// A creep whose path no tower covers, paired with its endless BAD event; both are cleared
    /// together when the creep dies, wins or comes under tower cover.
    /// </summary>
    CCreep m_freeMoveCreep;
    CEvent m_freeMoveCreepEvent;

    public CAuditoryEvents(CLevel _level, string dataName) : base(_level, dataName) {
        getLevel().getGame().getCollector().reg(this);

        m_events = new LinkedList<CEvent>();
    }

    /// <summary>
    /// Debug buttons that queue each reaction kind directly.
    /// </summary>
    public override void onGui() {
        if (GUI.Button(new Rect(10, 300, 40, 40), "-1.0f")) {
            addReaction(new CEvent(E_REACTION.VERY_BAD, 0, 4));
        }

        if (GUI.Button(new Rect(10, 350, 40, 40), "-0.5f")) {
            addReaction(new CEvent(E_REACTION.BAD, 0, 1));
        }

        if (GUI.Button(new Rect(10, 400, 40, 40), "0.5f")) {
            addReaction(new CEvent(E_REACTION.GOOD, 0, 1));
        }

        if (GUI.Button(new Rect(10, 450, 40, 40), "1.0f")) {
            addReaction(new CEvent(E_REACTION.VERY_GOOD, 0, 4));
        }

        if (GUI.Button(new Rect(10, 500, 40, 40), "wave")) {
            addReaction(new CEvent(E_REACTION.WAVE, 0, 4));
        }
    }

	public override void release() {
        if (!isReleased()) {
            base.release();

            getLevel().getGame().getCollector().unreg(this);
        }
    }

	public override void process() {
        base.process();

        LinkedListNode<CEvent> n = m_events.First;

        while (n != null) {
            bool isNext = false;

            // Every queued event counts down at the same time, not only the head, so reactions
            // with overlapping delays compete through reactionNow's refusal.
            if (n.Value.startTime >= 0) {
                n.Value.startTime -= Timer.delta;

                if (n.Value.startTime < 0)
                    n.Value.waitQueue = !reactionNow(n.Value.reaction);
            }
            else if (n.Value.waitQueue) {
                // An endless event retries every frame. A finite one counts its length down and
                // retries once the length drops below zero.
                if (n.Value.lengthTime >= 0 || n.Value.endless) {
                    if(!n.Value.endless)
                        n.Value.lengthTime -= Timer.delta;

                    if (n.Value.lengthTime < 0 || n.Value.endless)
                        n.Value.waitQueue = !reactionNow(n.Value.reaction);
                }
            }
            else {
                // An accepted finite event runs out its length, then calls reactionOff and is
                // removed. isNext prevents skipping the node that takes its place.
                if (!n.Value.endless) {
                    n.Value.lengthTime -= Timer.delta;

                    if (n.Value.lengthTime < 0) {
                        isNext = true;

                        reactionOff();

                        LinkedListNode<CEvent> next = n.Next;
                        m_events.Remove(n);
                        n = next;
                    }
                }
            }

            if(!isNext)
                n = n.Next;
        }
    }
	
    protected abstract void reactionOff();

    protected abstract bool reactionNow(E_REACTION r);

    public void onCreepKill(CCreep creep, CShell shell) {
        if (!m_killFirst) {
            m_killFirst = true;
            addReaction(new CEvent(E_REACTION.GOOD));           
        }
        
        // If the second-to-last wave has ended and no living creep from it remains, the crowd does
        // a wave.
        if (getLevel().getWavesMgr().isEnded(creep.getWave())) {
            if (creep.getWave() == getLevel().getWavesMgr().getWavesCount() - 2) {
                bool isWaveEnd = true;

                for (LinkedListNode<IParty> n = getLevel().getPartys(E_PARTY.CREEP).First; n != null; n = n.Next) {
                    if (!((CCreep)n.Value).isDied() && ((CCreep)n.Value).getWave() == creep.getWave()) {
                        isWaveEnd = false;
                        break;
                    }
                }

                if(isWaveEnd)
                    addReaction(new CEvent(E_REACTION.WAVE));
            }
        }

        if (creep == m_freeMoveCreep) {
            reactionOff(m_freeMoveCreepEvent);
            m_freeMoveCreep = null;
        }
    }

    public void onCreepWin(CCreep creep) {
        if (m_freeMoveCreep == creep) {
            reactionOff(m_freeMoveCreepEvent);
            m_freeMoveCreep = null;
        }
	}

    public void onTowerBuy(CTower tower) {
        // The first build and first upgrade cheer only on level 0.
        if (!m_buildFirst && getLevel().getGame().getStore().getCurLevel() == 0) {
            m_buildFirst = true;
            addReaction(new CEvent(E_REACTION.GOOD));
        }

        // A tower change can put the free-moving creep's path in range, which ends the BAD
        // reaction.
        if (m_freeMoveCreep != null && checkAttack(m_freeMoveCreep)) {
            reactionOff(m_freeMoveCreepEvent);
            m_freeMoveCreep = null;
        }
    }

    public void onTowerUpgrade(CTower tower) {
        if (!m_upgradeFirst && getLevel().getGame().getStore().getCurLevel() == 0) {
            m_upgradeFirst = true;
            addReaction(new CEvent(E_REACTION.GOOD));
        }

        if (m_freeMoveCreep != null && checkAttack(m_freeMoveCreep)) {
            reactionOff(m_freeMoveCreepEvent);
            m_freeMoveCreep = null;
        }
    }

    public void onTowerSell(CTower tower) {
        if (m_freeMoveCreep != null && checkAttack(m_freeMoveCreep)) {
            reactionOff(m_freeMoveCreepEvent);
            m_freeMoveCreep = null;
        }
    }

    public void onAppBackground() {}

    public void onAppForeground() {}

    public void onLevelBegin(CLevel level) {}

    public void onLevelEnd() {}

    public void onLevelScale(int scale) {}

    public void onLevelRefresh() {}

    public void onLevelWin() {}

    public void onLevelLose() {}

    public void onLevelPausePanelOn() {}

    public void onLevelPausePanelOff() {}

    public void onLevelPauseOn() {}

    public void onLevelPauseOff() {}

    public void onBonusUse(CBonus bonus) {}

    public void onWaveShift(float timeLeft) {
        if (m_fiveSecWavePause) {
            reactionOff(m_fiveSecWavePauseEvent);
        }
    }

    public void onLifeLose() {
        // On the loss that leaves one life, the first time gives VERY_BAD and later times give
        // BAD; a loss at any other life count gives VERY_BAD.
        if (getLevel().getLifes() == 1) {
            if (!m_loseLifeFirst) {
                m_loseLifeFirst = true;
                addReaction(new CEvent(E_REACTION.VERY_BAD));
            }
            else
                addReaction(new CEvent(E_REACTION.BAD));
        }
        else
            addReaction(new CEvent(E_REACTION.VERY_BAD));
    }

    public void onLifeLoseAll() {
        addReaction(new CEvent(E_REACTION.VERY_BAD));
    }

    public void onWaveBegin(CWaveData wave) {
        // This happens once per level, on the last wave. The vuvuzela is timed to sound for the
        // last 5 s of the shortest sub-wave pause: a minimum pause of 12 s starts it after 7 s.
        // The flag is set only if the event was actually queued.
        if (!m_fiveSecWavePause && getLevel().getWavesMgr().getCurWave() == getLevel().getWavesMgr().getWavesCount() - 1) {
            float minPauseTime = -1.0f;

            for(int i = 0; i < wave.subWaves.Length; ++i)
                if (minPauseTime < 0 || wave.subWaves[i].pauseTime < minPauseTime) {
                    minPauseTime = wave.subWaves[i].pauseTime;
                }

            m_fiveSecWavePauseEvent = addReaction(new CEvent(E_REACTION.VUVUZEL, Mathf.Max(minPauseTime - 5.0f, 0), 5.0f));

            if (m_fiveSecWavePauseEvent != null)
                m_fiveSecWavePause = true;
        }

        // The 15-creep vuvuzela may fire again in each wave.
        m_attack15Wave = false;
    }

    public void onFirstCreepRestart(CCreep creep) {
        // A creep that no tower can reach gets an endless BAD reaction, replacing any earlier one.
        if (!checkAttack(creep)) {
            if (m_freeMoveCreep != null)
                reactionOff(m_freeMoveCreepEvent);

            m_freeMoveCreepEvent = addReaction(new CEvent(E_REACTION.BAD, 0, -1));

            if (m_freeMoveCreepEvent != null)
                m_freeMoveCreep = creep;
        }
        else {
            if (m_freeMoveCreep != null) {
                m_freeMoveCreep = null;
                reactionOff(m_freeMoveCreepEvent);
            }
        }
    }

    public void onFirstCreepAttack(CCreep creep) {
        // Fires once per wave, and only when the wave's sub-waves total at least 15 creeps.
        if (!m_attack15Wave) {
            int sum = 0;
            CWaveData wave = getLevel().getData().waves[creep.getWave()];

            for (int i = 0; i < wave.subWaves.Length; ++i)
                sum += wave.subWaves[i].count;

            if (sum >= 15) {
                addReaction(new CEvent(E_REACTION.VUVUZEL));
                m_attack15Wave = true;
            }
        }
    }

    public void onLevelWaitWin() {
        m_events.Clear();
        reactionOff();

        // The final reaction is added before m_finish is set, because addReaction refuses
        // everything afterwards.
        addReaction(new CEvent(E_REACTION.VERY_GOOD, 0, 2.5f));

        m_finish = true;
    }

    public void onLevelWaitLose() {
        m_events.Clear();
        reactionOff();

        addReaction(new CEvent(E_REACTION.VERY_BAD, 0, 2.5f));

        m_finish = true;
    }

    public void onTutorialStart(CTutorial tutorial) { }

    public void onTutorialComplete(CTutorial tutorial, bool complete) { }

    public void onTutorialRealStart(CTutorial tutorial) { }

    /// <summary>
    /// True if any hex on the creep's path lies within a tower's radius plus half a hex. For radius
    /// 2 and hex length 1, the hex centre must be closer than 2.5.
    /// </summary>
    private bool checkAttack(CCreep creep) {
        for (LinkedListNode<SHex> n = creep.getPath().First; n != null; n = n.Next) {
            for (LinkedListNode<IParty> t = getLevel().getPartys(E_PARTY.TOWER).First; t != null; t = t.Next){
                Vector2 delta = t.Value.getPosite2() - getLevel().getGrid().fromHex(n.Value);

                if (delta.magnitude < (((CTower)t.Value).getRadius() + 0.5f) * getLevel().getGrid().getHexLength())
                    return true;
            }
        }

        return false;
    }

    private void reactionOff(CEvent evt) {
        // The crowd is told to stop only for an event whose startTime has passed; in the search
        // branch, only for an endless one. An unstarted event is simply dropped.
        if (m_events.Count > 0 && m_events.First.Value == evt) {
            if(evt.startTime < 0)
                reactionOff();

            m_events.RemoveFirst();
        }
        else {
            for (LinkedListNode<CEvent> n = m_events.First; n != null; n = n.Next) {
                if (n.Value == evt) {
                    if(evt.endless && evt.startTime < 0)
                        reactionOff();

                    m_events.Remove(n);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns the queued event so callers can cancel it later, or null once the level is
    /// finishing.
    /// </summary>
    private CEvent addReaction(CEvent evt) {
        if (m_finish)
            return null;
        else
            return m_events.AddLast(evt).Value;
    }
}
