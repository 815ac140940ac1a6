using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// J06, J25-J28, J30-J32, J37, J38, J45: level 1 played as a user plays it, from the main menu's Play; where a job needs
// a narrow way or quick creeps, the store's level 1 is the test level of tests/data (gap.lvl: a snag wall with one gap).
public class LevelTests
{
	static CStore store(){ return CPlay.game().getStore(); }
	static string text( string key ){ return CPlay.game().getLoc().getText( key ); }

	static CLevel level()
	{
		CLevelScene scene = CPlay.find<CLevelScene>();
		return scene == null ? null : scene.getLevel();
	}

	// the main menu's Play once more, from a level: Pause, Menu, then the store at another level
	static void replayFrom( int levelIndex )
	{
		tapPause();
		Assert.True( CPlay.until( () => shown<CPausePanel>(), 60 ) );
		tapPanelButton( 0 );
		Assert.True( CPlay.until( () => CPlay.find<CMainMenu>() != null && CPlay.isDrawn( text( "play" ) ), 300 ) );
		CPlay.frames( 5 );
		store().setCurLevel( levelIndex );
		CPlay.tap( CPlay.drawn( text( "play" ) )[ 0 ].rect.center );
		// Store indices start at 0, so index 3 must open "level4.lvl".
		Assert.True( CPlay.until( () => level() != null && level().getName() == "level" + ( levelIndex + 1 ) + ".lvl", 600 ) );
	}

	// the store's level 1 replaced by a test level of tests/data
	static void testLevel( string lvl, string txt = "level.txt" )
	{
		// Only entry 0 changes; the other levels keep their own files.
		store().getLevelData( 0 ).name = "../tests/data/" + lvl;
		store().getLevelData( 0 ).data = "../tests/data/" + txt;
	}

	// menu Play after the store was set up: level 1 opens the episode's comics first
	static void play( Action setup = null )
	{
		CPlay.toMenu();
		// Setup runs once the menu is up and before Play is tapped, so the level that opens reads
		// the store as changed.
		if ( setup != null )
			setup();
		CPlay.tap( CPlay.drawn( text( "play" ) )[ 0 ].rect.center );
		LevelItemsTests.tapThroughComics();
	}

	// the intro ended: the camera is on the field, the girl said GO
	static void started( Action setup = null )
	{
		play( setup );
		// A current wave below 0 means no wave has begun yet (a restarted level shows -1); the
		// camera's y at the half height is the field view.
		Assert.True( CPlay.until( () => level().getWavesMgr().getCurWave() < 0 && !CPlay.isDrawn( "girl" ) && MainCamera.getPosite2().y == Render.getHalfHeight(), 900 ) );
	}

	// a text drawn within 60 px of a point
	static bool shownNear( string text, Vector2 at ){ return CPlay.drawn( text ).Exists( d => ( d.rect.center - at ).magnitude < 60 ); }

	// the speed button (interface.png frames 0..5, 80x64) at the top left, under the wave flag
	static void tapSpeed()
	{
		// The pause button has the same 80x64 size; only x < 100 tells speed from pause (xMax >
		// 900).
		CPlay.tap( CPlay.drawn( "interface" ).Find( d => CPlay.size( d.rect, 80, 64 ) && d.rect.x < 100 ).rect.center );
		CPlay.frames( 2 );
	}

	// the first tower of the tower panel (interface.png, 80x80) at the bottom right
	static Vector2 towerButton(){ return CPlay.drawn( "interface" ).Find( d => CPlay.size( d.rect, 80, 80 ) && d.rect.xMax > 900 ).rect.center; }

	// a tower dragged from the panel onto a hex: it is held half a finger above the touch
	static void build( SHex hex ){ LevelItemsTests.drag( towerButton(), LevelItemsTests.held( screen( hex ) ) ); }

	static Vector2 screen( SHex hex ){ return LevelItemsTests.screen( hex ); }

	// the towers drawn (active.png main frame, 64x80) on the field
	static List<Rect> towers(){ return CPlay.drawn( "active" ).ConvertAll( d => d.rect ).FindAll( r => CPlay.size( r, 64, 80 ) ); }

	// the CMessage buttons (tutorial.png frames 5..8, 120x56) left to right: yes first
	static void answer( int index )
	{
		List<Engine.CDrawn> buttons = CPlay.drawn( "tutorial" ).FindAll( d => CPlay.size( d.rect, 120, 56 ) );
		buttons.Sort( ( a, b ) => a.rect.x.CompareTo( b.rect.x ) );
		CPlay.tap( buttons[ index ].rect.center );
		CPlay.frames( 2 );
	}

	// the Upgrade and Sell buttons of the selected tower (upgrade.png, 80x60): sell on its left, upgrade on its right
	static Rect upgradeButton( bool upgrade )
	{
		List<Rect> list = CPlay.drawn( "upgrade" ).ConvertAll( d => d.rect ).FindAll( r => CPlay.size( r, 80, 60 ) );
		list.Sort( ( a, b ) => a.x.CompareTo( b.x ) );
		return upgrade ? list[ list.Count - 1 ] : list[ 0 ];
	}

	// the wave flag (interface.png frame 6, 220x110) slid in at the top left, and its timer bar (frames 26, 27: 12 px high)
	static Engine.CDrawn flag(){ return CPlay.drawn( "interface" ).Find( d => CPlay.size( d.rect, 220, 110 ) ); }
	/// <summary>
	/// Sums the widths of every 12 px high interface sprite, both frames of the bar; J30 expects
	/// the sum to grow while the flag waits.
	/// </summary>
	static float timerBar(){ float w = 0; CPlay.drawn( "interface" ).FindAll( d => Mathf.Abs( d.rect.height - 12 ) < 1 ).ForEach( d => w += d.rect.width ); return w; }

	// the way the creep nearest the cup goes in some frames
	static float walked( int frames )
	{
		// creeps()[0] must exist before and after, or the index throws; if another creep gets
		// nearer the cup meanwhile, the distance mixes two creeps.
		Vector2 at = creeps()[ 0 ].center;
		CPlay.frames( frames );
		return ( creeps()[ 0 ].center - at ).magnitude;
	}

	// the panel buttons (panels.png frames 7..14, 100x70) left to right
	static List<Rect> panelButtons()
	{
		List<Rect> list = CPlay.drawn( "panels" ).ConvertAll( d => d.rect ).FindAll( r => CPlay.size( r, 100, 70 ) );
		list.Sort( ( a, b ) => a.x.CompareTo( b.x ) );
		return list;
	}

	/// <summary>
	/// Being found is not enough: a panel may exist while not showed.
	/// </summary>
	static bool shown<T>() where T : CPanel { T panel = CPlay.find<T>(); return panel != null && panel.isShowed(); }

	static void tapPanelButton( int index )
	{
		CPlay.tap( panelButtons()[ index ].center );
		CPlay.frames( 2 );
	}

	// the pause button (interface.png frames 8, 9: 80x64) at the top right
	static void tapPause(){ CPlay.tap( CPlay.drawn( "interface" ).Find( d => CPlay.size( d.rect, 80, 64 ) && d.rect.xMax > 900 ).rect.center ); }

	// the win panel's stars: panels.png frames 3..5 (80x80) side by side (their cracks, 17..19, lie on them)
	static int stars()
	{
		var at = new HashSet<float>();
		// A star and the crack on it share their x, so counting distinct x counts each star once.
		CPlay.drawn( "panels" ).FindAll( d => CPlay.size( d.rect, 80, 80 ) ).ForEach( d => at.Add( d.rect.x ) );
		return at.Count;
	}

	// level 1 won as a player wins it: towers beside the creeps' way while the gold lasts, the game at 4x, the waves called early
	static void win()
	{
		SHex[] spots = { new SHex( 3, 3 ), new SHex( 5, 1 ), new SHex( 7, 3 ), new SHex( 9, 1 ), new SHex( 4, 1 ), new SHex( 8, 3 ) };
		int built = 0, price = DB.getData<CTowerData>( "active_tower" ).gold;
		// Two taps: 1x to 2x, then to 4x, as J31 checks.
		tapSpeed();
		tapSpeed();
		Assert.True( CPlay.until( () =>
		{
			// One action a frame: building comes first, and an early wave call is held back once a
			// life is lost.
			if ( built < spots.Length && level().isHaveGold( price ) )
				build( spots[ built++ ] );
			else if ( flag() != null && flag().rect.x == 0 && level().getLifes() == level().getMaxLifes() )
				CPlay.tap( flag().rect.center );
			return shown<CWinPanel>();
		}, 3000 ) );
	}

	static bool goldShown( int gold ){ return CPlay.isDrawn( gold.ToString() ); }

	// the creeps drawn (fitness.png: simple_creep), nearest to the cup first
	static List<Rect> creeps()
	{
		Vector2 cup = screen( level().getCupHex() );
		List<Rect> list = CPlay.drawn( "fitness" ).ConvertAll( d => d.rect );
		// Sorted by distance from the cup's screen point, nearest first.
		list.Sort( ( a, b ) => ( a.center - cup ).magnitude.CompareTo( ( b.center - cup ).magnitude ) );
		return list;
	}

	[Fact]
	public void J06PlayInTheMenuOpensTheComicsThenLevelOne()
	{
		CPlay.toMenu();
		CPlay.tap( CPlay.drawn( text( "play" ) )[ 0 ].rect.center );
		Assert.True( CPlay.until( () => CPlay.isDrawn( "comics1" ) && CPlay.find<CComicsScene>() != null ) );
		LevelItemsTests.tapThroughComics();
		Assert.Equal( 0, store().getCurLevel() );
		Assert.Equal( "level1.lvl", level().getName() );
		CPlay.frames( 2 );
		Assert.True( CPlay.isDrawn( "field" ) && CPlay.isDrawn( "cup" ) );
	}

	[Fact]
	public void J25TheLevelOpensWithTheCameraPanFromTheTribuneAndTheGirlsCountdown()
	{
		play();
		CPlay.frames( 1 );
		float startY = MainCamera.getPosite2().y;
		Assert.True( startY > Render.getHalfHeight() );
		Assert.True( CPlay.isDrawn( "tribune" ) );
		// the numbers 3, 2, 1, GO: each grows to its full 128 px and shrinks away
		int shown = 0;
		bool full = false;
		Assert.True( CPlay.until( () =>
		{
			bool now = CPlay.drawn( "girl" ).Exists( d => CPlay.size( d.rect, 128, 128 ) );
			// Counted on the frame a number reaches full size, not on every frame it stays so: 3,
			// 2, 1 and GO give 4.
			if ( now && !full )
				++shown;
			full = now;
			// The loop ends as the first wave starts.
			return level().getWavesMgr().getCurWave() >= 0;
		}, 900 ) );
		Assert.Equal( 4, shown );
		Assert.Equal( Render.getHalfHeight(), MainCamera.getPosite2().y );
		Assert.False( CPlay.isDrawn( "girl" ) );
	}

	[Fact]
	public void J26CreepsComeInWavesWalkToTheCupAndTakeLives()
	{
		started();
		tapSpeed();
		tapSpeed();
		Vector2 cup = screen( level().getCupHex() );
		int lifes = level().getLifes();
		Assert.True( shownNear( lifes.ToString(), cup ) );
		Assert.True( CPlay.until( () => creeps().Count > 0, 600 ) );
		float far = ( creeps()[ 0 ].center - cup ).magnitude;
		CPlay.frames( 30 );
		// At 4x, 30 frames must bring the nearest creep at least 20 px closer to the cup.
		Assert.True( ( creeps()[ 0 ].center - cup ).magnitude < far - 20 );
		Assert.True( CPlay.until( () => level().getLifes() < lifes, 900 ) );
		// One frame for the lives text to be redrawn.
		CPlay.frames( 1 );
		Assert.True( shownNear( ( lifes - 1 ).ToString(), cup ) );
		// the waves follow one another till the last
		int last = level().getWavesMgr().getWavesCount() - 1;
		// Wave indices start at 0, so the last is the count minus 1.
		Assert.True( CPlay.until( () => level().getWavesMgr().getCurWave() == last, 900 ) );
		Assert.True( CPlay.until( () => creeps().Count > 0, 600 ) );
	}

	[Fact]
	public void J26ABlockCreepWhoseTowerIsSoldMidJumpWalksToTheNextTowerToBlockIt()
	{
		// gap.lvl with one block creep (block.txt): it jumps at the tower by its start, not at the far one; sales don't ask
		started( () => { testLevel( "gap.lvl", "block.txt" ); CPlay.game().getTutors().sell = true; } );
		build( new SHex( 1, 2 ) );
		build( new SHex( 4, 6 ) );
		// near and far rely on the tower list keeping build order: (1, 2) first, (4, 6) last.
		CTower near = (CTower)level().getPartys( E_PARTY.TOWER ).First.Value, far = (CTower)level().getPartys( E_PARTY.TOWER ).Last.Value;
		CPlay.tap( towers()[ 0 ].center );
		// Read by reflection: renaming the private field makes GetField return null, and renaming
		// the WAIT_END value means the wait never ends.
		var blockState = typeof( CBlockCreep ).GetField( "blockState", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance );
		Assert.True( CPlay.until( () => level().getPartys( E_PARTY.CREEP ).Count > 0 && blockState.GetValue( level().getPartys( E_PARTY.CREEP ).First.Value ).ToString() == "WAIT_END", 600 ) );
		CCreep creep = (CCreep)level().getPartys( E_PARTY.CREEP ).First.Value;
		// Sell is the left button; tutors.sell was set, so no question comes and the tower goes at
		// once.
		CPlay.tap( upgradeButton( false ).center );
		Assert.True( near.isReleased() && !near.isBlocked() );
		Assert.True( CPlay.until( () => far.isBlocked(), 600 ) );
		// The data radius is in hexes; times the hex length it is in pixels, e.g. 1.5 hexes of 40
		// px allow 60 px.
		Assert.True( ( creep.getPosite2() - far.getPosite2() ).magnitude <= DB.getData<CBlockCreepData>( "block_creep" ).radius * level().getGrid().getHexLength() );
	}

	[Fact]
	public void J26AnUpgradedKickTowerBesideTheGapKicksBothCreepsAway()
	{
		// the test level, a kick tower built beside the only gap and upgraded: its reload (0.9 s) is as long as its swing,
		// and a swing cut short by the next reload still lands: both creeps are kicked away
		started( () => { testLevel( "gap.lvl" ); store().getUnlockedTowers().AddLast( "kick_tower" ); } );
		LevelItemsTests.build( "kick_tower", new SHex( 5, 3 ) );
		CPlay.tap( screen( new SHex( 5, 3 ) ) );
		CPlay.frames( 2 );
		CPlay.tap( upgradeButton( true ).center );
		CPlay.frames( 2 );
		// One upgrade turns kick_tower into kick_tower2.
		Assert.Equal( "kick_tower2", level().getPartys( E_PARTY.TOWER ).First.Value.getDataName() );
		Assert.True( CPlay.until( () => shown<CWinPanel>() || shown<CLosePanel>(), 900 ) );
		// Either panel may end the level; full lives mean no creep got past.
		Assert.Equal( level().getMaxLifes(), level().getLifes() );
	}

	[Fact]
	public void J27ATowerDraggedFromThePanelStandsAndCostsItsPriceButNotOnTheHexThatClosesThePath()
	{
		started( () => testLevel( "gap.lvl" ) );
		// The store's entry carries the path; the level reports only the file name.
		Assert.Equal( "gap.lvl", level().getName() );
		int gold = level().getGold(), price = DB.getData<CTowerData>( "active_tower" ).gold;
		Assert.True( goldShown( gold ) );
		build( new SHex( 3, 2 ) );
		CPlay.frames( 2 );
		Assert.Equal( gold - price, level().getGold() );
		Assert.True( goldShown( gold - price ) );
		Assert.Single( towers() );
		// Within 40 px of the hex centre: the tower stands on the hex it was dropped on.
		Assert.True( ( towers()[ 0 ].center - screen( new SHex( 3, 2 ) ) ).magnitude < 40 );
		// the only gap of the snag wall: refused, the path tutorial says why
		build( new SHex( 6, 3 ) );
		CPlay.frames( 2 );
		Assert.True( CPlay.isDrawn( text( "path_tutorial" ) ) );
		// The refused build takes no gold and adds no tower.
		Assert.Equal( gold - price, level().getGold() );
		Assert.Single( towers() );
		// the tower throws at the creeps: turned away from the viewer (angles below 90 or from 270, as it makes its shell)
		// with its back anim; a hit creep's green bar (hp.png) ends where its hp does, past the left cap of the red one
		var data = DB.getData<CQueueActiveTowerData>( "active_tower" );
		var tower = (CAnimator)level().getPartys( E_PARTY.TOWER ).First.Value;
		int backs = 0, hits = 0, steps = 0;
		// a creep walking to its next point faces the way it goes: its anim angle counts clockwise from up, as the
		// animators' tables do
		CParty walker = null;
		Vector2 was = Vector2.zero;
		float wasAngle = 0;
		Assert.True( CPlay.until( () =>
		{
			var first = level().getPartys( E_PARTY.CREEP ).First;
			// A step counts only for the same creep with the same angle as last frame and a move
			// over 0.5 px, so turns and new creeps are skipped.
			if ( first != null && first.Value == walker && walker.getAnimAngle() == wasAngle && ( walker.getPosite2() - was ).magnitude > 0.5f )
			{
				Vector2 step = walker.getPosite2() - was;
				float a = walker.getAnimAngle() * Mathf.Deg2Rad;
				// Angle a clockwise from up points along (sin a, cos a): 90 points along +x. The
				// step must lie within about 26 degrees of it, as cos 26° ≈ 0.9.
				Assert.True( Mathf.Sin( a ) * step.x + Mathf.Cos( a ) * step.y > 0.9f * step.magnitude );
				++steps;
			}
			if ( first != null )
			{
				walker = (CParty)first.Value;
				was = walker.getPosite2();
				wasAngle = walker.getAnimAngle();
			}
			if ( tower.getCurAnim() == data.atackAnimFront || tower.getCurAnim() == data.atackAnimBack )
			{
				// E.g. 45 and 300 are back, 90 and 180 front.
				bool back = tower.getAnimAngle() < 90 || tower.getAnimAngle() >= 270;
				Assert.Equal( back ? data.atackAnimBack : data.atackAnimFront, tower.getCurAnim() );
				backs += back ? 1 : 0;
			}
			var hit = new List<CCreep>();
			for ( var p = level().getPartys( E_PARTY.CREEP ).First; p != null; p = p.Next )
				if ( !p.Value.isReleased() && ( (CCreep)p.Value ).getPercentHp() < 1 )
					hit.Add( (CCreep)p.Value );
			List<Rect> hp = CPlay.drawn( "hp" ).ConvertAll( d => d.rect );
			// The width filter below relies on a single hit creep, so every hp bar drawn is its
			// own.
			if ( hit.Count == 1 && hit[ 0 ].getPercentHp() > 0.3f && hp.Count > 0 )
			{
				// bar is the full bar for the creep's size, the widest hp sprite the red one, cap
				// half their difference: size 100 gives bar 70, red 60 gives cap 5, and at 50% hp
				// the green is 30 wide.
				float full = System.Linq.Enumerable.Max( hp, r => r.width ), bar = hit[ 0 ].getSizeX() * 0.7f, cap = ( bar - full ) / 2;
				Rect green = Assert.Single( hp, r => r.width > cap + 0.5f && r.width < full - 0.5f );
				// Compared to one decimal place.
				Assert.Equal( hit[ 0 ].getPercentHp() * bar - cap, green.width, 1 );
				++hits;
			}
			return backs > 0 && hits > 0 && steps > 0;
		}, 1800 ) );
	}

	[Fact]
	public void J28ATappedTowerShowsUpgradeAndSellWhichChangeGoldAsTheDataSays()
	{
		started( () => testLevel( "gap.lvl" ) );
		CTowerData tower = DB.getData<CTowerData>( "active_tower" ), upgraded = DB.getData<CTowerData>( tower.upgradeData );
		// Gold as it will be once the first tower is built.
		int gold = level().getGold() - tower.gold;
		// far from the creeps' path, done before they come near
		SHex hex = new SHex( 10, 0 );
		build( hex );
		CPlay.tap( towers()[ 0 ].center );
		CPlay.frames( 2 );
		// The sale price is half the price by integer division: 75 shows 37.
		Assert.True( CPlay.isDrawn( upgraded.gold.ToString() ) && CPlay.isDrawn( ( tower.gold / 2 ).ToString() ) );
		CPlay.tap( upgradeButton( true ).center );
		CPlay.frames( 2 );
		gold -= upgraded.gold;
		Assert.Equal( gold, level().getGold() );
		Assert.True( goldShown( gold ) );
		Assert.Equal( tower.upgradeData, level().getPartys( E_PARTY.TOWER ).First.Value.getDataName() );
		// the upgraded tower sells for half of all it cost; the first sale asks first
		CPlay.tap( towers()[ 0 ].center );
		CPlay.frames( 2 );
		// Half the summed price, halved once: 75 and 50 give 62, not 37 + 25.
		Assert.True( CPlay.isDrawn( ( ( tower.gold + upgraded.gold ) / 2 ).ToString() ) );
		CPlay.tap( upgradeButton( false ).center );
		CPlay.frames( 2 );
		Assert.True( CPlay.isDrawn( text( "sell_question" ) ) );
		// Yes, the leftmost button.
		answer( 0 );
		Assert.True( CPlay.until( () => level().getGold() == gold + ( tower.gold + upgraded.gold ) / 2, 60 ) );
		CPlay.frames( 1 );
		Assert.True( goldShown( level().getGold() ) );
		Assert.Empty( towers() );
	}

	[Fact]
	public void J30TheWaveFlagCountsDownToTheCreepsAndATapCallsThemAtOnce()
	{
		started();
		CWavesMgr waves = level().getWavesMgr();
		Assert.True( CPlay.until( () => flag() != null && flag().rect.x == 0, 300 ) );
		// The number on the flag is the wave count.
		Assert.True( CPlay.drawn( waves.getWavesCount().ToString() ).Exists( d => flag().rect.Contains( d.rect.center ) ) );
		// the coming creeps' way shown by trajectory marks (upgrade.png, 20x20)
		Assert.True( CPlay.drawn( "upgrade" ).Exists( d => CPlay.size( d.rect, 20, 20 ) ) );
		float bar = timerBar();
		CPlay.frames( 30 );
		Assert.True( timerBar() > bar );
		// The countdown is not over yet: no creep comes before the tap.
		Assert.Empty( creeps() );
		CPlay.tap( flag().rect.center );
		Assert.True( CPlay.until( () => creeps().Count > 0, 10 ) );
		// The flag slides out past the left edge or is gone.
		Assert.True( CPlay.until( () => flag() == null || flag().rect.xMax <= 0, 60 ) );
	}

	// the wave flag, once in, tapped: the creeps come at once
	static void callWave()
	{
		Assert.True( CPlay.until( () => flag() != null && flag().rect.x == 0, 300 ) );
		CPlay.tap( flag().rect.center );
		Assert.True( CPlay.until( () => creeps().Count > 0, 10 ) );
	}

	[Fact]
	public void J31TheSpeedButtonRunsTheGameTwiceAndFourTimesAsFastThenBack()
	{
		started();
		callWave();
		CPlay.frames( 5 );
		float normal = walked( 10 );
		tapSpeed();
		Assert.Equal( 2, level().getScale() );
		float twice = walked( 10 );
		tapSpeed();
		Assert.Equal( 4, level().getScale() );
		float four = walked( 10 );
		tapSpeed();
		Assert.Equal( 1, level().getScale() );
		// Ratios within 15% of 2 and 4 leave room for frame timing.
		Assert.InRange( twice / normal, 1.7f, 2.3f );
		Assert.InRange( four / normal, 3.4f, 4.6f );
		// A third tap goes from 4x back to 1x.
		Assert.InRange( walked( 10 ) / normal, 0.85f, 1.15f );
	}

	[Fact]
	public void J32ThePausePanelStopsTheGameAndOffersMenuRestartAndPlay()
	{
		started();
		callWave();
		tapPause();
		Assert.True( CPlay.until( () => shown<CPausePanel>(), 60 ) );
		Assert.True( CPlay.isDrawn( text( "level" ) + ": 1-1" ) );
		Assert.True( level().isPaused() );
		// Paused creeps don't move at all, not just slowly.
		Assert.Equal( 0f, walked( 10 ) );
		// Play: the game goes on
		tapPanelButton( 2 );
		Assert.True( CPlay.until( () => CPlay.find<CPausePanel>() == null, 60 ) );
		Assert.False( level().isPaused() );
		Assert.True( walked( 10 ) > 0 );
		// Restart asks the first time, then the level begins again
		int gold = level().getData().startGold;
		CLevel old = level();
		tapPause();
		Assert.True( CPlay.until( () => shown<CPausePanel>(), 60 ) );
		tapPanelButton( 1 );
		Assert.True( CPlay.isDrawn( text( "refresh_question" ) ) );
		answer( 0 );
		// A restart makes a new CLevel; comparing references tells it from the old one.
		Assert.True( CPlay.until( () => level() != old && CPlay.find<CPausePanel>() == null, 60 ) );
		Assert.Equal( -1, level().getWavesMgr().getCurWave() );
		Assert.True( goldShown( gold ) );
		Assert.Empty( creeps() );
		// Back (Escape) pauses too; Menu leaves the level
		Engine.pressKey( KeyCode.Escape );
		Assert.True( CPlay.until( () => shown<CPausePanel>(), 60 ) );
		tapPanelButton( 0 );
		Assert.True( CPlay.until( () => CPlay.find<CMainMenu>() != null && CPlay.isDrawn( text( "play" ) ), 300 ) );
	}

	[Fact]
	public void J37ALevelWonWithTowersShowsTheStarsAndOffersReplayAndNextLevel()
	{
		started();
		win();
		Assert.True( CPlay.isDrawn( text( "win" ) ) );
		CPlay.frames( 60 );
		int lifes = level().getLifes();
		// 3 stars for every life kept, 2 for at least half, else 1.
		Assert.Equal( lifes == level().getMaxLifes() ? 3 : level().isHaveHalfLifes() ? 2 : 1, stars() );
		// the won level, its score, and the high-score badge (panels.png frame 6, 100x50) of a first win
		Assert.True( CPlay.isDrawn( text( "level" ) + ": 1-1" ) );
		Assert.Contains( Engine.getDrawn(), d => d.texture.StartsWith( text( "score" ) + ": " ) );
		Assert.Contains( CPlay.drawn( "panels" ), d => CPlay.size( d.rect, 100, 50 ) );
		// A win moves the store on to the next level and unlocks it.
		Assert.Equal( 1, store().getCurLevel() );
		Assert.Equal( stars(), store().getLevelData( 0 ).stars );
		Assert.False( store().getLevelData( 1 ).locked );
		// Menu, Replay, Next: Replay plays level 1 again
		Assert.Equal( 3, panelButtons().Count );
		CLevel won = level();
		tapPanelButton( 1 );
		Assert.True( CPlay.until( () => level() != won && CPlay.find<CWinPanel>() == null, 120 ) );
		Assert.Equal( 0, store().getCurLevel() );
		Assert.Equal( "level1.lvl", level().getName() );
		// Replay shows no comics: the intro follows at once.
		Assert.True( CPlay.until( () => !CPlay.isDrawn( "girl" ) && MainCamera.getPosite2().y == Render.getHalfHeight(), 900 ) );
		// won again, Next opens level 2
		win();
		CPlay.frames( 60 );
		tapPanelButton( 2 );
		Assert.True( CPlay.until( () => level() != null && level().getName() == "level2.lvl", 600 ) );
		Assert.Equal( 1, store().getCurLevel() );
	}

	[Fact]
	public void J38ALostLevelShowsDefeatWithMenuAndReplay()
	{
		started( () => testLevel( "gap.lvl" ) );
		// No towers on the test level and the game at 4x: the creeps take every life.
		tapSpeed();
		tapSpeed();
		Assert.True( CPlay.until( () => shown<CLosePanel>(), 600 ) );
		Assert.Equal( 0, level().getLifes() );
		Assert.True( CPlay.isDrawn( text( "lose" ) ) );
		Assert.Equal( 2, panelButtons().Count );
		Assert.Equal( 0, store().getCurLevel() );
		// A loss leaves level 2 locked.
		Assert.True( store().getLevelData( 1 ).locked );
		// Replay: the same level from its start
		CLevel lost = level();
		tapPanelButton( 1 );
		Assert.True( CPlay.until( () => level() != lost && CPlay.find<CLosePanel>() == null, 120 ) );
		Assert.Equal( level().getMaxLifes(), level().getLifes() );
		Assert.True( shownNear( level().getLifes().ToString(), screen( level().getCupHex() ) ) );
		Assert.True( level().isPlaying() );
		// lost again, Menu
		Assert.True( CPlay.until( () => shown<CLosePanel>(), 900 ) );
		tapPanelButton( 0 );
		Assert.True( CPlay.until( () => CPlay.find<CMainMenu>() != null && CPlay.isDrawn( text( "play" ) ), 300 ) );
	}

	[Fact]
	public void J45TutorialsTeachBuildingFireSkippingSelectingAndUpgrading()
	{
		// level 1 with the Ball Storm (radius bonus) already unlocked: its toast, the fire and the build tutorials
		play( () => store().unlockBonus( "radius_bonus" ) );
		CTutors tutors = CPlay.game().getTutors();
		// The unlocked toast and the fire tutorial come together; the build tutorial waits for the
		// fire one.
		Assert.True( CPlay.until( () => CPlay.isDrawn( text( "fire_tutorial" ) ) && CPlay.isDrawn( text( "unlocked" ) ), 60 ) );
		Assert.False( CPlay.isDrawn( text( "build_tutorial" ) ) );
		// a tap on the field: the fire tutorial is done, the build tutorial comes at once
		CPlay.tap( screen( new SHex( 10, 6 ) ) );
		CPlay.frames( 2 );
		Assert.True( tutors.fire );
		Assert.False( CPlay.isDrawn( text( "fire_tutorial" ) ) );
		Assert.True( CPlay.isDrawn( text( "build_tutorial" ) ) );
		Assert.True( CPlay.until( () => !CPlay.isDrawn( "girl" ) && MainCamera.getPosite2().y == Render.getHalfHeight(), 900 ) );
		build( new SHex( 3, 3 ) );
		Assert.True( tutors.build );
		Assert.False( CPlay.isDrawn( text( "build_tutorial" ) ) );
		Assert.Single( towers() );
		// level 4 (level 3 won with 3 stars, or the buy panel comes first): the wave flag's skip tutorial, then select and upgrade
		store().getLevelData( 2 ).stars = 3;
		// Index 3 opens level4.lvl.
		replayFrom( 3 );
		Assert.True( CPlay.until( () => CPlay.isDrawn( text( "skip_tutorial" ) ), 900 ) );
		CPlay.tap( flag().rect.center );
		CPlay.frames( 2 );
		Assert.True( tutors.skip );
		Assert.False( CPlay.isDrawn( text( "skip_tutorial" ) ) );
		build( new SHex( 3, 3 ) );
		Assert.True( CPlay.until( () => CPlay.isDrawn( text( "select_tutorial" ) ), 30 ) );
		CPlay.tap( towers()[ 0 ].center );
		CPlay.frames( 2 );
		Assert.True( tutors.select );
		Assert.True( CPlay.isDrawn( text( "upgrade_tutorial" ) ) );
		CPlay.tap( upgradeButton( true ).center );
		CPlay.frames( 2 );
		Assert.True( tutors.upgrade );
		Assert.False( CPlay.isDrawn( text( "upgrade_tutorial" ) ) );
	}
}
