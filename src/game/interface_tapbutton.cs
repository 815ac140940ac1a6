/*
 * Declares a tappable button contract with touch and active switches, up and unactive frames, and
 * a process call. Unlike IButton, it has no down frame.
 */
using UnityEngine;

/// @ingroup class_app_gui_button
public interface ITapButton : IObject3D, IPreDrawable, ITouched
{
	void enableTouch ();

	void disableTouch ();

	void setUpFrame (int frame);

	void setUnactiveFrame (int frame);

	void enableActive ();

	void disableActive ();

	bool isActiveEnabled ();

	/// Подготовка и отрисовка.
	void process ();
}
