/*
 * Adds an aura value read from the aura key, parsed independent of culture after the base fields.
 * The three poser animation fields are not read by this method.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class CCheerTowerData : CStayTowerData
{
	public float aura;

	public int poserAnim1;
	public int poserAnim2;
	public int poserAnim3;

	public CCheerTowerData()
	{

	}

	override public void update(Dictionary<string, string> section)
	{
		base.update(section);

		string key = string.Empty;
		try
		{
			key = "aura";
			aura = float.Parse(section["aura"], CultureInfo.InvariantCulture);
		}
		catch
		{
			throw new Exception("CCheerTowerData: key='" + key + "' not found");
		}
	}
}
