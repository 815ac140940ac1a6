using UnityEngine;

/// <summary>
/// Button that slides in from the right screen edge and opens the tower or bonus selection panel.
/// </summary>
public class CGuiSlots :
    CObject,
    IActionsReceiver,
    ITouchHierarchi
{
    private enum E_STATE
    {
        SHOW,
        MOVE_TO_SHOW,
        MOVE_TO_HIDE,
        HIDE
    }
    private const float SPEED_960 = 100.0f;

    private CLevel level;
    private CButton button;
    /// <summary>
    /// State defaults to SHOW, the first enum member, until hide() or show() is called.
    /// </summary>
    private E_STATE state;
    private bool bonuses;
    private Vector2 showPosite;
    private Vector2 hidePosite;

    public CGuiSlots(CLevel _level, int number, int downFrame, int upFrame, bool _bonuses)
    {
        level = _level;
        bonuses = _bonuses;

        button = new CButton("@x/gui/interface@small.bin", "@x/gui/interface@small.png",
            DB.SELECT_SND, null, this, 0, -1, downFrame, upFrame, downFrame);
        button.enableTouch();
        button.setCamera(level.getScene().getGuiCamera());
        showPosite = new Vector2(Render.getWidth(),
            Render.getHeight());
        // The hidden position shifts the button right by its left extent (-getMinX), which pushes
        // it off-screen.
        hidePosite = new Vector2(Render.getWidth() - button.getMinX(),
            Render.getHeight());
        
        button.setPosite(showPosite.x, showPosite.y, DB.LAYER_GUI);

        // Before store level 6, the show position equals the hidden one, so show() keeps the
        // button off-screen. hide() also disables its touch.
        if (level.getGame().getStore().getCurLevel() < 6)
        {
            showPosite.Set(hidePosite.x, hidePosite.y);
            button.setPosite(showPosite.x, showPosite.y, DB.LAYER_GUI);
            hide();
        }
    }

    public override void release()
    {
        base.release();
        button.release();
    }

    public void process()
    {
        button.process();

        if (state == E_STATE.MOVE_TO_HIDE)
        {
            // The step is 100 units per second, scaled by DB.getKoef(). The button snaps to the
            // end when the remaining distance is at most one frame's step, which prevents
            // overshoot and jitter.
            float speed = SPEED_960 * DB.getKoef() * Timer.delta;
            if ((button.getPosite2() - hidePosite).magnitude <= speed)
            {
                button.setPosite2(hidePosite);
                state = E_STATE.HIDE;
            }
            else
            {
                button.setPosite2(button.getPosite2() + 
                    (hidePosite - button.getPosite2()).normalized * speed);
            }
        }
        else if (state == E_STATE.MOVE_TO_SHOW)
        {
            float speed = SPEED_960 * DB.getKoef() * Timer.delta;
            if ((button.getPosite2() - showPosite).magnitude <= speed)
            {
                button.setPosite2(showPosite);
                state = E_STATE.SHOW;
            }
            else
            {
                button.setPosite2(button.getPosite2() +
                    (showPosite - button.getPosite2()).normalized * speed);
            }
        }
    }

    public void draw()
    {
        button.draw();
    }

    public void onAction(int actId)
    {
        if (actId >= 0)
        {
            if (bonuses)
            {
                level.getScene().addPanel(typeof(CSelBonuses));
            }
            else
            {
                level.getScene().addPanel(typeof(CSelTowers));
            }
        }
    }

    public void hide()
    {
        state = E_STATE.MOVE_TO_HIDE;
        button.disableTouch();
    }

    public void show()
    {
        state = E_STATE.MOVE_TO_SHOW;
        button.enableTouch();
    }

    public bool isHide()
    {
        // This returns true while the button is still sliding out as well as once it is hidden.
        return state == E_STATE.MOVE_TO_HIDE || state == E_STATE.HIDE;
    }

    public bool isTouchEnabled()
    {
        return level.isTouchEnabled();
    }
}
