/*
 * Shows one item's details in a sliding dialog: its icon, name and description, the player's
 * spectacles count, and either a price with a buy question or, for an owned item, just an OK
 * button. One of the two prepare overloads must run before the panel can be laid out, because it
 * supplies the icon that onChangePosite waits for. Pressing OK on an unowned item either buys it
 * through CBuyItem and closes the panel, or, when the item cannot be afforded, opens a CPursePanel
 * that is given this panel and the same CBuyItem. Size and bounds come from the background sprite,
 * and CPanel uses them for its show and hide positions.
 */
using UnityEngine;

public class CItemPanel : CPanel, IActionsReceiver, ITouchHierarchi {
    const int ACTION_OK = 1;
    const int ACTION_CANCEL = 2;
    CButton btnOk, btnCancel;
    CSpecs specs;
    CSprite back, icon;
    CStaticText name, description, question;
    CLabel priceLabel;
    CSprite priceBack;
    CBuyItem buyItem;
    /// <summary>
    /// True after the owned-item prepare; it hides the cancel button, buy question and price, and
    /// makes OK simply close the panel.
    /// </summary>
    bool alreadyBuy;

    public CItemPanel(CLevelScene scene) : base(scene) {
        back = new CSprite("@x/gui/interface@small.bin", "@x/gui/interface@small.png");
        back.setCamera(scene.getGuiCamera());
        back.setFrame(82);
        specs = new CSpecs(scene);
        specs.setCamera(scene.getGuiCamera());
        btnOk = new CButton("@x/gui/interface@small.bin", "@x/gui/interface@small.png", DB.SELECT_SND, null, this, ACTION_OK, -1, 46, 47, 0);
        btnOk.setCamera(scene.getGuiCamera());
        btnOk.enableTouch();
        btnCancel = new CButton("@x/gui/interface@small.bin", "@x/gui/interface@small.png", DB.SELECT_SND, null, this, ACTION_CANCEL, -1, 67, 68, 0);
        btnCancel.setCamera(scene.getGuiCamera());
        btnCancel.enableTouch();
        name = new CStaticText(scene.getFont2());
        name.setCamera(scene.getGuiCamera());
        name.setColor(Color.black);
        description = new CStaticText(scene.getFont1());
        description.setCamera(scene.getGuiCamera());
        description.setColor(Color.black);
        // Wraps the description at 90% of the panel width; getSizeX already reflects the
        // background sprite because getSize is overridden below.
        description.setLineWidth(getSizeX() * 0.9f);
        question = new CStaticText(scene.getFont1());
        question.setCamera(scene.getGuiCamera());
        question.setColor(Color.black);
        question.setLineWidth(getSizeX() * 0.9f);
        // This is the default buy question; the auto-unlock branch of prepare empties it.
        question.setText(getScene().getMgr().getText("buy_question"));
        priceBack = new CSprite("@x/gui/interface@small.bin", "@x/gui/interface@small.png");
        priceBack.setCamera(scene.getGuiCamera());
        priceBack.setFrame(41);
        priceLabel = new CLabel("@x/gui/interface@small.bin", "@x/gui/interface@small.png", scene.getFont2(), true);
        priceLabel.setCamera(scene.getGuiCamera());
        priceLabel.setFrame(80);
        priceLabel.getText().setHorAlign(E_HALIGN.RIGHT);
    }

    public override void release() {
        base.release();
        back.release();
        specs.release();
        btnOk.release();
        btnCancel.release();
        icon.release();
        name.release();
        description.release();
        question.release();
        priceBack.release();
        priceLabel.release();
    }

    public override void draw() {
        base.draw();
        back.draw();
        specs.draw();
        if (!alreadyBuy) {
            btnCancel.draw();
        }
        btnOk.draw();
        icon.draw();
        name.draw();
        description.draw();
        if (!alreadyBuy) {
            question.draw();
            priceBack.draw();
            priceLabel.draw();
        }
    }

    /// <summary>
    /// Prepares the panel for an item that is not yet owned; the CBuyItem built here holds the
    /// type, data name and price that canBuy and buy use later.
    /// </summary>
    public void prepare(CSprite itemIcon, E_ITEM_TYPE _itemType, string _itemDataName, int _price, int _unlock, string nameLoc, string descrLoc) {
        buyItem = new CBuyItem(getScene().getMgr().getGame(), _itemType, _itemDataName, _price);
        icon = itemIcon;
        icon.setCamera(getScene().getGuiCamera());
        // With auto-unlock on and a non-negative unlock level, the description's last line is
        // replaced by a note naming the level that unlocks the item, and the buy question is
        // emptied.
        if (CUserConfig.AUTOUNLOCK_ENABLED && _unlock >= 0) {
            string text = getScene().getMgr().getText(descrLoc);
            // Finds the last newline and keeps only the text before it, so "Fast tower\nBuy now"
            // becomes "Fast tower"; with no newline, cut stays at the full length and the whole
            // text is kept.
            int cut = text.Length;
            for (int i = text.Length - 1; i >= 0; --i) {
                if (text[i] == '\n') {
                    cut = i;
                    break;
                }
            }
            text = text.Substring(0, cut);
            description.setText(text + "\n\n" + getScene().getMgr().getText("auto_unlock") + " " + getScene().getMgr().getText("auto_unlock2") + " " + getScene().getMgr().getStore().getLevelStringId(_unlock));
            question.setText(string.Empty);
        }
        else {
            description.setText(getScene().getMgr().getText(descrLoc));
        }
        name.setText(getScene().getMgr().getText(nameLoc));
        priceLabel.getText().setText(_price.ToString());
        // Re-runs layout now that the icon and text sizes are known.
        repeatPosite();
    }

    /// <summary>
    /// Prepares the panel for an item that is already owned, so no price, question or cancel button
    /// is set up.
    /// </summary>
    public void prepare(CSprite itemIcon, string nameLoc, string descrLoc) {
        alreadyBuy = true;
        icon = itemIcon;
        icon.setCamera(getScene().getGuiCamera());
        name.setText(getScene().getMgr().getText(nameLoc));
        description.setText(getScene().getMgr().getText(descrLoc));
        repeatPosite();
    }

    public override void show() {
        base.show();
        // Refreshes the spectacles display on each show, since purchases made elsewhere may have
        // changed the count.
        specs.setSpecs(getScene().getMgr().getStore().spectacles);
        repeatPosite();
    }

    public override Vector3 getSize() {
        return back.getSize();
    }

    public override Vector3 getMin() {
        return back.getMin();
    }

    public void onAction(int actId) {
        if (actId == ACTION_OK) {
            if (!alreadyBuy) {
                // When the player cannot pay, the purse panel receives this item and this panel,
                // so after a top-up it can buy the item itself and close both panels.
                if (!buyItem.canBuy()) {
                    CPursePanel pp = (CPursePanel)getScene().addPanel(typeof(CPursePanel));
                    pp.setBuyItem(buyItem, this);
                }
                else {
                    buyItem.buy();
                    // The game is saved right after the purchase; then the level is told about new
                    // items and the GUI's spectacles count is refreshed before the panel closes.
                    getScene().getMgr().getGame().save(true);
                    Fwk.getSndMgr().playSound(DB.ITEM_BUY_SND);
                    getScene().getLevel().checkNewItems();
                    getScene().getLevel().getGui().onChangeSpecs();
                    getScene().removePanel(this);
                }
            }
            else {
                getScene().removePanel(this);
            }

        }
        else if (actId == ACTION_CANCEL) {
            getScene().removePanel(this);
        }
    }

    protected override void onChangePosite(ref Vector3 newPosite) {
        base.onChangePosite(ref newPosite);
        // Layout is skipped until the background exists and prepare has supplied an icon, because
        // positioning can be reached through repeatPosite before then.
        if (back != null && icon != null) {
            back.setPosite(newPosite);
            specs.setPosite(newPosite.x - specs.getCenterX(), newPosite.y + getMaxY(), newPosite.z - 0.01f);
            // Cancel sits at the left edge and OK at the right, each inset by half a button width
            // and raised by three quarters of the button's lower extent.
            btnCancel.setPosite(newPosite.x + getMinX() + btnOk.getSizeX() / 2, newPosite.y - btnOk.getMinY() * 0.75f, newPosite.z - 0.01f);
            btnOk.setPosite(newPosite.x + getMaxX() - btnCancel.getSizeX() / 2, newPosite.y - btnCancel.getMinY() * 0.75f, newPosite.z - 0.01f);
            priceBack.setPosite(newPosite.x, newPosite.y + priceBack.getSizeY() * 0.45f, newPosite.z - 0.01f);
            priceLabel.setPosite(newPosite.x - priceLabel.getCenterX(), priceBack.getPositeY() + priceBack.getCenterY(), newPosite.z - 0.02f);
            // The question is centered horizontally on screen, just above the price plate.
            question.setPosite(Render.getHalfWidth(), priceBack.getPositeY() + priceBack.getMaxY() + priceBack.getCenterY() - question.getCenterY(), newPosite.z - 0.01f);
            if (!alreadyBuy) {
                // Splits the space between the bottom of the specs and the top of the question,
                // minus the icon and description heights, into three equal gaps. For example,
                // specs bottom 400, question top 200, icon 60 and description 80 give height =
                // (400-200-60-80)/3 = 20, an icon center at 400-20-30 = 370 and a description
                // center at 370-30-20-40 = 280.
                float height = (specs.getPositeY() + specs.getMinY() - question.getPositeY() - question.getMaxY() - icon.getSizeY() - description.getSizeY()) / 3.0f;
                float dy = specs.getMinY() + specs.getPositeY() - height - icon.getSizeY() / 2;
                icon.setPositeY(dy - icon.getCenterY());
                icon.setPositeZ(newPosite.z - 0.01f);
                // The name is shifted right by 0.65 icon widths, then the icon is placed 0.65 icon
                // widths left of the name's left edge, so the pair reads as one centered row; the
                // name must be placed before the icon's X is set.
                name.setPositeX(newPosite.x + icon.getSizeX() * 0.65f - name.getCenterX());
                name.setPositeZ(newPosite.z - 0.1f);
                icon.setPositeX(name.getPositeX() + name.getMinX() - icon.getSizeX() * 0.65f - icon.getCenterX());
                name.setPositeY(icon.getPositeY() + icon.getCenterY());
                dy -= icon.getSizeY() / 2 + height + description.getSizeY() / 2;
                description.setPosite(newPosite.x, dy, newPosite.z - 0.01f);
            }
            else {
                // For an owned item the gaps come from the full panel height less the specs, icon,
                // description and OK button heights, since no question or price takes up room.
                float height = (getSizeY() - specs.getSizeY() - icon.getSizeY() - description.getSizeY() - btnOk.getSizeY()) / 3.0f;
                float dy = specs.getMinY() + specs.getPositeY() - height - icon.getSizeY() / 2;
                icon.setPositeY(dy - icon.getCenterY());
                icon.setPositeZ(newPosite.z - 0.01f);
                name.setPositeX(newPosite.x + icon.getSizeX() * 0.65f - name.getCenterX());
                name.setPositeZ(newPosite.z - 0.1f);
                icon.setPositeX(name.getPositeX() + name.getMinX() - icon.getSizeX() * 0.65f - icon.getCenterX());
                name.setPositeY(icon.getPositeY() + icon.getCenterY());
                dy -= icon.getSizeY() / 2 + height + description.getSizeY() / 2;
                description.setPosite(newPosite.x, dy, newPosite.z - 0.01f);
            }
        }
    }
}
