/*
 * Extends the sprite button contract with a CText label and an offset and width for it.
 */
using UnityEngine;

/// @ingroup class_app_gui_textbutton
public interface ITextButton : IObject3D, IDrawable, IPreDrawable, ISprite, IButton, ITouched
{
	CText getText ();

	void setTextDelta (float x, float y, float width);

	void setTextDelta (Vector2 posite, float width);
}
