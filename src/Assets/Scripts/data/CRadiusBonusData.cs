using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Radius bonus. radius, damage and reload_time are required, read in that order.
/// </summary>
public class CRadiusBonusData : CBonusData
{
    public float radius;                    // tower_radius            radius          4.0f                    # !< !ru Максимальный радиус взрыва в метрах
    public float damage;                    // tower_radius            damage          7.0f                    # !< !ru Максимальный урон от взрыва
    /// <summary>
    /// meteors is not read from the section, so it stays 0 unless set elsewhere.
    /// </summary>
    public int meteors;                     // tower_radius            meteors         20                      # !< !ru Количество метеоритов, выл. за ед. времени
    public float reloadTime;                // tower_radius            reload_time     7.0f                    # !< !ru Время перезарядки бонуса в секундах

    public CRadiusBonusData()
    {
    }
    public override void update(Dictionary<string, string> section)
    {
        base.update(section);

        string key = string.Empty;

        try
        {
            key = "radius"; radius = float.Parse(section["radius"], CultureInfo.InvariantCulture);
            key = "damage"; damage = float.Parse(section["damage"], CultureInfo.InvariantCulture);
            key = "reload_time"; reloadTime = float.Parse(section["reload_time"], CultureInfo.InvariantCulture);
        }
        catch
        {
            throw new Exception("CRadiusBonusData: key='" + key + "' not found");
        }
    }
}
