/// @ingroup enum_core
public enum E_RECORD
{
	/// <summary>
	/// Implicit values run 0 to 5; IConsole and ILogger take these in addRecord.
	/// </summary>
	ERROR,
	WARNING,
	MESSAGE,
	INPUT,
	EXCEPTION,
	DEBUGLE
}
