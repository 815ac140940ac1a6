using UnityEngine;

/// <summary>
/// Drag-and-drop placement of a tower or other grid party. The target follows the touch, snaps to a
/// hex and is built or discarded on touch release.
/// </summary>
public class CGuiLocator :
    CObject
{
    private const float LAST_TIME = 0.25f;
    private const float HEX_WAIT_TIME = 0.5f;

    private bool locTower;
    private bool newTarget;
    private IGridParty target;
    private CGuiGrid guiGrid;
    private CGrid grid;
    private CLevel level;
    private bool enabled;

    private SHex lastHex;
    private SHex curHex;
    private E_LOCATE locate;    
    private float lastHexTime;
    private float sumHexWaitTime;

    //----------------------------------------------------------------------------------------------
    
    public CGuiLocator(CLevel _level)
    {
        level = _level;
        grid = _level.getGrid();
        guiGrid = new CGuiGrid(level);
    }

    public override void release()
    {
        base.release();

        guiGrid.release();
        if (target != null)
            target.release();
    }
    
    //----------------------------------------------------------------------------------------------
    
    public void regTower(CTower _target)
    {
        regTarget(_target, E_LOCATE.AS_TOWER);
        // This must come after regTarget, which resets locTower to false.
        locTower = true;
        guiGrid.enableRadius(_target.getRadius());
    }
    
    public void regTarget(IGridParty _target, E_LOCATE _locate)
    {
        // Only one target can be held at a time. A second registration reports an error and is
        // ignored.
        if (target == null)
        {
            locate = _locate;
            newTarget = true;
            locTower = false;
            target = _target;
            target.setAlpha(0.5f);
            target.setCamera(level.getScene().getGuiCamera());

            guiGrid.locateTarget(target);
            guiGrid.disableRadius();
            guiGrid.show();
        }
        else
        {
            error("Target already exists");
        }
    }
    
    public void show()
    {
        if (target == null)
        {
            guiGrid.show();
            newTarget = true;
            locTower = false;
            locate = E_LOCATE.NONE;
        }
        else
        {
            error("Target already exists");
        }
    }
    
    public IGridParty getTarget()
    {
        return target;
    }
    
    public void draw()
    {
        if (target != null || !guiGrid.isEnded())
            guiGrid.draw(target != null);
    }
    
    public bool isTargetExists()
    {
        return target != null;
    }
    
    public void resetTarget()
    {
        target = null;
        guiGrid.hide();
    }
    
    public void process()
    {
        guiGrid.process();
        // Pausing discards the dragged target.
        if (target != null && level.isPaused())
        {
            target.release();
            target = null;
        }

        if (target != null)
        {
            guiGrid.locateTarget(target);

            SHex hex = grid.toHex(target.getPosite2());
            // Hysteresis: curHex switches only when the target is within 0.4 hex lengths of the
            // new hex's centre. With a hex length of 40, that means within 16 units.
            if (newTarget ||
                    (hex != curHex &&
                    (grid.fromHex(hex) - target.getPosite2()). magnitude <
                    grid.getHexLength() * 0.4f))
            {
                newTarget = false;
                // The previous hex is kept as a fallback only if it was held for at least 0.5 s.
                // Otherwise x = -1 marks it invalid.
                if (sumHexWaitTime >= HEX_WAIT_TIME)
                    lastHex = curHex;
                else
                    lastHex.x = -1;
                curHex = hex;
                guiGrid.setCenter(curHex, locate);
                lastHexTime = 0;
                sumHexWaitTime = 0;
            }

            if (sumHexWaitTime < HEX_WAIT_TIME)
                sumHexWaitTime += Timer.delta;

            // Once a hex has been held for 0.25 s, lastHex catches up to it. A release right after
            // a hex change therefore builds on the hex held before, which guards against the
            // finger slipping on lift.
            if (lastHexTime < LAST_TIME)
            {
                lastHexTime += Timer.delta;
                if (lastHexTime >= LAST_TIME)
                    lastHex = curHex;
            }

            if (Fwk.getTouch().isUp())
            {
                // A negative x means no valid fallback hex, so the current hex is used.
                if (lastHex.x < 0)
                    lastHex = curHex;
                if (grid.isHexExists(lastHex) && !grid.isBlocked(lastHex))
                {
                    if (level.isCanBuild(lastHex, locate))
                    {
                        target.setPosite2(grid.fromHex(lastHex));
                        target.useDefaultShader();
                        target.activate();
                        target.setCamera(MainCamera.getCamera());

                        // Gold is charged and the purchase recorded only for towers. Other targets
                        // are placed without cost.
                        if (locTower)
                        {
                            level.getGame().getCollector().onTowerBuy((CTower)target);
                            level.changeGold(-((CTower)target).getGold());
                            level.getGui().hideSelTowers();
                            if (!level.getGame().getTutors().select &&
                                level.getGame().getStore().getCurLevel() >= 1)
                            {
                                level.addTutorial(typeof(CSelectTutorial));
                            }
                        }
                        level.restartMoves();
                        level.completeTutorial(typeof(CBuildTutorial), true);
                    }
                    else
                    {
                        level.addTutorial(typeof(CPathTutorial));
                        target.release();
                    }
                }
                else
                {
                    target.release();
                }
                // The target is cleared on every release, whether it was built or discarded.
                target = null;
                guiGrid.hide();
            }

            if (target != null)
                target.draw();
        }
    }

    public bool isEnded()
    {
        return guiGrid.isEnded() && target == null;
    }

    public void hide()
    {
        if (target != null)
        {
            target.release();
            target = null;
        }
        guiGrid.hide();
    }
}
