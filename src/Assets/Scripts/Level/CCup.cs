/*
 * A cup that blocks both the grid and the path graph, and the cup's position is reported to the
 * level. It also carries an armor counter that absorbs hits, shown by a tnt sprite, and a short
 * flash when a hit lands with no armor left. An idle animation replays after random pauses of 2 to
 * 4 seconds. The tnt and flash sprites are drawn on the front graphics and follow the cup's
 * position at slightly lower y.
 */
using UnityEngine;

public class CCup : CGraphGridParty
{
    private const float FLASH_TIME = 0.24f;

    private const float MIN_ANIM_TIME = 2.0f;
    private const float MAX_ANIM_TIME = 4.0f;

    private float flashTime;

    private float randAnimTime;
    private CSprite tnt;
    private CSprite flash;

    private int armor;

    public CCup(CLevel _level, string dataName)
        : base(_level, dataName) {
            setGraphics(_level.getFrontGraphics());

            // Every tenth level uses the beauty animation. For example, getCurLevel() of 9 gives
            // (9 + 1) % 10 == 0, and that is level 10.
            if ((getLevel().getGame().getStore().getCurLevel() + 1) % 10 == 0) {
                setAnim(getData<CCupData>().beautyAnim);
            } else {
                setAnim(getData<CCupData>().mainAnim);
            }
            randAnimTime = Rand.getFloat(MIN_ANIM_TIME, MAX_ANIM_TIME);

            tnt = new CSprite(getData<CCupData>().spriteName, getData<CCupData>().texName);
            tnt.setGraphics(getLevel().getFrontGraphics());

            flash = new CSprite(getData<CCupData>().spriteName, getData<CCupData>().texName);
            flash.setGraphics(getLevel().getFrontGraphics());
            flash.setFrame(8);

            // Re-applies the current position now that the sprites exist, so onChangePosite places
            // them.
            repeatPosite();
    }

    public override void activate() {
        base.activate();
        getLevel().updateCupHex(getHex());
    }

    public override void release() {
        if (!isReleased()) {
            base.release();
            tnt.release();
            flash.release();
        }
    }

    public override void draw() {
        base.draw();
        if (armor > 0) {
            tnt.draw();
        }
        if (flashTime > 0.0f) {
            flash.draw();
        }
    }

    public override void process() {
        base.process();
        if (flashTime > 0.0f) {
            flashTime -= Timer.delta;
        }
        // Idle cycle: count down the pause, then play the animation from frame 0. Once the
        // animation ends, pick a new 2 to 4 second pause.
        if (randAnimTime > 0.0f) {
            randAnimTime -= Timer.delta;
            if (randAnimTime <= 0.0f) {
                playAnim();
                setAnimFrame(0);
            }
        } else if (isAnimEnded()) {
            randAnimTime = Rand.getFloat(MIN_ANIM_TIME, MAX_ANIM_TIME);
        }
    }

    public override E_PARTY getType() {
        return E_PARTY.SINGLETON;
    }

    public override bool isBuildBlock() {
        return true;
    }

    /// <summary>
    /// Replaces any remaining armor rather than adding to it, and always shows the three-charge
    /// frame.
    /// </summary>
    public void addArmor(int _armor) {
        armor = _armor;
        tnt.setFrame(getData<CCupData>().tnt3Frame);
        getLevel().getModesMgr().makeDefense(armor);
    }

    /// <summary>
    /// Returns true when armor absorbed the hit. With no armor it starts a 0.24 s flash and returns
    /// false.
    /// </summary>
    public bool lowArmor() {
        if (armor > 0) {
            armor--;

            getLevel().getModesMgr().makeDefense(armor);

            CExplode explode = new CExplode(getLevel(), "defense_explode");
            explode.activate();
            // The explosion spot depends on the charge just lost: with 3 it goes right of centre
            // by 0.4 of the width, with 2 it goes below by 0.4 of the height, and with anything
            // else it goes left.
            if (armor + 1 == 3) {
                explode.setPosite2(getPositeX() + getSizeX() * 0.4f, getPositeY());
            } else if (armor + 1 == 2) {
                explode.setPosite2(getPositeX(), getPositeY() - getSizeY() * 0.4f);
            } else {
                explode.setPosite2(getPositeX() - getSizeX() * 0.4f, getPositeY());
            }

            // Remaining armor 1 shows tnt1Frame. Any other value, including 2, shows tnt2Frame. At
            // 0 the tnt sprite is no longer drawn anyway.
            if (armor == 1) {
                tnt.setFrame(getData<CCupData>().tnt1Frame);
            } else {
                tnt.setFrame(getData<CCupData>().tnt2Frame);
            }
            return true;
        }

        flashTime = FLASH_TIME;
        return false;
    }

    protected override void onChangeHex(ref SHex newHex) {
        base.onChangeHex(ref newHex);
        if (isActivated()) {
            getLevel().updateCupHex(newHex);
        }
    }

    protected override void onChangePosite(ref Vector3 newPosite) {
        base.onChangePosite(ref newPosite);
        // Position changes can arrive before the constructor has created the sprites, so they are
        // skipped until tnt exists.
        if (tnt != null) {
            tnt.setPosite(newPosite.x, newPosite.y - 0.03f, newPosite.z);
            flash.setPosite(newPosite.x, newPosite.y - 0.02f, newPosite.z);
        }
    }
}
