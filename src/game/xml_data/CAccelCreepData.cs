using System;
using System.Collections.Generic;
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
			maxSpeed = float.Parse(section["max_speed"]);
			key = "accel";
			accel = float.Parse(section["accel"]);
			key = "defense";
			defense = float.Parse(section["defense"]);
		}
		catch
		{
			throw new Exception("CAccelCreepData: key='" + key + "' not found");
		}
	}
}
