/*
 * Holds one creep type's settings: movement speed, hit points, gold reward, sprite and animation
 * indices, death sounds and a tint colour. update fills speed, hp, gold and colour from one ini
 * section after the inherited loading. The frame, animation, boss and sound fields are not read
 * here. Any failure is rethrown as a new exception carrying the key being read at the time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class CCreepData : CPartyData
{
    public float speed;                 // item                    speed           -                       # !< !ru Скорость крипа
    public float hp;                    // item                    hp              -                       # !< !ru Hp крипа
    public int gold;                    // item                    gold            -                       # !< !ru Количество золота, выдаваемых за убийство

    public int mainFrame;               // item                    sprite_frame

    public int freezeFrame;             // wand                    frame_freeze_1              -1               # !< !ru Номер фрейма водички

    public bool boss;

    public int moveAnimFront;           // item                    move_anim_front
    public int moveAnimBack;            // item                    move_anim_back
    public int moveAnimLeft;            // item                    move_anim_left
    public int moveAnimRight;           // item                    move_anim_right
    public int deathBossAnim;

    public string deathSound1;
    public string deathSound2;

    public Color color;

    public CCreepData()
    {
    }

    public override void update(Dictionary<string, string> section)
    {
        base.update(section);

        string key = string.Empty;

        try
        {
            // Floats parse with the invariant culture, so '1.5' reads the same under any locale;
            // gold is an integer parsed with the current culture.
            key = "speed"; speed = float.Parse(section["speed"], CultureInfo.InvariantCulture);
            key = "hp"; hp = float.Parse(section["hp"], CultureInfo.InvariantCulture);
            key = "gold"; gold = int.Parse(section["gold"]);
            key = "color";
            if (section.ContainsKey("color"))
            {
                // Colour is written as 0–255 components, e.g. '255,128,0' gives r=1, g≈0.502, b=0;
                // only the first three parts are used, fewer than three throw, and alpha is always
                // 1.
                String[] split = section["color"].Split(',');
                color.a = 1.0f;
                color.r = float.Parse(split[0], CultureInfo.InvariantCulture) / 255.0f;
                color.g = float.Parse(split[1], CultureInfo.InvariantCulture) / 255.0f;
                color.b = float.Parse(split[2], CultureInfo.InvariantCulture) / 255.0f;
            }
            else
            {
                // Without a color key the creep keeps an untinted white.
                color = Color.white;
            }
        }
        catch
        {
            throw new Exception("CQueueShellData: key='" + key + "' not found");
        }
    }
}
