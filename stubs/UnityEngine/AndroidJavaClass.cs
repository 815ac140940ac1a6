// Stand-in for UnityEngine.AndroidJavaClass (Unity 4 API): a Java class, for its static methods.
namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass( string className ) : base( className ) {}
	}
}
