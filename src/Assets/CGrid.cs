/*
 * Spatial registry over the CHexes layout. Each hex keeps a list of the parties registered on it
 * and a count of build-blocking parties covering it, including their physic-mask footprint. The
 * finder queries scan rings of hexes outward from the finder's position. They hand each registered
 * party to the CGridFinder via setTarget, then use its distance, actuality and priority answers to
 * filter and choose. reg and unreg must be called in pairs with the same hex and unchanged party
 * state to keep the counters balanced.
 */
using System.Collections.Generic;
using UnityEngine;

public class CGrid : CHexes
{
	private CGridHex[] hexes;
	public CGrid (float _hexWidth, SHex _size, Vector2 _delta, bool simmetric) : 
		base (_hexWidth, _size, _delta, simmetric)
	{
		this.hexes = new CGridHex[getCount ()];
		for (int i = 0; i < hexes.Length; i++) this.hexes[i] = new CGridHex ();
	}
	/// <summary>
	/// Coordinates outside the grid are ignored silently, so the party is neither listed nor
	/// blocking.
	/// </summary>
	public void reg(SHex hex, IGridParty party)
	{
		if (isHexExists (hex))
		{
			CGridHex gridHex = getGridHex(hex);
			gridHex.partys.AddLast (party);
			if (party.isBuildBlock ())
			{
				gridHex.blocked++;
				int[] units = party.getPhysicMask ();
				if (units != null)
				{
					if (party.isFlipped ())
					{
						int index;
						for (int i = 0; i < units.Length; i++)
						{
							index = SHex.mirrorNum (units [i]);
							if (this.isHexExists (hex.getNeight (index))) getGridHex(hex.getNeight (index)).blocked++;
						}
					}
					else
						for (int i = 0; i < units.Length; i++)
							if (this.isHexExists (hex.getNeight (units [i]))) getGridHex(hex.getNeight (units [i])).blocked++;
				}
			}
		}
	}
	public void unreg(SHex hex, IGridParty party)
	{
		if (isHexExists (hex))
		{
			CGridHex gridHex = getGridHex(hex);
			// LinkedList.Remove drops only the first matching entry, so a party registered twice
			// on one hex stays listed once.
			gridHex.partys.Remove (party);
			if (party.isBuildBlock ())
			{
				gridHex.blocked--;
				int[] units = party.getPhysicMask ();
				if (units != null)
				{
					if (party.isFlipped ())
					{
						int index;
						for (int i = 0; i < units.Length; i++)
						{
							index = SHex.mirrorNum (units [i]);
							if (this.isHexExists (hex.getNeight (index))) getGridHex(hex.getNeight (index)).blocked--;
						}
					}
					else
						for (int i = 0; i < units.Length; i++)
							if (this.isHexExists (hex.getNeight (units [i]))) getGridHex(hex.getNeight (units [i])).blocked--;
				}
			}
		}
	}
	public bool isBlocked(int x, int y)
	{
		return getGridHex (x, y).blocked > 0;
	}
	public bool isBlocked(SHex hex)
	{
		return getGridHex (hex.x, hex.y).blocked > 0;
	}
	/// <summary>
	/// Returns the hex's own list, not a copy, so changes made by a caller alter the registry.
	/// </summary>
	public LinkedList<IGridParty> getPartys(int x, int y)
	{
		return getGridHex (x, y).partys;
	}
	public LinkedList<IGridParty> getPartys(SHex hex)
	{
		return getPartys (hex.x, hex.y);
	}
	public IGridParty findTarget(float radius, CGridFinder finder)
	{
		return findTarget (radius, 0, finder);
	}
	public IGridParty findTarget(float _maxRadius, float _minRadius, CGridFinder finder)
	{
		float resPriority = 0;
		IGridParty result = null;
		LinkedList<IGridParty> partys;
		LinkedListNode<IGridParty> node;
		SHex cur;
		// Example: maxRadius 3 gives maxDist = 3 hex lengths, plus half a length unless the finder
		// asks for high accuracy, and cols = (int)2.5 + 1 = 3 rings.
		float maxDist = _maxRadius * getHexLength(), minDist = _minRadius * getHexLength();
		int cols = (int) (_maxRadius - 0.5f) + 1;
		if (!finder.isHighAccuracy ()) maxDist += getHexLength () / 2;
		for (int c = 0; c <= cols; c++)
		{
			cur = toHex (finder.getPosite2 ()).getStart (c);
			for (int i = 0; i < cur.getNeightsCount (c); i++)
			{
				if (isHexExists (cur))
				{
					partys = getPartys (cur);
					node = partys.First;
					while (node != null)
					{
						// setTarget changes the finder's state. After the scan, the finder holds
						// the last party examined, which need not be the one returned.
						finder.setTarget (node.Value);
						if (finder.getDistance () <= maxDist && finder.getDistance () >= minDist && finder.isTargetActual ())
							if (result == null || finder.getTargetPriority () < resPriority)
							{
								resPriority = finder.getTargetPriority ();
								result = node.Value;
							}
						node = node.Next;
					}
				}
				if (c > 0) cur = cur.getNeight (i / c);
			}
		}
		return result;
	}
	public IGridParty findFirstTarget(float radius, CGridFinder finder)
	{
		LinkedList<IGridParty> partys;
		LinkedListNode<IGridParty> node;
		SHex cur;
		float maxDist = radius * getHexLength();
		int cols = (int) (radius - 0.5f) + 1;
		if (!finder.isHighAccuracy ()) maxDist += getHexLength () / 2;
		for (int c = 0; c <= cols; c++)
		{
			cur = toHex (finder.getPosite2 ()).getStart (c);
			for (int i = 0; i < cur.getNeightsCount (c); i++)
			{
				if (isHexExists (cur))
				{
					partys = getPartys (cur);
					node = partys.First;
					while (node != null)
					{
						finder.setTarget (node.Value);
						// Returns the first match in ring order, inner rings first. Within a ring,
						// the order follows the walk, not true distance.
						if (finder.getDistance () <= maxDist && finder.isTargetActual ()) return node.Value;
						node = node.Next;
					}
				}
				if (c > 0) cur = cur.getNeight (i / c);
			}
		}
		return null;
	}
	public LinkedList<IGridParty> findAllTargets(float radius, CGridFinder finder)
	{
		LinkedList<IGridParty> result = new LinkedList<IGridParty> ();
		LinkedList<IGridParty> partys;
		LinkedListNode<IGridParty> node;
		SHex cur;
		float maxDist = radius * getHexLength();
		int cols = (int) (radius - 0.5f) + 1;
		if (!finder.isHighAccuracy ()) maxDist += getHexLength () / 2;
		for (int c = 0; c <= cols; c++)
		{
			cur = toHex (finder.getPosite2 ()).getStart (c);
			for (int i = 0; i < cur.getNeightsCount (c); i++)
			{
				if (isHexExists (cur))
				{
					partys = getPartys (cur);
					node = partys.First;
					while (node != null)
					{
						finder.setTarget (node.Value);
						if (finder.getDistance () <= maxDist && finder.isTargetActual ())
							result.AddLast (node.Value);
						node = node.Next;
					}
				}
				if (c > 0) cur = cur.getNeight (i / c);
			}
		}
		return result;
	}
	private CGridHex getGridHex(int x, int y)
	{
		return hexes[toIndex(x, y)];
	}
	private CGridHex getGridHex(SHex hex)
	{
		return getGridHex (hex.x, hex.y);
	}
	private class CGridHex
	{
		public LinkedList<IGridParty> partys;
		public int blocked;
		public CGridHex ()
		{
			partys = new LinkedList<IGridParty> ();
		}
	}
}
