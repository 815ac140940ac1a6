/// @ingroup class_app_gui_email
public interface IEMail
{
	void release ();

	/// Отправить сообщение.
	/// @param title Заголовок сообщения.
	/// @param theme Тема сообщения.
	/// @param text Текст сообщения.
	void send (string title, string theme, string text);

	/// <summary>
	/// sendImage takes the same text parameters as send, plus a file name and fileMark.
	/// </summary>
	void sendImage (string title, string theme, string text, string fileName, string fileMark);

	void checkSupported ();

	/// @return Последний результат.
	E_RESULT getResult ();
}
