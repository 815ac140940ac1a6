/// <summary>
/// Grid party that also blocks the level's path graph while it is activated. Activation blocks the
/// graph, release unblocks it, and a move unblocks the old hex before blocking the new one.
/// Flipping unblocks, flips and re-blocks, so the blocked area matches the new orientation.
/// Flipping an object that has not been activated only reports an error.
/// </summary>
public class CGraphGridParty : CGridParty
{
    private CGraph graph;

    public CGraphGridParty(CLevel _level, string dataName)
        : base(_level, dataName) {
            graph = _level.getGraph();
    }

    public override void activate() {
        base.activate();
        getGraph().block(this);
    }

    public override void release() {
        if (!isReleased()) {
            base.release();
            if (isActivated()) {
                getGraph().unblock(this);
            }
        }
    }

    public override void flip() {
        if (isActivated()) {
            getGraph().unblock(this);
            base.flip();
            getGraph().block(this);
        } else {
            error("Non activated flipping");
        }
    }

    protected CGraph getGraph() {
        return graph;
    }

    protected override void onChangeHex(ref SHex newHex) {
        if (isActivated()) {
            getGraph().unblock(getHex(), this);
            getGraph().block(newHex, this);
        }
        base.onChangeHex(ref newHex);
    }
}
