/*
 * Describes one frame made of parallel arrays: sources, posites and transes hold, at the same
 * index, a source rectangle, a position and a transform for each part, and centerPosite is one
 * point for the whole frame. The rectangle constructors build a frame of one part at position zero
 * with transform NONE. Copy makes new arrays; CRect and Vector2 are value types, so the copied
 * rectangles and positions are independent of the original.
 */
using UnityEngine;
using System;

public class CFrame
{
	public CRect[] 			sources;
	public Vector2[]		posites;
	public E_TRANSFORM[]	transes;
	
	public Vector2			centerPosite;
	
	/// <summary>
	/// This constructor leaves every array null, and Copy throws on such a frame until they are
	/// set.
	/// </summary>
	public CFrame(){}
	
	public CFrame( CRect rect )
	{
		sources = new CRect[]{ rect };
		posites = new Vector2[]{ new Vector2( 0, 0 ) };
		transes = new E_TRANSFORM[]{ E_TRANSFORM.NONE };
		centerPosite = new Vector2( 0, 0 );
	}
	
	public CFrame( CRect rect, Vector2 _centerPosite )
	{
		sources = new CRect[]{ rect };
		posites = new Vector2[]{ new Vector2( 0, 0 ) };
		transes = new E_TRANSFORM[]{ E_TRANSFORM.NONE };
		centerPosite = _centerPosite;
	}
	
	public CFrame Copy()
	{
		CFrame result = new CFrame();
		result.sources = new CRect[ sources.Length ];
		Array.Copy( sources, result.sources, sources.Length );
		result.posites = new Vector2[ posites.Length ];
		Array.Copy( posites, result.posites, posites.Length );
		result.transes = new E_TRANSFORM[ transes.Length ];
		Array.Copy( transes, result.transes, transes.Length );
		result.centerPosite = centerPosite;
		return result;
	}
}
