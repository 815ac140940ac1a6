/*
 * Base level object. It is a sprite animator bound to a level, with a per-level id and a config
 * object looked up by data name. Optional axis locks from the config pin x or y to fixed values on
 * every move. activate adds it to the level once. Position, rotation and id are written to binary
 * streams in screen-independent units (divided by DB.getKoef()), and loading multiplies them back.
 * The layout depends on which graphics the object draws on.
 */
using System.IO;
using UnityEngine;

public class CParty : CAnimator, IObject3D, IDrawable, IPreDrawable, IParty
{
    private int id;
    private string dataName;
    private CLevel level;
    private bool activated;
    // Data
    private System.Object data;
    private bool blockX;
    private float positeX;
    private bool blockY;
    private float positeY;

    public CParty(CLevel _level, string _dataName)
        : base(DB.getData<CPartyData>(_dataName).spriteName, DB.getData<CPartyData>(_dataName).texName)
    {
        level = _level;
        id = level.generateId();
        dataName = _dataName;
        data = DB.getData(dataName);
        // When blockX or blockY is set, onChangePosite forces that coordinate to positeX or
        // positeY on every move.
        blockX = getData<CPartyData>().blockX;
        positeX = getData<CPartyData>().positeX;
        blockY = getData<CPartyData>().blockY;
        positeY = getData<CPartyData>().positeY;
    }

    /// <summary>
    /// Builds an object with no config: dataName is empty and data is null, so only getData for
    /// reference types returns anything, and that is null.
    /// </summary>
    public CParty(CLevel _level, string spriteName, string texName)
        : base(spriteName, texName) {
            level = _level;
            id = level.generateId();
            dataName = string.Empty;
            data = null;
    }

    public override void release() {
        if (!isReleased()) {
            base.release();
        }
    }

    public virtual void activate() {
        if (!activated) {
            activated = true;
            // The level gets the object once. A second call only reports "Already activated".
            level.add(this);
        } else {
            error("Already activated");
        }
    }

    public virtual E_PARTY getType() {
        return E_PARTY.UNKNOWN;
    }

    public T getData<T>() {
        return (T)data;
    }

    public virtual bool isPausable() {
        return true;
    }

    public int getId() {
        return id;
    }

    public string getDataName() {
        return dataName;
    }

    public virtual void saveToStream(BinaryWriter bin, bool editorSave) {
        // Front-graphics objects store a full Vector3 scaled by koef. Others store a scaled
        // Vector2 plus their raw z.
        if (getGraphics() == getLevel().getFrontGraphics()) {
            Utils.writeVector3(bin, getPosite() / DB.getKoef());
        } else {
            Utils.writeVector2(bin, getPosite2() / DB.getKoef());
            bin.Write(getPositeZ());
        }
        bin.Write(getRotate2());
        bin.Write(id);
    }

    public virtual void loadFromStream(BinaryReader bin, int version) {
        // Snags from stream version 14 or earlier always hold a Vector3, whatever their graphics.
        // Plained ones are then moved to the snag layer.
        if (version <= 14 && GetType() == typeof(CSnag)) {
            setPosite(Utils.readVector3(bin) * DB.getKoef());
            if (getData<CSnagData>().plained) {
                setPositeZ(DB.LAYER_SNAG);
            }
        } else {
            // Must pick the same layout as saveToStream, so the graphics have to be set, as the
            // constructors do, before loading.
            if (getGraphics() == getLevel().getFrontGraphics()) {
                setPosite(Utils.readVector3(bin) * DB.getKoef());
            } else {
                setPosite2(Utils.readVector2(bin) * DB.getKoef());
                setPositeZ(bin.ReadSingle());
            }
        }
        setRotate2(bin.ReadSingle());
        // The stored id replaces the one generated in the constructor.
        id = bin.ReadInt32();
    }

    public virtual void postLoad() {
    }

    public CLevel getLevel()
    {
        return level;
    }

    public virtual void pauseOn() {
    }

    public virtual void pauseOff() {
    }

    public bool isActivated() {
        return activated;
    }

    protected void setId(int _id) {
        id = _id;
    }

    protected override void onChangePosite(ref Vector3 posite) {
        // Locked axes are overwritten before base classes see the position. For example, with
        // blockX and positeX 5, setPosite(8, 2, 0) ends at x 5.
        if (blockX) {
            posite.x = positeX;
        }
        if (blockY) {
            posite.y = positeY;
        }
        base.onChangePosite(ref posite);
    }
}
