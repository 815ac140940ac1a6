// Stand-in for UnityEngine.UnityException (Unity 4 API): what the engine throws on a misuse.
using System;

namespace UnityEngine
{
	public class UnityException : Exception
	{
		public UnityException( string message ) : base( message ) {}
	}
}
