/*
 * Manages a stack of GUI panels over the scene. curPanel is the panel shown; waitPanels holds
 * panels pushed aside or queued behind a modal one; hidePanels holds removed panels that keep
 * processing until they report ended and are released. onStartPanels fires when a panel is added
 * while none are current or waiting. onEndPanels fires when a hiding panel finishes and none
 * remain current or waiting; hiding panels are not counted.
 */
using System;
using System.Collections.Generic;

public class CPanelsScene : CDarkScene {
	CCamera guiCamera;
	
	CPanel curPanel;
	
	/// <summary>
	/// The last entry is the next panel shown when the current one is removed.
	/// </summary>
	LinkedList<CPanel> waitPanels;
	
	LinkedList<CPanel> hidePanels;
	
	public CPanelsScene (CScenesMgr _mgr, object param) : base (_mgr, param) {}
	
	override public void init () {
		base.init ();
		
		guiCamera = new CCamera ();
		guiCamera.setDepth (1);
		
		setDarkCamera (guiCamera.getCamera ());
		
		waitPanels = new LinkedList<CPanel> ();
		hidePanels = new LinkedList<CPanel> ();
	}
	
	override public void release () {
		if (isInited ()) {
			while (waitPanels.Count > 0) {
				waitPanels.First.Value.release ();
				waitPanels.RemoveFirst ();
			}
			while (hidePanels.Count > 0) {
				hidePanels.First.Value.release ();
				hidePanels.RemoveFirst ();
			}
			if (curPanel != null)
				curPanel.release ();
			
			guiCamera.release ();
		}
		
		base.release ();
	}

	public CCamera getGuiCamera () {
		return guiCamera;
	}
	
	override public void process () {
		base.process ();
		
		if (curPanel != null)
			curPanel.process ();
		
		var node = waitPanels.First;
		for (; node != null; node = node.Next)
			node.Value.process ();
		
		node = hidePanels.First;
		while (node != null) {
			node.Value.process ();
			if (node.Value.isEnded ()) {
				node.Value.release ();
				LinkedListNode<CPanel> next = node.Next;
				hidePanels.Remove (node);
				node = next;
				
				if (!isPanelsExists ())
					onEndPanels ();
			}else node = node.Next;
		}
	}
	
	override public void draw () {
		base.draw ();
		
		if (curPanel != null)
			curPanel.draw ();
		
		var node = waitPanels.First;
		for (; node != null; node = node.Next)
			node.Value.draw ();
		
		node = hidePanels.First;
		for (; node != null; node = node.Next)
			node.Value.draw ();
	}
	
	public CPanel addPanel (Type panelType) {
		return addPanel (panelType, false);
	}
	
	public CPanel addPanel (Type panelType, bool modal) {
		if (!isPanelsExists ())
			onStartPanels ();
		
		// While a modal panel is current, the new panel is created hidden and queued. A modal
		// panel, or any panel when the queue is empty, goes to the end. A non-modal panel goes
		// before the last non-modal entry, so [A, B(modal)] becomes [N, A, B], and B then A are
		// shown before N.
		if (curPanel != null && curPanel.modal) {
			CPanel newPanel = (CPanel)Activator.CreateInstance (panelType, new object[] {this});
			newPanel.asHide ();
			newPanel.modal = modal;
			pushDark (newPanel, !newPanel.isDark ());
			if (modal || waitPanels.Count == 0)
				waitPanels.AddLast (newPanel);
			else {
				LinkedListNode<CPanel> node = waitPanels.Last;
				for (; node != null; node = node.Previous) {
					if (!node.Value.modal)
						break;
				}
				if (node == null)
					waitPanels.AddFirst (newPanel);
				else waitPanels.AddBefore (node, newPanel);
			}
			return newPanel;
		}
		
		// The displaced panel is hidden up and waits at the end of the queue, so removing the new
		// panel brings it back.
		if (curPanel != null) {
			if (curPanel.isShowed ())
				curPanel.hideUp ();
			else curPanel.asHideUp ();
			waitPanels.AddLast (curPanel);
		}
		curPanel = (CPanel)Activator.CreateInstance (panelType, new object[] {this});
		curPanel.show ();
		curPanel.modal = modal;
		pushDark (curPanel, !curPanel.isDark ());
		
		return curPanel;
	}
	
	public void removePanel (CPanel remPanel) {
		restoreDark (remPanel);
		
		if (curPanel != null && curPanel == remPanel) {
			hidePanels.AddLast (curPanel);
			
			if (waitPanels.Count > 0) {
				CPanel panel = waitPanels.Last.Value;
				panel.show ();
				waitPanels.RemoveLast ();
				
				// The outgoing panel uses hide if the returning panel had been hidden up, and
				// hideUp otherwise.
				if (panel.isHideUp ())
					curPanel.hide ();
				else curPanel.hideUp ();
				curPanel = panel;
			}else {
				curPanel.hide ();
				curPanel = null;
			}
		}else {
			// A panel that is only waiting moves straight to hidePanels, and every entry that
			// matches is moved.
			LinkedListNode<CPanel> node = waitPanels.First;
			while (node != null) {
				if (node.Value == remPanel) {
					hidePanels.AddLast (node.Value);
					LinkedListNode<CPanel> next = node.Next;
					waitPanels.Remove (node);
					node = next;
				}else node = node.Next;
			}
		}
	}
	
	public bool isPanelsExists () {
		return waitPanels.Count > 0 || curPanel != null;
	}
	
	protected virtual void onStartPanels () {}
	
	protected virtual void onEndPanels () {}
}
