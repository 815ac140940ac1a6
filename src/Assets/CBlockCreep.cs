/*
 * Implements a creep that picks a tower as its victim, walks to it, and within a set radius plays
 * a block animation. During the block it slides toward the tower, blocks it on a frame that
 * depends on the approach angle, and then vanishes with an invisible death. onFindPath replaces
 * the base path search: it keeps or drops the current victim, tries up to three candidates, and
 * falls back to the path to the target cup. process drives the move from MOVE to BLOCK and the
 * three block sub-states, and below 20% HP it may switch once to nearest-tower selection. The
 * victim mark is state shared with the tower: it is set when a tower is picked and cleared on
 * every drop, release or slide end, and the search skips towers already marked.
 */
using System;


using System.Collections.Generic;
using UnityEngine;

public class CBlockCreep : CKickCreep
{
    /// <summary>
    /// Pairs a tower with its priority, gold divided by distance, so findVictim can filter and pick
    /// among candidates.
    /// </summary>
    private class CCandidate
    {
        public CTower tower;
        public float priority;

        public CCandidate(CTower _tower, float _priority)
        {
            tower = _tower;
            priority = _priority;
        }
    }

    /// <summary>
    /// Sub-states of BLOCK: wait for startBlockFrame, slide until the jump timer runs out, then
    /// wait for the animation to end before dying.
    /// </summary>
    private enum E_BLOCK_STATE
    {
        WAIT_START,
        WAIT_END,
        WAIT_DIE
    }

    private CTower victim;
    /// <summary>
    /// Distance at which blocking starts, in world units: data radius times hex length, e.g. radius
    /// 1.5 with hex length 2 gives 3.
    /// </summary>
    private float realRadius;
    /// <summary>
    /// The slide covers realRadius minus this value, so it is the gap the slide stops short of the
    /// block radius.
    /// </summary>
    private float realFinalDistance;
    private int blockAnimIndex;
    private int invisAnimIndex;
    private Vector2 blockPosite;
    /// <summary>
    /// Counts down during the slide, while sumJumpTime keeps its start value so the slide fraction
    /// can be computed.
    /// </summary>
    private float jumpTime;
    private bool pushTower;
    private float sumJumpTime;
    private E_BLOCK_STATE blockState;
    /// <summary>
    /// Makes the low-HP coin flip happen at most once per creep.
    /// </summary>
    private bool detectSwitchHP;
    /// <summary>
    /// When set, every victim search uses the nearest tower, and the next path search drops the
    /// current victim so it is picked again by distance.
    /// </summary>
    private bool findNear;
    /// <summary>
    /// Animation frame at which the tower gets blocked, chosen from the approach angle when
    /// blocking starts.
    /// </summary>
    private int pushFrame;

    public CBlockCreep(CLevel _level, string dataName)
        : base(_level, dataName)
    {
        // Data distances are in hexes and are converted to world units once here.
        realRadius = getData<CBlockCreepData>().radius * getLevel().getGrid().getHexLength();
        realFinalDistance = getData<CBlockCreepData>().finalDistance * getLevel().getGrid().getHexLength();
        blockAnimIndex = addAnimOneMirror(getData<CBlockCreepData>().blockAnim);
        invisAnimIndex = addAnimOneMirror(getData<CBlockCreepData>().invisAnim);
    }

    /// <summary>
    /// Clearing the victim mark lets the tower be picked again by other creeps after this one is
    /// gone.
    /// </summary>
    public override void release()
    {
        if (!isReleased())
        {
            base.release();
            if (victim != null)
                victim.unmarkVictim();
        }
    }

    protected override bool onFindPath()
    {
        // Each search starts with a new list, and calcPath fills it.
        path = new LinkedList<SHex>();
        if (victim != null)
        {
            // A released victim is always dropped. Outside BLOCK the victim is also dropped when
            // it cannot be reached with this creep's search mode or when findNear is set, which
            // forces a fresh pick by distance.
            if (victim.isReleased() || state != E_STATE.BLOCK && (!getLevel().getGraph().calcPath(getHex(), victim.getHex(), path, getSearch()) || findNear))
            {
                if (victim != null)
                    victim.unmarkVictim();
                victim = null;
                // Leaving BLOCK also resets the block sub-state and push flag so the next victim
                // starts clean.
                if (state == E_STATE.BLOCK)
                    state = E_STATE.MOVE;
                blockState = E_BLOCK_STATE.WAIT_START;
                pushTower = false;
            }
        }
        // Towers found unreachable during this search, so later tries skip them.
        LinkedList<CTower> banneds = new LinkedList<CTower>();
        bool flagCan = false;
        if (victim == null)
        {
            // Three tries: without findNear the picks are priority, priority, nearest; with
            // findNear all three are nearest.
            for (int i = 0; i < 3; i++)
            {
                if (findNear || i == 2)
                    victim = findNearVictim(banneds);
                else
                    victim = findVictim(banneds);
                // No eligible tower remains, so further tries would also return null.
                if (victim == null)
                    break;

                // Reachability is always tested with SIMPLE search, whatever getSearch returns.
                if (getLevel().getGraph().calcPath(getHex(), victim.getHex(), path, E_SEARCH.SIMPLE))
                {
                    // Marking keeps other searches from picking the same tower.
                    victim.markAsVictim();
                    flagCan = true;
                    break;
                }
                else
                {
                    banneds.AddLast(victim);
                    victim = null;
                }
            }
        }
        // With no victim the creep heads to the target cup. A victim kept from before (flagCan
        // false) is checked again with SIMPLE search and kept if it is still reachable.
        if (victim == null)
            return getLevel().getGraph().calcPath(getHex(), getLevel().getTargetCupHex(), path, E_SEARCH.SIMPLE);
        else if (flagCan || (!flagCan && getLevel().getGraph().calcPath(getHex(), victim.getHex(), path, E_SEARCH.SIMPLE)))
            return true;
        // The kept victim cannot be reached: clear its mark and fall back to the cup path.
        victim.unmarkVictim();
        victim = null;
        return getLevel().getGraph().calcPath(getHex(), getLevel().getTargetCupHex(), path, E_SEARCH.SIMPLE);
    }

    public override void process()
    {
        base.process();
        if (state == E_STATE.MOVE)
        {
            // Once HP drops below 20%, a coin flip decides whether to switch to nearest-tower
            // selection; on a switch restartMove repaths right away, and onFindPath then drops the
            // victim because findNear is set.
            if (!detectSwitchHP && getPercentHp() < 0.2f)
            {
                detectSwitchHP = true;
                findNear = Rand.getBool();
                if (findNear)
                    restartMove();
            }
            if(victim != null)
            {
                // restartMove runs onFindPath, which drops the released victim and picks another.
                if(victim.isReleased())
                {
                    restartMove();
                }
                else
                {
                    // Blocking starts when the 2D distance to the victim falls under realRadius.
                    Vector2 diff = victim.getPosite2() - getPosite2();
                    if(diff.magnitude < realRadius)
                    {
                        state = E_STATE.BLOCK;
                        rotateAnim(blockAnimIndex);
                        playAnim();
                        // Angle sectors: 60–120 and 240–300 use pushFrame2, 120–240 uses
                        // pushFrame3, and every other angle uses pushFrame1; e.g. 90 gives
                        // pushFrame2, 180 gives pushFrame3, 30 gives pushFrame1.
                        float angle = Utils.calcAngleDeg(getPosite2(), victim.getPosite2());
                        if (angle >= 60 && angle < 120 || angle >= 240 && angle < 300)
                            pushFrame = getData<CBlockCreepData>().pushFrame2;
                        else if (angle >= 120 && angle < 240)
                            pushFrame = getData<CBlockCreepData>().pushFrame3;
                        else
                            pushFrame = getData<CBlockCreepData>().pushFrame1;
                    }
                }
            }
        }
        else if (state == E_STATE.BLOCK)
        {
            // The victim vanished mid-block: go back to MOVE, and the repath drops it.
            if (victim != null && victim.isReleased())
            {
                state = E_STATE.MOVE;
                restartMove();
            }
            else if(blockState == E_BLOCK_STATE.WAIT_START)
            {
                // Slide duration is getAnimTime times the frame span divided by anim speed; e.g.
                // 0.05 × (12 − 4) / 1 = 0.4 s.
                if (getCurAnimFrame() >= getData<CBlockCreepData>().startBlockFrame)
                {
                    blockState = E_BLOCK_STATE.WAIT_END;
                    jumpTime = getAnimTime(getData<CBlockCreepData>().blockAnim) * (getData<CBlockCreepData>().endBlockFrame - getData<CBlockCreepData>().startBlockFrame) / getAnimSpeed();
                    sumJumpTime = jumpTime;
                    // Fixed start point of the slide, so interpolation does not drift as the creep
                    // moves.
                    blockPosite = getPosite2();
                }
            }
            else if (blockState == E_BLOCK_STATE.WAIT_END)
            {
                jumpTime -= Timer.delta;
                if(jumpTime <= 0)
                {
                    blockState = E_BLOCK_STATE.WAIT_DIE;
                    // At the end the creep snaps to the full slide length toward the victim's
                    // current position. Nulling the victim after unmarking keeps release from
                    // unmarking it again.
                    setPosite2(blockPosite + (victim.getPosite2() - blockPosite).normalized * (realRadius - realFinalDistance));
                    victim.unmarkVictim();
                    victim = null;
                }
                else
                {
                    // pushTower limits the block call to once per block sequence.
                    if (pushTower == false && getCurAnimFrame() >= pushFrame)
                    {
                        pushTower = true;
                        if (!victim.isReleased())
                            victim.block(getData<CBlockCreepData>().blockTime);
                    }

                    // Linear slide: with sumJumpTime 0.4 and jumpTime 0.1, the creep is 75% along
                    // the slide length.
                    setPosite2(blockPosite + (victim.getPosite2() - blockPosite).normalized * (realRadius - realFinalDistance) * (1 - jumpTime / sumJumpTime));
                }
            }
            else if (blockState == E_BLOCK_STATE.WAIT_DIE)
            {
                // INVISIBLE death skips the kill count, gold effect and collector kill report in
                // CCreep.die.
                if (isAnimEnded())
                {
                    rotateAnim(invisAnimIndex);
                    playAnim();
                    die(E_DEATH.INVISIBLE);
                }
            }
        }
    }

    /// <summary>
    /// Returns the nearest tower that is not blocked, not marked and not banned, or null if there
    /// is none; on a distance tie the first one in the list wins.
    /// </summary>
    private CTower findNearVictim(LinkedList<CTower> banneds)
    {
        LinkedListNode<IParty> it = getLevel().getPartys(E_PARTY.TOWER).First;
        CTower foundTower = null;
        float diff = 0f;
        float nearMinDiff = 0f;

        while (it != null)
        {
            diff = (((CTower)it.Value).getPosite2() - getPosite2()).magnitude;
            if (!((CTower)it.Value).isBlocked() && !((CTower)it.Value).isVictim())
            {
                if (foundTower == null || diff < nearMinDiff)
                {
                    if (!banneds.Contains((CTower)it.Value))
                    {
                        foundTower = ((CTower)it.Value);
                        nearMinDiff = diff;
                    }
                }
            }
            it = it.Next;
        }
        return foundTower;
    }

    /// <summary>
    /// Scores towers by gold divided by distance, keeps those scoring at least half the best, and
    /// picks one uniformly. E.g. scores 10, 6 and 4 give a threshold of 5, so 10 and 6 remain, each
    /// with a 50% chance.
    /// </summary>
    private CTower findVictim(LinkedList<CTower> banneds)
    {
        LinkedListNode<IParty> it = getLevel().getPartys(E_PARTY.TOWER).First;
        float diff = 0f;
        float maxPrior = 0f;
        LinkedList<CCandidate> candidates = new LinkedList<CCandidate>();
        while (it != null)
        {
            if (!((CTower)it.Value).isBlocked() && !((CTower)it.Value).isVictim() && !banneds.Contains((CTower)it.Value))
            {
                diff = (((CTower)it.Value).getPosite2() - getPosite2()).magnitude;
                candidates.AddLast(new CCandidate((CTower)it.Value, ((CTower)it.Value).getGold() / diff));
                if (candidates.Last.Value.priority > maxPrior)
                    maxPrior = candidates.Last.Value.priority;
            }
            it = it.Next;
        }
        if (candidates.Count > 0)
        {
            // Halving the maximum sets the cut-off for the candidate list.
            maxPrior = maxPrior * 0.5f;
            LinkedListNode<CCandidate> ccIt = candidates.First;
            while (ccIt != null)
            {
                if (ccIt.Value.priority < maxPrior)
                {
                    // The next node is saved before Remove, because the removed node can no longer
                    // be advanced.
                    LinkedListNode<CCandidate> tmp = ccIt.Next;
                    candidates.Remove(ccIt);
                    ccIt = tmp;
                }
                else
                    ccIt = ccIt.Next;
            }
        }
        if (candidates.Count > 0)
        {
            int index = 0;
            // Steps forward from the head a random number of nodes to reach the chosen candidate.
            int random = Rand.getUInt(candidates.Count);
            LinkedListNode<CCandidate> ccIt = candidates.First;
            while (index < random)
            {
                index++;
                ccIt = ccIt.Next;
            }
            return ccIt.Value.tower;
        }

        return null;
    }
}
