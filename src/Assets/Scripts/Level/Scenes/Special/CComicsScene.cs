/*
 * Shows full-screen comic pages one after another, either for the current episode (0 to 3) or,
 * when the constructor parameter is true, a single closing page. The constructor picks the page
 * names, and getFiles lists them for loading along with the menu assets. prepare starts streaming
 * the menu music once and reports ready only when both the base scene and that stream are done.
 * init builds one image per name and the scroll arrows, so process and draw depend on it having
 * run. After that, each touch slides the next page in from the right, and a touch on the last page
 * leaves the scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class CComicsScene : CScene {
	/// <summary>
	/// Slide speed per second is 480 * 6 = 2880, which process scales by Timer.delta and
	/// DB.getKoef().
	/// </summary>
	private const float MOVE_SPEED_480 = 480 * 6;

	private bool streamMusic;
	private E_STATE state;
	private LinkedList<CImage> images;
	private LinkedList<string> names;
	private bool theEnd;
	private CScrollArrows arrows;

	public CComicsScene(CScenesMgr mgr, object param) : base(mgr, param) {
		// A null parameter leaves theEnd false, so the episode pages are used.
		if(param != null)
			theEnd = (bool)param;
		names = new LinkedList<string>();
		if(theEnd) {
			names.AddLast("@x@/comics6.jpg");
		}
		else {
			if(getMgr().getStore().getCurEpisode() == 0) {
				names.AddLast("@x@/comics1.jpg");
				names.AddLast("@x@/comics2.jpg");
			}
			else if(getMgr().getStore().getCurEpisode() == 1) {
				names.AddLast("@x@/comics3.jpg");
			}
			else if(getMgr().getStore().getCurEpisode() == 2) {
				names.AddLast("@x@/comics4.jpg");
			}
			else if(getMgr().getStore().getCurEpisode() == 3) {
				names.AddLast("@x@/comics5.jpg");
			}
			else
				error("comics error");
		}
	}

	public override void release() {
		base.release();
		// Images and arrows are created only in init, so they are freed only for an initialized
		// scene.
		if(isInited()) {
			while(images.Count > 0) {
				images.First.Value.release();
				images.RemoveFirst();
			}
			arrows.release();
			Fwk.getMusMgr().silence();
		}
	}

	public override void init() {
		base.init();
		images = new LinkedList<CImage>();
		LinkedListNode<string> name;
		for(name = names.First;name != null;name = name.Next)
			images.AddLast(new CImage(name.Value));
		LinkedListNode<CImage> n = images.First;
		// Each page sits 0.01 lower in z than the one before it (0, -0.01, -0.02, ...), and the
		// arrows take the next step after the last page.
		float z = 0;
		while(n != null) {
			n.Value.setPositeZ(z);
			n = n.Next;
			z -= 0.01f;
		}
		arrows = new CScrollArrows();
		arrows.setActiveds(false, true);
		arrows.setPositeZ(z);
		Fwk.getMusMgr().loop(DB.MENU_MUSIC);
		getMgr().getGame().getCollector().onComicsStart();
	}

	public override bool prepare() {
		if(!streamMusic) {
			streamMusic = true;
			Fwk.getMusMgr().stream(DB.MENU_MUSIC);
		}
		return base.prepare() && Fwk.getMusMgr().isStreamEnded();
	}

	public override void process() {
		arrows.process();
		if(Input.GetKeyDown(KeyCode.Escape) && isTouchEnabled())
			getMgr().switchScene(typeof(CMenuScene));
		if(state == E_STATE.VIEW) {
			if(Fwk.getTouch().isDown()) {
				// With another page queued, a touch starts a slide and parks the next page one
				// screen width to the right.
				if(images.Count > 1) {
					state = E_STATE.SWITCH;
					images.First.Next.Value.setPositeX(Render.getWidth());
				}
				else {
					if(theEnd)
						getMgr().switchScene(typeof(CMenuScene));
					else
						getMgr().switchScene(typeof(CLevelScene));
				}
			}
		}
		else if(state == E_STATE.SWITCH) {
			CImage first = images.First.Value;
			CImage next = images.First.Next.Value;
			next.setPositeX(next.getPositeX() - Timer.delta * MOVE_SPEED_480 * DB.getKoef());
			// The outgoing page is kept exactly one screen width left of the incoming one, so both
			// move together.
			first.setPositeX(next.getPositeX() - Render.getWidth());
			// Once the incoming page reaches x = 0 the old front page is freed, and the new front
			// is snapped to 0 to drop any overshoot.
			if(next.getPositeX() <= 0) {
				images.First.Value.release();
				images.RemoveFirst();
				next.setPositeX(0);
				state = E_STATE.VIEW;
			}
		}
	}

	public override void draw() {
		arrows.draw();
		if(state == E_STATE.VIEW) {
			images.First.Value.draw();
		}
		else if(state == E_STATE.SWITCH) {
			images.First.Value.draw();
			if(images.Count > 1)
				images.First.Next.Value.draw();
		}
	}

	public override LinkedList<string> getFiles() {
		LinkedList<string> files = new LinkedList<string>();
		for(LinkedListNode<string> name = names.First;name != null;name = name.Next)
			files.AddLast(name.Value);
		files.AddLast(DB.MENU_BIN);
		files.AddLast("@x/gui/menu.png");
		catFiles(files, base.getFiles());
		return files;
	}

	private enum E_STATE {
		VIEW,
		SWITCH
	}
}
