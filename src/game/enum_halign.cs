/// <summary>
/// Horizontal alignment choice with three values: LEFT=0, MIDDLE=1, RIGHT=2.
/// </summary>
public enum E_HALIGN
{
	LEFT,
	MIDDLE,
	RIGHT
}
