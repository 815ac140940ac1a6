/*
 * Builds the bonus selection panel on top of CSelPanel's moving-slot logic: six bonus icons,
 * CStore.BONUSES_SLOTS top slots and eight bottom slots. show reads the store's chosen bonus list
 * and its unlocked list. Icons that are chosen go to the next top slot in icon order; every other
 * icon rests in its own bottom slot, either active or locked. Pressing OK writes the icons in the
 * top slots back to the store in slot order, rebuilds the level's bonus GUI and removes the panel.
 * A second action id for each icon opens a CItemPanel describing that bonus.
 */
using UnityEngine;
using System.Collections.Generic;

public class CSelBonuses : CSelPanel, IActionsReceiver {

	public CSelBonuses(CLevelScene scene) : base(scene) {
		back = new CSprite("@x/gui/interface@small.bin", "@x/gui/interface@small.png");
		back.setCamera(scene.getGuiCamera());
		back.setFrame(45);
		// X offsets of the top slots as fractions of the background width; at a width of 845 they
		// are -166, 0 and 170. There are only three entries, so BONUSES_SLOTS must not exceed 3.
		float[] dxs = new float[3];
		dxs[0] = back.getSizeX() * -166.0f / 845.0f;
		dxs[1] = back.getSizeX() * 0.0f / 845.0f;
		dxs[2] = back.getSizeX() * +170.0f / 845.0f;
		moveds = new CMoved[6];
		for (int i = 0; i < moveds.Length; i++)
			moveds[i] = new CMoved();
		moveds[0].data = new SMakeObjectData("radius_bonus", typeof(CRadiusBonus));
		moveds[1].data = new SMakeObjectData("fake_bonus", typeof(CFakeBonus));
		moveds[2].data = new SMakeObjectData("rich_bonus", typeof(CRichBonus));
		moveds[3].data = new SMakeObjectData("damage_bonus", typeof(CDamageBonus));
		moveds[4].data = new SMakeObjectData("freeze_bonus", typeof(CFreezeBonus));
		moveds[5].data = new SMakeObjectData("defense_bonus", typeof(CDefenseBonus));
		for (int i = 0; i < moveds.Length; i++) {
			CBonusData data = (CBonusData)DB.getData(moveds[i].data.dataName);
			// Each icon sends ACTION_ICON + i for a tap and ACTION_UNICON + i for its second
			// action; onAction subtracts the base to recover the icon index.
			moveds[i].icon = new CTapButton("@x/gui/interface@small.bin", "@x/gui/interface@small.png", null, this, ACTION_ICON + i, ACTION_UNICON + i, data.bigIconFrame, data.bigIconFrame);
			moveds[i].icon.enableTouch();
			moveds[i].icon.setCamera(scene.getGuiCamera());
			moveds[i].label = new CTicket(scene, data.unlockSpecs);
			moveds[i].label.setCamera(scene.getGuiCamera());
		}
		topSlots = new CSlot[CStore.BONUSES_SLOTS];
		for (int i = 0; i < topSlots.Length; i++) {
			topSlots[i] = new CSlot();
			// Subtracting the icon's centre means that placing the icon at panel position + delta
			// puts its centre on the slot point.
			topSlots[i].delta = -moveds[0].icon.getCenter2() + new Vector2(dxs[i], back.getMaxY() * 0.63f);
		}
		
		bottomSlots = new CBottomSlot[8];
		for (int i = 0; i < bottomSlots.Length; i++) {
			bottomSlots[i] = new CBottomSlot();
			bottomSlots[i].icon = new CSprite("@x/gui/interface@small.bin", "@x/gui/interface@small.png");
			bottomSlots[i].icon.setCamera(scene.getGuiCamera());
			// Bottom slots past the six bonuses show frame 51; the others show the frame after the
			// bonus's big icon frame.
			if (i >= moveds.Length) {
				bottomSlots[i].icon.setFrame(51);
			} else {
				bottomSlots[i].icon.setFrame(((CBonusData)DB.getData(moveds[i].data.dataName)).bigIconFrame + 1);
			}

			// Slots 0 to 3 form one row. X = -0.75w + 1.5w(i - 1), with w the icon width, gives
			// -2.25w, -0.75w, 0.75w and 2.25w: four columns spaced 1.5w apart around the centre.
			if (i <= 3) {
				bottomSlots[i].delta = -moveds[0].icon.getCenter2() + new Vector2(-moveds[0].icon.getSizeX() * 0.75f + moveds[0].icon.getSizeX() * 1.5f * (i - 1), back.getMaxY() * 0.43f);
			} else {
				// Slots 4 to 7 reuse those columns through i % 4 and sit 1.1 icon heights below
				// the first row. Their Y is taken from bottomSlots[0], which already includes the
				// centre shift.
				bottomSlots[i].delta = new Vector2(-moveds[0].icon.getCenterX(), 0.0f) + new Vector2(-moveds[0].icon.getSizeX() * 0.75f + moveds[0].icon.getSizeX() * 1.5f * (i % 4 - 1), bottomSlots[0].delta.y - moveds[0].icon.getSizeY() * 1.1f);
			}
		}
		
		selectText = new CStaticText(getScene().getMgr().getFonts().getFont1());
		selectText.setCamera(scene.getGuiCamera());
		selectText.setColor(Color.black);
		selectText.setText(getScene().getMgr().getText("select_bonuses"));
	}

	override public void show() {
		base.show();
		this.getScene().getMgr().getStore().autoBonuses();
		int topIndex = 0;
		// Top slots are filled in icon order, not in the store's list order. Icons not in the list
		// go to bottomSlots[i], which is each icon's fixed resting place.
		for (int i = 0; i < moveds.Length; i++) {
			bool isInTop = false;
			LinkedListNode<SMakeObjectData> node = this.getScene().getMgr().getStore().getBonusesSlots().First;
			while(node != null) {
				SMakeObjectData data = node.Value;
				if (data.dataName == moveds[i].data.dataName) {
					isInTop = true;
					break;
				}
				node = node.Next;
			}

			if (isInTop) {
				moveds[i].delta = topSlots[topIndex].delta;
				moveds[i].slot = topSlots[topIndex];
				moveds[i].state = E_STATE.UP;
				topIndex++;
			} else {
				moveds[i].slot = bottomSlots[i];
				moveds[i].delta = bottomSlots[i].delta;
				LinkedListNode<string> bonus = this.getScene().getMgr().getStore().getUnlockedBonuses().First;
				bool unlockedBonus = false;
				while(bonus != null) {
					if (bonus.Value == moveds[i].data.dataName) {
						unlockedBonus = true;
						break;
					}
					bonus = bonus.Next;
				}

				if (unlockedBonus) {
					moveds[i].state = E_STATE.DOWN;
					moveds[i].icon.enableActive();
				} else {
					moveds[i].state = E_STATE.LOCKED;
					moveds[i].icon.disableActive();
				}
			}
		}
		repeatPosite();
		// Queues that tutorial only once every top slot is taken and the bonus4 flag is not set.
		if (!this.getScene().getMgr().getGame().getTutors().bonus4 && this.getScene().getMgr().getGame().getStore().getBonusesSlots().Count >= CStore.BONUSES_SLOTS) {
			getScene().getLevel().addTutorial(typeof(CBonus4Tutorial));
		}
	}

	override public void onAction(int actId) {
		// Checked first: ids of 100 and above would also pass the ACTION_ICON test in the base
		// class. For example, id 102 is the second action of icon 2.
		if (actId >= ACTION_UNICON) {
			actId -= ACTION_UNICON;
			CItemPanel panel = (CItemPanel)getScene().addPanel(typeof(CItemPanel));
			CSprite sprite = moveds[actId].icon.cloneSprite();
			sprite.setFrame(moveds[actId].icon.getCurFrame());
			CBonusData data = (CBonusData)DB.getData(moveds[actId].data.dataName);
			panel.prepare(sprite, E_ITEM_TYPE.BONUS, moveds[actId].data.dataName, data.unlockSpecs, data.unlockLevel, data.name, data.description);
		} else if (actId == ACTION_OK) {
			// Rebuilds the list in top-slot order, so the store order follows slot position. Icons
			// still in MOVE_UP count as placed.
			getScene().getMgr().getStore().getBonusesSlots().Clear();
			for (int ind = 0; ind < topSlots.Length; ind++) {
				for (int i = 0; i < moveds.Length; i++) {
					if (moveds[i].slot == topSlots[ind]) {
						if (moveds[i].state == E_STATE.UP || moveds[i].state == E_STATE.MOVE_UP) {
							getScene().getMgr().getStore().getBonusesSlots().AddLast(moveds[i].data);
						}
					}
				}
			}
			getScene().getMgr().getStore().autoBonuses();
			getScene().getLevel().getGui().recreateBonuses();
			getScene().removePanel(this);
		} else {
			// Tapping a resting bottom icon while no top slot is free shows the slot tutorial,
			// unless its flag is already set.
			if (actId >= ACTION_ICON && moveds[actId - ACTION_ICON].state == E_STATE.DOWN && !getScene().getMgr().getGame().getTutors().bonusSlot && findTopSlot() == null) {
				getScene().getLevel().addTutorial(typeof(CBonusSlotTutorial));
			}
			base.onAction(actId);
		}
	}

	override protected void onChangePosite(ref Vector3 newPosite) {
		base.onChangePosite(ref newPosite);
		// The title's height depends on whether the standard font is in use.
		if (getScene().getMgr().getFonts().isStandart()) {
			selectText.setPosite(newPosite.x, newPosite.y + back.getMaxY() * 0.8f, newPosite.z - 0.01f);
		} else {
			selectText.setPosite(newPosite.x, newPosite.y + back.getMaxY() * 0.81f, newPosite.z - 0.01f);
		}
	}
}
