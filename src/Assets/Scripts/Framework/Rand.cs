/*
 * Draws floats, bounded integers and coin flips from one shared System.Random.
 */
using UnityEngine;

public static class Rand
{
	static System.Random random = new System.Random();
	
	/// <summary>
	/// Linear: min 2, max 6 and a draw of 0.25 give 3.
	/// </summary>
	public static float getFloat( float min, float max ){ return min + (float)random.NextDouble() * ( max - min ); }
	
	// [0, max); 0 when max is 0
	public static int getUInt( int max ){ return max > 0 ? random.Next( max ) : 0; }
	public static uint getUInt( uint max ){ return max > 0 ? (uint)random.NextInt64( max ) : 0; }
	
	public static bool getBool(){ return random.Next( 2 ) == 0; }
}
