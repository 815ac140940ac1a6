// Stand-in for UnityEngine.TextureFormat, TextureWrapMode and FilterMode (Unity 4 API), with Unity's values.
namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
	public enum FilterMode { Point = 0, Bilinear = 1 }
}
