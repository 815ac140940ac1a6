/*
 * Party placed on the hex grid. Its position is turned into a hex, and while activated it is
 * registered in the grid under that hex. Moves re-register it under the new hex. Flipping toggles
 * a mirror state that is saved to streams. On load the flag is only stored, and postLoad applies
 * it through flip, which requires the object to be activated.
 */
using System.IO;
using UnityEngine;

public class CGridParty : CParty, IObject3D, IDrawable, IPreDrawable, IGridParty, IParty
{
    private bool flipped;

    private CGrid grid;
    private SHex hex;

    private bool wantFlip;

    public CGridParty(CLevel _level, string dataName)
        : base(_level, dataName) {
            grid = _level.getGrid();
    }

    public override void activate() {
        base.activate();
        getGrid().reg(hex, this);
    }

    public override void release() {
        if (!isReleased()) {
            base.release();
            // Objects that were never activated were never registered, so there is nothing to
            // remove.
            if (isActivated()) {
                getGrid().unreg(hex, this);
            }
        }
    }

    public SHex getHex()
    {
        return hex;
    }

    public int getHexX()
    {
        return hex.x;
    }

    public int getHexY()
    {
        return hex.y;
    }

    public int[] getPhysicMask() {
        return getData<CGridPartyData>().physicMask;
    }

    public virtual bool isBuildBlock() {
        return false;
    }

    /// <summary>
    /// Registration is removed before the toggle and added back after it, so the grid drops the
    /// entry made under the old state and records one under the new state.
    /// </summary>
    public virtual void flip() {
        if (isActivated()) {
            getGrid().unreg(getHex(), this);
            flipped = !flipped;
            getGrid().reg(getHex(), this);
            if (flipped) {
                setTransform(E_TRANSFORM.MIRROR);
            } else {
                setTransform(E_TRANSFORM.NONE);
            }
        } else {
            error("Non activated flipping");
        }
    }

    public bool isFlipped() {
        return flipped;
    }

    public override void saveToStream(BinaryWriter bin, bool editorSave) {
        base.saveToStream(bin, editorSave);
        bin.Write(flipped);
    }

    public override void loadFromStream(BinaryReader bin, int version) {
        base.loadFromStream(bin, version);
        // Streams before version 6 carry no flip flag, so such objects load unflipped.
        if (version >= 6) {
            wantFlip = bin.ReadBoolean();
        }
    }

    public override void postLoad() {
        base.postLoad();
        // flip only works when activated, so postLoad must come after activate. Otherwise it
        // reports "Non activated flipping" and the flag is lost.
        if (wantFlip) {
            flip();
        }
    }

    protected CGrid getGrid() {
        return grid;
    }

    /// <summary>
    /// The hex field is updated whether or not the object is activated. Only the grid registration
    /// waits for activation.
    /// </summary>
    protected virtual void onChangeHex(ref SHex newHex) {
        if (isActivated()) {
            getGrid().unreg(hex, this);
            getGrid().reg(newHex, this);
        }
        hex = newHex;
    }

    protected override void onChangePosite(ref Vector3 newPosite) {
        base.onChangePosite(ref newPosite);
        // Hooks run only when the position falls into a different hex. Moves within one hex cost
        // no grid work.
        SHex newHex = getGrid().toHex((Vector2)newPosite);
        if (hex != newHex) {
            onChangeHex(ref newHex);
        }
    }
}
