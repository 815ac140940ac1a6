/*
 * Tracks tutorial flags and which towers and bonuses are newly unlocked or already learned. CStore
 * calls onUnlockTower and onUnlockBonus on each unlock, and these queue the item as new unless it
 * is already learned; learnTower and learnBonus move an item from the new list to the learned
 * list. save writes twelve flags, then four count-prefixed lists in the order new towers, learned
 * towers, new bonuses, learned bonuses, and load reads them back with later flags gated by
 * version. Errors in either method are logged and not thrown.
 */
using System.IO;
using System;
using System.Collections.Generic;

public class CTutors 
{
	public CTutors()
	{
		newTowers = new LinkedList<string>();
		newBonuses = new LinkedList<string>();
		oldTowers = new LinkedList<string>();
		oldBonuses = new LinkedList<string>();
		// reset runs after the lists are created because it clears them.
		reset();
	}

	public void reset()
	{
		build       = false;
		upgrade     = false;
		skip        = false;
		fire        = false;
		refresh     = false;
		select      = false;
		// firstSkip starts as true, while every other saved flag starts as false.
		firstSkip	= true;
		sell		= false;
		autoFire	= false;
		bonus4		= false;
		bonusSlot	= false;
		towerSlot	= false;
		
		newTowers.Clear();
		newBonuses.Clear();
		
		oldTowers.Clear();
		oldBonuses.Clear();
		

	}
	
	public LinkedList<string>	getNewBonuses()
	{
		return newBonuses;
	}

	public LinkedList<string>	getNewTowers()
	{
		return newTowers;
	}
	
	
	public void onUnlockTower(string towerData)
	{
		// An item unlocked twice before being learned is queued twice, and learning it removes
		// only the first copy, because LinkedList.Remove drops the first match.
		if (!oldTowers.Contains(towerData))
		  newTowers.AddLast(towerData);
	}

	public void onUnlockBonus(string bonusData)
	{
		if (!oldBonuses.Contains(bonusData))
		  newBonuses.AddLast(bonusData);
	}

	
	public void learnBonus(string bonusData)
	{
		// The learned list gets an entry even if the item was never queued as new.
		newBonuses.Remove(bonusData);
		oldBonuses.AddLast(bonusData);
	}
	
	public void learnTower(string towerData)
	{
		newTowers.Remove(towerData);
		oldTowers.AddLast(towerData);
	}	

	public bool isTowerLearned(string towerData)
	{
		return oldTowers.Contains(towerData);
	}

	public void save(BinaryWriter bin)
	{
		// If writing fails, the error is logged and the stream may hold a partial record.
		try
		{
			bin.Write(build);
			bin.Write(upgrade);
			bin.Write(skip);
			bin.Write(fire);
			bin.Write(refresh);
			bin.Write(select);
			bin.Write(firstSkip);
			bin.Write(sell);
			bin.Write(autoFire);
			bin.Write(bonus4);
			bin.Write(bonusSlot);
			bin.Write(towerSlot);
			
			// Each list is written as a count followed by its strings, in the order that load
			// reads them back.
			bin.Write(newTowers.Count);
			for (LinkedListNode<string> node = newTowers.First; node != null; node = node.Next)
			{
				bin.Write(node.Value);
			}

			bin.Write(oldTowers.Count);
			for (LinkedListNode<string> node = oldTowers.First; node != null; node = node.Next)
			{
				bin.Write(node.Value);
			}

			bin.Write(newBonuses.Count);
			for (LinkedListNode<string> node = newBonuses.First; node != null; node = node.Next)
			{
				bin.Write(node.Value);
			}

			bin.Write(oldBonuses.Count);
			for (LinkedListNode<string> node = oldBonuses.First; node != null; node = node.Next)
			{
				bin.Write(node.Value);
			}
		}
		catch
		{
			Fwk.error("Can't save Tutors to file");
		}
	}

	public void load(BinaryReader bin, int version)
	{
		try
		{
			build       = bin.ReadBoolean();
			upgrade     = bin.ReadBoolean();
			skip        = bin.ReadBoolean();
			fire        = bin.ReadBoolean();
			refresh     = bin.ReadBoolean();
			select      = bin.ReadBoolean();
			// Flags missing from older versions keep their current values: version 3 or higher
			// adds firstSkip and sell, 4 or higher adds autoFire, and 7 or higher adds the slot
			// flags.
			if (version >= 3)
			{
				firstSkip	= bin.ReadBoolean();
				sell		= bin.ReadBoolean();
			}
			if (version >= 4)
			{
				autoFire	= bin.ReadBoolean();
			}
			if (version >= 7)
			{
				bonus4		= bin.ReadBoolean();
				bonusSlot	= bin.ReadBoolean();
				towerSlot	= bin.ReadBoolean();
			}

			int count = bin.ReadInt32();

			// Loaded entries are appended to the lists, not substituted for them, so the lists
			// must be empty (for example, after reset) to get exactly the saved contents.
			for (int i = 0; i < count; ++i)
			{
				newTowers.AddLast(bin.ReadString());
			}

			count = bin.ReadInt32();
			
			for (int i = 0; i < count; ++i)
			{
				oldTowers.AddLast(bin.ReadString());
			}
			
			count = bin.ReadInt32();
			
			for (int i = 0; i < count; ++i)
			{
				newBonuses.AddLast(bin.ReadString());
			}
			
			count = bin.ReadInt32();
			
			for (int i = 0; i < count; ++i)
			{
				oldBonuses.AddLast(bin.ReadString());
			}
		}
		catch
		{
			Fwk.error("Can't load Tutors from file");
		}
	}
	
	public bool build;
	public bool upgrade;
	public bool skip;
	public bool firstSkip;
	public bool fire;
	public bool refresh;
	public bool select;
	public bool sell;
	/// <summary>
	/// radius through defense are not written, read or reset by this class.
	/// </summary>
	public bool radius;
	public bool freeze;
	public bool damage;
	public bool rich;
	public bool fake;
	public bool defense;
	public bool autoFire;
	public bool bonus4;
	public bool bonusSlot;
	public bool towerSlot;
	
	
	LinkedList<string>			newBonuses;
	LinkedList<string>			newTowers;
	
	LinkedList<string>			oldBonuses;
	LinkedList<string>			oldTowers;
}
