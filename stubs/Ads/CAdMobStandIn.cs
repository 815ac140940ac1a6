// Stand-in for the AdMob ad network behind IAdMob (no class exists): the request shows no ad.
using UnityEngine;

public class CAdMobStandIn : IAdMob
{
	public void request( string appId ){ Debug.Log( "AdMob: request " + appId + " -> no ad (no network)" ); }
	public void release(){}
}
