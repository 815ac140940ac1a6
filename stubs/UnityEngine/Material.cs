// Stand-in for UnityEngine.Material (Unity 4 API): shader, colour and main texture; SetPass picks it for DrawMeshNow.
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public class Material : Object
	{
		internal static Material current;

		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }

		public Material( Shader shader ) { this.shader = shader; }

		// ShaderLab source: the shader is named by its 'Shader "name"' line
		public Material( string contents )
		{
			Match m = Regex.Match( contents, "Shader\\s*\"([^\"]*)\"" );
			shader = new Shader( m.Success ? m.Groups[ 1 ].Value : "" );
		}

		public bool SetPass( int pass )
		{
			current = this;
			return true;
		}
	}
}
