/*
 * Runs the game under config_debug.dat, which starts in an OnGUI level select and draws the
 * developer tools as "GUI:"-prefixed textures: the console, test plugins that wait for a dialog
 * answer, the level editor and the bot. console opens the console when it is hidden, drops what
 * the logger already held, types a line, presses Run and returns the records of that command only.
 * answer waits for a dialog's title and presses one of its buttons. level walks from Episode to
 * Level into the editor. CObject's list can still hold an earlier run's objects, so the local
 * level() takes the last CLevelScene in it. J53 and J54 write files into resources/levels and the
 * working folder and delete them in finally blocks.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The debug configuration (config_debug.dat: debug on, DEBUG plugins, the editor) as a developer drives it.
public class DebugConfigTests
{
	static void boot()
	{
		// Under this configuration a ready start is the level select, seen through its "Episode 1"
		// button.
		CPlay.start( "config_debug.dat" );
		Assert.True( CPlay.until( () => CPlay.isDrawn( "GUI:Episode 1" ) ) );
	}

	// opens the console if it is hidden, types the line and presses "Run"; gives back what was logged meanwhile
	static List<CRecord> console( string line )
	{
		// The back-quote key toggles the console, so it is pressed only while the console is
		// hidden; the tests press it again to close it.
		if ( !Fwk.getConsole().isShowed() )
		{
			Engine.pressKey( KeyCode.BackQuote );
			CPlay.frames( 1 );
		}
		// This robLog result is dropped; only the records returned by the second call are kept.
		Fwk.getLogger().robLog();
		Engine.typeText( line );
		CPlay.frames( 1 );
		// Two frames after Run let the command execute and log.
		Engine.pressGui( "Run" );
		CPlay.frames( 2 );
		return new List<CRecord>( Fwk.getLogger().robLog() );
	}

	static bool has( List<CRecord> log, string str ){ return log.Exists( r => r.str == str ); }

	// answers the OnGUI dialog showing that title with the button labelled so
	static void answer( string title, string button )
	{
		// The title is the assert message, so a dialog that never comes fails with its own title.
		Assert.True( CPlay.until( () => CPlay.isDrawn( "GUI:" + title ) ), title );
		Engine.pressGui( button );
		CPlay.frames( 5 );
	}

	[Fact]
	public void J51ConsoleOpensOnlyInDebugAndRunsTheCommandsOfTheCode()
	{
		// Under the default configuration, back-quote leaves the console closed.
		CPlay.start();
		CPlay.frames( 5 );
		Engine.pressKey( KeyCode.BackQuote );
		CPlay.frames( 2 );
		Assert.False( Fwk.getConsole().isShowed() );

		boot();
		Assert.False( CPlay.isDrawn( "GUI:Run" ) );
		List<CRecord> help = console( "help" );
		Assert.True( Fwk.getConsole().isShowed() && CPlay.isDrawn( "GUI:Run" ) );
		foreach ( string line in new[] { "unlock - unlock all items", "levels - print all levels stats", "clean - remove all saves", "meshes - info about meshes", "materials - info about materials" } )
			Assert.True( has( help, line ), line );
		// While the console is open, a press at the screen centre does not reach touch input.
		Engine.setPointer( 480, 320, true );
		CPlay.frames( 1 );
		Assert.False( Fwk.getTouch().isDown() );
		Engine.setPointer( 480, 320, false );

		CStore store = CPlay.game().getStore();
		Assert.True( has( console( "SPECS 50" ), "CGame: current specs is 50" ) );
		Assert.Equal( 50, store.spectacles );
		Assert.True( has( console( "levels" ), "CGame: level 40" ) );
		Assert.True( has( console( "allstars" ), "CGame: all stars on all levels" ) );
		Assert.True( !store.getLevelData( 39 ).locked && store.getLevelData( 39 ).stars == 3 );
		Assert.True( has( console( "full" ), "CGame: full version unlocked" ) );
		Assert.True( store.unlockFullVersion );
		Assert.True( has( console( "levelmode" ), "CGame: test level mode: " + store.getTestMode() ) );
		Assert.True( has( console( "meshes" ), "CMeshesMgr: Meshes:" ) );
		Assert.True( has( console( "materials" ), "CMaterialsMgr: Materials:" ) );
		// configtest only restarts the banner with a new http request; the log line names its url.
		Assert.True( has( console( "configtest" ), "CBanner: restart banner with request: http://banners.example/ts/configtest.txt" ) );
		// An unknown command logs an ERROR record and is echoed in the console as "> stabil".
		Assert.Contains( console( "stabil" ), r => r.type == E_RECORD.ERROR && r.str == "unknown command: stabil" );
		Assert.True( CPlay.isDrawn( "GUI:> stabil" ) );

		Assert.True( has( console( "unlock" ), "CGame: All items unlocked" ) );
		// unlock opens every tower that DB makes available.
		Assert.Equal( DB.makeAvailableTowers().Length, store.getUnlockedTowers().Count );
		Assert.True( CPlay.until( () => CPlay.find<CLevelScene>() != null ) );
		// clean takes effect on the next start: after the restart the specs are 0 and the full
		// version is locked again.
		Assert.True( has( console( "clean" ), "CGame: all saves will deleted after restart" ) );
		CPlay.restart( "config_debug.dat" );
		Assert.True( CPlay.until( () => CPlay.game() != null && CPlay.game().getStore() != null ) );
		Assert.Equal( 0, CPlay.game().getStore().spectacles );
		Assert.False( CPlay.game().getStore().unlockFullVersion );
	}

	[Fact]
	public void J55TestPluginsAskThroughDialogsAndTakeTheAnswer()
	{
		boot();
		// The test plugins hold each request until its dialog is answered. SUCCESS authenticates;
		// Fail on the connection check leaves the sender done with a connection error.
		answer( "Social authenticate", "SUCCESS" );
		Assert.True( Plugins.getSocial().isAuthenticated() );
		answer( "Check connection", "Fail" );
		CSocialSender sender = CPlay.game().getAchiver().getSender();
		Assert.True( CPlay.until( sender.isDone ) && sender.isHaveConnectionError() );
		Assert.False( CPlay.isDrawn( "GUI:Check connection" ) );

		// tell a friend: the e-mail is "sent" by the answer of the CTestEMail dialog
		toMainMenu();
		// Fixed screen points: first the tell-a-friend button of the main menu, then a button of
		// the e-mail question.
		CPlay.tap( 909, 503 );
		Assert.True( CPlay.until( () => CPlay.isDrawn( "Tell your friends about Goal Defense by e-mail?" ) ) );
		CPlay.tap( 400, 264 );
		// The CTestEMail dialog's title starts with "Title: ", and answering Success must add 10
		// specs.
		Assert.True( CPlay.until( () => Engine.getDrawn().Exists( d => d.texture.StartsWith( "GUI:Title: " ) ) ) );
		int specs = CPlay.game().getStore().spectacles;
		Engine.pressGui( "Success" );
		Assert.True( CPlay.until( () => CPlay.game().getStore().spectacles == specs + 10 ) );
	}

	[Fact]
	public void J10AchievementsGoToGameCenterAndStayReported()
	{
		boot();
		Assert.True( CPlay.game().isAchivesSupport() );
		// Both achievements are queued from the console; the reports are sent only after the
		// authentication and the connection check are answered.
		console( "achiv 3 50" );
		console( "achiv 5 100" );
		Engine.pressKey( KeyCode.BackQuote );
		answer( "Social authenticate", "SUCCESS" );
		answer( "Check connection", "Success" );
		// Each report dialog names its id and value: 100 from "achiv 5 100" comes before 50 from
		// "achiv 3 50".
		answer( "Social report achiv\nid=Goal_Defense_Achieve_HardFist\nvalue=100", "SUCCESS" );
		answer( "Social report achiv\nid=Goal_Defense_Achieve_DoubleMoney\nvalue=50", "SUCCESS" );
		CSocialSender sender = CPlay.game().getAchiver().getSender();
		Assert.True( CPlay.until( sender.isDone ) && !sender.isHaveError() );
		CPlay.restart( "config_debug.dat" );
		// After a restart the sender still knows the reported value. No report dialog appears
		// within 30 frames, so nothing is sent twice.
		Assert.Equal( 50, CPlay.game().getAchiver().getSender().getAchiv( "Goal_Defense_Achieve_DoubleMoney" ) );
		answer( "Social authenticate", "SUCCESS" );
		answer( "Check connection", "Success" );
		Assert.False( CPlay.until( () => Engine.getDrawn().Exists( d => d.texture.StartsWith( "GUI:Social report" ) ), 30 ) );
	}

	static void gui( string label )
	{
		// Checks that the label is drawn before pressing, so a missing button fails with its
		// label.
		Assert.True( CPlay.isDrawn( "GUI:" + label ), label );
		Engine.pressGui( label );
		CPlay.frames( 2 );
	}

	// from the level select to the level's editor
	static void level( int episode, int level )
	{
		gui( "Episode " + episode );
		gui( "Level " + level );
		// The "Edit On" button marks the level loaded with the editor shown.
		Assert.True( CPlay.until( () => CPlay.isDrawn( "GUI:Edit On" ) ) );
	}

	// the newest level scene (one left switching by an earlier test may still be listed)
	static CLevel level()
	{
		// Walks the whole list and keeps the last level scene. Unlike CPlay.find, it does not skip
		// released objects, and it throws when no scene is listed.
		CLevelScene scene = null;
		foreach ( CObject obj in CObject.getObjects() )
			if ( obj is CLevelScene )
				scene = (CLevelScene)obj;
		return scene.getLevel();
	}

	// the editor configuration starts in the level select: level 1, hide the editor, pause, "menu"
	static void toMainMenu()
	{
		level( 1, 1 );
		// "Edit On" hides the editor. Escape then opens the pause panel, and the point tapped
		// there leads to the main menu.
		gui( "Edit On" );
		CPlay.frames( 60 );
		Engine.pressKey( KeyCode.Escape );
		Assert.True( CPlay.until( () => CPlay.find<CPausePanel>() != null ) );
		CPlay.frames( 30 );
		CPlay.tap( 433, 150 );
		Assert.True( CPlay.until( () => CPlay.find<CMainMenu>() != null && CPlay.isDrawn( "Play" ) ) );
	}

	[Fact]
	public void J08J09MainMenuPresentsAchievementsAndScoresOfGameCenter()
	{
		boot();
		answer( "Social authenticate", "SUCCESS" );
		answer( "Check connection", "Success" );
		toMainMenu();
		// The achievements button shows "Connecting..." while the plugin's dialog waits, and it is
		// gone once the dialog is answered.
		CPlay.tap( 50, 589 );
		Assert.True( CPlay.isDrawn( "Connecting..." ) );
		answer( "Social show achives", "OK" );
		CPlay.frames( 10 );
		Assert.False( CPlay.isDrawn( "GUI:Social show achives" ) );
		CPlay.tap( 909, 589 );
		answer( "Social show scores", "OK" );
		Assert.True( CPlay.until( () => !CPlay.isDrawn( "Connecting..." ) ) );
	}

	[Fact]
	public void J43AchievementCompletedInALevelShowsItsPopup()
	{
		boot();
		level( 1, 1 );
		gui( "Edit On" );
		CPlay.frames( 60 );
		console( "achiv 5 100" );
		Engine.pressKey( KeyCode.BackQuote );
		CPlay.frames( 2 );
		// Completing an achievement during play opens its popup with the gc sprite and its text;
		// the popup closes by itself within 150 frames.
		Assert.NotNull( CPlay.find<CAchivPanel>() );
		Assert.True( CPlay.isDrawn( "gc" ) && CPlay.isDrawn( "Power Play: use Power Shot 50 times" ) );
		Assert.True( CPlay.until( () => CPlay.find<CAchivPanel>() == null, 150 ) );
	}

	[Fact]
	public void J52LevelSelectGoesThroughEpisodesToALevelAndBack()
	{
		boot();
		gui( "Episode 3" );
		// Episode 3 replaces the episode list with its levels, and Back returns to it.
		Assert.True( CPlay.isDrawn( "GUI:Level 10" ) && !CPlay.isDrawn( "GUI:Episode 1" ) );
		gui( "Back" );
		level( 2, 4 );
		// The store's current level is zero-based: Episode 2, Level 4 gives 13 and opens
		// level14.lvl.
		Assert.Equal( 13, CPlay.game().getStore().getCurLevel() );
		Assert.Equal( "level14.lvl", level().getName() );
	}

	static void rightClick( Vector2 p )
	{
		// The pointer moves up to the point, and one frame registers it before Mouse1 opens the
		// editor's context menu there.
		Engine.setPointer( p.x, p.y, false );
		CPlay.frames( 1 );
		Engine.pressKey( KeyCode.Mouse1 );
		CPlay.frames( 2 );
	}

	/// <summary>
	/// Converts the object's level position to screen coordinates through its graphics, so clicks
	/// land on the object.
	/// </summary>
	static Vector2 screen( IParty p ){ return MainCamera.toScreenCoords( p.getGraphics(), p.getPosite() ); }

	[Fact]
	public void J53EditorBuildsALevelSavesOpensAndPlaysIt()
	{
		// the level's file and its data, as a designer has them before saving over them
		string dir = Application.dataPath + "/../../resources/levels/";
		File.Copy( dir + "level1.lvl", dir + "j53test.lvl", true );
		File.Copy( dir + "level1.txt", dir + "j53test.txt", true );
		try
		{
			boot();
			level( 1, 1 );
			// "New level" followed by OK gives an empty level named "unknown".
			gui( "New level" );
			gui( "OK" );
			Assert.Equal( "unknown", level().getName() );
			Assert.Equal( 0, level().getPartys( E_PARTY.TOWER ).Count );

			rightClick( new Vector2( 300, 300 ) );
			gui( "Active" );
			IParty tower = level().getPartys( E_PARTY.TOWER ).First.Value;
			Vector2 p = screen( tower );
			// Drags the tower 80 pixels right in three frames: press, move, release. The check
			// only needs it to have moved more than 40.
			Engine.setPointer( p.x, p.y, true );
			CPlay.frames( 1 );
			Engine.setPointer( p.x + 80, p.y, true );
			CPlay.frames( 1 );
			Engine.setPointer( p.x + 80, p.y, false );
			CPlay.frames( 1 );
			Assert.True( screen( tower ).x > p.x + 40 );
			rightClick( screen( tower ) );
			gui( "Clone" );
			Assert.Equal( 2, level().getPartys( E_PARTY.TOWER ).Count );
			// Clone makes a second tower, and the Delete key removes one of them again.
			Engine.pressKey( KeyCode.Delete );
			CPlay.frames( 3 );
			Assert.Equal( 1, level().getPartys( E_PARTY.TOWER ).Count );
			// The Alpha2 key picks a tower type, and a click at an empty point places a
			// CSimpleExTower.
			Engine.pressKey( KeyCode.Alpha2 );
			Engine.setPointer( 600, 200, true );
			CPlay.frames( 1 );
			Engine.setPointer( 600, 200, false );
			CPlay.frames( 1 );
			Assert.Contains( level().getPartys( E_PARTY.TOWER ), t => t is CSimpleExTower );
			CPlay.tap( screen( tower ) );
			rightClick( screen( tower ) );
			gui( "Flip" );
			Assert.True( ( (IGridParty)tower ).isFlipped() );

			// The context menu at an empty top-right point offers Save. The file name is picked
			// from the list, and the level reloads its data under the new name.
			rightClick( new Vector2( 900, 20 ) );
			gui( "Save" );
			gui( "j53test.lvl" );
			gui( "OK" );
			Assert.True( CPlay.until( () => level().getData() != null ) );
			Assert.Equal( "j53test.lvl", level().getName() );
			// Reset and "New level" clear the scene. Opening the saved file brings back both
			// towers and its data.
			gui( "Reset" );
			gui( "New level" );
			gui( "OK" );
			gui( "Open" );
			gui( "j53test.lvl" );
			gui( "OK" );
			Assert.True( CPlay.until( () => level().getName() == "j53test.lvl" ) );
			Assert.Equal( 2, level().getPartys( E_PARTY.TOWER ).Count );
			Assert.NotNull( level().getData() );
			// Hiding the editor starts play: the level is not paused and its time runs.
			gui( "Edit On" );
			CPlay.frames( 30 );
			Assert.False( level().isPaused() );
			Assert.True( level().getTime() > 0 );
		}
		finally
		{
			File.Delete( dir + "j53test.lvl" );
			File.Delete( dir + "j53test.txt" );
		}
	}

	[Fact]
	public void J54BotBuildsReplaysTheLogCalculatesAWaveAndReturns()
	{
		boot();
		level( 1, 1 );
		gui( "Edit On" );
		CPlay.frames( 10 );
		// Pressing the button labelled "AI Off" lets the bot build, here at least two towers
		// within 300 frames; pressing "AI On" stops it.
		gui( "AI Off" );
		Assert.True( CPlay.until( () => level().getPartys( E_PARTY.TOWER ).Count >= 2, 300 ) );
		gui( "AI On" );
		// the AI's probe towers, one a cell each step, are all released
		Assert.DoesNotContain( CObject.getObjects(), o => o is CTower && ( (CTower)o ).getLevel() == level() && !( (CTower)o ).isActivated() );

		// the moves CRecorder wrote for this level (log.txt in the working folder), the first one as a three-field line:
		// the wave shifted once at second 0 (no creep comes at once), the tower built at 1 and upgraded at 2
		File.WriteAllText( "log.txt", "level1.lvl; 0; beginwave\nlevel1.lvl; 1; build; active_tower; 5,3\nlevel1.lvl; 2; upgrade; 5,3\n" );
		// Console output is captured for the replay's and the wave calculation's prints, and
		// restored in finally even when an assert fails.
		var output = new StringWriter();
		TextWriter stdout = System.Console.Out;
		System.Console.SetOut( output );
		try
		{
			// Refresh reloads the level, and the editor comes back with it.
			gui( "Refresh" );
			Assert.True( CPlay.until( () => CPlay.isDrawn( "GUI:Edit On" ) ) );
			gui( "Edit On" );
			level().changeGold( 40 );// earned by then, for the upgrade
			// "Log load" reads log.txt, and the AI button replays it: one tower appears at hex
			// 5,3, with wave 0 and no creep yet.
			gui( "Log load" );
			gui( "AI Off" );
			Assert.True( CPlay.until( () => level().getPartys( E_PARTY.TOWER ).Count == 1, 90 ) );
			Assert.Equal( new SHex( 5, 3 ), ( (CTower)level().getPartys( E_PARTY.TOWER ).First.Value ).getHex() );
			Assert.True( level().getWavesMgr().getCurWave() == 0 && level().getPartys( E_PARTY.CREEP ).Count == 0 );
			// The logged upgrade turns the last tower into active_tower2 within 60 frames.
			Assert.True( CPlay.until( () => ( (CTower)level().getPartys( E_PARTY.TOWER ).Last.Value ).getDataName() == "active_tower2", 60 ) );
			// "Calc Wave" prints lines holding "hp=" followed by a number.
			gui( "Calc Wave" );
		}
		finally
		{
			System.Console.SetOut( stdout );
			File.Delete( "log.txt" );
		}
		Assert.Contains( "Read begin", output.ToString() );
		Assert.DoesNotContain( "Exception", output.ToString() );
		Assert.Matches( "hp=[0-9]+", output.ToString() );
		gui( "Return" );
		Assert.True( CPlay.until( () => CPlay.isDrawn( "GUI:Episode 1" ) ) );
	}

	[Fact]
	public void J54BotRefreshAfterAWinOpensTheLevelTheStoreMovedTo()
	{
		boot();
		level( 1, 1 );
		gui( "Edit On" );
		// won by play: the bot's AI, on for a whole level, leaves objects behind that upset the next tests' wins
		LevelItemsTests.winPlaying();
		// Drops the records logged during the win, so only errors from Refresh are checked.
		Fwk.getLogger().robLog();
		gui( "Refresh" );
		// After a win, Refresh opens the level the store moved to, level2.lvl.
		Assert.Equal( "level2.lvl", level().getName() );
		Assert.NotNull( level().getData() );
		Assert.DoesNotContain( Fwk.getLogger().robLog(), r => r.type == E_RECORD.ERROR );
	}

	[Fact]
	public void J52ALevelOpenedInTheEditorPausesResumesAndQuitsWithItsSave()
	{
		// the level opened with the editor shown has begun for the collectors: the app's pause, resume and quit run through
		boot();
		level( 1, 1 );
		var output = new StringWriter();
		TextWriter stdout = System.Console.Out;
		System.Console.SetOut( output );
		try
		{
			// The app's pause, resume and quit run while the editor's level is open. Nothing
			// printed may contain "Exception", and the quit writes settings.dat.
			Engine.pause( true );
			Engine.pause( false );
			Engine.quit();
		}
		finally
		{
			System.Console.SetOut( stdout );
		}
		Assert.DoesNotContain( "Exception", output.ToString() );
		Assert.True( File.Exists( Path.Combine( CPlay.save, "settings.dat" ) ) );
	}

	[Fact]
	public void J51StabilGivesTheCreepsOfAReplayedLevelTheirFullHpAndEvenHits()
	{
		// level 1 replayed three times: its creeps come weaker; after "stabil" a new one has its full hp and the bot's
		// towers (all alike) take the same from it at each hit
		boot();
		// Level 1 is index 0; three replays make its creeps come with less than their data's hp.
		CPlay.game().getStore().getLevelData( 0 ).replays = 3;
		level( 1, 1 );
		gui( "Edit On" );
		gui( "AI Off" );
		Assert.True( CPlay.until( () => level().getPartys( E_PARTY.TOWER ).Count >= 2, 300 ) );
		gui( "AI On" );
		LinkedList<IParty> creeps = level().getPartys( E_PARTY.CREEP );
		Assert.True( CPlay.until( () => creeps.Count > 0, 900 ) );
		CCreep c = (CCreep)creeps.First.Value;
		Assert.True( c.getHp() < c.getData<CCreepData>().hp );
		// Snapshot of the creeps present before stabil, so the wait below finds a creep made after
		// it.
		List<IParty> before = new List<IParty>( creeps );
		Assert.True( has( console( "stabil" ), "CLevel: random damage and low max hp for replays disabled" ) );
		Engine.pressKey( KeyCode.BackQuote );
		// Closes the console, then waits for the first creep that is not in the snapshot.
		Assert.True( CPlay.until( () => ( c = (CCreep)System.Linq.Enumerable.FirstOrDefault( creeps, p => !before.Contains( p ) ) ) != null, 900 ) );
		Assert.Equal( c.getData<CCreepData>().hp, c.getHp() );
		List<float> hits = new List<float>();
		float hp = c.getHp();
		// Each change of hp is recorded as a hit. The assignment inside updates hp for the next
		// frame, and the loop ends when the creep dies or is released.
		Assert.True( CPlay.until( () =>
		{
			if ( c.getHp() != hp )
				hits.Add( hp - ( hp = c.getHp() ) );
			return c.isDied() || c.isReleased();
		}, 900 ) );
		// two towers' hits in one frame are one change of hp: each change is a whole number of equal hits
		float one = System.Linq.Enumerable.Min( hits );
		// Every change must be a whole multiple of the smallest one. Hits 6, 12, 6 give ratios 1,
		// 2, 1 and pass; 6 and 9 give 1.5 and fail. At least two changes are needed.
		Assert.True( hits.Count >= 2 && hits.TrueForAll( h => Mathf.Abs( h / one - (float)System.Math.Round( h / one ) ) < 0.001f ), string.Join( " ", hits ) );
	}
}
