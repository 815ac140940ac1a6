using UnityEngine;

/// Интерфейс для спрайта.
/// @ingroup class_platform_sprite
public interface ISprite : IObject3D, IDrawable, IPreDrawable
{
	/// @return Клон спрайта.
	CSprite cloneSprite ();

	/// @return Колчество кадров.
	int getFramesCount ();

	/// @return Количество анимаций.
	int getAnimsCount ();

	/// @return Номер текущей анимации.
	int getCurAnim ();

	/// @return Количество кадров в текущей анимации.
	int getCurAnimFramesCount ();

	/// @return Номер текущего кадра в текущей аниммации.
	int getCurAnimFrame ();

	/// @return Номер текущего кадра.
	int getCurFrame ();

	/// Вернуть время одного кадра в анимации.
	/// @param animIndex Номер анимации.
	/// @return Время кадра в анимации.
	float getAnimTime (int animIndex);

	/// Остановить анимацию.
	void stopAnim ();

	/// Пауза.
	void pauseAnim ();

	/// Возобновление анимации.
	void resumeAnim ();

	/// Снова начать последнюю проигрываемую анимацию.
	void playAnim ();

	/// Запустить анимацию.
	/// @param _looped Зациклить анимацию?
	/// @param _fronted Анимация циклическая или туда-обратно?
	void playAnim (bool _looped, bool _fronted);

	/// Запустить анимацию.
	/// @param _looped Зациклить анимацию?
	void playAnim (bool _looped);

	/// Установить текущую анимацию.
	/// @param _curAnim Номер текущей анимации.
	void setAnim (int _curAnim);

	/// @return Проигрывается ли анимация сейчас?
	bool isAnimPlaying ();

	/// @return Зациклена ли анимация?
	bool isAnimLooped ();

	/// @return Циклическая ли анимация или вперед-назад?
	bool isAnimFronted ();

	/// Установить кадр.
	/// @param newFrame Новый кадр.
	void setFrame (int newFrame);

	/// Установить кадр анимации.
	/// @param newFrame Новый кадр.
	void setAnimFrame (int newFrame);

	/// @return Закончена ли анимация?
	bool isAnimEnded ();

	/// <summary>
	/// IParty also declares process(); one public method can implement both interfaces.
	/// </summary>
	void process ();

	/// @param trans Тип отражений по X и Y.
	void setTransform (E_TRANSFORM trans);

	/// @return Тип отражений по X и Y.
	E_TRANSFORM getTransform ();

	/// Размер кадра
	/// @param frameNum  Номер кадра.
	/// @return Размер кадра.
	Vector3 getFrameSize (int frameNum);

	/// <summary>
	/// The 2D and per-axis forms give parts of getFrameSize for the same frame number.
	/// </summary>
	Vector2 getFrameSize2 (int frameNum);

	float getFrameSizeX (int frameNum);

	float getFrameSizeY (int frameNum);

	float getFrameSizeZ (int frameNum);

	/// Правый верхний угол кадра
	/// @param frameNum  Номер кадра.
	/// @return Углы кадра.
	Vector3 getFrameMax (int frameNum);

	/// <summary>
	/// These give parts of the upper-right corner from getFrameMax for the given frame.
	/// </summary>
	Vector2 getFrameMax2 (int frameNum);

	float getFrameMaxX (int frameNum);

	float getFrameMaxY (int frameNum);

	float getFrameMaxZ (int frameNum);

	/// Левый нижний угол спрайта
	/// @param frameNum  Номер кадра.
	/// @return Углы кадра.
	Vector3 getFrameMin (int frameNum);

	/// <summary>
	/// These give parts of the lower-left corner from getFrameMin for the given frame.
	/// </summary>
	Vector2 getFrameMin2 (int frameNum);

	float getFrameMinX (int frameNum);

	float getFrameMinY (int frameNum);

	float getFrameMinZ (int frameNum);

	/// @param frameNum  Номер кадра.
	/// @return координаты "середины" кадра.
	Vector3 getFrameCenter (int frameNum);

	/// <summary>
	/// These give parts of getFrameCenter for the same frame number.
	/// </summary>
	Vector2 getFrameCenter2 (int frameNum);

	float getFrameCenterX (int frameNum);

	float getFrameCenterY (int frameNum);

	float getFrameCenterZ (int frameNum);
}
