/*
 * update reads only time, into blockTime, and radius as invariant-culture floats after the base
 * fields. The animation, frame, distance and push fields are not read by this method.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class CBlockCreepData : CCreepData
{
	public float blockTime;
	public int blockAnim;
	public int invisAnim;

	public int startBlockFrame;
	public int endBlockFrame;

	public float radius;
	public float finalDistance;

	public int pushFrame1;
	public int pushFrame2;
	public int pushFrame3;

	public CBlockCreepData()
	{
	}

	override public void update(Dictionary<string, string> section)
	{
		base.update(section);

		string key = string.Empty;
		try
		{
			key = "time";
			blockTime = float.Parse(section["time"], CultureInfo.InvariantCulture);
			key = "radius";
			radius = float.Parse(section["radius"], CultureInfo.InvariantCulture);
		}
		catch
		{
			// Missing and malformed values both produce this message, naming the key being read.
			throw new Exception("CBlockCreepData: key='" + key + "' not found");
		}
	}
}
