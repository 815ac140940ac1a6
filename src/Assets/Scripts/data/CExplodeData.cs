/// <summary>
/// Plain holder. It is not a CData, so no ini parsing reaches it.
/// </summary>
public class CExplodeData
{
    public int widthFrame;
    public int widthAnim;
    public float scale;

    public CExplodeData()
    {
    }
}
