/*
 * Declares touch begin and end callbacks taking a Vector2 position, plus an enable check.
 */
using UnityEngine;

/// @ingroup class_app_pause
public interface IEmptyTouched
{
	void onTouchBeginEmpty (Vector2 posite);
	void onTouchEndEmpty (Vector2 posite);
	bool isEmptyTouchEnabled ();
}
