/*
 * Result panel shown after a level is lost, titled with the "lose" text. Its menu button switches
 * to the menu scene, and its refresh button restarts the level, closes the panel and is handed to
 * the base class as the central element.
 */
using UnityEngine;

public class CLosePanel : CResultPanel, IActionsReceiver, ITouchHierarchi {
    const int ACTION_MENU = 1;
    const int ACTION_REFRESH = 2;
    CButton btnMenu, btnRefresh;
    public CLosePanel(CLevelScene scene) : base(scene) {
        btnMenu = new CButton("@x@/panels.bin", "@x@/panels.png", DB.SELECT_SND, null, this, ACTION_MENU, -1, 7, 8, 8);
        btnMenu.setCamera(scene.getGuiCamera());
        btnMenu.enableTouch();
        btnRefresh = new CButton("@x@/panels.bin", "@x@/panels.png", DB.SELECT_SND, null, this, ACTION_REFRESH, -1, 9, 10, 10);
        btnRefresh.setCamera(scene.getGuiCamera());
        btnRefresh.enableTouch();
        setTitle(scene.getMgr().getLoc().getText("lose"));
        setCentral(btnRefresh);
        repeatPosite();
    }

    public override void release() {
        base.release();
        btnMenu.release();
        btnRefresh.release();
    }

    public override void draw() {
        base.draw();
        btnMenu.draw();
        btnRefresh.draw();
    }

    public void onAction(int actId) {
        if (actId == ACTION_MENU) {
            getLevel().getScene().getMgr().switchScene(typeof(CMenuScene));
        } else if (actId == ACTION_REFRESH) {
            getScene().refreshLevel();
            getScene().removePanel(this);
        }
    }

    protected override void onChangePosite(ref Vector3 newPosite) {
        // The buttons are null until the constructor creates them, since positioning can run
        // earlier. They sit symmetrically about the center: width 600 and buttons 100 wide give an
        // offset of (600-200)/6 ≈ 66.7, so the centers land at x∓116.7.
        if (btnMenu != null) {
            btnMenu.setPosite(newPosite.x - (getSizeX() - btnMenu.getSizeX() * 2) / 6 - btnMenu.getSizeX() / 2, newPosite.y + btnMenu.getSizeY() * 0.7f, newPosite.z - 0.01f);
            btnRefresh.setPosite(newPosite.x + (getSizeX() - btnRefresh.getSizeX() * 2) / 6 + btnRefresh.getSizeX() / 2, newPosite.y + btnRefresh.getSizeY() * 0.7f, newPosite.z - 0.01f);
        }
        base.onChangePosite(ref newPosite);
    }
}
