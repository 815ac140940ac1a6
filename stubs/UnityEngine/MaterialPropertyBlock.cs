// Stand-in for UnityEngine.MaterialPropertyBlock (Unity 4 API): per-draw overrides; only the main texture shows in the draw log.
namespace UnityEngine
{
	public sealed class MaterialPropertyBlock
	{
		internal Texture mainTexture;

		public void SetColor( string name, Color value ) {}

		public void SetTexture( string name, Texture value )
		{
			if ( name == "_MainTex" )
				mainTexture = value;
		}

		public void Clear() { mainTexture = null; }
	}
}
