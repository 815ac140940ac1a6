/*
 * Builds a row of bonus buttons from a list of bonus descriptions and runs placement of a bonus by
 * touch. Tapping an icon creates a CBonus of the listed type by reflection and enters LOCATE. When
 * the touch lifts, the bonus is activated, and its specs cost deducted, if the touch lifted over
 * its button or the bonus is movable; otherwise it is deactivated. Either way the bonus joins the
 * endeds list, where it keeps processing and drawing until it reports ended and is released.
 * onChangeSpecs toggles each button by whether the level can pay its price.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CGuiBonuses : CObject, IActionsReceiver, ITouchHierarchi {
    /// <summary>
    /// Icon actions are numbered ACTION_ICON plus the slot index and purse actions ACTION_UNICON
    /// plus the slot index. onAction tests the higher range first, so icon ids stay distinct only
    /// while there are fewer than 99 buttons.
    /// </summary>
    private const int ACTION_ICON   = 1;
    private const int ACTION_UNICON = 100;

    private enum E_STATE {
        NONE,
        LOCATE,
    }

    private class CTapBonus {
        public CBonusButton button;
        public SMakeObjectData bonus;
        public int price;
    }

    private CBonus target;
    private LinkedList<CBonus> endeds;
    private CBonusButton targetButton;
    private CTapBonus[] bonuses;
    private E_STATE state;
    private Vector2 startLocate;
    private Vector2 endLocate;
    private CBonus bonus;
    private CLevel level;

    public CGuiBonuses(CLevel _level, LinkedList<SMakeObjectData> bonusesData) {
        level = _level;

        int idx = 0;
        float x = 0.0f;
        LinkedListNode<SMakeObjectData> node = bonusesData.First;
        bonuses = new CTapBonus[bonusesData.Count];
        while (node != null) {
            CBonusData data;

            data = (CBonusData)DB.getData(node.Value.dataName);

            bonuses[idx] = new CTapBonus();
            bonuses[idx].button = new CBonusButton(_level, node.Value.type, data.specs, this, ACTION_ICON + idx, ACTION_UNICON + idx, ((CBonusData)DB.getData(node.Value.dataName)).iconFrame);
            bonuses[idx].button.setCamera(level.getScene().getGuiCamera());
            // The button's bottom edge sits at one tenth of its height above zero.
            bonuses[idx].button.setPositeY(bonuses[idx].button.getSizeY() * 0.1f - bonuses[idx].button.getMinY());

            // Button centres are spaced by 0.7 of each neighbour's width, and the first is inset
            // by 0.9 of its width. With 100-wide buttons the centres fall at 90, 230 and 370.
            if (idx == 0) {
                x += bonuses[idx].button.getSizeX() * 0.9f;
            } else {
                x += bonuses[idx].button.getSizeX() * 0.7f;
            }
            bonuses[idx].button.setPositeX(x - bonuses[idx].button.getCenterX());
            x += bonuses[idx].button.getSizeX() * 0.7f;

            bonuses[idx].button.enableTouch();
            bonuses[idx].price = data.specs;
            bonuses[idx].bonus = node.Value;
            node = node.Next;
            ++idx;
        }

        endeds = new LinkedList<CBonus>();
        // Sets the initial active or inactive look of every button against the current specs.
        onChangeSpecs();
    }

    public override void release () {
        base.release();

        for (int idx = 0; idx < bonuses.Length; ++idx) {
            bonuses[idx].button.release();
        }
        // A bonus still being placed is owned here and must be released too.
        if (target != null) target.release();
        while (endeds.Count > 0) {
            endeds.First.Value.release();
            endeds.RemoveFirst();
        }
    }

    public void draw() {
        for (int idx = 0; idx < bonuses.Length; ++idx) {
            bonuses[idx].button.draw();
        }
        if (target != null) target.draw();
        for (LinkedListNode<CBonus> find = endeds.First; find != null; find = find.Next) {
            find.Value.draw();
        }
    }

    public void process() {
        int idx;

        for (idx = 0; idx < bonuses.Length; ++idx) {
            bonuses[idx].button.process();
        }
        if (target != null) target.process();

        // The next node is saved before Remove, so unlinking the ended bonus does not break the
        // walk.
        LinkedListNode<CBonus> find = endeds.First;
        while (find != null) {
            find.Value.process();
            if (find.Value.isEnded()) {
                LinkedListNode<CBonus> next = find.Next;
                find.Value.release();
                endeds.Remove(find);
                find = next;
            } else {
                find = find.Next;
            }
        }


        // Placement resolves on the frame the touch is lifted.
        if (state == E_STATE.LOCATE && Fwk.getTouch().isUp()) {
            state = E_STATE.NONE;
            if (targetButton.isTouchSelected(Fwk.getTouch().getPosite2()) || target.isMovable()) {
                // Use is recorded and specs are charged only when activate reports success.
                if (target.activate(targetButton)) {
                    level.getGame().getCollector().onBonusUse(target);
                    level.changeSpecs(-target.getSpecs());
                }
                // Completes the fire tutorial step with false after placement, matching the call
                // with true made when the icon was tapped.
                if (target.GetType() == typeof(CRadiusBonus)) {
                    level.completeTutorial(typeof(CFireTutorial), false);
                }
            } else {
                target.deactivate();
            }
            // The bonus is kept in endeds whether or not it activated, so it can finish on its own
            // before release.
            endeds.AddLast(target);
            target = null;
        }
    }

    public bool isTouchEnabled() {
        // Touch is accepted only while the level allows touch and is not paused.
        return level.isTouchEnabled() && level.isPaused() == false;
    }

    public void onAction(int actId) {
        // The purse range is checked first, because purse ids are also at least ACTION_ICON.
        if (actId >= ACTION_UNICON) {
            level.getScene().addPanel(typeof(CPursePanel));
        } else if (actId >= ACTION_ICON) {
            actId -= ACTION_ICON;
            // A tap while another bonus is being placed is ignored.
            if (state == E_STATE.NONE) {
                // The bonus type must have a constructor taking the level and a data name.
                target = (CBonus)Activator.CreateInstance(bonuses[actId].bonus.type, level, bonuses[actId].bonus.dataName);
                state = E_STATE.LOCATE;
                targetButton = bonuses[actId].button;
                // Clears the tower upgrader's selection so it does not stay active alongside bonus
                // placement.
                level.getGui().getTowers().getUpgrader().resetTarget(); 

                if (target.GetType() == typeof(CRadiusBonus)) {
                    level.completeTutorial(typeof(CFireTutorial), true);
                }
            }
        }
    }
    
    public void onChangeSpecs() {
        for (int idx = 0; idx < bonuses.Length; ++idx) {
            if (level.isHaveSpecs(bonuses[idx].price)) {
                bonuses[idx].button.enableActive();
            } else {
                bonuses[idx].button.disableActive();
            }
        }
    }

    /// <summary>
    /// Returns the first button whose bonus type matches, or null if none does.
    /// </summary>
    public CBonusButton findButton(Type bonusType) {
        for (int idx = 0; idx < bonuses.Length; idx++) {
            if (bonuses[idx].bonus.type == bonusType) {
                return bonuses[idx].button;
            }
        }
        return null;
    }
    
    public void resetTarget() {
        // Cancels placement; the deactivated bonus still goes to endeds rather than being released
        // at once.
        if (state == E_STATE.LOCATE) {
            state = E_STATE.NONE;
            if (target != null) {
                target.deactivate();
                endeds.AddLast(target);
                target = null;
            }
        }
    }
}
