/*
 * Rolls a shell in a straight line for a fixed distance across the hex grid, damaging each creep
 * it passes at most once, with damage shrinking each time it enters a new hex. Once at least a
 * sixth of a hex length has been travelled, process searches hexes around the shell for creeps
 * within a third of a hex length. It then checks the path graph and crashes on a missing hex, or
 * on a blocked hex that is not its tower's. After a crash or on reaching the end point it plays
 * the crash animation, stops the trail and releases itself once both have finished.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class CBowlingShell : CShell {

	bool death;
	Vector2 targetPosite;
	/// <summary>
	/// Handle of the directional animation set; rotateAnim uses it to pick the facing toward the
	/// target.
	/// </summary>
	int rotateIndex;
	SHex lastHex;
	SHex towerHex;
	/// <summary>
	/// Distance travelled since the last scan; during a scan it is overwritten to hold the hit
	/// radius, then reset to 0.
	/// </summary>
	float sumDistance;
	/// <summary>
	/// Ids of creeps already damaged, kept across save and load so no creep is hit twice by one
	/// shell.
	/// </summary>
	LinkedList<int> attakedsIds;
	/// <summary>
	/// Damage multiplier: it starts at 1 and is multiplied by the data's attenuate value on each
	/// new hex entered. With 0.8, after two new hexes a hit does 0.64 of the base damage.
	/// </summary>
	float attenuate;
	float realSpeed;
	CTrace trace;

	//-----------------------------------------------------class CBowlingShell
	public CBowlingShell(CLevel _level, string dataName) : base(_level, dataName) {

		setGraphics(getLevel().getFrontGraphics());
		rotateIndex = addAnimURD(getData<CBowlingShellData>().moveAnimUp, getData<CBowlingShellData>().moveAnimRightUp, getData<CBowlingShellData>().moveAnimRight, getData<CBowlingShellData>().moveAnimRightDown, getData<CBowlingShellData>().moveAnimDown);

		// The data speed is in hex lengths per second and is converted here to world units per
		// second.
		realSpeed = getData<CBowlingShellData>().speed * getLevel().getGrid().getHexLength();

		attakedsIds = new LinkedList<int>();
		attenuate = 1.0f;

		// A fire shell and a plain shell get different trail frames, fade rates and scales; the
		// settings after the branch apply to both.
		if(getData<CBowlingShellData>().fire) {
			trace = new CTrace(DB.SHELLS_BIN, DB.SHELLS_PNG, 16);
			trace.setMinAlphaSpeed(-1.3f);
			trace.setMaxAlphaSpeed(-1.3f);

			trace.setMinScale(0.6f, 0.6f);
			trace.setMaxScale(0.9f, 0.9f);

			trace.setMinScaleSpeed(0.0f, 0.0f);
			trace.setMaxScaleSpeed(0.0f, 0.0f);
		} else {
			trace = new CTrace(DB.SHELLS_BIN, DB.SHELLS_PNG, 48, 1);
			trace.setMinAlphaSpeed(-3.0f);
			trace.setMaxAlphaSpeed(-3.0f);

			trace.setMinScale(0.2f, 0.2f);
			trace.setMaxScale(0.4f, 0.4f);

			trace.setMinScaleSpeed(0.8f, 1.6f);
			trace.setMaxScaleSpeed(2.0f, 3.0f);
		}
		trace.setGraphics(getLevel().getFrontGraphics());
		trace.setMinPerSecond(35.0f);
		trace.setMaxPerSecond(35.0f);

		trace.setMinRadius(3.0f * DB.getKoef());
		trace.setMaxRadius(3.0f * DB.getKoef());
	}

	//-----------------------------------------------------~CBowlingShell
	public override void release() {

		if(!isReleased()) {
			base.release();
			// trace is created in both constructor branches, so it is released here without a null
			// check.
			trace.release();
		}
	}

	//-----------------------------------------------------activate
	public override void activate() {
		base.activate();
		// Taking the start hex at activation means leaving the start hex is the first step that
		// attenuates damage.
		lastHex = getLevel().getGrid().toHex(getPosite2());
		Fwk.getSndMgr().playSound(DB.BOWLING_SND);
	}

	//-----------------------------------------------------setTower
	public override void setTower(CTower tower) {
		// Keeping the tower's hex lets the shell pass over its own tower's blocked hex without
		// crashing.
		towerHex = tower.getHex();
	}

	//-----------------------------------------------------setTarget
	public override void setTarget(CCreep creep) {
		setTarget(creep.getPosite());
	}

	//-----------------------------------------------------setTarget
	public override void setTarget(Vector3 posite) {
		// The end point lies the data's distance in hex lengths from the start, in the direction
		// of the given point. Example: distance 4, hex length 30 gives 120 units, however near or
		// far the creep is.
		targetPosite = getPosite2() + ((Vector2)posite - getPosite2()).normalized * getData<CBowlingShellData>().distance * getLevel().getGrid().getHexLength();
		rotateAnim(rotateIndex, Utils.calcAngleDeg(getPosite2(), posite));
		playAnim(true);
	}

	//-----------------------------------------------------draw
	public override void draw() {
		// After a crash the shell is drawn only until its crash animation ends, while the trail
		// keeps drawing so it can fade out.
		if(!death || (death && !isAnimEnded())) {
			base.draw();
		}

		trace.draw();
	}

	//-----------------------------------------------------process
	public override void process() {
		base.process();
		trace.process();

		if(!death) {
			float movedDistanceFrame = realSpeed * Timer.delta;
			sumDistance += movedDistanceFrame;

			if(sumDistance >= (getLevel().getGrid().getHexLength() / 6.0f)) {
				// For this scan sumDistance becomes the hit radius, a third of a hex length.
				sumDistance = getLevel().getGrid().getHexLength() / 3.0f;

				var curHex = getLevel().getGrid().toHex(getPosite2());
				if(lastHex != curHex) {
					lastHex = curHex;
					attenuate *= getData<CBowlingShellData>().attenuate;
				}

				// For i of 0 and 1, walks the hexes given by getStart(i), stepping through
				// getNeight, and checks creeps standing on each hex that exists.
				for(var i = 0; i <= 1; ++i) {
					curHex = getLevel().getGrid().toHex(getPosite2()).getStart(i);
					for(var z = 0; z < curHex.getNeightsCount(i); ++z) {
						if(getLevel().getGrid().isHexExists(curHex)) {
							var partyNode = getLevel().getGrid().getPartys(curHex).First;
							while(partyNode != null) {
								if(partyNode.Value.getType() == E_PARTY.CREEP) {
									var distVector = partyNode.Value.getPosite2() - getPosite2();
									// A creep is hit only within the radius and only once; its id
									// is recorded before the attack call.
									if(distVector.magnitude < sumDistance && !attakedsIds.Contains(partyNode.Value.getId())) {
										attakedsIds.AddLast(partyNode.Value.getId());
										((CCreep)partyNode.Value).attack(attenuate * getData<CBowlingShellData>().damage, this);
										var angle = Utils.calcAngleDeg(getPosite2(), partyNode.Value.getPosite2());

										if(!string.IsNullOrEmpty(getData<CBowlingShellData>().hitName)) {
											CHit hitEx = null;
											// In damage mode the generic damage hit replaces the
											// data's own hit effect.
											if(getLevel().getModesMgr().isDamageEnabled()) {
												hitEx = new CHit(getLevel(), "damage_hit");
											} else {
												hitEx = new CHit(getLevel(), getData<CBowlingShellData>().hitName);
											}
											hitEx.activate();
											// The hit effect sits halfway in x between shell and
											// creep and one unit below the creep's y.
											hitEx.setPosite((getPositeX() + partyNode.Value.getPositeX()) / 2, partyNode.Value.getPositeY() - 1.0f, getPositeZ());
										}
									}
								}
								partyNode = partyNode.Next;
							}
						}

						if(i > 0) {
							curHex = curHex.getNeight(z / i);
						}
					}
				}

				curHex = getLevel().getGrid().toHex(getPosite2());//конечный проход
				// Crashes when the hex is not in the path graph, or is blocked there and is not
				// the tower's hex; this check runs only during scans.
				if(!getLevel().getGraph().isHexExists(curHex) || (getLevel().getGraph().isHexExists(curHex) && getLevel().getGraph().isBlocked(curHex) && curHex != towerHex)) {
					death = true;
					setAnim(getData<CBowlingShellData>().crashAnim);
					playAnim();
					trace.stop();
					Fwk.getSndMgr().playSound(DB.CRACK_SND);
				}
				sumDistance = 0;
			}

			// When less than one frame's step remains, the shell stops where it is instead of
			// moving onto the end point.
			if((getPosite2() - targetPosite).magnitude < movedDistanceFrame) {
				death = true;
				setAnim(getData<CBowlingShellData>().crashAnim);
				playAnim();
				trace.stop();
			} else {
				setPosite2(getPosite2() + (targetPosite - getPosite2()).normalized * movedDistanceFrame);
			}
		} else {
			// Release waits for both the crash animation and the trail to end, so neither is cut
			// off.
			if(isAnimEnded() && trace.isEnded()) {
				release();
			}
		}
	}
//-----------------------------------------------------saveToStream
	public override void saveToStream(BinaryWriter bin, bool editorSave) {
		base.saveToStream(bin, editorSave);

		// Fields are written in the order loadFromStream reads them, with the end point divided by
		// DB.getKoef.
		Utils.writeVector2(bin, targetPosite / DB.getKoef());
		bin.Write(sumDistance);
		bin.Write(attenuate);

		bin.Write(towerHex.x);
		bin.Write(towerHex.y);
		bin.Write(lastHex.x);
		bin.Write(lastHex.y);

		Utils.writeIntList(bin, attakedsIds);
	}

	//-----------------------------------------------------loadFromStream
	public override void loadFromStream(BinaryReader bin, int version) {
		base.loadFromStream(bin, version);

		targetPosite = Utils.readVector2(bin) * DB.getKoef();
		sumDistance = bin.ReadSingle();
		attenuate = bin.ReadSingle();

		towerHex.x = bin.ReadInt32();
		towerHex.y = bin.ReadInt32();
		lastHex.x = bin.ReadInt32();
		lastHex.y = bin.ReadInt32();
		attakedsIds = Utils.readIntList(bin);
	}

	//-----------------------------------------------------onChangePosite
	protected override void onChangePosite(ref Vector3 newPosite) {
		base.onChangePosite(ref newPosite);
		if(trace != null) {
			// The trail is kept at height 0 whatever the shell's z.
			trace.setPosite(new Vector3(newPosite.x, newPosite.y, 0.0f));
		}
	}
}
