using UnityEngine;

/// <summary>
/// Cup settings on a grid cell. There is no update override, so none of these fields is read from
/// the section here and they keep their defaults unless set from outside.
/// </summary>
public class CCupData : CGridPartyData
{
    public int mainAnim;                // decor                   main_anim

    public int beautyAnim;              // beauty                   anim

    public int tnt1Frame;               // tnt                     frame_1         0                       # !< !ru Номер фрейма тротила 1
    public int tnt2Frame;               // tnt                     frame_2         0                       # !< !ru Номер фрейма тротила 2
    public int tnt3Frame;               // tnt                     frame_3         0                       # !< !ru Номер фрейма тротила 3

    public CCupData()
    {
    }
}
