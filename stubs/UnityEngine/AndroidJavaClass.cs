// Stand-in for UnityEngine.AndroidJavaClass (Unity 4 API): a Java class, for its static methods (the loaded class of the same full name).
namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass( string className ) { bind( className ); }
	}
}
