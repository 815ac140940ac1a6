/*
 * Axis-aligned rectangle with a float corner and size, convertible to Unity's Rect, with hit tests
 * for points and for other rectangles. Point tests include the edges at x and y and exclude the
 * edges at x + width and y + height.
 */
using UnityEngine;

public struct CRect
{
	public float x;
	public float y;
	public float width;
	public float height;
	
	public CRect( float _x, float _y, float _width, float _height )
	{
		x		= _x;
		y		= _y;
		width	= _width;
		height	= _height;
	}
	
	public Rect toUnityRect()
	{
		return new Rect( x, y, width, height );
	}
	
	public bool isCrossed( Vector2 posite )
	{
		if ( posite.x >= x && posite.y >= y && posite.x < x + width && posite.y < y + height )
			return true;
		
		return false;
	}
	
	public bool isCrossed( Vector2 posite, float fingerSize )
	{
		float _x = x;
		float _width = width;
		// Only two thirds of the finger size is used, and a side shorter than that is widened
		// around its centre; for example width 10 with fingerSize 30 becomes 20 wide, starting 5
		// units further left.
		fingerSize *= 2.0f / 3.0f;
		if ( fingerSize > width )
		{
			_x = _x - ( fingerSize - width ) / 2.0f;
			_width = fingerSize;
		}
		
		float _y = y;
		float _height = height;
		if ( fingerSize > height )
		{
			_y = _y - ( fingerSize - height ) / 2.0f;
			_height = fingerSize;
		}
		
		if ( posite.x >= _x && posite.y >= _y && posite.x < _x + _width && posite.y < _y + _height )
			return true;
		
		return false;
	}
	
	/// <summary>
	/// The comparisons are strict, so rectangles that only touch along an edge count as crossing.
	/// </summary>
	public bool isCrossed( CRect rect )
	{
		if ( rect.x + rect.width < x )
			return false;
		if ( rect.x > x + width )
			return false;
		if ( rect.y + rect.height < y )
			return false;
		if ( rect.y > y + height )
			return false;
		
		return true;
	}
}
