/*
 * Implements IGraphics by mapping world positions into isometric screen space before building a
 * TRS matrix. Without filtering, the world position is truncated to whole units first.
 */
using UnityEngine;

public class CIsometryGraphics : IGraphics
{
	public CIsometryGraphics(){}
	
	public void buildMatrix( Vector3 posite, Quaternion rotate, Vector3 scale, bool filtering, out Matrix4x4 matrix )
	{
		if ( !filtering )
		{
			// The int cast truncates toward zero, so -0.5 becomes 0, not -1.
			posite.x = (int)posite.x;
			posite.y = (int)posite.y;
			posite.z = (int)posite.z;
		}
		
		matrix = Matrix4x4.TRS( preparePosite( posite ), rotate, scale );
	}
	
	public Vector3 preparePosite( Vector3 posite )
	{
		Vector3 result = posite;
		// x becomes the difference of the two ground axes, y mixes height with their sum, and z
		// orders depth by the ground sum; for example (2,1,0) maps to (1, 1.5, 2.598).
		result.x = posite.x - posite.y;
		result.y = posite.z * 1.2247f + ( posite.x + posite.y ) * 0.5f;
		result.z = ( posite.x + posite.y ) * 0.866f - posite.z * 0.707f;
		return result;
	}
	
	public Vector2 depreparePosite( Vector3 posite )
	{
		// Reverses the ground part only and returns z 0; for example (1, 1.5) gives back (2, 1).
		return new Vector3( posite.y + posite.x / 2, posite.y - posite.x / 2, 0 );
	}
}
