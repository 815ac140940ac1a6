/// <summary>
/// No update override. anim and rotate keep C# defaults (0 and false) unless set from outside.
/// </summary>
public class CHitData : CPartyData
{
    public int anim;                    // hit                     anim            0                       # !< !ru Анимация
    public bool rotate;                 // hit                     rotate          true                    # !< !ru Вращать ли данный объект

    public CHitData()
    {
    }
}
