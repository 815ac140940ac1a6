/*
 * Straight-flying shell settings: damage, sprite frame, speed and a hit name. update reads damage
 * and speed after CShellData has read reload; mainFrame and hitName are not read here.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

public class CLineShellData : CShellData
{
    public float damage;                // shell_line              damage          1.0f                    # !< !ru Урон
    public int mainFrame;                // shell_line              main_frame        0                       # !< !ru Номер фрейма спрайта
    public float speed;                 // shell_line              speed           5.0f                    # !< !ru Скорость пули

    public string hitName;

    public CLineShellData()
    {
    }

    public override void update(Dictionary<string, string> section)
    {
        base.update(section);

        string key = string.Empty;

        try
        {
            // Both are required floats in invariant culture, e.g. '1.5'; the first one missing or
            // malformed aborts loading.
            key = "damage"; damage = float.Parse(section["damage"], CultureInfo.InvariantCulture);
            key = "speed"; speed = float.Parse(section["speed"], CultureInfo.InvariantCulture);
        }
        catch
        {
            throw new Exception("CLineShellData: key='" + key + "' not found");
        }
    }
}
