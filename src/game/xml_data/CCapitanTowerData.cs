/*
 * Adds an aura coefficient read from the aura key as an invariant-culture float after the base
 * fields; a failure is rethrown naming the key.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class CCapitanTowerData : CStayTowerData
{
	public float auraKoef;

	public CCapitanTowerData()
	{

	}

	override public void update(Dictionary<string, string> section)
	{
		base.update(section);

		string key = string.Empty;
		try
		{
			key = "aura";
			auraKoef = float.Parse(section["aura"], CultureInfo.InvariantCulture);
		}
		catch
		{
			throw new Exception("CCapitanTowerData: key='" + key + "' not found");
		}
	}
}
