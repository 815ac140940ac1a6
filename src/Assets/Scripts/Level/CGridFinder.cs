using UnityEngine;

// the test CGrid.findTarget/findFirstTarget/findAllTargets put to every party around a point
public abstract class CGridFinder
{
	Vector2 posite;
	float distance;
	
	public CGridFinder( Vector2 _posite ){ posite = _posite; }
	
	public Vector2 getPosite2(){ return posite; }
	public float getDistance(){ return distance; }
	
	public virtual void setTarget( IParty party )
	{
		distance = ( party.getPosite2() - posite ).magnitude;
	}
	
	public abstract bool isTargetActual();
	
	// the lowest wins
	public abstract float getTargetPriority();
	
	// false: half a hex of slack at the radius
	public virtual bool isHighAccuracy(){ return true; }
}
