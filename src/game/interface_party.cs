using UnityEngine;

/// Базовый интерфейс объекта, который уже является частью игры.
/// @ingroup class_app_party
public interface IParty : IObject3D, IDrawable, IPreDrawable
{
	/// Обработка.
	void process ();

	/// Начать основанную работу.
	void activate ();

	/// @return Тип объекта.
	E_PARTY getType ();

	/// @return True, если объект останавливает свою работу при паузе.
	bool isPausable ();

	/// Записать объект в поток.
	/// @param bin Поток.
	/// @param editorSave Записывать дополнительную инф-ию для редактора?
	void saveToStream (System.IO.BinaryWriter bin, bool editorSave);

	/// Считать объект из потока.
	/// @param bin Поток.
	/// @param version Версия меш-файла, из которого производится чтение.
	void loadFromStream (System.IO.BinaryReader bin, int version);

	/// @return Идентификатор объекта.
	int getId ();

	/// @return Тип объекта.
	string getDataName ();

	/// Пост-обработка объекта.
	void postLoad ();

	/// @return Уровень, на котором объект находится.
	CLevel getLevel ();

	/// Поставить на паузу.
	void pauseOn ();

	/// Снять с паузы.
	void pauseOff ();
}
