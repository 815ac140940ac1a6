using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The gameplay rules: hex geometry, paths, and where a tower may stand in a level of the test data.
public class GameplayTests
{
	[Fact]
	public void HexGeometryRoundTripsAlsoLeftOfTheGridAndNeighboursGoRound()
	{
		// A point 3 px right of and 2 px off a hex centre still maps back to that hex, also in
		// columns -3..-1 left of the grid.
		var grid = new CGrid( DB.getHexLength(), new SHex( 14, 7 ), new Vector2( 28.5f, 80 ), true );
		for ( int x = -3; x < 14; ++x )
			for ( int y = 0; y < 6; ++y )
				Assert.Equal( new SHex( x, y ), grid.toHex( grid.fromHex( x, y ) + new Vector2( 3, -2 ) ) );
		var hex = new SHex( 4, 3 );
		for ( int dir = 0; dir < 6; ++dir )
		{
			SHex n = hex.getNeight( dir );
			Assert.Equal( 1f, hex.getDistance( n ), 3 );
			// Adjacent centres lie hexLength·√3/2 apart, checked to one decimal.
			Assert.Equal( DB.getHexLength() * Mathf.Sqrt( 3 ) / 2, ( grid.fromHex( n ) - grid.fromHex( hex ) ).magnitude, 1 );
			// Neighbours of consecutive directions touch each other, so directions 0..5 go round
			// the hex in order.
			Assert.Equal( 1f, n.getDistance( hex.getNeight( ( dir + 1 ) % 6 ) ), 3 );
		}
		// Though the grid is 14 columns wide, row 6 ends at column 12.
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
		// With only (2,0) reopened, every path must pass through it.
		Assert.Contains( new SHex( 2, 0 ), path );
	}

	// the level opened from the test data: tests/data/gap.lvl (a 14x7 field, a wall of snags across column 6 with its only gap
	// at (6,3), the cup at (13,3)), level.txt (two fast creeps, 2 lifes); the values come from the shipped params.txt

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
		// Level 1's file names are replaced before the level scene starts, so the scene loads the
		// test data.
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
	public void IsCanBuildRefusesTheHexThatWouldCloseTheLastPath()
	{
		CLevel lvl = open( "gap.lvl" );
		lvl.pauseOn();
		Assert.False( lvl.isCanBuild( new SHex( 0, 3 ), E_LOCATE.AS_TOWER ) );
		Assert.False( lvl.isCanBuild( new SHex( 6, 2 ), E_LOCATE.AS_TOWER ) );
		Assert.True( lvl.isCanBuild( new SHex( 5, 3 ), E_LOCATE.AS_TOWER ) );
		Assert.True( lvl.isCanBuild( new SHex( 5, 2 ), E_LOCATE.AS_TOWER ) );
		// with a tower on (5,3) the gap is reached only through (5,2)
		CTower tower = new CQueueActiveTower( lvl, "active_tower" );
		tower.setPosite2( lvl.getGrid().fromHex( 5, 3 ) );
		tower.activate();
		// (5,2) would now close the last way to the gap, while (4,2) leaves one open.
		Assert.False( lvl.isCanBuild( new SHex( 5, 2 ), E_LOCATE.AS_TOWER ) );
		Assert.True( lvl.isCanBuild( new SHex( 4, 2 ), E_LOCATE.AS_TOWER ) );
		tower.release();
		// Releasing the tower frees (5,3), so (5,2) is allowed again.
		Assert.True( lvl.isCanBuild( new SHex( 5, 2 ), E_LOCATE.AS_TOWER ) );
	}
}
