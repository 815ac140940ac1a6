using UnityEngine;

/// @ingroup class_app_gui_button
public interface IButton : IObject3D, IDrawable, IPreDrawable, ISprite, ITouched
{
	void enableTouch ();

	void disableTouch ();

	/// <summary>
	/// Up, down and inactive frames are set separately; touch and active are toggled separately.
	/// </summary>
	void setUpFrame (int frame);

	/// Установить кадр для нажатой кнопки.
	/// @param frame Кадр.
	void setDownFrame (int frame);

	void setUnactiveFrame (int frame);

	void enableActive ();

	void disableActive ();

	bool isActiveEnabled ();
}
