/*
 * Flat-topped hex layout built on a lattice of bars. A bar is a quarter of the hex width wide and
 * half the hex height tall. Hexes sit in columns three bars apart, with odd columns shifted by one
 * bar. In the symmetric layout, odd columns hold one hex fewer. toIndex and fromIndex map
 * coordinates to a dense array index. fromHex gives hex centres. toHex finds the bar under a point
 * and then resolves the sloped edges inside that bar.
 */
using UnityEngine;

public class CHexes
{
	private bool simmetric;
	private Vector2 barSize;
	private SHex size;
	private Vector2 delta;
	public CHexes (float hexWidth, SHex _size, Vector2 _delta, bool _simmetric)
	{
		this.delta = _delta;
		this.size = _size;
		this.simmetric = _simmetric;
		barSize.x = hexWidth / 4;
		// barSize.y = barSize.x·√3 is half the hex height, so a hex spans 4 bars across and 2 bars
		// tall.
		barSize.y = barSize.x * Mathf.Pow (3, 0.5f);
	}
	public void draw(IGraphics graphics, Color color)
	{
		Vector2 deltaXY;
		SHex coords;
		for (int index = 0; index < this.getCount(); index++)
		{
			coords = fromIndex (index);
			deltaXY = fromHex (coords);
			// The three edges on the -y side of every hex are drawn here. The remaining edges are
			// added below only on boundary rows and columns, because interior +y edges are the -y
			// edges of the next hex.
			Render.drawLine (graphics.preparePosite (new Vector3 (deltaXY.x - barSize.x * 2, deltaXY.y)), graphics.preparePosite (new Vector3 (deltaXY.x - barSize.x, deltaXY.y - barSize.y)), color, 0);
			Render.drawLine (graphics.preparePosite (new Vector3 (deltaXY.x - barSize.x, deltaXY.y - barSize.y)), graphics.preparePosite (new Vector3 (deltaXY.x + barSize.x, deltaXY.y - barSize.y)), color, 0);
			Render.drawLine (graphics.preparePosite (new Vector3 (deltaXY.x + barSize.x, deltaXY.y - barSize.y)), graphics.preparePosite (new Vector3 (deltaXY.x + barSize.x * 2, deltaXY.y)), color, 0);
			if (simmetric)
			{
				if (coords.y == this.getCountY() - 1)
				{
					Render.drawLine (graphics.preparePosite (new Vector3 (deltaXY.x - barSize.x * 2, deltaXY.y)), graphics.preparePosite (new Vector3 (deltaXY.x - barSize.x, deltaXY.y + barSize.y)), color, 0);
					Render.drawLine (graphics.preparePosite (new Vector3 (deltaXY.x - barSize.x, deltaXY.y + barSize.y)), graphics.preparePosite (new Vector3 (deltaXY.x + barSize.x, deltaXY.y + barSize.y)), color, 0);
					Render.drawLine (graphics.preparePosite (new Vector3 (deltaXY.x + barSize.x, deltaXY.y + barSize.y)), graphics.preparePosite (new Vector3 (deltaXY.x + barSize.x * 2, deltaXY.y)), color, 0);
				}
				else if (coords.y == this.getCountY() - 2)
					Render.drawLine (graphics.preparePosite (new Vector3 (deltaXY.x - barSize.x, deltaXY.y + barSize.y)), graphics.preparePosite (new Vector3 (deltaXY.x + barSize.x, deltaXY.y + barSize.y)), color, 0);
				if (coords.x == 0 && coords.y < this.getCountY() - 1)
					Render.drawLine (graphics.preparePosite (new Vector3 (deltaXY.x - barSize.x * 2, deltaXY.y)), graphics.preparePosite (new Vector3 (deltaXY.x - barSize.x, deltaXY.y + barSize.y)), color, 0);
				if (coords.x == this.getCountX() - 1)
					Render.drawLine (graphics.preparePosite (new Vector3 (deltaXY.x + barSize.x, deltaXY.y + barSize.y)), graphics.preparePosite (new Vector3 (deltaXY.x + barSize.x * 2, deltaXY.y)), color, 0);
			}
			else
			{
				if (coords.y == this.getCountY() - 1)
				{
					Render.drawLine (graphics.preparePosite (new Vector3 (deltaXY.x - barSize.x * 2, deltaXY.y)), graphics.preparePosite (new Vector3 (deltaXY.x - barSize.x, deltaXY.y + barSize.y)), color, 0);
					Render.drawLine (graphics.preparePosite (new Vector3 (deltaXY.x - barSize.x, deltaXY.y + barSize.y)), graphics.preparePosite (new Vector3 (deltaXY.x + barSize.x, deltaXY.y + barSize.y)), color, 0);
					Render.drawLine (graphics.preparePosite (new Vector3 (deltaXY.x + barSize.x, deltaXY.y + barSize.y)), graphics.preparePosite (new Vector3 (deltaXY.x + barSize.x * 2, deltaXY.y)), color, 0);
				}
				if (coords.x == 0 && coords.y < this.getCountY() - 1)
					Render.drawLine (graphics.preparePosite (new Vector3 (deltaXY.x - barSize.x * 2, deltaXY.y)), graphics.preparePosite (new Vector3 (deltaXY.x - barSize.x, deltaXY.y + barSize.y)), color, 0);
				if (coords.x == this.getCountX() - 1 && coords.y < this.getCountY() - 1)
					Render.drawLine (graphics.preparePosite (new Vector3 (deltaXY.x + barSize.x, deltaXY.y + barSize.y)), graphics.preparePosite (new Vector3 (deltaXY.x + barSize.x * 2, deltaXY.y)), color, 0);
			}
		}
	}
	public SHex toHex(SHex bar, float x, float y)
	{
		// Within each 6-bar period, bars 0 and 3 contain the sloped hex edges. Adding 6 keeps
		// negative bar.x in the range 0 to 5.
		int pos = bar.x % 6;
		if (pos < 0) pos += 6;
		SHex result = new SHex ();
		if (bar.y % 2 == 0)
		{
			if (pos == 0)
			{
				if (isLeftFormLine (new Vector2 (bar.x * barSize.x, (bar.y + 1) * barSize.y), new Vector2 ((bar.x + 1) * barSize.x, bar.y * barSize.y), new Vector2 (x, y))) result.x = bar.x / 3;
				else result.x = bar.x / 3 - 1;
			}
			else if (pos == 3)
			{
				if (isLeftFormLine (new Vector2 (bar.x * barSize.x, bar.y * barSize.y), new Vector2 ((bar.x + 1) * barSize.x, (bar.y + 1) * barSize.y), new Vector2 (x, y))) result.x = bar.x / 3 - 1;
				else result.x = bar.x / 3;
			}
			else result.x = bar.x / 3;
		}
		else
		{
			if (pos == 3)
			{
				if (isLeftFormLine (new Vector2 (bar.x * barSize.x, (bar.y + 1) * barSize.y), new Vector2 ((bar.x + 1) * barSize.x, bar.y * barSize.y), new Vector2 (x, y))) result.x = bar.x / 3;
				else result.x = bar.x / 3 - 1;
			}
			else if (pos == 0)
			{
				if (isLeftFormLine (new Vector2 (bar.x * barSize.x, bar.y * barSize.y), new Vector2 ((bar.x + 1) * barSize.x, (bar.y + 1) * barSize.y), new Vector2 (x, y))) result.x = bar.x / 3 - 1;
				else result.x = bar.x / 3;
			}
			else result.x = bar.x / 3;
		}
		// Both branches give floor(bar.y/2) for even columns and floor((bar.y-1)/2) for odd
		// columns, which sit one bar lower. The split exists because integer division truncates
		// toward zero for negative bars. Example: bar.y = -3 in an even column gives (-4)/2 = -2.
		if (bar.y > 0)
		{
			if (result.x % 2 == 0) result.y = bar.y / 2;
			else result.y = (bar.y + 1) / 2 - 1;
		}
		else
		{
			if (result.x % 2 == 0) result.y = (bar.y - 1) / 2;
			else result.y = bar.y / 2 - 1;
		}
		return result;
	}
	public SHex toHex(float x, float y)
	{
		x -= delta.x;
		y -= delta.y;
		return toHex (toBar(x, y), x, y);
	}
	public SHex toHex(Vector2 posite)
	{
		return toHex (posite.x, posite.y);
	}
	public Vector2 fromHex(int x, int y)
	{
		Vector2 result;
		// Example: with barSize (1, 1.732) and zero delta, hex (0,0) is centred at (2, 1.732) and
		// hex (1,0) at (5, 3.464).
		if (x % 2 == 0) result.y = delta.y + (2 * y + 1) * barSize.y;
		else result.y = delta.y + (2 * y + 2) * barSize.y;
		result.x = delta.x + (x * 3 + 2) * barSize.x;
		return result;
	}
	public Vector2 fromHex(SHex hex)
	{
		return fromHex (hex.x, hex.y);
	}
	public Vector2 centrate(Vector2 posite)
	{
		return fromHex (toHex (posite));
	}
	public bool isSimmetric()
	{
		return simmetric;
	}
	public bool isHexExists(int x, int y)
	{
		if (simmetric)
		{
			// Odd columns are one hex shorter in the symmetric layout.
			if (x % 2 == 0) return (x >= 0 && x < size.x && y >= 0 && y < size.y);
			else return (x >= 0 && x < size.x && y >= 0 && y < size.y - 1);
		}
		else return (x >= 0 && x < size.x && y >= 0 && y < size.y);
	}
	public bool isHexExists(SHex hex)
	{
		return isHexExists (hex.x, hex.y);
	}
	public float getHexWidth()
	{
		return barSize.x * 4;
	}
	public float getHexHeight()
	{
		return barSize.y * 2;
	}
	/// <summary>
	/// Returns the centre distance between adjacent hexes. In the same column it is 2·barSize.y. In
	/// adjacent columns it is √((3·bx)² + by²) = 2·barSize.y as well.
	/// </summary>
	public float getHexLength()
	{
		return getHexHeight ();
	}
	public int getCount()
	{
		if (simmetric)
		{
			// Each pair of columns holds 2·size.y - 1 hexes, and an odd column count adds one full
			// even column. Example: size (5,4) gives 2·7 + 4 = 18.
			if (size.x % 2 == 0) return size.x / 2 * (size.y * 2 - 1);
			else return size.x / 2 * (size.y * 2 - 1) + size.y;
		}
		return size.x * size.y;
	}
	public int getCountX()
	{
		return size.x;
	}
	public int getCountY()
	{
		return size.y;
	}
	public int getCountY(int numX)
	{
		if (simmetric)
		{
			if (numX % 2 == 0) return size.y;
			else return size.y - 1;
		}
		else return size.y;
	}
	public int toIndex(int x, int y)
	{
		if (simmetric)
		{
			int delta;
			// Symmetric indices are column-major. An odd column starts after the size.y hexes of
			// the even column before it. Example: size.y = 4 puts hex (3,1) at 1·7 + 4 + 1 = 12.
			if (x % 2 == 0) delta = x / 2 * (size.y * 2 - 1);
			else delta = x / 2 * (size.y * 2 - 1) + size.y;
			return delta + y;
		}
		return x + size.x * y;
	}
	public int toIndex(SHex hex)
	{
		return toIndex (hex.x, hex.y);
	}
	public SHex fromIndex(int index)
	{
		if (simmetric)
		{
			// This inverts toIndex. Example: index 12 with size.y = 4 gives 12 % 7 = 5 and pair 1.
			// Since 5 ≥ 4, the column is odd, x = 3, and y = 5 % 4 = 1.
			int y = index % (size.y * 2 - 1);
			int x = index / (size.y * 2 - 1);
			if (y >= size.y) x = x * 2 + 1;
			else x *= 2;
			y = y % size.y;
			return new SHex (x, y);
		}
		// Non-symmetric indices are row-major.
		return new SHex (index % size.x, index / size.x);
	}
	public float getBarSizeX()
	{
		return barSize.x;
	}
	public float getBarSizeY()
	{
		return barSize.y;
	}
	public Vector2 getDelta()
	{
		return delta;
	}
	public float getDeltaX()
	{
		return delta.x;
	}
	public float getDeltaY()
	{
		return delta.y;
	}
	public float getSizeX()
	{
		// Adjacent columns overlap by one bar, so the width is 3 bars per extra column plus one
		// full hex of 4 bars.
		return (getCountX () - 1) * barSize.x * 3 + getHexWidth ();
	}
	public float getSizeY()
	{
		return getCountY () * barSize.y * 2;
	}
	public static float calcHexHeight(float _hexWidth)
	{
		return _hexWidth * Mathf.Pow (3, 0.5f) / 2;
	}
	private SHex toBar(float x, float y)
	{
		// Negative y is rounded down by hand, so a point just below zero falls in bar row -1
		// rather than 0. x is only truncated.
		if (y < 0) return new SHex ((int)(x / this.barSize.x), -(int) (-y / this.barSize.y) - 1);
		else return new SHex ((int) (x / this.barSize.x), (int) (y / this.barSize.y));
	}
	private SHex toBar(Vector2 posite)
	{
		return toBar (posite.x, posite.y);
	}
	private bool isLeftFormLine(Vector2 start, Vector2 end, Vector2 dot)
	{
		Vector2 line = new Vector2 (end.x - start.x, end.y - start.y);
		Vector2 point = new Vector2 (dot.x - start.x, dot.y - start.y);
		// The 2D cross product of the line and the point offset is positive when the point lies
		// counterclockwise of start→end in a y-up frame.
		return line.x * point.y - line.y * point.x > 0;
	}
}
