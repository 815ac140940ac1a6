/// Возможные смерти.
/// @ingroup enum_app
public enum E_DEATH
{
	/// <summary>
	/// Implicit values run 0 to 5; reordering members changes their int values.
	/// </summary>
	BOOM,
	ELECTRO,
	KICK,
	INVISIBLE,
	BOSS,
	CUPPED
}
