/*
 * Holds one wave's wave_time, read from its section, and the sub-wave array that
 * CLevelData.updateEx fills afterwards; update itself never sets subWaves.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

//Состояние крипов
public class CWaveData : CData
{
    public float waveTime;                // wave                    time            10.0f                   # !< !ru Пауза между волнами

    public CSubWaveData[] subWaves;

    public CWaveData()
    {
    }

    public override void update(Dictionary<string, string> section)
    {
        base.update(section);

        string key = string.Empty;

        try
        {
            // Required invariant-culture float; missing or malformed input rethrows naming
            // 'wave_time'.
            key = "wave_time"; waveTime = float.Parse(section["wave_time"], CultureInfo.InvariantCulture);
        }
        catch
        {
            throw new Exception("WaveData: key='" + key + "' not found");
        }
    }
}
