using UnityEngine;

/// Интерфейс класса, который подготавливает объекты к отрисовке.
/// @ingroup class_platform_render
public interface IGraphics
{
	/// Создает матрицу на основе параметров.
	/// @param posite Позиция.
	/// @param rotate Вращение.
	/// @param scale Масштаб.
	/// @param filtering True, если тескстура имеет фильтр.
	/// @param matrix Матрица.
	void buildMatrix (Vector3 posite, Quaternion rotate, Vector3 scale, bool filtering, out Matrix4x4 matrix);

	/// Подготавить позицию для отрисовки.
	/// @param posite Позиция.
	/// @return Подготовленная позиция.
	Vector3 preparePosite (Vector3 posite);

	/// Убрать готовность у позиции для отрисовки.
	/// @param posite Подготовленная позиция.
	/// @return Позиция без готовности.
	 Vector2 depreparePosite (Vector3 posite);
}
