// Stand-in for UnityEngine.AndroidJavaObject (Unity 4 API): a Java object, played by the loaded class of the same full name (stubs/JavaPlugins).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		static HashSet<string> told = new HashSet<string>();
		static Dictionary<string, Type> types = new Dictionary<string, Type>();
		string className;
		Type type;
		object instance;

		// a class "a.b.C" is the loaded type named exactly a.b.C, made with the args
		public AndroidJavaObject( string className, params object[] args )
		{
			bind( className );
			if ( type != null && !type.IsAbstract )
				instance = Activator.CreateInstance( type, args );
		}

		protected AndroidJavaObject() {}

		protected void bind( string name )
		{
			className = name;
			if ( !types.TryGetValue( name, out type ) )
			{
				foreach ( Assembly assembly in AppDomain.CurrentDomain.GetAssemblies() )
					if ( ( type = assembly.GetType( name ) ) != null )
						break;
				types[ name ] = type;
			}
		}

		public void Call( string methodName, params object[] args ) { call<object>( methodName, args ); }
		public T Call<T>( string methodName, params object[] args ) { return call<T>( methodName, args ); }
		public void CallStatic( string methodName, params object[] args ) { call<object>( methodName, args ); }
		public T CallStatic<T>( string methodName, params object[] args ) { return call<T>( methodName, args ); }

		public void Dispose() {}

		// the public method (static or instance) of that name and argument count; none: logged once, default answer
		T call<T>( string methodName, object[] args )
		{
			MethodInfo method = null;
			if ( type != null )
				foreach ( MethodInfo m in type.GetMethods( BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance ) )
					if ( m.Name == methodName && m.GetParameters().Length == args.Length )
						method = m;
			if ( method == null )
			{
				if ( told.Add( className + "." + methodName ) )
					Console.Out.WriteLine( "AndroidJava: " + className + "." + methodName + " has no plugin" );
				return default( T );
			}
			object result = null;
			try
			{
				result = method.Invoke( method.IsStatic ? null : instance, args );
			}
			catch ( TargetInvocationException e )
			{
				ExceptionDispatchInfo.Capture( e.InnerException ).Throw();
			}
			if ( result == null || typeof( T ) == typeof( object ) )
				return default( T );
			return result is T ? (T)result : (T)Convert.ChangeType( result, typeof( T ) );
		}
	}
}
