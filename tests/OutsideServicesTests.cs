using System;
using System.IO;
using UnityEngine;
using Xunit;
using com.torvazo.plugins;

// J11-J14, J22, J39, J46-J48 (J41 in LevelItemsTests): the outside services' stand-ins (stubs/JavaPlugins, stubs/Ads, resources/banner) as a
// user meets them in the shipped RELEASE configuration; taps at the places the host example's `screen` shows.
public class OutsideServicesTests
{
	static string text( string key ){ return CPlay.game().getLoc().getText( key ); }
	static bool shows( string key ){ return CPlay.isDrawn( text( key ) ); }
	static CStore store(){ return CPlay.game().getStore(); }

	// the newest live object of that type made after this run's game (earlier tests' objects may still be listed)
	static T find<T>() where T : class
	{
		CGame game = CPlay.game();
		// walks back from the newest object and stops at this run's game, so anything listed
		// before it is never returned; null if none is found.
		for ( var node = CObject.getObjects().Last; node != null && node.Value != game; node = node.Previous )
			if ( node.Value is T found )
				return found;
		return null;
	}

	// the player at that level (its index) wins it by play: Play in the menu, towers beside the way, the game at 4x
	static void winLevel( int index )
	{
		LevelItemsTests.toLevel( index );
		LevelItemsTests.winPlaying();
		CPlay.frames( 60 );
	}

	// the CMessage buttons on screen (tutorial.png frames 5..8), left to right: yes/ok first
	static void answer( int index )
	{
		// only the message buttons are wider than 80 and taller than 40; sorting by x makes index
		// 0 the leftmost.
		var buttons = CPlay.drawn( "tutorial" ).FindAll( d => d.rect.width > 80 && d.rect.height > 40 );
		buttons.Sort( ( a, b ) => a.rect.x.CompareTo( b.rect.x ) );
		CPlay.tap( buttons[ index ].rect.center );
		CPlay.frames( 5 );
	}

	// the main menu's round buttons (menu.png): tell a friend top right, Facebook and Twitter top left
	static Rect roundButton( Func<Rect, bool> where )
	{
		// round means width and height within 1 px; y > 480 keeps the upper row of buttons.
		return CPlay.drawn( "menu" ).FindLast( d => Mathf.Abs( d.rect.width - d.rect.height ) < 1 && d.rect.y > 480 && where( d.rect ) ).rect;
	}

	[Fact]
	public void J11TellAFriendWritesTheMailToTheOutboxAndGivesTenSpecsAtMostThreeTimes()
	{
		CPlay.toMenu();
		int specs = store().spectacles;
		for ( int i = 1; i <= 4; ++i )
		{
			CPlay.tap( roundButton( r => r.x > 480 ).center );
			Assert.True( CPlay.until( () => shows( "tell_question" ) ) );
			answer( 0 );
			Assert.True( CPlay.until( () => shows( "success" ) ) );
			answer( 0 );
			// 10 specs for each of the first three mails only: after the 4th, specs + 30 and a
			// count of 3.
			Assert.Equal( specs + 10 * Math.Min( i, 3 ), store().spectacles );
			Assert.Equal( Math.Min( i, 3 ), store().specsTellFriendCount );
		}
		string[] mails = Directory.GetFiles( Path.Combine( CPlay.save, "outbox" ) );
		// a mail is written on every tell, including the 4th that gives nothing.
		Assert.Equal( 4, mails.Length );
		string mail = File.ReadAllText( mails[ 0 ] );
		Assert.Contains( "Subject: " + text( "tell_theme" ), mail );
		Assert.Contains( "Attachment: image.png (promo/tellfriend.jpg)", mail );
		Assert.Contains( text( "tell_text" ), mail );
	}

	[Fact]
	public void J12OdnoklassnikiInviteInRussianEndsInTheSignInError()
	{
		string lang = Environment.GetEnvironmentVariable( "LANG" );
		// isRussian follows LANG; the old value is restored in finally.
		Environment.SetEnvironmentVariable( "LANG", "ru_RU.UTF-8" );
		try
		{
			CPlay.toMenu();
			Assert.True( CPlay.game().getLoc().isRussian() );
			int specs = store().spectacles;
			CPlay.tap( roundButton( r => r.x > 480 ).center );
			Assert.True( CPlay.until( () => shows( "odnoclassniki_error_connection" ) ) );
			answer( 0 );
			Assert.True( CPlay.until( () => CPlay.isDrawn( text( "play" ) ) && !CPlay.isDrawn( "odnoklassniki" ) ) );
			Assert.Equal( specs, store().spectacles );
			Assert.Equal( 0, store().specsTellFriendCount );

			// signed in: a friend with one field more, the last one without a picture; Back from the list, then a cancelled Send
			Odnoclassniki.answerForTest( "[{\"uid\":\"1\",\"first_name\":\"Anna\",\"last_name\":\"Testova\",\"gender\":\"female\",\"pic_2\":\"http://photos.example/1\"},"
				+ "{\"uid\":\"2\",\"first_name\":\"Petr\",\"last_name\":\"Samplov\",\"pic_2\":\"http://photos.example/2\"},{\"uid\":\"3\",\"first_name\":\"Olga\"}]", E_RESULT.CANCEL );
			CPlay.tap( roundButton( r => r.x > 480 ).center );
			Assert.True( CPlay.until( () => CPlay.isDrawn( "anna testova" ) && CPlay.isDrawn( "petr samplov" ) ) );
			Engine.pressKey( KeyCode.Escape );
			CPlay.frames( 30 );
			// the menu, not darkened by a message left behind
			Assert.True( shows( "play" ) && !CPlay.isDrawn( "_AlphaShader" ) );
			CPlay.tap( roundButton( r => r.x > 480 ).center );
			Assert.True( CPlay.until( () => CPlay.isDrawn( "petr samplov" ) ) );
			// a friend must be picked before Send; the stub answers CANCEL, so the specs stay as
			// they were.
			CPlay.tap( CPlay.drawn( "petr samplov" )[ 0 ].rect.center );
			CPlay.tap( CPlay.drawn( text( "odnoclassniki_send" ) )[ 0 ].rect.center );
			CPlay.frames( 30 );
			Assert.True( shows( "play" ) && !CPlay.isDrawn( "odnoklassniki" ) );
			Assert.Equal( specs, store().spectacles );
		}
		finally
		{
			Odnoclassniki.answerForTest( null, E_RESULT.NONE );
			Environment.SetEnvironmentVariable( "LANG", lang );
		}
	}

	[Fact]
	public void J13FollowFacebookAndTwitterOpenTheirPagesAndGiveTenSpecsOnceEach()
	{
		CPlay.toMenu();
		// a player who has reached level 11: the menu is made again on the way back from the episodes
		store().setCurLevel( 10 );
		CPlay.tap( CPlay.drawn( text( "episodes" ) )[ 0 ].rect.center );
		Assert.True( CPlay.until( () => find<CEpisodes>() != null ) );
		CPlay.frames( 30 );
		Engine.pressKey( KeyCode.Escape );
		Assert.True( CPlay.until( () => find<CMainMenu>() != null ) );
		CPlay.frames( 30 );
		int specs = store().spectacles;
		// the places are read once and reused, since the round buttons do not move between taps.
		Rect facebook = roundButton( r => r.x < 50 ), twitter = roundButton( r => r.x > 50 && r.x < 480 );
		for ( int i = 0; i < 2; ++i )
		{
			CPlay.tap( facebook.center );
			// each round opens two pages, so the list grows to 1, 2, then 3, 4; the spec total
			// stays at +20 in the second round.
			Assert.True( CPlay.until( () => Engine.getOpenedUrls().Count == 1 + 2 * i ) );
			Assert.Equal( Config.getUserConfig().facebookUrl, Engine.getOpenedUrls()[ 2 * i ] );
			CPlay.tap( twitter.center );
			Assert.True( CPlay.until( () => Engine.getOpenedUrls().Count == 2 + 2 * i ) );
			Assert.Equal( Config.getUserConfig().twitterUrl, Engine.getOpenedUrls()[ 2 * i + 1 ] );
			Assert.Equal( specs + 20, store().spectacles );
		}
		Assert.True( store().specsForFacebook && store().specsForTwitter );
	}

	[Fact]
	public void J14HouseBannerShowsOnTheMainMenuClosesAndOpensItsLinkWhenTapped()
	{
		GoogleAnalitycs.log.Clear();
		CPlay.toMenu();
		// resources/banner/banner.txt: 480x96 at the bottom centre, close circle 14 px at (462,18) from its top-left
		Assert.True( CPlay.until( () => CPlay.game().getDPBannerMgr().isBannerShow() ) );
		Assert.Contains( Engine.getDrawn(), d => d.rect == new Rect( 240, 0, 480, 96 ) );
		// 240 + 462 = 702 across and 96 - 18 = 78 up is the close circle's centre; y is flipped
		// because the banner's top edge is at 96.
		CPlay.tap( 240 + 462, 96 - 18 );
		CPlay.frames( 30 );
		Assert.False( CPlay.game().getDPBannerMgr().isBannerShow() );
		Assert.DoesNotContain( Engine.getDrawn(), d => d.rect == new Rect( 240, 0, 480, 96 ) );
		Assert.Empty( Engine.getOpenedUrls() );
		// the next main menu shows it again, seen
		CPlay.tap( CPlay.drawn( text( "episodes" ) )[ 0 ].rect.center );
		Assert.True( CPlay.until( () => find<CEpisodes>() != null ) );
		CPlay.frames( 30 );
		Engine.pressKey( KeyCode.Escape );
		Assert.True( CPlay.until( () => CPlay.game().getDPBannerMgr().isBannerShow() ) );
		Assert.Contains( Engine.getDrawn(), d => d.rect == new Rect( 240, 0, 480, 96 ) );

		// a fresh run, for a tap on the banner itself after its close was seen.
		CPlay.restart();
		Assert.True( CPlay.until( () => CPlay.isDrawn( "comics1" ) ) );
		CPlay.frames( 10 );
		Engine.pressKey( KeyCode.Escape );
		Assert.True( CPlay.until( () => CPlay.game().getDPBannerMgr().isBannerShow() ) );
		// inside the 480x96 banner (x 240..720) and well away from the close circle, so the tap
		// opens the link.
		CPlay.tap( 300, 40 );
		Assert.Equal( new[] { "https://goaldefense.example.com/more-games?from=banner" }, Engine.getOpenedUrls() );
		Assert.Contains( GoogleAnalitycs.log, l => l.EndsWith( " Banner clicks 1" ) );
	}

	// the main menu's Shop, then its purse (bottom right)
	static void toPurse()
	{
		CPlay.tap( CPlay.drawn( text( "shop" ) )[ 0 ].rect.center );
		Assert.True( CPlay.until( () => find<CShop>() != null ) );
		CPlay.frames( 30 );
		CPlay.tap( 900, 36 );
		Assert.True( CPlay.until( () => find<CPurseScreen>() != null ) );
		CPlay.frames( 10 );
	}

	[Fact]
	public void J22ASpecsPackPaidInThePurseAddsItsSpecs()
	{
		CPlay.toMenu();
		int specs = store().spectacles;
		toPurse();
		Purchases.answerPaidForTest( true );
		try
		{
			CPlay.tap( 150, 384 );	// the first pack (100 specs, 0.99$)
			Assert.True( CPlay.until( () => shows( "success" ) ) );
		}
		finally
		{
			Purchases.answerPaidForTest( false );
		}
		Assert.Equal( specs + Config.getUserConfig().purchases[ 0 ].specs, store().spectacles );
	}

	[Fact]
	public void J39FacebookShareOnTheWinThatLeadsToTheBossLevelEndsInTheSignInError()
	{
		GoogleAnalitycs.log.Clear();
		winLevel( 8 );	// the 9th level: the win moves the store on to the boss level
		CPlay.tap( 480, 600 );	// the share button above the win panel (interface@small 91/92)
		Assert.True( CPlay.until( () => shows( "error" ) ) );
		Assert.Contains( GoogleAnalitycs.log, l => l.EndsWith( " System facebook_oAuth_error 1" ) );
		answer( 0 );
		Assert.False( CPlay.game().getSpecial().facebookShareByBoss );
		Assert.NotNull( find<CWinPanel>() );
	}

	[Fact]
	public void J46J47J48AnalyticsAndAdCallsAreMadeAndAnsweredWithoutHoldingTheGame()
	{
		GoogleAnalitycs.log.Clear();
		TextWriter stdout = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut( log );
		try
		{
			winLevel( 1 );
		}
		finally
		{
			Console.SetOut( stdout );
		}
		// each event line begins with this category, bundle version and platform joined by "_".
		string category = Plugins.getService().getBundleVersion() + "_" + Platform.getCurrent();
		Assert.Contains( "event " + category + " System run 1", GoogleAnalitycs.log );
		Assert.Contains( "event " + category + " Banner shows 1", GoogleAnalitycs.log );
		Assert.Contains( GoogleAnalitycs.log, l => l.StartsWith( "dimension 4 " ) );
		Assert.Contains( "event " + category + " level_1.2 run_count 1", GoogleAnalitycs.log );
		Assert.Contains( "event " + category + " level_1.2 win_count 1", GoogleAnalitycs.log );
		Assert.Contains( "AdMob: request " + Config.getUserConfig().admobAppId, log.ToString() );
		Assert.Contains( "Chartboost: cache 'on_logo2' -> FAIL", log.ToString() );
		Assert.Contains( "Chartboost: cache 'on_win' -> FAIL", log.ToString() );
		// the failed caches must not leave the game waiting on them.
		Assert.False( CPlay.game().getChartboost().isNeedWait() );
	}
}
