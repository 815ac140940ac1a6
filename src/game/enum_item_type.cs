/// Тип итема в purse.
public enum E_ITEM_TYPE
{
	/// <summary>
	/// BONUS is 0, so an unset item type reads as BONUS.
	/// </summary>
	BONUS,
	TOWER
}
