using UnityEngine;

/// Интерфейс для предоставляющий дополнительные данные пользователя.
/// Если подключаемый модуль хочет использовать интерфейс обработки
/// данных пользователя, то он обязан реализовать этот интерфейс.
/// @ingroup class_app_userconfig
public interface IUserConfig
{
	/// Записать данные в поток.
	/// @param bin Поток записи.
	void saveToStream (System.IO.BinaryWriter bin);

	/// Считать данные из потока.
	/// @param bin Поток чтения.
	void loadFromStream (System.IO.BinaryReader bin);
}
