/// Возможные платформы.
/// @ingroup enum_platform
public enum E_PLATFORM
{
	/// <summary>
	/// UNKNOWN is 0, so an unset platform field reads as UNKNOWN.
	/// </summary>
	UNKNOWN,
	IOS,
	ANDROID,
	PC,
	EDITOR,
	BROWSER
}
