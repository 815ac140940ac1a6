/*
 * Simple tower whose target search uses its own finder. CFinder accepts only living creeps and
 * reports each creep's hp as its priority, so the grid ranks candidates by hit points rather than
 * by the default creep finder.
 */
using UnityEngine;

public class CSniperTower : CSimpleTower
{
    public CSniperTower( CLevel _level, string dataName )
        :base( _level, dataName ) {}

    protected override CGridFinder getFinder()
    {
        return new CFinder( getPosite2() );
    }

    private class CFinder : CGridFinder
    {
        private bool actual;
        private float priority;

        public CFinder( Vector2 pos )
            :base( pos ) {}

        public override void setTarget( IParty party )
        {
            base.setTarget( party );
            // Non-creep parties and dead creeps are marked not actual. The type check comes before
            // the cast, so the cast only ever sees creeps.
            actual = party.getType() == E_PARTY.CREEP && !( (CCreep)party ).isDied();
            if( actual )
                priority = ( (CCreep)party ).getHp();
        }

        public override bool isTargetActual()
        {
            return actual;
        }

        public override float getTargetPriority()
        {
            return priority;
        }
    }
}
