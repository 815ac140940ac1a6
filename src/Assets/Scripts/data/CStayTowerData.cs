/// <summary>
/// Adds stay animation indices and a min/max time range; loads nothing itself.
/// </summary>
public class CStayTowerData : CBlockTowerData 
{
    public int stayAnim;                // stop_tower              stay_anim       0               # !< !ru Обычная анимация

    public int stayRandAnim;
    public float minStayRandTime;
    public float maxStayRandTime;

    public CStayTowerData()
    {
    }
}
