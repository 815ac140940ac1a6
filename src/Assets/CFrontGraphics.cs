/*
 * Maps positions on the flat hex plane into a foreshortened front view and builds transform
 * matrices from the mapped positions.
 */
using UnityEngine;

public class CFrontGraphics : IGraphics
{
	public CFrontGraphics ()
	{

	}
	public void buildMatrix(Vector3 posite, Quaternion rotate, Vector3 scale, bool filtering, out Matrix4x4 matrix)
	{
		posite = preparePosite (posite);
		if (!filtering)
		{
			// With filtering off, the casts truncate x and y toward zero, snapping the sprite to
			// whole units.
			posite.x = (int) posite.x;
			posite.y = (int) posite.y;
		}
		matrix = Matrix4x4.TRS (posite, rotate, scale);
	}
	public Vector3 preparePosite (Vector3 posite)
	{
		Vector3 newPosite = posite;
		newPosite.x = posite.x;
		// Screen y adds height z to ground y scaled by 0.811. Depth z keeps only the scaled ground
		// y, so height does not change draw order.
		newPosite.y = posite.y * 0.811f + posite.z;
		newPosite.z = posite.y * 0.811f;
		return newPosite;
	}
	public Vector2 depreparePosite (Vector3 posite)
	{
		return new Vector3 (posite.x, (posite.y - posite.z) / 0.811f, posite.y - posite.z);
	}
}
