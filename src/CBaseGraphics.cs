/*
 * Implements IGraphics with a plain transform: builds a TRS matrix and passes positions through,
 * with depreparePosite dropping only z.
 */
using UnityEngine;

public class CBaseGraphics : IGraphics {
	public CBaseGraphics() {}

	public void buildMatrix(Vector3 posite, Quaternion rotate, Vector3 scale, bool filtering, out Matrix4x4 matrix) {
		// Without filtering, x and y are truncated toward zero, e.g. 3.7 becomes 3 and -3.7
		// becomes -3.
		if(!filtering) {
			posite.x = (int)posite.x;
			posite.y = (int)posite.y;
		}

		matrix = Matrix4x4.TRS(posite, rotate, scale);
	}

	public Vector3 preparePosite(Vector3 posite) {
		return posite;
	}

	public Vector2 depreparePosite(Vector3 posite) {
		return new Vector2(posite.x, posite.y);
	}
}
