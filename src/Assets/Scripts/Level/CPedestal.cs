/// <summary>
/// Pedestal drawn on the plain graphics at the mound layer. It blocks the grid and the path graph
/// like other graph grid parties.
/// </summary>
public class CPedestal : CGraphGridParty
{
    public CPedestal(CLevel _level, string dataName)
        : base(_level, dataName) {
            setGraphics(_level.getPlainGraphics());
            setFrame(getData<CPedestalData>().mainFrame);
            setPositeZ(DB.LAYER_MOUND);
    }
}
