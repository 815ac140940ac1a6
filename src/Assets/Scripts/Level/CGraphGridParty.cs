public class CGraphGridParty : CGridParty
{
    private CGraph graph;

    public CGraphGridParty(CLevel _level, string dataName)
        : base(_level, dataName) {
            graph = _level.getGraph();
    }

    public override void activate() {
        base.activate();
        getGraph().block((IGridParty)this);
    }

    public override void release() {
        if (!isReleased()) {
            base.release();
            if (isActivated()) {
                getGraph().unblock((IGridParty)this);
            }
        }
    }

    public override void flip() {
        if (isActivated()) {
            getGraph().unblock((IGridParty)this);
            base.flip();
            getGraph().block((IGridParty)this);
        } else {
            error("Non activated flipping");
        }
    }

    protected CGraph getGraph() {
        return graph;
    }

    protected override void onChangeHex(ref SHex newHex) {
        if (isActivated()) {
            getGraph().unblock(getHex(), (IGridParty)this);
            getGraph().block(newHex, (IGridParty)this);
        }
        base.onChangeHex(ref newHex);
    }
}
