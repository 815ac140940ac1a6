/// <summary>
/// Attack animations only. It has no parsing of its own.
/// </summary>
public class CQueueTowerData : CStayTowerData
{
    public int atackAnimFront;          // stop_tower              atack_anim_front        0               # !< !ru Атакующая анимация спереди
    public int atackAnimBack;           // stop_tower              atack_anim_back         0               # !< !ru Атакующая анимация сзади
    public int atackFrame;

    public CQueueTowerData()
    {
    }
}
