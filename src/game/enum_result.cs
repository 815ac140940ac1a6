/// Результат выполнения.
public enum E_RESULT
{
	/// <summary>
	/// NONE is 0, so an unset result reads as NONE, not FAIL.
	/// </summary>
	NONE,
	SUCCESS,
	FAIL,
	CANCEL
}
