/*
 * Runs a creep that can jump a hex. onTarget starts a jump when the next path hex is two steps
 * straight ahead, or diagonal past two blocked neighbours. process then runs the jump in three
 * steps. It waits until the jump animation reaches the start frame, then moves straight to the
 * target over the time the animation needs to reach the end frame. When the animation ends, it
 * resumes walking through onTarget. During a jump, damage is cut to a third and arc or bowling
 * shells do nothing.
 */
using UnityEngine;

public class CJumpCreep : CKickCreep {
	private float				jumpTime;
	private float				sumJumpTime;
	private int					jumpAnimIndex;
	private Vector2				jumpStart;
	private E_JUMP_STATE		jumpState;
	
	 public CJumpCreep(CLevel _level, string dataName)
	    : base(_level, dataName) {
		jumpAnimIndex = addAnimFBRL(getData<CJumpCreepData>().jumpAnimFront, getData<CJumpCreepData>().jumpAnimBack,
			getData<CJumpCreepData>().jumpAnimRight, getData<CJumpCreepData>().jumpAnimLeft);
	}

	public override void process() {
		base.process();
		if (state == E_STATE.JUMP) {
			if (jumpState == E_JUMP_STATE.WAIT_START) {
				if (getCurAnimFrame() >= getData<CJumpCreepData>().startJumpFrame) {
					jumpState = E_JUMP_STATE.WAIT_END;
					// The flight time is the animation's time scaled by the frame span over the
					// animation speed: 0.1, frames 3 to 7 and speed 2 give 0.1 * 4 / 2 = 0.2.
					jumpTime = getAnimTime(getCurAnim()) * (getData<CJumpCreepData>().endJumpFrame - getData<CJumpCreepData>().startJumpFrame) / getAnimSpeed();
					sumJumpTime = jumpTime;
					jumpStart = getPosite();
				}
			} else if (jumpState == E_JUMP_STATE.WAIT_END) {
				jumpTime -= Timer.delta;
				if (jumpTime <= 0.0f) {
					jumpState = E_JUMP_STATE.WAIT_MOVE;
					setPosite(targetPosite);
				} else {
					// Linear move: the fraction 1 - jumpTime / sumJumpTime runs from 0 to 1 over
					// the flight.
					setPosite2(jumpStart + (targetPosite - jumpStart) * (1.0f - jumpTime / sumJumpTime));
				}
			} else if (jumpState == E_JUMP_STATE.WAIT_MOVE && isAnimEnded() && !isReleased()) {
				rotateAnim(moveAnimIndex);
				onTarget();
			}
		}
	}

	public override bool attack(float damage, CShell shell) {
		if (state == E_STATE.JUMP) {
			// For arc or bowling shells the && short-circuits, so base.attack is never called and
			// false is returned.
			return (shell == null || (shell.GetType() != typeof(CArcShell) && shell.GetType() != typeof(CBowlingShell))) && base.attack(damage / 3.0f, shell);
		}
		return base.attack(damage, shell);
	}

	public override E_SEARCH getSearch() {
		return E_SEARCH.JUMPS;
	}

	protected override void onTarget() {
		bool withJump = false;

		for (int i = 0; i < 6; i++) {
			// Neighbour i of neighbour i is the hex two steps straight ahead.
			if (getHex().getNeight(i).getNeight(i) == path.First.Value) {
				withJump = true;
				break;
			}
		}
		if (!withJump) {
			for (int i = 0; i < 6; i++) {
				int next = (i + 1) % 6;
				// A diagonal jump is allowed only when both hexes it could pass through are
				// blocked.
				if (getHex().getNeight(i).getNeight(next) == path.First.Value && getLevel().getGraph().isBlocked(getHex().getNeight(i)) && getLevel().getGraph().isBlocked(getHex().getNeight(next))) {
					withJump = true;
					break;
				}
			}
		}
		if (withJump) {
			jumpState = E_JUMP_STATE.WAIT_START;
			targetPosite = getGrid().fromHex(path.First.Value);
			state = E_STATE.JUMP;
			rotateAnim(jumpAnimIndex, Utils.calcAngleDeg(getPosite2(), targetPosite));
			playAnim();
			// The jump consumes the first path node itself; base.onTarget is not called for it.
			path.RemoveFirst();
		} else {
			base.onTarget();
		}
	}

	private enum E_JUMP_STATE {
		WAIT_START,
		WAIT_END,
		WAIT_MOVE
	}
}
