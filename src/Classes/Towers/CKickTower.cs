/*
 * Runs a melee tower that hits one creep per reload. Reload time grows by Timer.delta times the
 * accel aura. When reload is full and a creep is in radius, it plays the attack animation toward
 * it and schedules the hit for attackFrame frames later. makeAttack kills kick-able creeps
 * outright, by electro or kick, and deals plain damage to others. After the hit the tower loops a
 * reload animation, then plays a reload end animation before returning to its idle pose.
 */
using UnityEngine;

public class CKickTower : CStayTower
{
    //--------------------------------------------------------------------------
    // enum
    //--------------------------------------------------------------------------
    private enum E_STATE
    {
        /// <summary>
        /// Idle stay pose, with no attack pending.
        /// </summary>
        WAIT,
        /// <summary>
        /// Looping reload circle animation after an attack.
        /// </summary>
        RELOAD,
        /// <summary>
        /// Attack animation running; the hit fires when attackLeftTime reaches zero.
        /// </summary>
        ATTACK,
        /// <summary>
        /// Hit delivered; waiting for the attack animation to end.
        /// </summary>
        POST_ATTACK,
        /// <summary>
        /// Reload end animation playing before the return to WAIT.
        /// </summary>
        POST_RELOAD
    }
  
    //--------------------------------------------------------------------------
    // private fields
    //--------------------------------------------------------------------------
    private float reloadTime;
    private float maxReloadTime;
    private int attackAnimIndex;
    private int reloadAnimCircleIndex;
    private int reloadAnimEndIndex;
    private E_STATE state;
    private float attackLeftTime;
    private CCreep target;
    /// <summary>
    /// This is radius in hexes turned into world units. It checks that the held target is still in
    /// reach at the moment of the hit.
    /// </summary>
    private float realRadius;

    //--------------------------------------------------------------------------
    // exported
    //--------------------------------------------------------------------------
    public CKickTower(CLevel _level, string dataName)
        : base(_level, dataName)
    {
        maxReloadTime    = this.getData<CKickTowerData>().reloadTime;
        // The first attack comes within 0.5 s. For example, with maxReloadTime 2 the start falls
        // in [1.5, 2]. A reload under 0.5 starts in [0, max].
        reloadTime        = Rand.getFloat(Mathf.Max(maxReloadTime - 0.5f, 0), maxReloadTime);

        attackAnimIndex        = addAnimFB(this.getData<CKickTowerData>().atackAnimFront, this.getData<CKickTowerData>().atackAnimBack);
        reloadAnimCircleIndex = addAnimOne(this.getData<CKickTowerData>().reloadAnimCircle);
        reloadAnimEndIndex    = addAnimOne(this.getData<CKickTowerData>().reloadAnimEnd);

        realRadius = getLevel().getGrid().getHexLength() * this.getData<CKickTowerData>().radius;
        state = E_STATE.WAIT;
    }

    public override void process()
    {
        base.process();
        
        // check for blocked
        if (!isBlocked())
        {
            // process reload counter
            reloadTime += Timer.delta * getAccelAura();

            if (reloadTime >= maxReloadTime)
            {
                // calc reload time
                reloadTime = reloadTime % maxReloadTime; 

                // This guard wraps a negative remainder back into [0, maxReloadTime). The modulo
                // keeps the overshoot, so frame timing does not drift the rhythm.
                if (reloadTime < 0)
                    reloadTime += maxReloadTime;

                // find target
                target = (CCreep)getGrid().findTarget(this.getData<CKickTowerData>().radius, new CFindCreep(getPosite2()));

                if (target != null)
                {
                    // update anims
                    rotateAnim(attackAnimIndex, Utils.calcAngleDeg(getPosite2(), 
                                                                   target.getPosite2()));
                    // Restarting at frame 0 makes attackLeftTime below measure from the animation
                    // start.
                    setAnimFrame(0);

                    // play attack anim
                    playAnim(false);

                    // start wait end animation 
                    attackLeftTime = this.getData<CKickTowerData>().attackFrame * getAnimTime(getCurAnim());

                    // if last tick make attack and wait again
                    if (state == E_STATE.ATTACK)
                        makeAttack();

                    // If the previous hit was still pending when reload completed again,
                    // makeAttack above fired it at once. This new attack then restarts the ATTACK
                    // state.
                    state = E_STATE.ATTACK;
                }
                else
                {
                    // With no target, the next search comes after 0.5 s of accelerated time
                    // instead of a full reload.
                    reloadTime = Mathf.Max(maxReloadTime - 0.5f, 0);

                    // The reload end animation starts only from RELOAD. WAIT and POST_ATTACK stay
                    // as they are.
                    if (state == E_STATE.RELOAD)
                    {
                        state = E_STATE.POST_RELOAD;
                        rotateAnim(reloadAnimEndIndex);

                        // play reload end anim
                        playAnim(false);
                    }
                }
            }
            else
            {                
                // This branch runs only on frames where the reload did not complete.
                if (state == E_STATE.ATTACK)
                {
                    // change attack left time
                    attackLeftTime = attackLeftTime - Timer.delta;

                    // make attack if need
                    if (attackLeftTime <= 0)
                        makeAttack();
                }
                else
                {
                    if (state == E_STATE.POST_ATTACK)
                    {
                        if (isAnimEnded())
                        {
                            // The tower loops the reload circle only after the attack animation
                            // has fully ended.
                            state = E_STATE.RELOAD;
                            rotateAnim(reloadAnimCircleIndex);

                            // play reload circle anim
                            playAnim(true);
                        }
                    }
                    else
                    {
                        if (state == E_STATE.POST_RELOAD && isAnimEnded())
                        {
                            // makeStay returns the tower to its idle pose.
                            state = E_STATE.WAIT;
                            makeStay();
                        }
                    }
                }
            }
        }
    }

    private void makeAttack()
    {
        // The state changes first, so the ATTACK branch in process cannot fire this hit a second
        // time.
        state = E_STATE.POST_ATTACK;

        // find target if need
        if (target != null && 
            (target.isReleased() || target.isDied() || 
             (target.getPosite2() - getPosite2()).magnitude > realRadius))
        {
            // A released, dead or out-of-reach target is replaced by a fresh search. If none is
            // found, no hit lands.
            target = (CCreep)getGrid().findTarget(this.getData<CKickTowerData>().radius, new CFindCreep(getPosite2()));
        }  

        // make attack
        if (target != null)
        {
            // Kick-able creeps die outright whatever their health; damage is ignored for them.
            if (target.isKick())
            {
                if (this.getData<CKickTowerData>().electro)
                {
                    Fwk.getSndMgr().playSound(DB.ELECTRO_SND);
                    target.die(E_DEATH.ELECTRO);
                }
                else
                {
                    Fwk.getSndMgr().playSound(DB.KICK_SND);
                    target.die(E_DEATH.KICK);
                }
            }
            else
            {
                // Non-kick creeps take the configured damage instead.
                target.attack(this.getData<CKickTowerData>().damage, null);
            }
        }
        else
        {
            // A missed swing gives back half a reload. With max 2 and reloadTime 0.3, it becomes
            // 1.3, so the next try comes sooner.
            reloadTime += maxReloadTime / 2;
        }
    }
}
