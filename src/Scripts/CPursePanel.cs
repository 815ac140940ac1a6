/*
 * Purchase dialog for topping up spectacles. It has one button per purchase id from the purchases
 * loader, each labeled with the spectacles it gives and, except in TEQUILA purchase mode, its
 * price, plus an optional free-purchase button and an OK button that closes the dialog. A purchase
 * button starts a CPurseAlg and the free-purchase button a CEMailAlg; this panel processes and
 * draws both, and they report back through the receiver callbacks, while isTouchEnabled reports
 * false as long as either is running. When setBuyItem was called by an item panel, a purchase that
 * makes the item affordable buys it and closes both panels once the purchase flow ends.
 */
using UnityEngine;

public class CPursePanel : CPanel, IActionsReceiver, ITouchHierarchi, IEMailAlgReceiver, IPurseAlgReceiver {
    const int ACTION_OK = 1;
    const int ACTION_FREE_PURSE = 2;
    const int ACTION_PURSE = 3;

    /// <summary>
    /// Parallel with gives and, unless empty, dollars; all three are indexed by position in the
    /// loader's id list.
    /// </summary>
    CButton[] buttons;
    CSprite back;
    CButton btnOk;
    CSpecs specs;
    CPurseAlg purseAlg;
    CStaticText[] gives;
    CLabel[] dollars;
    CButton freePurchase;
    CBuyItem buyItem;
    /// <summary>
    /// The item panel that opened this one; it is closed together with this panel after an
    /// automatic buy.
    /// </summary>
    CPanel itemPanel;
    CEMailAlg emailAlg;
    /// <summary>
    /// Set when a purchase automatically bought the pending item; onPurseEnd then closes both
    /// panels.
    /// </summary>
    bool buyed;

    public CPursePanel(CLevelScene scene) : base(scene) {
        int[] buttonsIds = scene.getMgr().getGame().getPurchasesLoader().getButtonsIds();
        back = new CSprite("@x/gui/interface@small.bin", "@x/gui/interface@small.png");
        back.setCamera(scene.getGuiCamera());
        back.setFrame(79);
        btnOk = new CButton("@x/gui/interface@small.bin", "@x/gui/interface@small.png", DB.SELECT_SND, null, this, ACTION_OK, -1, 67, 68, 67);
        btnOk.setCamera(scene.getGuiCamera());
        btnOk.enableTouch();
        specs = new CSpecs(scene);
        specs.setCamera(scene.getGuiCamera());
        specs.setSpecs(scene.getMgr().getStore().spectacles);
        CUserConfig.SPurchase[] purchases = ((CUserConfig)Config.getUserConfig()).purchases;
        buttons = new CButton[buttonsIds.Length];
        for (int i = 0; i < buttons.Length; ++i) {
            // The action id is ACTION_PURSE plus the purchase id, so onAction can recover it; each
            // id owns frames 70+2*id and the next one, so id 1 uses 72 and 73.
            buttons[i] = new CButton("@x/gui/interface@small.bin", "@x/gui/interface@small.png", DB.SELECT_SND, null, this, ACTION_PURSE + buttonsIds[i], -1, 70 + buttonsIds[i] * 2, 70 + buttonsIds[i] * 2 + 1, 0);
            buttons[i].setCamera(getScene().getGuiCamera());
            buttons[i].enableTouch();
        }
        Config.SParams _params = Config.getParams();
        if (_params.purchasesType == E_PURCHASES.TEQUILA) {
            // An empty array keeps the release, draw and layout loops valid when there are no
            // price labels.
            dollars = new CLabel[0];
        } else {
            dollars = new CLabel[buttonsIds.Length];
            for (int i = 0; i < dollars.Length; ++i) {
                dollars[i] = new CLabel("@x/gui/interface@small.bin", "@x/gui/interface@small.png", getScene().getFont1(), true);
                dollars[i].setCamera(getScene().getGuiCamera());
                dollars[i].setFrame(69);
                dollars[i].setTextDelta(dollars[i].getCenter2(), 0);
                // The price text is the dollar amount followed by the currency string.
                dollars[i].getText().setText(purchases[buttonsIds[i]].dollars.ToString() + purchases[buttonsIds[i]].currency);
            }
        }
        gives = new CStaticText[buttons.Length];
        for (int i = 0; i < gives.Length; ++i) {
            gives[i] = new CStaticText(getScene().getFont1());
            gives[i].setCamera(getScene().getGuiCamera());
            gives[i].setText(purchases[buttonsIds[i]].specs.ToString());
            gives[i].setColor(Color.black);
        }
        // The free-purchase reward can be earned three times; after that the button is not
        // created.
        if (getScene().getMgr().getGame().getStore().specsTellFriendCount < 3) {
            freePurchase = new CButton("@x/gui/interface@small.bin", "@x/gui/interface@small.png", DB.SELECT_SND, null, this, ACTION_FREE_PURSE, -1, 93, 94, 0);
            freePurchase.setCamera(getScene().getGuiCamera());
            freePurchase.enableTouch();
        }
        repeatPosite();
    }

    public override void release() {
        base.release();
        btnOk.release();
        back.release();
        specs.release();
        for (int i = 0; i < buttons.Length; ++i) {
            buttons[i].release();
        }
        for (int i = 0; i < gives.Length; ++i) {
            gives[i].release();
        }
        for (int i = 0; i < dollars.Length; ++i) {
            dollars[i].release();
        }
        if (purseAlg != null) {
            purseAlg.release();
        }
        if (emailAlg != null) {
            emailAlg.release();
        }
        if (freePurchase != null) {
            freePurchase.release();
        }
    }

    public override void process() {
        base.process();
        if (purseAlg != null) {
            purseAlg.process();
        }
        if (emailAlg != null) {
            emailAlg.process();
        }
        if (freePurchase != null) {
            freePurchase.process();
        }
    }

    public override void draw() {
        base.draw();
        btnOk.draw();
        back.draw();
        specs.draw();
        for (int i = 0; i < buttons.Length; ++i) {
            buttons[i].draw();
        }
        for (int i = 0; i < gives.Length; ++i) {
            gives[i].draw();
        }
        for (int i = 0; i < dollars.Length; ++i) {
            dollars[i].draw();
        }
        if (purseAlg != null) {
            purseAlg.draw();
        }
        if (emailAlg != null) {
            emailAlg.draw();
        }
        if (freePurchase != null) {
            freePurchase.draw();
        }
    }

    public override Vector3 getSize() {
        return back.getSize();
    }

    public override Vector3 getMin() {
        return back.getMin();
    }

    public void onAction(int actId) {
        if (actId == ACTION_OK) {
            getScene().removePanel(this);
        } else if (actId >= ACTION_PURSE) {
            actId -= ACTION_PURSE;
            if (purseAlg != null) {
                purseAlg.release();
            }
            purseAlg = new CPurseAlg(getScene(), this, ((CUserConfig)Config.getUserConfig()).purchases[actId].id, ((CUserConfig)Config.getUserConfig()).purchases[actId].specs, actId);
        } else if (actId == ACTION_FREE_PURSE) {
            // No earlier CEMailAlg needs releasing here, because isTouchEnabled blocks input while
            // one exists.
            emailAlg = new CEMailAlg(getScene(), this);
        }
    }

    public override bool isTouchEnabled() {
        return base.isTouchEnabled() && purseAlg == null && emailAlg == null;
    }

    public void setBuyItem(CBuyItem _buyItem, CPanel _itemPanel) {
        buyItem = _buyItem;
        itemPanel = _itemPanel;
    }

    #region IPurseAlgReceiver Members

    /// <summary>
    /// Adds the purchased spectacles, then buys the pending item if it is now affordable and
    /// records this as an auto-buy; the game is saved before the level and GUI are updated.
    /// </summary>
    public void onPurseSuccess(int giveSpces) {
        Fwk.getSndMgr().playSound(DB.ITEM_BUY_SND);
        CStore _store = getScene().getMgr().getStore();
        _store.spectacles += giveSpces;
        if (buyItem != null && buyItem.canBuy()) {
            buyItem.buy();
            buyed = true;
            getScene().getMgr().getGame().getCollector().onPurseAutobuy();
        }
        getScene().getMgr().getGame().save(true);
        if (buyed) {
            getScene().getLevel().checkNewItems();
            getScene().getLevel().getGui().onChangeSpecs();
        }
        specs.setSpecs(getScene().getMgr().getStore().spectacles);
        // Re-centers the counter, whose width may change with the new number.
        specs.setPositeX(getPositeX() - specs.getCenterX());
        getScene().getLevel().getGui().onChangeSpecs();
    }

    public void onPurseMessage(CMessage msg) {
        msg.setPosite2(new Vector2(Render.getHalfWidth(), Render.getHalfHeight()) - msg.getCenter2());
        msg.setPositeZ(getPositeZ() - 0.09f);
        msg.setCamera(getScene().getGuiCamera());
    }

    public void onEMailMessage(CMessage msg) {
        msg.setPosite2(new Vector2(Render.getHalfWidth(), Render.getHalfHeight()) - msg.getCenter2());
        msg.setPositeZ(getPositeZ() - 0.09f);
        msg.setCamera(getScene().getGuiCamera());
    }

    /// <summary>
    /// Ends the purchase flow; after an auto-buy, the item panel and this panel are both removed.
    /// </summary>
    public void onPurseEnd() {
        purseAlg.release();
        purseAlg = null;
        if (buyed) {
            getScene().removePanel(itemPanel);
            getScene().removePanel(this);
        }
    }

    #endregion

    #region IEMailAlgReceiver members

    public void onEMailSuccess() {
        // Each of the three allowed rewards adds 10 spectacles; on the third, the free-purchase
        // button is released and dropped.
        if (getScene().getMgr().getStore().specsTellFriendCount < 3) {
            getScene().getMgr().getStore().specsTellFriendCount++;
            getScene().getMgr().getStore().spectacles += 10;
            Fwk.getSndMgr().playSound(DB.ITEM_BUY_SND);
            if (getScene().getMgr().getStore().specsTellFriendCount >= 3) {
                freePurchase.release();
                freePurchase = null;
            }
            specs.setSpecs(getScene().getMgr().getStore().spectacles);
            specs.setPositeX(getPositeX() - specs.getCenterX());
            getScene().getLevel().getGui().onChangeSpecs();
        }
    }

    public void onEMailEnd() {
        emailAlg.release();
        emailAlg = null;
    }

    #endregion

    protected override void onShow() {
        base.onShow();
        getScene().getMgr().getGame().getCollector().onPurseScreenEnter();
    }

    protected override void onChangePosite(ref Vector3 newPosite) {
        base.onChangePosite(ref newPosite);
        if (btnOk != null) {
            float k = 0.3f;
            // Bottom buttons sit 0.3 of their height above the panel's Y, or 0.4 when the "@small"
            // path replacement exists and is non-empty.
            if (Pather.isReplaceExists("@small") && !string.IsNullOrEmpty(Pather.getReplace("@small"))) {
                k = 0.4f;
            }
            back.setPosite(newPosite);
            btnOk.setPosite(newPosite.x + getMaxX() - btnOk.getSizeX(), newPosite.y + btnOk.getSizeY() * k, newPosite.z - 0.01f);
            specs.setPosite(newPosite.x - specs.getCenterX(), newPosite.y + getMaxY(), newPosite.z - 0.01f);
            // The gaps assume four button slots across the width; width 900 and buttons 150 wide
            // give dx = (900-600)/5 = 60, so button i is centered at min + 135 + 210·i.
            float dx = (getSizeX() - buttons[0].getSizeX() * 4) / 5;
            for (int i = 0; i < buttons.Length; ++i) {
                buttons[i].setPosite(newPosite.x + getMinX() + dx + buttons[i].getSizeX() / 2 + (buttons[i].getSizeX() + dx) * i, newPosite.y + getMaxY() * 0.6f - buttons[i].getCenterY(), newPosite.z - 0.01f);
            }
            for (int i = 0; i < dollars.Length; ++i) {
                // Each price label is centered under its button, half its own height below the
                // button's bottom edge.
                dollars[i].setPosite(buttons[i].getPositeX() + buttons[i].getCenterX() - dollars[i].getCenterX(), buttons[i].getPositeY() + buttons[i].getMinY() - dollars[i].getMaxY() - dollars[i].getSizeY() / 2, buttons[i].getPositeZ());
            }
            for (int i = 0; i < gives.Length; ++i) {
                // Each give label is centered above its button, half its own height above the
                // button's top edge.
                gives[i].setPosite(buttons[i].getPositeX() + buttons[i].getCenterX() - gives[i].getCenterX(), buttons[i].getPositeY() + buttons[i].getMaxY() - gives[i].getMinY() + gives[i].getSizeY() / 2, buttons[i].getPositeZ());
            }
            if (freePurchase != null) {
                freePurchase.setPosite(newPosite.x + getMinX() + freePurchase.getSizeX(), newPosite.y + freePurchase.getSizeY() * k, newPosite.z - 0.01f);
            }
        }
    }
}
