/*
 * Base class for selection panels in which icons move between a row of top slots and a bottom slot
 * for each icon. Subclasses must fill back, selectText, moveds, topSlots and bottomSlots in their
 * constructors, because release, draw and onChangePosite use all of them. Tapping icon i (action
 * ACTION_ICON + i) sends it to its own bottom slot or to the first free top slot and marks it
 * MOVE_DOWN or MOVE_UP. process then slides its delta toward the slot's delta at a fixed speed.
 * onChangePosite places each icon at the panel position plus its delta.
 */
using UnityEngine;

public class CSelPanel : CPanel, IActionsReceiver {
	
	/// <summary>
	/// UP and DOWN are at rest and MOVE_UP and MOVE_DOWN are travelling. LOCKED icons never move,
	/// because onAction changes only UP and DOWN icons.
	/// </summary>
	protected enum E_STATE {
		UP,
		DOWN,
		MOVE_UP,
		MOVE_DOWN,
		LOCKED,
	}

	/// <summary>
	/// delta is the icon's current offset from the panel and slot is where it is heading or
	/// resting; only delta moves each frame.
	/// </summary>
	protected class CMoved {
		public SMakeObjectData data;
		public E_STATE state;
		public CTapButton icon;
		public Vector2 delta;
		public CSlot slot;
		public CTicket label;
	}

	protected class CSlot {
		public Vector2 delta;
	}

	protected class CBottomSlot : CSlot {
		public CSprite icon;
	}

	/// <summary>
	/// Icon ids are ACTION_ICON + index. OK and purse use 2 and 1, below that range. The subclass's
	/// second-action base is 100, so there must be fewer than 97 icons for the ranges not to
	/// overlap.
	/// </summary>
	protected const int ACTION_ICON = 3;
	protected const int ACTION_UNICON = 100;
	protected const int ACTION_OK = 2;
	/// <summary>
	/// Travel speed per second, multiplied by Timer.delta and DB.getKoef() in process.
	/// </summary>
	private const float SLOT_SPEED_960 = 800.0f;
	protected const int ACTION_PURSE = 1;

	protected CSprite back;
	protected CText selectText;
	protected CMoved[] moveds;
	protected CSlot[] topSlots;
	protected CBottomSlot[] bottomSlots;
	private CButton btnOk;
	private CButton btnPurse;
	private CSpecs specs;

	public CSelPanel(CLevelScene scene) : base(scene) {
		btnOk = new CButton("@x/gui/interface@small.bin", "@x/gui/interface@small.png", DB.SELECT_SND, null, this, ACTION_OK, -1, 46, 47);
		btnOk.setCamera(scene.getGuiCamera());
		btnOk.enableTouch();

		btnPurse = new CButton("@x/gui/interface@small.bin", "@x/gui/interface@small.png", DB.SELECT_SND, null, this, ACTION_PURSE, -1, 48, 49);
		btnPurse.setCamera(scene.getGuiCamera());
		btnPurse.enableTouch();

		specs = new CSpecs(scene);
		specs.setCamera(scene.getGuiCamera());
	}

	override public void release() {
		base.release();
		back.release();
		btnOk.release();
		specs.release();
		btnPurse.release();
		selectText.release();
		for (int i = 0; i < bottomSlots.Length; i++)
			bottomSlots[i].icon.release();
		for (int i = 0; i < moveds.Length; i++) {
			moveds[i].icon.release();
			moveds[i].label.release();
		}
	}

	override public void show() {
		base.show();
		specs.setSpecs(getScene().getMgr().getStore().spectacles);
	}

	override public Vector3 getSize() {
		return back.getSize();
	}

	override public Vector3 getMin() {
		return back.getMin();
	}

	public virtual void onAction(int actId) {
		if (actId >= ACTION_ICON) {
			actId -= ACTION_ICON;
			CSlot slot = null;
			// An UP icon always has a free destination in its own bottom slot. A DOWN icon moves
			// only when findTopSlot finds a free slot; otherwise it stays where it is.
			if (moveds[actId].state == E_STATE.UP) {
				slot = bottomSlots[actId];
				moveds[actId].state = E_STATE.MOVE_DOWN;
			} else if (moveds[actId].state == E_STATE.DOWN) {
				slot = findTopSlot();
				if (slot != null) {
					moveds[actId].state = E_STATE.MOVE_UP;
				}
			}
			if (slot != null) {
				moveds[actId].slot = slot;
				// Touch stays off while the icon travels, so it cannot be sent elsewhere
				// mid-flight; process turns touch back on when the icon arrives.
				moveds[actId].icon.disableTouch();
			}
		} else if (actId == ACTION_PURSE) {
			getScene().addPanel(typeof(CPursePanel));
		}
	}

	override public void process() {
		base.process();
		bool repospite = false;
		float curSpeed = SLOT_SPEED_960 * Timer.delta * DB.getKoef();
		for (int i = 0; i < moveds.Length; i++) {
			moveds[i].icon.process();
			if (moveds[i].state == E_STATE.MOVE_DOWN || moveds[i].state == E_STATE.MOVE_UP) {
					repospite = true;
				Vector2 delta = moveds[i].slot.delta - moveds[i].delta;
				// Snaps when the remaining distance is no more than this frame's step. For
				// example, 10 units left with a step of 13 means the icon lands without
				// overshooting.
				if (delta.magnitude <= curSpeed) {
					moveds[i].delta = moveds[i].slot.delta;
					moveds[i].icon.enableTouch();
					if (moveds[i].state == E_STATE.MOVE_DOWN) {
						moveds[i].state = E_STATE.DOWN;
					} else {
						moveds[i].state = E_STATE.UP;
					}
				} else {
					// Otherwise the icon moves one step straight toward the slot.
					moveds[i].delta += (moveds[i].slot.delta - moveds[i].delta).normalized * curSpeed;
				}
			}
		}
		if (repospite) {
			repeatPosite();
		}
	}

	override public void draw() {
		base.draw();
		back.draw();
		btnOk.draw();
		specs.draw();
		btnPurse.draw();
		selectText.draw();
		for (int i = 0; i < bottomSlots.Length; i++) {
			bottomSlots[i].icon.draw();
		}
		for (int i = 0; i < moveds.Length; i++) {
			// The unlock label is drawn only for locked icons, just before the icon itself.
			if (moveds[i].state == E_STATE.LOCKED) {
				moveds[i].label.draw();
			}
			moveds[i].icon.draw();
		}
	}

	override protected void onChangePosite(ref Vector3 newPosite) {
		base.onChangePosite(ref newPosite);
		if (back != null) {
			back.setPosite(newPosite);
			for (int i = 0; i < bottomSlots.Length; i++) {
				bottomSlots[i].icon.setPosite(newPosite.x + bottomSlots[i].delta.x, newPosite.y + bottomSlots[i].delta.y, newPosite.z - 0.01f);
			}
			for (int i = 0; i < moveds.Length; i++) {
				moveds[i].icon.setPosite2(newPosite.x + moveds[i].delta.x, newPosite.y + moveds[i].delta.y);
				// Moving icons get their own depth, separate from resting ones.
				if (moveds[i].state == E_STATE.MOVE_UP || moveds[i].state == E_STATE.MOVE_DOWN) {
					moveds[i].icon.setPositeZ(newPosite.z - 0.04f);
				} else {
					moveds[i].icon.setPositeZ(newPosite.z - 0.02f);
				}
				// Places the label 75% across the icon and 20% up from its bottom-left corner.
				moveds[i].label.setPosite(moveds[i].icon.getPositeX() + moveds[i].icon.getMinX() + moveds[i].icon.getSizeX() * 0.75f, moveds[i].icon.getPositeY() + moveds[i].icon.getMinY() + moveds[i].icon.getSizeY() * 0.2f, newPosite.z - 0.03f);
			}
			float dy = 0.22f;
			// Raises the two buttons further when a non-empty "@small" path replacement exists.
			if (Pather.isReplaceExists("@small") && !string.IsNullOrEmpty(Pather.getReplace("@small"))) {
				dy = 0.4f;
			}
			btnPurse.setPosite(newPosite.x - back.getSizeX() / 3.0f, newPosite.y + btnOk.getSizeY() * dy, newPosite.z - 0.01f);
			btnOk.setPosite(newPosite.x + back.getSizeX() / 3.0f, newPosite.y + btnOk.getSizeY() * dy, newPosite.z - 0.01f);
			specs.setPosite(newPosite.x - specs.getCenterX(), newPosite.y + getMaxY(), newPosite.z - 0.01f);
		}
	}

	/// <summary>
	/// Walks the top slots in order. For each slot it looks for an UP or MOVE_UP icon whose slot is
	/// that one, and if it finds one it moves to the next slot and rescans from i = -1. With icons
	/// in slots 0 and 2 it returns slot 1; when every slot is taken it returns null.
	/// </summary>
	protected CSlot findTopSlot() {
		int topIndex = 0;
		for (int i = 0; i < moveds.Length; i++) {
			if (topIndex >= topSlots.Length)
				break;
			if (moveds[i].state == E_STATE.UP || moveds[i].state == E_STATE.MOVE_UP) {
				if (topSlots[topIndex] == moveds[i].slot) {
					topIndex++;
					i = -1;
					continue;
				}
			}
		}
		if (topIndex < topSlots.Length) {
			return topSlots[topIndex];
		} else {
			return null;
		}
	}
}
