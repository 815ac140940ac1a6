using UnityEngine;

// the native plugins: one instance per interface, made on first use for config.dat's plugins mode
// (RELEASE: the Java plugins com.torvazo.plugins.*, DEBUG: test dialogs, WEB: the web answers)
public static class Plugins
{
	static IPurchases purs;
	static ISocial social;
	static IService service;
	static IOdnoclassniki odnoclassniki;
	static IFacebook facebook;
	static IGoogleAnalitycs gan;
	static IChartboost chartboost;
	static IEMail mail;
	static IConnection con;
	static IAdMob adMob;
	
	// the instance of the mode; an unknown mode counts as RELEASE (CWebPurchases pays nothing and answers SUCCESS)
	static T make<T>( System.Func<T> release, System.Func<T> debug, System.Func<T> web )
	{
		switch ( Config.getParams().plugins )
		{
			case E_PLUGINS.DEBUG:	return debug();
			case E_PLUGINS.WEB:		return web();
			default:				return release();
		}
	}
	
	// the Java side of a plugin; class names guessed after com.torvazo.plugins.Service and .EMail
	static AndroidJavaObject java( string name ){ return new AndroidJavaObject( "com.torvazo.plugins." + name ); }
	
	public static IPurchases getPurs()
	{
		return purs ?? ( purs = make<IPurchases>( () => new CAndroidPurchases( java( "Purchases" ) ),
			() => new CTestPurchases(), () => new CWebPurchases() ) );
	}
	
	// no Android class: RELEASE takes the web one (not signed in, every report fails)
	public static ISocial getSocial()
	{
		return social ?? ( social = make<ISocial>( () => new CWebSocial(), () => new CTestSocial(), () => new CWebSocial() ) );
	}
	
	public static IService getService()
	{
		return service ?? ( service = make<IService>( () => new CAndroidService(), () => new CTestService(), () => new CWebService() ) );
	}
	
	// no test class: DEBUG takes the web one (simulated friends list)
	public static IOdnoclassniki getOdnoclassniki()
	{
		return odnoclassniki ?? ( odnoclassniki = make<IOdnoclassniki>( () => new CAndroidOdnoclassniki( java( "Odnoclassniki" ) ),
			() => new CWebOdnoclassniki(), () => new CWebOdnoclassniki() ) );
	}
	
	public static IFacebook getFacebook()
	{
		return facebook ?? ( facebook = make<IFacebook>( () => new CAndroidFacebook( java( "Facebook" ) ),
			() => new CTestFacebook(), () => new CWebFacebook() ) );
	}
	
	public static IGoogleAnalitycs getGan()
	{
		return gan ?? ( gan = make<IGoogleAnalitycs>( () => new CAndroidGoogleAnalitycs( java( "GoogleAnalitycs" ) ),
			() => new CTestGoogleAnalitycs(), () => new CWebGoogleAnalitycs() ) );
	}
	
	// no class in any mode: the stand-in (stubs/Ads) shows nothing
	public static IChartboost getChartboost()
	{
		return chartboost ?? ( chartboost = new CChartboostStandIn() );
	}
	
	public static IEMail getMail()
	{
		return mail ?? ( mail = make<IEMail>( () => new CAndroidEMail(), () => new CTestEMail(), () => new CWebEMail() ) );
	}
	
	// no Android class: RELEASE takes the web one (always connected)
	public static IConnection getCon()
	{
		return con ?? ( con = make<IConnection>( () => new CWebConnection(), () => new CTestConnection(), () => new CWebConnection() ) );
	}
	
	// no class in any mode: the stand-in (stubs/Ads) shows nothing
	public static IAdMob getAdMob()
	{
		return adMob ?? ( adMob = new CAdMobStandIn() );
	}
	
	// releases every plugin made (at quit)
	public static void release()
	{
		if ( purs != null ) purs.release();
		if ( social != null ) social.release();
		if ( service != null ) service.release();
		if ( odnoclassniki != null ) odnoclassniki.release();
		if ( facebook != null ) facebook.release();
		if ( gan != null ) gan.release();
		if ( chartboost != null ) chartboost.release();
		if ( mail != null ) mail.release();
		if ( con != null ) con.release();
		if ( adMob != null ) adMob.release();
		purs = null; social = null; service = null; odnoclassniki = null; facebook = null;
		gan = null; chartboost = null; mail = null; con = null; adMob = null;
	}
}
