/// <summary>
/// Base for queue towers. It registers a tower with the level's CQueueGraph on activate and removes
/// it on release, but only if it was activated. It calls moveTower on the graph when an activated
/// tower changes hex. Subclasses reach the graph through getQueueGraph.
/// </summary>
public class CQueueTower : CStayTower
{
    //--------------------------------------------------------------------------
    // exported
    //--------------------------------------------------------------------------
    public CQueueTower(CLevel _level, string dataName)
        : base(_level, dataName)
    {
    }

    public override void activate()
    {
        base.activate();
        
        // add in Graph
        getQueueGraph().addTower(this);
    }

    public override void release()
    {
        // check for release
        if (!isReleased())
        {
            base.release();
            
            // check for activated
            if (isActivated())
            {
                // remove from Graph
                getQueueGraph().removeTower(this);
            }
        }
    }

    //--------------------------------------------------------------------------
    // event
    //--------------------------------------------------------------------------
	protected override void onChangeHex (ref SHex hex)
	{
		base.onChangeHex(ref hex);

        // Hex changes before activation do not reach the graph, since the tower is not in it yet.
        if (isActivated())
        {
            getQueueGraph().moveTower();
        }
	}

    //--------------------------------------------------------------------------
    // protected
    //--------------------------------------------------------------------------
    protected CQueueGraph getQueueGraph()
    {
        return getLevel().getQueueGraph();
    }
}
