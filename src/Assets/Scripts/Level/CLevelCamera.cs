/*
 * Moves the main camera between a starting height and the screen centre. start() picks that height
 * from the largest screen-space y reached by any live drawable party other than ground, then arms
 * the move to the field. process() must run every frame to step the camera, and finish() arms the
 * return to the starting height. A touch during the field move switches to the fast speed for the
 * rest of that move. getMoveTime() estimates the remaining field move from the same speeds.
 */
using UnityEngine;

public class CLevelCamera {
    private const float SPEED_960 = 30;
    private const float TRIBUNE_SPEED_960 = 120;
    private const float ACCEL_SPEED_960 = 3600;

    private enum E_STATE {
        NONE,
        TO_FIELD,
        TO_TRIBUNE,
    }

    private E_STATE state;
    private CLevel level;
    private float startY;
    private bool acceleration;

    public CLevelCamera(CLevel _level) {
        level = _level;

        state = E_STATE.NONE;
    }

    public void process() {
        if(state == E_STATE.TO_FIELD) {
            if(Fwk.getTouch().isDown()) {
                acceleration = true;
            }

            Vector2 end = new Vector2(Render.getHalfWidth(), Render.getHalfHeight());
            // Speeds are per second at base scale. DB.getKoef() and the frame delta turn them into
            // this frame's step length.
            float speed = acceleration ? ACCEL_SPEED_960 : SPEED_960;
            speed *= DB.getKoef() * Timer.delta;
            // When the step covers the remaining distance, the camera snaps to the target and the
            // move ends, so it never overshoots and jitters around the end point.
            if(speed >= (end - MainCamera.getPosite2()).magnitude) {
                MainCamera.setPosite2(end);
                state = E_STATE.NONE;
            } else {
                MainCamera.setPosite2(MainCamera.getPosite2() + (end - MainCamera.getPosite2()).normalized * speed);
            } 
        } else if(state == E_STATE.TO_TRIBUNE) {
            Vector2 end = new Vector2(Render.getHalfWidth(), startY);
            float speed = TRIBUNE_SPEED_960;
            speed *= DB.getKoef() * Timer.delta;
            if(speed >= (end - MainCamera.getPosite2()).magnitude) {
                MainCamera.setPosite2(end);
                state = E_STATE.NONE;
            } else {
                MainCamera.setPosite2(MainCamera.getPosite2() + (end - MainCamera.getPosite2()).normalized * speed);
            }
        }
    }

    public void start() {
        startY = float.MinValue;
        acceleration = false;
        for(int p = 0; p < (int)E_PARTY.COUNT; p++) {
            for(var e = level.getPartys((E_PARTY)p).First; e != null; e = e.Next) {
                if(e.Value.isReleased()) continue;
                // IsSubclassOf is false for CPreDrawable itself, so only derived types take part,
                // and the following check drops CGround.
                if(!e.Value.GetType().IsSubclassOf(typeof(CPreDrawable))) continue;
                if(e.Value.GetType() == typeof(CGround)) continue;
                float y = MainCamera.toSelfScreen(e.Value.getGraphics(), e.Value.getPosite()).y + e.Value.getMaxY();
                if(y > startY) { startY = y; }
            }
        }

        // If no party qualified, startY stays float.MinValue and neither the camera nor the state
        // is touched.
        if(startY > float.MinValue) {
            // Clamped so the camera never starts below the centre height. Example: half height 240
            // turns startY 900 into 660, while startY 300 gives max(60, 240) = 240.
            startY = Mathf.Max(startY - Render.getHalfHeight(), Render.getHalfHeight());
            MainCamera.setPositeY(startY);
            state = E_STATE.TO_FIELD;
        }
    }

    public void finish() {
        state = E_STATE.TO_TRIBUNE;
    }

    public float getMoveTime() {
        // Distance to the centre divided by the per-second speed. Example: 300 units at koef 1 and
        // the normal speed of 30 gives 10 seconds.
        return (new Vector2(Render.getHalfWidth(), Render.getHalfHeight()) - MainCamera.getPosite2()).magnitude / ((!acceleration ? SPEED_960 : ACCEL_SPEED_960) * DB.getKoef());
    }
}
