/*
 * Drops a meteor from the bonuses sheet. run sets its state and places it high above a target
 * point and offset in X. process then moves it at fixed X and Z speeds until Z reaches zero, plays
 * the explosion animation, and releases when that ends. Plain meteors land at a random point
 * within radius hexes and only show the effect. Special meteors land on the given point and, on
 * impact, kill every non-boss creep found within radius and hit bosses for damage.
 */
using System.Collections.Generic;
using UnityEngine;

public class CMeteor : CParty {
	private const float HEIGHT_960 = 640.0f;
	private const float DELTA_HEIGHT_KOEF = 0.4f;
	private const float SPEED_Z_960 = -800.0f;
	private const float SPEED_X_960 = -340.42554f;
	
	private bool		special;
	private float		damage;
	private E_STATE		state;
	private float		radius;
	private Vector2		target;
	
	 public CMeteor(CLevel _level, string _dataName)
	    : base(_level, DB.BONUSES_BIN, DB.BONUSES_PNG) {
		setGraphics(getLevel().getFrontGraphics());
		setAnim(0);
		playAnim(true);
	}

	public void run(Vector2 posite, float _radius, float _damage, bool _special, bool maxi) {
		state = E_STATE.MOVE;
		radius = _radius;
		special = _special;
		damage = _damage;
		float height;
		
		if (special) {
			target = posite;
			if (maxi) {
				height = HEIGHT_960 * DB.getKoef();
			} else {
				// A special meteor without maxi starts 1.4 times higher: 896 instead of 640 at
				// koef 1.
				height = HEIGHT_960 * DB.getKoef() + HEIGHT_960 * DELTA_HEIGHT_KOEF * DB.getKoef();
			}
		} else {
			height = HEIGHT_960 * DB.getKoef() + Rand.getFloat(0.0f, HEIGHT_960 * DELTA_HEIGHT_KOEF * DB.getKoef());
			float angle = Rand.getFloat(0.0f, Mathf.PI * 2.0f);
			float distance = Rand.getFloat(0.0f, getLevel().getGrid().getHexLength() * radius);
			target.x = posite.x + distance * Mathf.Cos(angle);
			target.y = posite.y + distance * Mathf.Sin(angle);
		}
		// The X offset matches the fall so the meteor reaches Z 0 over target.x: at height 640 and
		// koef 1, dx = -340.42554 * 640 / -800 ≈ 272.34.
		float dx = SPEED_X_960 * DB.getKoef() * height / (SPEED_Z_960 * DB.getKoef());
		setPosite(target.x + dx, target.y, height);
	}

	public override void process() {
		base.process();
		if (state == E_STATE.MOVE) {
			setPositeX(getPositeX() + SPEED_X_960 * DB.getKoef() * Timer.delta);
			setPositeZ(getPositeZ() + SPEED_Z_960 * DB.getKoef() * Timer.delta);
			if (getPositeZ() <= 0) {
				state = E_STATE.EXPLODE;
				setAnim(1);
				playAnim(false);
				// Snaps X to the target to remove overshoot from the last frame's step.
				setPositeX(target.x);
				if (special) {
					for (LinkedListNode<IGridParty> node = getLevel().getGrid().findAllTargets(radius, new CFindCreep(getPosite2())).First; node != null; node = node.Next) {
						if (((CCreep) node.Value).isBoss()) {
							((CCreep) node.Value).attack(damage, null);
						} else {
							((CCreep) node.Value).die(E_DEATH.BOOM);
						}
					}
				}
			}
		} else if (state == E_STATE.EXPLODE && isAnimEnded()) {
			release();
			// NONE makes later process calls do nothing after release.
			state = E_STATE.NONE;
		}
	}

	private enum E_STATE {
		NONE,
		MOVE,
		EXPLODE
	}
}
