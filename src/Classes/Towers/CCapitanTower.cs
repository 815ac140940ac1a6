/*
 * A stationary tower that gives an acceleration aura to each other tower in its radius that is not
 * exactly a CCapitanTower, and plays an occasional ambient sound. updateAura takes the aura off
 * the towers it last boosted and, unless blocked, finds the towers in range again and boosts them;
 * it runs on activation, load, hex change, block and unblock. A static list of active captains
 * lets only the first one play the sound, at random 3 to 5 second gaps, pausing and resuming it
 * with the game.
 */
using UnityEngine;
using System.Collections.Generic;

public class CCapitanTower : CStayTower {

	/// <summary>
	/// Shared by every captain: activate adds this tower, and release removes it only if it was
	/// activated.
	/// </summary>
	static LinkedList <CTower> capitans = new LinkedList <CTower> ();
	LinkedList<IGridParty> auraTowers;
	CSound sound;
	float soundTime;

	//-----------------------------------------------------class CCapitanTower
	public CCapitanTower(CLevel _level, string dataName) : base(_level, dataName) {
		soundTime = Rand.getFloat(3.0f, 5.0f);
		auraTowers = new LinkedList<IGridParty>();
	}

	//-----------------------------------------------------~CCapitanTower
	public override void release() {
		if(!isReleased()) {
			base.release();

			// Each boosted tower loses this aura, so none keeps a boost from a released captain.
			if(isActivated()) {
				var node = auraTowers.First;
				while(node != null) {
					((CTower)node.Value).removeAccelAura(this);
					node = node.Next;
				}

                capitans.Remove (this);
			}
		}
	}

	//-----------------------------------------------------activate
	public override void activate() {
		base.activate();
		updateAura();

        capitans.AddLast (this);
	}

    //-----------------------------------------------------pauseOn
    public override void pauseOn() {
        base.pauseOn();
        if(sound != null && sound.isPlaying()) {
            sound.pause();
        }
    }

    //-----------------------------------------------------pauseOff
    public override void pauseOff() {
        base.pauseOff();
        if(sound != null && sound.isPaused()) {
            sound.resume();
        }
    }

    //-----------------------------------------------------process
    public override void process() {
		base.process();
        // Only the first captain in the shared list counts down and plays, so several captains do
        // not overlap their sound.
        if(!isBlocked() && capitans.Count > 0 && capitans.First.Value == this) {
            // The countdown runs only while no sound is playing, so the gap is measured after the
            // previous sound ends.
            if(sound == null || !sound.isPlaying()) {
                soundTime -= Timer.delta;
                if(soundTime <= 0.0f) {
                    sound = Fwk.getSndMgr().playSound(DB.CAPITAN_SND);
                    soundTime = Rand.getFloat(3.0f, 5.0f);
                }
            }
        }
	}

	//-----------------------------------------------------getWeightKoef
	public override float getWeightKoef() {
		return 0.0f;
	}

	//-----------------------------------------------------updateAura
	public void updateAura() {
		if(isActivated()) {
			// Clearing the old boosts first avoids giving the same tower the aura twice when the
			// list is rebuilt.
			if(auraTowers != null) {
				var node = auraTowers.First;
				while(node != null) {
					((CTower)node.Value).removeAccelAura(this);
					node = node.Next;
				}
				auraTowers.Clear();
			}

			if(!isBlocked()) {
				// A blocked captain skips this search, leaving the list empty and no tower
				// boosted.
				auraTowers = getGrid().findAllTargets(getData<CCapitanTowerData>().radius, new CFindTowers(getPosite2()));
				var node = auraTowers.First;
				while(node != null) {
					((CTower)node.Value).addAccelAura(getData<CCapitanTowerData>().auraKoef, this);
					node = node.Next;
				}
			}
		}
	}

	//-----------------------------------------------------postLoad
	public override void postLoad() {
		base.postLoad();
		updateAura();
	}

	//-----------------------------------------------------onChangeHex
	protected override void onChangeHex(ref SHex newHex) {
		base.onChangeHex(ref newHex);
		updateAura();
	}

	//-----------------------------------------------------onDisable
	protected override void onDisable() {
		base.onDisable();
		updateAura();
	}

	//-----------------------------------------------------onEnable
	protected override void onEnable() {
		base.onEnable();
		updateAura();
	}
	

	//---------------------------------------CFindTowers
	private class CFindTowers : CGridFinder {
		bool actual;

		//-----------------------------------------------------CFindTowers
		public CFindTowers(Vector2 pos) : base(pos) {
		}

		//-----------------------------------------------------setTarget
		public override void setTarget(IParty party) {
			base.setTarget(party);
			// Only exact CCapitanTower instances are excluded; any other tower counts for the
			// aura.
			actual = party.getType() == E_PARTY.TOWER && party.GetType() != typeof(CCapitanTower);
		}

		//-----------------------------------------------------isTargetActual
		public override bool isTargetActual() {
			return actual;
		}

		//-----------------------------------------------------getTargetPriority
		public override float getTargetPriority() {
			// Candidates are ordered by their distance from the search position.
			return getDistance();
		}

		//-----------------------------------------------------isHighAccuracy
		public override bool isHighAccuracy() {
			return false;
		}
	}
}
