/*
 * Runs a tower that throws CQueueShell projectiles at a creep or at a passive queue tower, both
 * chosen by the level's CQueueGraph. When reload is full, it aims the attack animation, sped up to
 * fit the reload, and schedules makeAtack for atackFrame frames later. makeAtack spawns the shell
 * at the frame's offset and hands it the target. The static counters make the graph's calced-creep
 * reset happen once per round of all activated active towers. Save writes target ids, and postLoad
 * turns them back into objects.
 */
using System.IO;
using UnityEngine;

public class CQueueActiveTower : CQueueTower
{
    //--------------------------------------------------------------------------
    // enum
    //--------------------------------------------------------------------------
    private enum E_STATE
    {
        /// <summary>
        /// No attack pending; the tower is idle or waiting for reload.
        /// </summary>
        NONE,
        /// <summary>
        /// Attack animation running; the throw fires when atackLeftTime reaches zero.
        /// </summary>
        ATACK,
        /// <summary>
        /// Shell thrown; waiting for the animation to stop before idling.
        /// </summary>
        POST_ATACK
    }
    
    //--------------------------------------------------------------------------
    // private fields
    //--------------------------------------------------------------------------
    private float reloadTime;
    private float atackLeftTime;
    private E_STATE state;
    /// <summary>
    /// The target tower and the target creep are both filled by findTarget. Checks test the creep
    /// first, then the tower.
    /// </summary>
    private CQueuePassiveTower outTower;
    private CCreep outCreep;
    /// <summary>
    /// This is the last known target position. The shell flies to it when neither target exists.
    /// </summary>
    private Vector3 targetPosite;
    private float reloadMaxTime;
    /// <summary>
    /// This speed is set by onChangeAccelAura and never falls below 1.
    /// </summary>
    private float atackAnimSpeed;
    private float realRadius;
    /// <summary>
    /// These ids hold values only between loadFromStream and postLoad. A value of -1 means none.
    /// </summary>
    private int outCreepId;
    private int outTowerId;
    private int attackAnimIndex;

    /// <summary>
    /// allCount is the number of activated active towers. curCount is their position within the
    /// current round of process calls.
    /// </summary>
    private static int allCount;
    private static int curCount;

    //--------------------------------------------------------------------------
    // exported
    //--------------------------------------------------------------------------
    public CQueueActiveTower(CLevel _level, string dataName)
        : base(_level, dataName)
    {
        // The reload comes from the shell data, not the tower data.
        reloadMaxTime = DB.getData<CShellData>(
            this.getData<CQueueActiveTowerData>().shellData).reloadTime;
        // The first throw comes within 0.5 s of the full reload, just as in later retries.
        reloadTime = Rand.getFloat(
            Mathf.Max(reloadMaxTime - 0.5f, 0), reloadMaxTime);

        realRadius = getGrid().getHexLength() * this.getData<CQueueActiveTowerData>().radius;

        // Called once with 1.0 so atackAnimSpeed has a value before any aura change.
        onChangeAccelAura(1.0f);

        attackAnimIndex = addAnimFB(this.getData<CQueueActiveTowerData>().atackAnimFront, this.getData<CQueueActiveTowerData>().atackAnimBack);
        state = E_STATE.NONE;
    }

    public override void activate()
    {
        base.activate();
        // Counted on activate only, so release decrements only an activated tower.
        allCount++;
    }

    public override void release()
    {
        // check for release
        if (!isReleased())
        {
            base.release();

            // check for activated
            if (isActivated())
            {
                allCount--;
                // The guard keeps curCount from going below zero.
                if (curCount > 0)
                    curCount--;
            }
        }
    }

    public override void process()
    {
        base.process();

        // reset cals every time start (one time each frame)
        if (curCount == 0)
        {
            // With 3 towers, curCount runs 0→1→2→0 (reset on reaching allCount). The calced-creep
            // reset therefore runs once per three process calls, at the start of each round.
            getQueueGraph().resetCalcedCreeps();
        }

        // update count
        curCount++;
        if (curCount >= allCount)
        {
            curCount = 0;
        }

        // check for blocked
        if (!isBlocked())
        {
            // process reload counter
            reloadTime += Timer.delta * getAccelAura();

            if (reloadTime >= reloadMaxTime)
            {
                // calc reload time
                reloadTime = reloadTime % reloadMaxTime; 

                // This guard wraps a negative remainder back into [0, reloadMaxTime).
                if (reloadTime < 0)
                    reloadTime += reloadMaxTime;

                // find target if need
                if (outTower != null || 
                    outCreep == null || outCreep.isDied() || outCreep.isReleased())
                { 
                    // The tower re-queries whenever the last target was a tower, or the creep is
                    // missing, dead or released. A live creep is kept here; its range is checked
                    // in makeAtack.
                    getQueueGraph().findTarget(this, 
                                               out outCreep, out outTower);
                }

                // make atack or begin wait
                if (outCreep != null || outTower != null)
                {
                    // update atack targetPosite
                    if (outCreep != null)
                        targetPosite = outCreep.getPosite();
                    else
                        if (outTower != null)
                            targetPosite = outTower.getPosite();

                    // update atack speed
                    setAnimSpeed(atackAnimSpeed);

                    // update anims
                    if (outCreep != null)
                        rotateAnim(attackAnimIndex, Utils.calcAngleDeg(
                                                    getPosite2(), outCreep.getPosite2()));
                    else
                        rotateAnim(attackAnimIndex, Utils.calcAngleDeg(
                                                    getPosite2(), outTower.getPosite2()));                   

                    // update frame
                    setAnimFrame(0);

                    // play attack anim
                    playAnim(false);

                    // start wait end animation
                    atackLeftTime = this.getData<CQueueActiveTowerData>().atackFrame * getAnimTime(getCurAnim());

                    // if last tick make atack and wait again
                    if (state == E_STATE.ATACK)
                    {
                        // A throw still pending from the previous cycle fires at once before the
                        // new one is scheduled.
                        makeAtack();
                    }

                    state = E_STATE.ATACK;
                }
                else
                {
                    // With no target, the next search is 0.5 s of accelerated time away.
                    reloadTime = Mathf.Max(reloadMaxTime - 0.5f, 0);
                }
            }

            // This check also runs on the frame an attack was just scheduled, so the countdown
            // starts at once.
            if (state == E_STATE.ATACK)
            {
                // change atack left time
                atackLeftTime = atackLeftTime - Timer.delta;

                if (atackLeftTime <= 0)
                {
                    makeAtack();
                }
            }
            else
            {
                if (state == E_STATE.POST_ATACK)
                {
                    // The tower waits for the animation to stop, not just to end, before idling.
                    if (!isAnimPlaying())
                    {
                        // start free anim
                        makeStay();
                        state = E_STATE.NONE;
                    }
                }
            }
        }
    }

    public override void saveToStream(BinaryWriter bin, bool editorSave)
    {
        base.saveToStream(bin, editorSave);
        saveAnimate(bin, editorSave);

        bin.Write(reloadTime);
        bin.Write((int)state);
        bin.Write(atackLeftTime);

        // A released tower is saved as -1 so postLoad does not look it up.
        if (outTower != null && !outTower.isReleased())
            bin.Write(outTower.getId());
        else
            bin.Write(-1);

        // Dead or released creeps are saved as -1 too.
        if (outCreep != null && !outCreep.isReleased() && !outCreep.isDied())
            bin.Write(outCreep.getId());
        else
            bin.Write(-1);
    }

    public override void loadFromStream(BinaryReader bin, int version)
    {
        base.loadFromStream(bin, version);
        loadAnimate(bin, version);

        reloadTime    = bin.ReadSingle();
        // This read order must mirror saveToStream exactly.
        state         = (E_STATE)bin.ReadInt32();
        atackLeftTime = bin.ReadSingle();

        outTowerId = bin.ReadInt32();
        outCreepId = bin.ReadInt32();
    }

    public override void postLoad()
    {
        base.postLoad();

        // Ids are resolved here because findParty needs the level's parties loaded. A missing one
        // is reported and left null.
        if (outTowerId >= 0)
        {
            outTower = (CQueuePassiveTower)getLevel().findParty(E_PARTY.TOWER, outTowerId);

            if (outTower == null)
                error("tower not found");
        }

        if (outCreepId >= 0)
        {
            outCreep = (CCreep)getLevel().findParty(E_PARTY.CREEP, outCreepId);

            if (outCreep == null)
                error("creep not found");
        }
    }

    //--------------------------------------------------------------------------
    // event
    //--------------------------------------------------------------------------
    protected override void onChangeAccelAura(float newAccelAura)
    {
        // Speed = accel × front attack animation length / reload. For example, a 1.2 s animation,
        // a 0.8 s reload and accel 1 give 1.5, so the animation fits inside a reload.
        atackAnimSpeed = newAccelAura * getAnimSumTime(this.getData<CQueueActiveTowerData>().atackAnimFront) / ((CShellData)DB.getData(this.getData<CQueueActiveTowerData>().shellData)).reloadTime;

        // The clamp means a long reload never slows the animation below normal speed.
        if (atackAnimSpeed <= 1)
            atackAnimSpeed = 1;
    }

    //--------------------------------------------------------------------------
    // protected
    //--------------------------------------------------------------------------
    protected override void onDisable()
    {
        base.onDisable();

        // A re-enabled tower waits a full reload before throwing.
        reloadTime = 0;
    }

    //--------------------------------------------------------------------------
    // private
    //--------------------------------------------------------------------------
    private void makeAtack()
    {
        // The target changes only if it became invalid, or if the creep left realRadius, after the
        // animation started.
        if ((outCreep != null && (outCreep.isReleased() || outCreep.isDied() ||
             (outCreep.getPosite2() - getPosite2()).magnitude > realRadius)) ||
            (outTower != null && outTower.isReleased()))
        {
            getQueueGraph().findTarget(this, out outCreep, out outTower);

            // update atack targetPosite
            if (outCreep != null)
                targetPosite = outCreep.getPosite();
            else
                if (outTower != null)
                    targetPosite = outTower.getPosite();
        }

        Fwk.getSndMgr().playSound(DB.THROW_SND);

        // create shell
        CQueueShell shell = new CQueueShell(getLevel(), this.getData<CQueueActiveTowerData>().shellData);

        // Angles in [90, 270) use the front launch frame; others use the back frame. The shell
        // starts at that frame's min X and Y offset from the tower.
        if (getAnimAngle() >= 90 && getAnimAngle() < 270)
        {
            shell.setPosite(getPosite() + new Vector3(getFrameMinX(this.getData<CQueueActiveTowerData>().positeFrameFront),
                                                       0,
                                                       getFrameMinY(this.getData<CQueueActiveTowerData>().positeFrameFront)));
        }
        else
        {
            shell.setPosite(getPosite() + new Vector3(getFrameMinX(this.getData<CQueueActiveTowerData>().positeFrameBack),
                                                       0,
                                                       getFrameMinY(this.getData<CQueueActiveTowerData>().positeFrameBack)));
        }

        // update target
        if (outCreep != null)
            shell.setTarget(outCreep);
        else
            if (outTower != null)
                shell.setTarget(outTower);
            else
                shell.setTarget(targetPosite);

        // set tower
        shell.setTower(this);

        // activate shell
        shell.activate();

        // change state
        state = E_STATE.POST_ATACK;
    }
}
