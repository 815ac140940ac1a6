/*
 * Drives one purchase as a state machine that the owner advances by calling process every frame.
 * The constructor starts the platform support check and shows a "connect" message. A successful
 * check leads to a connection check, then to an optional confirmation popup, then to the buy
 * request. Each new message first frees the previous one through releasemsg and is passed to the
 * receiver through showmsg. Messages shown with showmsg(true) move to MESSAGE, where the message's
 * next reported index ends the flow. `end` resets the state and calls the receiver's onPurseEnd,
 * which is its signal to drop this object.
 */
using UnityEngine;

public class CPurseAlg : CObject
{
	private enum E_BUY_STATE
	{
		NONE,
		CHECK_SUPPORT,
		CHECK_CONNECTION,
		BUY,
		MESSAGE,
        POPUP,
	}

	private CDarkScene scene;
	private IPurseAlgReceiver receiver;
	private CMessage msg;
	/// <summary>
	/// NONE is both the state before any step and the state after end; process does nothing in it.
	/// </summary>
	private E_BUY_STATE buyState = E_BUY_STATE.NONE;
	private E_RESULT result;
    private string buyItemId;
	private int giveSpces;
    private int btnIndex;

	public CPurseAlg(CDarkScene _scene, IPurseAlgReceiver _receiver, string _buyItemId, int _giveSpces, int _btnIndex)
	{
        btnIndex = _btnIndex;
		scene = _scene;
		receiver = _receiver;
		giveSpces = _giveSpces;
		buyItemId = _buyItemId;
		// The support check is started here so that the first process call can already poll its
		// result.
		Plugins.getPurs().checkSupported();
		buyState = E_BUY_STATE.CHECK_SUPPORT;
		releasemsg();
		msg = new CMessage(scene, scene.getMgr().getText("connect"), false);
		showmsg(false);
        scene.getMgr().getGame().getCollector().onPurseButtonClick(btnIndex);
	}

	public override void release()
	{
		base.release();
		releasemsg();
	}

	public void process()
	{
		if (buyState == E_BUY_STATE.CHECK_SUPPORT)
		{
			E_RESULT res = Plugins.getPurs().getResult();
			if (res == E_RESULT.NONE)
			{
				// While still waiting, a message index of 0 or more ends the whole flow early.
				if (msg.getIndex() >= 0) end();
				return;
			}
			if (res == E_RESULT.SUCCESS)
			{
				buyState = E_BUY_STATE.CHECK_CONNECTION;
                scene.getMgr().getGame().getCon().check();
			}
			else
			{
				releasemsg();
				msg = new CMessage(scene, scene.getMgr().getText("error"), true);
				showmsg(true);
			}
        }
		else if (buyState == E_BUY_STATE.CHECK_CONNECTION)
		{
            E_RESULT res = scene.getMgr().getGame().getCon().getResult();
            // The purchases loader must also be done before the flow may move past this state,
            // even after the connection result arrives.
            if ((res == E_RESULT.NONE) || !scene.getMgr().getGame().getPurchasesLoader().isDone())
            {
                if (msg.getIndex() >= 0) end();
                return;
            }
			if (res == E_RESULT.SUCCESS)
			{
                // With a popup, the buy request is sent only after the user answers in the POPUP
                // state.
                if (Plugins.getPurs().isNeedPopup())
                {
                    buyState = E_BUY_STATE.POPUP;
                    releasemsg();
                    msg = new CMessage(scene, scene.getMgr().getText(
                        ((CUserConfig)Config.getUserConfig()).purchases[btnIndex].popup)
                        , true, false);
                    showmsg(false);
                }
                else
                {
                    buyState = E_BUY_STATE.BUY;
                    Plugins.getPurs().buy(buyItemId);
                    releasemsg();
                    msg = new CMessage(scene, scene.getMgr().getText("connect"));
                    showmsg(false);
                }
			}
			else
			{
				releasemsg();
				msg = new CMessage(scene, scene.getMgr().getText("error"), true);
				showmsg(true);
			}
        }
        else if (buyState == E_BUY_STATE.POPUP)
        {
            // Index 0 confirms and sends the buy request; index 1 ends the flow; any other value
            // keeps waiting.
            if (msg.getIndex() == 0)
            {
                buyState = E_BUY_STATE.BUY;
                Plugins.getPurs().buy(buyItemId);
                releasemsg();
                msg = new CMessage(scene, scene.getMgr().getText("connect"));
                showmsg(false);
            }

            else if (msg.getIndex() == 1)
            {
                end();
            }
        }
		else if (buyState == E_BUY_STATE.BUY)
		{
			E_RESULT res = Plugins.getPurs().getResult();
            if (res == E_RESULT.NONE) return;
			if ((res == E_RESULT.SUCCESS))
			{
				releasemsg();
				msg = new CMessage(scene, scene.getMgr().getText("success"), true);
				showmsg(true);
                scene.getMgr().getGame().getCollector().onPurseSuccess(btnIndex);
				// The receiver credits giveSpces; the success message then waits in MESSAGE for a
				// button press before end runs.
				receiver.onPurseSuccess(giveSpces);
			}
			else if (res == E_RESULT.CANCEL)
			{
				end();
			}
			else
			{
				releasemsg();
				msg = new CMessage(scene, scene.getMgr().getText("error_purchase"), true);
				showmsg(true);
			}
        }
		else if (buyState == E_BUY_STATE.MESSAGE)
		{
			if (msg.getIndex() >= 0) end();
		}
	}

	public void draw()
	{
		if (msg != null) msg.draw();
	}

	private void releasemsg()
	{
		if (msg != null) { msg.release(); msg = null; }
	}

	/// <summary>
	/// The receiver positions the message; changeState moves to MESSAGE so that the next reported
	/// index ends the flow.
	/// </summary>
	private void showmsg(bool changeState)
	{
		receiver.onPurseMessage(msg);
        if (changeState) buyState = E_BUY_STATE.MESSAGE;
	}

	private void end()
	{
		buyState = E_BUY_STATE.NONE;
		releasemsg();
		receiver.onPurseEnd();
	}
}
