// Stand-in for UnityEngine.AndroidJavaObject (Unity 4 API): a Java object; no plugin answers yet, so calls return default.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		static HashSet<string> told = new HashSet<string>();
		string className;

		public AndroidJavaObject( string className, params object[] args ) { this.className = className; }

		public void Call( string methodName, params object[] args ) { call<object>( methodName, args ); }
		public T Call<T>( string methodName, params object[] args ) { return call<T>( methodName, args ); }
		public void CallStatic( string methodName, params object[] args ) { call<object>( methodName, args ); }
		public T CallStatic<T>( string methodName, params object[] args ) { return call<T>( methodName, args ); }

		public void Dispose() {}

		T call<T>( string methodName, object[] args )
		{
			if ( told.Add( className + "." + methodName ) )
				Console.Out.WriteLine( "AndroidJava: " + className + "." + methodName + " has no plugin" );
			return default( T );
		}
	}
}
