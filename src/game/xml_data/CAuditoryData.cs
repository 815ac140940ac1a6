/// <summary>
/// Holds min and max stay and smile animation times plus viewer entries; it has no parsing of its
/// own.
/// </summary>
public class CAuditoryData : CPartyData
{
	public float minStayAnimTime;
	public float maxStayAnimTime;

	public float minSmileAnimTime;
	public float maxSmileAnimTime;

	public SViewerData[] viewers;

	public CAuditoryData()
	{
	}
}
