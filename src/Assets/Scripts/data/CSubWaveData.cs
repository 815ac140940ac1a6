using System;
using System.Collections.Generic;
using System.Globalization;

//Состояние крипов
public class CSubWaveData : CData
{
    public float pauseTime;             // sub_wave                pause_time      10.0f                   # !< !ru Пауза перед этой подволной
    public float creepTime;             // sub_wave                creep_time      2.0f                    # !< !ru Интервал между выпуском каждого крипа
    public int count;                   // sub_wave                creep_count     10                      # !< !ru Количество выпускаемых крипов

    public Type creepType;              // sub_wave                creep_type      CQueueQCreepData
    public string creepData;            // sub_wave                creep_data      <no data>

    public SHex startHex;				// Координаты стартовой клеточки

    public CSubWaveData()
    {
    }

    /// <summary>
    /// All seven keys are required, and the exception names the first one that is missing or
    /// malformed.
    /// </summary>
    public override void update(Dictionary<string, string> section)
    {
        base.update(section);

        string key = string.Empty;

        try
        {
            key = "pause_time"; pauseTime = float.Parse(section["pause_time"], CultureInfo.InvariantCulture);
            key = "creep_time"; creepTime = float.Parse(section["creep_time"], CultureInfo.InvariantCulture);
            // creep_count, start_x and start_y must be whole numbers.
            key = "creep_count"; count = int.Parse(section["creep_count"]);
            // The type name is resolved through TypesTable. creep_data is kept as the raw string.
            key = "creep_type"; creepType = TypesTable.getType(section["creep_type"]);
            key = "creep_data"; creepData = section["creep_data"];
            key = "start_x"; startHex.x = Int32.Parse(section["start_x"]);
            key = "start_y"; startHex.y = Int32.Parse(section["start_y"]);
        }
        catch
        {
            throw new Exception("SubWaveData: key='" + key + "' not found");
        }
    }
}
