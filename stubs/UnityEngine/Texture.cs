// Stand-in for UnityEngine.Texture (Unity 4 API): base of textures: size, filtering and wrapping.
namespace UnityEngine
{
	public class Texture : Object
	{
		/// <summary>
		/// Always 0 here unless overridden, unlike Unity, which gives the real size.
		/// </summary>
		public virtual int width { get { return 0; } }
		public virtual int height { get { return 0; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
	}
}
