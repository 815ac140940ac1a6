using UnityEngine;

/// @ingroup class_app_gui_message
public interface IAndroidShowMessage
{
	/// Показать сообщение.
	void showMessage ();

	/// <summary>
	/// showMessage has no parameters, so its content comes from the implementer.
	/// </summary>
	void release ();
}
