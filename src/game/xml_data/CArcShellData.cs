/*
 * Shell data for arc shots. update reads damage, radius and fly_time as invariant-culture floats
 * after the base fields; the frame, navigate, explode and trace fields are not read by this
 * method.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class CArcShellData : CShellData
{
	public float damage;
	public float radius;
	public float flyTime;

    public int mainFrame;

    public bool navigate;

    public string explodeName;

    public int traceStartFrame;
    public int traceFramesCount;

	public CArcShellData()
	{
	}

	override public void update(Dictionary<string, string> section)
	{
		base.update(section);

		string key = string.Empty;
		try
		{
			key = "damage";
			damage = float.Parse(section["damage"], CultureInfo.InvariantCulture);
			key = "radius";
			radius = float.Parse(section["radius"], CultureInfo.InvariantCulture);
			key = "fly_time";
			flyTime = float.Parse(section["fly_time"], CultureInfo.InvariantCulture);
		}
		catch
		{
			// key holds the entry being read when parsing failed, so even a bad number is reported
			// by key name.
			throw new Exception("CArcShellData: key='" + key + "' not found");
		}
	}
}
