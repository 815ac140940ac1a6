/*
 * A purchase panel for the full version, with buy, cancel and already-bought buttons. Buy or
 * already-bought creates a CUnlockAlg, which the panel processes and draws and which reports back
 * through the IUnlockAlgReceiver callbacks. onPurseEnd releases it, and only if onPurseSuccess
 * came first does it set the store's full-version flag, save, send the success action to the
 * receiver and close the panel. setReceiver must be called before cancel, a successful purchase or
 * the buyfull console command reaches the receiver. Layout happens in onChangePosite, which
 * repeatPosite triggers at the end of the constructor.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class CUnlockPanel : CPanel, IActionsReceiver, ITouchHierarchi, IUnlockAlgReceiver
{
	private CTextButton btnBuy;
	private CButton btnCancel;
	private CStaticText text;
	private CSprite back;

	private CButton alreadyBtn;
	private CStaticText alreadyText;

	private const int ACTION_BUY = 1;
	private const int ACTION_CANCEL = 2;
	private const int ACTION_ALREADY = 3;

	private bool successBuy;
	private IActionsReceiver receiver;
	/// <summary>
	/// Non-null only while a purchase is in progress; process, draw and release skip it when null.
	/// </summary>
	private CUnlockAlg unlockAlg;

	/// <summary>
	/// Action ids sent to the receiver on success or cancel.
	/// </summary>
	private int successAction, cancelAction;
	private string unlockPurseId;
	
	public CUnlockPanel(CLevelScene scene) : base(scene)
	{
		back = new CSprite("@x/gui/unlock.bin", "@x/gui/unlock.png");
		back.setCamera(scene.getGuiCamera());
		back.setFrame(0);

		btnBuy = new CTextButton("@x/gui/unlock.bin", "@x/gui/unlock.png", DB.SELECT_SND, null, scene.getFont1(), this, ACTION_BUY, -1,
		                         1, 1, 1);
		btnBuy.setCamera(scene.getGuiCamera());
		btnBuy.enableTouch();

		
		btnBuy.getText().setText(getScene().getMgr().getGame().getLoc().getText("buy"));
		btnBuy.getText().setColor (Color.white);
		
		// With non-standard fonts the label is shifted by 9% of the button's height.
		if (scene.getMgr().getFonts().isStandart()) btnBuy.setTextDelta(btnBuy.getCenterX(), btnBuy.getCenterY(), -0.01f);
		else btnBuy.setTextDelta(btnBuy.getCenterX(), btnBuy.getCenterY() + btnBuy.getSizeY() * 0.09f, -0.01f);

		btnCancel = new CButton("@x/gui/unlock.bin", "@x/gui/unlock.png", DB.SELECT_SND, null, this, ACTION_CANCEL, -1, 2, 2, 2);
		btnCancel.setCamera(scene.getGuiCamera());
		btnCancel.enableTouch();

		//ALREADY buy
		alreadyBtn = new CButton("@x/gui/unlock.bin", "@x/gui/unlock.png", DB.SELECT_SND, null, this, ACTION_ALREADY, -1, 1, 1, 1);
		alreadyBtn.setCamera(scene.getGuiCamera());
		alreadyBtn.enableTouch();

		alreadyText = new CStaticText(scene.getFont1());
		alreadyText.setCamera(scene.getGuiCamera());
		alreadyText.setText("[ " + getScene().getMgr().getGame().getLoc().getText("already_buy") + " ]");
		alreadyText.setColor(Color.yellow);
		alreadyText.setVerAlign(E_VALIGN.MIDDLE);

		unlockPurseId = ((CUserConfig)Config.getUserConfig()).tryAndBuyPurchase;

        String price = ((CUserConfig)Config.getUserConfig()).tryAndBuyPrice;

		text = new CStaticText(scene.getFont1());
		text.setCamera(scene.getGuiCamera());
		text.setColor(Color.white);
		text.setLineWidth(back.getSizeX() * 0.7f);

        // New users see the pre_unlock texts and others the post_unlock texts, with the configured
        // price between them.
        if (scene.getMgr().getGame().getStore().newUser)
        {
            text.setText(getScene().getMgr().getGame().getLoc().getText("pre_unlock") + " " + price + " " + getScene().getMgr().getGame().getLoc().getText("pre_unlock2"));
        }
        else {
            text.setText(getScene().getMgr().getGame().getLoc().getText("post_unlock") + " " + price + " " + getScene().getMgr().getGame().getLoc().getText("post_unlock2"));
        }
		text.setVerAlign(E_VALIGN.MIDDLE);
		text.setHorAlign(E_HALIGN.MIDDLE);
		
		repeatPosite();
	}
	override public void release()
	{
		base.release();
		btnBuy.release();
		btnCancel.release();
		back.release();
		text.release();

		alreadyText.release();
		alreadyBtn.release();

		if (unlockAlg != null) unlockAlg.release();
	}

	public void setReceiver(IActionsReceiver _receiver, int _successAction, int _cancelAction)
	{
		receiver = _receiver;
		successAction = _successAction;
		cancelAction = _cancelAction;
	}

	override public void draw()
	{
		base.draw();
		btnBuy.draw();
		btnCancel.draw();
		back.draw();

		alreadyText.draw();
		
		text.draw();

		if (unlockAlg != null) unlockAlg.draw();
	}
	override public void process()
	{
		base.process();
		if (unlockAlg != null) unlockAlg.process();
	}

	override public Vector3 getSize()
	{
		return back.getSize();
	}
	override public Vector3 getMin()
	{
		return back.getMin();
	}

	#region IActionsReceiver implementation
	public void onAction(int actId)
	{
		if(actId == ACTION_BUY)
		{
		    // Each press creates a new algorithm; the already-bought button builds the same
		    // algorithm with an extra true argument.
		    unlockAlg = new CUnlockAlg((CDarkScene)getScene(), this, unlockPurseId);
			getScene().getMgr().getGame().getCollector().onUnlockBuy();
		}
		else if(actId == ACTION_CANCEL)
		{
			// The receiver is told before the panel removes itself.
			receiver.onAction(cancelAction);
			getScene().removePanel(this);
			getScene().getMgr().getGame().getCollector().onUnlockCancel();
		}
		else if (actId == ACTION_ALREADY)
		{
			unlockAlg = new CUnlockAlg((CDarkScene)getScene(), this, unlockPurseId, true);
		}
	}
	
	#endregion
	
	
	
	
	
	#region ITouchHierarchi implementation
	override public void onConsoleHelp(LinkedList<string> helps)
	{
		addHelp(helps, "buyfull", "buy full version");
	}
	override public bool onConsole(CCommand cmd)
	{
		bool handled = base.onConsole(cmd);
		// Reports success and closes without setting the store flag or saving.
		if(cmd.isEqual("buyfull"))
		{
			receiver.onAction(successAction);
			getScene().removePanel(this);
			return true;
		}
		return handled;
	}
	
	#endregion

	#region IUnlockAlgReceiver implementation

    public void onPurseSuccess()
    {
        successBuy = true;
    }

    public void onPurseMessage(CMessage msg)
    {
        // Centres the message on screen, with z one less than the panel's.
        msg.setPosite2(new Vector2(Render.getHalfWidth(), Render.getHalfHeight()) - msg.getCenter2());
        msg.setPositeZ(getPositeZ() - 1);
        msg.setCamera(getScene().getGuiCamera());
    }

    /// <summary>
    /// The algorithm is released and cleared first, so later process and draw calls no longer reach
    /// it, even after a failed purchase.
    /// </summary>
    public void onPurseEnd()
    {
        unlockAlg.release();
        unlockAlg = null;
        if (successBuy)
        {
            getScene().getMgr().getGame().getStore().unlockFullVersion = true;
            getScene().getMgr().getGame().save(true);
            receiver.onAction(successAction);
            getScene().removePanel(this);
            getScene().getMgr().getGame().getCollector().onUnlockSuccess();
			getScene().getLevel().changeSpecs(30);
        }
    }

    #endregion


	override protected void onChangePosite(ref Vector3 newPosite) 
	{
		// Layout is skipped until back exists.
		if(back != null) {
			back.setPosite(newPosite);
			btnBuy.setPosite(newPosite.x, newPosite.y, newPosite.z - 0.01f);
			// The cancel button sits at the screen's far corner, offset by its own size.
			btnCancel.setPosite(Render.getWidth() - btnCancel.getSizeX(), Render.getHeight() - btnCancel.getSizeY(), newPosite.z - 0.01f);

			// The already-bought button is inset by a third of its height from the near x edge and
			// the far y edge; its text is centred on it one z step further.
			alreadyBtn.setPosite(-alreadyBtn.getMinX() + alreadyBtn.getSizeY() * 0.33f, Render.getHeight() - alreadyBtn.getMaxY() - alreadyBtn.getSizeY() * 0.33f, 
			                     newPosite.z - 0.01f);
			alreadyText.setPosite(alreadyBtn.getPositeX() + alreadyBtn.getCenterX() - alreadyText.getCenterX(), alreadyBtn.getPositeY() + alreadyBtn.getCenterY() - alreadyText.getCenterY(),
			                      newPosite.z - 0.02f);

			// The body text is centred horizontally and placed 19.5% (standard fonts) or 20% of
			// the panel's height above its minimum y.
			if (getScene().getMgr().getFonts().isStandart()) text.setPosite(newPosite.x - text.getCenterX(), newPosite.y + getMinY() + getSizeY() * 0.195f, newPosite.z - 0.01f);
			else text.setPosite(newPosite.x - text.getCenterX(), newPosite.y + getMinY() + getSizeY() * 0.20f, newPosite.z - 0.01f);

		}
		base.onChangePosite(ref newPosite);
	}
}
