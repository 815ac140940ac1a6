/*
 * Implements the base enemy on the hex grid: it follows a hex path to the target cup, takes
 * damage, and plays a death sequence before releasing itself. process runs once per frame. In MOVE
 * it steps toward targetPosite, scaled by slow, freeze aura and boss stride, and onTarget pops the
 * next hex when the target is reached. detectFinish runs on arrival and on every hex change and
 * handles reaching the cup. attack lowers HP and calls die, which chooses effects, gold and
 * collector events by death type; process then finishes the death and releases the creep. Freezing
 * takes willFreeze and then freeze, after which process steps through the freeze phases.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CCreep : CGridParty
{
    /// <summary>
    /// DEATH is the only negative value, so state below zero means dead and positive means alive;
    /// subclasses compare these ints directly.
    /// </summary>
    protected class E_STATE
    {
        public const int DEATH = -1;
        public const int MOVE = 1;
        public const int POSING = 2;
        public const int JUMP = 3;
        public const int FREEZE = 4;
        public const int BLOCK = 5;
    }

    /// <summary>
    /// STOP lasts from willFreeze until freeze; FULL is encased in snow; a hit turns FULL into
    /// BODY; MELT plays the snow melt before the creep resumes.
    /// </summary>
    private enum E_FREEZE_STATE
    {
        STOP,
        FULL,
        BODY,
        MELT
    }

    /// <summary>
    /// A hit slows the creep to 90% speed, and it recovers linearly over 1 s: slowKoef = 1 − 0.1 ×
    /// slowTime, so slowTime 0.5 gives 0.95.
    /// </summary>
    private const float SLOW_TIME = 1f;
    private const float SLOW_KOEF = 0.9f;
    /// <summary>
    /// Kick death spins at 720 degrees per second and flies at 8 hex lengths per second.
    /// </summary>
    private const float KICK_ROTATE = 720f;
    private const float KICK_SPEED = 8f;
    private const float BOSS_ANIM_MIN = 0.8f;
    private const float BOSS_ANIM_MAX = 4f;
    /// <summary>
    /// Boss death animation speeds up from 0.8 to 4 over three seconds, about 1.067 per second.
    /// </summary>
    private const float BOSS_ANIM_ACCEL = (BOSS_ANIM_MAX - BOSS_ANIM_MIN) / 3f;

    protected int state;
    protected LinkedList<SHex> path;
    protected Vector2 targetPosite;
    protected int moveAnimIndex;
    protected bool accelAnimSupport;

    private float curHp;
    private float slowTime;
    private int wave;
    private int subWave;
    /// <summary>
    /// Index within the wave; release shifts later creeps down to keep it contiguous, and index 0
    /// triggers the collector's first-creep restart event.
    /// </summary>
    private int number;
    private float freezTime;
    private float freezeAuraTime;
    /// <summary>
    /// Movement multiplier from freeze auras: the lowest active value, reset to 1 when
    /// freezeAuraTime runs out.
    /// </summary>
    private float freezeAuraKoef;
    private float maxHp;
    /// <summary>
    /// State to return to after the freeze ends.
    /// </summary>
    private int preFreezeState;
    private E_DEATH deathType;

    private Vector3 kickPosite;
    private E_FREEZE_STATE freezeState;
    private CGuiHP guiHp;
    private CSprite boom;
    private CSprite freezeBody;
    private CSprite freezeSnow;
    private CHearts hearts;
    private Vector3 deltaGuiHp;
    private float speed;
    private float slowKoef;
    private bool boss;

    public CCreep(CLevel _level, string dataName)
        : base(_level, dataName)
    {
        // HP bar width is 70% of the sprite width; the offset shifts it left by its centre and
        // raises it on z to the main frame's top.
        guiHp = new CGuiHP(getSizeX() * 0.7f);
        guiHp.setPercent(1f);
        guiHp.setGraphics(_level.getFrontGraphics());
        deltaGuiHp = new Vector3(-guiHp.getCenterX(), 0f, getFrameMaxY(getMainFrame()));
        deltaGuiHp.y = 0f;

        boom = new CSprite(DB.DEATH_BIN, DB.DEATH_PNG);
        boom.setGraphics(getLevel().getFrontGraphics());
        setGraphics(_level.getFrontGraphics());
        maxHp = getData<CCreepData>().hp;
        curHp = maxHp;
        speed = getData<CCreepData>().speed;
        boss = getData<CCreepData>().boss;
        slowKoef = 1f;
        freezeBody = new CSprite(DB.BONUSES_BIN, DB.BONUSES_PNG);
        freezeBody.setGraphics(getLevel().getFrontGraphics());
        freezeBody.setFrame(getData<CCreepData>().freezeFrame);
        freezeSnow = new CSprite(DB.BONUSES_BIN, DB.BONUSES_PNG);
        freezeSnow.setGraphics(getLevel().getFrontGraphics());
        hearts = new CHearts();
        hearts.setGraphics(getLevel().getFrontGraphics());

        repeatPosite();
        state = E_STATE.MOVE;
        moveAnimIndex = addAnimFBRL(
            getData<CCreepData>().moveAnimFront,
            getData<CCreepData>().moveAnimBack,
            getData<CCreepData>().moveAnimRight,
            getData<CCreepData>().moveAnimLeft
        );

        // Tint only when the data colour differs from white.
        if (getData<CCreepData>().color != Color.white)
            setColor(getData<CCreepData>().color);

        // When set, animation speed follows movement speed in process; subclasses can clear it.
        accelAnimSupport = true;
        freezeAuraKoef = 1f;
    }

    public override void release()
    {
        // The guard makes repeated release calls harmless.
        if(!isReleased())
        {
            base.release();
            guiHp.release();
            boom.release();
            freezeBody.release();
            freezeSnow.release();
            hearts.release();
            LinkedListNode<IParty> it = getLevel().getPartys(E_PARTY.CREEP).First;
            while(it != null)
            {
                CCreep creep = ((CCreep)it.Value);
                // Keeps wave numbering contiguous: with numbers 0–4, releasing 2 turns 3 and 4
                // into 2 and 3.
                if (!creep.isReleased() && creep.wave == wave && creep.number > number)
                {
                    creep.number--;
                }
                it = it.Next;
            }
            // Setting DEATH after release makes isDied true and stops movement and pathing.
            state = E_STATE.DEATH;
        }
    }

    public int getMainFrame() { return getData<CCreepData>().mainFrame; }
    public void setWave(int _wave, int _subWave, int _number) { wave = _wave; subWave = _subWave; number = _number;  }
    public int getWave() { return wave; }
    public int getSubWave() { return subWave; }
    /// <summary>
    /// Scales both values so the HP percentage is unchanged, e.g. 50/100 × 2 = 100/200.
    /// </summary>
    public void multiplyMaxHp(float koef) { curHp *= koef;  maxHp *= koef; }
    public void restartMove()
    {
        // Dead creeps never repath.
        if (state >= 0)
        {
            if(onFindPath())
            {
                // The head is dropped when other hexes remain, so onTarget aims past it.
                if(path.Count > 1)
                    path.RemoveFirst();
                // Only MOVE picks a new target here; other states such as BLOCK keep their own
                // handling.
                if (state == E_STATE.MOVE)
                    onTarget();
            }
            else
            {
                // With no path the creep is logged and released.
                error("Can't find path");
                release();
            }
            if (number == 0)
                getLevel().getGame().getCollector().onFirstCreepRestart(this);
        }
    }

    public override void draw()
    {
        if (state >= 0)
        {
            // While frozen the normal sprite, HP bar and hearts are hidden; the body appears in
            // BODY once the snow animation passes frame 0, and snow shows while FULL, MELT or its
            // animation runs.
            if (state != E_STATE.FREEZE)
            {
                base.draw();
                guiHp.draw();
                hearts.draw();
            }
            else
            {
                if (freezeState == E_FREEZE_STATE.BODY && freezeSnow.getCurAnimFrame() >= 1)
                {
                    freezeBody.draw();
                    guiHp.draw();
                }
                if (freezeState == E_FREEZE_STATE.FULL || freezeState == E_FREEZE_STATE.MELT || !freezeSnow.isAnimEnded())
                {
                    // During melt the creep sprite comes back from snow frame 1 on.
                    if (freezeState == E_FREEZE_STATE.MELT && freezeSnow.getCurAnimFrame() >= 1)
                        base.draw();
                    freezeSnow.draw();
                }
            }
        }
        else if (state == E_STATE.DEATH)
        {
            // Kick and boss deaths animate the creep itself; invisible death shows the creep until
            // its animation ends plus the boom; other deaths show only the boom.
            if (deathType == E_DEATH.KICK || deathType == E_DEATH.BOSS)
                base.draw();
            else if (deathType == E_DEATH.INVISIBLE)
            {
                if (!isAnimEnded())
                    base.draw();
                boom.draw();
            }
            else
                boom.draw();
        }
        else
        {
            base.draw();
        }
    }

    public override void process()
    {
        // Base processing is skipped while frozen.
        if(state != E_STATE.FREEZE)
            base.process();
        freezeBody.process();
        freezeSnow.process();
        hearts.process();
        // The aura stays active only while freezeAura keeps refreshing the timer; on expiry the
        // multiplier resets and the hearts stop.
        if(freezeAuraTime > 0)
        {
            freezeAuraTime -= Timer.delta;
            if(freezeAuraTime <= 0)
            {
                freezeAuraKoef = 1f;
                hearts.stop();
            }
        }
        if (state == E_STATE.MOVE)
        {
            if(slowTime > 0)
            {
                slowTime -= Timer.delta;
                if(slowTime > 0)
                {
                    // Only set while slowTime is positive; the next frame with no slow time left
                    // resets the factor to 1.
                    slowKoef = 1f - (1f - SLOW_KOEF) * (slowTime / SLOW_TIME);
                }
            }
            else
            {
                slowKoef = 1f;
            }
            if(accelAnimSupport)
                setAnimSpeed(getSpeed() * freezeAuraKoef * slowKoef / speed);
            // World units per frame: speed in hexes per second × delta × hex length × slow × aura.
            float movement = getSpeed() * Timer.delta * getGrid().getHexLength() * slowKoef * freezeAuraKoef;
            if (isBoss())
            {
                // Bosses stride: double movement on frames 0–2 and 6–8, none on other frames.
                int frame = getCurAnimFrame();
                if( (frame >= 0 && frame < 3) ||
                    (frame >= 6 && frame < 9))
                    movement = movement * 2f;
                else
                    movement = 0f;
            }

            // Snapping onto a target within one step avoids overshoot. detectFinish may kill the
            // creep, so onTarget runs only if it is still in MOVE.
            if ((getPosite2() - targetPosite).magnitude <= movement)
            {
                setPosite2(targetPosite);
                if(!detectFinish())
                    if(state == E_STATE.MOVE)
                        onTarget();
            }
            else
            {
                setPosite2(getPosite2() + (targetPosite - getPosite2()).normalized * movement);
            }
        }
        else if (state == E_STATE.DEATH)
        {
            // Effect deaths wait for the boom animation and then release.
            if (deathType == E_DEATH.BOOM || deathType == E_DEATH.ELECTRO || deathType == E_DEATH.INVISIBLE)
            {
                boom.process();
                if (boom.isAnimEnded())
                {
                    release();
                }
            }
            else if (deathType == E_DEATH.KICK)
            {
                // Kick death spins and flies toward kickPosite, releasing once within one step.
                setRotate2(getRotate2() + KICK_ROTATE * Timer.delta);
                float mov = KICK_SPEED * Timer.delta * getGrid().getHexLength();
                if ((getPosite() - kickPosite).magnitude <= mov)
                {
                    release();
                }
                else
                {
                    setPosite(getPosite() + (kickPosite - getPosite()).normalized * mov);
                }
            }
            else if (deathType == E_DEATH.BOSS)
            {
                // At peak speed the boss becomes a BOOM death, which is when the kill count, gold
                // and collector kill are recorded, since die skipped them for BOSS.
                setAnimSpeed(getAnimSpeed() + BOSS_ANIM_ACCEL * Timer.delta);
                if (getAnimSpeed() >= BOSS_ANIM_MAX)
                {
                    die(E_DEATH.BOOM);
                    getLevel().getGame().getCollector().onCreepKill(this, null);
                }
            }
        }
        else if (state == E_STATE.FREEZE)
        {
            if (freezeState == E_FREEZE_STATE.FULL || freezeState == E_FREEZE_STATE.BODY)
            {
                freezTime -= Timer.delta;
                if (freezTime <= 0)
                {
                    // Expiry from FULL starts the melt animation; expiry from BODY restores the
                    // previous state directly.
                    if (freezeState == E_FREEZE_STATE.FULL)
                    {
                        freezeState = E_FREEZE_STATE.MELT;
                        freezeSnow.setAnim(5);
                        freezeSnow.playAnim();
                    }
                    else
                    {
                        state = preFreezeState;
                    }
                }
            }
            else if(freezeState == E_FREEZE_STATE.MELT)
            {
                if(freezeSnow.isAnimEnded())
                {
                    // After the melt the previous state returns and a melting snowball is spawned
                    // at the creep.
                    state = preFreezeState;
                    CSnowball snow = new CSnowball(getLevel(), string.Empty);
                    snow.activate();
                    snow.setPosite(getPosite());
                    snow.melt();
                }
                else if(freezeSnow.getCurAnimFrame() >= 4)
                {
                    // From melt frame 4 the snow is moved to just above the creep's Y; willFreeze
                    // had placed it just below.
                    freezeSnow.setPositeY(getPositeY() + 0.01f);
                }
            }
        }
    }

    /// <summary>
    /// Returns true only when this hit kills. E.g. damage 10 with multiplier 2 and roll 1.1 takes
    /// 22 HP; stable levels use no roll.
    /// </summary>
    public virtual bool attack(float damage, CShell shell)
    {
        // Each hit restarts the full slow.
        slowTime = SLOW_TIME;
        getLevel().getGame().getCollector().onFirstCreepAttack(this);
        if(getLevel().getModesMgr().isDamageEnabled())
        {
            damage = damage * getLevel().getModesMgr().getDamageMultiply();
        }
        curHp -= damage * (getLevel().isStabil() ? 1f : Rand.getFloat(0.85f, 1.15f));
        guiHp.setPercent(getPercentHp());
        onAttack();
        // A hit on a creep fully encased in snow cracks it into the BODY phase.
        if(state == E_STATE.FREEZE && freezeState == E_FREEZE_STATE.FULL)
        {
            freezeState = E_FREEZE_STATE.BODY;
            freezeSnow.playAnim();
        }
        // state > 0 keeps a dead creep from dying again. Bosses start the BOSS death, whose kill
        // is reported when it ends.
        if (curHp <= 0f && state > 0)
        {
            if(isBoss())
            {
                die(E_DEATH.BOSS);
            }
            else
            {
                die(E_DEATH.BOOM);
                getLevel().getGame().getCollector().onCreepKill(this, shell);
            }
            return true;
        }

        return false;
    }

    public float getPercentHp()
    {
        return curHp / maxHp;
    }

    public float getHp() { return curHp; }
    public bool isDied() { return state < 0; }
    public override E_PARTY getType() { return E_PARTY.CREEP; }
    public override bool isBuildBlock() { return false; }
    public int getGold() { return getData<CCreepData>().gold; }
    public Vector2 getTarget() { return targetPosite; }
    public virtual bool isReshell() { return false; }
    public virtual bool isKick() { return false; }
    public virtual bool isBoss() { return boss; }
    public LinkedList<SHex> getPath() { return path; }

    /// <summary>
    /// Stores the duration every time, but enters FULL only after willFreeze has set FREEZE.
    /// </summary>
    public void freeze(float time)
    {
        if (state == E_STATE.FREEZE)
        {
            freezeState = E_FREEZE_STATE.FULL;
        }
        freezTime = time;
    }

    public void willFreeze()
    {
        // Ignored for dead or already frozen creeps, so the saved previous state is never FREEZE
        // itself.
        if (state >= 0 && state != E_STATE.FREEZE)
        {
            preFreezeState = state;
            state = E_STATE.FREEZE;
            freezeState = E_FREEZE_STATE.STOP;
            freezeSnow.setAnim(6);
            freezeSnow.setPosite2(getPositeX(), getPositeY() - 0.01f);
            freezeBody.setPosite2(getPositeX(), getPositeY() + 0.01f);
        }
    }

    public virtual E_SEARCH getSearch()
    {
        return E_SEARCH.SIMPLE;
    }

    /// <summary>
    /// The strongest (lowest) factor wins while the aura is active; the timer lasts 0.5 s plus two
    /// frames, so calling it every frame keeps it running.
    /// </summary>
    public void freezeAura(float koef)
    {
        freezeAuraKoef = Mathf.Min(koef, freezeAuraKoef);
        freezeAuraTime = 0.5f + Timer.delta * 2;
        hearts.start();
    }

    public void die(E_DEATH _deathType)
    {
        deathType = _deathType;
        state = E_STATE.DEATH;
        setAnimSpeed(1f);
        // INVISIBLE, BOSS and CUPPED deaths give no level kill count and no gold effect.
        if (deathType != E_DEATH.INVISIBLE && deathType != E_DEATH.BOSS && deathType != E_DEATH.CUPPED)
        {
            getLevel().onCreepKill();
            CGoldEffect gold = new CGoldEffect(getLevel(), string.Empty);
            gold.setTarget(this);
            gold.activate();
        }

        if (deathType == E_DEATH.INVISIBLE)
        {
            boom.setPosite(getPositeX(), getPositeY() - 0.01f, getPositeZ());
            boom.setAnim(3);
            boom.playAnim(false);
        }
        else if(deathType == E_DEATH.BOOM)
        {
            boom.setPosite(getPosite());
            if(isBoss())
                boom.setAnim(5);
            else
                boom.setAnim(0);
            boom.playAnim(false);
            // Both sounds set means a coin flip between them, one set means that one, and neither
            // means the default enemy sound.
            if(!string.IsNullOrEmpty(getData<CCreepData>().deathSound1) && !string.IsNullOrEmpty(getData<CCreepData>().deathSound2))
            {
                if (Rand.getBool())
                    Fwk.getSndMgr().playSound(getData<CCreepData>().deathSound1);
                else
                    Fwk.getSndMgr().playSound(getData<CCreepData>().deathSound2);
            }
            else if(!string.IsNullOrEmpty(getData<CCreepData>().deathSound1) && string.IsNullOrEmpty(getData<CCreepData>().deathSound2))
            {
                Fwk.getSndMgr().playSound(getData<CCreepData>().deathSound1);
            }
            else if (string.IsNullOrEmpty(getData<CCreepData>().deathSound1) && !string.IsNullOrEmpty(getData<CCreepData>().deathSound2))
            {
                Fwk.getSndMgr().playSound(getData<CCreepData>().deathSound2);
            }
            else
            {
                Fwk.getSndMgr().playSound(DB.ENEMY_DEAD_SND);
            }
        }
        else if (deathType == E_DEATH.ELECTRO)
        {
            boom.setPosite(getPosite());
            boom.setAnim(1);
            boom.playAnim(false);
            boom.setTransform(getTransform());
            getLevel().getGame().getCollector().onCreepKill(this, null);
        }
        else if (deathType == E_DEATH.KICK)
        {
            // Random angle within ±π/6 rad (±30°); the fly target is one screen width away in x
            // and z.
            float angle = Rand.getFloat(-0.5235988f, 0.5235988f);
            kickPosite.y = getPositeY();
            kickPosite.z = getPositeZ() + Render.getWidth() * Mathf.Cos(angle);
            kickPosite.x = getPositeX() + Render.getWidth() * Mathf.Sin(angle);
            getLevel().getGame().getCollector().onCreepKill(this, null);
        }
        else if (deathType == E_DEATH.BOSS)
        {
            setAnim(getData<CCreepData>().deathBossAnim);
            playAnim(true);
            setAnimSpeed(BOSS_ANIM_MIN);
        }
        else if(deathType == E_DEATH.CUPPED)
        {
            // Reaching the cup releases the creep at once, with no death animation.
            release();
        }
    }

    public override Vector3 getSize()
    {
        // While FULL or BODY, size and bounds come from the visible overlay sprite.
        if (state == E_STATE.FREEZE)
        {
            if (freezeState == E_FREEZE_STATE.FULL)
            {
                return freezeSnow.getSize();
            }
            else if (freezeState == E_FREEZE_STATE.BODY)
            {
                return freezeBody.getSize();
            }
        }
        return base.getSize();
    }

    public override Vector3 getMin()
    {
        if (state == E_STATE.FREEZE)
        {
            if (freezeState == E_FREEZE_STATE.FULL)
            {
                return freezeSnow.getMin();
            }
            else if (freezeState == E_FREEZE_STATE.BODY)
            {
                return freezeBody.getMin();
            }
        }
        return base.getMin();
    }

    public override void saveToStream(BinaryWriter bin, bool editorSave)
    {
        base.saveToStream(bin, editorSave);
        // Save and load must keep the same field order.
        bin.Write(state);
        bin.Write(wave);
        bin.Write(number);
        bin.Write(slowTime);
        bin.Write(subWave);
        bin.Write(curHp);
        bin.Write(maxHp);
        bin.Write(preFreezeState);
        bin.Write((int)freezeState);
        bin.Write(freezTime);
    }

    public override void loadFromStream(BinaryReader bin, int version)
    {
        base.loadFromStream(bin, version);
        state = bin.ReadInt32();
        wave = bin.ReadInt32();
        number = bin.ReadInt32();
        slowTime = bin.ReadSingle();
        // Streams below version 17 carry only the first four fields; the rest keep their
        // constructor values.
        if (version >= 17)
        {
            subWave = bin.ReadInt32();
            curHp = bin.ReadSingle();
            maxHp = bin.ReadSingle();
            preFreezeState = bin.ReadInt32();
            freezeState = (E_FREEZE_STATE)bin.ReadInt32();
            freezTime = bin.ReadSingle();
            guiHp.setPercent(getPercentHp());
        }
    }

    protected virtual void onAttack()
    {
    }

    protected virtual bool onFindPath()
    {
        path = new LinkedList<SHex>();
        // The base path always leads to the target cup, using getSearch's mode.
        return getLevel().getGraph().calcPath(getHex(), getLevel().getTargetCupHex(), path, getSearch());
    }

    protected virtual float getSpeed()
    {
        return speed;
    }

    protected virtual void onTarget()
    {
        // The tutorial is offered only in store level 5, when a creep is three path hexes out,
        // gold is under 60, the freeze bonus button exists, freeze mode is off and autoFire is
        // off.
        if ( path.Count == 3 && 
                getLevel().getGold() < 60 && 
                getLevel().getGame().getStore().getCurLevel() == 5 &&
                getLevel().getGui().getBonuses().findButton(typeof(CFreezeBonus)) != null &&
                !getLevel().getModesMgr().isFreezeEnabled() &&
                !getLevel().getGame().getTutors().autoFire)
        {
            getLevel().addTutorial(typeof(CAutoFreezeTutorial));
        }
        // Needs a non-empty path. The target is the hex centre plus a random offset of up to a
        // third of a hex length, e.g. within ±1 when the hex length is 3.
        targetPosite = getLevel().getGraph().fromHex(path.First.Value);
        float angel = Rand.getFloat(0, 2 * Mathf.PI);
        float len = Rand.getFloat(-getGrid().getHexLength() / 3, getGrid().getHexLength() / 3);
        targetPosite.x += len * Mathf.Cos(angel);
        targetPosite.y += len * Mathf.Sin(angel);
        path.RemoveFirst();
        // The current frame is restored after turning so the walk cycle does not restart.
        int frame = getCurAnimFrame();
        rotateAnim(moveAnimIndex, Utils.calcAngleDeg(getPosite2(), targetPosite));
        playAnim(true);
        setAnimFrame(frame);
        state = E_STATE.MOVE;
    }

    protected override void onChangeHex(ref SHex newHex)
    {
        base.onChangeHex(ref newHex);
        // Every hex change checks whether a cup was reached.
        detectFinish();
    }

    protected override void onChangePosite(ref Vector3 posite)
    {
        base.onChangePosite(ref posite);
        // The HP bar and hearts follow the creep; the hearts sit at 85% of its max Y.
        guiHp.setPosite(posite + deltaGuiHp);
        hearts.setPosite(posite.x, posite.y, posite.z + getMaxY() * 0.85f);
    }
    
    /// <summary>
    /// Returns true on the cup hex or the target cup hex. On the cup a boss costs all lives;
    /// another creep costs one life unless a CCup (exact type) there reports lowArmor, in which
    /// case it just explodes. On the target cup hex every CFakeCup there is dumped.
    /// </summary>
    private bool detectFinish()
    {
        if (state >= 0)
        {
            if (getHex() == getLevel().getCupHex())
            {
                if(isBoss())
                {
                    getLevel().getGame().getCollector().onCreepWin(this);
                    getLevel().loseAllLifes();
                    die(E_DEATH.CUPPED);
                }
                else
                {
                    bool loseLife = true;
                    LinkedListNode<IGridParty> it = getLevel().getGrid().getPartys(getLevel().getTargetCupHex()).First;
                    while(it != null)
                    {
                        if (it.Value.GetType() == typeof(CCup))
                        {
                            loseLife = !((CCup)it.Value).lowArmor();
                            break;
                        }
                        it = it.Next;
                    }
                    
                    if(loseLife)
                    {
                        getLevel().loseLife();
                        die(E_DEATH.CUPPED);
                    }
                    else
                    {
                        die(E_DEATH.BOOM);
                    }
                    getLevel().getGame().getCollector().onCreepWin(this);
                }
                return true;
            }
            else if (getHex() == getLevel().getTargetCupHex())
            {
                LinkedListNode<IGridParty> it = getLevel().getGrid().getPartys(getLevel().getTargetCupHex()).First;
                while (it != null)
                {
                    if (it.Value.GetType() == typeof(CFakeCup))
                        ((CFakeCup)it.Value).dump();
                    it = it.Next;
                }
                return true;
            }
        }
        return false;
    }
}
