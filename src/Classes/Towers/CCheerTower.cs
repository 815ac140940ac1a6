/*
 * Runs cheer towers, which pulse a freeze aura every 0.5 s to every creep found within their
 * radius. The pulse factor is 1/aura. All activated cheer towers share the static `cheers` list,
 * and only its head counts down and plays the cheer sound, so one cheer plays at a time. activate
 * must come before release for the list to stay in step, since release removes only an activated
 * tower. While unblocked, the tower picks a new random pose each time its animation ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class CCheerTower : CBlockTower
{
    //--------------------------------------------------------------------------
    // exported
    //--------------------------------------------------------------------------
    public CCheerTower(CLevel _level, string _dataName)
        : base(_level, _dataName)
    {
        // initialize reload, sound time
        reloadTime = Rand.getFloat(0f, 0.5f);
        // The first cheer waits 3–5 s, counted only while this tower heads `cheers`.
        soundTime = Rand.getFloat(3f, 5f);
        // play anim
        playRandomAnim();
    }

    public override void activate()
    {
        base.activate();
        
        // add to cheers
        cheers.AddLast(this);
    }

    public override void release()
    {
        // check for release
		if (!isReleased())
		{		
				// Only activate adds to `cheers`, so removal happens only for an activated tower.
				base.release();
			
				// check for activated
				if (isActivated())
				{
					// remove from cheers
       		 	cheers.Remove(this);	
				}
		}
    }

    public override void pauseOn()
    {
        base.pauseOn();

        // try cheer pause
        if (sound != null && sound.isPlaying())
            sound.pause();
    }

    public override void pauseOff()
    {
        base.pauseOff();

        // try cheer resume
        if (sound != null && sound.isPaused())
            sound.resume();
    }
    
    public override void process()
    {
        base.process();

        // check for blocked
        if (!isBlocked())
        {
            // try play cheer sound
            if (cheers.Count > 0 && cheers.First.Value == this)
            {
                // The countdown runs only while no cheer is sounding, so the 3–5 s gap starts
                // after the previous cheer ends.
                if (sound == null || !sound.isPlaying())
                {
                    soundTime -= Timer.delta;

                    if (soundTime <= 0)
                    {
                        sound = Fwk.getSndMgr().playSound(DB.CHEER_SND);
                        soundTime = Rand.getFloat(3f, 
                                                  5f);
                    }
                }
            }

            // process reload counter
            reloadTime += Timer.delta;

            // Reload time advances at plain Timer.delta here; the cheer tower does not use an
            // accel aura.
            if (reloadTime >= 0.5f)
            {
                // calc reload time
                reloadTime = reloadTime % 0.5f; 

                // This guard wraps a negative remainder back into [0, 0.5). Otherwise the modulo
                // keeps the overshoot: 0.62 becomes 0.12, so the next pulse comes 0.38 s later.
                if (reloadTime < 0)
                    reloadTime += 0.5f;

                // calc freezeAura
                float freezeAura = 1.0f / this.getData<CCheerTowerData>().aura;

                // find all creeps
                LinkedListNode<IGridParty> node = getLevel().getGrid().findAllTargets(this.getData<CCheerTowerData>().radius, new CFindCreep(getPosite2())).First;

                // With aura 2, freezeAura is 0.5. Each node is cast to CCreep, which relies on
                // CFindCreep returning only creeps.
                while (node != null)
                {
                    // freeze creep
                    ((CCreep)node.Value).freezeAura(freezeAura);

                    node = node.Next;
                }
            }

            // change random anim
            if (isAnimEnded())
                playRandomAnim();
        }
    }

    //--------------------------------------------------------------------------
    // private
    //--------------------------------------------------------------------------
    private float reloadTime;
    private float soundTime;
    /// <summary>
    /// This list is shared by all cheer towers. When its head is released, the next tower takes
    /// over the sound countdown.
    /// </summary>
    private static LinkedList<CTower> cheers = new LinkedList<CTower>();
    private CSound sound;

    private void playRandomAnim()
    {
        // set random anim
        if (this.getData<CCheerTowerData>().poserAnim3 >= 0)
        {
            // Any result other than 0 or 1 falls to the third pose.
            int poserIndex = Rand.getUInt(3);

            if (poserIndex == 0)
                setAnim(this.getData<CCheerTowerData>().poserAnim1);
            else if (poserIndex == 1)
                setAnim(this.getData<CCheerTowerData>().poserAnim2);
            else
                setAnim(this.getData<CCheerTowerData>().poserAnim3);
        }
        else
        {
            // With no third pose (poserAnim3 below zero), the choice is a coin flip between two.
            if (Rand.getBool())
                setAnim(this.getData<CCheerTowerData>().poserAnim1);
            else
                setAnim(this.getData<CCheerTowerData>().poserAnim2);
        }
 
        // set random transform (not for Cheer-2)
        if (getDataName() == "cheer_tower2")
        {
            // "cheer_tower2" is never mirrored. Other cheer towers are mirrored half the time.
            setTransform(E_TRANSFORM.NONE);
        }
        else
        {
            if (Rand.getBool())
                setTransform(E_TRANSFORM.NONE);
            else
                setTransform(E_TRANSFORM.MIRROR);
        }

        // play built anim
        playAnim();       
    }
}
