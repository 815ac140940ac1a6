/*
 * Menu tests drive the shipped menus the way a player does: each finds a sprite or text by its
 * texture name, its size or where it sits, then taps its centre through CPlay. Every test begins
 * with toMenu, which starts the app, skips the comics and waits for the main menu. The store comes
 * from CPlay.game(), and tests change it directly to set up progress. restart() then starts the
 * app again, so the checks after it show what was saved. Screen y grows upward here: the Back
 * button at the bottom left has y under 100.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// J05, J15-J21: the menus of the shipped configuration as a user drives them; taps where the `screen` listing shows the buttons.
public class MenuTests
{
	/// <summary>
	/// Texts come through the scene manager, so after a language switch text() returns the new
	/// language's strings.
	/// </summary>
	static CScenesMgr mgr(){ return CPlay.find<CDarkScene>().getMgr(); }
	static string text( string key ){ return mgr().getText( key ); }
	static CStore store(){ return CPlay.game().getStore(); }

	// a start: the comics of a new player skipped with Back, then the main menu
	static void toMenu( bool restart = false )
	{
		// With restart the app starts again, so J16 and J17 can check that a setting is still
		// there.
		if ( restart )
			CPlay.restart();
		else
			CPlay.start();
		// A new player sees the comics first, and a returning one may go straight to the menu, so
		// either one ends the wait.
		Assert.True( CPlay.until( () => CPlay.isDrawn( "comics1" ) || CPlay.find<CMainMenu>() != null ) );
		if ( CPlay.find<CMainMenu>() == null )
		{
			CPlay.frames( 5 );
			// Escape acts as Back and skips the comics to the main menu.
			Engine.pressKey( KeyCode.Escape );
		}
		// The menu counts as ready once it exists and its "back" sprite is drawn; ten more frames
		// pass before the first tap.
		Assert.True( CPlay.until( () => CPlay.find<CMainMenu>() != null && CPlay.isDrawn( "back" ) ) );
		CPlay.frames( 10 );
	}

	// the next start of the app on the same save folder, its store loaded
	static void restart()
	{
		CPlay.restart();
		// The store being present shows the new run has loaded its save; the asserts after
		// restart() read that store.
		Assert.True( CPlay.until( () => CPlay.game() != null && CPlay.game().getStore() != null ) );
	}

	static Rect drawn( string texture, Func<Rect, bool> where = null )
	{
		// A null filter keeps every sprite of the texture; the first match in draw order is
		// returned.
		List<Engine.CDrawn> list = CPlay.drawn( texture ).FindAll( d => where == null || where( d.rect ) );
		// The failure message names the missing texture.
		Assert.True( list.Count > 0, texture );
		return list[ 0 ].rect;
	}

	// every text drawn (the message lists what was)
	static void shows( params string[] texts )
	{
		foreach ( string t in texts )
			Assert.True( CPlay.isDrawn( t ), "'" + t + "' not drawn; drawn: " + string.Join( " | ", Engine.getDrawn().ConvertAll( d => d.texture ) ) );
	}

	static void waitFor( string text )
	{
		// The wait result is not asserted here; the shows call that follows gives the failure
		// message with the drawn list.
		CPlay.until( () => CPlay.isDrawn( text ) );
		shows( text );
	}

	static void tap( string texture, Func<Rect, bool> where = null )
	{
		CPlay.tap( drawn( texture, where ).center );
		// Ten frames after each tap give the menu time to react before the next step reads the
		// screen.
		CPlay.frames( 10 );
	}

	static void tapText( string key ){ tap( text( key ) ); }

	// menu.png buttons: back at the bottom left, OK at the bottom right, options the round one beside the main buttons
	static void back(){ tap( "menu", r => r.x < 100 && r.y < 100 ); }
	/// <summary>
	/// A square menu.png sprite (height equal to width) lying under y 480.
	/// </summary>
	static void options(){ tap( "menu", r => CPlay.size( r, r.width, r.width ) && r.y < 480 ); }

	// the CMessage buttons (tutorial.png frames 5..8) left to right: yes/ok first
	static void answer( int index )
	{
		// The size window picks out the message buttons and skips the smaller tutorial.png
		// sprites.
		List<Engine.CDrawn> buttons = CPlay.drawn( "tutorial" ).FindAll( d => d.rect.width > 80 && d.rect.height > 40 && d.rect.height < 64 );
		buttons.Sort( ( a, b ) => a.rect.x.CompareTo( b.rect.x ) );
		CPlay.tap( buttons[ index ].rect.center );
		CPlay.frames( 3 );
	}

	// the level buttons of the page shown (levels.png, 90x90) in reading order, and the star sprites under each
	static List<Rect> levelButtons()
	{
		// Only buttons lying fully inside 0..960 px count, so buttons of the next page do not. The
		// sort puts higher rows first and then goes left to right.
		List<Rect> list = CPlay.drawn( "levels" ).ConvertAll( d => d.rect ).FindAll( r => CPlay.size( r, 90, 90 ) && r.x >= 0 && r.xMax <= 960 );
		list.Sort( ( a, b ) => a.y != b.y ? b.y.CompareTo( a.y ) : a.x.CompareTo( b.x ) );
		return list;
	}

	static int stars( Rect button )
	{
		// Counts the smaller levels.png sprites inside the button's width whose centres lie up to
		// 45 px under its bottom edge. These are sprite counts: J15 expects 4, 2, 1 and 0 for
		// levels set to 3 stars, 1 star, the current level and a locked one.
		return CPlay.drawn( "levels" ).FindAll( d => d.rect.height < 90 && d.rect.x >= button.x && d.rect.xMax <= button.xMax && d.rect.center.y > button.y - 45 && d.rect.center.y < button.y ).Count;
	}

	static void swipe( float fromX, float toX )
	{
		Engine.setPointer( fromX, 250, true );
		CPlay.frames( 1 );
		// The pointer is held down and moves by at most 100 px a frame. From 800 to 200 it passes
		// 800, 700 … 300, stops at 200 and is released there.
		for ( float x = fromX; Mathf.Abs( x - toX ) > 1; x += Math.Sign( toX - fromX ) * Mathf.Min( 100, Mathf.Abs( toX - x ) ) )
		{
			Engine.setPointer( x, 250, true );
			CPlay.frames( 1 );
		}
		Engine.setPointer( toX, 250, false );
		// Thirty frames give the page time to finish sliding.
		CPlay.frames( 30 );
	}

	[Fact]
	public void J15EpisodesShowLockedAndUnlockedLevelsWithStarsAndStartTheChosenOne()
	{
		toMenu();
		store().getLevelData( 0 ).stars = 3;
		store().setCurLevel( 1 );
		store().getLevelData( 1 ).stars = 1;
		// Levels up to index 2 are open. After restart the max level is 2, which shows it was
		// saved.
		store().setCurLevel( 2 );
		tapText( "episodes" );
		waitFor( text( "episode1_name" ) );
		List<Rect> levels = levelButtons();
		Assert.Equal( 10, levels.Count );
		// Labels 1 to 3 are drawn but 4 is not, so the fourth button is locked.
		Assert.True( CPlay.isDrawn( "1" ) && CPlay.isDrawn( "2" ) && CPlay.isDrawn( "3" ) && !CPlay.isDrawn( "4" ) );
		Assert.Equal( new[] { 4, 2, 1, 0 }, new[] { stars( levels[ 0 ] ), stars( levels[ 1 ] ), stars( levels[ 2 ] ), stars( levels[ 3 ] ) } );
		// A locked button keeps the episodes screen open and leaves the current level at 2.
		CPlay.tap( levels[ 4 ].center );
		CPlay.frames( 10 );
		Assert.True( CPlay.find<CEpisodes>() != null && store().getCurLevel() == 2 );

		swipe( 800, 200 );
		Assert.True( CPlay.isDrawn( text( "episode2_name" ) ) && !CPlay.isDrawn( "1" ) );
		swipe( 200, 800 );
		shows( text( "episode1_name" ) );
		back();
		Assert.True( CPlay.until( () => CPlay.find<CMainMenu>() != null ) );
		tapText( "episodes" );
		Engine.pressKey( KeyCode.Escape );
		Assert.True( CPlay.until( () => CPlay.find<CMainMenu>() != null ) );

		tapText( "episodes" );
		// The first level opens its comics and sets the current level to 0, yet after restart the
		// max level stays 2.
		CPlay.tap( levelButtons()[ 0 ].center );
		waitFor( "comics1" );
		Assert.Equal( 0, store().getCurLevel() );
		restart();
		Assert.Equal( 2, store().getMaxLevel() );
		Assert.Equal( 1, store().getLevelData( 1 ).stars );
	}

	[Fact]
	public void J16SoundSwitchesSoundsAndMusicAndStaysAfterTheNextStart()
	{
		toMenu();
		options();
		string on = text( "sound" ) + ": " + text( "on" ), off = text( "sound" ) + ": " + text( "off" );
		shows( on );
		tap( on );
		Assert.True( CPlay.isDrawn( off ) && !CPlay.isDrawn( on ) );
		// One switch turns off both the sound and the music managers.
		Assert.False( Fwk.getSndMgr().isEnabled() || Fwk.getMusMgr().isEnabled() );
		tap( off );
		shows( on );
		Assert.True( Fwk.getSndMgr().isEnabled() && Fwk.getMusMgr().isEnabled() );
		tap( on );
		back();
		Engine.pause( true );
		toMenu( true );
		Assert.False( Fwk.getSndMgr().isEnabled() || Fwk.getMusMgr().isEnabled() );
		options();
		shows( off );
	}

	[Fact]
	public void J17LanguageSwitchReloadsTextsAndFontsAndStays()
	{
		toMenu();
		options();
		// The label shows the current language. A tap switches it, and Back then reloads through
		// the splash.
		tap( "Language: en" );
		shows( "Language: ru" );
		CPlay.tap( drawn( "menu", r => r.x < 100 && r.y < 100 ).center );
		waitFor( "splash" );
		waitFor( "Играть" );
		Assert.True( CPlay.isDrawn( "Эпизоды" ) && CPlay.isDrawn( "Магазин" ) && !CPlay.isDrawn( "Play" ) );
		CFont font = mgr().getFonts().getFont2();
		// In English, font2 gives 'И' the same glyph as '?' (J05). A different glyph here shows
		// the Russian fonts were loaded.
		Assert.NotSame( font.getChar( '?' ), font.getChar( 'И' ) );
		Assert.True( font.getChar( 'И' ).getWidth() > 0 );
		options();
		tap( "Язык: ru" );
		back();
		waitFor( "Play" );
		options();
		tap( "Language: en" );
		back();
		waitFor( "Играть" );
		Engine.pause( true );
		toMenu( true );
		shows( "Играть" );
	}

	[Fact]
	public void J05BothLanguagesStartWithTheirTextsAndFonts()
	{
		// The app takes its language from LANG at start. The value is put back in finally, so
		// later tests start with the language they had.
		string lang = Environment.GetEnvironmentVariable( "LANG" );
		try
		{
			Environment.SetEnvironmentVariable( "LANG", "ru_RU.UTF-8" );
			toMenu();
			shows( "Играть", "Эпизоды", "Магазин" );
			CFont font = mgr().getFonts().getFont1();
			Assert.NotSame( font.getChar( '?' ), font.getChar( 'ж' ) );
			options();
			shows( "Звук: Вкл", "Язык: ru", "Сбросить прогресс" );

			Environment.SetEnvironmentVariable( "LANG", "en_US.UTF-8" );
			toMenu();
			shows( "Play", "Episodes", "Shop" );
			font = mgr().getFonts().getFont2();
			Assert.Same( font.getChar( '?' ), font.getChar( 'И' ) );
			Assert.NotSame( font.getChar( '?' ), font.getChar( 'P' ) );
		}
		finally
		{
			Environment.SetEnvironmentVariable( "LANG", lang );
		}
	}

	[Fact]
	public void J18ResetProgressAsksAndOnYesRelocksLevelsAndItemsButKeepsSpecs()
	{
		toMenu();
		store().getLevelData( 0 ).stars = 2;
		store().setCurLevel( 5 );
		store().spectacles = 40;
		store().unlockTower( "splash_tower" );
		options();
		tapText( "reset_progress" );
		shows( text( "reset_question" ) );
		// The second button is No, so the max level stays 5.
		answer( 1 );
		Assert.False( CPlay.isDrawn( text( "reset_question" ) ) );
		Assert.Equal( 5, store().getMaxLevel() );
		tapText( "reset_progress" );
		answer( 0 );
		Assert.False( CPlay.isDrawn( text( "reset_question" ) ) );
		Assert.True( store().getMaxLevel() == 0 && store().getCurLevel() == 0 && store().getLevelData( 0 ).stars == 0 );
		Assert.True( store().getLevelData( 1 ).locked && !store().getLevelData( 0 ).locked );
		// After Yes only active_tower stays unlocked, and the 40 specs are kept.
		Assert.Equal( new[] { "active_tower" }, store().getUnlockedTowers() );
		Assert.Equal( 40, store().spectacles );
		back();
		tapText( "episodes" );
		Assert.True( CPlay.isDrawn( "1" ) && !CPlay.isDrawn( "2" ) );
		restart();
		Assert.True( store().getMaxLevel() == 0 && store().getLevelData( 5 ).locked && store().spectacles == 40 );
	}

	[Fact]
	public void J19AboutShowsTheGameAndItsVersion()
	{
		toMenu();
		options();
		tapText( "about_game" );
		// The about line is the game text, ". v" and the bundle version.
		string about = text( "about_game_text" ) + ". v" + Plugins.getService().getBundleVersion();
		shows( about );
		answer( 0 );
		Assert.False( CPlay.isDrawn( about ) );
		shows( text( "reset_progress" ) );
		back();
		Assert.NotNull( CPlay.find<CMainMenu>() );
	}

	[Fact]
	public void J20ShopShowsTowersAndBonusesWithPricesAndTheirInfo()
	{
		toMenu();
		tapText( "shop" );
		shows( text( "towers" ), text( "current_specs" ) + ": 0" );
		foreach ( string price in new[] { "20", "30", "35", "40", "50", "70" } )
			shows( price );
		// This is the first square interface.png item, at least 80 wide and above y 100. A tap
		// opens its info, not the buy question.
		tap( "interface", r => r.width >= 80 && CPlay.size( r, r.width, r.width ) && r.y > 100 );
		shows( text( "active_tower_name" ), text( "active_tower_description" ) );
		Assert.False( CPlay.isDrawn( text( "buy_question" ) ) );
		back();
		shows( text( "towers" ) );

		swipe( 800, 200 );
		shows( text( "bonuses" ) );
		tap( "interface", r => r.width >= 80 && CPlay.size( r, r.width, r.width ) && r.y > 100 );
		shows( text( "radius_bonus_name" ), "20" );
		// The description ends with the auto-unlock text and the level "1-3".
		Assert.Contains( Engine.getDrawn(), d => d.texture.StartsWith( text( "radius_bonus_description" ) ) && d.texture.EndsWith( text( "auto_unlock2" ) + " 1-3" ) );
		Engine.pressKey( KeyCode.Escape );
		CPlay.frames( 3 );
		shows( text( "bonuses" ) );
		back();
		Assert.NotNull( CPlay.find<CMainMenu>() );
	}

	[Fact]
	public void J21BuyingAnItemTakesSpecsAndShortSpecsLeadToThePurseThatStaysUnpaid()
	{
		toMenu();
		store().spectacles = 25;
		tapText( "episodes" );
		// The levels.png sprite at the bottom right opens the shop with the current specs.
		tap( "levels", r => r.x > 800 && r.y < 100 );
		shows( text( "current_specs" ) + ": 25" );
		tap( "20" );
		shows( text( "bowling_tower_name" ) );
		tap( "menu", r => r.x > 800 && r.y < 100 );
		// 25 specs less the price of 20 leaves 5, and the bought item's price is no longer drawn.
		Assert.True( CPlay.isDrawn( text( "current_specs" ) + ": 5" ) && !CPlay.isDrawn( "20" ) );
		Assert.Equal( 5, store().spectacles );
		Assert.Contains( "bowling_tower", store().getUnlockedTowers() );

		tap( "30" );
		// With 5 specs, OK on the 30-spec item leads to the purse screen.
		tap( "menu", r => r.x > 800 && r.y < 100 );
		CPurseScreen purse = CPlay.find<CPurseScreen>();
		CUserConfig.SPurchase pack = ( (CUserConfig)Config.getUserConfig() ).purchases[ 0 ];
		shows( pack.dollars + pack.currency, pack.specs.ToString() );
		CPlay.tap( drawn( "interface", r => CPlay.size( r, 140, 100 ) ).center );
		Assert.False( purse.isTouchEnabled() );
		// Touches stay off while the purchase runs. They come back on, or an error message appears
		// and is answered.
		Assert.True( CPlay.until( () => purse.isTouchEnabled() || CPlay.isDrawn( text( "error_purchase" ) ), 300 ) );
		if ( !purse.isTouchEnabled() )
			answer( 0 );
		Assert.True( purse.isTouchEnabled() );
		Assert.Equal( 5, store().spectacles );
		Assert.DoesNotContain( "splash_tower", store().getUnlockedTowers() );
		back();
		shows( text( "splash_tower_name" ) );
		back();
		back();
		Assert.NotNull( CPlay.find<CEpisodes>() );
		// After the next start the 5 specs and the bought tower are still there.
		restart();
		Assert.Equal( 5, store().spectacles );
		Assert.Contains( "bowling_tower", store().getUnlockedTowers() );
	}
}
