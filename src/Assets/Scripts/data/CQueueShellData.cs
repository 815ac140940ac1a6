/*
 * Extends line shell data with a second frame and a maximum damage; only max_damage is read here,
 * after the base chain has loaded reload, damage and speed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

public class CQueueShellData : CLineShellData
{
    public int mainFrame2;          //Номер красного кадра!

    public float maxDamage;

    public CQueueShellData()
    {
    }

    public override void update(Dictionary<string, string> section)
    {
        base.update(section);

        string key = string.Empty;

        try
        {
            key = "max_damage"; maxDamage = float.Parse(section["max_damage"], CultureInfo.InvariantCulture);
        }
        catch
        {
            throw new Exception("CQueueShellData: key='" + key + "' not found");
        }
    }
}
