/// <summary>
/// No update override, so mainFrame is not read from the section here.
/// </summary>
public class CGroundData : CPartyData
{
    public int mainFrame;           // ground                  sprite_frame                            # !< !ru Номер фрейма спрайта

    public CGroundData()
    {
    }
}
