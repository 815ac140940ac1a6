using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Ranged tower. min_radius is required only for arc shells.
/// </summary>
public class CSimpleTowerData : CStayTowerData
{
    public string shellData;            // stop_tower              shell_data      <no data>           
    public Type shellType;

    public float minRadius;

    public int positeFrameFront;        // stop_tower              pos_frame_front       0                       # !< !ru Номер фрейма спереди
    public int positeFrameBack;         // stop_tower              pos_frame_back        0                       # !< !ru Номер фрейма сзади

    public int atackAnimFront;          // stop_tower              atack_anim_front        0               # !< !ru Атакующая анимация спереди
    public int atackAnimBack;           // stop_tower              atack_anim_back         0               # !< !ru Атакующая анимация сзади
    public int atackFrame;

    public CSimpleTowerData()
    {
    }

    public override void update(Dictionary<string, string> section)
    {
        base.update(section);

        string key = string.Empty;

        try
        {
            // shellType is only read here, so it must already hold the shell type before update
            // runs. Otherwise min_radius is skipped and minRadius becomes 0.
            if (shellType == typeof(CArcShell))
            {
                key = "min_radius"; minRadius = float.Parse(section["min_radius"], CultureInfo.InvariantCulture);
            }
            else
            {
                // Any shell type other than CArcShell gets 0 and needs no min_radius key.
                minRadius = 0.0f;
            }
        }
        catch
        {
            throw new Exception("CSimpleTowerData: key='" + key + "' not found");
        }
    }
}
