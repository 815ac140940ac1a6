using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using com.torvazo.plugins;

// J29, J33-J36, J40-J44: bonuses, loadouts, item and purse panels, specs, the win panel's offers and the crowd in levels
// reached from the main menu's Play; the store is set at a level (and its items) first, as a returning player has it.
public class LevelItemsTests
{
	static CStore store(){ return CPlay.game().getStore(); }
	static string text( string key ){ return CPlay.game().getLoc().getText( key ); }
	static bool shows( string key ){ return CPlay.isDrawn( text( key ) ); }

	static CLevel level()
	{
		CLevelScene scene = CPlay.find<CLevelScene>();
		return scene == null ? null : scene.getLevel();
	}

	// a new player's start (comics skipped with Back), then the store at that level: the earlier levels won with 3 stars,
	// their items unlocked and seen, the tutorials done; `setup` changes more; then menu Play and (if `wait`) the intro
	// till the girl's GO
	internal static void toLevel( int index, Action setup = null, bool wait = true )
	{
		CPlay.toMenu();
		CTutors tutors = CPlay.game().getTutors();
		// The level is set before checkNewLevel runs on it; then the earlier levels get their
		// stars.
		store().setCurLevel( index );
		store().checkNewLevel();
		for ( int i = 0; i < index; ++i )
			store().getLevelData( i ).stars = 3;
		// The list is copied first, so learning may change the live collection without breaking
		// the loop.
		foreach ( string t in tutors.getNewTowers().ToList() )
			tutors.learnTower( t );
		foreach ( string b in tutors.getNewBonuses().ToList() )
			tutors.learnBonus( b );
		// Every tutorial is marked done so that none stops the played level.
		tutors.build = tutors.fire = tutors.upgrade = tutors.select = tutors.skip = tutors.autoFire = tutors.sell = tutors.refresh =
			tutors.towerSlot = tutors.bonusSlot = tutors.bonus4 = true;
		// This runs after the defaults above, so it can undo them (one star in J42, autoFire off
		// in J36).
		if ( setup != null )
			setup();
		CPlay.tap( CPlay.drawn( text( "play" ) )[ 0 ].rect.center );
		tapThroughComics();
		// Levels from the unlock level on start behind the full version's offer.
		if ( index >= store().getUnlockLevel() )
			buyFullVersion();
		if ( wait )
			Assert.True( CPlay.until( () => level().isPlaying() && !CPlay.isDrawn( "girl" ) && MainCamera.getPosite2().y == Render.getHalfHeight(), 900 ) );
	}

	// past the free levels the level starts with the full version's offer: bought as a paying player buys it (the store
	// answers paid for this test only); its 30 specs are taken back, so the setup's specs stand
	static void buyFullVersion()
	{
		Assert.True( CPlay.until( () => shown<CUnlockPanel>() && CPlay.find<CUnlockPanel>().isTouchEnabled() ) );
		// The specs are saved before buying, because the purchase itself adds specs.
		int specs = store().spectacles;
		// The answer is reset in finally, so a failed wait cannot leave later tests answered as
		// paid.
		Purchases.answerPaidForTest( true );
		try
		{
			CPlay.tap( CPlay.drawn( text( "buy" ) )[ 0 ].rect.center );
			Assert.True( CPlay.until( () => shows( "success" ) ) );
		}
		finally
		{
			Purchases.answerPaidForTest( false );
		}
		// Yes closes the success message.
		answer( 0 );
		Assert.True( CPlay.until( () => CPlay.find<CUnlockPanel>() == null && store().unlockFullVersion ) );
		// The difference is taken back: 100 setup specs that grew to 130 get changeSpecs( -30 ).
		level().changeSpecs( specs - store().spectacles );
	}

	// an episode's first level shows its comics first: tapped through till the level is there
	internal static void tapThroughComics()
	{
		Assert.True( CPlay.until( () =>
		{
			// No tap is made once no comics page is drawn; the wait allows up to 1200 frames.
			if ( CPlay.find<CComicsScene>() != null && Engine.getDrawn().Exists( d => d.texture.StartsWith( "comics" ) ) )
				CPlay.tap( 480, 320 );
			return level() != null;
		}, 1200 ) );
	}

	// all six bonuses unlocked; these in the slots (else the first three unlocked)
	static void bonuses( params string[] names )
	{
		foreach ( SMakeObjectData b in DB.makeAvailableBonuses() )
			if ( !store().getUnlockedBonuses().Contains( b.dataName ) )
				store().getUnlockedBonuses().AddLast( b.dataName );
		// Without names, the slots stay as they were.
		if ( names.Length > 0 )
			store().getBonusesSlots().Clear();
		foreach ( string n in names )
			store().getBonusesSlots().AddLast( Array.Find( DB.makeAvailableBonuses(), b => b.dataName == n ) );
	}

	static Vector2 screen( Vector2 game ){ return MainCamera.toScreenCoords( level().getFrontGraphics(), game ); }
	internal static Vector2 screen( SHex hex ){ return screen( level().getGrid().fromHex( hex ) ); }

	// a drag as a finger does it: press, move in steps, hold, release; what is dragged is held half a finger above the touch
	internal static void drag( Vector2 from, Vector2 to )
	{
		Engine.setPointer( from.x, from.y, true );
		// Two frames are held pressed in place, then eight equal steps follow (the fourth at half
		// way), then ten frames of holding before the release.
		CPlay.frames( 2 );
		for ( int i = 1; i <= 8; ++i )
		{
			Vector2 p = from + ( to - from ) * ( i / 8f );
			Engine.setPointer( p.x, p.y, true );
			CPlay.frames( 1 );
		}
		CPlay.frames( 10 );
		Engine.setPointer( to.x, to.y, false );
		CPlay.frames( 2 );
	}

	/// <summary>
	/// The finger goes half a finger size below the target (y grows upward here), so what is held
	/// that far above it lands on the target.
	/// </summary>
	internal static Vector2 held( Vector2 at ){ return at - new Vector2( 0, Platform.getFingerSize() / 2 ); }

	// a bonus button of the bonus panel (bottom left, interface.png 72x72)
	static Vector2 bonusButton( string dataName )
	{
		Type type = Array.Find( DB.makeAvailableBonuses(), b => b.dataName == dataName ).type;
		return ( (CButton)level().getGui().getBonuses().findButton( type ) ).getTouchCenter();
	}

	// the tower of the tower panel (bottom right, interface.png 80x80) whose price is drawn on it
	static Vector2 towerButton( string dataName )
	{
		string price = DB.getData<CTowerData>( dataName ).gold.ToString();
		// These are the price labels in the bottom right strip; the 80x80 icon holding one is the
		// tower. With two towers at one price, the first found wins.
		List<Rect> labels = CPlay.drawn( price ).ConvertAll( d => d.rect ).FindAll( r => r.y < 40 && r.x > 480 );
		return CPlay.drawn( "interface" ).Find( d => CPlay.size( d.rect, 80, 80 ) && labels.Exists( l => d.rect.Contains( l.center ) ) ).rect.center;
	}

	// the free hexes beside the creeps' ways (walking and jumping), those that reach the most of every way first
	static List<SHex> spots()
	{
		CLevel l = level();
		var ways = new List<List<SHex>>();
		foreach ( SHex start in l.getWavesMgr().getStarts() )
			foreach ( E_SEARCH search in new[] { E_SEARCH.DEFAULT, E_SEARCH.JUMPS } )
			{
				var path = new LinkedList<SHex>();
				// Both the walking and the jumping way are taken, from every start to the cup the
				// creeps head for.
				if ( l.getGraph().calcPath( start, l.getTargetCupHex(), path, search ) )
					ways.Add( path.ToList() );
			}
		var result = new List<SHex>();
		foreach ( SHex h in ways.SelectMany( w => w ) )
			for ( int dir = 0; dir < 6; ++dir )
			{
				SHex n = h.getNeight( dir );
				// Hexes on any way, those already taken, and those where a tower may not stand are
				// all skipped.
				if ( !ways.Any( w => w.Contains( n ) ) && !result.Contains( n ) && l.isCanBuild( n, E_LOCATE.AS_TOWER ) )
					result.Add( n );
			}
		float radius = DB.getData<CTowerData>( "active_tower" ).radius;
		// This counts the hexes of a way within the tower's radius, measured in getDistance's hex
		// steps.
		Func<SHex, List<SHex>, int> reach = ( n, w ) => w.Count( h => h.getDistance( n ) <= radius );
		// The worst-covered way decides first: a hex reaching 3 and 5 hexes of two ways (least 3)
		// beats one reaching 2 and 9; the sum breaks ties.
		return result.OrderByDescending( n => ways.Min( w => reach( n, w ) ) ).ThenByDescending( n => ways.Sum( w => reach( n, w ) ) ).ToList();
	}

	internal static void build( string tower, SHex hex ){ drag( towerButton( tower ), held( screen( hex ) ) ); }

	// the speed button (interface.png 80x64, top left): 1x, 2x, 4x, 1x...
	static void speed( int times = 1 )
	{
		// Each tap moves the speed 1x, 2x, 4x, then back to 1x.
		for ( int i = 0; i < times; ++i )
		{
			CPlay.tap( CPlay.drawn( "interface" ).Find( d => CPlay.size( d.rect, 80, 64 ) && d.rect.x < 100 ).rect.center );
			CPlay.frames( 2 );
		}
	}

	/// <summary>
	/// Two taps reach 4x only from 1x.
	/// </summary>
	static void fastest(){ speed( 2 ); }

	/// <summary>
	/// The 220x110 flag counts as ready only at the left edge, x 0.
	/// </summary>
	static Engine.CDrawn flag(){ return CPlay.drawn( "interface" ).Find( d => CPlay.size( d.rect, 220, 110 ) ); }

	static bool shown<T>() where T : CPanel { T panel = CPlay.find<T>(); return panel != null && panel.isShowed(); }

	// the Upgrade button of the selected tower (upgrade.png 80x60, right of Sell)
	static Engine.CDrawn upgradeButton(){ return CPlay.drawn( "upgrade" ).FindAll( d => CPlay.size( d.rect, 80, 60 ) ).OrderBy( d => d.rect.x ).LastOrDefault(); }

	// the level won as a player wins it: active towers beside the creeps' ways while the gold lasts (from the tenth on,
	// the first towers upgraded first), the game at 4x, the next wave called early when the field is clear
	internal static void winPlaying()
	{
		fastest();
		int price = DB.getData<CTowerData>( "active_tower" ).gold;
		// The message is built after the wait returns, so a failure shows the lives and wave where
		// it gave up.
		Assert.True( CPlay.until( () =>
		{
			// Only from ten towers on: the first live tower that can still be upgraded.
			CTower old = level().getPartys( E_PARTY.TOWER ).Count < 10 ? null : level().getPartys( E_PARTY.TOWER ).Cast<CTower>()
				.FirstOrDefault( t => !t.isReleased() && t.isUpgradable() );
			if ( level().isPlaying() && old != null && level().isHaveGold( old.getUpgradeGold() ) )
			{
				// The tap selects the tower so that its Upgrade button is drawn.
				CPlay.tap( screen( old.getPosite2() ) );
				if ( upgradeButton() != null )
					CPlay.tap( upgradeButton().rect.center );
			}
			else if ( level().isPlaying() && old == null && level().isHaveGold( price ) && spots().Count > 0 )
				build( "active_tower", spots()[ 0 ] );
			else if ( flag() != null && flag().rect.x == 0 && creeps().Count == 0 )
				CPlay.tap( flag().rect.center );
			return shown<CWinPanel>();
		}, 2400 ), "lifes " + level().getLifes() + " wave " + level().getWavesMgr().getCurWave() );
	}

	// the CMessage buttons (tutorial.png frames 5..8, 120x56) left to right: yes first
	static void answer( int index )
	{
		List<Engine.CDrawn> buttons = CPlay.drawn( "tutorial" ).FindAll( d => CPlay.size( d.rect, 120, 56 ) );
		// Sorted by x, index 0 is yes.
		buttons.Sort( ( a, b ) => a.rect.x.CompareTo( b.rect.x ) );
		CPlay.tap( buttons[ index ].rect.center );
		CPlay.frames( 2 );
	}

	/// <summary>
	/// Released or dead creeps are left out, so the counts cover only those on the field.
	/// </summary>
	static List<CCreep> creeps(){ return level().getPartys( E_PARTY.CREEP ).Cast<CCreep>().Where( c => !c.isReleased() && !c.isDied() ).ToList(); }

	[Fact]
	public void J29EachBonusIsDraggedFromThePanelAndPaidInSpecs()
	{
		// radius, freeze and fake on level 7
		toLevel( 6, () => { store().spectacles = 100; bonuses( "freeze_bonus", "radius_bonus", "fake_bonus" ); } );
		fastest();
		// All three must stand on the grid before the freeze.
		Assert.True( CPlay.until( () => creeps().Count >= 3 && creeps().All( c => level().getGrid().isHexExists( c.getHex() ) ), 600 ) );
		// One more tap takes 4x back to 1x for the checks.
		speed();

		// freeze: tapped (released on its button): snowballs fall on every creep, which then stand still; paid 5; reloading then
		Vector2 freeze = bonusButton( "freeze_bonus" );
		CPlay.tap( freeze );
		Assert.Equal( 95, store().spectacles );
		// There must be at least one snowball sprite per creep within 30 frames.
		Assert.True( CPlay.until( () => CPlay.drawn( "bonus" ).Count >= creeps().Count, 30 ) );
		CPlay.frames( 30 );
		Vector2[] at = creeps().Select( c => screen( c.getPosite2() ) ).ToArray();
		CPlay.frames( 10 );
		// The same screen positions ten frames apart mean the creeps stand still.
		Assert.Equal( at, creeps().Select( c => screen( c.getPosite2() ) ).ToArray() );
		// Tapped again while it reloads, the bonus is not paid.
		CPlay.tap( freeze );
		Assert.Equal( 95, store().spectacles );

		// fake: a fake cup dragged onto the way ahead of the creeps: they turn to it; paid 10
		LinkedList<SHex> way = new LinkedList<SHex>();
		CCreep next = creeps().OrderBy( c => c.getHex().getDistance( level().getCupHex() ) ).First();
		Assert.True( level().getGraph().calcPath( next.getHex(), level().getCupHex(), way, E_SEARCH.DEFAULT ) );
		// This is the hex half way along the nearest creep's way to the cup.
		SHex fake = way.ElementAt( way.Count / 2 );
		drag( bonusButton( "fake_bonus" ), held( screen( fake ) ) );
		Assert.Equal( 85, store().spectacles );
		Assert.Equal( fake, level().getTargetCupHex() );
		Assert.True( CPlay.drawn( "bonus" ).Exists( d => d.rect.Contains( screen( fake ) ) ) );

		// radius: dragged onto the first creep: the ball storm falls there and the players there go down; paid 10
		CCreep first = creeps().OrderBy( c => c.getHex().getDistance( level().getCupHex() ) ).First();
		Vector2 target = screen( first.getPosite2() );
		drag( bonusButton( "radius_bonus" ), held( target ) );
		Assert.Equal( 75, store().spectacles );
		Assert.True( CPlay.until( () => first.isDied() || first.isReleased(), 60 ) );

		// defense, rich and damage on level 7 again, towers beside the way
		toLevel( 6, () => { store().spectacles = 100; bonuses( "defense_bonus", "rich_bonus", "damage_bonus" ); } );
		for ( int i = 0; i < 3; ++i )
			build( "active_tower", spots()[ 0 ] );
		Assert.Equal( 3, level().getPartys( E_PARTY.TOWER ).Count );
		// Counted now, so the armour shows as one more cup sprite.
		int cups = CPlay.drawn( "cup" ).Count;

		// defense: tapped: the cup gets its armour (drawn on it); paid 8
		CPlay.tap( bonusButton( "defense_bonus" ) );
		Assert.Equal( 92, store().spectacles );
		CPlay.frames( 1 );
		Assert.Equal( cups + 1, CPlay.drawn( "cup" ).Count );

		// damage: tapped once the towers shoot: their balls hit harder (their hits drawn in the bonus sprite); paid 12
		fastest();
		// The wait is for a shell in flight; then the speed goes back to 1x.
		Assert.True( CPlay.until( () => level().getPartys( E_PARTY.SHELL ).Count > 0, 900 ) );
		speed();
		CPlay.tap( bonusButton( "damage_bonus" ) );
		Assert.Equal( 80, store().spectacles );
		Assert.True( CPlay.until( () => CPlay.drawn( "bonus" ).Exists( d => creeps().Exists( c => ( d.rect.center - screen( c.getPosite2() ) ).magnitude < 60 ) ), 300 ) );

		// rich: tapped: a player put down pays double gold; paid 10
		CPlay.tap( bonusButton( "rich_bonus" ) );
		Assert.Equal( 70, store().spectacles );
		List<CCreep> alive = creeps();
		int gold = level().getGold();
		Assert.True( CPlay.until( () => alive.Exists( c => c.isDied() || c.isReleased() ), 300 ) );
		// Each creep put down after rich pays its gold twice: two 3-gold creeps add 12.
		Assert.Equal( gold + 2 * alive.FindAll( c => c.isDied() || c.isReleased() ).Sum( c => c.getGold() ), level().getGold() );
	}

	// the loadout buttons (interface.png 100x80) at the right edge: towers above, bonuses below
	static Vector2 slotsButton( bool bonuses )
	{
		// These are the 100x80 sprites touching the right edge, sorted top first, so towers are
		// index 0.
		List<Rect> list = CPlay.drawn( "interface" ).ConvertAll( d => d.rect ).FindAll( r => CPlay.size( r, 100, 80 ) && r.xMax >= 959 );
		list.Sort( ( a, b ) => b.y.CompareTo( a.y ) );
		return list[ bonuses ? 1 : 0 ].center;
	}

	// an item's icon in the open loadout panel
	static Vector2 selIcon( string dataName )
	{
		CSelPanel panel = CPlay.find<CSelPanel>();
		// Private fields are read by name ("moveds", "data", "icon"); renaming them breaks this
		// helper.
		var moveds = (Array)typeof( CSelPanel ).GetField( "moveds", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance ).GetValue( panel );
		foreach ( object m in moveds )
		{
			var data = (SMakeObjectData)m.GetType().GetField( "data" ).GetValue( m );
			if ( data.dataName == dataName )
				return ( (CButton)m.GetType().GetField( "icon" ).GetValue( m ) ).getTouchCenter();
		}
		// An item not in the panel ends the test here.
		throw new ArgumentException( dataName );
	}

	static void unlock( params string[] towers )
	{
		foreach ( string t in towers )
			if ( !store().getUnlockedTowers().Contains( t ) )
				store().getUnlockedTowers().AddLast( t );
	}

	// the loadout panel's OK (interface.png 120x60) on its right, the purse on its left
	static Vector2 selButton( bool ok )
	{
		List<Rect> list = CPlay.drawn( "interface" ).ConvertAll( d => d.rect ).FindAll( r => CPlay.size( r, 120, 60 ) );
		// Sorted by x, the rightmost is OK and the leftmost the purse.
		list.Sort( ( a, b ) => a.x.CompareTo( b.x ) );
		return ok ? list[ list.Count - 1 ].center : list[ 0 ].center;
	}

	// the prices drawn on the tower panel (bottom right) or the bonus panel (bottom left)
	static List<string> prices( bool towers )
	{
		// These are drawn textures that read as integers in the bottom strip; x over 480 is the
		// tower panel, x under 320 the bonus panel.
		return Engine.getDrawn().FindAll( d => d.rect.y < 40 && ( towers ? d.rect.x > 480 : d.rect.x < 320 ) && int.TryParse( d.texture, out int n ) )
			.ConvertAll( d => d.texture );
	}

	[Fact]
	public void J33TowerLoadoutSwapsATowerAndRestartsTheLevelWithIt()
	{
		// level 7 with all seven towers unlocked: five go in the slots (the capitan, 80 gold, stays out)
		toLevel( 6, () => unlock( "bowling_tower", "splash_tower", "cheer_tower", "kick_tower", "passive_tower", "capitan_tower" ) );
		CLevel before = level();
		// 80 is the capitan's price, so it must be absent before the swap.
		Assert.DoesNotContain( "80", prices( true ) );
		CPlay.tap( slotsButton( false ) );
		Assert.True( CPlay.until( () => shown<CSelTowers>() && shows( "select_towers" ) ) );
		CPlay.tap( selIcon( "kick_tower" ) );	// from its slot down
		CPlay.frames( 20 );
		CPlay.tap( selIcon( "capitan_tower" ) );	// up into the free slot
		CPlay.frames( 20 );
		CPlay.tap( selButton( true ) );
		// A new CLevel instance means the level restarted with the new towers.
		Assert.True( CPlay.until( () => level() != null && level() != before && level().isPlaying(), 300 ) );
		CPlay.frames( 5 );
		Assert.Contains( "80", prices( true ) );
		// Five prices stand for five tower slots.
		Assert.Equal( 5, prices( true ).Count );
		List<string> slots = store().getTowersSlots().Select( t => t.dataName ).ToList();
		Assert.Contains( "capitan_tower", slots );
		Assert.DoesNotContain( "kick_tower", slots );
	}

	[Fact]
	public void J34BonusLoadoutSwapsABonusInTheRunningLevel()
	{
		// level 7 with all six bonuses unlocked: freeze, radius and defense (8 specs) in the slots; damage (12) out
		toLevel( 6, () => bonuses() );
		CLevel before = level();
		Assert.Contains( "8", prices( false ) );
		Assert.DoesNotContain( "12", prices( false ) );
		CPlay.tap( slotsButton( true ) );
		Assert.True( CPlay.until( () => shown<CSelBonuses>() && shows( "select_bonuses" ) ) );
		CPlay.tap( selIcon( "defense_bonus" ) );
		CPlay.frames( 20 );
		CPlay.tap( selIcon( "damage_bonus" ) );
		CPlay.frames( 20 );
		CPlay.tap( selButton( true ) );
		Assert.True( CPlay.until( () => CPlay.find<CSelBonuses>() == null, 60 ) );
		CPlay.frames( 5 );
		// The same instance means the bonuses changed without a restart.
		Assert.Same( before, level() );
		Assert.Contains( "12", prices( false ) );
		Assert.DoesNotContain( "8", prices( false ) );
		// Sorted, as the slot order is not part of the check.
		Assert.Equal( new[] { "damage_bonus", "freeze_bonus", "radius_bonus" }, store().getBonusesSlots().Select( b => b.dataName ).OrderBy( n => n ).ToArray() );
	}

	// the purse panel's OK (interface.png frame 67, 120x60) at its bottom right
	static Vector2 purseOk(){ return CPlay.drawn( "interface" ).FindLast( d => CPlay.size( d.rect, 120, 60 ) ).rect.center; }

	[Fact]
	public void J35ItemAndPursePanelsInALevelLeaveThePurchaseUnpaid()
	{
		// level 8: the splash tower (unlocked at 1-9, 30 specs) stands grey in the tower panel as an offer; no specs
		toLevel( 7 );
		Assert.DoesNotContain( "splash_tower", store().getUnlockedTowers() );
		Assert.Equal( 0, store().spectacles );
		// These are the 80x80 tower icons of the bottom right panel, sorted left to right.
		List<Rect> bar = CPlay.drawn( "interface" ).ConvertAll( d => d.rect ).FindAll( r => CPlay.size( r, 80, 80 ) && r.x > 480 && r.y < 100 );
		bar.Sort( ( a, b ) => a.x.CompareTo( b.x ) );
		CPlay.tap( bar[ 0 ].center );	// the offers come last, at the left end
		Assert.True( CPlay.until( () => shown<CItemAdvertPanel>() && shows( "splash_tower_name" ) ) );
		Assert.Contains( Engine.getDrawn(), d => d.texture.EndsWith( text( "auto_unlock2" ) + " 1-9" ) );	// bought for 30 specs or free at 1-9
		Assert.True( CPlay.drawn( "30" ).Count >= 2 );
		// Zero specs against the price of 30, so buying opens the purse.
		CPlay.tap( selButton( true ) );	// buy: too few specs, the purse
		Assert.True( CPlay.until( () => shown<CPursePanel>() && CPlay.isDrawn( "0.99$" ) ) );
		// The tap lands 40 px below the "100" label that lies above y 300.
		CPlay.tap( CPlay.drawn( "100" ).Find( d => d.rect.y > 300 ).rect.center - new Vector2( 0, 40 ) );	// the 100 specs pack
		// The store does not answer paid here, so the purchase fails and the specs stay 0.
		Assert.True( CPlay.until( () => shows( "error_purchase" ) ) );
		answer( 0 );
		Assert.Equal( 0, store().spectacles );
		CPlay.tap( purseOk() );
		Assert.True( CPlay.until( () => CPlay.find<CPursePanel>() == null && shows( "splash_tower_name" ) ) );
		// The left button closes the offer unbought, and the level resumes unpaused.
		CPlay.tap( selButton( false ) );
		Assert.True( CPlay.until( () => CPlay.find<CItemAdvertPanel>() == null && level().isPlaying() && !level().isPaused() ) );
		Assert.DoesNotContain( "splash_tower", store().getUnlockedTowers() );

		// the gold and specs panel at the top opens the purse too
		CPlay.tap( 480, 608 );
		Assert.True( CPlay.until( () => shown<CPursePanel>() && CPlay.isDrawn( "0.99$" ) ) );
		CPlay.tap( purseOk() );
		Assert.True( CPlay.until( () => CPlay.find<CPursePanel>() == null && !level().isPaused() ) );
		Assert.Equal( 0, store().spectacles );
	}

	// the sounds playing now (their files)
	static List<string> sounds()
	{
		// The private sounds list is read by name.
		var list = (System.Collections.IEnumerable)typeof( CSoundsMgr ).GetField( "sounds", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance ).GetValue( Fwk.getSndMgr() );
		return list.Cast<CSound>().Where( snd => snd.isPlaying() ).Select( snd => snd.getFileName() ).ToList();
	}

	// the win panel's buttons (panels.png frames 7..14, 100x70) left to right: menu, replay, next
	static Vector2 winButton( int index )
	{
		List<Rect> list = CPlay.drawn( "panels" ).ConvertAll( d => d.rect ).FindAll( r => CPlay.size( r, 100, 70 ) );
		// Sorted by x: 0 menu, 1 replay, 2 next; the pause panel's restart is index 1 too.
		list.Sort( ( a, b ) => a.x.CompareTo( b.x ) );
		return list[ index ].center;
	}

	[Fact]
	public void J36SpecsAreEarnedByPlayAndShownOnTheWinPanel()
	{
		// level 2 won by play with no specs before: the players put down and the lifes kept bring specs
		toLevel( 1 );
		Assert.Equal( 0, store().spectacles );
		winPlaying();
		// With 0 specs before, all the store's specs come from this level.
		int earned = level().getLocalSpecs();
		Assert.True( earned > 0 );
		Assert.Equal( earned, store().spectacles );
		Assert.True( store().getLevelData( 1 ).tripleSpecs > 0 );
		// The win panel shows the earned specs as "<current_specs>: N".
		Assert.True( CPlay.until( () => shows( "win" ) && CPlay.isDrawn( text( "current_specs" ) + ": " + earned ) ) );
	}

	[Fact]
	public void J36FiveQuickKillsBringOneSpecAndTheNextKillStartsAFreshFive()
	{
		// level 4 without towers: its first wave's six creeps put down one after another, 0.23 s apart: one spec
		toLevel( 3 );
		Assert.True( CPlay.until( () => creeps().Count >= 6, 600 ) );
		foreach ( CCreep c in creeps().Take( 6 ) )
		{
			// 10000 damage puts each creep down at once; 7 frames per kill make the 0.23 s gap.
			c.attack( 10000, null );
			CPlay.frames( 7 );
		}
		// 90 frames allow the specs to be counted.
		CPlay.frames( 90 );
		// Six kills: the first five give the spec and the sixth starts a new five, so the count
		// stays 1.
		Assert.Equal( 1, level().getLocalSpecs() );
	}

	[Fact]
	public void J40RateMeIsAskedAfterTheThirdWinAndYesOpensTheStorePage()
	{
		// a player who has won three times already wins level 10 by play: the first press on the win panel asks to rate
		toLevel( 9, () => CPlay.game().getSpecial().ratemeWins = 3 );
		winPlaying();
		CPlay.frames( 60 );
		CPlay.tap( winButton( 0 ) );	// menu
		Assert.True( CPlay.until( () => shows( "rateme_question" ) && shows( "rateme_later" ) ) );
		CPlay.tap( CPlay.drawn( text( "rateme_yes" ) )[ 0 ].rect.center );
		Assert.True( CPlay.until( () => Engine.getOpenedUrls().Count > 0 ) );
		Assert.Equal( ( (CUserConfig)Config.getUserConfig() ).ratemeUrl, Engine.getOpenedUrls()[ 0 ] );
		// A yes leaves ratemeShows at -1.
		Assert.Equal( -1, CPlay.game().getSpecial().ratemeShows );
		// then the press goes on: the main menu
		Assert.True( CPlay.until( () => CPlay.find<CMainMenu>() != null && shows( "play" ) ) );
	}

	[Fact]
	public void J42BuySpecsNagAtTheStartOfALevel()
	{
		// level 2 when level 1 was won with one star: the purse comes up at the start
		toLevel( 1, () => store().getLevelData( 0 ).stars = 1, wait: false );
		Assert.True( CPlay.until( () => shown<CPursePanel>() && CPlay.isDrawn( "0.99$" ) ) );
		Assert.True( level().isPaused() );
		CPlay.tap( purseOk() );
		Assert.True( CPlay.until( () => CPlay.find<CPursePanel>() == null && !level().isPaused() ) );

		// with three stars there: no purse; a restart from the pause menu after the third wave brings it
		toLevel( 1 );
		CPlay.frames( 30 );
		Assert.Null( CPlay.find<CPursePanel>() );
		fastest();
		Assert.True( CPlay.until( () =>
		{
			if ( flag() != null && flag().rect.x == 0 )
				CPlay.tap( flag().rect.center );
			// Wave index 2 is the third wave; the flag calls each wave early.
			return level().getWavesMgr().getCurWave() >= 2;
		}, 900 ) );
		// The 80x64 sprite at the right is pause; the speed button is at the left.
		CPlay.tap( CPlay.drawn( "interface" ).Find( d => CPlay.size( d.rect, 80, 64 ) && d.rect.xMax > 900 ).rect.center );	// pause
		Assert.True( CPlay.until( () => shown<CPausePanel>() ) );
		CLevel before = level();
		CPlay.tap( winButton( 1 ) );	// restart
		// A new level instance, with the purse up again.
		Assert.True( CPlay.until( () => level() != before && shown<CPursePanel>() && CPlay.isDrawn( "0.99$" ), 300 ) );
	}

	[Fact]
	public void J44TheCrowdCheersTheFirstTowerBooesALostLifeAndDoesTheWave()
	{
		toLevel( 0 );
		CPlay.frames( 5 );
		// There is no cheer before any tower stands.
		Assert.DoesNotContain( DB.AUDITORY_GOOD_SND, sounds() );
		// the first tower of the first level, far from the way: the crowd cheers
		SHex far = spots().OrderByDescending( h => h.getDistance( level().getCupHex() ) ).First();
		build( "active_tower", far );
		Assert.Equal( 1, level().getPartys( E_PARTY.TOWER ).Count );
		Assert.True( CPlay.until( () => sounds().Contains( DB.AUDITORY_GOOD_SND ), 10 ) );
		// a player scores: the crowd boos
		fastest();
		Assert.True( CPlay.until( () => level().getLifes() < level().getMaxLifes(), 900 ) );
		Assert.True( CPlay.until( () => sounds().Contains( DB.AUDITORY_BAD_SND ), 120 ) );
		// level 1 again, towers beside the way: when the last but one wave is put down, the crowd does the wave (its rows,
		// 10 px apart, rise one after another)
		toLevel( 0 );
		fastest();
		int price = DB.getData<CTowerData>( "active_tower" ).gold;
		Assert.True( CPlay.until( () =>
		{
			if ( level().isHaveGold( price ) )
				build( "active_tower", spots()[ 0 ] );
			List<float> rows = CPlay.drawn( "viewer1" ).Concat( CPlay.drawn( "viewer2" ) ).Select( d => d.rect.y ).ToList();
			// Row heights are taken above the lowest row, modulo 10. A row off its 10 px step by
			// more than 0.5 has risen: rows at 0, 10 and 20 give 0, while one at 13 gives 3.
			return rows.Any( y => Mathf.Abs( Mathf.Repeat( y - rows.Min() + 5, 10 ) - 5 ) > 0.5f );
		}, 900 ) );
		// Wave count - 2 is the last but one wave.
		Assert.True( level().getWavesMgr().isEnded( level().getWavesMgr().getWavesCount() - 2 ) );
	}

	[Fact]
	public void J44TheFirstTowerIsCheeredAtOnceWhileACreepWalksFreeOfTowers()
	{
		// level 1: the first creep walks where no tower reaches, the crowd boos; the first tower, built far from its way,
		// is cheered at once (the boo, started anew, waits behind the cheer)
		toLevel( 0 );
		Assert.True( CPlay.until( () => creeps().Count > 0 && sounds().Contains( DB.AUDITORY_BAD_SND ), 600 ) );
		build( "active_tower", new SHex( 0, 6 ) );
		Assert.Equal( 1, level().getPartys( E_PARTY.TOWER ).Count );
		Assert.True( CPlay.until( () => sounds().Contains( DB.AUDITORY_GOOD_SND ), 10 ) );
	}

	[Fact]
	public void J41LevelSixWonByPlayAsksForTheFullVersionWhichStaysUnpaid()
	{
		toLevel( 5 );
		int specs = store().spectacles;
		winPlaying();
		// Taken after the win, so the failed purchases below must leave it unchanged.
		specs = store().spectacles;
		CPlay.frames( 60 );
		Assert.Equal( 6, store().getCurLevel() );
		Assert.True( store().isNeedUnlockFull() );
		CPlay.tap( winButton( 2 ) );	// next: the offer instead of the 7th level
		// Buy and the restore button are both tried, and each ends in an error here.
		foreach ( string button in new[] { text( "buy" ), "[ " + text( "already_buy" ) + " ]" } )
		{
			Assert.True( CPlay.until( () => shown<CUnlockPanel>() && CPlay.find<CUnlockPanel>().isTouchEnabled() && CPlay.isDrawn( button ) ) );
			Assert.Contains( Engine.getDrawn(), d => d.texture.StartsWith( text( "pre_unlock" ) + " " + Config.getUserConfig().tryAndBuyPrice ) );
			CPlay.tap( CPlay.drawn( button )[ 0 ].rect.center );
			// The failing button's caption becomes the assert message.
			Assert.True( CPlay.until( () => shows( "error" ) ), button );
			answer( 0 );
		}
		// cancel (top right, unlock.png frame 2): back on the win panel; the menu's Play asks again at the 7th level's
		// start, and its cancel leads back to the menu: the 7th level is not played
		cancelUnlock();
		Assert.True( CPlay.until( () => CPlay.find<CUnlockPanel>() == null && shown<CWinPanel>() ) );
		Assert.Equal( "level6.lvl", level().getName() );
		CPlay.tap( winButton( 0 ) );
		Assert.True( CPlay.until( () => CPlay.find<CMainMenu>() != null && shows( "play" ) ) );
		CPlay.tap( CPlay.drawn( text( "play" ) )[ 0 ].rect.center );
		Assert.True( CPlay.until( () => shown<CUnlockPanel>() && CPlay.find<CUnlockPanel>().isTouchEnabled() ) );
		// The 7th level is loaded, paused, behind the offer.
		Assert.Equal( "level7.lvl", level().getName() );
		Assert.True( level().isPaused() );
		cancelUnlock();
		Assert.True( CPlay.until( () => CPlay.find<CMainMenu>() != null && CPlay.find<CLevelScene>() == null ) );
		Assert.False( store().unlockFullVersion );
		Assert.Equal( specs, store().spectacles );
	}

	static void cancelUnlock()
	{
		// The 64x64 unlock sprite in the upper right quarter.
		CPlay.tap( CPlay.drawn( "unlock" ).Find( d => CPlay.size( d.rect, 64, 64 ) && d.rect.x > 480 && d.rect.y > 320 ).rect.center );
	}

	[Fact]
	public void J43AchievementPopupNeedsGameCenterWhichTheShippedAndroidBuildHasNot()
	{
		// the shipped (Android) configuration: a level begun with ten replays completes REPLAY10 ("achiv10") - no
		// achiever exists without Game Center, so no popup
		toLevel( 2, () => store().getLevelData( 2 ).replays = 10 );
		CPlay.frames( 30 );
		Assert.False( Plugins.getService().isGameCenterSupport() );
		Assert.Null( CPlay.game().getAchiver() );
		Assert.Null( CPlay.find<CAchivPanel>() );
		// No achievements file exists in the save folder.
		Assert.False( System.IO.File.Exists( System.IO.Path.Combine( CPlay.save, "achivs.dat" ) ) );
	}

	[Fact]
	public void J36SpecsLentByAnAutoStrikeAreNotEarned()
	{
		// level 6 with the gold under 60 (two towers bought far from the cup): a creep near the cup brings the auto strike,
		// which lends the bonus's specs and takes them back; the level counts only what the player got
		toLevel( 5, () => CPlay.game().getTutors().autoFire = false );
		int specs = store().spectacles;
		for ( int i = 0; i < 2; ++i )
			build( "active_tower", spots().OrderByDescending( h => h.getDistance( level().getCupHex() ) ).First() );
		// Two towers must bring the gold under 60.
		Assert.True( level().getGold() < 60 );
		fastest();
		Assert.True( CPlay.until( () => CPlay.game().getTutors().autoFire, 1800 ) );
		// Once both tutorials are gone, the lent specs have been taken back.
		Assert.True( CPlay.until( () => level().findTutorial( typeof( CAutoFreezeTutorial ) ) == null && level().findTutorial( typeof( CAutoFireTutorial ) ) == null, 600 ) );
		// The level's specs must equal only what the store gained.
		Assert.Equal( store().spectacles - specs, level().getLocalSpecs() );
	}
}
