/// @ingroup class_app_plugins
public interface IGoogleAnalitycs
{
	/// <summary>
	/// trackEvent takes an int value; dimensions are set by index with string values.
	/// </summary>
	void release ();

	/// @param category Категория.
	/// @param action Действие.
	/// @param label Ярлык.
	/// @param value Ценность.
	void trackEvent (string category, string action, string label, int value);

	/// @param index Индекс dimension'а.
	/// @param value Значение dimension'а.
	void setCustomDimension (int index, string value);
}
