/// <summary>
/// Party record adding one animation index; loading is inherited unchanged.
/// </summary>
public class CFakeCupData : CPartyData
{
    public int anim;

    public CFakeCupData()
    {
    }
}
