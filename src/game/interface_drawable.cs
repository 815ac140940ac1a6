/*
 * Declares a drawable 3D object contract that adds a default-shader switch.
 */
using UnityEngine;

/// @ingroup class_platform_render
public interface IDrawable : IObject3D, IPreDrawable
{
	void useDefaultShader ();
}
