/*
 * Reads the freeze bonus duration and reload time, in seconds, from one section after the
 * inherited bonus loading. Both are required floats in invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

public class CFreezeBonusData : CBonusData
{
    public float time;                      // tower_freeze            time            5.0f                    # !< !ru Длительность бонуса в секундах
    public float reloadTime;                // tower_freeze            reload_time     7.0f                    # !< !ru Время перезарядки бонуса в секундах

    public CFreezeBonusData()
    {
    }
    public override void update(Dictionary<string, string> section)
    {
        base.update(section);

        string key = string.Empty;

        try
        {
            // time is parsed first; if it fails, reload_time is never read and the error names
            // 'time'.
            key = "time"; time = float.Parse(section["time"], CultureInfo.InvariantCulture);
            key = "reload_time"; reloadTime = float.Parse(section["reload_time"], CultureInfo.InvariantCulture);
        }
        catch
        {
            throw new Exception("CFreezeBonusData: key='" + key + "' not found");
        }
    }
}
