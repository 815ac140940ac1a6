/*
 * Sprite description holding frames, animates as arrays of ints and a times array. The
 * single-frame constructor wraps a copy of the frame with empty animates and times. Copy makes new
 * arrays for all three but puts the same CFrame objects into the new frames array, so frames stay
 * shared with the original.
 */
using UnityEngine;
using System;

public class CSpriteData
{
	public CFrame[]				frames;
	public int[][]				animates;
	public float[]				times;
	
	public CSpriteData()
	{
	}
	
	public CSpriteData( CFrame frame )
	{
		frames		= new CFrame[]{ frame.Copy() };
		animates	= new int[ 0 ][];
		times		= new float[ 0 ];
	}
	
	public CSpriteData Copy()
	{
		CSpriteData result = new CSpriteData();
		result.frames = new CFrame[ frames.Length ];
		Array.Copy( frames, result.frames, frames.Length );
		result.animates = new int[ animates.Length ][];
		for ( int i = 0; i < animates.Length; ++i )
		{
			result.animates[ i ] = new int[ animates[ i ].Length ];
			Array.Copy( animates[ i ], result.animates[ i ], animates[ i ].Length );
		}
		result.times = new float[ times.Length ];
		Array.Copy( times, result.times, times.Length );;
		return result;
	}
}
