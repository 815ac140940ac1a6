/*
 * Obstacle that blocks the grid, the path graph and building. Its config decides whether it lies
 * flat on the plain graphics at the snag layer or stands on the front graphics.
 */
using System.IO;

public class CSnag : CGraphGridParty
{
    public CSnag(CLevel _level, string dataName)
        : base(_level, dataName) {
            if (getData<CSnagData>().plained) {
                setGraphics(_level.getPlainGraphics());
                setPositeZ(DB.LAYER_SNAG);
            } else {
                setGraphics(_level.getFrontGraphics());
            }
            setFrame(getData<CSnagData>().mainFrame);
    }

    public override bool isBuildBlock() {
        return true;
    }

    public override void loadFromStream(BinaryReader bin, int version) {
        base.loadFromStream(bin, version);
        // Every load ends with z 0. This overrides both the z read by the base load and the snag
        // layer set for plained snags.
        setPositeZ(0);
    }
}
