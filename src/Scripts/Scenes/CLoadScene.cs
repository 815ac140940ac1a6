/*
 * Draws the loading screen: a dial whose arrow turns with the resource cache progress, plus either
 * a splash sprite or one localized hint text chosen by update. A few levels always get a fixed
 * hint. For the rest, hints are drawn at random without repeats until all have been shown, and the
 * record of shown hints resets when the language changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class CLoadScene : CScene {
	CCamera guiCamera;
	
	CSprite back;
	CSprite timer;
	CSprite pipka;
	CSprite arrow;
	
	CSprite name;
	
	CStaticText text;
	
	bool useName;
	
	string lastLanguage;
	
	/// <summary>
	/// Indices of the hint texts already shown for the current language.
	/// </summary>
	LinkedList<int> showedTexts;
	
	public CLoadScene (CScenesMgr _mgr, object param) : base (_mgr, param) {}

	override public void init () {
		base.init ();

		guiCamera = new CCamera ();
		guiCamera.setDepth (1);

		back = new CSprite ("@x@/progress.bin", "@x@/progress.png");
		back.setCamera (guiCamera);
		back.setFrame (0);
		back.setPositeZ (2);

		timer = new CSprite ("@x@/progress_2.bin", "@x@/progress_2.png");
		timer.setCamera (guiCamera);
		timer.setFrame (0);
		timer.setPositeZ (1);

		pipka = new CSprite ("@x@/progress_2.bin", "@x@/progress_2.png");
		pipka.setCamera (guiCamera);
		pipka.setFrame (1);
		pipka.setPositeZ (-1);

		arrow = new CSprite ("@x@/progress_2.bin", "@x@/progress_2.png");
		arrow.setCamera (guiCamera);
		arrow.setFrame (2);
		// The arrow is placed at the pipka sprite's position plus its centre.
		arrow.setPosite2 (pipka.getPosite2 () + pipka.getCenter2 ());
		arrow.setPositeZ (0);
		
		update (true);
	}

	override public void release () {
		if (isInited ()) {
			back.release ();
			pipka.release ();
			arrow.release ();
			timer.release ();
			guiCamera.release ();
			
			if (name != null)
				name.release ();
			
			if (text != null)
				text.release ();
		}
		
		base.release ();
	}
	
	/// <summary>
	/// The parameter hides the useName field. Any previous name sprite or text is released first,
	/// so calling update again swaps the content.
	/// </summary>
	public void update (bool useName) {

		if (name != null) {
			name.release ();
			name = null;
		}
		if (text != null) {
			text.release ();
			text = null;
		}
		
		if (useName) {
			name = new CSprite ("@x@/splash.bin", "@x@/splash.png");
			name.setFrame (0);
			name.setCamera (guiCamera);
			name.setPositeZ (-2);
		} else {
			if (lastLanguage != getMgr ().getLoc ().getLanguage ()) {
				lastLanguage = getMgr ().getLoc ().getLanguage ();
				showedTexts = new LinkedList<int> ();
			}
			
			int lvl = getMgr ().getStore ().getCurLevel ();
			int textId = 0;
			
			// Levels 9, 10, 14, 20 and 30 always show a fixed hint. Level 10, for example, uses
			// textId 11, which reads the text key "load_text12".
			if (lvl == 10)
				textId = 11;
			else if (lvl == 20)
				textId = 10;
			else if (lvl == 30)
				textId = 9;
			else if (lvl == 14)
				textId = 13;
			else if (lvl == 9)
				textId = 12;
			else {
				// The count comes from the localized text "load_text_count". Once every index has
				// been shown, the list is cleared. For example, with 5 texts and indices 1 and 3
				// shown, notShowed becomes [0, 2, 4]; one of those is picked with Rand and
				// recorded.
				int textsCount = int.Parse (getMgr ().getText ("load_text_count"));

				if (showedTexts.Count >= textsCount)
					showedTexts.Clear ();

				int[] notShowed = new int[textsCount - showedTexts.Count];
				textId = 0;
				for (int i = 0; i < textsCount; i ++) {
					if (!showedTexts.Contains (i)) {
						notShowed[textId] = i;
						textId ++;
					}
				}

				textId = notShowed[Rand.getUInt ((uint)notShowed.Length)];
				showedTexts.AddLast (textId);
			}
			
			text = new CStaticText (getFont1 ());
			text.setCamera (guiCamera);
			// On a 1024-wide render the text wraps at 700 and is placed at x 422. Its y is 0.34 of
			// the timer's height with standard fonts and 0.36 otherwise.
			text.setLineWidth (Render.getWidth () * 700 / 1024);
			text.setText (getMgr ().getText ("load_text" + (textId + 1)));
			
			if (getMgr ().getFonts ().isStandart ())
				text.setPosite (Render.getWidth () * 844/2 / 1024, timer.getSizeY () * 0.34f, 0);
			else text.setPosite (Render.getWidth () * 844/2 / 1024, timer.getSizeY () * 0.36f, 0);
		}
	}

	override public void process () {
		base.process ();

		// The arrow starts at -118 degrees and turns through a full circle as cache progress goes
		// from 0 to 1, so a progress of 0.5 gives 62. When the manager is not loading, the arrow
		// stays at -118.
		if (getMgr ().isLoading ())
			arrow.setRotate2 (-118 + 360 * Fwk.getResMgr ().getCacheProgress ());
		else arrow.setRotate2 (-118 + 360 * Fwk.getResMgr ().getCacheProgress () * (0));
	}

	override public void draw () {
		base.draw ();

		back.draw ();
		pipka.draw ();
		arrow.draw ();
		timer.draw ();

		if (text != null)
			text.draw ();
		if (name != null)
			name.draw ();
	}
	
	override public LinkedList<string> getFiles () {
		LinkedList<string> list = new LinkedList<string> ();
		
		list.AddLast ("@x@/progress.png");
		list.AddLast ("@x@/progress.bin");
		list.AddLast ("@x@/progress_2.png");
		list.AddLast ("@x@/progress_2.bin");

		list.AddLast ("@x@/splash.png");
		list.AddLast ("@x@/splash.bin");

		// The base class's files are appended after these, skipping duplicates.
		catFiles (list, base.getFiles ());
		
		return list;
	}
}
