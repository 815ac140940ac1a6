// Stand-in for UnityEngine.KeyCode (Unity 4 API): the keys the game names, with Unity's values.
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27, Alpha1 = 49, Alpha2, Alpha3, Alpha4, BackQuote = 96,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert,
		Mouse0 = 323, Mouse1
	}
}
