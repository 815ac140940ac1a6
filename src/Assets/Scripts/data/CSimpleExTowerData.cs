/// <summary>
/// Angled attack animations and frames. With no parsing of its own, they keep their defaults unless
/// set elsewhere.
/// </summary>
public class CSimpleExTowerData : CSimpleTowerData
{
    public int atackAnimFront2;     // stop_tower              atack_anim_front2       0               # !< !ru Атакующая анимация спереди под углом
    public int atackAnimBack2;      // stop_tower              atack_anim_back2        0               # !< !ru Атакующая анимация сзади под углом

    public int positeFrameFront2;   // stop_tower              pos_frame_front2      0                       # !< !ru Номер фрейма спереди под углом
    public int positeFrameBack2;    // stop_tower              pos_frame_back2       0                       # !< !ru Номер фрейма сзади под углом

    public CSimpleExTowerData()
    {
    }
}
