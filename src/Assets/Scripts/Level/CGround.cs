/// <summary>
/// Ground tile drawn on the plain graphics at the ground layer with its configured frame. postLoad
/// puts it back on that layer whatever z the stream held, and it counts as a singleton party.
/// </summary>
public class CGround : CParty
{
    public CGround(CLevel _level, string dataName)
        : base(_level, dataName) {
            setGraphics(_level.getPlainGraphics());
            setPositeZ(DB.LAYER_GROUND);
            setFrame(getData<CGroundData>().mainFrame);
    }

    public override void postLoad() {
        base.postLoad();
        setPositeZ(DB.LAYER_GROUND);
    }

    public override E_PARTY getType() {
        return E_PARTY.SINGLETON;
    }
}
