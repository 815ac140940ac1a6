using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The gameplay rules: hex geometry, paths, and levels played from the test data.
public class GameplayTests
{
	[Fact]
	public void HexGeometryRoundTripsAlsoLeftOfTheGridAndNeighboursGoRound()
	{
		var grid = new CGrid( DB.getHexLength(), new SHex( 14, 7 ), new Vector2( 28.5f, 80 ), true );
		for ( int x = -3; x < 14; ++x )
			for ( int y = 0; y < 6; ++y )
				Assert.Equal( new SHex( x, y ), grid.toHex( grid.fromHex( x, y ) + new Vector2( 3, -2 ) ) );
		var hex = new SHex( 4, 3 );
		for ( int dir = 0; dir < 6; ++dir )
		{
			SHex n = hex.getNeight( dir );
			Assert.Equal( 1f, hex.getDistance( n ), 3 );
			Assert.Equal( DB.getHexLength() * Mathf.Sqrt( 3 ) / 2, ( grid.fromHex( n ) - grid.fromHex( hex ) ).magnitude, 1 );
			Assert.Equal( 1f, n.getDistance( hex.getNeight( ( dir + 1 ) % 6 ) ), 3 );
		}
		Assert.False( grid.isHexExists( 13, 6 ) );
		Assert.True( grid.isHexExists( 12, 6 ) );
	}

	[Fact]
	public void GraphFindsThePathAroundBlocksAndNoneWhenClosed()
	{
		var graph = new CGraph( DB.getHexLength(), new SHex( 5, 3 ), Vector2.zero, false );
		var path = new LinkedList<SHex>();
		Assert.True( graph.calcPath( new SHex( 0, 1 ), new SHex( 4, 1 ), path, E_SEARCH.DEFAULT ) );
		Assert.Equal( new SHex( 0, 1 ), path.First.Value );
		Assert.Equal( new SHex( 4, 1 ), path.Last.Value );
		for ( int y = 0; y < 3; ++y )
			graph.block( new SHex( 2, y ) );
		Assert.False( graph.calcPath( new SHex( 0, 1 ), new SHex( 4, 1 ), path, E_SEARCH.DEFAULT ) );
		graph.unblock( new SHex( 2, 0 ), false );
		Assert.True( graph.calcPath( new SHex( 0, 1 ), new SHex( 4, 1 ), path, E_SEARCH.DEFAULT ) );
		Assert.Contains( new SHex( 2, 0 ), path );
	}

	// levels played from the test data: tests/data/gap.lvl (a 14x7 field, a wall of snags across column 6 with its only gap
	// at (6,3), the cup at (13,3)), guarded.lvl (the same with two active towers by the gap), level.txt (two fast creeps, 2 lifes);
	// the values come from the shipped params.txt

	static CLevel level()
	{
		CLevelScene scene = CPlay.find<CLevelScene>();
		return scene == null ? null : scene.getLevel();
	}

	// a new game whose level 1 is the test level, opened and its intro skipped with a tap
	static CLevel open( string lvl )
	{
		CPlay.start();
		Assert.True( CPlay.until( () => CPlay.isDrawn( "comics1" ) ) );
		CStore store = CPlay.game().getStore();
		store.getLevelData( 0 ).name = "../tests/data/" + lvl;
		store.getLevelData( 0 ).data = "../tests/data/level.txt";
		CPlay.game().getTutors().build = true;
		CPlay.find<CComicsScene>().getMgr().switchScene( typeof( CLevelScene ) );
		Assert.True( CPlay.until( () => level() != null ) );
		CPlay.tap( 480, 100 );
		Assert.True( CPlay.until( () => CPlay.find<CGuiGirl>() == null ) );
		Assert.Equal( lvl, level().getName() );
		return level();
	}

	[Fact]
	public void ATestLevelRunsItsWavesCreepsAtTheCupTakeLivesTillItIsLostAndKilledCreepsWinIt()
	{
		CLevel lost = open( "gap.lvl" );
		Assert.Equal( 2, lost.getMaxLifes() );
		lost.setScale( 4 );
		Assert.True( CPlay.until( () => lost.getWavesMgr().getCurWave() == 0 && lost.getPartys( E_PARTY.CREEP ).Count == 2 ) );
		Assert.True( CPlay.until( () => lost.getLifes() == 1 ) );
		Assert.True( lost.isPlaying() );
		Assert.True( CPlay.until( () => lost.getLifes() == 0 ) );
		Assert.False( lost.isPlaying() );
		Assert.True( CPlay.until( () => CPlay.find<CLosePanel>() != null ) );
		Assert.Equal( 0, CPlay.game().getStore().getCurLevel() );

		CLevel won = open( "guarded.lvl" );
		won.setScale( 4 );
		Assert.True( CPlay.until( () => CPlay.find<CWinPanel>() != null ) );
		Assert.Equal( 2, won.getLifes() );
		Assert.Equal( 2 * DB.getData<CCreepData>( "fast_creep" ).gold, won.getGold() - won.getData().startGold );
		CStore store = CPlay.game().getStore();
		Assert.Equal( 1, store.getCurLevel() );
		Assert.Equal( 3, store.getLevelData( 0 ).stars );
		Assert.False( store.getLevelData( 1 ).locked );
	}

	[Fact]
	public void BuildingUpgradingAndSellingATowerChangeGoldAsTheDataSays()
	{
		CLevel lvl = open( "gap.lvl" );
		int gold = lvl.getGold();
		CTowerData data = DB.getData<CTowerData>( "active_tower" ), data2 = DB.getData<CTowerData>( data.upgradeData );
		// the drop of a tower dragged from the panel (CGuiTowers' action), half a finger under the hex
		Vector2 at = MainCamera.toScreenCoords( lvl.getFrontGraphics(), lvl.getGrid().fromHex( 10, 0 ) ) - new Vector2( 0, Platform.getFingerSize() / 2 );
		Engine.setPointer( at.x, at.y, true );
		lvl.getGui().getTowers().onAction( 0 );
		CPlay.frames( 15 );
		Engine.setPointer( at.x, at.y, false );
		CPlay.frames( 2 );
		Assert.Equal( gold - data.gold, lvl.getGold() );
		CTower tower = (CTower)lvl.getPartys( E_PARTY.TOWER ).First.Value;
		Assert.Equal( new SHex( 10, 0 ), lvl.getGrid().toHex( tower.getPosite2() ) );
		// the upgrade and sell buttons of the selected tower
		CGuiUpgrader upgrader = lvl.getGui().getTowers().getUpgrader();
		upgrader.regTarget( tower );
		upgrader.onAction( 2 );
		Assert.Equal( gold - data.gold - data2.gold, lvl.getGold() );
		CPlay.frames( 1 );
		tower = (CTower)lvl.getPartys( E_PARTY.TOWER ).First.Value;
		Assert.Equal( data.upgradeData, tower.getDataName() );
		Assert.Equal( data.gold + data2.gold, tower.getGold() );
		CPlay.game().getTutors().sell = true;
		upgrader.regTarget( tower );
		upgrader.onAction( 1 );
		Assert.Equal( gold - ( data.gold + data2.gold ) / 2, lvl.getGold() );
		CPlay.frames( 1 );
		Assert.Empty( lvl.getPartys( E_PARTY.TOWER ) );
	}

	[Fact]
	public void IsCanBuildRefusesTheHexThatWouldCloseTheLastPath()
	{
		CLevel lvl = open( "gap.lvl" );
		lvl.pauseOn();
		Assert.False( lvl.isCanBuild( new SHex( 6, 3 ), E_LOCATE.AS_TOWER ) );
		Assert.False( lvl.isCanBuild( new SHex( 0, 3 ), E_LOCATE.AS_TOWER ) );
		Assert.False( lvl.isCanBuild( new SHex( 6, 2 ), E_LOCATE.AS_TOWER ) );
		Assert.True( lvl.isCanBuild( new SHex( 5, 3 ), E_LOCATE.AS_TOWER ) );
		Assert.True( lvl.isCanBuild( new SHex( 5, 2 ), E_LOCATE.AS_TOWER ) );
		// with a tower on (5,3) the gap is reached only through (5,2)
		CTower tower = new CQueueActiveTower( lvl, "active_tower" );
		tower.setPosite2( lvl.getGrid().fromHex( 5, 3 ) );
		tower.activate();
		Assert.False( lvl.isCanBuild( new SHex( 5, 2 ), E_LOCATE.AS_TOWER ) );
		Assert.True( lvl.isCanBuild( new SHex( 4, 2 ), E_LOCATE.AS_TOWER ) );
		tower.release();
		Assert.True( lvl.isCanBuild( new SHex( 5, 2 ), E_LOCATE.AS_TOWER ) );
	}

	[Fact]
	public void ALevelWrittenBySaveToStreamReadsBackToTheSameParties()
	{
		CLevel lvl = open( "guarded.lvl" );
		lvl.pauseOn();
		byte[] file = File.ReadAllBytes( Path.Combine( Application.streamingAssetsPath, "../tests/data/guarded.lvl" ) );
		CLevel read = new CLevel( lvl.getScene(), "guarded.lvl", file );
		MemoryStream saved = new MemoryStream();
		read.saveToStream( saved, true );
		Assert.Equal( file, saved.ToArray() );
		saved.Position = 0;
		CLevel again = new CLevel( lvl.getScene(), "guarded.lvl", saved );
		int count = 0;
		for ( int t = 0; t < (int)E_PARTY.COUNT; ++t )
		{
			var a = new List<IParty>( read.getPartys( (E_PARTY)t ) );
			var b = new List<IParty>( again.getPartys( (E_PARTY)t ) );
			Assert.Equal( a.Count, b.Count );
			for ( int i = 0; i < a.Count; ++i, ++count )
			{
				Assert.Equal( a[ i ].GetType(), b[ i ].GetType() );
				Assert.Equal( a[ i ].getDataName(), b[ i ].getDataName() );
				Assert.Equal( a[ i ].getId(), b[ i ].getId() );
				Assert.True( ( a[ i ].getPosite() - b[ i ].getPosite() ).magnitude < 0.01f );
			}
		}
		// the ground, six snags, the cup, two towers
		Assert.Equal( 10, count );
		Assert.Equal( new SHex( 13, 3 ), again.getCupHex() );
		Assert.Equal( 2, again.getPartys( E_PARTY.TOWER ).Count );
		read.release();
		again.release();
	}
}
