/// @ingroup class_core_console
public interface IConsole
{
	bool isReleased ();

	void release ();

	bool isShowed ();

	void addError (object obj);

	void addWarning (object obj);

	void addMessage (object obj);

	void addDebugle (object obj);

	void addException (object obj);

	/// <summary>
	/// The general form takes an E_RECORD kind, such as ERROR, WARNING, MESSAGE, EXCEPTION or
	/// DEBUGLE, together with the object.
	/// </summary>
	void addRecord (E_RECORD record, object obj);

	void execute (string command);
}
