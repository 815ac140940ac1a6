/// Положение меша объекта.
/// @ingroup enum_app
public enum E_LOCATE
{
	/// Не используется.
	NONE,
	/// Меш объекта - башня.
	AS_TOWER,
	/// Меш объекта - чашка.
	AS_FAKECUP
}
