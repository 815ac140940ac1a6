/*
 * Builds the main menu screen and runs its small modal state machine. The constructor creates the
 * background, the play, episodes, shop and settings buttons, and the optional achievements,
 * scores, Facebook and Twitter buttons, plus a tell-a-friend button whose frame depends on rewards
 * already earned. onAction starts a flow by setting state and usually showing a "connect" message.
 * process then polls that flow each frame until the user answers a message or a result arrives.
 * Touch is only enabled in state NONE, so at most one flow runs at a time. The e-mail and invite
 * callbacks grant up to three 10-spectacle rewards, and the Facebook and Twitter checks grant one
 * each.
 */
using UnityEngine;
public class CMainMenu : CObject, IActionsReceiver, ITouchHierarchi, IEMailAlgReceiver {
	/// <summary>
	/// NONE is the idle state; every other value blocks touch through isTouchEnabled until process
	/// or a callback returns it to NONE.
	/// </summary>
	private enum E_STATE {
		NONE,
		WAIT_PRESENT,
		MESSAGE,
		TELL_EMAIL,
		FACEBOOK_CHECK,
		TWITTER_CHECK,
		QUIT,
		TELL_ODNOKLASSNIKI
	}

	private const int ACTION_PLAY = 1;

	private const int ACTION_EPISODES = 2;

	private const int ACTION_SETTINGS = 3;

	private const int ACTION_SHOP = 4;

	private const int ACTION_ACHIVES = 5;

	private const int ACTION_SCORES = 6;

	private const int ACTION_TELLFRIEND = 7;

	private const int ACTION_FACEBOOK = 8;

	private const int ACTION_TWITTER = 9;

	/// <summary>
	/// Starts as NONE, the enum's default value.
	/// </summary>
	private E_STATE state;

	private CMenuScene scene;

	private CTextButton btnPlay;

	private CTextButton btnEpisode;

	private CTextButton btnShop;

	private CButton btnOptions;

	private CSprite back;

	private CPixel pixel;

	private CImage backTop;

	private CScaleButton btnAchis;

	private CScaleButton btnScores;

	private CScaleButton tellAFriend;

	private CScaleButton btnFacebook;

	private CScaleButton btnTwitter;

	/// <summary>
	/// The single modal message currently shown, or null; replaced only through newMessage and
	/// freed through freeMessage.
	/// </summary>
	private CMessage msg;

	private CEMailAlg emailAlg;

	public bool touchIsEnabled = true;

	public bool enableDraw = true;

	public CMainMenu(CMenuScene _scene) {
		scene = _scene;
		back = new CSprite("@x@/back.bin", "@x@/back.jpg");
		back.setFrame(0);
		back.setPosite(0f, 0f, 0.02f);
		pixel = new CPixel(Utils.hexToColor(16579834u));
		backTop = new CImage(pixel.getTexture());
		// Covers the screen above the back sprite, overlapping it by 2 units so no gap shows at
		// the join.
		backTop.setScale2(Render.getWidth(), Render.getHeight() - back.getSizeY() + 2f);
		backTop.setPosite(0f, back.getSizeY() - 2f, 0.01f);
		btnPlay = new CTextButton(DB.MENU_BIN, "@x/gui/menu.png", DB.SELECT_SND, null, scene.getFont2(), this, ACTION_PLAY, -1, 4, 5, 0);
		btnPlay.getText().setText(scene.getMgr().getGame().getLoc().getText("play"));
		// Text offsets within the buttons differ depending on whether the standard font set is in
		// use.
		if (scene.getMgr().getFonts().isStandart()) {
			btnPlay.setTextDelta(btnPlay.getCenterX(), btnPlay.getCenterY(), 0f);
		}
		else {
			btnPlay.setTextDelta(btnPlay.getCenterX(), btnPlay.getCenterY() + btnPlay.getSizeY() * 0.07f, 0f);
		}
		btnPlay.enableTouch();
		btnEpisode = new CTextButton(DB.MENU_BIN, "@x/gui/menu.png", DB.SELECT_SND, null, scene.getFont2(), this, ACTION_EPISODES, -1, 0, 1, 0);
		btnEpisode.getText().setText(scene.getMgr().getGame().getLoc().getText("episodes"));
		if (scene.getMgr().getFonts().isStandart()) {
			btnEpisode.setTextDelta(btnEpisode.getCenterX() + btnEpisode.getSizeX() * 0.05f, btnEpisode.getCenterY(), 0f);
		}
		else {
			btnEpisode.setTextDelta(btnEpisode.getCenterX() + btnEpisode.getSizeX() * 0.05f, btnEpisode.getCenterY() + btnEpisode.getSizeY() * 0.05f, 0f);
		}
		btnEpisode.enableTouch();
		btnOptions = new CButton(DB.MENU_BIN, "@x/gui/menu.png", DB.SELECT_SND, null, this, ACTION_SETTINGS, -1, 2, 3, 0);
		btnOptions.enableTouch();
		btnShop = new CTextButton(DB.MENU_BIN, "@x/gui/menu.png", DB.SELECT_SND, null, scene.getFont2(), this, ACTION_SHOP, -1, 6, 7, 0);
		btnShop.getText().setText(scene.getMgr().getGame().getLoc().getText("shop"));
		if (scene.getMgr().getFonts().isStandart()) {
			btnShop.setTextDelta(btnShop.getCenterX() - btnShop.getSizeX() * 0.02f, btnShop.getCenterY() + btnShop.getSizeY() * 0.05f, 0f);
		}
		else {
			btnShop.setTextDelta(btnShop.getCenterX() - btnShop.getSizeX() * 0.02f, btnShop.getCenterY() + btnShop.getSizeY() * 0.07f, 0f);
		}
		btnShop.enableTouch();
		// All four main buttons share one anchor; the x term scales a 9-unit shift with screen
		// width, e.g. width 960 gives 499.2 - 9 = 490.2.
		Vector2 menuPosite = new Vector2(Render.getWidth() * 0.52f - 9f * Render.getWidth() / 960f, Render.getHeight() * 0.55f);
		btnPlay.setPosite2(menuPosite);
		btnEpisode.setPosite2(menuPosite);
		btnShop.setPosite2(menuPosite);
		btnOptions.setPosite2(menuPosite);
		// Corner buttons sit with their centre at (0.5 + margin) of their size from the edges,
		// e.g. a 100-unit button is centred 70 units in.
		float margin = 0.2f;
		if (scene.getMgr().getGame().isAchivesSupport()) {
			btnAchis = new CScaleButton(DB.MENU_BIN, "@x/gui/menu.png", DB.SELECT_SND, null, this, ACTION_ACHIVES, -1, 9, 9, 9);
			btnAchis.enableTouch();
			btnAchis.setPosite2(btnAchis.getSizeX() * (0.5f + margin), Render.getHeight() - btnAchis.getSizeY() * (0.5f + margin));
			btnScores = new CScaleButton(DB.MENU_BIN, "@x/gui/menu.png", DB.SELECT_SND, null, this, ACTION_SCORES, -1, 8, 8, 8);
			btnScores.enableTouch();
			btnScores.setPosite2(Render.getWidth() - btnAchis.getSizeX() * (0.5f + margin), Render.getHeight() - btnAchis.getSizeY() * (0.5f + margin));
		}
		// Facebook positioning always measures frame 10, so the button stays in place whichever
		// frame it shows.
		int facebookSizeFrame = 10;
		// Shown once the store's max level reaches 5 and the locale is not Russian; frame 10 is
		// used once the Facebook reward is claimed, 26 before.
		if (scene.getMgr().getGame().getStore().getMaxLevel() >= 5 && !scene.getMgr().getLoc().isRussian()) {
			int facebookFrame;
			if (scene.getMgr().getStore().specsForFacebook) {
				facebookFrame = 10;
			}
			else {
				facebookFrame = 26;
			}
			btnFacebook = new CScaleButton(DB.MENU_BIN, "@x/gui/menu.png", DB.SELECT_SND, null, this, ACTION_FACEBOOK, -1, facebookFrame, facebookFrame, facebookFrame);
			btnFacebook.enableTouch();
			if (scene.getMgr().getGame().isAchivesSupport()) {
				btnFacebook.setPosite2(btnAchis.getSizeX() * (1f + margin) + btnFacebook.getSizeX() * (0.5f + margin), Render.getHeight() - btnAchis.getSizeY() * (0.5f + margin));
			}
			else {
				btnFacebook.setPosite2(btnFacebook.getSizeX() * (0.5f + margin), Render.getHeight() - btnFacebook.getFrameSizeY(facebookSizeFrame) * (0.5f + margin));
			}
		}
		// Needs max level 10 and the same locale test as Facebook, so whenever this runs
		// btnFacebook exists and its size can be used below.
		if (scene.getMgr().getGame().getStore().getMaxLevel() >= 10 && !scene.getMgr().getLoc().isRussian()) {
			int twitterFrame;
			if (scene.getMgr().getStore().specsForTwitter) {
				twitterFrame = 11;
			}
			else {
				twitterFrame = 27;
			}
			btnTwitter = new CScaleButton(DB.MENU_BIN, "@x/gui/menu.png", DB.SELECT_SND, null, this, ACTION_TWITTER, -1, twitterFrame, twitterFrame, twitterFrame);
			btnTwitter.enableTouch();
			if (scene.getMgr().getGame().isAchivesSupport()) {
				// Placed one slot right of Facebook, after the achievements button when it exists,
				// otherwise starting from the left edge.
				btnTwitter.setPosite2(btnAchis.getSizeX() * (1f + margin) + btnFacebook.getSizeX() * (1.5f + margin * 2f), Render.getHeight() - btnAchis.getSizeY() * (0.5f + margin));
			}
			else {
				btnTwitter.setPosite2(btnFacebook.getSizeX() * (1.5f + margin * 2f), Render.getHeight() - btnFacebook.getFrameSizeY(facebookSizeFrame) * (0.5f + margin));
			}
		}
		int tellFrame;
		// Picks one of four frames from two tests: whether all three tell-a-friend rewards are
		// earned, and whether the locale is Russian.
		if (scene.getMgr().getStore().specsTellFriendCount >= 3) {
			tellFrame = 16;
		}
		else {
			tellFrame = 28;
		}
		if (scene.getMgr().getLoc().isRussian()) {
			if (scene.getMgr().getStore().specsTellFriendCount >= 3) {
				tellFrame = 29;
			}
			else {
				tellFrame = 30;
			}
		}
		int tellSizeFrame = 16;
		tellAFriend = new CScaleButton(DB.MENU_BIN, "@x/gui/menu.png", DB.SELECT_SND, null, this, ACTION_TELLFRIEND, -1, tellFrame, tellFrame, tellFrame);
		tellAFriend.enableTouch();
		// Right-aligned, measured with frame 16; with achievements support it drops one row so it
		// sits below the scores button.
		tellAFriend.setPosite2(Render.getWidth() - tellAFriend.getFrameSizeX(tellSizeFrame) * (0.5f + margin), Render.getHeight() - tellAFriend.getFrameSizeY(tellSizeFrame) * ((!scene.getMgr().getGame().isAchivesSupport()) ? (0.5f + margin) : (1.5f + margin * 2f)));
		scene.getMgr().getGame().getCollector().onMainMenu();
		scene.getMgr().getGame().getDPBannerMgr().showBanner();
	}

	public override void release() {
		base.release();
		btnPlay.release();
		btnEpisode.release();
		btnShop.release();
		btnOptions.release();
		backTop.release();
		pixel.release();
		tellAFriend.release();
		// btnScores and btnAchis exist only when achievements are supported, so this test must
		// give the same answer as in the constructor.
		if (scene.getMgr().getGame().isAchivesSupport()) {
			btnScores.release();
			btnAchis.release();
		}
		back.release();
		if (btnFacebook != null) {
			btnFacebook.release();
		}
		if (btnTwitter != null) {
			btnTwitter.release();
		}
		freeMessage();
		if (emailAlg != null) {
			emailAlg.release();
		}
	}

	public void process() {
		if (scene.getMgr().getGame().isAchivesSupport()) {
			btnScores.process();
			btnAchis.process();
		}
		tellAFriend.process();
		if (btnFacebook != null) {
			btnFacebook.process();
		}
		if (btnTwitter != null) {
			btnTwitter.process();
		}
		// isTouchEnabled requires state NONE, so Escape cannot open a second quit dialog while
		// another flow is active.
		if (Input.GetKeyDown(KeyCode.Escape) && isTouchEnabled()) {
			state = E_STATE.QUIT;
			newMessage(new CMessage(scene, scene.getMgr().getText("exit_question"), true, false));
		}
		if (state == E_STATE.QUIT) {
			// A non-negative index means a message button was chosen; index 0 saves and quits, and
			// any other index returns to NONE.
			if (msg.getIndex() >= 0) {
				int index = msg.getIndex();
				freeMessage();
				if (index == 0) {
					scene.getMgr().getGame().save(false);
					Fwk.quit();
				}
				else {
					state = E_STATE.NONE;
				}
			}
		}
		else if (state == E_STATE.WAIT_PRESENT) {
			CAchiver achiver = scene.getMgr().getGame().getAchiver();
			// Once the sender finishes, an error replaces the "connect" message with an error
			// message; success simply closes it.
			if (achiver.getSender().isDone()) {
				if (achiver.getSender().isHaveError()) {
					state = E_STATE.MESSAGE;
					if (achiver.getSender().isHaveConnectionError()) {
						newMessage(new CMessage(scene, scene.getMgr().getText("error_connection"), true));
					}
					else {
						newMessage(new CMessage(scene, scene.getMgr().getText("error"), true));
					}
				}
				else {
					freeMessage();
					state = E_STATE.NONE;
				}
			}
			else if (msg.getIndex() >= 0) {
				freeMessage();
				achiver.getSender().cancelPresent();
				state = E_STATE.NONE;
			}
		}
		else if (state == E_STATE.MESSAGE) {
			if (msg.getIndex() >= 0) {
				freeMessage();
				state = E_STATE.NONE;
			}
		}
		else if (state == E_STATE.TELL_EMAIL) {
			emailAlg.process();
		}
		else if (state == E_STATE.FACEBOOK_CHECK) {
			E_RESULT result = scene.getMgr().getGame().getCon().getResult();
			// A result other than the enum's zero value ends the wait; before that, the user can
			// still dismiss the message below.
			if (result != 0) {
				if (result == E_RESULT.SUCCESS) {
					// The 10-spectacle reward and the switch to frame 10 happen only once; later
					// successes just open the configured page.
					if (!scene.getMgr().getStore().specsForFacebook) {
						scene.getMgr().getStore().specsForFacebook = true;
						scene.getMgr().getStore().spectacles += 10;
						btnFacebook.setUpFrame(10);
						btnFacebook.setDownFrame(10);
						Fwk.getSndMgr().playSound(DB.ITEM_BUY_SND);
					}
					freeMessage();
					state = E_STATE.NONE;
					Application.OpenURL(((CUserConfig)Config.getUserConfig()).facebookUrl);
				}
				else {
					// newMessage frees the "connect" message first, and the MESSAGE state then
					// waits for the error to be dismissed.
					newMessage(new CMessage(scene, scene.getMgr().getText("error_connection"), true));
					state = E_STATE.MESSAGE;
				}
			}
			else if (msg.getIndex() >= 0) {
				freeMessage();
				state = E_STATE.NONE;
			}
		}
		else if (state == E_STATE.TWITTER_CHECK) {
			E_RESULT result = scene.getMgr().getGame().getCon().getResult();
			if (result != 0) {
				if (result == E_RESULT.SUCCESS) {
					// Same one-time reward as the Facebook branch, using the Twitter flag, frame
					// 11 and the Twitter page.
					if (!scene.getMgr().getStore().specsForTwitter) {
						scene.getMgr().getStore().specsForTwitter = true;
						scene.getMgr().getStore().spectacles += 10;
						btnTwitter.setUpFrame(11);
						btnTwitter.setDownFrame(11);
						Fwk.getSndMgr().playSound(DB.ITEM_BUY_SND);
					}
					freeMessage();
					state = E_STATE.NONE;
					Application.OpenURL(((CUserConfig)Config.getUserConfig()).twitterUrl);
				}
				else {
					newMessage(new CMessage(scene, scene.getMgr().getText("error_connection"), true));
					state = E_STATE.MESSAGE;
				}
			}
			else if (msg.getIndex() >= 0) {
				freeMessage();
				state = E_STATE.NONE;
			}
		}
		else if (state == E_STATE.TELL_ODNOKLASSNIKI) {
			scene.process();
		}
	}

	/// <summary>
	/// Each success adds 10 spectacles until three have been rewarded; e.g. a count of 2 becomes 3,
	/// adds 10 and switches to frame 16, and later calls do nothing.
	/// </summary>
	public void onEMailSuccess() {
		if (scene.getMgr().getStore().specsTellFriendCount < 3) {
			scene.getMgr().getStore().specsTellFriendCount++;
			scene.getMgr().getStore().spectacles += 10;
			Fwk.getSndMgr().playSound(DB.ITEM_BUY_SND);
			if (scene.getMgr().getStore().specsTellFriendCount >= 3) {
				tellAFriend.setUpFrame(16);
				tellAFriend.setDownFrame(16);
			}
		}
	}

	/// <summary>
	/// Ends the e-mail flow and releases its helper, so TELL_EMAIL never outlives emailAlg.
	/// </summary>
	public void onEMailEnd() {
		state = E_STATE.NONE;
		emailAlg.release();
		emailAlg = null;
	}

	/// <summary>
	/// The message and the e-mail dialog are drawn last, after the buttons and backgrounds.
	/// </summary>
	public void draw() {
		btnPlay.draw();
		btnEpisode.draw();
		btnShop.draw();
		btnOptions.draw();
		backTop.draw();
		tellAFriend.draw();
		if (btnFacebook != null) {
			btnFacebook.draw();
		}
		if (btnTwitter != null) {
			btnTwitter.draw();
		}
		if (scene.getMgr().getGame().isAchivesSupport()) {
			btnScores.draw();
			btnAchis.draw();
		}
		back.draw();
		if (msg != null) {
			msg.draw();
		}
		if (emailAlg != null) {
			emailAlg.draw();
		}
	}

	public void onAction(int actId) {
		if (actId == ACTION_EPISODES) {
			scene.modeEpisodes(scene.getMgr().getStore().getCurEpisode());
		}
		else if (actId == ACTION_SETTINGS) {
			scene.modeSettings();
		}
		else if (actId == ACTION_PLAY) {
			// A current level that is a multiple of LEVELS_PER_EPISODE, including 0, opens the
			// comics scene instead of the level scene.
			if (scene.getMgr().getStore().getCurLevel() % CStore.LEVELS_PER_EPISODE == 0) {
				scene.getMgr().switchScene(typeof(CComicsScene));
			}
			else {
				scene.getMgr().switchScene(typeof(CLevelScene));
			}
		}
		else if (actId == ACTION_SHOP) {
			scene.modeShop(-1);
		}
		else if (actId == ACTION_ACHIVES) {
			// Achievements and scores share the WAIT_PRESENT flow; only the tracked click and the
			// sender call differ.
			scene.getMgr().getGame().getCollector().onAchievementsClick();
			scene.getMgr().getGame().getAchiver().getSender().presentAchives();
			state = E_STATE.WAIT_PRESENT;
			newMessage(new CMessage(scene, scene.getMgr().getText("connect"), false));
		}
		else if (actId == ACTION_SCORES) {
			scene.getMgr().getGame().getCollector().onScoresClick();
			scene.getMgr().getGame().getAchiver().getSender().presentScores();
			state = E_STATE.WAIT_PRESENT;
			newMessage(new CMessage(scene, scene.getMgr().getText("connect"), false));
		}
		else if (actId == ACTION_TELLFRIEND) {
			// The Russian locale uses the invite scene mode, and every other locale opens the
			// e-mail helper with this menu as its receiver.
			if (scene.getMgr().getLoc().isRussian()) {
				state = E_STATE.TELL_ODNOKLASSNIKI;
				scene.modeOdnoclassnikiInvite();
			}
			else {
				state = E_STATE.TELL_EMAIL;
				emailAlg = new CEMailAlg(scene, this);
			}
		}
		else if (actId == ACTION_FACEBOOK) {
			scene.getMgr().getGame().getCon().check();
			state = E_STATE.FACEBOOK_CHECK;
			newMessage(new CMessage(scene, scene.getMgr().getText("connect"), false));
		}
		else if (actId == ACTION_TWITTER) {
			scene.getMgr().getGame().getCon().check();
			state = E_STATE.TWITTER_CHECK;
			newMessage(new CMessage(scene, scene.getMgr().getText("connect"), false));
		}
	}

	/// <summary>
	/// Centres messages raised by the e-mail helper and puts them at the same z as the menu's own
	/// messages.
	/// </summary>
	public void onEMailMessage(CMessage msg) {
		msg.setPosite2(new Vector2(Render.getHalfWidth(), Render.getHalfHeight()) - msg.getCenter2());
		msg.setPositeZ(-10f);
	}

	/// <summary>
	/// All three must hold: the scene accepts touch, no flow is active, and touchIsEnabled has not
	/// been cleared.
	/// </summary>
	public bool isTouchEnabled() {
		return scene.isTouchEnabled() && state == E_STATE.NONE && touchIsEnabled;
	}

	private void freeMessage() {
		if (msg != null) {
			msg.release();
			msg = null;
		}
	}

	/// <summary>
	/// Frees any previous message first, so at most one is alive, then centres the new one at z =
	/// -10.
	/// </summary>
	private void newMessage(CMessage _msg) {
		freeMessage();
		msg = _msg;
		msg.setPositeZ(-10f);
		msg.setPosite2(Render.getHalfWidth() - msg.getCenterX(), Render.getHalfHeight() - msg.getCenterY());
	}

	/// <summary>
	/// Always shows the "sent" message, but the reward is capped at three like the e-mail path, and
	/// the sound here plays only on the third reward.
	/// </summary>
	public void inviteOKfriendsSuccess() {
		newMessage(new CMessage(scene, scene.getMgr().getText("odnoclassniki_invite_sended"), true));
		state = E_STATE.MESSAGE;
		scene.getMgr().getGame().getGan().onTellOdnoclassnikiFriendsSuccess();
		if (scene.getMgr().getStore().specsTellFriendCount < 3) {
			scene.getMgr().getStore().specsTellFriendCount++;
			scene.getMgr().getStore().spectacles += 10;
			if (scene.getMgr().getStore().specsTellFriendCount >= 3) {
				tellAFriend.setUpFrame(29);
				tellAFriend.setDownFrame(29);
				Fwk.getSndMgr().playSound(DB.ITEM_BUY_SND);
			}
		}
	}
}
