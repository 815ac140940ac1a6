/*
 * Creep data with acceleration. After the base fields, update reads max_speed, accel and defense
 * as invariant-culture floats, so "1.5" parses the same under any device locale.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class CAccelCreepData : CCreepData
{
	public float maxSpeed;
	public float accel;
	public float defense;

	public int accelAnimFront;
	public int accelAnimBack;
	public int accelAnimLeft;
	public int accelAnimRight;

	public CAccelCreepData()
	{

	}

	override public void update(Dictionary<string, string> section)
	{
		base.update(section);

		string key = string.Empty;
		try
		{
			key = "max_speed";
			maxSpeed = float.Parse(section["max_speed"], CultureInfo.InvariantCulture);
			key = "accel";
			accel = float.Parse(section["accel"], CultureInfo.InvariantCulture);
			key = "defense";
			defense = float.Parse(section["defense"], CultureInfo.InvariantCulture);
		}
		catch
		{
			// A missing key and an unparsable number both end here, and the message names the key
			// being read.
			throw new Exception("CAccelCreepData: key='" + key + "' not found");
		}
	}
}
