/*
 * Tower settings: range radius, gold cost, unlock requirements, display text, icon and sprite
 * frames, and a tint colour. update reads the required radius and gold, then the optional
 * unlock_level, unlock_specs, name and description, and the colour, after the inherited loading.
 * Optional keys that are absent leave their fields as they were.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class CTowerData : CGridPartyData
{
    public string upgradeData;       // stop_tower              upgrade_data    <no data>            
    public Type upgradeType;

    public float radius;               // stop_tower              radius          6.0f                    # !< !ru Радиус действия башни
    public int gold;                    // stop_tower              gold            33                      # !< !ru Стоимость башни

    public int iconFrame;
    public int unlockLevel;             //!< \~ru Уровень игрока выше которого доступна эта башня
    public int unlockSpecs;             //!< \~ru Достижения которых должен добиться игрок, чтобы открыть башню
    public string name;
    public string description;

    public int mainFrame;               // mound                   sprite_frame

    public Color color;

    public CTowerData()
    {
    }

    public override void update(Dictionary<string, string> section)
    {
        base.update(section);

        string key = string.Empty;

        try
        {
            // radius is an invariant-culture float, e.g. '6.5'; gold is an integer.
            key = "radius"; radius = float.Parse(section["radius"], CultureInfo.InvariantCulture);
            key = "gold"; gold = int.Parse(section["gold"]);

            key = "color";
            if (section.ContainsKey("unlock_level"))
            {
                // unlock_level is stored one lower than written, e.g. 3 becomes 2.
                unlockLevel = int.Parse(section["unlock_level"]) - 1;
            }
            if (section.ContainsKey("unlock_specs"))
            {
                unlockSpecs = int.Parse(section["unlock_specs"]);
            }
            if (section.ContainsKey("name"))
            {
                name = section["name"];
            }
            if (section.ContainsKey("description"))
            {
                description = section["description"];
            }

            if (section.ContainsKey("color"))
            {
                // Same 0–255 comma format as creep colours: '0,255,51' gives r=0, g=1, b=0.2;
                // alpha is fixed at 1 and a missing key means white.
                String[] split = section["color"].Split(',');
                color.a = 1.0f;
                color.r = float.Parse(split[0], CultureInfo.InvariantCulture) / 255.0f;
                color.g = float.Parse(split[1], CultureInfo.InvariantCulture) / 255.0f;
                color.b = float.Parse(split[2], CultureInfo.InvariantCulture) / 255.0f;
            }
            else
            {
                color = Color.white;
            }
        }
        catch
        {
            // Any exception inside the try, including a malformed number, is replaced by this one
            // naming the last key assigned.
            throw new Exception("CTowerData: key='" + key + "' not found");
        }
    }
}
