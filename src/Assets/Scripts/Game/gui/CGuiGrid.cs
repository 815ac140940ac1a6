/*
 * An overlay shown while something is being placed on the level. It draws a hex outline on every
 * grid cell, a red highlight on blocked cells, arrows at wave start hexes pointing toward the cup,
 * and a radius indicator. show and hide fade a shared alpha, and updateAlpha pushes it to every
 * sprite with its own scale. process recomputes the blocked flags each frame from the grid. For
 * the centre hex set by setCenter, the flag comes instead from the level's build check. One
 * outline sprite and one highlight sprite are moved and drawn once per cell.
 */
using UnityEngine;
using System.Collections.Generic;


public class CGuiGrid : CObject {
    /// <summary>
    /// Outline cells reach half opacity and blocked highlights a quarter, both multiplied by
    /// globalAlpha.
    /// </summary>
    private const float GRID_ALPHA = 0.5f;
    private const float LIGHT_ALPHA = 0.25f;
    /// <summary>
    /// Alpha change per second, so a full fade takes 0.5 seconds.
    /// </summary>
    private const float ALPHA_SPEED = 2.0f;

    private enum E_BLOCK {
        NONE,
        SNAG,
    }

    private enum E_STATE {
        NONE,
        SHOW,
        HIDE,
        SHOWED,
    }

    private class CBlock {
        public SHex hex;
        public bool enabled;
    }

    private CGrid grid;
    private CLevel level;
    private E_STATE state;
    private SHex center;
    private bool centerBlocked;
    private float globalAlpha;
    private E_LOCATE locate;
    private CGuiRadius radius;

    /// <summary>
    /// World positions of every cell are cached once, because the grid layout is treated as fixed
    /// for this overlay's life.
    /// </summary>
    private Vector2[] hexes;
    private CBlock[] blocks;

    private CSprite gridHex;
    private CSprite blockHex;
    private CSprite[] arrows;

    public CGuiGrid(CLevel _level) {
        level = _level;
        grid = level.getGrid();

        gridHex = new CSprite(DB.GUI_UPGRADE_BIN, DB.GUI_UPGRADE_PNG);
        gridHex.setGraphics(level.getPlainGraphics());
        gridHex.setFrame(9);
        gridHex.setPositeZ(DB.LAYER_GRID);

        blockHex = new CSprite(DB.GUI_UPGRADE_BIN, DB.GUI_UPGRADE_PNG);
        blockHex.setGraphics(level.getPlainGraphics());
        // The highlight sits 0.01 below the grid layer, and arrows sit 0.01 above it.
        blockHex.setPositeZ(DB.LAYER_GRID - 0.01f);
        blockHex.setFrame(8);
        blockHex.setColor(DB.RED_HEX_COLOR);

        //- hexes
        hexes = new Vector2[grid.getCount()];

        for (int idx = 0; idx < hexes.Length; ++idx) {
            hexes[idx] = grid.fromHex(grid.fromIndex(idx)); 
        }

        blocks = new CBlock[grid.getCount()];

        for (int idx = 0; idx < blocks.Length; ++idx) {
            blocks[idx] = new CBlock();
            blocks[idx].hex = grid.fromIndex(idx);
        }

        radius = new CGuiRadius(level, this);

        // Arrows are built lazily on the first show and reused afterwards.
        arrows = new CSprite[0];

        state = E_STATE.NONE;
        globalAlpha = 0.0f;

        updateAlpha();
    }

    public override void release () {
        base.release();

        for (int idx = 0; idx < arrows.Length; ++idx) {
            arrows[idx].release();
        }
        radius.release();

        gridHex.release();
        blockHex.release();
    }

    public void draw(bool drawRadius = true) {
        for (int idx = 0; idx < hexes.Length; ++idx) {
            gridHex.setPosite2(hexes[idx]);
            gridHex.draw();
        }

        for (int idx = 0; idx < arrows.Length; ++idx) {
            arrows[idx].draw();
        }

        for (int idx = 0; idx < blocks.Length; ++idx) {
            // The centre hex is never highlighted here, even when flagged; its flag only matters
            // to isBlockFree.
            if (blocks[idx].enabled && blocks[idx].hex != center) {
                blockHex.setPosite2(grid.fromHex(blocks[idx].hex));
                blockHex.draw();
            }
        }

        if (drawRadius) {
            radius.draw();
        }
    }

    public bool isBlockFree(SHex hex) {
        int idx = grid.toIndex(hex);

        // The range check and hex comparison make hexes that toIndex does not map back to the same
        // cell count as not free.
        return idx >= 0 && idx < blocks.Length && blocks[idx].hex == hex && blocks[idx].enabled == false;
    }

    public void process() {
        radius.process();

        for (int idx = 0; idx < arrows.Length; ++idx) {
            arrows[idx].process();
        }

        for (int idx = 0; idx < blocks.Length; ++idx) {
            // && binds tighter than ||: a cell is flagged when it is not the centre and the grid
            // blocks it, or when it is the centre and centerBlocked is set.
            if (blocks[idx].hex != center && grid.isBlocked(blocks[idx].hex) || 
                (centerBlocked && blocks[idx].hex == center)) {
                blocks[idx].enabled = true;
            } else {
                blocks[idx].enabled = false;
            }
        }

        // In NONE and SHOWED the alpha stays fixed, so updateAlpha is not called every frame.
        if (state == E_STATE.SHOW) {
            globalAlpha += Timer.delta * ALPHA_SPEED;
            if (globalAlpha >= 1.0f) {
                globalAlpha = 1.0f;
                state = E_STATE.SHOWED;
            }
            updateAlpha();
        } else if (state == E_STATE.HIDE) {
            globalAlpha -= Timer.delta * ALPHA_SPEED;
            if (globalAlpha <= 0) {
                globalAlpha = 0;
                state = E_STATE.NONE;
            }
            updateAlpha();
        }
    }

    public void show() {
        state = E_STATE.SHOW;
        
        // Runs only while no arrows exist and a waves manager is present, one arrow per start hex.
        if (arrows.Length == 0 && level.getWavesMgr() != null) {
            LinkedListNode<SHex> hex = level.getWavesMgr().getStarts().First;
            arrows = new CSprite[hex.List.Count];
            int idx = 0;
            while (hex != null) {
                arrows[idx] = new CSprite(DB.GUI_UPGRADE_BIN, DB.GUI_UPGRADE_PNG);
                arrows[idx].setPosite2(level.getGrid().fromHex(hex.Value));
                arrows[idx].setGraphics(level.getPlainGraphics());
                arrows[idx].setPositeZ(DB.LAYER_GRID + 0.01f);

                // Uses the same 60-degree sectors and frame choices as CGuiArrow.locate.
                float angle = Utils.calcAngleDeg(arrows[idx].getPosite2(), level.getGrid().fromHex(level.getCupHex()));
                if (angle >= 30.0f && angle < 90.0f) {
                    arrows[idx].setFrame(11);
                    arrows[idx].setTransform(E_TRANSFORM.NONE);
                } else if (angle >= 90.0f && angle < 150.0f) {
                    arrows[idx].setFrame(11);
                    arrows[idx].setTransform(E_TRANSFORM.MIRROR_ROT180);
                } else if (angle >= 150.0f && angle < 210.0f) {
                    arrows[idx].setFrame(12);
                    arrows[idx].setTransform(E_TRANSFORM.NONE);
                } else if (angle >= 210.0f && angle < 270.0f) {
                    arrows[idx].setFrame(11);
                    arrows[idx].setTransform(E_TRANSFORM.ROT180);
                } else if (angle >= 270.0f && angle < 330.0f) {
                    arrows[idx].setFrame(11);
                    arrows[idx].setTransform(E_TRANSFORM.MIRROR);
                } else {
                    arrows[idx].setFrame(10);
                    arrows[idx].setTransform(E_TRANSFORM.NONE);
                }

                hex = hex.Next;
                ++idx;
            }
        }
    }

    public void hide() {
        state = E_STATE.HIDE;
    }

    public bool isEnded() {
        return state == E_STATE.NONE;
    }

    public float getAlpha() {
        return globalAlpha;
    }

    public void setCenter(SHex _center, E_LOCATE locate) {
        center = _center;
        radius.setPosite2(level.getGrid().fromHex(_center));
        updateAlpha();

        // The centre is flagged when the level reports that nothing can be built there for the
        // given locate mode.
        centerBlocked = !level.isCanBuild(center, locate);
    }

    public void enableRadius(float _radius) {
        // A radius of 0 with false, as in disableRadius, turns the indicator off.
        radius.make(_radius, true);
    }

    public void disableRadius() {
        radius.make(0, false);
    }

    public void locateTarget(IGridParty target) {
        // Places the target at the touch point raised by half a finger size on screen, converted
        // to world space through the plain graphics camera.
        target.setPosite2(MainCamera.fromScreenCoords(level.getPlainGraphics(), new Vector2(Fwk.getTouch().getPosite2().x, Fwk.getTouch().getPosite2().y + Platform.getFingerSize() / 2f)));
    }

    private void updateAlpha() {
        // For example, a globalAlpha of 0.6 gives outlines 0.3 and highlights 0.15.
        gridHex.setAlpha(globalAlpha * GRID_ALPHA);
        blockHex.setAlpha(globalAlpha * LIGHT_ALPHA);

        radius.setAlpha(globalAlpha);

        for (int idx = 0; idx < arrows.Length; ++idx) {
            arrows[idx].setAlpha(globalAlpha);
        }
    }
}
