/// <summary>
/// No update override, so mainFrame and plained are not read from the section here.
/// </summary>
public class CSnagData : CGridPartyData
{
    public int mainFrame;           // snag                    main_frame                              # !< !ru Номер фрейма спрайта
    public bool plained;            // snag                    plained                                 # !< !ru Если true. то под пулями не показывать спрайт

    public CSnagData()
    {
    }
}
