using System;
using System.Collections.Generic;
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
			damage = float.Parse(section["damage"]);
			key = "distance";
			distance = float.Parse(section["distance"]);
			key = "speed";
			speed = float.Parse(section["speed"]);
			key = "attenuate";
			attenuate = float.Parse(section["attenuate"]);
		}
		catch
		{
			throw new Exception("CBowlingShellData: key='" + key + "' not found");
		}
	}
}
