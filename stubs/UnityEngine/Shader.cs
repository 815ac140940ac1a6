// Stand-in for UnityEngine.Shader (Unity 4 API): a named shader; nothing is compiled.
namespace UnityEngine
{
	public sealed class Shader : Object
	{
		internal Shader( string name ) { this.name = name; }

		public static Shader Find( string name ) { return new Shader( name ); }
	}
}
