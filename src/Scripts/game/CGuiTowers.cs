using UnityEngine;
using System.Collections.Generic;
using System;


/// <summary>
/// Row of tower buttons laid out leftwards from the right screen edge. Buyable towers come first,
/// followed by "grey" advert slots, which open an unlock panel instead of starting placement.
/// </summary>
public class CGuiTowers :
    CObject,
    IActionsReceiver,
    ITouchHierarchi
{
    private class CCell
    {
        public ITapButton button;
        public CLabel label;
        public CSprite diamond = null;
        public SMakeObjectData data;
    }

    private CCell[] cells;
    private CLevel level;
    private CGuiLocator locator;
    private CGuiUpgrader upgrader;
    private int numCellOfGrey;

    //----------------------------------------------------------------------------------------------
    
    public CGuiTowers(CLevel _level, LinkedList<SMakeObjectData> _towersData)
    {
        level = _level;

        float posX = Render.getWidth();
        // Both lists are walked from Last backwards, so the last entry of each list lands nearer
        // the right edge.
        int allNum = _towersData.Count + level.getGame().getStore().getAdvertTowersSlots().Count;
        cells = new CCell[allNum];
        LinkedListNode<SMakeObjectData> ptr = _towersData.Last;
        LinkedListNode<SMakeObjectData> ptrAdvert = level.getGame().getStore().getAdvertTowersSlots().Last;

        // numCellOfGrey is the index of the first grey cell, or -1 when there are no advert slots.
        if (allNum > _towersData.Count)
            numCellOfGrey = _towersData.Count;
        else
            numCellOfGrey = -1;

        bool grey = false;
        for (int i = 0; i < cells.Length; i++)
        {
            // Once set, grey stays true for all remaining cells.
            if (numCellOfGrey >= 0 && i >= numCellOfGrey)
                grey = true;

            cells[i] = new CCell();
            cells[i].data = !grey ? ptr.Value : ptrAdvert.Value;
            cells[i].button = new CTapButton("@x/gui/interface@small.bin",
                "@x/gui/interface@small.png",
                DB.SELECT_SND, DB.CLICK_FAIL_SND, this, i, -1,
                DB.getData<CTowerData>(cells[i].data.dataName).iconFrame + (!grey ? 0 : 1),
                DB.getData<CTowerData>(cells[i].data.dataName).iconFrame + 1);
            cells[i].button.setCamera(level.getScene().getGuiCamera());

            // The first centre sits 0.55 widths from the edge, and each later one is 1.05 widths
            // from the previous. With a width of 100 and a screen of 960, the centres are 905,
            // 800, 695 and so on.
            if (i == 0)
                posX -= cells[i].button.getSizeX() * 0.55f;
            else
                posX -= cells[i].button.getSizeX() * 0.525f;

            // Subtracting getCenterX puts the button's centre at posX.
            cells[i].button.setPositeX(posX - cells[i].button.getCenterX());
            cells[i].button.setPositeZ(DB.LAYER_BUTTONS);
            posX -= cells[i].button.getSizeX() * 0.525f;
            cells[i].button.enableTouch();

            cells[i].label = new CLabel("@x/gui/interface@small.bin", "@x/gui/interface@small.png",
                level.getScene().getNumsFont1(), true);
            cells[i].label.setFrame(43);
            cells[i].label.getText().setColor(Color.black);
            cells[i].label.setTextDelta(cells[i].label.getCenter2() - new Vector2(cells[i].label.getSizeX() * 0.05f, 0.0f), 0);
            // Grey cells show no price; a diamond sprite sits over their label instead.
            cells[i].label.getText().setText(!grey ? DB.getData<CTowerData>(cells[i].data.dataName).gold.
                ToString() : string.Empty);
            cells[i].label.setCamera(level.getScene().getGuiCamera());
            cells[i].label.setPositeZ(DB.LAYER_BUTTONS - 0.01f);
            cells[i].label.setPosite2(cells[i].button.getPosite2() +
                new Vector2(cells[i].button.getMaxX(), cells[i].button.getMinY()) -
                new Vector2(cells[i].label.getMaxX(), cells[i].label.getMinY()));

            if (grey)
            {
                cells[i].diamond = new CSprite("@x/gui/interface@small.bin", "@x/gui/interface@small.png");
                cells[i].diamond.setFrame(81);
                cells[i].diamond.setCamera(level.getScene().getGuiCamera());
                cells[i].diamond.setPositeZ(DB.LAYER_BUTTONS - 0.011f);
                cells[i].diamond.setPosite2(cells[i].label.getPosite2() +
                    cells[i].label.getCenter2() - cells[i].diamond.getCenter2());
            }
            if (grey)
                ptrAdvert = ptrAdvert.Previous;
            else
                ptr = ptr.Previous;
        }
        locator = new CGuiLocator(level);
        upgrader = new CGuiUpgrader(level);
        onChangeGold();
    }

    public override void release()
    {
        base.release();
        for (int i = 0; i < cells.Length; i++)
        {
            cells[i].button.release();
            cells[i].label.release();
            if (cells[i].diamond != null)
                cells[i].diamond.release();
        }
        locator.release();
        upgrader.release();
    }
    
    //----------------------------------------------------------------------------------------------
    
    public void process()
    {
        for (int i = 0; i < cells.Length; i++)
        {
            cells[i].button.process();
            cells[i].label.process();
            if (cells[i].diamond != null)
                cells[i].diamond.process();
        }
        locator.process();
        upgrader.process();
    }
    
    public void draw()
    {
        for (int i = 0; i < cells.Length; i++)
        {
            cells[i].button.draw();
            cells[i].label.draw();
            if (cells[i].diamond != null)
                cells[i].diamond.draw();
        }
        locator.draw();
        upgrader.draw();
    }

    public CGuiLocator getLocator()
    {
        return locator;
    }

    public void onAction(int actId)
    {
        if (actId >= 0)
        {
            if (numCellOfGrey >= 0 && actId >= numCellOfGrey)
            {
                CItemAdvertPanel panel = (CItemAdvertPanel)level.getScene().addPanel(typeof(CItemAdvertPanel));
                // A grey cell's frames are both iconFrame + 1, so one less gives the normal
                // coloured icon for the panel preview.
                CSprite frame = ((CSprite)cells[actId].button).cloneSprite();
                frame.setFrame(((CSprite)cells[actId].button).getCurFrame() - 1);
                CTowerData data = (CTowerData)DB.getData(cells[actId].data.dataName);
                panel.prepare(frame, E_ITEM_TYPE.TOWER, cells[actId].data.dataName, 
                    data.unlockSpecs, data.unlockLevel, data.name, data.description);
            }
            else
            {
                upgrader.resetTarget();
                // The tower type needs a constructor taking (CLevel, string).
                // Activator.CreateInstance throws if none exists.
                locator.regTower((CTower)Activator.CreateInstance(cells[actId].data.type,
                    level, cells[actId].data.dataName));

                level.completeTutorial(typeof(CUpgradeTutorial), false);
                level.completeTutorial(typeof(CBuildTutorial), true);
            }
        }
        else
        {
            level.showLowGold();
        }
    }

    public bool isTouchEnabled()
    {
        // Tower buttons ignore touches while a tower is being dragged, so only one target exists
        // at a time.
        return level.isTouchEnabled() &&
            !level.isPaused() &&
            !locator.isTargetExists();
    }

    public void onChangeGold()
    {
        for (int i = 0; i < cells.Length; i++)
        {
            // Grey cells have no price and are left out of gold-based activation.
            if (numCellOfGrey < 0 || i < numCellOfGrey)
            {
                if (level.isHaveGold(DB.getData<CTowerData>(cells[i].data.dataName).gold))
                    cells[i].button.enableActive();
                else
                    cells[i].button.disableActive();
            }
        }

        upgrader.onChangeGold();
    }

    public ITapButton getFirstButton()
    {
        // Cell 0 is the rightmost button. This throws when the bar has no cells.
        return cells[0].button;
    }

    public CGuiUpgrader getUpgrader()
    {
        return upgrader;
    }
}
