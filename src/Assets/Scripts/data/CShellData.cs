using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Base shell data. Every derived shell calls this first, so reload is required for all of them.
/// </summary>
public class CShellData : CPartyData 
{
    public float reloadTime;            /* !< когла пройдет данное время пуля будет автоматом уничтожена.
                                        * если время 0, то пуля находится в игре до тех пор, пока не произойдет коллизия.*/

    public CShellData()
    {
    }

    public override void update(Dictionary<string, string> section)
    {
        base.update(section);

        string key = string.Empty;

        try
        {
            // Seconds in the invariant culture, for example "0.5".
            key = "reload"; reloadTime = float.Parse(section["reload"], CultureInfo.InvariantCulture);
        }
        catch
        {
            throw new Exception("CShellData: key='" + key + "' not found");
        }
    }
}
