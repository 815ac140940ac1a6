using UnityEngine;

/// Интерфейс для объекта скроллинга игрового меню.
/// @ingroup class_app_scroll
public interface IScrolled : IObject3D
{
	/// Подготовить и нарисовать объект.
	void draw ();

	/// Обработать скроллинг.
	void process ();
}
