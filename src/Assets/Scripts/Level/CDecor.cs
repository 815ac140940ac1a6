/*
 * Static or looping decoration on the front graphics. A negative anim index means a single fixed
 * frame. Its mirror transform is saved after the base fields and read back in the same order.
 */
using System.IO;

public class CDecor : CParty
{
    public CDecor(CLevel level, string dataName)
        : base(level, dataName) {
            setGraphics(getLevel().getFrontGraphics());

            if (getData<CDecorData>().anim >= 0) {
                setAnim(getData<CDecorData>().anim);
                playAnim(true);
            } else {
                setFrame(getData<CDecorData>().mainFrame);
            }
    }

    public override void saveToStream(BinaryWriter bin, bool editorSave) {
        base.saveToStream(bin, editorSave);
        // Must stay after the base write, because loadFromStream reads the transform only after
        // the base fields.
        bin.Write((int)getTransform());
    }

    public override void loadFromStream(BinaryReader bin, int version) {
        base.loadFromStream(bin, version);
        setTransform((E_TRANSFORM)bin.ReadInt32());
    }
}
