/*
 * Hosts the main menu and switches between its screens. Each mode method releases whatever screen
 * is open through modeClear and creates a new one, and process and draw forward to whichever
 * screens are non-null. prepare starts streaming the menu music once and reports ready only when
 * the base scene is ready and the stream has ended.
 */
using UnityEngine;
using System.Collections.Generic;

public class CMenuScene : CDarkScene {
	int mode;
	
	bool streamMusic;
	
	CMainMenu mainMenu;
	
	CEpisodes episodes;
	
	CSettings settings;
	
	CShop shop;
	
	COdnoClassInvite odnoClassInvite;
	
	public CMenuScene (CScenesMgr _mgr, object param) : base (_mgr, param) {
		// Only an exact 1024x580 render gets "_small" here; release removes the key again.
		if (Render.getWidth () == 1024 && Render.getHeight () == 580)
			Pather.addReplace ("@small", "_small");
		else Pather.addReplace ("@small", string.Empty);
	}

	override public void init () {
		base.init ();
		
		modeMenu ();
		
		Fwk.getMusMgr ().loop (DB.MENU_MUSIC);
	}
	
	override public void release () {
		Pather.removeReplace ("@small");
		
		if (isInited ()) {
			modeClear ();
			
			Fwk.getMusMgr ().silence ();
		}
		
		base.release ();
	}
	
	override public bool prepare () {
		if (!streamMusic) {
			streamMusic = true;
			Fwk.getMusMgr ().stream (DB.MENU_MUSIC);
		}

		// base.prepare is evaluated first, so the stream is not checked while the base scene is
		// not yet ready.
		return base.prepare () && Fwk.getMusMgr ().isStreamEnded ();
	}
	
	public void modeEpisodes (int episode) {
		modeClear ();
		episodes = new CEpisodes (this, episode);
	}
	
	public void modeShop (int lastEpisode) {
		modeClear ();
		shop = new CShop (this, lastEpisode);
	}
	
	public void modeMenu () {
		modeClear ();
		mainMenu = new CMainMenu (this);
	}
	
	public void modeSettings () {
		modeClear ();
		settings = new CSettings (this);
	}
	
	/// <summary>
	/// Opens the invite over a main menu that still runs process but takes no touches and is not
	/// drawn.
	/// </summary>
	public void modeOdnoclassnikiInvite () {
		modeClear ();
		odnoClassInvite = new COdnoClassInvite (this);
		mainMenu = new CMainMenu (this);
		mainMenu.touchIsEnabled = false;
		mainMenu.enableDraw = false;
	}
	
	override public void process () {
		base.process ();
		
		if (mainMenu != null)
			mainMenu.process ();
		
		if (episodes != null)
			episodes.process ();
		
		if (settings != null)
			settings.process ();
		
		if (shop != null)
			shop.process ();
		
		if (odnoClassInvite != null)
			odnoClassInvite.process ();
	}
	
	override public void draw () {
		base.draw ();
		
		// enableDraw is what keeps the invite mode's main menu hidden.
		if (mainMenu != null && mainMenu.enableDraw)
			mainMenu.draw ();
		
		if (episodes != null)
			episodes.draw ();
		
		if (settings != null)
			settings.draw ();
		
		if (shop != null)
			shop.draw ();
		
		if (odnoClassInvite != null)
			odnoClassInvite.draw ();
	}
	
	override public LinkedList<string> getFiles () {
		LinkedList<string> list = new LinkedList<string> ();
		
		list.AddLast ("@x/gui/menu.png");
		list.AddLast (DB.MENU_BIN);

		list.AddLast ("@x@/back.jpg");
		list.AddLast ("@x@/back.bin");

		list.AddLast ("@x/gui/levels.png");
		list.AddLast ("@x/gui/levels.bin");

		list.AddLast ("@x@/country_back.png");
		list.AddLast ("@x@/country_back.bin");

		list.AddLast ("@x/gui/interface@small.png");
		list.AddLast ("@x/gui/interface@small.bin");

		list.AddLast ("@x/gui/tutorial.png");
		list.AddLast ("@x/gui/tutorial.bin");

		// The odnoklassniki art is loaded only for the Russian localization.
		if (getMgr ().getLoc ().isRussian ()) {
			list.AddLast ("@x/gui/odnoklassniki.png");
			list.AddLast ("@x/gui/odnoklassniki.bin");
		}
		
		list.AddLast (DB.SELECT_SND);
		list.AddLast (DB.ITEM_BUY_SND);

		catFiles (list, base.getFiles ());
		
		return list;
	}
	
	/// <summary>
	/// Releases and nulls every screen. After a mode method at most one screen is open, except in
	/// invite mode, which adds the main menu back.
	/// </summary>
	void modeClear () {
		if (settings != null) {
			settings.release ();
			settings = null;
		}
		if (episodes != null) {
			episodes.release ();
			episodes = null;
		}
		if (mainMenu != null) {
			mainMenu.release ();
			mainMenu = null;
		}
		if (shop != null) {
			shop.release ();
			shop = null;
		}
		if (odnoClassInvite != null) {
			odnoClassInvite.release ();
			odnoClassInvite = null;
		}
	}
	
	public CMainMenu getMainMenu () {
		return mainMenu;
	}
}
