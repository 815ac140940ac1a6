/*
 * Turns touch input from Fwk.getTouch() into tap, hold and drag gestures, one slot per E_GESTURE
 * value, evaluated in onUpdate after the constructor enables updates. Each update first clears the
 * flags raised by the previous update, so a detected gesture stays visible to callers only until
 * the next update. While a touch is held, tap and hold are checked once, when their accumulated
 * time crosses a threshold, and fire only if the finger stayed near its press point. Drag fires
 * whenever the position changes. A new press re-anchors every slot and zeroes its timer, and a
 * release stops detection.
 */
using UnityEngine;

public class CGesturesMgr : CRelator {
	/// <summary>
	/// Adds per-slot tracking: the flag callers read, time accumulated since the press, and the
	/// previous position used for drag deltas.
	/// </summary>
	private class CGestureEx : CGesture {
		public bool exists;
		public float sumTime;
		public Vector2 lastPosite;
	}
	private const float TAP_TIME = 0.1f;
	private const float TAP_LENGTH = 5f;
	private const float HOLD_TIME = 1.0f;
	private const float HOLD_LENGTH = TAP_LENGTH;
	private CGestureEx[] gestures;
	private bool touch;

	public CGesturesMgr() {
			// init
		gestures = new CGestureEx[(int)E_GESTURE.COUNT];
		for(int i=0 ; i<gestures.Length ; i++) {
			gestures[i] = new CGestureEx();
		}
			// init2
		createGO();
		enableUpdate();
	}

	public override void onUpdate() {
		int type;

		for(int i=0 ; i<(int)E_GESTURE.COUNT ; i++) {
			if(gestures[i].exists)
				dropGesture((E_GESTURE)i);
		}

		if(touch) {
				// выявление тапа
			type = (int)E_GESTURE.TAP;
			// sumTime stops growing once it reaches TAP_TIME, so the distance check runs only on
			// the update that crosses it; with a Timer.delta of 0.016 per update that is the
			// seventh update (0.112), and a tap fires if the finger moved less than 5 units.
			if(gestures[type].sumTime<TAP_TIME) {
				gestures[type].sumTime += Timer.delta;
				if(gestures[type].sumTime>=TAP_TIME) {
					Vector2 distance = gestures[type].posite-Fwk.getTouch().getPosite2();
					if(distance.magnitude<TAP_LENGTH) {
						gestures[type].exists = true;
					}
				}
			}

				// выявление удержания пальца
			type = (int)E_GESTURE.HOLD;
			if(gestures[type].sumTime<HOLD_TIME) {
				gestures[type].sumTime += Timer.delta;
				if(gestures[type].sumTime>=HOLD_TIME) {
					Vector2 distance = gestures[type].posite-Fwk.getTouch().getPosite2();
					if(distance.magnitude<HOLD_LENGTH) {
						gestures[type].exists = true;
					}
				}
			}

				// выявление свайпа
			type = (int)E_GESTURE.DRAG;
			// Drag compares against the previous update's position, not the press point, so delta
			// is the movement since that update.
			if(gestures[type].lastPosite!=Fwk.getTouch().getPosite2()) {
				gestures[type].delta = Fwk.getTouch().getPosite2()-gestures[type].lastPosite;
				gestures[type].lastPosite = Fwk.getTouch().getPosite2();
				gestures[type].exists = true;
			}
		}

			// факт касания
		if(Fwk.getTouch().isDown()) {
			touch = true;
			for(int i=0 ; i<(int)E_GESTURE.COUNT ; i++) {
				gestures[i].posite = Fwk.getTouch().getPosite2();
				gestures[i].lastPosite = Fwk.getTouch().getPosite2();
				gestures[i].sumTime = 0.0f;
			}
		}
			// факт отпускания
		if(Fwk.getTouch().isUp()) {
			touch = false;
		}
	}

	public bool isGestureExists(E_GESTURE type) {
		return getGestureEx(type).exists;
	}

	/// <summary>
	/// Returns the slot object itself, so its posite and delta keep changing with later updates.
	/// </summary>
	public CGesture getGesture(E_GESTURE type) {
		return gestures[(int)type];
	}

	public void dropGesture(E_GESTURE type) {
		getGestureEx(type).exists = false;
	}

	private CGestureEx getGestureEx(E_GESTURE type) {
		return gestures[(int)type];
	}
}
