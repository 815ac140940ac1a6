/// <summary>
/// Static mound on the grid, drawn on the plain graphics at the mound layer. It blocks building.
/// </summary>
public class CMound : CGridParty
{
    public CMound(CLevel _level, string dataName)
        : base(_level, dataName) {
            setFrame(getData<CMoundData>().mainFrame);
            setGraphics(_level.getPlainGraphics());
            setPositeZ(DB.LAYER_MOUND);
    }

    public override bool isBuildBlock() {
        return true;
    }
}
