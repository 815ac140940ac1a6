using UnityEngine;

/// @ingroup class_app_gui_textbutton
public interface ITapTextButton : IObject3D, IPreDrawable, ITapButton, ITouched
{
	/// <summary>
	/// The Vector2 setTextDelta overload packs x and y; width is passed separately in both.
	/// </summary>
	CText getText ();

	/// @param width Ширина.
	void setTextDelta (float x, float y, float width);

	/// @param width Ширина.
	void setTextDelta (Vector2 posite, float width);
}
