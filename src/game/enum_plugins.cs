/// Возможные режимы плагинов.
/// @ingroup enum_plugins
public enum E_PLUGINS
{
	/// <summary>
	/// RELEASE is 0, so an unset plugin mode reads as RELEASE.
	/// </summary>
	RELEASE,
	DEBUG,
	WEB
}
