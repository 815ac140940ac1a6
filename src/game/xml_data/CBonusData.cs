/*
 * Bonus data parsed from a section. Counts use int.Parse under the current culture, text is copied
 * as is, and any failure is rethrown naming the key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CBonusData : CData
{
	public int specs;
    public int iconFrame;
    public int bigIconFrame;
	public int unlockLevel;
	public int unlockSpecs;
	public string name;
	public string description;

	public CBonusData()
	{

	}

	override public void update(Dictionary<string, string> section)
	{
		base.update(section);

		string key = string.Empty;
		try
		{
			key = "specs";
			specs = int.Parse(section["specs"]);
			key = "unlock_level";
			// Stored one lower than written, so unlock_level 3 becomes 2.
			unlockLevel = int.Parse(section["unlock_level"]) - 1;
			key = "unlock_specs";
			unlockSpecs = int.Parse(section["unlock_specs"]);
			key = "name";
			name = section["name"];
			key = "description";
			description = section["description"];
		}
		catch
		{
			throw new Exception("CBonusData: key='" + key + "' not found");
		}
	}
}
