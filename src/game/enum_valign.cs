/// <summary>
/// Vertical alignment choice with three values: TOP=0, MIDDLE=1, BOTTOM=2.
/// </summary>
public enum E_VALIGN
{
	TOP,
	MIDDLE,
	BOTTOM
}
