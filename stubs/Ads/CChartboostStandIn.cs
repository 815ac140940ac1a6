// Stand-in for the Chartboost ad network behind IChartboost (no class exists): no network, so nothing is cached or shown.
public class CChartboostStandIn : IChartboost
{
	public void init( string appId, string appSignature ){}
	public void cacheIntrestitial( string location ){}
	public void showIntrestitial( string location ){}
	public bool hasCachedIntrestitial( string location ){ return false; }
	
	// every cache or show request has failed at once, so CChartboost never waits for it
	public E_RESULT getResult(){ return E_RESULT.FAIL; }
	
	public void release(){}
}
