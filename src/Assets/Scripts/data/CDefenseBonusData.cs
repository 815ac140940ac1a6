/*
 * Reads the integer armor key after the inherited bonus loading; a missing or non-numeric value is
 * rethrown as a new exception naming 'armor'.
 */
using System;
using System.Collections.Generic;

public class CDefenseBonusData : CBonusData
{
    public int armor;                       // tower_armor             armor           1                       # !< !ru Броня

    public CDefenseBonusData()
    {
    }
    public override void update(Dictionary<string, string> section)
    {
        base.update(section);

        string key = string.Empty;

        try
        {
            key = "armor"; armor = int.Parse(section["armor"]);
        }
        catch
        {
            throw new Exception("CDefenseBonusData: key='" + key + "' not found");
        }
    }
}
