using UnityEngine;

/// Интерфей для объектов в 3D, которые можно нажимать тачом.
/// @ingroup class_app_gui_touchmanager
public interface ITouched
{
	/// <summary>
	/// isTouchEnabled is also in ITouchHierarchi; one method can implement both.
	/// </summary>
	bool isTouchSelected (Vector2 touchPosite);
	Vector2 getTouchCenter ();
	void onTouchBegin (Vector2 posite);
	void onTouchEnd (Vector2 posite);
	void onTouchMove (Vector2 posite);
	void onTouchSuccess ();
	bool isTouchEnabled ();
	float getTouchZ ();
}
