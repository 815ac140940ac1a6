// Stand-in for UnityEngine.GUISkin (Unity 4 API): the look of OnGUI controls; nothing is drawn, so it holds nothing.
namespace UnityEngine
{
	public sealed class GUISkin : Object
	{
	}
}
