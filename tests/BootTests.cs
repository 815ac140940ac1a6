/*
 * Drives the shipped game through CPlay from a cold start and checks what a user meets: the logo,
 * the loading screen, the comics, the menu, the quit question, and the save files a pause or quit
 * leaves behind. Each fact starts a fresh save folder, or restarts on the same one so that the
 * next start reads what the last one wrote. The helpers find buttons by texture name and shape,
 * not by fixed points. Labels come through the current game's localisation, so the text helper
 * needs a running CGame. The dial set is static and shared between calls, so it is cleared before
 * each watch.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

// J01, J02, J03, J07, J24, J50: the start of the shipped configuration, its loading, comics, saves and exit as a user meets them.
public class BootTests
{
	static string text( string key ){ return CPlay.game().getLoc().getText( key ); }
	static CStore store(){ return CPlay.game().getStore(); }
	static string file( string name ){ return Path.Combine( CPlay.save, name ); }
	static bool menuShown(){ return CPlay.find<CMainMenu>() != null && CPlay.isDrawn( "Play" ); }

	static void tap( string texture )
	{
		// Finds a sprite by its texture and taps the centre of the first match. The texture is the
		// assert message, so a missing button fails with its own label.
		List<Engine.CDrawn> list = CPlay.drawn( texture );
		Assert.True( list.Count > 0, texture );
		CPlay.tap( list[ 0 ].rect.center );
		CPlay.frames( 5 );
	}

	// the round options button beside the main ones, then the sound button
	static void toggleSound()
	{
		// Opens the settings panel only when it is not already shown; the options button is the
		// square "menu" sprite above y 480.
		if ( CPlay.find<CSettings>() == null )
			CPlay.tap( CPlay.drawn( "menu" ).Find( d => d.rect.width == d.rect.height && d.rect.y < 480 ).rect.center );
		CPlay.frames( 5 );
		// The sound button's label carries its current state, so the label to look for is built
		// from isEnabled, for example "sound: off" while the sound is disabled.
		tap( text( "sound" ) + ": " + text( Fwk.getSndMgr().isEnabled() ? "on" : "off" ) );
	}

	// the CMessage buttons (tutorial.png frames 5..8) left to right: yes first
	static void answer( int index )
	{
		// Keeps only the button frames among all tutorial sprites: wider than 80 and between 40
		// and 64 high. Sorted by x, index 0 is yes and 1 is no.
		List<Engine.CDrawn> buttons = CPlay.drawn( "tutorial" ).FindAll( d => d.rect.width > 80 && d.rect.height > 40 && d.rect.height < 64 );
		buttons.Sort( ( a, b ) => a.rect.x.CompareTo( b.rect.x ) );
		CPlay.tap( buttons[ index ].rect.center );
		CPlay.frames( 5 );
	}

	// the loading dial: its arrow is the progress_2 sprite that moves, the other two stay
	static HashSet<string> dial = new HashSet<string>();
	/// <summary>
	/// Each distinct rectangle of the arrow is counted once, so the set's size is how many
	/// positions the dial went through.
	/// </summary>
	static void watchDial(){ CPlay.drawn( "progress_2" ).ForEach( d => dial.Add( d.rect.ToString() ) ); }

	[Fact]
	public void J01BootShowsLogoLoadingThenComicsForANewPlayerAndTheMenuOnceALevelWasReached()
	{
		CPlay.start();
		// The partner logo is drawn on the very first frame, before the loading screen replaces
		// it.
		Assert.True( CPlay.isDrawn( "partner_logo960x960" ) );
		Assert.True( CPlay.until( () => CPlay.isDrawn( "progress" ) && CPlay.isDrawn( "splash" ) ) );
		Assert.False( CPlay.isDrawn( "partner_logo960x960" ) );
		Assert.True( CPlay.until( () => CPlay.isDrawn( "comics1" ) ) );
		// A new player has reached no level, and that is what sends the start into the comics.
		Assert.Equal( 0, store().getMaxLevel() );

		store().setCurLevel( 1 );
		CPlay.restart();
		bool comics = false;
		// The flag collects across every frame until the menu appears, so a comics page drawn for
		// even one frame fails the check.
		Assert.True( CPlay.until( () => { comics |= CPlay.isDrawn( "comics1" ); return menuShown(); } ) );
		Assert.False( comics );
		Assert.True( CPlay.isDrawn( "Episodes" ) && CPlay.isDrawn( "Shop" ) && CPlay.isDrawn( "back" ) );

		// a device whose culture writes a decimal comma loads the same dot-decimal data
		CPlay.start( culture: new CultureInfo( "de-DE" ) );
		Assert.True( CPlay.until( () => CPlay.isDrawn( "comics1" ) ) );
		// Puts the invariant culture back once loading under de-DE is done. A radius of exactly
		// 2.5 shows the dot-decimal data did not depend on the device culture.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Assert.Equal( 2.5f, DB.getData<CTowerData>( "active_tower" ).radius );
		Assert.Equal( 0.8f, DB.getData<CCreepData>( "simple_creep" ).speed );
	}

	[Fact]
	public void J02LoadingScreenTurnsItsDialAndShowsTheNameFirstThenATip()
	{
		CPlay.start();
		dial.Clear();
		Assert.True( CPlay.until( () => { watchDial(); return CPlay.isDrawn( "comics1" ); } ) );
		// The first load must move the arrow through at least four distinct positions.
		Assert.True( dial.Count >= 4 );

		dial.Clear();
		// Back during the comics skips them into a second loading screen, which has no splash.
		Engine.pressKey( KeyCode.Escape );
		CPlay.frames( 1 );
		Assert.True( CPlay.isDrawn( "progress" ) && !CPlay.isDrawn( "splash" ) );
		// load_text_count is a localised number N; the tips are load_text1 to load_textN, and any
		// one of them may be shown.
		int count = int.Parse( text( "load_text_count" ) );
		bool tip = false;
		for ( int i = 1; i <= count; ++i )
			tip |= CPlay.isDrawn( text( "load_text" + i ) );
		Assert.True( tip );
		Assert.True( CPlay.until( () => { watchDial(); return menuShown(); } ) );
		Assert.True( dial.Count >= 5 );
	}

	[Fact]
	public void J24ComicsSlideOnTapToTheFirstLevelAndBackGoesToTheMenu()
	{
		CPlay.toMenu();
		CPlay.restart();
		// The save left by toMenu still has no level reached, so the restarted game opens the
		// comics again.
		Assert.True( CPlay.until( () => CPlay.isDrawn( "comics1" ) ) );
		CPlay.frames( 5 );
		CPlay.tap( 480, 320 );
		// One tap starts the slide: comics2 is part-way in while comics1 is still drawn; later
		// comics2 sits at x 0 alone.
		Assert.True( CPlay.isDrawn( "comics1" ) && CPlay.drawn( "comics2" ).Exists( d => d.rect.x > 0 && d.rect.x < 960 ) );
		Assert.True( CPlay.until( () => !CPlay.isDrawn( "comics1" ) && CPlay.drawn( "comics2" ).Exists( d => d.rect.x == 0 ) ) );
		CPlay.frames( 5 );
		CPlay.tap( 480, 320 );
		// A second tap on the last page loads the first level behind the loading screen.
		Assert.True( CPlay.until( () => CPlay.find<CLevelScene>() != null ) );
		Assert.True( CPlay.isDrawn( "progress" ) );
	}

	[Fact]
	public void J03PauseSavesResumeGoesOnAndQuitSaves()
	{
		CPlay.toMenu();
		// Reaching the menu writes nothing; only a pause or a quit does.
		Assert.False( File.Exists( file( "store.dat" ) ) || File.Exists( file( "settings.dat" ) ) );
		toggleSound();
		Assert.True( CPlay.isDrawn( text( "sound" ) + ": " + text( "off" ) ) );

		Engine.pause( true );
		// Pausing writes store.dat and statistics.dat. settings.dat must exist too, because
		// soundSaved opens it and reads the saved sound off.
		Assert.True( File.Exists( file( "store.dat" ) ) && File.Exists( file( "statistics.dat" ) ) );
		Assert.False( soundSaved() );
		Engine.pause( false );
		CPlay.frames( 10 );
		Assert.True( CPlay.isDrawn( text( "sound" ) + ": " + text( "off" ) ) );

		toggleSound();
		// Turning the sound back on is not saved at once; the quit inside restart writes it.
		Assert.False( soundSaved() );
		CPlay.restart();
		Assert.True( soundSaved() );

		// in a running level: the pause saves, the resume opens the pause panel
		Assert.True( CPlay.until( () => CPlay.isDrawn( "comics1" ) ) );
		CPlay.tap( 480, 320 );
		CPlay.frames( 20 );
		CPlay.tap( 480, 320 );
		Assert.True( CPlay.until( () => CPlay.find<CLevel>() != null && CPlay.find<CLevel>().isPlaying() && CPlay.find<CLevel>().isTouchEnabled() ) );
		// Deleting the store first proves that the pause inside a running level writes it again.
		File.Delete( file( "store.dat" ) );
		Engine.pause( true );
		Assert.True( File.Exists( file( "store.dat" ) ) );
		Engine.pause( false );
		CPlay.frames( 5 );
		// Resuming from an app pause during play opens the pause panel instead of going straight
		// on.
		Assert.True( CPlay.find<CPausePanel>() != null && CPlay.find<CLevel>().isPaused() );
	}

	/// <summary>
	/// settings.dat starts with an int 7 and the language string "en", followed by the sound flag
	/// this method returns.
	/// </summary>
	static bool soundSaved()
	{
		using ( BinaryReader r = new BinaryReader( File.OpenRead( file( "settings.dat" ) ) ) )
		{
			Assert.Equal( 7, r.ReadInt32() );
			Assert.Equal( "en", r.ReadString() );
			return r.ReadBoolean();
		}
	}

	[Fact]
	public void J07BackOnTheMenuAsksToQuitNoStaysYesSavesAndQuits()
	{
		CPlay.toMenu();
		string question = text( "exit_question" );
		Engine.pressKey( KeyCode.Escape );
		CPlay.frames( 5 );
		Assert.True( CPlay.isDrawn( question ) );
		Engine.pressKey( KeyCode.Escape );
		CPlay.frames( 5 );
		Assert.False( CPlay.isDrawn( question ) );
		Assert.True( menuShown() && !Engine.isQuitRequested );

		Engine.pressKey( KeyCode.Escape );
		CPlay.frames( 5 );
		// Index 1 is the no button, so the menu stays and no quit is requested.
		answer( 1 );
		Assert.False( CPlay.isDrawn( question ) );
		Assert.True( menuShown() && !Engine.isQuitRequested );

		Engine.pressKey( KeyCode.Escape );
		CPlay.frames( 5 );
		// There is no store.dat before yes, so the files found after it were written by the quit.
		Assert.False( File.Exists( file( "store.dat" ) ) );
		answer( 0 );
		Assert.True( Engine.isQuitRequested );
		Assert.True( File.Exists( file( "store.dat" ) ) && File.Exists( file( "settings.dat" ) ) );
	}

	[Fact]
	public void J50SavesAreWrittenStoreEncryptedAndReadBackOnTheNextStart()
	{
		CPlay.toMenu();
		toggleSound();
		store().spectacles = 42;
		store().setCurLevel( 3 );
		CPlay.restart();

		// store.dat: the signature in clear, then RC6 with the device id and the config's key
		byte[] data = File.ReadAllBytes( file( "store.dat" ) );
		// The first four bytes hold the signature in clear; from byte 4 on the data is encrypted,
		// so the int there is not 7.
		Assert.Equal( -10000007, BitConverter.ToInt32( data, 0 ) );
		Assert.NotEqual( 7, BitConverter.ToInt32( data, 4 ) );
		CUserConfig config = (CUserConfig)Config.getUserConfig();
		byte[] id = Encoding.ASCII.GetBytes( SystemInfo.deviceUniqueIdentifier ), ck = Encoding.ASCII.GetBytes( config.storeCryptKey );
		byte[] key = new byte[ 16 ], iv = new byte[ 16 ];
		// The first 8 key bytes are the device id read from its end, and the config key fills from
		// its own end where the id is shorter. For an id of "abc", key[0..2] are 'c', 'b', 'a' and
		// key[3] is ck[ck.Length - 4]. The last 8 bytes are the config key's first 8.
		for ( int i = 0; i < 8; ++i )
		{
			key[ i ] = id.Length > i ? id[ id.Length - i - 1 ] : ck[ ck.Length - i - 1 ];
			key[ i + 8 ] = ck[ i ];
		}
		// The IV is the first 16 ASCII bytes of the config's IV string.
		Array.Copy( Encoding.ASCII.GetBytes( config.storeCryptIV ), iv, 16 );
		// A writable buffer lets decrypt work in place from byte 4. The position is set back to 4
		// before reading, so reading starts at the first decrypted int.
		MemoryStream mem = new MemoryStream( data, 0, data.Length, true, true );
		mem.Position = 4;
		Crypt.decrypt( mem, E_CRYPT.RC6, key, iv );
		BinaryReader r = new BinaryReader( mem );
		mem.Position = 4;
		Assert.Equal( 7, r.ReadInt32() );
		// Offset 8 + 40 * 25 = 1008. The three ints there must be 3, 3 and 42 after level 3 and 42
		// specs were set.
		mem.Position = 8 + 40 * 25;
		Assert.Equal( new[] { 3, 3, 42 }, new[] { r.ReadInt32(), r.ReadInt32(), r.ReadInt32() } );

		using ( BinaryReader s = new BinaryReader( File.OpenRead( file( "statistics.dat" ) ) ) )
			Assert.Equal( 4, s.ReadInt32() );
		Assert.False( File.Exists( file( "achivs.dat" ) ) );
		Assert.False( soundSaved() );

		// the next start reads them: the menu at once (a level was reached), the specs, the sound off
		Assert.True( CPlay.until( menuShown ) );
		Assert.Equal( 42, store().spectacles );
		Assert.Equal( 3, store().getMaxLevel() );
		Assert.False( Fwk.getSndMgr().isEnabled() || Fwk.getMusMgr().isEnabled() );
		toggleSound();
		Assert.True( CPlay.isDrawn( text( "sound" ) + ": " + text( "on" ) ) );
	}
}
