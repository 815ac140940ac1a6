using UnityEngine;

// hex coordinates: x = column, odd columns are shifted half a hex up (CHexes.fromHex)
public struct SHex
{
	public int x, y;
	
	public SHex( int _x, int _y ) { x = _x; y = _y; }
	
	// directions go round the hex: 0 N, 1 NE, 2 SE, 3 S, 4 SW, 5 NW
	public SHex getNeight( int dir )
	{
		int odd = x & 1;
		switch ( ( dir % 6 + 6 ) % 6 )
		{
			case 0: return new SHex( x, y + 1 );
			case 1: return new SHex( x + 1, y + odd );
			case 2: return new SHex( x + 1, y - 1 + odd );
			case 3: return new SHex( x, y - 1 );
			case 4: return new SHex( x - 1, y - 1 + odd );
			default: return new SHex( x - 1, y + odd );
		}
	}
	
	public int getNeightsCount( int ring ){ return ring == 0 ? 1 : 6 * ring; }
	
	// first hex of a ring: the walk goes ring steps in dir 0, then ring steps in dir 1, ...
	public SHex getStart( int ring )
	{
		SHex h = this;
		for ( int i = 0; i < ring; ++i )
			h = h.getNeight( 4 );
		return h;
	}
	
	// between the centres, in hex heights (neighbour 1)
	public float getDistance( SHex h )
	{
		float dx = ( h.x - x ) * Mathf.Sqrt( 3f ) / 2;
		float dy = h.y + ( h.x & 1 ) * 0.5f - y - ( x & 1 ) * 0.5f;
		return Mathf.Sqrt( dx * dx + dy * dy );
	}
	
	// direction after a horizontal mirror
	public static int mirrorNum( int dir ){ return ( 6 - dir % 6 ) % 6; }
	
	public static bool operator ==( SHex a, SHex b ){ return a.x == b.x && a.y == b.y; }
	public static bool operator !=( SHex a, SHex b ){ return a.x != b.x || a.y != b.y; }
	public override bool Equals( object o ){ return o is SHex && (SHex)o == this; }
	public override int GetHashCode(){ return x * 1000 + y; }
	public override string ToString(){ return x + "," + y; }
}
