/*
 * Extends the line shell so it can fly to passive queue towers as well as creeps, be taken by one,
 * and remember each tower that has taken it. setTarget announces the shell to the tower through
 * willTargeting; on arrival onTarget hands it over with takeShell and adds the tower to
 * passiveTargets, while a shell with no tower target falls back to the creep behaviour. If the
 * target tower is released mid-flight, process re-aims at a party found by the same id or at the
 * old spot. Tower ids read from the stream become objects in postLoad.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class CQueueShell : CLineShell {

	CQueuePassiveTower targetTower;
	LinkedList<CQueuePassiveTower> passiveTargets;
	/// <summary>
	/// Set through markCrack and only read back through isCracked in this class.
	/// </summary>
	bool cracked;
	int targetTowerId;
	/// <summary>
	/// Holds the ids between loadFromStream and postLoad, which turns them into towers and clears
	/// the array.
	/// </summary>
	int[] passiveTargetsIds;

	//-----------------------------------------------------class CQueueShell
	public CQueueShell(CLevel _level, string dataName) : base(_level, dataName) {
		setGraphics(_level.getFrontGraphics());
		passiveTargets = new LinkedList<CQueuePassiveTower>();
	}

	//-----------------------------------------------------setTarget
	public void setTarget(CQueuePassiveTower _passiveTarget) {
		targetTower = _passiveTarget;
		// Aims at the tower's position plus its take offset, the point where the tower receives
		// the shell.
		enableTargeting(_passiveTarget.getPosite() + _passiveTarget.getTakeDelta());
		targetTower.willTargeting(this);
	}

	//-----------------------------------------------------arrivedToTower
	public void arrivedToTower(CQueuePassiveTower _passiveTarget) {
		// The first tower to take the shell switches it to mainFrame2; loadFromStream does the
		// same for a non-empty list, so a restored shell looks the same.
		if(passiveTargets.Count == 0) {
			setFrame(getData<CQueueShellData>().mainFrame2);
		}

		disableTargeting();
		_passiveTarget.takeShell(this);
		passiveTargets.AddLast(_passiveTarget);
	}

	//-----------------------------------------------------draw
	public override void draw() {
		// The shell is drawn only while it flies; while a tower holds it, it is not drawn.
		if(isTargeting()) {
			base.draw();
		}
	}

	//-----------------------------------------------------process
	public override void process() {
		base.process();
		if(targetTower != null && targetTower.isReleased()) {
			var towerParty = getLevel().findParty(E_PARTY.TOWER, targetTower.getId());
			Vector3 targetPosite = new Vector3(targetTower.getPositeX(), targetTower.getPositeY(), 0.0f);
			disableTargeting();
			// If no queue tower has the old id, the shell flies to the released tower's ground
			// spot as a plain point, where the base onTarget releases it.
			if(towerParty == null || towerParty.GetType() != typeof(CQueuePassiveTower)) {
				enableTargeting(targetPosite);
			} else {
				setTarget((CQueuePassiveTower)towerParty);
			}
		}
	}

	//-----------------------------------------------------checkTarget
	public bool checkTarget(CQueuePassiveTower queueTower) {
		// True when this tower has not taken the shell before.
		return !passiveTargets.Contains(queueTower);
	}

	//-----------------------------------------------------onTarget
	protected override void onTarget() {
		if(targetTower != null) {
			// If the tower was released by arrival time, the shell just stops targeting without
			// being taken.
			if(!targetTower.isReleased()) {
				arrivedToTower(targetTower);
			}

			disableTargeting();
		} else {
			base.onTarget();
		}
	}

	//-----------------------------------------------------saveToStream
	public override void saveToStream(BinaryWriter bin, bool editorSave) {
		base.saveToStream(bin, editorSave);

		if(targetTower != null) {
			bin.Write(targetTower.getId());
		} else {
			bin.Write(-1);
		}

		bin.Write(passiveTargets.Count);
		for(var node = passiveTargets.First; node != null; node = node.Next) {
			bin.Write(node.Value.getId());
		}
	}

	//-----------------------------------------------------loadFromStream
	public override void loadFromStream(BinaryReader bin, int version) {
		base.loadFromStream(bin, version);
		
		targetTowerId = bin.ReadInt32();

		passiveTargetsIds = new int[bin.ReadInt32()];
		for(var i = 0; i < passiveTargetsIds.Length; ++i) {
			passiveTargetsIds[i] = bin.ReadInt32();
		}

		if(passiveTargetsIds.Length > 0) {
			setFrame(getData<CQueueShellData>().mainFrame2);
		}
	}

	//-----------------------------------------------------postLoad
	public override void postLoad() {
		base.postLoad();
		if(targetTowerId >= 0) {
			targetTower = (CQueuePassiveTower)getLevel().findParty(E_PARTY.TOWER, targetTowerId);
			if(targetTower == null) {
				error("target tower not found");
			}
		}

		// The list must be empty before restoring; otherwise an error is reported and it is
		// cleared.
		if(passiveTargets.Count > 0) {
			error("passive targets count > 0");
			passiveTargets.Clear();
		}

		for(var i = 0; i < passiveTargetsIds.Length; ++i) {
			passiveTargets.AddLast((CQueuePassiveTower)getLevel().findParty(E_PARTY.TOWER, passiveTargetsIds[i]));
			// A tower that is not found stays in the list as a null entry after the error.
			if(passiveTargets.Last.Value == null) {
				error("queue target tower not found");
			}
		}
		passiveTargetsIds = null;
	}

	//-----------------------------------------------------getPassivesCount
	public int getPassivesCount() {
		return passiveTargets.Count;
	}

	//-----------------------------------------------------markCrack
	public void markCrack() {
		cracked = true;
	}

	//-----------------------------------------------------isCracked
	public bool isCracked() {
		return cracked;
	}

	//-----------------------------------------------------disableTargeting
	protected override void disableTargeting() {
		base.disableTargeting();
		targetTower = null;
	}
}
