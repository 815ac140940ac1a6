using UnityEngine;

// a live creep; the one with the shortest way left to the cup first
public class CFindCreep : CGridFinder
{
	bool actual;
	float priority;
	
	public CFindCreep( Vector2 _posite ) : base( _posite ){}
	
	public override void setTarget( IParty party )
	{
		base.setTarget( party );
		// Dead creeps and non-creep parties are never actual.
		actual = party.getType() == E_PARTY.CREEP && !( (CCreep)party ).isDied();
		if ( actual )
		{
			CCreep creep = (CCreep)party;
			if ( creep.getPath() != null )
				priority = creep.getPath().Count * creep.getLevel().getGrid().getHexLength() + ( creep.getTarget() - creep.getPosite2() ).magnitude;
			else
				priority = getDistance();
		}
	}
	
	public override bool isTargetActual(){ return actual; }
	
	public override float getTargetPriority(){ return priority; }
}
