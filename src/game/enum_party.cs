/// Элементы игры, которые связываются друг с другом.
/// @ingroup enum_app
public enum E_PARTY
{
	/// <summary>
	/// COUNT is not a party kind; it equals the kinds above, UNKNOWN included, 6.
	/// </summary>
	UNKNOWN,
	TOWER,
	CREEP,
	SINGLETON,
	SHELL,
	EFFECT,
	COUNT
}
