// Stand-in for UnityEngine.Debug (Unity 4 API): the log, written to standard output.
using System;

namespace UnityEngine
{
	public sealed class Debug
	{
		public static void Log( object message ) { Console.Out.WriteLine( message ); }
		public static void LogWarning( object message ) { Console.Out.WriteLine( message ); }
		public static void LogError( object message ) { Console.Out.WriteLine( message ); }
		public static void LogException( Exception exception ) { Console.Out.WriteLine( exception ); }
	}
}
