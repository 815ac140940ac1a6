using System.Collections.Generic;
using UnityEngine;
public class CItems : CObject3D, IObject3D, IActionsReceiver, ITouchHierarchi, IScrolled {
	private enum E_STATE {
		UNLOCKED,
		LOCKED,
		UNAVAILABLE
	}

	private class CItem {
		public CButton button;

		public CTicket ticket;

		public string dataName;

		public E_STATE state;

		public int price;

		public int unlock;

		public string nameLoc;

		public string descriptionLoc;
	}

	private const int ACTION_PURSE = 1;

	private const int ACTION_ITEM = 4;

	private CShop shop;

	private CItem[] items;

	private CStaticText name;

	private bool enableTowers;

	public CItems(CShop _shop, int _scrolledNum) {
		shop = _shop;
		name = new CStaticText(shop.getScene().getFont2());
		name.setColor(Color.black);
		recreate(_scrolledNum == 0);
	}

	public override void release() {
		base.release();
		for (int i = 0; i < items.Length; i++) {
			items[i].ticket.release();
			items[i].button.release();
		}
		name.release();
	}

	public void draw() {
		for (int i = 0; i < items.Length; i++) {
			items[i].button.draw();
			if (items[i].state == E_STATE.LOCKED) {
				items[i].ticket.draw();
			}
		}
		name.draw();
	}

	public void process() {
	}

	public int getNumber() {
		if (enableTowers) {
			return 0;
		}
		return 1;
	}

	public bool isTouchEnabled() {
		return shop.isTouchEnabled();
	}

	public void onAction(int actId) {
		if (actId >= ACTION_ITEM) {
			actId -= ACTION_ITEM;
			CItemScreen cItemScreen = (CItemScreen)shop.addScreen(typeof(CItemScreen));
			CSprite obj = items[actId].button.cloneSprite();
			obj.setFrame(items[actId].button.getCurFrame());
			E_ITEM_TYPE eIType;
			if (enableTowers) {
				eIType = E_ITEM_TYPE.TOWER;
			}
			else {
				eIType = E_ITEM_TYPE.BONUS;
			}
			if (items[actId].state == E_STATE.LOCKED) {
				cItemScreen.prepare(obj, eIType, items[actId].dataName, items[actId].price, items[actId].unlock, items[actId].nameLoc, items[actId].descriptionLoc);
			}
			else {
				cItemScreen.prepare(obj, items[actId].nameLoc, items[actId].descriptionLoc);
			}
			shop.resetScroll();
		}
		else if (actId == ACTION_PURSE) {
			shop.addScreen(typeof(CPurseScreen));
		}
	}

	public void recreate() {
		recreate(enableTowers);
	}

	protected override void onChangePosite(ref Vector3 newPosite) {
		base.onChangePosite(ref newPosite);
		if (items != null) {
			float num = (Render.getWidth() - items[0].button.getSizeX() * 4f) / 5f;
			float num2 = items[0].button.getSizeY() * 0.5f;
			float num3 = ((shop.getUpLine() - shop.getDownLine()) - name.getSizeY() - items[0].button.getSizeY() * 2f - num2) / 3f;
			float num4 = num + items[0].button.getSizeX() / 2f;
			num += items[0].button.getSizeX();
			num2 += items[0].button.getSizeY();
			float num5 = shop.getUpLine() - num3 - name.getSizeY() / 2f;
			name.setPosite(newPosite.x + Render.getHalfWidth() - name.getCenterX(), newPosite.y + num5, newPosite.z - 1f);
			num5 -= name.getSizeY() / 2f + num3 + items[0].button.getSizeY() / 2f;
			for (int i = 0; i < items.Length; i++) {
				items[i].button.setPosite(newPosite.x + num4 - items[i].button.getCenterX() + (i % 4) * num, newPosite.y + num5 - items[i].button.getCenterY() - (i / 4) * num2, newPosite.z - 1f);
				items[i].ticket.setPosite(items[i].button.getPositeX() + items[i].button.getMinX() + items[i].button.getSizeX() * 0.75f, items[i].button.getPositeY() + items[i].button.getMinY() + items[i].button.getSizeY() * 0.2f, items[i].button.getPositeZ() - 0.01f);
			}
			if (shop.getArrows() != null) {
				shop.getArrows().setPositeY(name.getPositeY());
			}
		}
	}

	private void recreate(bool _enableTowers) {
		enableTowers = _enableTowers;
		if (enableTowers) {
			name.setText(shop.getScene().getMgr().getText("towers"));
		}
		else {
			name.setText(shop.getScene().getMgr().getText("bonuses"));
		}
		if (items != null) {
			for (int i = 0; i < items.Length; i++) {
				items[i].ticket.release();
				items[i].button.release();
			}
		}
		items = new CItem[8];
		SMakeObjectData[] array = DB.makeAvailableTowers();
		SMakeObjectData[] array2 = DB.makeAvailableBonuses();
		LinkedList<string> linkedList = null;
		for (int j = 0; j < items.Length; j++) {
			items[j] = new CItem();
			items[j].state = E_STATE.LOCKED;
			int num;
			if (enableTowers) {
				num = 50;
			}
			else {
				num = 51;
			}
			if (enableTowers) {
				linkedList = shop.getScene().getMgr().getStore().getUnlockedTowers();
				if (j < array.Length) {
					CTowerData cTowerData = (CTowerData)DB.getData(array[j].dataName);
					num = cTowerData.iconFrame;
					items[j].price = cTowerData.unlockSpecs;
					items[j].unlock = cTowerData.unlockLevel;
					items[j].descriptionLoc = cTowerData.description;
					items[j].nameLoc = cTowerData.name;
					items[j].dataName = array[j].dataName;
					if (linkedList.Contains(items[j].dataName)) {
						items[j].state = E_STATE.UNLOCKED;
					}
				}
				else {
					items[j].dataName = null;
					items[j].state = E_STATE.UNAVAILABLE;
				}
			}
			else {
				linkedList = shop.getScene().getMgr().getStore().getUnlockedBonuses();
				if (j < array2.Length) {
					CBonusData cBonusData = (CBonusData)DB.getData(array2[j].dataName);
					num = cBonusData.bigIconFrame;
					items[j].price = cBonusData.unlockSpecs;
					items[j].unlock = cBonusData.unlockLevel;
					items[j].descriptionLoc = cBonusData.description;
					items[j].nameLoc = cBonusData.name;
					items[j].dataName = array2[j].dataName;
					if (linkedList.Contains(items[j].dataName)) {
						items[j].state = E_STATE.UNLOCKED;
					}
				}
				else {
					items[j].dataName = null;
					items[j].state = E_STATE.UNAVAILABLE;
				}
			}
			items[j].button = new CButton("@x/gui/interface@small.bin", "@x/gui/interface@small.png", null, null, this, ACTION_ITEM + j, -1, num, num, num);
			items[j].ticket = new CTicket(shop.getScene(), items[j].price);
			if (items[j].state == E_STATE.LOCKED || items[j].state == E_STATE.UNLOCKED) {
				items[j].button.enableTouch();
			}
		}
		repeatPosite();
	}
}
