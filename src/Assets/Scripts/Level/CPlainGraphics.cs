/*
 * Maps level positions into render space for a flat view. preparePosite squashes y by 0.811 and
 * flips z against the screen height, and buildMatrix turns the result into a transform.
 */
using UnityEngine;

public class CPlainGraphics : IGraphics {
    public CPlainGraphics() {}
//---------------------------------------------------------------
    public void buildMatrix(Vector3 posite, Quaternion rotate, Vector3 scale, bool filtering, out Matrix4x4 matrix) {
        posite = preparePosite(posite);
        if(!filtering) {
            // Without filtering, x and y are truncated toward zero to whole units after the
            // mapping.
            posite.x = (int)posite.x;
            posite.y = (int)posite.y;
        }

        matrix = Matrix4x4.TRS(posite, rotate, scale);
    }
//---------------------------------------------------------------
    public Vector3 preparePosite(Vector3 posite) {
        Vector3 result = posite;
        result.x = posite.x;
        result.y = posite.y * 0.811f;
        result.z = Render.getHeight() + 1.0f - posite.z;
        return result;
    }
//---------------------------------------------------------------
    public Vector2 depreparePosite(Vector3 posite) {
        // Undoes the y squash: y 81.1 maps back to 100. The result is a Vector2, so the computed
        // third component is dropped.
        return new Vector3(posite.x, posite.y / 0.811f, - Render.getHeight() - 1.0f + posite.z);
    }
}
