/*
 * Shell data for rolling shots. update reads damage, distance, speed and attenuate as
 * invariant-culture floats after the base fields. The animation, crash, fire and hit fields are
 * not read by this method.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class CBowlingShellData : CShellData
{
	public float damage;
	public float distance;
	public float speed;
	public float attenuate;

	public int moveAnimDown;
	public int moveAnimUp;
	public int moveAnimRight;
	public int moveAnimRightDown;
	public int moveAnimRightUp;

	public int crashAnim;

	public bool fire;

	public string hitName;

	public CBowlingShellData()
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
			key = "distance";
			distance = float.Parse(section["distance"], CultureInfo.InvariantCulture);
			key = "speed";
			speed = float.Parse(section["speed"], CultureInfo.InvariantCulture);
			key = "attenuate";
			attenuate = float.Parse(section["attenuate"], CultureInfo.InvariantCulture);
		}
		catch
		{
			// Reports the key being read when parsing failed, whether it was missing or malformed.
			throw new Exception("CBowlingShellData: key='" + key + "' not found");
		}
	}
}
