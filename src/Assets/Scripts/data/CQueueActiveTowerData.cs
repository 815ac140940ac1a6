/// <summary>
/// No update override, so shellData and both frames are not read from the section here.
/// </summary>
public class CQueueActiveTowerData : CQueueTowerData
{
    public string shellData;        // stop_tower              shell_data      <no data>

    public int positeFrameFront;    // stop_tower              pos_frame_front       0                       # !< !ru Номер фрейма спереди
    public int positeFrameBack;     // stop_tower              pos_frame_back        0                       # !< !ru Номер фрейма сзади

    public CQueueActiveTowerData()
    {
    }
}
