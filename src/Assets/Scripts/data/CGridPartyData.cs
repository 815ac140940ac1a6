/// <summary>
/// Adds a physic mask array to party data; nothing is parsed here.
/// </summary>
public class CGridPartyData : CPartyData
{
    public int[] physicMask;                  // decor                   physic_mask         0,0             

    public CGridPartyData()
    {
    }
}
