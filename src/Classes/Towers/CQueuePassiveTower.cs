/*
 * Runs a passive queue tower that catches shells and throws them on. willTargeting registers an
 * incoming shell, cracks it if the tower is over capacity, and schedules a catch animation in
 * `atacks`. takeShell moves a shell from willShells to the held `shells` queue. process then
 * relaunches the held shells one per unblocked frame, boosted by the tower's multipliers, toward a
 * target from the queue graph or a random lastTarget. Angry states play a spin on the separate
 * rotater sprite, which draws in place of the tower.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class CQueuePassiveTower : CQueueTower
{
    //--------------------------------------------------------------------------
    // enum
    //--------------------------------------------------------------------------
    private enum E_STATE
    {
        FREE,
        ATACK,
        ANGRY
    }

    /// <summary>
    /// When the shell's getPassivesCount() is over 1, damageMultiplier 1.5 is reduced to 1.35.
    /// </summary>
    private const float EQUAL_DOWN_MULTIPLY = 0.9f;
  
    //--------------------------------------------------------------------------
    // private fields
    //--------------------------------------------------------------------------
    private CSprite rotater;

    /// <summary>
    /// This FIFO holds caught shells waiting to be relaunched. Only the head leaves per frame.
    /// </summary>
    private LinkedList<CQueueShell> shells;
    /// <summary>
    /// This list holds shells announced by willTargeting but not yet taken. onDisable sends them
    /// away.
    /// </summary>
    private LinkedList<CQueueShell> willShells;

    /// <summary>
    /// Each entry holds a scheduled catch animation counting down to zero.
    /// </summary>
    private LinkedList<CStateData> atacks;

    /// <summary>
    /// The random point is set on each takeShell, between half and full radius from the tower.
    /// </summary>
    private Vector2 lastTarget;  // if next target not found

    /// <summary>
    /// These counters form a 1-second window for capacity. sumShellsCount counts willTargeting
    /// calls in the window.
    /// </summary>
    private float sumTakeTime;
    private int sumShellsCount;

    /// <summary>
    /// Shell ids live here between loadFromStream and postLoad.
    /// </summary>
    private int[] shellsIds;

    /// <summary>
    /// While true, the rotater spin is drawn and processed in place of the tower's own animation.
    /// </summary>
    private bool multiAttack;
    private int attackAnimIndex;

    //--------------------------------------------------------------------------
    // exported
    //--------------------------------------------------------------------------
    public CQueuePassiveTower(CLevel _level, string dataName) : base(_level, dataName)
    {
        // The rotater is drawn on the level's front graphics and released with the tower.
        rotater = new CSprite(DB.ROTATER_BIN, DB.ROTATER_PNG);
        rotater.setAnim(0);
        rotater.setGraphics(_level.getFrontGraphics());

        shells = new LinkedList<CQueueShell>();
        willShells = new LinkedList<CQueueShell>();

        atacks = new LinkedList<CStateData>();
        attackAnimIndex = addAnimFB(this.getData<CQueuePassiveTowerData>().atackAnimFront, this.getData<CQueuePassiveTowerData>().atackAnimBack);
    }

    public override void release()
    {
        // check for release
        if (!isReleased())
        {
            base.release();

            // Held shells are released with the tower. Shells in willShells are not touched here.
            rotater.release();

            // release all shells
            while (shells.First != null)
            {
                shells.First.Value.release();
                shells.RemoveFirst();
            }
        }
    }

    public override void process()
    {
        base.process();

        // check is multi animation process
        if (multiAttack)
            rotater.process();

        // check for blocked
        if (!isBlocked())
        {
            // A target angle is found at most once per frame and shared by all states due on that
            // frame.
            LinkedListNode<CStateData> node = atacks.First;
            bool send = false;
            float sendAngle = 0;

            // calc take time
            sumTakeTime += Timer.delta;

            // The window restarts at zero, dropping any time beyond 1 s.
            if (sumTakeTime >= 1.0f)
            {
                sumTakeTime = 0;
                sumShellsCount = 0;
            }

            // process all atack states
            while (node != null)
            {
                node.Value.leftTime -= Timer.delta;

                // Every state whose time has run out fires and is removed this frame. Later ones
                // keep counting.
                if (node.Value.leftTime <= 0)
                {
                    // calc angle
                    if (!send)
                    {
                        send = true;

                        // try find target
                        CQueuePassiveTower outTower;
                        CCreep outCreep;
                        getQueueGraph().findTarget(this, out outCreep, out outTower);

                        // calc angle
                        if (outCreep != null)
                            sendAngle = Utils.calcAngleDeg(getPosite2(), outCreep.getPosite2());
                        else
                            if (outTower != null)
                                sendAngle = Utils.calcAngleDeg(getPosite2(), outTower.getPosite2());
                            else
                                sendAngle = Utils.calcAngleDeg(getPosite2(), lastTarget);
                    }

                    // play animation
                    if (node.Value.angry)
                    {
                        // An angry state plays the spin sprite. A normal one plays the facing
                        // attack animation at the state's speed.
                        Fwk.getSndMgr().playSound(DB.PASSIVE_MULTI_SND);

                        // start multi atack
                        multiAttack = true;
                        rotater.setAnimFrame(0);
                        rotater.playAnim(false);
                    }
                    else
                    {
                        Fwk.getSndMgr().playSound(DB.PASSIVE_SND);

                        // play simple atack
                        multiAttack = false;
                        rotateAnim(attackAnimIndex, sendAngle);
                        setAnimFrame(0);
                        setAnimSpeed(node.Value.animSpeed);
                        playAnim(false);
                    }

                    // change first node
                    LinkedListNode<CStateData> nextNode = node.Next;

                    // The next node is taken before removal so the walk can continue.
                    atacks.Remove(node);

                    node = nextNode;
                }
                else
                {
                    node = node.Next;
                }
            }

            // check shells for shoot
            if (shells.Count > 0)
            {
                // calc damage multiplier
                float upDamageMultiplier = this.getData<CQueuePassiveTowerData>().damageMultiplier;

                // The reduction applies when the shell reports more than one passive tower.
                if (shells.First.Value.getPassivesCount() > 1)
                {
                    upDamageMultiplier *= EQUAL_DOWN_MULTIPLY;
                }

                // update shell
                shells.First.Value.upgrade(
                    this.getData<CQueuePassiveTowerData>().speedMultiplier,
                    upDamageMultiplier, 
                    shells.First.Value.getData<CQueueShellData>().maxDamage);

                // update shell position
                int positeFrame;

                // The launch frame follows the current animation. Front and back attacks have
                // their own; anything else uses the multi frame.
                if (getCurAnim() == this.getData<CQueuePassiveTowerData>().atackAnimFront)
                    positeFrame = this.getData<CQueuePassiveTowerData>().positeFrameFront;
                else
                    if (getCurAnim() == this.getData<CQueuePassiveTowerData>().atackAnimBack)
                        positeFrame = this.getData<CQueuePassiveTowerData>().positeFrameBack;
                    else
                        positeFrame = this.getData<CQueuePassiveTowerData>().positeFrameMulti;

                shells.First.Value.setPosite(
                    getPosite() + new Vector3(getFrameMinX(positeFrame),
                                               0,
                                               getFrameMinY(positeFrame)));

                // try find new target
                CCreep targetCreep;
                CQueuePassiveTower targetTower;

                // Cracked shells skip the search and go to lastTarget.
                if (shells.First.Value.isCracked())
                {
                    targetTower = null;
                    targetCreep = null;
                }
                else
                {
                    getQueueGraph().findTarget(this, 
                                               out targetCreep, out targetTower);
                }

                // set new target or lastAngle
                if (targetCreep != null)
                {
                    Fwk.getSndMgr().playSound(DB.THROW_SND);
                    shells.First.Value.setTarget(targetCreep);
                }
                else
                {
                    if (targetTower != null)
                    {
                        Fwk.getSndMgr().playSound(DB.THROW_SND);
                        shells.First.Value.setTarget(targetTower);
                    }
                    else
                    {
                        shells.First.Value.setTarget(lastTarget);
                    }
                }

                // Only one held shell leaves per frame; the rest wait for later frames.
                shells.RemoveFirst();
            }

            // check for end multi animation
            if (multiAttack && rotater.isAnimEnded())
            {
                // The spin ends when the rotater animation ends.
                multiAttack = false;
            }

            // start new animation
            if (!isAnimPlaying() && !multiAttack)
            {
                // The tower idles only when neither its own animation nor the spin is running.
                makeStay();
            }
        }
    }

    public override void draw()
    {
        // The spin and the tower sprite are exclusive; the spin hides the tower.
        if (multiAttack)
            rotater.draw();
        else
            base.draw();
    }

    //--------------------------------------------------------------------------
    // exported
    //--------------------------------------------------------------------------
    public void takeShell(CQueueShell shell)
    {
        // find lastTarget
        float angle = Rand.getFloat(0, 360.0f * Mathf.Deg2Rad);
        // The angle is drawn in radians. Radius 4 with hex length 32 gives a distance of 64–128
        // units.
        float rad = Rand.getFloat(this.getData<CQueuePassiveTowerData>().radius * 0.5f, this.getData<CQueuePassiveTowerData>().radius) * getGrid().getHexLength();

        lastTarget.x = getPositeX() + rad * Mathf.Cos(angle);
        lastTarget.y = getPositeY() + rad * Mathf.Sin(angle);

        // update list
        shells.AddLast(shell);
        // This completes the move from willShells to shells.
        willShells.Remove(shell);
    }

    public void willTargeting(CQueueShell shell)
    {
        // update list
        willShells.AddLast(shell);

        // update shells count
        sumShellsCount++;

        // With capacity 3, the fourth shell announced in the same second is marked cracked.
        if (sumShellsCount > this.getData<CQueuePassiveTowerData>().capacity)
        {
            shell.markCrack();
        }

        // calc atack state and new atack time
        int attackAnim = this.getData<CQueuePassiveTowerData>().atackAnimBack;
        int attackFrame = this.getData<CQueuePassiveTowerData>().atackFrame;
        // If the tower is already mid-attack or spinning, the catch becomes an angry state.
        bool angry = multiAttack || 
            getCurAnim() == this.getData<CQueuePassiveTowerData>().atackAnimBack ||
            getCurAnim() == this.getData<CQueuePassiveTowerData>().atackAnimFront;
        CStateData data;

        if (angry)
        {
            // An angry state fires 1 frame's time before the shell's arrival, at speed 1.
            data = new CStateData(true, 
                                  shell.calcMoveTime() - getAnimTime(attackAnim) * 1.0f,
                                  1.0f);
        }
        else
        {
            if (atacks.Count == 0)
            {
                // The first normal catch fires attackFrame frames before arrival, at speed 2. For
                // example, move time 1.0, frame time 0.1 and attackFrame 3 give leftTime 0.7.
                data = new CStateData(false, 
                                      shell.calcMoveTime() - getAnimTime(attackAnim) * attackFrame,
                                      2.0f);
            }
            else
            {
                // calc atackTime
                float beginTime = atacks.Last.Value.leftTime + 
                    getAnimSumTime(attackAnim) * atacks.Last.Value.animSpeed;
                // beginTime is when the last scheduled animation would finish.
                float atackTime = shell.calcMoveTime() - getAnimTime(attackAnim) * attackFrame;

                // calc data
                if (atackTime < beginTime)
                {
                    // A catch that would start before the last animation finishes becomes angry
                    // instead.
                    data = new CStateData(true, 
                                          shell.calcMoveTime() - getAnimTime(attackAnim) * 1.0f,
                                          1.0f);
                }
                else
                {
                    // A catch that fits after the previous one stays normal, at speed 1.
                    data = new CStateData(false, atackTime, 1.0f);
                }
            }
        }

        // Entries are appended, so `atacks` is walked in scheduling order.
        atacks.AddLast(data);
    }

    public override void saveToStream(BinaryWriter bin, bool editorSave)
    {
        base.saveToStream(bin, editorSave);
        saveAnimate(bin, editorSave);

        // shells
        if (!editorSave)
        {
            // Shell ids are written in FIFO order for postLoad to rebuild the queue.
            bin.Write(shells.Count);
            LinkedListNode<CQueueShell> node = shells.First;

            while (node != null)
            {
                // save shell
                bin.Write(node.Value.getId());
                node = node.Next;
            }
        }
        else
        {
            // Editor saves store zero shells.
            bin.Write(0);
        }

        // last target
        Utils.writeVector2(bin, lastTarget);

        // atacks
        bin.Write(atacks.Count);
        LinkedListNode<CStateData> attackNode = atacks.First;

        while (attackNode != null)
        {
            // Fields are written as angry, leftTime, animSpeed, matching the CStateData
            // constructor order in loadFromStream.
            bin.Write(attackNode.Value.angry);
            bin.Write(attackNode.Value.leftTime);
            bin.Write(attackNode.Value.animSpeed);

            attackNode = attackNode.Next;
        }
    }

    public override void loadFromStream(BinaryReader bin, int version)
    { 
        base.loadFromStream(bin, version);
        loadAnimate(bin, version);

        // shells
        shellsIds = new int[bin.ReadInt32()];

        for (int i = 0; i < shellsIds.Length; i++)
        {
            shellsIds[i] = bin.ReadInt32();
        }

        // atacks
        if (version >= 7)
        {
            // Streams before version 7 hold no lastTarget or states, so these keep their defaults.
            lastTarget = Utils.readVector2(bin);
            int count = bin.ReadInt32();

            for (int i = 0; i < count; i++)
            {
                atacks.AddLast(new CStateData(bin.ReadBoolean(), 
                                              bin.ReadSingle(), bin.ReadSingle()));
            }
        }
    }

    public override void postLoad()
    {
        base.postLoad();

        // clear shells list
        if (shells.Count > 0)
        {
            // Shells already held before postLoad are reported, released and dropped before the
            // saved ones are restored.
            error("shells count > 0");

            while (shells.First != null)
            {
                shells.First.Value.release();
                shells.RemoveFirst();
            }
        }

        for (int i = 0; i < shellsIds.Length; i++)
        {
            // Lookups by bare id that come back null are reported and left out of the queue.
            shells.AddLast((CQueueShell)getLevel().findParty(shellsIds[i]));

            if (shells.Last.Value == null)
            {
                error("shell not found");
                shells.RemoveLast();
            }
        }

        // The ids are needed only once, so they are dropped.
        shellsIds = null;
    }

    public Vector3 getTakeDelta()
    {
        int frontFrame = this.getData<CQueuePassiveTowerData>().positeFrameFront;
        int backFrame = this.getData<CQueuePassiveTowerData>().positeFrameBack;

        // x is the sprite centre. z is the average of the front and back launch frames' min Y.
        return new Vector3(getCenterX(), 
                           0, 
                           (getFrameMinY(frontFrame) + getFrameMinY(backFrame)) / 2);
    }

    //--------------------------------------------------------------------------
    // event
    //--------------------------------------------------------------------------
    protected override void onEnable()
    {
        base.onEnable();

        // On enable the tower goes back to idle and any spin stops.
        makeStay();
        multiAttack = false;
    }

    protected override void onDisable()
    {
        base.onDisable();

        // destroy willShells, return to owner
        while (willShells.Count > 0)
        {
            // Each pending shell is sent along the line from shell to tower. Its new target is 1.5
            // screen heights past the tower, so it is never taken.
            CQueueShell shell = willShells.First.Value;

            // calc coords
            Vector3 delta = getPosite() - willShells.First.Value.getPosite();

            // set target
            shell.setTarget(getPosite() + delta.normalized * Render.getHeight() * 1.5f);
            willShells.RemoveFirst();
        }

        // destroy willShells, shells
        while (shells.Count > 0)
        {
            // Held shells are released, not thrown.
            shells.First.Value.release();
            shells.RemoveFirst();
        }

        // destroy states
        atacks.Clear();
    }

    protected override void onChangePosite (ref Vector3    newPosite)
    {
        base.onChangePosite(ref newPosite);

        // The guard covers any call made before the constructor body assigns rotater.
        if (rotater != null)
        {
            rotater.setPosite(newPosite);
        }
    }

    //--------------------------------------------------------------------------
    // class CStateData
    //--------------------------------------------------------------------------
    private class CStateData
    {
        /// <summary>
        /// When true, this state plays the rotater spin instead of the facing attack.
        /// </summary>
        public bool angry;
        /// <summary>
        /// Seconds until the animation starts; counted down each unblocked frame.
        /// </summary>
        public float leftTime;
        /// <summary>
        /// The attack animation speed used when the state fires and when timing the next state.
        /// </summary>
        public float animSpeed;

        public CStateData(bool _angry, float _leftTime, float _animSpeed)
        {
            angry = _angry;
            leftTime = _leftTime;
            animSpeed = _animSpeed;
        }
    }
}
