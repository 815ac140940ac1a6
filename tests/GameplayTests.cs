using System.Collections.Generic;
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
}
