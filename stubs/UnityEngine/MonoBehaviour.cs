// Stand-in for UnityEngine.MonoBehaviour (Unity 4 API): a script; the Engine sends it its messages.
using System;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public static void print( object message ) { Console.Out.WriteLine( message ); }
	}
}
