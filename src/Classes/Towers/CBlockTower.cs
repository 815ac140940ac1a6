/*
 * Lets a tower be knocked out for a set time: block takes it off the path graph, lifts it off the
 * top of the screen, waits, then drops it back so it lands as the block time runs out. While
 * blocked, process runs the UP, WAIT, DOWN state sequence instead of normal tower logic, and draw
 * shows only the rotater and the countdown timer. onDisable and onEnable flip the blocked flag,
 * update the graph and call the level's restartMoves; subclasses extend them.
 */
using UnityEngine;

public class CBlockTower : CTower {

	/// <summary>
	/// World speed is this value times the grid's hex length.
	/// </summary>
	const float BLOCK_SPEED = 10.0f; //hexLength2 per sec

	enum E_STATE {
		NORMAL,
		UP,
		WAIT,
		DOWN,
	}

	CSprite rotater;
	CBlockTimer timer;

	E_STATE state;
	float blockTimeLeft;
	float blockTimeMax;
	bool blocked;

	//-----------------------------------------------------class CBlockTower
	public CBlockTower(CLevel _level, string dataName) : base(_level, dataName) {
		rotater = new CSprite(DB.ROTATER_BIN, DB.ROTATER_PNG);
		rotater.setAnim(0);
		rotater.playAnim(true);
		rotater.setGraphics(_level.getFrontGraphics());

		timer = new CBlockTimer(getLevel().getGrid());
		timer.setGraphics(getLevel().getPlainGraphics());
	}

	//-----------------------------------------------------~CBlockTower
	public override void release() {
		
		if(!isReleased()) {
			base.release();

			rotater.release();
			timer.release();
		}
	}

	//-----------------------------------------------------draw
	public override void draw() {
		if(isBlocked()) {
			rotater.draw();
			timer.draw();
		} else {
			base.draw();
		}
	}

	//-----------------------------------------------------process
	public override void process() {
		if(blocked) {

			// In WAIT the countdown keeps running even at zero and is clamped so it never goes
			// negative.
			if(blockTimeLeft > 0.0f || state == E_STATE.WAIT) {
				blockTimeLeft -= Timer.delta;
				if(blockTimeLeft < 0.0f) {
					blockTimeLeft = 0.0f;
				}

				// Descent starts when the time left equals the time needed to fall from the
				// current height. Example: height 600, hex length 30, speed 300 per second starts
				// the fall 2 seconds before the end.
				if(state == E_STATE.WAIT && blockTimeLeft <= getPositeZ() / (BLOCK_SPEED * getGrid().getHexLength())) {
					state = E_STATE.DOWN;
				}

				// The timer fills from 0 at the start of the block to 1 when it ends.
				timer.setPercent(1.0f - blockTimeLeft / blockTimeMax);
			}

			if(state == E_STATE.UP) {
				setPositeZ(getPositeZ() + BLOCK_SPEED * getGrid().getHexLength() * Timer.delta);
				// The climb ends once the sprite's bottom edge, z plus min Y, is above the screen
				// height.
				if(getPositeZ() + getMinY() > Render.getHeight()) {
					state = E_STATE.WAIT;
				}
			} else if(state == E_STATE.DOWN) {
				setPositeZ(getPositeZ() - BLOCK_SPEED * getGrid().getHexLength() * Timer.delta);
				// On landing, height is clamped to 0, the tower is enabled again and a fall effect
				// is placed just in front of it (y minus 0.01).
				if(getPositeZ() <= 0.0f) {
					setPositeZ(0.0f);
					state = E_STATE.NORMAL;
					onEnable();
					var fall = new CFall(getLevel(), string.Empty);
					fall.setPosite(getPositeX(), getPositeY() - 0.01f, getPositeZ());
					fall.activate();
				}
			}

			rotater.process();
			rotater.setPosite(getPosite());
		} else {
			base.process();
		}
	}

	//-----------------------------------------------------block
	public override void block(float blockTime) {
		// A block while already blocked is ignored and does not extend the time.
		if(!blocked) {
			blockTimeLeft = blockTime;
			blockTimeMax = blockTime;
			timer.setPercent(0.0f);
			state = E_STATE.UP;
			onDisable();
		}
	}

	//-----------------------------------------------------isBlocked
	public override bool isBlocked() {
		return blocked;
	}

	//-----------------------------------------------------onDisable
	protected virtual void onDisable() {
		blocked = true;
		getGraph().unblock(this, true);
		rotater.setPosite(getPosite());
		rotater.setRotate2(Rand.getFloat(-10.0f, 10.0f));
		// If the upgrade panel is showing this tower, it is cleared, since a blocked tower is not
		// upgraded there.
		if(getLevel().getGui().getTowers().getUpgrader().getTarget() != null && getLevel().getGui().getTowers().getUpgrader().getTarget().getId() == getId()) {
			getLevel().getGui().getTowers().getUpgrader().resetTarget();
		}
		getLevel().restartMoves();
	}

	//-----------------------------------------------------onEnable
	protected virtual void onEnable() {
		blocked = false;
		getGraph().block(this, true);
		rotater.setPosite(getPosite());
		getLevel().restartMoves();
	}

	//-----------------------------------------------------onChangePosite
	protected override void onChangePosite(ref Vector3 newPosite) {
		base.onChangePosite(ref newPosite);
		if(timer != null) {
			timer.setPosite(newPosite.x, newPosite.y, DB.LAYER_TIMER);
		}
	}
}
