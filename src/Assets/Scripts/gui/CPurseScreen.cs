/*
 * Purchase screen inside the shop. It shows one button per id from the purchases loader, each with
 * a specs-count text and, unless the purchase type is TEQUILA, a price label. There is also a back
 * button and, while specsTellFriendCount is below 3, a free-purchase button that runs CEMailAlg.
 * Pressing a purchase button creates a CPurseAlg with this screen as receiver, and touch stays off
 * while either algorithm runs. On success the specs are credited, and a pending buyItem from
 * setBuyItem is bought automatically. When the algorithm then ends, both this screen and the item
 * screen are closed.
 */
using System;
using UnityEngine;

/// <summary>
/// Экран покупок.
/// </summary>
public class CPurseScreen : CShopScreen, IActionsReceiver, ITouchHierarchi, IEMailAlgReceiver, IPurseAlgReceiver
{
    private const int ACTION_BACK = 1;
    private const int ACTION_FREE_PURSE = 2;
    /// <summary>
    /// Purchase actions are ACTION_PURSE plus the purchase id, so any action from 3 up is a
    /// purchase. Example: id 2 gives action 5.
    /// </summary>
    private const int ACTION_PURSE = 3;

    private CStaticText[] gives;
    private CLabel[] dollars;
    private CButton btnBack;
    private CButton freePurchase;
    private CButton[] buttons;
    private CPurseAlg purseAlg;
    private CEMailAlg emailAlg;
	private CBuyItem buyItem;
    private Type itemScreen;

    private bool buyed;

    public CPurseScreen(CShop shop)
        : base(shop)
    {
        // These ids index both the user config purchases and the button frames; the layout below
        // reads buttons[0], so at least one id is expected.
        int[] ids = shop.getScene().getMgr().getGame().getPurchasesLoader().getButtonsIds();

        btnBack = new CButton(
            DB.MENU_BIN,
            "@x/gui/menu.png",
            DB.SELECT_SND,
            null,
            this,
            ACTION_BACK,
            -1,
            22,
            23,
            22);

        const int FRAME_DOLLAR_NORMAL = 69;

        btnBack.enableTouch();

        btnBack.setPosite(
            btnBack.getSizeX() * 0.6f - btnBack.getCenterX(),
            btnBack.getSizeY() * 0.6f - btnBack.getCenterY(),
            -1);
        CUserConfig.SPurchase[] purchases = ((CUserConfig)Config.getUserConfig()).purchases;

        buttons = new CButton[ids.Length];
        for (int i = 0; i < buttons.Length; i++)
        {
            // Each id selects a frame pair: 70 + id*2 when normal and the next frame when pressed.
            // Example: id 1 uses frames 72 and 73.
            buttons[i] = new CButton(
                "@x/gui/interface@small.bin",
                "@x/gui/interface@small.png",
                DB.SELECT_SND,
                null,
                this,
                ACTION_PURSE + ids[i],
                -1,
                70 + ids[i] * 2,
                70 + ids[i] * 2 + 1,
                0);
            buttons[i].enableTouch();
        }

        if (Config.getParams().purchasesType == E_PURCHASES.TEQUILA)
        {
            // With this purchase type no price labels are created, and the loops over dollars then
            // do nothing.
            dollars = new CLabel[0];
        }
        else
        {
            dollars = new CLabel[ids.Length];
            for (int i = 0; i < dollars.Length; i++)
            {
                dollars[i] = new CLabel(
                    "@x/gui/interface@small.bin",
                    "@x/gui/interface@small.png",
                    shop.getScene().getFont1(),
                    true);
                dollars[i].setFrame(FRAME_DOLLAR_NORMAL);
                dollars[i].setTextDelta(dollars[i].getCenter2(), 0);
                dollars[i].getText().setText(purchases[ids[i]].dollars.ToString() + purchases[ids[i]].currency);
            }
        }

        gives = new CStaticText[buttons.Length];
        for (int i = 0; i < gives.Length; i++)
        {
            gives[i] = new CStaticText(
                shop.getScene().getFont1());
            gives[i].setText(purchases[ids[i]].specs.ToString());
            gives[i].setColor(Color.black);
        }

        // Spreads four button widths evenly, with five equal gaps. Example: screen width 1000 and
        // button width 200 give interval 40, so the button centres land at x = 140, 380, 620 and
        // 860.
        float interval = (Render.getWidth() - buttons[0].getSizeX() * 4) / 5;
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].setPosite(
                interval + buttons[i].getSizeX() / 2 +
                (buttons[i].getSizeX() + interval) * i,
                Render.getHeight() * 0.6f - buttons[i].getCenterY(),
                -1);
        }

        for (int i = 0; i < dollars.Length; i++)
        {
            // Each price label is centred on its button in X and placed past the button's minimum
            // Y edge, half a label height away.
            dollars[i].setPosite(
                buttons[i].getPositeX() + buttons[i].getCenterX() - dollars[i].getCenterX(),
                buttons[i].getPositeY() + buttons[i].getMinY() -
                dollars[i].getMaxY() - dollars[i].getSizeY() / 2,
                buttons[i].getPositeZ());
        }

        for (int i = 0; i < gives.Length; i++)
        {
            // Each specs text is centred on its button in X and placed past the button's maximum Y
            // edge, half a text height away.
            gives[i].setPosite(
                buttons[i].getPositeX() + buttons[i].getCenterX() - gives[i].getCenterX(),
                buttons[i].getPositeY() + buttons[i].getMaxY() - gives[i].getMinY()
                + gives[i].getSizeY() / 2,
                buttons[i].getPositeZ());
        }

        CStore store = shop.getScene().getMgr().getGame().getStore();
        // The free-purchase button exists only until the friend reward has been claimed three
        // times; onEMailSuccess removes it on the third claim.
        if (store.specsTellFriendCount < 3)
        {
            freePurchase = new CButton(
                DB.MENU_BIN,
                "@x/gui/menu.png",
                DB.SELECT_SND,
                null,
                this,
                ACTION_FREE_PURSE,
                -1,
                31,
                32,
                0);
            freePurchase.enableTouch();

            freePurchase.setPosite(
                Render.getWidth() - btnBack.getSizeX() * 1.6f + btnBack.getCenterX(),
                btnBack.getSizeY() * 0.6f - btnBack.getCenterY(), -1);

        }
    }

    public override void release()
    {
        base.release();
        btnBack.release();
        for (int i = 0; i < buttons.Length; i++) buttons[i].release();
        for (int i = 0; i < dollars.Length; i++) dollars[i].release();
        for (int i = 0; i < gives.Length; i++) gives[i].release();
        if (freePurchase != null) freePurchase.release();
        if (emailAlg != null) emailAlg.release();
    }

    public override void onShow()
    {
        base.onShow();
        getShop().getScene().getMgr().getGame().getCollector().onPurseScreenEnter();
    }

    public override void draw()
    {
        base.draw();

        for (int i = 0; i < buttons.Length; i++) buttons[i].draw();
        for (int i = 0; i < dollars.Length; i++) dollars[i].draw();
        if (purseAlg != null) purseAlg.draw();
        for (int i = 0; i < gives.Length; i++) gives[i].draw();
        if (freePurchase != null) freePurchase.draw();
        btnBack.draw();
        if (emailAlg != null) emailAlg.draw();
    }

    public override void process()
    {
        base.process();

        if (purseAlg != null) purseAlg.process();
        if (emailAlg != null) emailAlg.process();

        // Escape acts as the back button, but only while no purchase or e-mail flow is running and
        // touch is enabled.
        if (Input.GetKeyDown(KeyCode.Escape) && isTouchEnabled())
        {
            onAction(ACTION_BACK);
        }
    }

    /// <summary>
    /// Remembers an item to buy automatically after a successful purchase, and the screen type to
    /// close together with this one.
    /// </summary>
    public void setBuyItem(CBuyItem _buyItem, Type _itemScreen)
    {
        buyItem = _buyItem;
        itemScreen = _itemScreen;
    }

    public void onPurseSuccess(int giveSpces)
    {
        Fwk.getSndMgr().playSound(DB.ITEM_BUY_SND);
        // The specs are credited before the auto-buy check, so canBuy sees the new balance.
        getScene().getMgr().getStore().spectacles += giveSpces;
		if ((buyItem != null) && (buyItem.canBuy()))
		{
			buyItem.buy();
            buyed = true;
            getShop().getScene().getMgr().getGame().getCollector().onPurseAutobuy();
		}
        // The game is saved only after both the credit and a possible auto-buy have been applied.
        getScene().getMgr().getGame().save(true);
        getShop().updateSpecs();
    }

    public void onPurseMessage(CMessage msg)
    {
        // Centres the message on the screen and gives it Z -2, the same placement used for e-mail
        // messages.
        msg.setPosite2(new UnityEngine.Vector2(Render.getHalfWidth(), Render.getHalfHeight()) - msg.getCenter2());
        msg.setPositeZ(-2);
    }

    public void onPurseEnd()
    {
        // Called by CPurseAlg when it ends, so the reference is dropped here. If an auto-buy
        // happened, the item screen and this screen are both removed.
        purseAlg.release(); purseAlg = null;
        if (buyed)
        {
            getShop().removeScreen(itemScreen);
            getShop().removeScreen(this.GetType());
        }
    }

    public override bool isTouchEnabled()
    {
        return base.isTouchEnabled() && (purseAlg == null) && (emailAlg == null);
    }

    public void onAction(int actId)
    {
        if (actId >= ACTION_PURSE)
        {
            // Removing the offset gives back the purchase id. Example: action 5 minus 3 gives
            // index 2 into purchases.
            actId -= ACTION_PURSE;
            if (purseAlg != null) purseAlg.release();
            purseAlg = new CPurseAlg(
                this.getShop().getScene(),
                this,
                ((CUserConfig)Config.getUserConfig()).purchases[actId].id,
                ((CUserConfig)Config.getUserConfig()).purchases[actId].specs,
                actId);
        }
        else if (actId == ACTION_BACK)
        {
            getShop().removeScreen(this.GetType());
        }
        else if (actId == ACTION_FREE_PURSE)
        {
            emailAlg = new CEMailAlg(getShop().getScene(), this);
        }
    }

    public void onEMailSuccess()
    {
        CStore store = getScene().getMgr().getStore();
        // The guard keeps the reward at three claims. Each claim adds 10 specs, and the third
        // claim also removes the free-purchase button.
        if (store.specsTellFriendCount < 3)
        {
            store.specsTellFriendCount++;
            store.spectacles += 10;
            Fwk.getSndMgr().playSound(DB.ITEM_BUY_SND);
            getShop().updateSpecs();
            if (store.specsTellFriendCount >= 3)
            {
                freePurchase.release();
                freePurchase = null;
            }
        }
    }

    public void onEMailEnd()
    {
        emailAlg.release(); emailAlg = null;
    }

    public void onEMailMessage(CMessage msg)
    {
        msg.setPosite2(new UnityEngine.Vector2(Render.getHalfWidth(), Render.getHalfHeight()) - msg.getCenter2());
        msg.setPositeZ(-2);
    }
}
