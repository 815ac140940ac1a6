/*
 * Builds a level from the whole parsed ini: starting gold and lives from the [level] section, then
 * a list of waves, each holding its sub-waves. isExUpdate returns true to mark that this record
 * takes the full section map through updateEx rather than one section.
 */
using System;
using System.Collections.Generic;

public class CLevelData : CData
{
    public int startGold;                         // level                   gold            100
    public int startLifes;                         // level                   lifes           10

    public CWaveData[] waves;

    public CLevelData()
    {
    }

    public override void updateEx(Dictionary<string, Dictionary<string, string>> ini)
    {
        base.updateEx(ini);

        string key = string.Empty;

        string section = string.Empty;

        try
        {
            // section and key track the position for the error message; both lookups require a
            // [level] section with integer values.
            section = "level";

            key = "gold"; startGold = int.Parse(ini["level"]["gold"]);
            key = "lifes"; startLifes = int.Parse(ini["level"]["lifes"]);
        }
        catch
        {
            throw new Exception("LevelData: section='" + section + "'; key='" + key + "' not found");
        }

        // Waves are numbered from wave1 upward and read until the first missing number, so a gap
        // ends the list and no wave1 gives an empty array.
        LinkedList<CWaveData> waves_list = new LinkedList<CWaveData>();

        int waveIndex = 1;

        string waveSection;

        while (true)
        {
            waveSection = "wave" + waveIndex;

            if (ini.ContainsKey(waveSection))
            {
                waves_list.AddLast(new CWaveData());
                // The waveN section feeds both the wave (wave_time) and its first sub-wave, so it
                // must also hold every sub-wave key.
                waves_list.Last.Value.update(ini[waveSection]);

                //подволны
                LinkedList<CSubWaveData> subWaveList = new LinkedList<CSubWaveData>();

                subWaveList.AddLast(new CSubWaveData());
                subWaveList.Last.Value.update(ini[waveSection]);

                int subWaveIndex = 2;


                while (ini.ContainsKey(waveSection))
                {
                    // Further sub-waves are waveN.2, waveN.3 and so on until one is missing; e.g.
                    // wave1, wave1.2, wave2 yields two waves with two and one sub-waves.
                    waveSection = "wave" + waveIndex + "." + subWaveIndex;

                    if (ini.ContainsKey(waveSection))
                    {
                        subWaveList.AddLast(new CSubWaveData());
                        subWaveList.Last.Value.update(ini[waveSection]);

                        ++subWaveIndex;
                    }
                    else
                        break;
                }

                // Copied in insertion order, so subWaves[0] always comes from the waveN section
                // itself.
                waves_list.Last.Value.subWaves = new CSubWaveData[subWaveList.Count];

                 var subWaveEnumerator = subWaveList.First;
                 int i = 0;
                 while (subWaveEnumerator != null)
                 {
                     waves_list.Last.Value.subWaves[i] = subWaveEnumerator.Value;
                     subWaveEnumerator = subWaveEnumerator.Next;
                     ++i;
                 }

                ++waveIndex;
            }
            else
                break;
        }

        // waves keeps file order: waves[0] is wave1.
        waves = new CWaveData[waves_list.Count];

        var enumerator = waves_list.First;
        int index = 0;
        while (enumerator != null)
        {
            waves[index] = enumerator.Value;
            enumerator = enumerator.Next;
            ++index;
        }
    }

    public override bool isExUpdate()
    {
        return true;
    }
}
