/*
 * Builds an item panel with OK and Cancel buttons, a specs block, name, description, buy question
 * and price label, all drawn on the scene's GUI camera. A static flag is raised while such a panel
 * exists. release frees every part, asks the store to auto-assign towers, rebuilds the level GUI's
 * tower list, and clears the flag.
 */
using UnityEngine;

public class CItemAdvertPanel : CItemPanel {
    private const int ACTION_OK = 1;
    private const int ACTION_CANCEL = 2;

    private CButton btnOk;
    private CButton btnCancel;
    private CSpecs specs;
    private CSprite back;
    
    private CStaticText name;
    private CStaticText description;
    private CStaticText question;
    
    private CLabel priceLabel;
    private CSprite priceBack;
    
    /// <summary>
    /// Shared by all instances: each constructor sets it and each release clears it.
    /// </summary>
    public static bool anyAdvertGrayTowersOnScreen = false;

    public CItemAdvertPanel(CLevelScene scene) : base(scene) {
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
        // Wraps text at three quarters of the panel width, which the base constructor has already
        // set.
        description.setLineWidth(getSizeX() * 0.75f);

        question = new CStaticText(scene.getFont1());
        question.setCamera(scene.getGuiCamera());
        question.setColor(Color.black);
        question.setLineWidth(getSizeX() * 0.75f);
        question.setText(getScene().getMgr().getText("buy_question"));
        
        priceBack = new CSprite("@x/gui/interface@small.bin", "@x/gui/interface@small.png");
        priceBack.setCamera(scene.getGuiCamera());
        priceBack.setFrame(41);
        
        priceLabel = new CLabel("@x/gui/interface@small.bin", "@x/gui/interface@small.png", scene.getFont2(), true);
        priceLabel.setCamera(scene.getGuiCamera());
        priceLabel.setFrame(80);
        priceLabel.getText().setHorAlign(E_HALIGN.RIGHT);
        
        anyAdvertGrayTowersOnScreen = true;
    }
    
    public override void release() {
        base.release();
        back.release();
        specs.release();
        btnOk.release();
        btnCancel.release();
        name.release();
        description.release();
        question.release();
        priceBack.release();
        priceLabel.release();
        // Runs after the panel's own parts are freed: the store's autoTowers first, then the GUI
        // rebuilds its towers.
        getScene().getMgr().getStore().autoTowers();
        getScene().getLevel().getGui().recreateTowers();
        anyAdvertGrayTowersOnScreen = false;
    }
}
