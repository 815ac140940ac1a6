/*
 * update reads move_time, wait_time and the armor key, stored as waitArmor, as invariant-culture
 * floats after the base fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class CBodyCreepData : CCreepData
{
	public float moveTime;
	public float waitTime;
	public float waitArmor;
	public int poserAnim1;
	public int poserAnim2;

	public CBodyCreepData()
	{
	}

	override public void update(Dictionary<string, string> section)
	{
		base.update(section);

		string key = string.Empty;
		try
		{
			key = "move_time";
			moveTime = float.Parse(section["move_time"], CultureInfo.InvariantCulture);
			key = "wait_time";
			waitTime = float.Parse(section["wait_time"], CultureInfo.InvariantCulture);
			key = "armor";
			waitArmor = float.Parse(section["armor"], CultureInfo.InvariantCulture);
		}
		catch
		{
			// Missing and malformed values both produce this message, naming the key being read.
			throw new Exception("CBodyCreepData: key='" + key + "' not found");
		}
	}
}
