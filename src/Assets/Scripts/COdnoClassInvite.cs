/*
 * Runs a friend-invite screen as a state machine that process advances each frame. It checks the
 * connection through Plugins.getOdnoclassniki(), requests friends in pages, loads avatars, shows a
 * scrollable list of COdnoClassPanel objects, and then sends an invite for the selected uids.
 * After each plugin call the code polls getResult until it gets SUCCESS, FAIL or CANCEL. While a
 * request or error is pending, a CMessage set through newMessage blocks touch and Escape. Much of
 * the state, currentState included, is static and so carries over between instances; going back to
 * the menu resets it to STATE_INIT.
 */
using System;
using UnityEngine;

public class COdnoClassInvite : CObject3D, IActionsReceiver, ITouchHierarchi
{
	private const int FRAME_BOTTOM_STRIPE = 0;
	
	private const int FRAME_BUTTON_BACK = 5;
    private const int FRAME_BUTTON_BACK_PRESSED = 6;
	private const int FRAME_BUTTON_SEND = 7;
	private const int FRAME_BUTTON_SEND_PRESSED = 8;
	
	private const int ACTION_BACK = 0;
	private const int ACTION_SEND = 1;

	private const int STATE_INIT = 0;
	private const int STATE_CHECK_CONNECTION = 1;
	private const int STATE_REQUEST_FRIENDS = 2;
	private const int STATE_WAIT = 3;
	private const int STATE_MESSAGE = 4;
	private const int STATE_LOAD_AVATARS = 5;
	private const int STATE_INVITE = 6;
	private const int STATE_MESSAGE_NO_EXIT = 7;

	/// <summary>
	/// Number of friends asked for in each page request.
	/// </summary>
	private const int FRIENDS_COUNT_FOR_REQUEST = 10;
	
	private static float panelHeight = 0;
	
	private CMenuScene scene = null;
	
	private CSprite bottomStripe = null;
	
	private CButton backButton = null;
	private CTextButton sendTextButton = null;
	
	private COdnoClassPanel panelPrototype = null;
	private CStaticText headerText = null;
	
	private System.Collections.Generic.List<COdnoClassPanel> friendsPanels = null;
	
	/// <summary>
	/// The scroll bar is shown only when more than two friends are listed.
	/// </summary>
	private static bool scrollEnabled = false;
	private static float scrollWhiteHeight = 0;
	private static float scrollBlackHeight = 0;
	private static float scrollBlackWidth = 0;
	private static float scrollOnePart = 0;
	
	private CSprite back = null;
	private CPixel pixel = null;
	private CImage backTop = null;

	private CTexture pixelTex = null;
	private CImage darkBack = null;
	
	private CPixel pixelBlack = null;
	private CPixel pixelWhite = null;
	private CImage scrollBlack = null;
	private CImage scrollWhite = null;
	
	private CMessage msg = null;
	
	/// <summary>
	/// Static: a new instance resumes in whatever state the last one left, and only STATE_INIT
	/// starts the flow again.
	/// </summary>
	private static int currentState = STATE_INIT;
	
	/// <summary>
	/// Last result read from the plugin; the pause timer checks it for NONE.
	/// </summary>
	private E_RESULT response;


	public COdnoClassInvite(CMenuScene _scene)
	{
		createGO();
		
		enablePause();
		
		scene = _scene;
		
		back = new CSprite(
			"@x@/back.bin",
			"@x@/back.jpg");
		back.setFrame(0);
		back.setPosite(0, 0, 0.09f);
		
		pixel = new CPixel( Utils.hexToColor(0xf8f8f5));
		backTop = new CImage(pixel.getTexture());
		// Fills the screen above the back sprite and overlaps it by 2 units.
		backTop.setScale2(Render.getWidth(), Render.getHeight() - back.getSizeY() + 2);
		backTop.setPosite(0, back.getSizeY() - 2, 0.1f);
		
		// A hand-made 1x1 black texture, stretched and set to half alpha as a full-screen shade;
		// release destroys it with DestroyImmediate.
		pixelTex = new CTexture();
		pixelTex.width = 1;
		pixelTex.height = 1;
		pixelTex.orignTex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		((Texture2D)pixelTex.orignTex).SetPixel(0, 0, Color.black);
		((Texture2D)pixelTex.orignTex).Apply();
		darkBack = new CImage(pixelTex);
		darkBack.setPositeZ(0.08f);
		darkBack.setScale2(Render.getWidth(), Render.getHeight());
		darkBack.setAlpha(0.5f);
		
		bottomStripe = new CSprite(
			"@x/gui/odnoklassniki.bin",
			"@x/gui/odnoklassniki.png");
		bottomStripe.setFrame(FRAME_BOTTOM_STRIPE);
		bottomStripe.setPosite(0, 0, 0);
		
		backButton = new CButton(
			"@x/gui/odnoklassniki.bin",
			"@x/gui/odnoklassniki.png",
			DB.SELECT_SND,
			null,
			this,
			ACTION_BACK,
			-1,
            FRAME_BUTTON_BACK, FRAME_BUTTON_BACK_PRESSED, FRAME_BUTTON_BACK);
		backButton.enableTouch();
		// Places the back button's centre at 0.6 of its own size from the bottom-left corner.
		backButton.setPosite(backButton.getSizeX() * 0.6f - backButton.getCenterX(), backButton.getSizeY() * 0.6f - backButton.getCenterY(), -1);
		
		sendTextButton = new CTextButton(
			"@x/gui/odnoklassniki.bin",
			"@x/gui/odnoklassniki.png",
			DB.SELECT_SND,
			null,
			scene.getFont2(),
			this,
			ACTION_SEND,
			-1,
			FRAME_BUTTON_SEND, FRAME_BUTTON_SEND_PRESSED, FRAME_BUTTON_SEND);
		sendTextButton.getText().setText(scene.getMgr().getLoc().getText("odnoclassniki_send"));
		if (scene.getMgr().getFonts().isStandart())
		{
			sendTextButton.setTextDelta(0, sendTextButton.getSizeY() * 0.05f, 0);
		}
		else
		{
			sendTextButton.setTextDelta(0, sendTextButton.getSizeY() * 0.13f, 0);
		}
		sendTextButton.setPosite2(Render.getHalfWidth(), backButton.getPositeY());
		sendTextButton.enableTouch();
		
		panelPrototype = new COdnoClassPanel(scene, this);
		panelHeight = panelPrototype.getPanelHeight();
		
		friendsPanels = new System.Collections.Generic.List<COdnoClassPanel>();
		
		headerText = new CStaticText(scene.getFont2());
		headerText.setColor(Color.white);
		headerText.setText(scene.getMgr().getLoc().getText("odnoclassniki_select_friends"));
		headerText.setPosite(Render.getHalfWidth(), Render.getHeight() - headerText.getSizeY() * 0.5f, -1.5f);
		
		// The first panel's y, 1.75 header heights below the top; it is also the lowest y moveList
		// lets the first panel reach.
		upperPanelY = Render.getHeight() - headerText.getSizeY() * 1.75f;
		listStartLimitY = upperPanelY;
		
		// Splits the space left by three panels above the bottom stripe into three gaps; on small
		// screens, where this is negative, it falls back to a tenth of a panel height.
		panelInterval = (upperPanelY - panelHeight * 3 - bottomStripe.getSizeY()) / 3;
		if (panelInterval < 0)
		{
			panelInterval = panelHeight / 10;
		}

		pixelBlack = new CPixel(Utils.hexToColor(0x000000));
		pixelWhite = new CPixel(Utils.hexToColor(0xffffff));
		
		// The track is 1/240 of the screen width wide and hangs from the screen top; the thumb
		// starts at a tenth of its height and twice its width.
		scrollBlackWidth = Render.getWidth() / 240;
		scrollBlackHeight = Render.getHeight() - bottomStripe.getSizeY() * 0.9f;
		scrollWhiteHeight = scrollBlackHeight / 10;
		
		scrollBlack = new CImage(pixelBlack.getTexture());
		scrollBlack.setScale2(scrollBlackWidth, scrollBlackHeight);
		scrollBlack.setPosite(Render.getWidth() - scrollBlackWidth * 3, Render.getHeight() - scrollBlackHeight, 0.07f);
		
		scrollWhite = new CImage(pixelWhite.getTexture());
		scrollWhite.setScale2(scrollBlackWidth * 2, scrollWhiteHeight);
		scrollWhite.setPosite(Render.getWidth() - scrollBlackWidth * 3.5f, Render.getHeight() - scrollWhiteHeight, 0.069f);
	}

	/// <summary>
	/// On resume, starts a 3.5 s timer; process treats a connection check still without a result at
	/// expiry as a cancel.
	/// </summary>
	public override void onPause(bool pause)
	{
		if (!pause)
		{
			timeToCheckAfterPause = 3.5f;
		}
	}
	
	public void draw()
	{
		// During the first two states the main menu stays visible behind the message.
		if (currentState == STATE_INIT || currentState == STATE_CHECK_CONNECTION)
		{
			scene.getMainMenu().draw();
			if(msg != null)
			{
				msg.draw();
			}
		}
		else
		{
			back.draw();
			backTop.draw();
			
			darkBack.draw();
			
			bottomStripe.draw();
		
			backButton.draw();
			sendTextButton.draw();
			
			headerText.draw();
		
			// Draws at most five panels, starting at upperPanelIndex.
			for (int i = 0; i < 5; i++)
			{
				if(upperPanelIndex + i < friendsPanels.Count)
				{
					friendsPanels[upperPanelIndex + i].draw();
				}
				else
				{
					break;
				}
			}
			
			if (scrollEnabled)
			{
				scrollBlack.draw();
				scrollWhite.draw();
			}
		
			if(msg != null)
			{
				msg.draw();
			}
		}
	}
	
	/// <summary>
	/// Index of the first panel drawn and scrolled; moveList changes it and moves the scroll thumb
	/// to match.
	/// </summary>
	private static int upperPanelIndex = 0;
	private static float upperPanelY = 0;
	private static float panelInterval = 0;
	/// <summary>
	/// First panel whose avatar was still loading when loadAvatars ran; STATE_LOAD_AVATARS checks
	/// from here on.
	/// </summary>
	private static int lastPanelWithoutAvatar = 0;
	
	private static bool touchIsDown = false;
	private static Vector2 prevPosition = new Vector2();
	private static bool allFriendsLoaded = false;
	private static float listStartLimitY = 0;
	
	/// <summary>
	/// True until the touch moves half a finger size from where it went down.
	/// </summary>
	public static bool notDrag = true;
	private static Vector2 positionDragStart = new Vector2();
	
	private static bool authorizationCancel = false;
	private static float timeToCheckAfterPause = -1;
	
	public void process()
	{
		if (timeToCheckAfterPause > 0)
		{
			timeToCheckAfterPause -= Timer.delta;
			if (timeToCheckAfterPause <= 0)
			{
				if (currentState == STATE_CHECK_CONNECTION && response == E_RESULT.NONE)
				{
					authorizationCancel = true;
				}
			}
		}
		// Escape works only while no message is shown, and acts as the back button.
		if (Input.GetKeyDown(KeyCode.Escape) && isTouchEnabled())
		{
			onAction(ACTION_BACK);
			return;
		}
		
		if (currentState == STATE_INIT)
		{
			// Resets the list index, cancel flag, touch and scroll bar before starting the
			// connection check.
			currentState = STATE_CHECK_CONNECTION;
			
			newMessage(new CMessage(scene, scene.getMgr().getText("connect")));
			upperPanelIndex = 0;
			
			authorizationCancel = false;
			
			Plugins.getOdnoclassniki().checkConnection();
			
			touchIsDown = false;
			
			scrollEnabled = false;
		}
		else if (currentState == STATE_WAIT)
		{
			processTouch();
		}
		else if (currentState == STATE_CHECK_CONNECTION)
		{
			// Set by the pause timer in process.
			if (authorizationCancel)
			{
				freeMessage();
				Fwk.debugle("Check connection Simulated Cancel");
				currentState = STATE_INIT;
				scene.modeMenu();
				return;
			}
			response = Plugins.getOdnoclassniki().getResult();
			if (response == E_RESULT.SUCCESS)
			{
				freeMessage();
				
				Fwk.debugle("Check connection Success");
				
				currentState = STATE_REQUEST_FRIENDS;
				Plugins.getOdnoclassniki().sendGetFriendsRequest(FRIENDS_COUNT_FOR_REQUEST);
				newMessage(new CMessage(scene, scene.getMgr().getText("connect")));
			}
			else if (response == E_RESULT.FAIL)
			{
				freeMessage();
				
				Fwk.debugle("Check connection Fail");
				
				newMessage(new CMessage(scene, scene.getMgr().getText("odnoclassniki_error_connection"), true));
				currentState = STATE_MESSAGE;
			}
			else if (response == E_RESULT.CANCEL)
			{
				freeMessage();
				
				Fwk.debugle("Check connection Cancel");
				
				currentState = STATE_INIT;
				scene.modeMenu();
			}
		}
		else if (currentState == STATE_MESSAGE)
		{
			// Any button on this message returns to the menu.
			if (msg.getIndex() >= 0)
			{
				freeMessage();
				scene.modeMenu();
				currentState = STATE_INIT;
			}
		}
		else if (currentState == STATE_MESSAGE_NO_EXIT)
		{
			// Here the message only closes and returns to the list.
			if (msg.getIndex() >= 0)
			{
				freeMessage();
				currentState = STATE_WAIT;
				touchIsDown = false;
			}
		}
		else if (currentState == STATE_REQUEST_FRIENDS)
		{
			response = Plugins.getOdnoclassniki().getResult();
			if (response == E_RESULT.SUCCESS)
			{
				freeMessage();
				
				Fwk.debugle("Request friends Success");
				
				currentState = STATE_WAIT;
				
				// When the payload is not null, addFriendsToList switches the state to
				// STATE_LOAD_AVATARS through loadAvatars, replacing the STATE_WAIT set above.
				addFriendsToList(Plugins.getOdnoclassniki().unloadFriendsInfo());
				
				// Once true, moveList stops asking for more pages.
				allFriendsLoaded = Plugins.getOdnoclassniki().isEndOfFriendsList();
			}
			else if (response == E_RESULT.FAIL)
			{
				freeMessage();
				
				Fwk.debugle("Request friends Fail");
				
				newMessage(new CMessage(scene, scene.getMgr().getText("odnoclassniki_error_connection"), true));
				currentState = STATE_MESSAGE;
			}
			else if (response == E_RESULT.CANCEL)
			{
				freeMessage();
				
				Fwk.debugle("Request friends Cancel  (No Friends)");

				newMessage(new CMessage(scene, scene.getMgr().getText("odnoclassniki_forever_alone"), true));
				currentState = STATE_MESSAGE;
			}
		}
		else if (currentState == STATE_LOAD_AVATARS)
		{
			// Waits until each panel from lastPanelWithoutAvatar on reports a loaded avatar, then
			// creates them all and returns to the list.
			bool allAvatarsLoaded = true;
			for (int i = lastPanelWithoutAvatar; i < friendsPanels.Count; i++)
			{
				if (!friendsPanels[i].isHasLoadedAvatar())
				{
					allAvatarsLoaded = false;
					break;
				}
			}
			if (allAvatarsLoaded)
			{
				for (int i = lastPanelWithoutAvatar; i < friendsPanels.Count; i++)
				{
					friendsPanels[i].createAvatar();
				}
				currentState = STATE_WAIT;
			}
		}
		else if (currentState == STATE_INVITE)
		{
			response = Plugins.getOdnoclassniki().getResult();
			if (response == E_RESULT.SUCCESS)
			{
				freeMessage();
				
				Fwk.debugle("Invite friends Success");
				
				currentState = STATE_INIT;
				scene.modeMenu();
				
				scene.getMainMenu().inviteOKfriendsSuccess();
			}
			else if (response == E_RESULT.FAIL)
			{
				freeMessage();
				
				Fwk.debugle("Invite friends Fail");
				
				newMessage(new CMessage(scene, scene.getMgr().getText("odnoclassniki_error_connection"), true));
				// A failed invite keeps the list, so the selection can be sent again.
				currentState = STATE_MESSAGE_NO_EXIT;
			}
			else if (response == E_RESULT.CANCEL)
			{
				freeMessage();
				
				Fwk.debugle("Invite friends Cancel");
				
				currentState = STATE_INIT;
				scene.modeMenu();
			}
		}
	}
	
	public void onAction(int actId)
	{
		if (actId == ACTION_BACK)
		{
			scene.modeMenu();
			currentState = STATE_INIT;
		}
		else if (actId == ACTION_SEND)
		{
			invite();
		}
	}
	
	public bool isTouchEnabled()
	{
		return (msg == null);
	}

	public bool isMessageNull()
	{
		return msg == null;
	}

	private void freeMessage()
	{
		if (msg != null)
		{
			msg.release();
			msg = null;
		}
	}
	
	/// <summary>
	/// Releases any current message first, then centres the new one at z -10 in front of
	/// everything.
	/// </summary>
	private void newMessage(CMessage _msg)
	{
		freeMessage();
		msg = _msg;
		msg.setPositeZ(-10);
		msg.setPosite2(Render.getHalfWidth() - msg.getCenterX(), Render.getHalfHeight() - msg.getCenterY());
	}
	
	/// <summary>
	/// Scans the payload with quote states. With no tag held, a quote starts reading a tag up to
	/// its closing quote. The next quote starts reading a value up to its closing quote, and text
	/// between them such as ":" is skipped. For {"uid":"5","pic_2":"u"}, uid gets 5. A record ends
	/// at its pic_2 value: the panel is added and the string is cut after that quote. The outer
	/// loop repeats while a "uid" key remains.
	/// </summary>
	public void addFriendsToList(string strForParse)
	{
		if(strForParse == null)
		{
			return;
		}
		
		bool findQmark = false;
		bool getValue = false;
		
		int strLenth = strForParse.Length;
		
		string tag = string.Empty;
		string data = string.Empty;
		
		int plus = 0;
		int minus = 0;
		int plusPanels = 0;
		int minusPanels = 0;
		
		while(strForParse.Contains("\"uid\""))
		{
			COdnoClassPanel panel = new COdnoClassPanel(scene, this);
			plus++;
			for(int i = 0; i < strLenth; i++)
			{
				if(findQmark)
				{
					if (strForParse[i] == '"')
					{
						findQmark = false;
						minus++;
					}
					else
					{
						tag += strForParse[i];
					}
				}
				else if(getValue)
				{
					if (strForParse[i] == '"')
					{
						getValue = false;
						minusPanels++;
						if(tag.Equals("uid"))
						{
							panel.uid = data;
						}
						else if(tag.Equals("first_name"))
						{
							panel.setFirstName(data);
						}
						else if(tag.Equals("last_name"))
						{
							panel.setLastName(data);
						}
						else if(tag.Equals("pic_2"))
						{
							panel.picUrl = data;
							panel.loadAvatar();
							panel.update();
							
							// When the closing quote is the last character, Substring(i) keeps
							// just that quote.
							if (i + 1 < strLenth)
							{
								strForParse = strForParse.Substring(i + 1);
							}
							else
							{
								strForParse = strForParse.Substring(i);
							}
							strLenth = strForParse.Length;
							
							tag = string.Empty;
							data = string.Empty;
							
							friendsPanels.Add(panel);
							plusPanels++;
							
							int lastCreatedPanel = friendsPanels.Count - 1;
							// Places the panel below the top by its index: index 2 with height 100
							// and interval 20 gives upperPanelY - 240.
							friendsPanels[lastCreatedPanel].setPositionY(upperPanelY - lastCreatedPanel * (panelHeight + panelInterval));
							
							break;
						}
						
						tag = string.Empty;
						data = string.Empty;
					}
					else
					{
						data += strForParse[i];
					}
				}
				else
				{
					if(!findQmark && !getValue && strForParse[i] == '"')
					{
						if (tag.Equals(string.Empty))
						{
							findQmark = true;
						}
						else
						{
							getValue = true;
						}
					}
				}
			}
			// A pass that ends without a pic_2 value releases its unfinished panel and stops
			// parsing.
			if (plusPanels < plus)
			{
				panel.release();
				break;
			}
		}
		for(int i = 0; i < friendsPanels.Count; i++)
		{
			COdnoClassPanel temp = friendsPanels[i];
			Fwk.debugle(temp.uid + " | " 
						+ temp.getFirstName() + " " 
						+ temp.getLastName() +  " | " 
						+ temp.picUrl);
		}
		
		if (friendsPanels.Count > 2)
		{
			scrollEnabled = true;
			// Splits the track into one part per friend, with the thumb three parts tall: a track
			// of 900 with 10 friends gives parts of 90 and a thumb of 270, which moves down 90 per
			// index.
			scrollOnePart = scrollBlackHeight / friendsPanels.Count;
			scrollWhiteHeight = scrollOnePart * 3;
			scrollWhite.setScaleY(scrollWhiteHeight);
			scrollWhite.setPositeY(Render.getHeight() - scrollWhiteHeight - scrollOnePart * upperPanelIndex);
		}
		else
		{
			scrollEnabled = false;
		}
		
		loadAvatars();
	}
	
	/// <summary>
	/// Sets lastPanelWithoutAvatar to the first panel still loading; if none is loading, the old
	/// value stays.
	/// </summary>
	private void loadAvatars()
	{
		currentState = STATE_LOAD_AVATARS;
		response = E_RESULT.NONE;
		
		for (int i = 0; i < friendsPanels.Count; i++)
		{
			if(friendsPanels[i].isLoadingAvatar)
			{
				lastPanelWithoutAvatar = i;
				break;
			}
		}
	}
	
	private void processTouch()
	{
		// While held, the list moves by the vertical finger travel since the last frame.
		if (touchIsDown)
		{
			moveList(Fwk.getTouch().getPositeY() - prevPosition.y);
	        prevPosition.y = Fwk.getTouch().getPositeY();
				
			if (notDrag)
			{
				if ( (Fwk.getTouch().getPosite2() - positionDragStart).magnitude >= Platform.getFingerSize() * 0.5f )
				{
		        	notDrag = false;
				}
			}
    	}
    	if(Fwk.getTouch().isDown())
    	{
			notDrag = true;
			if (!touchIsDown)
			{
    			touchIsDown = true;
    			prevPosition.y = Fwk.getTouch().getPositeY();
    			positionDragStart.Set(Fwk.getTouch().getPositeX(), Fwk.getTouch().getPositeY());
			}
    	}
	    if(Fwk.getTouch().isUp())
	    {
			touchIsDown = false;
			prevPosition.y = Fwk.getTouch().getPositeY();
			notDrag = true;
		}
	}
	
	/// <summary>
	/// Moves only the top panel by delta and places the next four at fixed spacing below it. When
	/// the top panel rises more than half a height above the screen, the index advances. The panel
	/// four below is then placed, or the next page is requested if none is there and more friends
	/// remain. When the panel drops back inside the screen, the index goes back and the previous
	/// panel is placed above.
	/// </summary>
	private void moveList(float delta)
	{
		// Handles an index past the list, such as an empty list, by resetting to the first panel.
		if (upperPanelIndex >= friendsPanels.Count)
		{
			upperPanelIndex = 0;
			return;
		}
		
		COdnoClassPanel tempPanel = friendsPanels[upperPanelIndex];
		if (upperPanelIndex == 0)
		{
			// The first panel cannot be pulled below its starting y; the header follows 1.25
			// header heights above it.
			if (tempPanel.getPositionY() + delta < listStartLimitY)
			{
				delta = listStartLimitY - tempPanel.getPositionY();
			}
			headerText.setPosite(Render.getHalfWidth(), tempPanel.getPositionY() + delta + headerText.getSizeY() * 1.25f, -1.5f);
		}
		else if (upperPanelIndex >= friendsPanels.Count - 2 && delta >= 0)
		{
			return;
		}
		
		tempPanel.movePositionY(delta);
		float y = tempPanel.getPositionY();
		for (int i = 1; i < 5; i++)
		{
			if (upperPanelIndex + i < friendsPanels.Count)
			{
				tempPanel = friendsPanels[upperPanelIndex + i];
				tempPanel.setPositionY(y - i * (panelHeight + panelInterval));
			}
		}
		
		tempPanel = friendsPanels[upperPanelIndex];
		if (upperPanelIndex + 1 < friendsPanels.Count 
			&& tempPanel.getPositionY() > Render.getHeight() + panelHeight * 0.5f)
		{
			upperPanelIndex++;
			
			scrollWhite.setPositeY(Render.getHeight() - scrollWhiteHeight - scrollOnePart * upperPanelIndex);
			
			if (upperPanelIndex + 4 < friendsPanels.Count)
			{
				tempPanel = friendsPanels[upperPanelIndex + 4];
				tempPanel.setPositionY(friendsPanels[upperPanelIndex + 3].getPositionY() - panelHeight - panelInterval);
			}
			else if (!allFriendsLoaded)
			{
				Plugins.getOdnoclassniki().sendGetFriendsRequest(FRIENDS_COUNT_FOR_REQUEST);
				currentState = STATE_REQUEST_FRIENDS;
				newMessage(new CMessage(scene, scene.getMgr().getText("connect")));
			}
		}
		else if (upperPanelIndex > 0
			&& tempPanel.getPositionY() < Render.getHeight() - panelHeight * 0.5f - panelInterval)
		{
			upperPanelIndex--;
			
			scrollWhite.setPositeY(Render.getHeight() - scrollWhiteHeight - scrollOnePart * upperPanelIndex);
			
			tempPanel = friendsPanels[upperPanelIndex];
			tempPanel.setPositionY(friendsPanels[upperPanelIndex + 1].getPositionY() + panelHeight + panelInterval);
		}
	}
	
	/// <summary>
	/// Joins the selected uids with commas and strips the leading comma: uids 5 and 9 give ",5,9",
	/// then "5,9". An empty selection shows a message and stays on the list.
	/// </summary>
	public void invite()
	{
		string toInviteUids = string.Empty;
		
		for (int i = 0; i < friendsPanels.Count; i++)
		{
			if (friendsPanels[i].selected)
			{
				toInviteUids += "," + friendsPanels[i].uid;
			}
		}
		
		if (toInviteUids.Equals(string.Empty))
		{
			newMessage(new CMessage(scene, scene.getMgr().getText("odnoclassniki_no_one_invite"), true));
			currentState = STATE_MESSAGE_NO_EXIT;
		}
		else
		{
			toInviteUids = toInviteUids.Substring(1);
			
			currentState = STATE_INVITE;
		
			Plugins.getOdnoclassniki().inviteFriends(toInviteUids, string.Empty);
			newMessage(new CMessage(scene, scene.getMgr().getText("sending")));
		}
		Fwk.debugle("Inviting: " + toInviteUids);
	}

	/// <summary>
	/// Releases every object and panel this instance made and destroys the hand-made texture; the
	/// static fields keep their values.
	/// </summary>
	public override void release()
	{
		base.release();
		
		back.release();
		backTop.release();

		UnityEngine.Object.DestroyImmediate((Texture2D)pixelTex.orignTex);
		darkBack.release();

		pixel.release();

		
		bottomStripe.release();
		
		backButton.release();
		sendTextButton.release();
		
		panelPrototype.release();
		headerText.release();
		
		for (int i = 0; i < friendsPanels.Count; i++)
		{
			friendsPanels[i].release();
		}
		friendsPanels.Clear();
		
		scrollBlack.release();
		scrollWhite.release();
		
		pixelBlack.release();
		pixelWhite.release();
		
		freeMessage();
	}
}
