// Stand-in for the Chartboost ad network behind IChartboost (no class exists): no network, so nothing is cached or shown.
using UnityEngine;

public class CChartboostStandIn : IChartboost
{
	public void init( string appId, string appSignature ){ Debug.Log( "Chartboost: init " + appId ); }
	public void cacheIntrestitial( string location ){ Debug.Log( "Chartboost: cache '" + location + "' -> FAIL (no network)" ); }
	public void showIntrestitial( string location ){ Debug.Log( "Chartboost: show '" + location + "' -> FAIL (nothing cached)" ); }
	public bool hasCachedIntrestitial( string location ){ return false; }
	
	// every cache or show request has failed at once, so CChartboost never waits for it
	public E_RESULT getResult(){ return E_RESULT.FAIL; }
	
	public void release(){}
}
