/// <summary>
/// Decor record holding a sprite frame and animation index; loading is inherited.
/// </summary>
public class CDecorData : CPartyData
{
    public int mainFrame;               // decor                   sprite_frame
    public int anim;

    public CDecorData()
    {
    }
}
