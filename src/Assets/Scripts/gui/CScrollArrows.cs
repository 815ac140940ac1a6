/*
 * Shows two mirrored arrow sprites near the left and right screen edges that bob sideways in
 * opposite directions and fade in and out on a cycle. In HIDED the arrows wait 5 s without a
 * touch; in SHOW the active arrows fade in; in SHOWED they stay visible for 2 s or until a touch;
 * in HIDE they fade out and the wait starts again. setActiveds turns either arrow off, and an
 * inactive arrow fades out in any state. Arrow Y and Z are set only in onChangePosite, from this
 * object's own position.
 */
using UnityEngine;
using System;

public class CScrollArrows : CObject3D
{
    private enum E_STATE
    {
        HIDED,
        SHOW,
        SHOWED,
        HIDE,
    }
    /// <summary>
    /// 2π radians per second gives one full bob per second; the same value is used to wrap the
    /// angle.
    /// </summary>
    private const float ROTATE_SPEED = 2*(float)Math.PI;
    private const float WAIT_TIME = 5;
    private const float SHOW_TIME = 2;
    /// <summary>
    /// Alpha changes by 2 per second, so a full fade between 0 and 1 takes 0.5 s.
    /// </summary>
    private const float ALPHA_SPEED = 2;
    private float leftTime;
    private float angle;
    private float moveDelta;
    private float arrow1Center;
    private float arrow2Center;
    private float arrow1Delta;
    private float arrow2Delta;
    private bool arrow1Active;
    private bool arrow2Active;
    private CSprite arrow1;
    private CSprite arrow2;
    /// <summary>
    /// The field starts at the first member, HIDED, so a new instance begins with the 5 s wait.
    /// </summary>
    private E_STATE state;

    public CScrollArrows()
    {
        float interval = 0.3f;

        arrow1 = new CSprite(DB.MENU_BIN, "@x/gui/menu.png");
        arrow1.setFrame(17);
        arrow2 = new CSprite(DB.MENU_BIN, "@x/gui/menu.png");
        arrow2.setFrame(17);
        arrow2.setTransform(E_TRANSFORM.MIRROR);

        // With interval 0.3, each arrow's centre sits 0.8 arrow widths in from its screen edge.
        // Example: an arrow 100 wide is centred at x = 80 and at screen width minus 80.
        arrow1Center = arrow1.getSizeX() * (0.5f + interval);
        arrow2Center = Render.getWidth() - arrow1.getSizeX() * (0.5f + interval);

        arrow1.setPositeX(arrow1Center);
        arrow2.setPositeX(arrow2Center);

        // The bob swings ±15% of the arrow width. Example: width 100 gives offsets from -15 to 15.
        moveDelta = arrow1.getSizeX() * 0.15f;
        arrow1.setAlpha(0);
        arrow2.setAlpha(0);
        leftTime = WAIT_TIME;
        arrow1Active = true;
        arrow2Active = true;

        setPositeY(Render.getHeight() - (0.5f + interval) * arrow1.getSizeY());
    }

    public override void release()
    {
        base.release();
        arrow1.release();
        arrow2.release();
    }

    public void setActiveds(bool _arrow1Active, bool _arrow2Active)
    {
        arrow1Active = _arrow1Active;
        arrow2Active = _arrow2Active;
    }

    /// <summary>
    /// Alpha is zeroed at once, so the next process call finds both arrows at 0 and moves to HIDED
    /// with a fresh wait.
    /// </summary>
    public void hideNow()
    {
        state = E_STATE.HIDE;
        arrow1.setAlpha(0);
        arrow2.setAlpha(0);
    }

    public void process()
    {
        angle += Timer.delta * ROTATE_SPEED;
        if (angle >= ROTATE_SPEED) angle %= ROTATE_SPEED;

        arrow1Delta = Mathf.Sin(angle) * moveDelta;
        // The opposite sign makes the arrows move toward and away from each other at the same
        // time.
        arrow2Delta = -Mathf.Sin(angle) * moveDelta;

        arrow1.setPositeX(arrow1Center + arrow1Delta);
        arrow2.setPositeX(arrow2Center + arrow2Delta);

        if (!arrow1Active || (state == E_STATE.HIDE))
        {
            // Alpha is reduced and clamped at 0, so an arrow that has faded out stays at 0 instead
            // of going negative.
            if (arrow1.getAlpha() >= 0)
            {
                arrow1.setAlpha(arrow1.getAlpha() - Timer.delta * ALPHA_SPEED);
                if (arrow1.getAlpha() <= 0) arrow1.setAlpha(0);
            }
        }

        if (!arrow2Active || (state == E_STATE.HIDE))
        {
            if (arrow2.getAlpha() >= 0)
            {
                arrow2.setAlpha(arrow2.getAlpha() - Timer.delta * ALPHA_SPEED);
                if (arrow2.getAlpha() <= 0) arrow2.setAlpha(0);
            }
        }

        if (state == E_STATE.HIDED)
        {
            leftTime -= Timer.delta;
            // Any touch restarts the wait, so the arrows appear only after 5 s without a touch.
            if (Fwk.getTouch().isDown()) leftTime = WAIT_TIME;
            else if (leftTime <= 0) state = E_STATE.SHOW;
        }
        else if (state == E_STATE.SHOW)
        {
            if (Fwk.getTouch().isDown()) state = E_STATE.HIDE;
            else
            {
                if (arrow1Active)
                {
                    arrow1.setAlpha(arrow1.getAlpha() + Timer.delta * ALPHA_SPEED);
                    if (arrow1.getAlpha() >= 1) arrow1.setAlpha(1);
                }
                if (arrow2Active)
                {
                    arrow2.setAlpha(arrow2.getAlpha() + Timer.delta * ALPHA_SPEED);
                    if (arrow2.getAlpha() >= 1) arrow2.setAlpha(1);
                }
                // SHOW ends only when every arrow has reached its target: alpha 1 if active, alpha
                // 0 if not.
                if (((arrow1Active && (arrow1.getAlpha() >= 1)) || (!arrow1Active && (arrow1.getAlpha() <= 0))) &&
                    ((arrow2Active && (arrow2.getAlpha() >= 1)) || (!arrow2Active && (arrow2.getAlpha() <= 0))))
                {
                    state = E_STATE.SHOWED;
                    leftTime = SHOW_TIME;
                }
            }
        }
        else if (state == E_STATE.SHOWED)
        {
            if (leftTime > 0) leftTime -= Timer.delta;

            // A touch hides the arrows early; otherwise they hide once the 2 s display time runs
            // out.
            if (Fwk.getTouch().isDown() || (leftTime <= 0)) state = E_STATE.HIDE;
        }
        else if (state == E_STATE.HIDE)
        {
            if ((arrow1.getAlpha() <= 0) && (arrow2.getAlpha() <= 0))
            {
                state = E_STATE.HIDED;
                leftTime = WAIT_TIME;
            }
        }
    }

    public void draw()
    {
        arrow1.draw();
        arrow2.draw();
    }

    override protected void onChangePosite(ref Vector3 newPosite)
    {
        base.onChangePosite(ref newPosite);

        // The current bob offsets are kept, so a change of position does not reset the sideways
        // animation.
        arrow1.setPosite(arrow1Center + arrow1Delta, newPosite.y, newPosite.z);
        arrow2.setPosite(arrow2Center + arrow2Delta, newPosite.y, newPosite.z);
    }
}
