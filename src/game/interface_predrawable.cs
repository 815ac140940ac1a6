using UnityEngine;

/// @ingroup class_platform_render
public interface IPreDrawable : IObject3D
{
	/// @param _graphics Graphic module.
	void setGraphics (IGraphics _graphics);

	IGraphics getGraphics ();

	/// <summary>
	/// The camera can be set from a Unity Camera or a CCamera; getCamera returns the Unity type.
	/// </summary>
	void setCamera (Camera _camera);

	void setCamera (CCamera _camera);

	void setMainCamera ();

	Camera getCamera ();

	void setAlpha (float _alpha);

	/// @param _color Color.
	void setColor (Color _color);

	/// @return Color.
	Color getColor ();

	float getAlpha ();

	void draw ();
}
