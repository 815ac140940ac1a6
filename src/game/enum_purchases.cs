/// @ingroup enum_app
public enum E_PURCHASES
{
	/// <summary>
	/// DEFAULT is 0, so an unset purchases field reads as DEFAULT.
	/// </summary>
	DEFAULT,
	PURPLEMARU,
	AMAZONE,
	TEQUILA,
	SAMSUNG
}
