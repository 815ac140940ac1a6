/// <summary>
/// Drops a snowball that freezes a creep. run puts it at a random height above its target, and
/// process keeps it over the target's X and Y while it falls. On landing it plays the fall
/// animation and calls willFreeze. When that animation ends, it freezes the creep for whatever
/// freeze time is left and releases itself. melt instead switches it to a fading frame on the plain
/// graphics and releases it at zero alpha.
/// </summary>
public class CSnowball : CParty {
	private const float SPEED_960 = 800.0f;
    private const float HEIGHT_960 = 640.0f;
    private const float MELT_APLHA_SPEED = 1.0f;
	
	private E_STATE			state;
	private CCreep			target;
	private float			freezeTime;

	public CSnowball(CLevel _level, string _dataName)
		: base(_level, DB.BONUSES_BIN, DB.BONUSES_PNG) {
        setGraphics(getLevel().getFrontGraphics());		
		setFrame(11);
	}

	public void run(CCreep _target, float _freezeTime) {
		target = _target;
		state = E_STATE.MOVE;
		freezeTime = _freezeTime;
		// Starting height is 640 to 960 times koef. The 0.01 Y offset matches the one process uses
		// every frame.
		setPosite(target.getPositeX(), target.getPositeY() - 0.01f, HEIGHT_960 * DB.getKoef() + Rand.getFloat(0.0f, HEIGHT_960 * DB.getKoef() / 2));
	}

	public void melt() {
		state = E_STATE.MELT;
 		setFrame(20);
      	setGraphics(getLevel().getPlainGraphics());
	}

    /// <summary>
    /// Returns 1.2 s plus the summed times of animations 5 and 4.
    /// </summary>
    public float getAddTime() {
        return 1.2f + getAnimSumTime(5) + getAnimSumTime(4);
    }
	
	public override void process() {
		base.process();
		if (state == E_STATE.MOVE) {
			setPosite(target.getPositeX(), target.getPositeY() - 0.01f, getPositeZ() - SPEED_960 * DB.getKoef() * Timer.delta);
			if (getPositeZ() <= 0) {
				setPositeZ(0);
				state = E_STATE.FALL;
				setAnim(4);
				playAnim();
    			target.willFreeze();
			}
		} else if (state == E_STATE.FALL) {
            // The fall animation's duration is taken from the freeze: 3 s with a 0.5 s fall leaves
            // 2.5 s.
            freezeTime -= Timer.delta;
            if (isAnimEnded()) {
				target.freeze(freezeTime);
				release();
			}
		} else if (state == E_STATE.MELT) {
            setAlpha(getAlpha() - Timer.delta * MELT_APLHA_SPEED);
            if (getAlpha() <= 0) {
				release();
			}
		}
	}

    private enum E_STATE {
        MOVE,
        FALL,
        MELT
    }
}
