/*
 * Picks a target for a queue tower: a creep in its own radius, or else the first passive tower on
 * a chain of passive towers that leads to one with a creep in range. findTarget builds the graph
 * of towers and their in-radius passive neighbours lazily once addTower, removeTower or moveTower
 * has dropped it. Those calls must therefore be made whenever towers change. Creep lookups are
 * cached per cell until resetCalcedCreeps clears them. The tower search reuses prev, length and
 * viewed on each cell, and these are reset at the start of every search.
 */
using System.Collections.Generic;

public class CQueueGraph {
    /// <summary>
    /// One node per tower, built in the order of the towers list. creep and recalcedCreep cache the
    /// creep lookup, and prev, length and viewed hold the search state.
    /// </summary>
    private class CCell {
        public CQueueTower tower;
        public LinkedList<CRelation> relations;
        public bool passive;
        public CCreep creep;
        public bool recalcedCreep;

        public CCell prev;
        public float length;
        public bool viewed;

        public CCell() {
            length = 0;
        }
    }

    /// <summary>
    /// Directed edge to a passive neighbour, weighted by the distance between the two towers.
    /// </summary>
    private struct CRelation {
        public float length;
        public CCell cell;

        public CRelation(CCell _cell, float _length) {
            length = _length;
            cell = _cell;
        }
    }

    private LinkedList<CQueueTower> towers;
    private LinkedList<CCell> cells;
    private CGrid grid;
//---------------------------------------------------------------
    public CQueueGraph(CGrid _grid) {
        towers = new LinkedList<CQueueTower>();
        grid = _grid;
    }
//---------------------------------------------------------------
    public void addTower(CQueueTower tower) {
        // Dropping the cached graph makes the next findTarget rebuild it with the new tower set.
        cells = null;
        towers.AddLast(tower);
    }
//---------------------------------------------------------------
    public void removeTower(CQueueTower tower) {
        cells = null;
        towers.Remove(tower);
    }
//---------------------------------------------------------------
    public void moveTower() {
        cells = null;
    }
//---------------------------------------------------------------
    public void findTarget(CQueueTower tower, out CCreep outCreep, out CQueuePassiveTower outTower) {
        if(cells == null) {
            var t = towers.First;
            // create cells
            cells = new LinkedList<CCell>();
            while(t != null) {
                cells.AddLast(new CCell());
                cells.Last.Value.tower = t.Value;
                // Exact type test, so subclasses of CQueuePassiveTower are not marked passive.
                if(cells.Last.Value.tower.GetType() == typeof(CQueuePassiveTower)) {
                    cells.Last.Value.passive = true;
                }
                cells.Last.Value.relations = new LinkedList<CRelation>();

                t = t.Next;
            }
            // create graph
            for(var cl = cells.First; cl != null; cl = cl.Next) {
                // CFindNeights limits neighbours to other CQueuePassiveTower towers found within
                // this tower's radius.
                var neights = grid.findAllTargets(cl.Value.tower.getRadius(), 
                    new CFindNeights(cl.Value.tower));
                for(var nl = neights.First; nl != null; nl = nl.Next) {
                    // Each neighbour is matched back to its cell by reference; a tower missing
                    // from the list gets no edge.
                    for(var cl2 = cells.First; cl2 != null; cl2 = cl2.Next) {
                        if(nl.Value == cl2.Value.tower) {
                            cl.Value.relations.AddLast(new CRelation(cl2.Value,
                                (cl.Value.tower.getPosite2() - nl.Value.getPosite2()).magnitude));
                            break;
                        }
                    }
                }
            }
        }

        outCreep = null;
        outTower = null;
        // If the tower is not registered, both outputs stay null. A creep in the tower's own range
        // wins, and the passive chain is searched only when there is none.
        for(var cl = cells.First; cl != null; cl = cl.Next) {
            if(cl.Value.tower == tower) {
                outCreep = findCreep(cl.Value);
                if(outCreep == null) {
                    outTower = findTower(cl.Value);
                }

                break;
            }
        }
    }
//---------------------------------------------------------------
    public void resetCalcedCreeps() {
        if(cells != null) {
            for(var cl = cells.First; cl != null; cl = cl.Next) {
                cl.Value.recalcedCreep = false;
            }
        }
    }
//---------------------------------------------------------------
    private CCreep findCreep(CCell cell) {
        // The cached result, including null, is reused until resetCalcedCreeps, so several towers
        // querying the same cell in one round cost only one grid search.
        if(cell.recalcedCreep) {
            return cell.creep;
        }

        cell.creep = (CCreep)grid.findTarget(cell.tower.getRadius(), new CFindCreep(cell.tower.getPosite2()));
        cell.recalcedCreep = true;
        return cell.creep;
    }
//---------------------------------------------------------------
    private CQueuePassiveTower findTower(CCell cell) {
        resetCalcedTowers();

        cell.viewed = true;
        cell.length = 0;
        var firstList = new LinkedList<CCell>();
        firstList.AddLast(cell);

        var target = findTower(firstList);

        if(target != null) {
            CCell next = null;
            // Walks prev links back to the start, so next ends on the first hop. Example: with
            // A→B→C and C seeing a creep, next becomes C, then B, and target reaches A, so B is
            // returned.
            while(target != cell) {
                next = target;
                target = target.prev;
            }

            // The cast holds because only passive cells are ever entered by the search.
            return (CQueuePassiveTower)next.tower;
        }

        return null;
    }
//---------------------------------------------------------------
    private CCell findTower(LinkedList<CCell> viewList) {
        var findList = new LinkedList<CCell>();
        for(var vl = viewList.First; vl != null; vl = vl.Next) {
            for(var rl = vl.Value.relations.First; rl != null; rl = rl.Next) {
                // A neighbour is entered if it is passive, not blocked, and either unvisited or
                // now reachable with a shorter total distance. A shorter path therefore re-enters
                // a visited cell and rewrites its prev.
                if(rl.Value.cell.passive && !rl.Value.cell.tower.isBlocked() && 
                    (!rl.Value.cell.viewed || (rl.Value.cell.viewed && (rl.Value.cell.length > vl.Value.length + rl.Value.length)))) {
                    rl.Value.cell.viewed = true;
                    rl.Value.cell.prev = vl.Value;
                    rl.Value.cell.length = vl.Value.length + rl.Value.length;
                    findList.AddLast(rl.Value.cell);
                    // Returns the first passive cell that sees a creep, in layer-by-layer order.
                    // Hop count, not total distance, decides which match is found first.
                    if(findCreep(rl.Value.cell) != null) {
                        return rl.Value.cell;
                    }
                }
            }
        }

        if(findList.Count > 0) {
            // Recurses on the layer just reached and stops when a layer adds no cell, so recursion
            // depth grows with the number of layers.
            return findTower(findList);
        }

        return null;
    }
//---------------------------------------------------------------
    private void resetCalcedTowers() {
        for(var cl = cells.First; cl != null; cl = cl.Next) {
            // Only prev and viewed are reset; the caller sets the start cell's length.
            cl.Value.prev = null;
            cl.Value.viewed = false;
        }
    }

//---------------------------------------------------------------
//--------------------CFindNeights---------------------
//---------------------------------------------------------------
    private class CFindNeights : CGridFinder {
        private IParty self;
        private bool actual;

        public CFindNeights(IParty _self)
            : base(_self.getPosite()) {
            self = _self;
        }

        public override void setTarget(IParty party) {
            base.setTarget(party);
            // Only other towers whose exact type is CQueuePassiveTower count as neighbours.
            actual = (party != self &&
                party.getType() == E_PARTY.TOWER &&
                party.GetType() == typeof(CQueuePassiveTower));
        }

        public override bool isTargetActual() {
            return actual;
        }

        public override float getTargetPriority() {
            return 0;
        }

        public override bool isHighAccuracy() {
            return false;
        }
    }
}
