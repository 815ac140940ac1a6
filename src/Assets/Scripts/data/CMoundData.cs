/// <summary>
/// No update override, so mainFrame is not read from the section here.
/// </summary>
public class CMoundData : CGridPartyData
{
    public int mainFrame;           // mound                   sprite_frame                            # !< !ru Номер фрейма спрайта

    public CMoundData()
    {
    }
}
