/*
 * Builds and runs the settings page of the menu scene: a background, a back button and four
 * stacked text buttons for sound, language, progress reset and the about text. Button presses
 * arrive in onAction, which either changes a setting at once or opens a modal CMessage and sets
 * state. process then polls that message on each call and releases it once it is answered. While a
 * message exists, isTouchEnabled returns false, which also stops Escape handling. The language at
 * construction is kept so that leaving the page can rebuild the menu scene if the language
 * changed.
 */
using UnityEngine;

public class CSettings : CObject, IActionsReceiver, ITouchHierarchi
{
	//========================
	// Public methods
	//========================
	
	public CSettings(CMenuScene _scene)
	{
		scene = _scene;
		
		back = new CSprite("@x@/back.bin", "@x@/back.jpg");
		back.setFrame(0);
		back.setPosite(0.0f, 0.0f, 0.02f);
		
		pixel = new CPixel(Utils.hexToColor(0xFCFDFA));
		backTop = new CImage(pixel.getTexture());
		// The plain fill spans the full width and runs from two units below the top edge of back
		// up to the screen height, so it overlaps the background sprite by two units.
		backTop.setScale2(Render.getWidth(), Render.getHeight() - back.getSizeY() + 2.0f);
		backTop.setPosite(0.0f, back.getSizeY() - 2.0f, 0.01f);
		
		btnBack = new CButton(DB.MENU_BIN, "@x/gui/menu.png", DB.SELECT_SND, null, this, ACTION_BACK, -1, 22, 23, 22);
		btnBack.enableTouch();
		// Places the back button 60% of its own size in from the corner, measured to its center.
		btnBack.setPosite(btnBack.getSizeX()*0.6f - btnBack.getCenterX(), btnBack.getSizeY()*0.6f - btnBack.getCenterY(), -1.0f);
		
		// Total stack height: the first button counts its own height and every later one 1.25
		// times its height, matching the step used in the placement loop below.
		float allHeight = 0.0f;
		
		buttons = new CTextButton[4];
		for (int i = 0; i < buttons.Length; i++)
		{		
			if (i == 0) {
				buttons[i] = new CTextButton(DB.MENU_BIN, "@x/gui/menu.png", DB.SELECT_SND, null, scene.getFont2(), this, ACTION_SOUND, -1, 12, 13, 0);
				buttons[i].getText().setText(getSoundText());
				// Vertical text offsets depend on whether the standard font set is active, and
				// they differ from button to button.
				if (!scene.getMgr().getFonts().isStandart())
					buttons[i].setTextDelta(0.0f, buttons[i].getSizeY()*0.08f, 0.0f);
			}
			else if (i == 1) {
				buttons[i] = new CTextButton(DB.MENU_BIN, "@x/gui/menu.png", DB.SELECT_SND, null, scene.getFont2(), this, ACTION_LANGUAGE, -1, 14, 15, 0);
				buttons[i].getText().setText(getLanguageText());
				if (scene.getMgr().getFonts().isStandart())
					buttons[i].setTextDelta(0.0f, buttons[i].getSizeY()*0.05f, 0.0f);
				else
					buttons[i].setTextDelta(0.0f, buttons[i].getSizeY()*0.13f, 0.0f);
			}
			else if (i == 2) {
				buttons[i] = new CTextButton(DB.MENU_BIN, "@x/gui/menu.png", DB.SELECT_SND, null, scene.getFont2(), this, ACTION_RESET, -1, 18, 19, 0);
				buttons[i].getText().setText(scene.getMgr().getLoc().getText("reset_progress"));
				if (scene.getMgr().getFonts().isStandart())
					buttons[i].setTextDelta(0.0f, buttons[i].getSizeY()*0.05f, 0.0f);
				else
					buttons[i].setTextDelta(0.0f, buttons[i].getSizeY()*0.13f, 0.0f);
			}
			else if (i == 3) {
				buttons[i] = new CTextButton("@x/gui/tutorial.bin", "@x/gui/tutorial.png", DB.SELECT_SND, null, scene.getFont2(), this, ACTION_ABOUT, -1, 9, 10, 0);
				buttons[i].getText().setText(scene.getMgr().getLoc().getText("about_game"));
				if (!scene.getMgr().getFonts().isStandart())
					buttons[i].setTextDelta(0.0f, buttons[i].getSizeY()*0.08f, 0.0f);
			}
			
			buttons[i].setPositeX(Render.getHalfWidth());
			buttons[i].enableTouch();
			
			if (i == 0)
				allHeight += buttons[i].getSizeY();
			else
				allHeight += buttons[i].getSizeY()*1.25f;
		}
		
		// Y for the top of the stack, leaving 30% of the spare height beyond it. On a 960-high
		// screen with four 100-high buttons, allHeight is 475 and posY is 814.5, and the buttons
		// land at 764.5, 639.5, 514.5 and 369.5.
		float posY = (Render.getHeight() - allHeight)*0.7f + allHeight;
		for (int i = 0; i < buttons.Length; i++)
		{
			// The first step moves to the first button's center, and the about button gets an
			// extra gap of 20% of its height.
			if (i == 0)
				posY -= buttons[i].getSizeY()/2.0f;
			if (i == 3)
				posY -= buttons[i].getSizeY()*0.2f;
				
			buttons[i].setPositeY(posY);
			posY -= buttons[i].getSizeY()*1.25f;
		}
			
		// onAction compares this value when the player leaves the page.
		lastLang = scene.getMgr().getLoc().getLanguage();
	}
	
	public override void release()
	{
		base.release();
		
		back.release();
		btnBack.release();
		backTop.release();
		pixel.release();
		
		for (int i = 0; i < buttons.Length; i++)
			buttons[i].release();
			
		if (msg != null)
			msg.release();
	}
	
	public void process()
	{
		// Escape acts as the back button only when no message is open and the scene accepts touch.
		if (Input.GetKeyDown(KeyCode.Escape) &&
			isTouchEnabled())
		{
			onAction(ACTION_BACK);
		}
		
		if (state == E_STATE.RESET_DIALOG)
		{
			// A non-negative index means the player picked an option. Option 0 notifies the
			// collector, resets progress and saves, in that order. Any other option just closes
			// the dialog.
			if (msg.getIndex() >= 0)
			{
				if (msg.getIndex() == 0)
				{
					scene.getMgr().getGame().getCollector().onResetProgress();
					scene.getMgr().getGame().resetProgress();
					scene.getMgr().getGame().save();
				}
				state = E_STATE.NONE;
				msg.release();
				msg = null;
			}
		}
		else if (state == E_STATE.ABOUT)
		{
			if (msg.getIndex() >= 0)
			{
				state = E_STATE.NONE;
				msg.release();
				msg = null;
			}
		}
		else if (state == E_STATE.PREPARE_MUSIC1)
		{
			// PREPARE_MUSIC1 and PREPARE_MUSIC2 each last one call, so streaming starts on the
			// second process call after the sound toggle, once the loading message has already had
			// draw calls.
			state = E_STATE.PREPARE_MUSIC2;
		}
		else if (state == E_STATE.PREPARE_MUSIC2)
		{
			state = E_STATE.PREPARE_MUSIC3;
			Fwk.getMusMgr().stream(DB.MENU_MUSIC);
		}
		else if (state == E_STATE.PREPARE_MUSIC3)
		{
			// When the music manager reports the stream ended, the menu music loops and the
			// loading message opened in onAction is released.
			if (Fwk.getMusMgr().isStreamEnded())
			{
				Fwk.getMusMgr().loop(DB.MENU_MUSIC);
				state = E_STATE.NONE;
				msg.release();
				msg = null;
			}
		}
	}
	
	public void draw()
	{
		if (msg != null)
			msg.draw();
	
		back.draw();
		backTop.draw();
		
		for (int i = 0; i < buttons.Length; i++)
			buttons[i].draw();
		
		btnBack.draw();
	}
	
	//========================
	// Public IActionsReceiver implementation
	//========================
	
	public void onAction(int actId)
	{
		if (actId == ACTION_BACK) {
			// If the language changed, the fonts are updated and a new CMenuScene is switched in,
			// instead of just returning to menu mode.
			if (lastLang != scene.getMgr().getLoc().getLanguage()) {
				scene.getMgr().getFonts().update();
				scene.getMgr().switchScene(typeof(CMenuScene));
			}
			else
				scene.modeMenu();
		}
		else if (actId == ACTION_SOUND) {
			Fwk.getSndMgr().setEnabled(!Fwk.getSndMgr().isEnabled());
			// Music always follows the new sound setting, so one button toggles both.
			Fwk.getMusMgr().setEnabled(Fwk.getSndMgr().isEnabled());
			buttons[0].getText().setText(getSoundText());
			if (Fwk.getMusMgr().isEnabled())
			{
				// On iOS and Android, starting the music is deferred through the PREPARE_MUSIC
				// states behind a loading message. Other platforms loop the music at once.
				if (Platform.getCurrent() == E_PLATFORM.IOS ||
					Platform.getCurrent() == E_PLATFORM.ANDROID)
				{
					state = E_STATE.PREPARE_MUSIC1;
					CMessage msg1 = new CMessage(scene, scene.getMgr().getText("loading"));
					msg1.disableBack();
					newMessage(msg1);
				}
				else
					Fwk.getMusMgr().loop(DB.MENU_MUSIC);
			}
		}
		else if (actId == ACTION_RESET) {
			// process handles the answer to this dialog.
			state = E_STATE.RESET_DIALOG;
			newMessage(new CMessage(scene, scene.getMgr().getText("reset_question"), true, false));
		}
		else if (actId == ACTION_LANGUAGE ) {
			// Only the button label is refreshed here. Fonts are updated when the player leaves
			// the page.
			scene.getMgr().getLoc().nextLanguage();
			buttons[1].getText().setText(getLanguageText());
		}
		else if (actId == ACTION_ABOUT ) {
			state = E_STATE.ABOUT;
			newMessage(new CMessage(scene, scene.getMgr().getText("about_game_text") + 
				". v" + Plugins.getService().getBundleVersion(), true));
		}
	}
	
	//========================
	// Public ITouchHierarchi implementation
	//========================
	public bool isTouchEnabled()
	{
		// An open message blocks input on this page, including Escape in process.
		return scene.isTouchEnabled() && msg == null;
	}
	
	//========================
	// Private methods
	//========================
	
	private void newMessage(CMessage _msg)
	{
		// Only one message exists at a time. The previous one is released, and the new one is
		// centered on screen at z -2.
		if (msg != null)
			msg.release();
		
		msg = _msg;
		msg.setPosite(Render.getHalfWidth() - msg.getCenterX(), Render.getHalfHeight() - msg.getCenterY(), -2.0f);
	}
	
	private string getSoundText()
	{
		string text = scene.getMgr().getLoc().getText("sound") + ": ";
		
		if (Fwk.getSndMgr().isEnabled())
			text += scene.getMgr().getLoc().getText("on");
		else
			text += scene.getMgr().getLoc().getText("off");
		
		return text;
	}
	
	private string getLanguageText()
	{
		return scene.getMgr().getLoc().getText("language") + ": " + scene.getMgr().getLoc().getLanguage();
	}
	
	//========================
	// Types
	//========================
	
	private enum E_STATE
	{
		NONE,
		RESET_DIALOG,
		ABOUT,
		LOAD_TEXTS,
		PREPARE_MUSIC1,
		PREPARE_MUSIC2,
		PREPARE_MUSIC3
	}
	
	//========================
	// Consts
	//========================
	
	private const int ACTION_SOUND = 0;
	private const int ACTION_LANGUAGE = 1;
	private const int ACTION_ABOUT = 2;
	private const int ACTION_RESET = 3;
	private const int ACTION_BACK = 5;
	
	//========================
	// Variables
	//========================
	
	private CMenuScene scene;
	
	/// <summary>
	/// Language active when the page was built, checked on back.
	/// </summary>
	private string lastLang;
	
	// Components
	private CSprite back;
	private CTextButton[] buttons;
	private CButton btnBack;
	private CMessage msg;
	private CLoader loader;
	
	private CImage backTop;
	private CPixel pixel;
	
	/// <summary>
	/// Which modal step process polls. It is NONE when nothing is pending.
	/// </summary>
	private E_STATE state;

} // public class CSettings : CObject, IActionsReceiver
