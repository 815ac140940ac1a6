/// <summary>
/// No update override, so mainFrame is not read from the section here.
/// </summary>
public class CPedestalData : CGridPartyData
{
    public int mainFrame;           // pedestal                sprite_frame                            # !< !ru Номер фрейма спрайта

    public CPedestalData()
    {
    }
}
