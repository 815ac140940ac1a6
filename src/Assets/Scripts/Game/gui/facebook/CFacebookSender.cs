/*
 * Posts a one-time Facebook share. It shares after a boss level, when the current level index
 * modulo LEVELS_PER_EPISODE is 9 and no boss share was made. Otherwise it shares once all stars
 * are collected, 30 per episode, if no all-stars share was made. trySend starts a connection
 * check, and process then polls each stage every frame through CHECK_CONNECTION, AUTHORIZE, SEND
 * and MESSAGE, replacing the centred on-screen message at each step. A successful upload sets the
 * persistent flag, reports to the collector and sends successAction to the receiver. isDone turns
 * true in NONE.
 */
using UnityEngine;

public class CFacebookSender : CObject3D {
    private enum E_STATE {
        NONE,
        CHECK_CONNECTION,
        AUTHORIZE,
        SEND,
        MESSAGE,
    }

    private enum E_TOP_SCORE {
        NONE,
        BOSS,
        ALLSTARS,
    }

    private CGame game;
    private CLevelScene scene;
    private IActionsReceiver receiver;
    private int successAction;
    private E_STATE state;
    private E_TOP_SCORE share;
    private CMessage msg;

    public CFacebookSender(CLevelScene _scene, IActionsReceiver _receiver, int _successAction) {
        scene = _scene;
        game = scene.getMgr().getGame();
        receiver = _receiver;
        successAction = _successAction;

        // The boss case takes priority; the all-stars case is checked only when it does not apply.
        if (game.getSpecial().facebookShareByBoss == false && game.getStore().getCurLevel() % CStore.LEVELS_PER_EPISODE == 9) { 
            share = E_TOP_SCORE.BOSS;
        } else if (game.getSpecial().facebookShareByAllStars == false) {
            int curStars = 0;
            for (int ep = 0; ep < CStore.EPISODES; ep++) {
                curStars += game.getStore().calcEpisodeStars(ep);
            }
            // With 3 episodes the player needs 90 stars in total.
            if (curStars >= 30 * CStore.EPISODES) {
                share = E_TOP_SCORE.ALLSTARS;
            }
        }
    }

    public override void release () {
        base.release();
        if (msg != null) msg.release();
    }

    public bool needSend() {
        // Nothing is shared when the locale is Russian, even if a share reason exists.
        return share != E_TOP_SCORE.NONE && scene.getMgr().getLoc().isRussian() == false;
    }

    public void trySend() {
        game.getCon().check();
        state = E_STATE.CHECK_CONNECTION;

        // Resets state to CHECK_CONNECTION, so the caller runs process each frame until isDone.
        newMessage(new CMessage(scene, scene.getMgr().getText("connect"), false));
    }

    public void process() {
        if (state == E_STATE.CHECK_CONNECTION) {
            E_RESULT res = game.getCon().getResult();
            if (res != E_RESULT.NONE) { 
                if (res == E_RESULT.SUCCESS) {
                    state = E_STATE.AUTHORIZE;
                    // A stored token and interval are reused; with none stored, authorize gets
                    // null for both.
                    if (string.IsNullOrEmpty(game.getSpecial().facebookAccessToken)) {
                        Plugins.getFacebook().authorize(null, null);
                    } else {
                        Plugins.getFacebook().authorize(game.getSpecial().facebookAccessToken, game.getSpecial().facebookTimeInterval);
                    }
                } else {
                    state = E_STATE.MESSAGE;
                    newMessage(new CMessage(scene, scene.getMgr().getText("error_connection"), true));
                }
            } else {
                // While waiting, a non-negative index from the message cancels the whole send. A
                // result that arrives later is then ignored.
                if (msg.getIndex() >= 0) {
                    state = E_STATE.NONE;
                    freeMessage();
                }
            }
        } else if (state == E_STATE.AUTHORIZE) {
            E_RESULT res = Plugins.getFacebook().getResult();
            if (res != E_RESULT.NONE) { 
                game.getCollector().onFacebookLogin(res);
                if (res == E_RESULT.SUCCESS) {
                    // The new token and interval are saved so later shares can authorize without
                    // them being asked for again.
                    game.getSpecial().facebookAccessToken = Plugins.getFacebook().getAccessToken();
                    game.getSpecial().facebookTimeInterval = Plugins.getFacebook().getTimeInterval();
                    state = E_STATE.SEND;

                    newMessage(new CMessage(scene, scene.getMgr().getText("sending")));
                    if (share == E_TOP_SCORE.ALLSTARS) {
                        Plugins.getFacebook().upload(Config.getUserConfig().socialStarsLink, scene.getMgr().getText("facebook_allstars_text"), scene.getMgr().getText("download_game"), Config.getUserConfig().downloadUrl);
                    } else {
                        Plugins.getFacebook().upload(Config.getUserConfig().socialBossLink, scene.getMgr().getText("fb_boss"), scene.getMgr().getText("download_game"), Config.getUserConfig().downloadUrl);
                    }
                } else {
                    state = E_STATE.MESSAGE;
                    newMessage(new CMessage(scene, scene.getMgr().getText("error"), true));
                }
            } else {
                if (msg.getIndex() >= 0) {
                    state = E_STATE.NONE;
                    freeMessage();
                }
            }
        } else if (state == E_STATE.SEND) {
            E_RESULT res = Plugins.getFacebook().getResult();
            if (res != E_RESULT.NONE) { 
                state = E_STATE.MESSAGE;
                if (res == E_RESULT.SUCCESS) {
                    // Only the flag for the reason chosen in the constructor is set, so a later
                    // sender can still pick the other reason.
                    if (share == E_TOP_SCORE.ALLSTARS) {
                        game.getSpecial().facebookShareByAllStars = true;
                    } else {
                        game.getSpecial().facebookShareByBoss = true;
                    }
                    game.getCollector().onFacebookShare(share == E_TOP_SCORE.ALLSTARS);

                    newMessage(new CMessage(scene, scene.getMgr().getText("success"), true));
                    receiver.onAction(successAction);
                } else {
                    newMessage(new CMessage(scene, scene.getMgr().getText("error"), true));
                }
            }
        } else if (state == E_STATE.MESSAGE && msg.getIndex() >= 0) {
            freeMessage();
            state = E_STATE.NONE;
        }
    }

    public void draw() {
        if (msg != null) msg.draw();
    }

    public bool isDone() {
        return state == E_STATE.NONE;
    }

    protected override void onChangePosite(ref Vector3 newPosite) {
        base.onChangePosite(ref newPosite);
        // Keeps the message centred on screen; only z follows the sender's position.
        if (msg != null) msg.setPosite(Render.getHalfWidth() - msg.getCenterX(), Render.getHalfHeight() - msg.getCenterY(), newPosite.z);
    }

    private void newMessage(CMessage _msg) {
        // Only one message exists at a time, and the old one is released before it is replaced.
        if (msg != null) msg.release();
        msg = _msg;
        msg.setCamera(scene.getGuiCamera());
        msg.setPosite(Render.getHalfWidth() - msg.getCenterX(), Render.getHalfHeight() - msg.getCenterY(), getPositeZ());
    }

    private void freeMessage() {
        if (msg != null) {
            msg.release();
            msg = null;
        }
    }
}
