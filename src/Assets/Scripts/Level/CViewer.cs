/*
 * Spectator figure on the front graphics. It either loops its stand animation from a random frame
 * or shows a fixed frame. After the base fields, its animation state and mirror transform are
 * saved, and they are loaded back in the same order.
 */
using System.IO;

public class CViewer : CParty
{
    public CViewer(CLevel level, string dataName)
        : base(level, dataName) {
            setGraphics(getLevel().getFrontGraphics());

            if (getData<CViewerData>().stayAnim >= 0) {
                setAnim(getData<CViewerData>().stayAnim);
                // The random start frame keeps viewers that share an animation from moving in
                // step.
                setAnimFrame(Rand.getUInt(getCurAnimFramesCount()));
                playAnim(true);
            } else {
                setFrame(getData<CViewerData>().mainFrame);
            }
    }

    public override void saveToStream(BinaryWriter bin, bool editorSave) {
        base.saveToStream(bin, editorSave);
        // The order is animation state, then transform, and it must match loadFromStream.
        saveAnimate(bin, editorSave);
        bin.Write((int)getTransform());
    }

    public override void loadFromStream(BinaryReader bin, int version) {
        base.loadFromStream(bin, version);
        loadAnimate(bin, version);
        setTransform((E_TRANSFORM)bin.ReadInt32());
    }
}
