/*
 * Shows one shop item: icon, name and description, plus a price and a buy question when the item
 * can still be bought. Exactly one prepare overload must be called before draw or release, because
 * icon is only set there. OK buys the item if the balance allows it, then saves, plays a sound,
 * refreshes the shop's spectacles display and closes this screen. If the balance is too low, it
 * opens a purse screen carrying the pending purchase instead. Cancel or Escape removes the screen.
 */
using UnityEngine;

public class CItemScreen : CShopScreen, IActionsReceiver, ITouchHierarchi
{
    const int ACTION_OK = 1;
    const int ACTION_CANCEL = 2;

    CButton btnOk;
    CButton btnCancel;

    CSprite icon;
    CStaticText name;
    CStaticText description;

    CStaticText question;
    CLabel priceLabel;
    CSprite priceBack;

    CBuyItem buyItem;
    bool alreadyBuy;

    public CItemScreen(CShop _shop):
        base(_shop)
    {
        btnOk = new CButton(DB.MENU_BIN, "@x/gui/menu.png", DB.SELECT_SND, null, this, ACTION_OK, -1, 24, 25, 24);
        btnOk.enableTouch();
        btnOk.setPosite(Render.getWidth() - btnOk.getSizeX() * 0.6f - btnOk.getCenterX(), btnOk.getSizeY() * 0.6f - btnOk.getCenterY(), -1);

        btnCancel = new CButton(DB.MENU_BIN, "@x/gui/menu.png", DB.SELECT_SND, null, this, ACTION_CANCEL, -1, 22, 23, 22);
        btnCancel.enableTouch();
        btnCancel.setPosite(btnCancel.getSizeX() * 0.6f - btnCancel.getCenterX(), btnCancel.getSizeY() * 0.6f - btnCancel.getCenterY(), -1);

        name = new CStaticText(getScene().getFont2());
        name.setColor(Color.black);

        description = new CStaticText(getScene().getFont1());
        description.setColor(Color.black);
        description.setLineWidth(Render.getWidth() * 0.75f);

        question = new CStaticText(getScene().getFont1());
        question.setColor(Color.black);
        question.setLineWidth(Render.getWidth() * 0.75f);
        question.setText(getScene().getMgr().getText("buy_question"));

        priceBack = new CSprite("@x/gui/interface@small.bin", "@x/gui/interface@small.png");
        priceBack.setFrame(41);

        priceLabel = new CLabel("@x/gui/interface@small.bin", "@x/gui/interface@small.png", getScene().getFont2(), true);
        priceLabel.setFrame(80);
        priceLabel.getText().setHorAlign(E_HALIGN.RIGHT);
    }
    public override void release()
    {
        base.release();
        btnOk.release();
        btnCancel.release();
        icon.release();
        name.release();
        description.release();
        question.release();
        priceBack.release();
        priceLabel.release();
    }
    public override void draw()
    {
        base.draw();
        btnCancel.draw();
        if (!alreadyBuy)
            btnOk.draw();
        icon.draw();
        name.draw();
        description.draw();
        if (!alreadyBuy)
        {
            question.draw();
            priceBack.draw();
            priceLabel.draw();
        }
    }
    public override void process()
    {
        base.process();
        if (Input.GetKeyDown(KeyCode.Escape) && isTouchEnabled())
            onAction(ACTION_CANCEL);
    }

    /// <summary>
    /// Sets up a buyable item. If auto-unlock is enabled and _unlock is 0 or more, the description
    /// also names the level that unlocks the item, and the question is emptied.
    /// </summary>
    public void prepare(CSprite itemIcon, E_ITEM_TYPE _itemType, string _itemDataName, int _price, int _unlock, string nameLoc, string descrLoc)
    {
        buyItem = new CBuyItem(getScene().getMgr().getGame(), _itemType, _itemDataName, _price);
        icon = itemIcon;
        name.setText(getScene().getMgr().getText(nameLoc));
        if (CUserConfig.AUTOUNLOCK_ENABLED && _unlock >= 0)
        {
            description.setText(getScene().getMgr().getText(descrLoc) + "\n\n" + getScene().getMgr().getText("auto_unlock") + "\n" + getScene().getMgr().getText("auto_unlock2") + " " + getScene().getMgr().getStore().getLevelStringId(_unlock));
            question.setText(string.Empty);
        }
        else
            description.setText(getScene().getMgr().getText(descrLoc));

        priceLabel.getText().setText(_price.ToString());
        // Layout runs from the bottom up. The price background is centred on the OK button's row,
        // the label sits on it, and the question sits above it. The space from there up to the
        // shop's top line is split into three equal gaps around the icon and the description.
        priceBack.setPosite(Render.getHalfWidth(), btnOk.getPositeY() + btnOk.getCenterY() - priceBack.getCenterY(), -1.01f);
        priceLabel.setPosite(Render.getHalfWidth() - priceLabel.getCenterX(), priceBack.getPositeY() + priceBack.getCenterY(), -1.02f);
        question.setPosite(Render.getHalfWidth(), priceBack.getPositeY() + priceBack.getMaxY() + priceBack.getCenterY() - question.getCenterY(), -1.01f);

        float delta = (getShop().getUpLine() - question.getPositeY() - question.getMaxY() - icon.getSizeY() - description.getSizeY()) / 3;
        float y = getShop().getUpLine() - delta - icon.getSizeY() / 2;
        icon.setPositeY(y - icon.getCenterY());
        icon.setPositeZ(-1);

        // The name is shifted right by 0.65 icon widths, and the icon is then placed 0.65 icon
        // widths left of the name's left edge, so the two form one centred pair.
        name.setPositeX(Render.getHalfWidth() + icon.getSizeX() * 0.65f - name.getCenterX());
        name.setPositeZ(-1);
        icon.setPositeX(name.getPositeX() + name.getMinX() - icon.getSizeX() * 0.65f - icon.getCenterX());
        name.setPositeY(icon.getPositeY() + icon.getCenterY());

        y -= icon.getSizeY() / 2 + delta + description.getSizeY() / 2;

        description.setPosite(Render.getHalfWidth(), y, -1.01f);
    }
    /// <summary>
    /// Sets up an item that is already owned. alreadyBuy hides OK, the question and the price.
    /// buyItem stays null here, and OK's touch is turned off, so the buy branch of onAction cannot
    /// run. The hidden question is still used as the lower layout reference.
    /// </summary>
    public void prepare(CSprite itemIcon, string nameLoc, string descrLoc)
    {
        alreadyBuy = true;
        icon = itemIcon;
        btnOk.disableTouch();
        name.setText(getScene().getMgr().getText(nameLoc));
        description.setText(getScene().getMgr().getText(descrLoc));

        question.setPosite(Render.getHalfWidth(), priceBack.getPositeY() + priceBack.getMaxY() + priceBack.getCenterY() - question.getCenterY(), -1.01f);
        float delta = (getShop().getUpLine() - question.getPositeY() - question.getMaxY() - icon.getSizeY() - description.getSizeY()) / 3;
        float y = getShop().getUpLine() - delta - icon.getSizeY() / 2;
        icon.setPositeY(y - icon.getCenterY());
        icon.setPositeZ(-1);

        name.setPositeX(Render.getHalfWidth() + icon.getSizeX() * 0.65f - name.getCenterX());
        name.setPositeZ(-1);
        icon.setPositeX(name.getPositeX() + name.getMinX() - icon.getSizeX() * 0.65f - icon.getCenterX());
        name.setPositeY(icon.getPositeY() + icon.getCenterY());

        y -= icon.getSizeY() / 2 + delta + description.getSizeY() / 2;

        description.setPosite(Render.getHalfWidth(), y, -1.01f);
    }
    public void onAction(int actId)
    {
        if (actId == ACTION_OK)
        {
            if (!buyItem.canBuy())
            {
                // A balance that is too low opens the purse screen with the pending purchase and
                // this screen's type.
                CPurseScreen purse = (CPurseScreen)getShop().addScreen(typeof(CPurseScreen));
                purse.setBuyItem(buyItem, GetType());
            }
            else
            {
                buyItem.buy();
                getScene().getMgr().getGame().save(true);
                Fwk.getSndMgr().playSound(DB.ITEM_BUY_SND);
                getShop().updateSpecs();
                // Screens are closed by type, so this removes the item screen from the shop.
                getShop().removeScreen(GetType());
            }
        }
        else if (actId == ACTION_CANCEL)
        {
            getShop().removeScreen(GetType());
        }
    }
}
