using UnityEngine;

/// @ingroup class_app_party_gridparty
public interface IGridParty : IObject3D, IDrawable, IPreDrawable, IParty
{
	/// <summary>
	/// Position is available both as an SHex and as separate X and Y; flip pairs with isFlipped.
	/// </summary>
	bool isBuildBlock ();

	/// @return Гекс объекта.
	SHex getHex ();

	/// @return Координату объекта по X.
	int getHexX ();

	/// @return Координату объекта по Y.
	int getHexY ();

	/// @return Физическую маску объекта.
	int[] getPhysicMask ();

	/// @return Перевернут ли объект?
	bool isFlipped ();

	/// Перевернуть объект.
	void flip ();
}
