using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Tower damage bonus. time, multiply and reload_time are all required.
/// </summary>
public class CDamageBonusData : CBonusData
{
    public float time;                      // tower_damage            time            5.0f                    # !< !ru Длительность бонуса в секундах
    public float multiply;                  // tower_damage            multiply        2.0f                    # !< !ru Множитель силы урона
    public float reloadTime;                // tower_damage            reload_time     7.0f                    # !< !ru Время перезарядки бонуса в секундах

    public CDamageBonusData()
    {
    }
    public override void update(Dictionary<string, string> section)
    {
        base.update(section);

        string key = string.Empty;

        try
        {
            // Keys are read in this order, so the exception names the first one that is missing or
            // not a number. Values use the invariant culture.
            key = "time"; time = float.Parse(section["time"], CultureInfo.InvariantCulture);
            key = "multiply"; multiply = float.Parse(section["multiply"], CultureInfo.InvariantCulture);
            key = "reload_time"; reloadTime = float.Parse(section["reload_time"], CultureInfo.InvariantCulture);
        }
        catch
        {
            throw new Exception("CDamageBonusData: key='" + key + "' not found");
        }
    }
}
