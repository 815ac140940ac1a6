/// <summary>
/// Runs one purchase of buyItemId, or a restore when needRestore is set, as a state machine polled
/// by process. Construction asks the purchase plugin to check support and shows a "connect"
/// message. Later calls read the plugin result, then the game's connection check, then start the
/// buy or restore. A success or error message enters MESSAGE, and success also calls
/// onPurseSuccess. A message index that is non-negative in check or MESSAGE states, or a cancel,
/// calls end, which releases the message and calls onPurseEnd. Every new message goes to
/// onPurseMessage. A restore drains restored ids until buyItemId or an empty id.
/// </summary>
public class CUnlockAlg : CObject
{
	public CUnlockAlg(CDarkScene _scene, IUnlockAlgReceiver _receiver, string _buyItemId)
	{
		this.scene = _scene;
		this.receiver = _receiver;
		this.needRestore = false;
		this.buyItemId = _buyItemId;

		Plugins.getPurs().checkSupported();
		buyState = E_BUY_STATE.CHECK_SUPPORT;
		releasemsg();
		msg = new CMessage(scene, scene.getMgr().getText("connect"), false);
		showmsg(false);
	}
	
	public CUnlockAlg(CDarkScene _scene, IUnlockAlgReceiver _receiver, string _buyItemId, bool _needRestore)
	{
		this.scene = _scene;
		this.receiver = _receiver;
		this.needRestore = _needRestore;
		this.buyItemId = _buyItemId;

		Plugins.getPurs().checkSupported();
		buyState = E_BUY_STATE.CHECK_SUPPORT;
		releasemsg();
		msg = new CMessage(scene, scene.getMgr().getText("connect"), false);
		showmsg(false);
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
			E_RESULT result = Plugins.getPurs().getResult();
			if (result != E_RESULT.NONE)
			{
				if (result == E_RESULT.SUCCESS)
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
			else if (msg.getIndex() >= 0)
				end();
		}
		else if (buyState == E_BUY_STATE.CHECK_CONNECTION)
		{
			E_RESULT result = scene.getMgr().getGame().getCon().getResult();
			if (result != E_RESULT.NONE)
			{
				if (result == E_RESULT.SUCCESS)
				{
					if (needRestore)
					{
						buyState = E_BUY_STATE.RESTORE;
						Plugins.getPurs().restore();
					}
					else
					{
						buyState = E_BUY_STATE.BUY;
						Plugins.getPurs().buy(buyItemId);
					}

					releasemsg();
					msg = new CMessage(scene, scene.getMgr().getText("connect"));
					showmsg(false);
				}
				else
				{
					releasemsg();
					msg = new CMessage(scene, scene.getMgr().getText("error"), true);
					showmsg(true);
				}
			}
			else if (msg.getIndex() >= 0)
				end();
		}
		else if (buyState == E_BUY_STATE.BUY)
		{
			E_RESULT result = Plugins.getPurs().getResult();
			if (result != E_RESULT.NONE)
			{
				if (result == E_RESULT.SUCCESS)
				{
					releasemsg();
					msg = new CMessage(scene, scene.getMgr().getText("success"), true);
					showmsg(true);
					receiver.onPurseSuccess();
				}
				else if (result == E_RESULT.CANCEL)
					end();
				else
				{
					releasemsg();
					msg = new CMessage(scene, scene.getMgr().getText("error"), true);
					showmsg(true);
				}
			}
		}
		else if (buyState == E_BUY_STATE.RESTORE)
		{
			E_RESULT result = Plugins.getPurs().getResult();
			if (result != E_RESULT.NONE)
			{
				if (result == E_RESULT.SUCCESS)
				{
					while (true)
					{
						string productId = Plugins.getPurs().robRestored();
						
						if (string.IsNullOrEmpty(productId))
						{
							releasemsg();
							msg = new CMessage(scene, scene.getMgr().getText("error"), true);
							showmsg(true);
							break;
						}
						else if (productId == buyItemId)
						{
							releasemsg();
							msg = new CMessage(scene, scene.getMgr().getText("success"), true);
							showmsg(true);
							receiver.onPurseSuccess();
							break;
						}
					}
				}
				else if (result == E_RESULT.CANCEL)
					end();
				else
				{
					releasemsg();
					msg = new CMessage(scene, scene.getMgr().getText("error"), true);
					showmsg(true);
				}
			}
		}
		else if (buyState == E_BUY_STATE.MESSAGE)
		{
			if (msg.getIndex() >= 0)
				end();
		}
	}
	
	public void draw()
	{
		if (msg != null)
			msg.draw();
	}
	
	private void releasemsg()
	{
		if (msg != null)
		{
			msg.release();
			msg = null;
		}
	}
	
	private void showmsg(bool changeState)
	{
		receiver.onPurseMessage(msg);
		if (changeState)
			buyState = E_BUY_STATE.MESSAGE;
	}
	
	private void end()
	{
		buyState = E_BUY_STATE.NONE;
		releasemsg();
		receiver.onPurseEnd();
	}

	//========================
	// Types
	//========================
	
	private enum E_BUY_STATE
	{
		NONE,
		CHECK_SUPPORT,
		CHECK_CONNECTION,
		BUY,
		MESSAGE,
		POPUP,
		RESTORE
	}
	
	//========================
	// Variables
	//========================
	
	private CDarkScene scene;
	private IUnlockAlgReceiver receiver;
	private CMessage msg;
	private E_BUY_STATE buyState;
	private E_RESULT result;
	private bool needRestore;
	private string buyItemId;
	
} // public class CUnlockAlg : CObject
