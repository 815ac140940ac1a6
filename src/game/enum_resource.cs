/// Доступные типы ресурсов.
/// @ingroup enum_app
public enum E_RESOURCE
{
	/// <summary>
	/// UNKNOWN is 0, so an unset resource type reads as UNKNOWN.
	/// </summary>
	UNKNOWN,
	SPRITE,
	IMAGE,
	SOUND,
	FONT,
	BYTES,
	PACKED_IMAGE
}
