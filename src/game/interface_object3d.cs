/*
 * Declares position, scale, rotation and bounds accessors for an object in 3D or 2D. Most
 * properties come in three forms: a Vector3 form, a Vector2 form ending in 2, and per-axis X, Y
 * and Z floats. setRotate2 and getRotate2 use a single float where setRotate and getRotate use a
 * Quaternion.
 */
using UnityEngine;

/// Интерфейс для объекта в 3D или 2D.
/// @ingroup class_interface
public interface IObject3D
{
	void release ();
	bool isReleased ();
	void repeatPosite ();

	void setPosite (float x, float y, float z);
	void setPosite (Vector3 _posite);
	void setPosite2 (Vector2 _posite);
	void setPosite2 (float x, float y);
	Vector2 getPosite2 ();
	void setPositeX (float x);

	float getPositeX ();

	void setPositeY (float y);

	float getPositeY ();

	void setPositeZ (float z);

	float getPositeZ ();

	/// @return Положение объекта
	Vector3 getPosite ();

	void setScale (float x, float y, float z);

	void setScale (Vector3 _scale);

	void setScale2 (Vector2 _scale);

	void setScale2 (float x, float y);

	/// @return Масштаб объекта
	Vector3 getScale ();

	Vector2 getScale2 ();

	void setEqualScale (float _scale);

	void setEqualScale2 (float _scale);

	float getScaleX ();

	float getScaleY ();

	float getScaleZ ();

	void setRotate (Quaternion _rotate);

	Quaternion getRotate ();

	void setRotate2 (float _rotate);

	float getRotate2 ();

	Vector3 getSize ();

	Vector2 getSize2 ();

	float getSizeX ();

	float getSizeY ();

	float getSizeZ ();

	Vector3 getMin ();

	Vector2 getMin2 ();

	float getMinX ();

	float getMinY ();

	float getMinZ ();

	Vector3 getMax ();

	Vector2 getMax2 ();

	float getMaxX ();

	float getMaxY ();

	float getMaxZ ();

	Vector3 getCenter ();

	Vector2 getCenter2 ();

	float getCenterX ();

	float getCenterY ();

	float getCenterZ ();

	/// <summary>
	/// Tests against another CObject3D under an E_CROSS mode and returns a bool.
	/// </summary>
	bool isCrossed2 (CObject3D obj, E_CROSS cross);
}
