/*
 * A panel for choosing which towers fill the loadout slots. Seven tower icons sit either in the
 * top slots (CStore.TOWERS_SLOTS of them) or in an eight-cell bottom grid where each tower has a
 * fixed cell. show() puts icons already in the store's tower slots into the top slots, and marks
 * the rest DOWN if unlocked or LOCKED otherwise. OK rebuilds the store's slot list from the top
 * slots, runs autoTowers, and reloads the level scene if any tower is new compared with the list
 * captured at construction; otherwise it just closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CSelTowers : CSelPanel, IActionsReceiver, ITouchHierarchi
{
	/// <summary>
	/// Tower names in the store's slots when the panel was built, used by OK to detect a change.
	/// </summary>
	LinkedList<string> beforeSlots;
	public CSelTowers(CLevelScene scene) : base(scene)
	{
		back = new CSprite("@x/gui/interface@small.bin", "@x/gui/interface@small.png");
		back.setCamera(scene.getGuiCamera());
		back.setFrame(44);

		// Horizontal offsets of the top slots as fractions of the back's width out of 845;
		// topSlots reads dx[i], so TOWERS_SLOTS must not exceed five.
		float[] dx = new float[5]; 
		dx[0] = back.getSizeX() * -314/845;
		dx[1] = back.getSizeX() * -156/845;
		dx[2] = back.getSizeX() * 0/845;
		dx[3] = back.getSizeX() * 164/845;
		dx[4] = back.getSizeX() * 321/845;

		moveds = new CMoved[7];
		for (int i = 0; i < moveds.Length; ++i)
			moveds[i] = new CMoved();

		moveds[0].data = new SMakeObjectData("active_tower", typeof(CQueueActiveTower));
		moveds[1].data = new SMakeObjectData("splash_tower", typeof(CSimpleExTower));
		moveds[2].data = new SMakeObjectData("kick_tower", typeof(CKickTower));
		moveds[3].data = new SMakeObjectData("cheer_tower", typeof(CCheerTower));
		moveds[4].data = new SMakeObjectData("passive_tower", typeof(CQueuePassiveTower));
		moveds[5].data = new SMakeObjectData("bowling_tower", typeof(CSimpleTower));
		moveds[6].data = new SMakeObjectData("capitan_tower", typeof(CCapitanTower));

		for (int i = 0; i < moveds.Length; ++i)
		{
			CTowerData data = (CTowerData)DB.getData(moveds[i].data.dataName);
			// Tap sends ACTION_ICON + i and release sends ACTION_UNICON + i; onAction gets the
			// index back by subtracting ACTION_UNICON.
			moveds[i].icon = new CTapButton("@x/gui/interface@small.bin", "@x/gui/interface@small.png", null, this, ACTION_ICON + i, ACTION_UNICON + i, data.iconFrame, data.iconFrame);
			moveds[i].icon.enableTouch();
			moveds[i].icon.setCamera(scene.getGuiCamera());

			moveds[i].label = new CTicket(scene, data.unlockSpecs);
			moveds[i].label.setCamera(scene.getGuiCamera());
		}

		topSlots = new CSlot[CStore.TOWERS_SLOTS];
		for (int i = 0; i < topSlots.Length; ++i)
		{
			topSlots[i] = new CSlot();
			topSlots[i].delta = -moveds[0].icon.getCenter2() + new Vector2(dx[i], back.getMaxY() * 0.64f);
		}

		// Two rows of four cells; cell 7 has no tower and shows frame 50. Columns sit at −2.25,
		// −0.75, 0.75 and 2.25 icon widths, and the second row is 1.10 icon heights below the
		// first.
		bottomSlots = new CBottomSlot[8];
		for (int i = 0; i < bottomSlots.Length; ++i)
		{
			bottomSlots[i] = new CBottomSlot();
			bottomSlots[i].icon = new CSprite("@x/gui/interface@small.bin", "@x/gui/interface@small.png");
			bottomSlots[i].icon.setCamera(scene.getGuiCamera());

			if (i == 7)
			{
				bottomSlots[i].icon.setFrame(50);
			}
			else
			{
				CTowerData data = (CTowerData)DB.getData(moveds[i].data.dataName);
				bottomSlots[i].icon.setFrame(data.iconFrame + 1);
			}

			if (i <= 3) bottomSlots[i].delta = -moveds[0].icon.getCenter2() + new Vector2(-moveds[0].icon.getSizeX() * 0.75f + moveds[0].icon.getSizeX() * 1.5f * (i - 1), back.getMaxY() * 0.43f);
			else bottomSlots[i].delta = new Vector2(-moveds[0].icon.getCenterX(), 0) + new Vector2(-moveds[0].icon.getSizeX() * 0.75f + moveds[0].icon.getSizeX() * 1.5f * (i % 4 - 1), 
			                                                                                       bottomSlots[0].delta.y - moveds[0].icon.getSizeY() * 1.10f );
		}

		selectText = new CStaticText(getScene().getMgr().getFonts().getFont1());
		selectText.setCamera(scene.getGuiCamera());
		selectText.setColor(Color.black);
		selectText.setText(getScene().getMgr().getText("select_towers"));

		beforeSlots = new LinkedList<string>();
		for(LinkedListNode<SMakeObjectData> p = getScene().getMgr().getStore().getTowersSlots().First; p != null; p = p.Next)
		{
			beforeSlots.AddLast(p.Value.dataName);
		}

	}
	override public void show()
	{
		base.show();

		// autoTowers runs before placement, so its result decides which icons start in the top
		// slots.
		getScene().getMgr().getStore().autoTowers();


		int slotIndex = 0;
		for (int i = 0; i < moveds.Length; ++i)
		{
			bool find = false;
			for (LinkedListNode<SMakeObjectData> p = getScene().getMgr().getStore().getTowersSlots().First; p != null; p = p.Next)
			{
				SMakeObjectData data = p.Value;
				if (data.dataName == moveds[i].data.dataName) { find = true; break; }
			}

			if (find)
			{
				// Top slots fill in icon order, not in the store's list order.
				moveds[i].delta = topSlots[slotIndex].delta;
				moveds[i].slot = topSlots[slotIndex];
				moveds[i].state = E_STATE.UP;
				slotIndex++;
			}
			else
			{
				// A tower not in the loadout goes back to its own bottom cell, at the same index
				// as the icon.
				moveds[i].slot = bottomSlots[i];
				moveds[i].delta = bottomSlots[i].delta;
				
				bool unlocked = false;
				for (LinkedListNode<string> p = getScene().getMgr().getStore().getUnlockedTowers().First; p != null; p = p.Next)
					if (p.Value == moveds[i].data.dataName)
					{
						unlocked = true;
						break;
					}

				if (unlocked)
				{
					moveds[i].state = E_STATE.DOWN;
					moveds[i].icon.enableActive();
				}
				else
				{
					moveds[i].state = E_STATE.LOCKED;
					moveds[i].icon.disableActive();
				}
			}
		}
		
		repeatPosite();

		if (getScene().getMgr().getGame().getTutors().towerSlot == false)
			getScene().getLevel().addTutorial(typeof(CTowerSlotTutorial));
	}
	override public void onAction(int actId)
	{
		// Relies on ACTION_UNICON being greater than every other action id; opens an info panel
		// with a copy of the icon in its current frame.
		if (actId >= ACTION_UNICON)
		{
			actId -= ACTION_UNICON;
			CItemPanel message = (CItemPanel)getScene().addPanel(typeof(CItemPanel));
			CSprite sprite = moveds[actId].icon.cloneSprite();
			sprite.setFrame(moveds[actId].icon.getCurFrame());
			CTowerData data = (CTowerData)DB.getData(moveds[actId].data.dataName);
			message.prepare(sprite, E_ITEM_TYPE.TOWER, moveds[actId].data.dataName, data.unlockSpecs, data.unlockLevel, data.name, data.description);
		}
		else if (actId == ACTION_OK)
		{
			// The list is rebuilt in top-slot order and counts only icons in UP or MOVE_UP state,
			// so an icon leaving a top slot is dropped.
			getScene().getMgr().getStore().getTowersSlots().Clear();
			for (int i = 0; i < topSlots.Length; ++i)
			{
				for (int j = 0; j < moveds.Length; ++j)
				{
					if (moveds[j].slot == topSlots[i])
					{
						if (moveds[j].state == E_STATE.UP || moveds[j].state == E_STATE.MOVE_UP)
						{
							getScene().getMgr().getStore().getTowersSlots().AddLast(moveds[j].data);
						}
					}
				}
			}

			//automatic
			getScene().getMgr().getStore().autoTowers();
			// Only a tower missing from the snapshot counts as a change; removing or reordering
			// towers alone just closes the panel.
			bool changed = false;
			for(LinkedListNode<SMakeObjectData> p = getScene().getMgr().getStore().getTowersSlots().First; p != null; p = p.Next)
			{
				if(!beforeSlots.Contains(p.Value.dataName))
				{
					changed = true;
					break;
				}
			}
			
			getScene().getLevel().getGui().recreateTowers();
			
			if(changed)
				getScene().getMgr().switchScene(typeof(CLevelScene));
			else getScene().removePanel(this);
		}
		else base.onAction(actId);
	}
	override protected void onChangePosite(ref Vector3 newPosite) 
	{
		base.onChangePosite(ref newPosite);


		// The title sits at 80% of the back's top y above the panel position.
		if (getScene().getMgr().getFonts().isStandart()) selectText.setPosite(newPosite.x, newPosite.y + back.getMaxY() * 0.80f, newPosite.z - 0.01f);
		else selectText.setPosite(newPosite.x, newPosite.y + back.getMaxY() * 0.80f, newPosite.z - 0.01f);
	}

}
