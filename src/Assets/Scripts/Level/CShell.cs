/*
 * Base for level shells: it reports the SHELL party type and offers empty virtual setTarget and
 * setTower hooks, so a caller can aim any shell without knowing its kind, and each subclass
 * overrides only the ones it uses.
 */
using UnityEngine;

public class CShell : CParty {
	public CShell(CLevel _level, string dataName) : base(_level, dataName) {
	}

	//-----------------------------------------------------setTarget
	public virtual void setTarget(CCreep creep) {
	}

	//-----------------------------------------------------setTarget
	public virtual void setTarget(Vector3 posite) {
	}

	//-----------------------------------------------------setTower
	public virtual void setTower(CTower tower) {
	}

	//-----------------------------------------------------getType
	public override E_PARTY getType() {
		return E_PARTY.SHELL;
	}
}
