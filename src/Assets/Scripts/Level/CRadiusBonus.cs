/*
 * Bonus aimed by touch that drops meteors on an area. While it is held, each frame follows the
 * touch, raised by half a finger size. A radius circle is placed at the matching game position on
 * the plain graphics, and an icon is placed at the screen position. The towers GUI locator is
 * shown on creation and hidden on release. Activation fires only over an existing grid hex, then
 * starts radius mode's reload.
 */
using UnityEngine;

public class CRadiusBonus : CBonus
{
    private Vector2 gamePosite;

    private CGuiRadius radius;
    private CSprite mark;

    public CRadiusBonus(CLevel _level, string _dataName)
        : base(_level, _dataName) {
            radius = new CGuiRadius(_level, null);
            radius.make(getData<CRadiusBonusData>().radius, true);
            mark = new CSprite(DB.GUI_LEVEL_BIN, DB.GUI_LEVEL_PNG);
            mark.setFrame(getData<CBonusData>().iconFrame);
            getLevel().getGui().getTowers().getLocator().show();
    }

    public override void release() {
        base.release();
        mark.release();
        radius.release();
        getLevel().getGui().getTowers().getLocator().hide();
    }

    public override void draw() {
        base.draw();
        mark.draw();
        radius.draw();
    }

    public override void process() {
        base.process();
        radius.process();
        mark.process();
        // The touch point is raised by half a finger height so the aim is not hidden under the
        // finger.
        Vector2 screenPosite = Fwk.getTouch().getPosite2() + new Vector2(0, Platform.getFingerSize() / 2.0f);
        gamePosite = (Vector2)MainCamera.fromSelfScreen(getLevel().getPlainGraphics(), screenPosite);
        radius.setPosite2(gamePosite);
        mark.setPosite2(screenPosite);
    }

    public void setGamePosite(Vector3 _gamePosite) {
        gamePosite = _gamePosite;
    }

    public override bool activate(CBonusButton button) {
        // If the aim lies outside the grid, nothing is spawned and the bonus stays unused.
        if (getLevel().getGrid().isHexExists(getLevel().getGrid().toHex(gamePosite))) {
            for (int count = getData<CRadiusBonusData>().meteors, n = 0; n < count; n++) {
                CMeteor meteor = new CMeteor(getLevel(), string.Empty);
                meteor.activate();
                // The first two meteors get the first flag set, and only the first gets the second
                // flag. For example, with 3 meteors the flags are (true, true), (true, false) and
                // (false, false).
                meteor.run(gamePosite, getData<CRadiusBonusData>().radius, getData<CRadiusBonusData>().damage, n == 0 || n == 1, n == 0);
            }
            getLevel().getGame().getTutors().autoFire = true;
            getLevel().getModesMgr().makeRadius(getData<CRadiusBonusData>().reloadTime);
            return true;
        }
        return false;
    }

    public override Vector2 getLocate()
    {
        return gamePosite;
    }

    public override bool isMovable() {
        return true;
    }
}
