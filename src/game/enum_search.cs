/// @ingroup class_level_data
public enum E_SEARCH
{
	/// <summary>
	/// DEFAULT is 0, so an unset search mode reads as DEFAULT.
	/// </summary>
	DEFAULT,
	WEIGHTS,
	SIMPLE,
	JUMPS
}
