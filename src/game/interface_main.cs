/// Интерфейс для класса, который управляет работой игры.
/// @ingroup class_core_main
public interface IMain
{
	/// <summary>
	/// Only release and process are exposed to the owner.
	/// </summary>
	void release ();

	void process ();
}
