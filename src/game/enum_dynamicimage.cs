/// @ingroup enum_app
public enum E_DYNAMIC_IMAGE
{
	/// <summary>
	/// NORMAL is 0, so an unset field of this type reads NORMAL.
	/// </summary>
	NORMAL,
	TO_UP
}
