/*
 * Drives a bus sprite through a timed sequence. It waits off screen, drives in at constant speed,
 * brakes beside a target hex while tilting, levels out, opens its door, stays for a landing time,
 * then closes and accelerates off screen. The constructor places the bus and picks its animations.
 * reinit then works back from the requested arrival time to how long the bus must wait before
 * starting. process advances the state machine once per frame by Timer.delta, and a smoke sprite
 * follows the bus, playing only while it leaves.
 */
using UnityEngine;

public class CBus : CSprite {
	/// <summary>
	/// Speeds and accelerations are multiplied by DB.getKoef() wherever they are used.
	/// </summary>
	private const float MAX_SPEED_960 = 450.0f;
	private const float DOOR_WAIT_TIME = 0.5f;
	/// <summary>
	/// Braking at -900 from 450 reaches zero speed after exactly 0.5 s, so reinit can use
	/// DOOR_WAIT_TIME as the braking time.
	/// </summary>
	private const float DOWN_ACCEL_960 = -900.0f;
	private const float UP_ACCEL_960 = 450.0f;
	private const float UP_ANGLE = 10.0f;
	private const float ROTATE_SPEED = 540.0f;

	/// <summary>
	/// isCanReinit and isWait compare states with &lt;=, so any new state must be inserted in
	/// sequence order.
	/// </summary>
	private enum E_STATE {
		WAIT = 0,
		MOVE,
		STOP,
		ANGLE_DOWN,
		OPEN,
		UPLOAD,
		CLOSE_PRE,
		CLOSE,
		CLOSE_WAIT,
		AWAY,
		DONE
	}
	private CSprite smoke;
	private E_STATE state;
	private int animMove;
	private int animOpen;
	private int animClose;
	private bool left;
	private float startX;
	private float stopTime;
	private float stopLength;
	private float landingTime;
	private float moveTime;
	private float moveLength;
	private float speed;
	/// <summary>
	/// Shared timer: it counts down in WAIT, CLOSE_PRE and CLOSE_WAIT, and counts up from zero in
	/// MOVE and STOP.
	/// </summary>
	private float timeLeft;
	private int wave;
	private int subWave;
	private SHex targetHex;

	private bool enableSmoke = false;
	private CLevel level;

	public CBus(CLevel _level, SHex _targetHex, float _arrivalTime, float _landingTime) : base(DB.BUS_BIN, DB.BUS_PNG) {
		targetHex = _targetHex;
		level = _level;

		smoke = new CSprite(DB.BUS_BIN, DB.BUS_PNG);
		smoke.setAnim( 4);

		setGraphics(  level.getFrontGraphics() );

		left = Rand.getBool();
		left = false;
		if(left) {
			setPositeX( -getMaxX() );
		} else {
			setTransform(E_TRANSFORM.MIRROR);
			setPositeX( Render.getWidth() - getMinX() );
		}

		// For an odd column in a multi-column grid, the height comes from a neighbouring column,
		// one row further when the target is its column's last row.
		if(level.getGrid().getCountX() > 1 && targetHex.x % 2 != 0) {
			SHex s = targetHex;
			if(s.x > 1)
				s.x = s.x-1;
			else
				s.x = s.x+1;

			if(targetHex.y == level.getGrid().getCountY(targetHex.x)-1)
				s.y ++;

			setPositeY( level.getGrid().fromHex(s).y);
		} else
			setPositeY( level.getGrid().fromHex(targetHex).y);


		startX = getPositeX();
		// Rows other than row 0 add half a hex height and use animations 2, 0 and 1; row 0
		// subtracts it and uses 3, 5 and 5.
		if(targetHex.y != 0) {
			setPositeY( getPositeY() + level.getGrid().getHexHeight()/2);

			animMove = 2;
			animOpen = 0;
			animClose = 1;
		} else {
			setPositeY( getPositeY() - level.getGrid().getHexHeight()/2);

			animMove = 3;
			animOpen = 5;
			animClose = 5;
		}

		reinit(_arrivalTime, _landingTime);
	}

	public void reinit(float _arrivalTime, float _landingTime) {
		landingTime = _landingTime;

		// Timing is recomputed only before the bus starts; later calls just replace landingTime.
		if(state == E_STATE.WAIT) {
			float targetX;
			if(left) {
				targetX = level.getGrid().fromHex(targetHex).x + 30*DB.getKoef()*1;
			} else
				targetX = level.getGrid().fromHex(targetHex).x - 30*DB.getKoef()*1;

			stopTime = DOOR_WAIT_TIME;
			// Braking distance is v*t + a*t*t/2, e.g. 450*0.5 - 900*0.25/2 = 112.5 before scaling.
			stopLength = MAX_SPEED_960*DB.getKoef()*stopTime + DOWN_ACCEL_960*DB.getKoef()*stopTime*stopTime/2;
			moveLength = Mathf.Abs(startX - targetX) - stopLength;
			moveTime = moveLength / (MAX_SPEED_960*DB.getKoef() );

			// With arrival 5, moveTime 2 and a 1 s animation 0, the wait is 5-2-1-0.5-0.5 = 1 s; a
			// wait of zero or less ends the bus at once.
			timeLeft = _arrivalTime - moveTime - getAnimTime(0)*getAnimFramesCount(0) - DOOR_WAIT_TIME - stopTime;

			if(timeLeft <= 0) {
				error("can't use bus, low time: "+timeLeft);
				state = E_STATE.DONE;
			}
		}
	}

	public float getLandingTime() {
		return landingTime;
	}

	public bool isCanReinit() {
		return state <= E_STATE.UPLOAD;
	}

	public bool isWait() {
		return state <= E_STATE.WAIT;
	}

	public float getArriveTime() {
		// Adds the fixed durations back to timeLeft, so in WAIT this is the arrival time still
		// remaining; in other states timeLeft holds another timer.
		return timeLeft - (-moveTime - getAnimTime(0)*getAnimFramesCount(0) - DOOR_WAIT_TIME - stopTime);
	}

	public override void release() {
		base.release();
		smoke.release();
	}

	public override void draw() {
		base.draw();
		if(enableSmoke)
			smoke.draw();
	}

	public override void process() {
		base.process();

		if(enableSmoke) {
			smoke.process();
			// Smoke switched to non-looping play is turned off once that play ends.
			if(!smoke.isAnimLooped() && smoke.isAnimEnded()) {
				smoke.stopAnim();
				enableSmoke = false;
			}
		}

		if(state == E_STATE.WAIT) {
			timeLeft -= Timer.delta;
			if(timeLeft <= 0) {
				state = E_STATE.MOVE;
				setAnim(animMove);
				playAnim(true);
				timeLeft = 0;
			}
		} else if(state == E_STATE.MOVE) {
			timeLeft += Timer.delta;
			if(timeLeft < moveTime) {
				if(left)
					setPositeX( startX + (MAX_SPEED_960*DB.getKoef())*timeLeft );
				else
					setPositeX( startX - (MAX_SPEED_960*DB.getKoef())*timeLeft );
			} else {
				if(left) {
					// Snapping to the braking start point removes overshoot from the last frame's
					// delta.
					startX += moveLength;
				} else {
					startX -= moveLength;
				}

				state = E_STATE.STOP;
				setPositeX(startX);
				timeLeft = 0;
			}
		} else if(state == E_STATE.STOP) {
			timeLeft += Timer.delta;
			if(timeLeft < stopTime) {
				if(left)
					setPositeX( startX + MAX_SPEED_960*DB.getKoef()*timeLeft + DOWN_ACCEL_960*DB.getKoef()*timeLeft*timeLeft/2 );
				else
					setPositeX( startX - MAX_SPEED_960*DB.getKoef()*timeLeft - DOWN_ACCEL_960*DB.getKoef()*timeLeft*timeLeft/2 );

				// s is the speed fraction 1 - 2t, falling from 1 to 0. At t = 0.25 the animation
				// runs at half speed and the bus tilts 5 degrees.
				float s = (MAX_SPEED_960 + DOWN_ACCEL_960*timeLeft)/MAX_SPEED_960;
				setAnimSpeed(s);
				if(left)
					setRotate2( (1-s)*UP_ANGLE );
				else
					setRotate2( -(1-s)*UP_ANGLE );
			} else {
				state = E_STATE.ANGLE_DOWN;
				if(left)
					setPositeX( startX + stopLength );
				else
					setPositeX( startX - stopLength );

				stopAnim();
				setAnimSpeed(1);
			}
		} else if(state == E_STATE.ANGLE_DOWN) {
			float s = ROTATE_SPEED * Timer.delta;
			// The right-side tilt is read as an angle just under 360; within one frame's step of
			// level, the angle snaps to zero.
			if((left && (getRotate2() < s)) || (!left && (getRotate2() > (360-s)))) {
				setRotate2(0);
				state = E_STATE.OPEN;
				setAnim(animOpen);
				playAnim(false);
			} else if(left)
				setRotate2( getRotate2() - s);
			else
				setRotate2( getRotate2() + s);
		} else if(state == E_STATE.OPEN) {
			if(isAnimEnded()) {
				state = E_STATE.UPLOAD;
			}
		} else if(state == E_STATE.UPLOAD) {
			// reinit can still replace landingTime here, since isCanReinit allows it up to UPLOAD.
			landingTime -= Timer.delta;
			if(landingTime <= 0) {
				state = E_STATE.CLOSE_PRE;
				timeLeft = DOOR_WAIT_TIME;
			}
		} else if(state == E_STATE.CLOSE_PRE) {
			timeLeft -= Timer.delta;
			if(timeLeft <= 0) {
				state = E_STATE.CLOSE;
				setAnim(animClose);
				playAnim(false);
			}
		} else if(state == E_STATE.CLOSE) {
			if(isAnimEnded()) {
				state = E_STATE.CLOSE_WAIT;
				timeLeft = DOOR_WAIT_TIME;
			}
		} else if(state == E_STATE.CLOSE_WAIT) {
			timeLeft -= Timer.delta;
			if(timeLeft <= 0) {
				state = E_STATE.AWAY;
				speed = 0;
				setAnim(animMove);
				playAnim(true);

				smoke.playAnim(true);
				enableSmoke = true;
			}
		} else if(state == E_STATE.AWAY) {
			// Movement uses the speed from before this frame's acceleration; full speed is reached
			// after one second.
			float move = speed * Timer.delta;
			speed += Timer.delta * UP_ACCEL_960*DB.getKoef();
			if(speed >= MAX_SPEED_960*DB.getKoef()) {
				speed = MAX_SPEED_960*DB.getKoef();
				setAnimSpeed(1);

				// At full speed the smoke stops looping, so it finishes its current play and
				// process then turns it off.
				if(enableSmoke && smoke.isAnimLooped())
					smoke.playAnim(false);
			} else
				setAnimSpeed(speed/(MAX_SPEED_960*DB.getKoef()));

			// The bus is done once the next step would put it wholly past the far edge.
			if( (left && getPositeX() + move > Render.getWidth() - getMinX()) || (!left && getPositeX() - move < -getMaxX())) {
				state = E_STATE.DONE;
			} else if(left)
				setPositeX( getPositeX() + move );
			else
				setPositeX( getPositeX() - move );
		}
	}

	public float getShiftTime() {
		// Returns the remaining wait while waiting, zero while moving or opening, and
		// float.MaxValue otherwise.
		if(state == E_STATE.WAIT) {
			return timeLeft;
		} else if(state == E_STATE.OPEN || state == E_STATE.MOVE) {
			return 0;
		} else
			return float.MaxValue;
	}

	public SHex getTargetHex() {
		return targetHex;
	}

	public void shift(float time) {
		// Only a waiting bus is shifted, and its start moves earlier by time.
		if(state == E_STATE.WAIT) {
			timeLeft -= time;
		}
	}

	public bool isDone() {
		return state == E_STATE.DONE;
	}


	protected override void onChangeGraphics() {
		base.onChangeGraphics();
		// smoke is null until the constructor assigns it, so earlier calls skip it.
		if(smoke != null)
			smoke.setGraphics(getGraphics());
	}

	protected override void onChangeTransform() {
		base.onChangeTransform();
		if(smoke != null)
			smoke.setTransform(getTransform());
	}

	protected override void onChangePosite(ref Vector3 newPosite) {
		base.onChangePosite (ref newPosite);
		if(smoke != null)
			smoke.setPosite(newPosite);
	}
}
