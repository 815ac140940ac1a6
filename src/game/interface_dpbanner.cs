using UnityEngine;

/// Интерфейс для класса, который используется в CDPBannerMgr.
/// @ingroup class_app_modules_dpbanner
public interface IDPBanner
{
	void release ();

	void process ();
	void draw ();

	void onError (object obj);
	void onDebug (object obj);

	/// @param tex Картинка баннера.
	/// @param size Размер картинки.
	void onReinit (Texture2D tex, Vector2 size);

	/// <summary>
	/// The save path and request address come from the implementer; onReinit supplies the texture
	/// and its size.
	/// </summary>
	string getSavePath ();

	/// @return Позиция баннера.
	Vector2 getPosite2 ();

	/// @param posite Позиция баннера.
	void setPosite2 (Vector2 posite);

	/// <summary>
	/// Show, hide and click arrive as separate calls with no arguments.
	/// </summary>
	void onShow ();
	void onHide ();
	void onClick ();

	string getRequestAddress ();

	/// @param alpha Прозрачность баннера.
	void setAlpha (float alpha);
	
	/// @param mgr Manager of this.
	void onUse (CDPBannerMgr mgr);
}
