// Stand-in for the AdMob ad network behind IAdMob (no class exists): the request shows no ad.
public class CAdMobStandIn : IAdMob
{
	public void request( string appId ){}
	public void release(){}
}
