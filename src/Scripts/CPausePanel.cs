/*
 * Pause bar at the bottom of the screen showing the current level plus menu, refresh and play
 * buttons; it does not darken the scene. Once fully shown it takes over the pause control's
 * receiver and reports pause-on to the collector. Hide or release hand the receiver back to the
 * GUI and report pause-off, and sendHide ensures the off report goes out only once per on report.
 * Refresh asks for confirmation through a CMessage that process polls, unless the tutors' refresh
 * flag or a visible banner lets it restart straight away.
 */
using UnityEngine;

public class CPausePanel : CPanel, IActionsReceiver, ITouchHierarchi {
    const int ACTION_PAUSE = 1;
    const int ACTION_MENU = 2;
    const int ACTION_REFRESH = 3;
    const int ACTION_PLAY = 4;
    CSprite back;
    CButton btnPlay, btnRefresh, btnMenu;
    CStaticText level;
    CMessage refreshMsg;
    /// <summary>
    /// True while no pause-on report is pending; starting as true keeps a release before any show
    /// from reporting pause-off.
    /// </summary>
    bool sendHide;

    public CPausePanel(CLevelScene scene) : base(scene, E_VALIGN.BOTTOM) {
        back = new CSprite("@x@/panels.bin", "@x@/panels.png");
        back.setCamera(scene.getGuiCamera());
        back.setFrame(1);
        btnMenu = new CButton("@x@/panels.bin", "@x@/panels.png", DB.SELECT_SND, null, this, ACTION_MENU, -1, 7, 8, 8);
        btnMenu.setCamera(scene.getGuiCamera());
        btnMenu.enableTouch();
        btnRefresh = new CButton("@x@/panels.bin", "@x@/panels.png", DB.SELECT_SND, null, this, ACTION_REFRESH, -1, 9, 10, 10);
        btnRefresh.setCamera(scene.getGuiCamera());
        btnRefresh.enableTouch();
        btnPlay = new CButton("@x@/panels.bin", "@x@/panels.png", DB.SELECT_SND, null, this, ACTION_PLAY, -1, 11, 12, 12);
        btnPlay.setCamera(scene.getGuiCamera());
        btnPlay.enableTouch();
        level = new CStaticText(scene.getFont2());
        level.setCamera(scene.getGuiCamera());
        level.setColor(Color.black);
        repeatPosite();
        sendHide = true;
    }

    public override void release() {
        base.release();
        back.release();
        btnMenu.release();
        btnRefresh.release();
        btnPlay.release();
        level.release();
        if (refreshMsg != null) {
            refreshMsg.release();
        }
        // Restoring the pause receiver and the GUI scale here covers removal without a prior hide.
        getScene().getLevel().getGui().getPause().setReceiver(getScene().getLevel().getGui());
        getScene().getLevel().getGui().resetScale();
        if (!sendHide) {
            sendHide = true;
            getScene().getMgr().getGame().getCollector().onLevelPausePanelOff();
        }
    }

    public override void draw() {
        base.draw();
        back.draw();
        btnMenu.draw();
        btnRefresh.draw();
        btnPlay.draw();
        level.draw();
        if (refreshMsg != null) {
            refreshMsg.draw();
        }
    }

    public override void process() {
        base.process();
        // getIndex stays negative until the player answers, and the answer is only acted on once
        // the panel is fully shown.
        if (refreshMsg != null && isShowed() && refreshMsg.getIndex() >= 0) {
            if (refreshMsg.getIndex() == 0) {
                // Answer 0 confirms: the tutors' refresh flag is set so later refreshes skip the
                // question, then the level restarts.
                getScene().getMgr().getGame().getTutors().refresh = true;
                refreshLevel();
            }  else {
                refreshMsg.release();
                refreshMsg = null;
            }
        }
    }

    public override Vector3 getSize() {
        return back.getSize();
    }

    public override Vector3 getMin() {
        return back.getMin();
    }

    public override void show() {
        base.show();
        // The level label is rebuilt on each show from the store's current level.
        level.setText(getLevel().getGame().getLoc().getText("level") + ": " + getScene().getMgr().getStore().getLevelStringId(getScene().getMgr().getStore().getCurLevel()));
        getLevel().getGui().getTowers().getLocator().show();
        getLevel().getGui().getTowers().getUpgrader().resetTarget();
        getLevel().getGuiWave().showByPause();
    }

    public override void hide() {
        base.hide();
        getLevel().getGui().getTowers().getLocator().hide();
        getLevel().getGuiWave().hideByPause();
        getScene().getLevel().getGui().getPause().setReceiver(getScene().getLevel().getGui());
        getScene().getMgr().getGame().getDPBannerMgr().hideBanner();
        if (!sendHide) {
            sendHide = true;
            getScene().getMgr().getGame().getCollector().onLevelPausePanelOff();
        }
    }

    public void onAction(int actId) {
        if (actId == ACTION_MENU) {
            getLevel().getScene().getMgr().switchScene(typeof(CMenuScene));
        } else if (actId == ACTION_REFRESH) {
            // Skips the confirmation when it was already given once or when a banner is on screen.
            if (getScene().getMgr().getGame().getTutors().refresh || getScene().getMgr().getGame().getDPBannerMgr().isBannerShow()) {
                getScene().getMgr().getGame().getTutors().refresh = true;
                refreshLevel();
            } else {
                refreshMsg = new CMessage(getScene(), getScene().getMgr().getText("refresh_question"), true, false);
                refreshMsg.setCamera(getScene().getGuiCamera());
                // The question is centered on screen, slightly in front of the panel.
                refreshMsg.setPosite(Render.getHalfWidth() - refreshMsg.getCenterX(), Render.getHalfHeight() - refreshMsg.getCenterY(), getPositeZ() - 0.1f);
            }
        } else if (actId == ACTION_PLAY || actId == ACTION_PAUSE) {
            Fwk.getSndMgr().playSound(DB.WHISTLE_SND);
            getScene().removePanel(this);
        }
    }

    public override bool isDark() {
        return false;
    }

    protected override void onShow() {
        base.onShow();
        getScene().getLevel().getGui().getPause().setReceiver(this);
        // Pairs with the sendHide checks in hide and release so that pause-off is reported only
        // once.
        sendHide = false;
        getScene().getMgr().getGame().getCollector().onLevelPausePanelOn();
    }

    protected override void onChangePosite(ref Vector3 newPosite) {
        base.onChangePosite(ref newPosite);
        if (back != null) {
            back.setPosite(newPosite);
            // Four items share the width with five equal gaps; width 800 and items 100 wide give
            // dx = (800-400)/5 = 80, so the centers fall at 130, 310, 490 and 670 from the left
            // edge.
            float dx = (getSizeX() - btnMenu.getSizeX() - btnRefresh.getSizeX() - btnPlay.getSizeX() - level.getSizeX()) / 5;
            float x = getMinX() + newPosite.x + dx  + level.getSizeX() / 2; 
            level.setPosite(x - level.getCenterX(), newPosite.y + getCenterY(), newPosite.z - 0.01f);
            x += level.getSizeX() / 2 + dx + btnMenu.getSizeX() / 2;
            btnMenu.setPosite(x, newPosite.y + getCenterY(), newPosite.z - 0.01f);
            x += btnMenu.getSizeX() / 2 + dx + btnRefresh.getSizeX() / 2;
            btnRefresh.setPosite(x, newPosite.y + getCenterY(), newPosite.z - 0.01f);
            x += btnPlay.getSizeX() / 2 + dx + btnRefresh.getSizeX() / 2;
            btnPlay.setPosite(x, newPosite.y + getCenterY(), newPosite.z - 0.01f);
        }
    }

    /// <summary>
    /// Reports the refresh, restarts the level, closes the panel, then saves the game.
    /// </summary>
    void refreshLevel() {
        getScene().getMgr().getGame().getCollector().onLevelRefresh();
        getScene().refreshLevel();
        getScene().removePanel(this);
        getScene().getMgr().getGame().save();
    }
}
