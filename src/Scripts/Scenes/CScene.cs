/*
 * Base scene class. It keeps the scenes manager and records whether init has run. Its defaults
 * report ready at once, load no files and accept touches, and it offers font shortcuts through the
 * manager.
 */
using System.Collections.Generic;

public class CScene : CRelator {	
	bool inited;
	
	bool prepared;
	
	CScenesMgr mgr;
	
	public CScene (CScenesMgr _mgr, object param) {
		mgr = _mgr;
	}

	virtual public void init () {
		inited = true;
	}

	virtual public void draw () {}

	virtual public void process () {}
	
	virtual public bool prepare () {
		return true;
	}

	public CScenesMgr getMgr () {
		return mgr;
	}
	
	public CFonts getFonts () {
		return mgr.getFonts ();
	}
	
	public CFont getFont1 () {
		return mgr.getFonts ().getFont1 ();
	}
	
	public CFont getFont2 () {
		return mgr.getFonts ().getFont2 ();
	}
	
	public CFont getNumsFont1 () {
		return mgr.getFonts ().getNumsFont1 ();
	}
	
	public CFont getNumsFont2 () {
		return mgr.getFonts ().getNumsFont2 ();
	}
	
	public CFont getBoardFont () {
		return mgr.getFonts ().getBoardFont ();
	}
	
	virtual public LinkedList<string> getFiles () {
		return new LinkedList<string> ();
	}
	
	virtual public bool isTouchEnabled () {
		return true;
	}

	protected bool isInited () {
		return inited;
	}
	
	/// <summary>
	/// Appends each source entry that the destination does not already hold, keeping order; each
	/// check scans the whole destination list.
	/// </summary>
	protected void catFiles (LinkedList<string> dstList, LinkedList<string> srcList) {
		for (LinkedListNode<string> node = srcList.First;
			node != null; node = node.Next) {
			if (!dstList.Contains (node.Value))
				dstList.AddLast (node.Value);
		}
	}
}
