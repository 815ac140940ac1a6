/*
 * Passive queue-tower settings: damage and speed multipliers, capacity and frame numbers. update
 * reads the three floats after the inherited tower loading; the frame fields are not read here.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

public class CQueuePassiveTowerData : CQueueTowerData
{
    public float damageMultiplier;
    public float speedMultiplier;

    public int positeFrameFront;    // stop_tower              pos_frame_front       0                       # !< !ru Номер фрейма спереди
    public int positeFrameBack;     // stop_tower              pos_frame_back        0                       # !< !ru Номер фрейма сзади

    public int positeFrameMulti;

    public float capacity;

    public CQueuePassiveTowerData()
    {
    }

    public override void update(Dictionary<string, string> section)
    {
        base.update(section);

        string key = string.Empty;

        try
        {
            // All three keys are required and parsed in invariant culture; the first missing or
            // malformed one aborts loading, leaving the later fields at their previous values.
            key = "damage_multiplier"; damageMultiplier = float.Parse(section["damage_multiplier"], CultureInfo.InvariantCulture);
            key = "speed_multiplier"; speedMultiplier = float.Parse(section["speed_multiplier"], CultureInfo.InvariantCulture);
            key = "capacity"; capacity = float.Parse(section["capacity"], CultureInfo.InvariantCulture);
        }
        catch
        {
            throw new Exception("CQueueShellData: key='" + key + "' not found");
        }
    }
}
