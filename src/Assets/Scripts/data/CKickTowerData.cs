using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Kick tower. reload and damage are required on top of whatever the base classes read.
/// </summary>
public class CKickTowerData : CStayTowerData
{
    public float reloadTime;

    public float damage;                // tower_kick              damage          0.5f                    # !< !ru Урон от пинка
    public int attackFrame;

    public int atackAnimFront;          // stop_tower              atack_anim_front        0               # !< !ru Атакующая анимация спереди
    public int atackAnimBack;           // stop_tower              atack_anim_back         0               # !< !ru Атакующая анимация сзади                    

    public int reloadAnimCircle;        // stop_tower              reload_anim_circle      0       # !< !ru Анимация круга перезарядки

    public int reloadAnimEnd;           // stop_tower              reload_anim_end         0       # !< !ru Анимация конца перезарядки

    public bool electro;

    public CKickTowerData()
    {
    }

    public override void update(Dictionary<string, string> section)
    {
        // Base keys are read first, so a base failure throws before reload or damage is tried.
        base.update(section);

        string key = string.Empty;

        try
        {
            // The key is "reload", not "reload_time" as in the bonus sections.
            key = "reload"; reloadTime = float.Parse(section["reload"], CultureInfo.InvariantCulture);
            key = "damage"; damage = float.Parse(section["damage"], CultureInfo.InvariantCulture);
        }
        catch
        {
            throw new Exception("CKickTowerData: key='" + key + "' not found");
        }
    }
}
