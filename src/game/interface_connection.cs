/// @ingroup class_app_plugins
public interface IConnection
{
	void release ();
	void check ();
	/// <summary>
	/// Reports the outcome as NONE, SUCCESS, FAIL or CANCEL from E_RESULT.
	/// </summary>
	E_RESULT getResult ();
}
