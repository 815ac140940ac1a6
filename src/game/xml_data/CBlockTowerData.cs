/*
 * Tower data that adds only a blockFrame value, with no parsing of its own.
 */
using UnityEngine;

public class CBlockTowerData : CTowerData
{
	public int blockFrame;

	public CBlockTowerData()
	{
	}
}
