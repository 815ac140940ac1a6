/*
 * Base for GUI panels that slide vertically between an off-screen hidden spot and a show position.
 * Calling show or hide only sets the state; process must be called every frame to move the panel,
 * and it switches to SHOWED (calling onShow) or HIDED once the target is reached. The show and
 * hide positions are computed once, lazily, from the subclass's size, so that size must be ready
 * before the first show or asHide.
 */
using UnityEngine;

public class CPanel : CObject3D {
    enum E_STATE {NONE, SHOW, SHOWED, HIDE, HIDED};
    /// <summary>
    /// Speed in units per second, before scaling by DB.getKoef().
    /// </summary>
    const float MOVE_SPEED_960 = 1600;
    public bool modal;
    CLevelScene scene;
    float hideUpY, hideDownY;
    float showY;
    bool inited;
    bool hideDown;
    E_VALIGN align;
    E_STATE state;
    bool touchEnabled;

    public CPanel(CLevelScene _scene, E_VALIGN _align) {
        scene = _scene;
        align = _align;
        touchEnabled = true;
    }

    public CPanel(CLevelScene _scene) {
        scene = _scene;
        align = E_VALIGN.MIDDLE;
        touchEnabled = true;
    }

    public virtual void process() {
        if (state == E_STATE.SHOW) {
            float move = Timer.delta * DB.getKoef() * MOVE_SPEED_960;
            if (getPositeY() != showY) {
                // Snaps to the target when it is within one frame's step, so the panel never
                // overshoots.
                if (Mathf.Abs(getPositeY() - showY) <= move) {
                    setPositeY(showY);
                    state = E_STATE.SHOWED;
                    onShow();
                } else {
                    setPositeY(getPositeY() + Utils.getSigned(showY - getPositeY()) * move);
                }
            }
        } else if (state == E_STATE.HIDE) {
            float move = Timer.delta * DB.getKoef() * MOVE_SPEED_960;
            float toY;
            if (hideDown) {
                toY = hideDownY;
            } else {
                toY = hideUpY;
            }
            if (getPositeY() != toY) {
                if (Mathf.Abs(getPositeY() - toY) <= move) {
                    setPositeY(toY);
                    state = E_STATE.HIDED;
                } else {
                    setPositeY(getPositeY() + Utils.getSigned(toY - getPositeY()) * move);
                }
            }
        }
    }

    public virtual void draw() {
        
    }

    public virtual void show() {
        init();
        state = E_STATE.SHOW;
    }

    public virtual void hide() {
        state = E_STATE.HIDE;
        hideDown = true;
    }

    public virtual bool isDark() {
        return true;
    }

    public void hideUp() {
        // hide sets hideDown to true, so this override to false must come after it.
        hide();
        hideDown = false;
    }

    /// <summary>
    /// asHideUp and asHide jump straight to a hidden position without animating.
    /// </summary>
    public void asHideUp() {
        init();
        hideDown = false;
        setPosite2(Render.getHalfWidth(), hideUpY);
        state = E_STATE.HIDED;
    }

    public void asHide() {
        init();
        hideDown = true;
        setPosite2(Render.getHalfWidth(), hideDownY);
        state = E_STATE.HIDED;
    }

    public bool isEnded() {
        return state == E_STATE.HIDED;
    }

    public CLevelScene getScene() {
        return scene;
    }

    public virtual bool isTouchEnabled() {
        // Touch works only when the panel is fully shown, the scene allows touch and this panel's
        // own flag is on.
        return scene.isTouchEnabled() && state == E_STATE.SHOWED && touchEnabled;
    }

    public bool isShowed() {
        return state == E_STATE.SHOWED;
    }

    public bool isHideUp() {
        return !hideDown;
    }

    /// <summary>
    /// Returns 1 at the show position and 0 at the hidden one; for example showY 200, hideDownY
    /// -300 and Y at -50 give 1 - 250/500 = 0.5.
    /// </summary>
    public float getShowPercent() {
        if (inited) {
            if (hideDown) {
                return 1 - Mathf.Abs(getPositeY() - showY) / Mathf.Abs(hideDownY - showY);
            } else {
                return 1 - Mathf.Abs(getPositeY() - showY) / Mathf.Abs(hideUpY - showY);
            }
        }
        return 0;
    }

    protected CLevel getLevel() {
        return scene.getLevel();
    }

    protected virtual void onShow() {
        
    }

    void init() {
        if (!inited) {
            if (align == E_VALIGN.MIDDLE) {
                // MIDDLE centers the panel vertically, BOTTOM rests it at Y 0, and any other
                // alignment places it against the top.
                showY = Render.getHalfHeight() - getCenterY();
            } else if (align == E_VALIGN.BOTTOM) {
                showY = 0;
            } else {
                showY = Render.getHeight() - getSizeY();
            }
            // The hidden positions keep the panel fully off screen with a quarter of its height to
            // spare; it starts below the screen, so the first show slides it up.
            hideUpY = Render.getHeight() - getMinY() + getSizeY() * 0.25f;
            hideDownY = -getMaxY() - getSizeY() * 0.25f;
            setPosite(Render.getHalfWidth(), hideDownY, DB.LAYER_PANELS);
            inited = true;
            setPositeX(Render.getHalfWidth());
        }
    }
}
