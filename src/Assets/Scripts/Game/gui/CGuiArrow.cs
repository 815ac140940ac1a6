/*
 * A fading arrow sprite that fades in over TIME seconds, stays fully visible for the wait time,
 * then fades out over TIME seconds. Each frame the owner calls process to advance the SHOW, WAIT,
 * HIDE and DONE states. It calls locate to place the arrow on a hex and turn it toward the cup
 * hex, and end to start the fade-out early. isEnded turns true only after the fade-out finishes,
 * so the owner can then release the arrow.
 */
using UnityEngine;

public class CGuiArrow : CSprite {
    /// <summary>
    /// Length in seconds of each fade, and the lower bound for the wait time.
    /// </summary>
    private const float TIME = 1.0f;

    private enum E_STATE {
        SHOW, 
        WAIT,
        HIDE,
        DONE,
    }

    private E_STATE state;
    private float leftTime;
    private float waitTime;
    private CLevel level;
    private SHex hex;

    public CGuiArrow(CLevel _level, float _waitTime) : base(DB.GUI_UPGRADE_BIN, DB.GUI_UPGRADE_PNG) {
        level = _level;
        waitTime = _waitTime;
        // The wait is never shorter than one fade; for example, a requested 0.3 becomes 1.0.
        if (waitTime < TIME) waitTime = TIME;

        setGraphics(level.getPlainGraphics());
        setPositeZ(DB.LAYER_ARROW);

        leftTime = TIME;
        state = E_STATE.SHOW;
        // Starts invisible, and SHOW raises the alpha from zero.
        setAlpha(0.0f);
    }

    public override void process() {
        base.process();

        if (state == E_STATE.SHOW) {
            leftTime -= Timer.delta;
            if (leftTime <= 0.0f) {
                setAlpha(1.0f);
                state = E_STATE.WAIT;
            } else {
                // The alpha rises linearly as leftTime runs down; with 0.25 seconds left the alpha
                // is 0.75.
                setAlpha(1.0f - leftTime / TIME);
            }
        } else if (state == E_STATE.WAIT) {
            waitTime -= Timer.delta;
            if (waitTime <= 0.0f) {
                state = E_STATE.HIDE;
                leftTime = TIME;
            }
        } else if (state == E_STATE.HIDE) {
            leftTime -= Timer.delta;
            if (leftTime <= 0.0f) {
                setAlpha(0.0f);
                state = E_STATE.DONE;
            } else {
                // The mirror of SHOW, so the alpha falls from 1 toward 0 as leftTime runs down.
                setAlpha(leftTime / TIME);
            }
        }
    }

    public bool isEnded() {
        return state == E_STATE.DONE;
    }

    public void locate(SHex _hex) {
        hex = _hex;
        setPosite2(level.getGrid().fromHex(hex));

        // The direction to the cup is picked from 60-degree sectors, using frames 10 to 12 and a
        // transform. Any angle outside the five listed ranges gets frame 10 untransformed.
        float angle = Utils.calcAngle(getPosite2(), level.getGrid().fromHex(level.getCupHex())) * Mathf.Rad2Deg;
        if (angle >= 30.0f && angle < 90.0f) {
            setFrame(11);
            setTransform(E_TRANSFORM.NONE);
        } else if (angle >= 90.0f && angle < 150.0f) {
            setFrame(11);
            setTransform(E_TRANSFORM.MIRROR_ROT180);
        } else if (angle >= 150.0f && angle < 210.0f) {
            setFrame(12);
            setTransform(E_TRANSFORM.NONE);
        } else if (angle >= 210.0f && angle < 270.0f) {
            setFrame(11);
            setTransform(E_TRANSFORM.ROT180);
        } else if (angle >= 270.0f && angle < 330.0f) {
            setFrame(11);
            setTransform(E_TRANSFORM.MIRROR);
        } else {
            setFrame(10);
            setTransform(E_TRANSFORM.NONE);
        }
    }

    public void end() {
        // Calling end in HIDE or DONE does nothing.
        if (state == E_STATE.SHOW) {
            state = E_STATE.HIDE;
            // Reversing mid fade-in keeps the alpha continuous. With 0.3 seconds left the alpha is
            // 0.7, and HIDE resumes with leftTime 0.7, which is also alpha 0.7.
            leftTime = TIME - leftTime;
        } else if (state == E_STATE.WAIT) {
            state = E_STATE.HIDE;
            leftTime = TIME;
        }
    }

    public SHex getHex() {
        return hex;
    }
}
