/*
 * Handles buying one item with the store's spectacles balance. canBuy compares the balance with
 * the price; buy reports the purchase to the collector, subtracts the price and unlocks the tower
 * or bonus by its data name. buy does not check canBuy itself, so callers must check it first.
 */
using UnityEngine;

public class CBuyItem {

    private int price;
    private CGame game;
    private E_ITEM_TYPE type;
    private string dataName;
    private bool inPlay;

	public CBuyItem(CGame _game, E_ITEM_TYPE _type, string _dataName, int _price)
    {
        game = _game;
        type = _type;
        price = _price;
        dataName = _dataName;
	}

    public bool canBuy()
    {
        return game.getStore().spectacles >= price;
    }

    public void buy()
    {
        game.getCollector().onPurseItem(dataName, type);
        game.getStore().spectacles -= price;
        if (type == E_ITEM_TYPE.TOWER)
            game.getStore().unlockTower(dataName);
        else if (type == E_ITEM_TYPE.BONUS)
            game.getStore().unlockBonus(dataName);
    }

}
