/*
 * Builds and lays out a shop page of eight item slots that shows either the available towers or
 * the available bonuses under a localized heading. The private recreate fills each slot from the
 * database's available list and the store's unlocked list, then creates its button and price
 * ticket. onChangePosite places the heading and the slots in a four-column grid between the shop's
 * up and down lines. onAction opens an item screen for the touched slot, and recreate() rebuilds
 * the page in its current mode.
 */
using System.Collections.Generic;
using UnityEngine;
public class CItems : CObject3D, IObject3D, IActionsReceiver, ITouchHierarchi, IScrolled {
	/// <summary>
	/// Only LOCKED slots draw their price ticket and open the purchase form of the item screen.
	/// UNAVAILABLE marks slots past the end of the available list, and their buttons never get
	/// touch enabled.
	/// </summary>
	private enum E_STATE {
		UNLOCKED,
		LOCKED,
		UNAVAILABLE
	}

	/// <summary>
	/// Holds one grid slot: its button, its price ticket and the data copied from the tower or
	/// bonus record.
	/// </summary>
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

	/// <summary>
	/// Scrolled page 0 shows towers and any other page shows bonuses; getNumber reports the same
	/// mapping back.
	/// </summary>
	public CItems(CShop _shop, int _scrolledNum) {
		shop = _shop;
		name = new CStaticText(shop.getScene().getFont2());
		name.setColor(Color.black);
		recreate(_scrolledNum == 0);
	}

	/// <summary>
	/// Releases every slot's ticket and button and then the heading; items is assumed built, which
	/// the constructor does through recreate.
	/// </summary>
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

	/// <summary>
	/// Returns 0 in tower mode and 1 in bonus mode, the reverse of the constructor's test on
	/// _scrolledNum.
	/// </summary>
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
		// Item buttons use action ids ACTION_ITEM + slot index, so subtracting ACTION_ITEM gives
		// the slot, e.g. id 6 is slot 2.
		if (actId >= ACTION_ITEM) {
			actId -= ACTION_ITEM;
			CItemScreen cItemScreen = (CItemScreen)shop.addScreen(typeof(CItemScreen));
			CSprite icon = items[actId].button.cloneSprite();
			icon.setFrame(items[actId].button.getCurFrame());
			E_ITEM_TYPE itemType;
			if (enableTowers) {
				itemType = E_ITEM_TYPE.TOWER;
			}
			else {
				itemType = E_ITEM_TYPE.BONUS;
			}
			// A locked item gets the full purchase data (type, data name, price, unlock level); an
			// unlocked one only gets its icon, name and description.
			if (items[actId].state == E_STATE.LOCKED) {
				cItemScreen.prepare(icon, itemType, items[actId].dataName, items[actId].price, items[actId].unlock, items[actId].nameLoc, items[actId].descriptionLoc);
			}
			else {
				cItemScreen.prepare(icon, items[actId].nameLoc, items[actId].descriptionLoc);
			}
			shop.resetScroll();
		}
		else if (actId == ACTION_PURSE) {
			shop.addScreen(typeof(CPurseScreen));
		}
	}

	/// <summary>
	/// Rebuilds all slots in the current mode, e.g. so that a newly unlocked item loses its ticket.
	/// </summary>
	public void recreate() {
		recreate(enableTowers);
	}

	protected override void onChangePosite(ref Vector3 newPosite) {
		base.onChangePosite(ref newPosite);
		// Layout needs items[0], so nothing is placed until recreate has built the slots.
		if (items != null) {
			// With four buttons per row there are five equal horizontal gaps; e.g. width 960 and
			// button width 200 give dx = 32, startX = 132, step 232, so centres fall at 132, 364,
			// 596 and 828.
			float dx = (Render.getWidth() - items[0].button.getSizeX() * 4f) / 5f;
			float dy = items[0].button.getSizeY() * 0.5f;
			// The height between the lines, minus the heading, two button rows and a half-button
			// gap between rows, is split into three equal gaps: above the heading, below it, and
			// below the second row.
			float spaceY = ((shop.getUpLine() - shop.getDownLine()) - name.getSizeY() - items[0].button.getSizeY() * 2f - dy) / 3f;
			float startX = dx + items[0].button.getSizeX() / 2f;
			dx += items[0].button.getSizeX();
			dy += items[0].button.getSizeY();
			float y = shop.getUpLine() - spaceY - name.getSizeY() / 2f;
			name.setPosite(newPosite.x + Render.getHalfWidth() - name.getCenterX(), newPosite.y + y, newPosite.z - 1f);
			y -= name.getSizeY() / 2f + spaceY + items[0].button.getSizeY() / 2f;
			for (int i = 0; i < items.Length; i++) {
				// Column is i % 4 and row is i / 4, so the eight slots form two rows of four.
				items[i].button.setPosite(newPosite.x + startX - items[i].button.getCenterX() + (i % 4) * dx, newPosite.y + y - items[i].button.getCenterY() - (i / 4) * dy, newPosite.z - 1f);
				// The ticket sits at 75% of the button's width and 20% of its height, slightly in
				// front of it on z.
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
		// Releases the previous slots before replacing them; on the first call from the
		// constructor there are none.
		if (items != null) {
			for (int i = 0; i < items.Length; i++) {
				items[i].ticket.release();
				items[i].button.release();
			}
		}
		// The page always has eight slots; entries past the eighth in the available list are not
		// shown.
		items = new CItem[8];
		SMakeObjectData[] towers = DB.makeAvailableTowers();
		SMakeObjectData[] bonuses = DB.makeAvailableBonuses();
		LinkedList<string> unlocked = null;
		for (int j = 0; j < items.Length; j++) {
			items[j] = new CItem();
			items[j].state = E_STATE.LOCKED;
			// Placeholder frame used only for empty slots; filled slots replace it with the
			// record's icon frame.
			int frame;
			if (enableTowers) {
				frame = 50;
			}
			else {
				frame = 51;
			}
			if (enableTowers) {
				unlocked = shop.getScene().getMgr().getStore().getUnlockedTowers();
				if (j < towers.Length) {
					CTowerData cTowerData = (CTowerData)DB.getData(towers[j].dataName);
					frame = cTowerData.iconFrame;
					items[j].price = cTowerData.unlockSpecs;
					items[j].unlock = cTowerData.unlockLevel;
					items[j].descriptionLoc = cTowerData.description;
					items[j].nameLoc = cTowerData.name;
					items[j].dataName = towers[j].dataName;
					if (unlocked.Contains(items[j].dataName)) {
						items[j].state = E_STATE.UNLOCKED;
					}
				}
				else {
					// Empty slots keep price 0, but their ticket is never drawn because they are
					// not LOCKED.
					items[j].dataName = null;
					items[j].state = E_STATE.UNAVAILABLE;
				}
			}
			else {
				unlocked = shop.getScene().getMgr().getStore().getUnlockedBonuses();
				if (j < bonuses.Length) {
					CBonusData cBonusData = (CBonusData)DB.getData(bonuses[j].dataName);
					frame = cBonusData.bigIconFrame;
					items[j].price = cBonusData.unlockSpecs;
					items[j].unlock = cBonusData.unlockLevel;
					items[j].descriptionLoc = cBonusData.description;
					items[j].nameLoc = cBonusData.name;
					items[j].dataName = bonuses[j].dataName;
					if (unlocked.Contains(items[j].dataName)) {
						items[j].state = E_STATE.UNLOCKED;
					}
				}
				else {
					items[j].dataName = null;
					items[j].state = E_STATE.UNAVAILABLE;
				}
			}
			// Each button reports ACTION_ITEM + j to this object's onAction.
			items[j].button = new CButton("@x/gui/interface@small.bin", "@x/gui/interface@small.png", null, null, this, ACTION_ITEM + j, -1, frame, frame, frame);
			items[j].ticket = new CTicket(shop.getScene(), items[j].price);
			if (items[j].state == E_STATE.LOCKED || items[j].state == E_STATE.UNLOCKED) {
				items[j].button.enableTouch();
			}
		}
		// Reapplies the current position so the new buttons and tickets are placed by
		// onChangePosite.
		repeatPosite();
	}
}
