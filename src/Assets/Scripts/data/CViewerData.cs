/// <summary>
/// No update override, so the frame and both animations are not read from the section here.
/// </summary>
public class CViewerData : CGridPartyData
{
    public int mainFrame;               // viewer                  main_frame                          # !< !ru Номер фрейма спрайта
    public int stayAnim;                // viewer                  stay_anim                           # !< !ru Анимация стояния
    public int winAnim;                 // viewer                  win_anim                            # !< !ru Анимация победы

    public CViewerData()
    {
    }
}
