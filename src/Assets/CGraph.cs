/*
 * Pathfinding graph over the hex layout of CHexes, with one CHex per grid index. Each hex keeps
 * two counters: a permanent block count and a temporary unblock count. Parties add to or remove
 * from these counters over their own hex and the neighbours in their physic mask. calcPath clears
 * the predecessor links and seeds the start hex. It then relaxes neighbour costs one frontier at a
 * time, recursing until no hex improves. Finally it walks the prevHex chain back from the target.
 * Hex weights, set directly or spread by addWeight, only affect WEIGHTS searches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CGraph : CHexes
{
	private CHex[] hexes;
	public CGraph (float _hexWidth, SHex _size, Vector2 _delta, bool simmetric) : 
		base (_hexWidth, _size, _delta, simmetric)
	{
		// The array is indexed through toIndex/fromIndex, so entry i always holds the hex at
		// fromIndex(i). Every weight starts at 1, so an untouched WEIGHTS search costs 1 per step.
		this.hexes = new CHex[this.getCount()];
		for (int i = 0; i < hexes.Length; i++)
		{
			this.hexes [i] = new CHex ();
			this.hexes [i].coords = this.fromIndex (i);
			this.hexes [i].weight = 1;
		}
		reset ();
	}
	public void debugDraw (IGraphics graphics, Color color)
	{
		draw (graphics, color);
		Vector2 deltaXY;
		SHex coords;
		for (int index = 0; index < this.getCount(); index++)
		{
			coords = fromIndex (index);
			deltaXY = fromHex (coords);
			// Marks every hex that counts as blocked with temporary unblocks taken into account,
			// using a circle a quarter of a hex length in radius.
			if (!getHex (coords).isFree (false)) Render.drawCircle (graphics.preparePosite (new Vector3 (deltaXY.x, deltaXY.y)), + this.getHexLength () / 4, color, 0);
		}
	}
	public bool calcPath(SHex from, SHex to, LinkedList<SHex> path, E_SEARCH search)
	{
		return calcPath (from, to, path, search, false);
	}
	public bool calcPath(SHex from, SHex to, LinkedList<SHex> path, E_SEARCH search, bool withoutTemps)
	{
		// Only prevHex is cleared. A stale length from an earlier search is harmless, because
		// viewHex accepts any hex whose prevHex is null and overwrites its length.
		this.reset ();
		path.Clear ();
		LinkedList<CHex> newList = new LinkedList<CHex> ();
		newList.AddLast (this.getHex (from));
		this.getHex (from).length = 0;
		calcPath (to, newList, search, withoutTemps);
		if (this.isHexExists (from) && this.isHexExists (to) && this.getHex (to).prevHex != null)
		{
			CHex cur = getHex (to);
			// The walk runs from the target back to the start. AddFirst puts the result in
			// start-to-target order, with both endpoints included.
			while (cur.coords != from)
			{
				path.AddFirst (cur.coords);
				cur = cur.prevHex;
			}
			path.AddFirst (cur.coords);
			return true;
		}
		else return false;
	}
	public void block(SHex hex, IGridParty party, bool tmpUnblock)
	{
		if (this.isHexExists (hex))
		{
			// In tmpUnblock mode, block takes back one temporary unblock instead of adding a
			// permanent block. Each call here has a matching opposite step in unblock.
			if (tmpUnblock) this.getHex (hex).tmpUnblocks--;
			else this.getHex (hex).blocks++;
		}
		if (party != null)
		{
			int[] units = party.getPhysicMask ();
			if (units != null)
			{
				if (party.isFlipped ())
				{
					int index;
					for (int i = 0; i < units.Length; i++)
					{
						// The mask holds neighbour direction numbers relative to the party's hex.
						// A flipped party uses the mirrored direction, so its footprint is
						// reflected.
						index = SHex.mirrorNum (units [i]);
						if (this.isHexExists (hex.getNeight (index)))
						{
							if (tmpUnblock) this.getHex (hex.getNeight (index)).tmpUnblocks--;
							else this.getHex (hex.getNeight (index)).blocks++;
						}
					}
				}
				else
					for (int i = 0; i < units.Length; i++)
						if (this.isHexExists (hex.getNeight (units [i])))
						{
							if (tmpUnblock) this.getHex (hex.getNeight (units [i])).tmpUnblocks--;
							else this.getHex (hex.getNeight (units [i])).blocks++;
						}
			}
		}
	}
	public void block(IGridParty party, bool tmpUnblock)
	{
		block (party.getHex (), party, tmpUnblock);
	}
	public void block(SHex hex, bool tmpUnblock)
	{
		block (hex, null, tmpUnblock);
	}
	public void block(SHex hex, IGridParty party)
	{
		block (hex, party, false);
	}
	public void block(IGridParty party)
	{
		block (party.getHex (), party, false);
	}
	public void block(SHex hex)
	{
		block (hex, null, false);
	}
	/// <summary>
	/// The exact inverse of block(hex, party, tmpUnblock). Calls must pair up with the same party
	/// state, or the counters drift and hexes stay blocked or free.
	/// </summary>
	public void unblock(SHex hex, IGridParty party, bool tmp)
	{
		if (this.isHexExists (hex))
		{
			if (tmp) this.getHex (hex).tmpUnblocks++;
			else this.getHex (hex).blocks--;
		}
		if (party != null)
		{
			int[] units = party.getPhysicMask ();
			if (units != null)
			{
				if (party.isFlipped ())
				{
					int index;
					for (int i = 0; i < units.Length; i++)
					{
						index = SHex.mirrorNum (units [i]);
						if (this.isHexExists (hex.getNeight (index)))
						{
							if (tmp) this.getHex (hex.getNeight (index)).tmpUnblocks++;
							else this.getHex (hex.getNeight (index)).blocks--;
						}
					}
				}
				else
					for (int i = 0; i < units.Length; i++)
						if (this.isHexExists (hex.getNeight (units [i])))
						{
							if (tmp) this.getHex (hex.getNeight (units [i])).tmpUnblocks++;
							else this.getHex (hex.getNeight (units [i])).blocks--;
						}
			}
		}
	}
	public void unblock(IGridParty party, bool tmp)
	{
		unblock (party.getHex (), party, tmp);
	}
	public void unblock(SHex hex, bool tmp)
	{
		unblock (hex, null, tmp);
	}
	public void unblock(SHex hex, IGridParty party)
	{
		unblock (hex, party, false);
	}
	public void unblock(IGridParty party)
	{
		unblock (party.getHex (), party, false);
	}
	public void unblock(SHex hex)
	{
		unblock (hex, null, false);
	}
	public bool isBlocked(SHex hex, bool withoutTemps)
	{
		return !getHex (hex).isFree (withoutTemps);
	}
	public bool isBlocked(SHex hex)
	{
		return !getHex (hex).isFree (false);
	}
	public int getTemps(SHex hex)
	{
		return getHex (hex).tmpUnblocks;
	}
	public void setHexWeight(SHex hex, float weight)
	{
		getHex (hex).weight = weight;
	}
	public float getHexWeight(SHex hex)
	{
		return getHex (hex).weight;
	}
	public void addHexWeight(SHex hex, float weight)
	{
		getHex (hex).weight += weight;
	}
	public void addWeight(SHex centerHex, float radius, float weight, float borderWeight)
	{
		// Hexes whose centre lies strictly closer than radius hex lengths receive weight, and the
		// others in the scanned rings receive borderWeight. Example: radius 2 gives cols =
		// (int)1.5 + 1 = 2, so rings 0 to 2 are scanned. A centre-to-ring-2 distance of exactly 2
		// lengths gets borderWeight.
		float dist = radius * getHexLength ();
		int cols = (int) (radius - 0.5f) + 1;
		SHex coord;
		for (int c = 0; c <= cols; c++)
		{
			coord = centerHex.getStart (c);
			for (int i = 0; i < coord.getNeightsCount (c); i++)
			{
				if (isHexExists (coord))
				{
					if ((fromHex (coord) - fromHex (centerHex)).magnitude < dist) addHexWeight (coord, weight);
					else addHexWeight (coord, borderWeight);
				}
				// In ring c, the step direction is i / c, so each direction is used for c
				// consecutive steps while walking around the ring. Ring 0 does not move.
				if (c > 0) coord = coord.getNeight (i / c);
			}
		}
	}
	/// <summary>
	/// Processes one frontier. Each improved hex goes into newList, the list is cleared, and the
	/// method recurses on newList, so there is one recursion level per round. The end hex is
	/// accepted even when blocked, so a path may finish on an occupied target.
	/// </summary>
	private void calcPath(SHex endCoords, LinkedList<CHex> list, E_SEARCH search, bool withoutTemps)
	{
		LinkedList<CHex> newList = new LinkedList<CHex> ();
		LinkedListNode<CHex> curNode = list.First;
		CHex curHex;
		SHex coords;
		while (curNode != null)
		{
			curHex = curNode.Value;
			coords = curHex.coords.getStart (1);
			for (int index = 0; index < coords.getNeightsCount (1); coords = coords.getNeight (index / 1), index++)
				if (isHexExists (coords))
					if (getHex(coords).isFree(withoutTemps) || coords == endCoords)
						viewHex (newList, curHex, coords, endCoords, search);
			// A JUMPS step leaps over a blocked neighbour to the hex two steps away in the same
			// direction.
			if (search == E_SEARCH.JUMPS)
			{
				SHex coords2;
				for (int index = 0; index < 6; index++)
				{
					coords = curHex.coords.getNeight (index);
					coords2 = coords.getNeight (index);
					if (isHexExists (coords) && isHexExists (coords2) && !getHex(coords).isFree(withoutTemps))
						if (getHex(coords2).isFree(withoutTemps) || coords2 == endCoords)
							viewHex (newList, curHex, coords2, endCoords, search);
				}
			}
			// A diagonal step goes to neighbour(index).neighbour(index+1), between two adjacent
			// neighbours. In SIMPLE mode both flanking hexes must be free. In JUMPS mode they must
			// be both free or both blocked, never one of each. WEIGHTS mode uses only direct
			// neighbours.
			if (search == E_SEARCH.JUMPS || search == E_SEARCH.SIMPLE)
			{
				SHex coords2;
				int index2;
				for (int index = 0; index < 6; index++)
				{
					index2 = (index + 1) % 6;
					coords = curHex.coords.getNeight (index);
					coords2 = curHex.coords.getNeight (index2);
					bool first = false;
					switch (search)
					{
					case E_SEARCH.JUMPS:
						first = isHexExists(coords) && isHexExists(coords2) &&
							(getHex(coords).isFree(withoutTemps) && getHex(coords2).isFree(withoutTemps) ||
								!getHex(coords).isFree(withoutTemps) && !getHex(coords2).isFree(withoutTemps));
						break;
					default:
						first = isHexExists(coords) && getHex(coords).isFree(withoutTemps) && isHexExists(coords2) && getHex(coords2).isFree(withoutTemps);
						break;
					}
					if (first)
					{
						coords = curHex.coords.getNeight (index).getNeight (index2);
						if (isHexExists (coords) && ( getHex (coords).isFree (withoutTemps) || coords == endCoords))
							viewHex (newList, curHex, coords, endCoords, search);
					}
				}
			}
			curNode = curNode.Next;
		}
		list.Clear ();
		if (newList.Count > 0) calcPath (endCoords, newList, search, withoutTemps);
	}
	private bool viewHex(LinkedList<CHex> newList, CHex curHex, SHex viewCoords, SHex endCoords, E_SEARCH search)
	{
		CHex view = getHex (viewCoords);
		// Relaxation step. A hex never reached in this search is always accepted. Otherwise the
		// new cost must be strictly lower. Example in WEIGHTS mode: curHex length 3 with weights 1
		// and 2 gives a candidate of 3 + (1+2)/2 = 4.5.
		if (view.prevHex == null || (search == E_SEARCH.WEIGHTS && view.length > curHex.length + (curHex.weight + view.weight) / 2) ||
			(search != E_SEARCH.WEIGHTS && view.length > curHex.length + view.coords.getDistance (curHex.coords)))
		{
			if (search == E_SEARCH.WEIGHTS) view.length = curHex.length + (curHex.weight + view.weight) / 2;
			else view.length = curHex.length + view.coords.getDistance (curHex.coords);
			view.prevHex = curHex;
			// Contains does a linear scan, which keeps a hex improved twice in one round from
			// being queued twice.
			if (!newList.Contains (view)) newList.AddLast (view);
			if (endCoords == viewCoords) return search != E_SEARCH.WEIGHTS;
		}
		return false;
	}
	/// <summary>
	/// No range check is done here; coordinates go straight through toIndex.
	/// </summary>
	private CHex getHex(int x, int y)
	{
		return hexes[toIndex(x, y)];
	}
	private CHex getHex(SHex hex)
	{
		return getHex (hex.x, hex.y);
	}
	private void reset()
	{
		for (int i = 0; i < hexes.Length; i++) hexes[i].prevHex = null;
	}
	private class CHex
	{
		public CHex prevHex;
		public int blocks;
		public int tmpUnblocks;
		public float length;
		public SHex coords;
		public float weight;
		public CHex ()
		{

		}
		public bool isFree(bool withoutTemps)
		{
			// Example: blocks = 2 and tmpUnblocks = 1 make the hex free for a normal query, but
			// blocked when withoutTemps is true.
			return (blocks <= 0) || (!withoutTemps && tmpUnblocks > 0);
		}
	}
}
