/*
 * A countdown overlay. Once the camera's move time drops to 3.2, the girl sprite slides in from
 * the left. A second sprite then steps through frames 1 to 4, shrinking each out and growing the
 * next in, with a sound as each one settles. After the last frame she slides back out. A
 * touch-down while scene touch is enabled jumps straight to HIDE_GIRL, skipping the rest of the
 * count. The number sprite is kept in front of the girl through onChangePosite. isDone turns true
 * once she is fully off screen.
 */
using UnityEngine;

public class CGuiGirl : CSprite {
    /// <summary>
    /// Slide speed in units per second, scaled by DB.getKoef(). At koef 1 and a 0.016-second frame
    /// this is 57.6 units per frame.
    /// </summary>
    private const float MOVE_SPEED = 3600.0f;
    /// <summary>
    /// Seconds each number, and the girl's first pose, stays fully shown.
    /// </summary>
    private const float WAIT_TIME = 0.8f;
    /// <summary>
    /// Seconds for each shrink or grow transition of the number.
    /// </summary>
    private const float NUMBER_TIME = 0.1f;

    private enum E_STATE {
        WAIT_CAMERA,
        SHOW_GIRL,
        WAIT_GIRL,
        HIDE_3,
        SHOW_2,
        WAIT_2,
        HIDE_2,
        SHOW_1,
        WAIT_1,
        HIDE_1,
        SHOW_GO,
        WAIT_GO,
        HIDE_GIRL,
        DONE,
    }

    private CLevel level;
    private CSprite number;
    private E_STATE state;
    private float leftTime;
    private Vector2 hidePosite;
    private Vector2 showPosite;

    public CGuiGirl(CLevel _level) : base("@x/gui/girl.bin", "@x/gui/girl.png") {
        level = _level;

        // Hidden position puts the sprite's right edge at x 0 and its bottom at y 0, so she waits
        // fully off the left side.
        hidePosite = new Vector2(-getMaxX(), -getMinY());
        // Shown position puts her centre at the half-width divided by 1.5.
        showPosite = new Vector2(-getCenterX() + Render.getHalfWidth() / 1.5f, -getMinY());
        setPositeZ(DB.LAYER_GIRL);
        setPosite2(hidePosite);
        setCamera(level.getScene().getGuiCamera());

        number = new CSprite("@x/gui/girl.bin", "@x/gui/girl.png");
        number.setCamera(level.getScene().getGuiCamera());
        // Frame 1 is the first number shown. It needs no grow-in because it arrives together with
        // the girl.
        number.setFrame(1);

        state = E_STATE.WAIT_CAMERA;

        repeatPosite();
    }

    public override void release() {
        base.release();

        number.release();
    }

    public override void process() {
        base.process(Timer.delta);
        number.process(Timer.delta);

        if (level.getScene().isTouchEnabled() && Fwk.getTouch().isDown()) {
            // A skip from any earlier state goes to the slide-out; it does not restart a slide
            // already running or a finished one.
            if (state != E_STATE.DONE && state != E_STATE.HIDE_GIRL) {
                state = E_STATE.HIDE_GIRL;
            }
        }

        if (state == E_STATE.WAIT_CAMERA) {
            // Appearance is held back until the camera's remaining move time is at most 3.2.
            if (level.getCamera().getMoveTime() <= 3.2f) {
                state = E_STATE.SHOW_GIRL;
            }
        } else if (state == E_STATE.SHOW_GIRL) {
            float delta = MOVE_SPEED * DB.getKoef() * Timer.delta;
            // Snaps to the target when this frame's step would reach or overshoot it, so the slide
            // never oscillates.
            if (delta >= (showPosite - getPosite2()).magnitude) {
                state = E_STATE.WAIT_GIRL;
                setPosite2(showPosite);
                leftTime = WAIT_TIME;
                Fwk.getSndMgr().playSound(DB.GIRL_3_SND);
            } else {
                setPosite2(getPosite2() + (showPosite - getPosite2()).normalized * delta);
            }
        } else if (state == E_STATE.WAIT_GIRL) {
            leftTime -= Timer.delta;
            if (leftTime <= 0.0f) {
                state = E_STATE.HIDE_3;
                leftTime = NUMBER_TIME;

            }
        } else if (state == E_STATE.HIDE_3) {
            leftTime -= Timer.delta;
            if (leftTime <= 0.0f) {
                state = E_STATE.SHOW_2;
                leftTime = NUMBER_TIME;

                number.setFrame(2);
                // The next frame starts at zero scale so SHOW can grow it.
                number.setEqualScale2(0.0f);
            } else {
                // Shrinks the number from scale 1 to 0 over NUMBER_TIME.
                number.setEqualScale2(leftTime / NUMBER_TIME);
            }
        } else if (state == E_STATE.SHOW_2) {
            leftTime -= Timer.delta;
            if (leftTime <= 0.0f) {
                state = E_STATE.WAIT_2;
                leftTime = WAIT_TIME;
                number.setEqualScale2(1.0f);
                Fwk.getSndMgr().playSound(DB.GIRL_2_SND);
            } else {
                // Grows the number from 0 to 1; halfway through, the scale is 0.5.
                number.setEqualScale2(1.0f - leftTime / NUMBER_TIME);
            }
        } else if (state == E_STATE.WAIT_2) {
            leftTime -= Timer.delta;
            if (leftTime <= 0.0f) {
                state = E_STATE.HIDE_2;
                leftTime = NUMBER_TIME;
            }
        } else if (state == E_STATE.HIDE_2) {
            leftTime -= Timer.delta;
            if (leftTime <= 0.0f) {
                state = E_STATE.SHOW_1;
                leftTime = NUMBER_TIME;

                number.setFrame(3);
                number.setEqualScale2(0.0f);
            } else {
                number.setEqualScale2(leftTime / NUMBER_TIME);
            }
        } else if (state == E_STATE.SHOW_1) {
            leftTime -= Timer.delta;
            if (leftTime <= 0.0f) {
                state = E_STATE.WAIT_1;
                leftTime = WAIT_TIME;
                number.setEqualScale2(1.0f);
                Fwk.getSndMgr().playSound(DB.GIRL_1_SND);
            } else {
                number.setEqualScale2(1.0f - leftTime / NUMBER_TIME);
            }
        } else if (state == E_STATE.WAIT_1) {
            leftTime -= Timer.delta;
            if (leftTime <= 0.0f) {
                state = E_STATE.HIDE_1;
                leftTime = NUMBER_TIME;
            }
        } else if (state == E_STATE.HIDE_1) {
            leftTime -= Timer.delta;
            if (leftTime <= 0.0f) {
                state = E_STATE.SHOW_GO;
                leftTime = NUMBER_TIME;

                number.setFrame(4);
                number.setEqualScale2(0.0f);
            } else {
                number.setEqualScale2(leftTime / NUMBER_TIME);
            }
        } else if (state == E_STATE.SHOW_GO) {
            leftTime -= Timer.delta;
            if (leftTime <= 0.0f) {
                state = E_STATE.WAIT_GO;
                leftTime = WAIT_TIME;
                number.setEqualScale2(1.0f);
                Fwk.getSndMgr().playSound(DB.GIRL_GO_SND);
            } else {
                number.setEqualScale2(1.0f - leftTime / NUMBER_TIME);
            }
        } else if (state == E_STATE.WAIT_GO) {
            leftTime -= Timer.delta;
            if (leftTime <= 0.0f) {
                // The last number is not shrunk; it leaves with the girl because it follows her
                // position.
                state = E_STATE.HIDE_GIRL;
            }
        } else if (state == E_STATE.HIDE_GIRL) {
            float delta = MOVE_SPEED * DB.getKoef() * Timer.delta;
            if (delta >= (hidePosite - getPosite2()).magnitude) {
                state = E_STATE.DONE;
                setPosite2(hidePosite);
            } else {
                setPosite2(getPosite2() + (hidePosite - getPosite2()).normalized * delta);
            }
        }
    }

    public override void draw() {
        base.draw();
        number.draw();
    }

    public bool isDone() {
        return state == E_STATE.DONE;
    }

    protected override void onChangePosite(ref Vector3 newPosite) {
        base.onChangePosite(ref newPosite);
        // The null check is needed because setPosite2 in the constructor runs before the number
        // sprite exists. The z offset of 0.01 layers the number apart from the girl.
        if (number != null)
            number.setPosite(newPosite.x, newPosite.y, newPosite.z - 0.01f);
    }
}
