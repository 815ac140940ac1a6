// Stand-in for UnityEngine.Object (Unity 4 API): base of engine objects; a destroyed object compares equal to null.
namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objName = "";

		public virtual string name { get { return objName; } set { objName = value; } }

		// Unity destroys at the end of the frame
		public static void Destroy( Object obj )
		{
			if ( !isNull( obj ) )
				Engine.destroyLater( obj );
		}
		public static void DestroyImmediate( Object obj ) { DestroyImmediate( obj, false ); }
		/// <summary>
		/// Here allowDestroyingAssets is ignored and any object is destroyed, while Unity refuses
		/// to destroy assets unless it is true.
		/// </summary>
		public static void DestroyImmediate( Object obj, bool allowDestroyingAssets )
		{
			if ( !isNull( obj ) )
				obj.onDestroy();
		}

		internal virtual void onDestroy() { destroyed = true; }

		static bool isNull( Object o ) { return ReferenceEquals( o, null ) || o.destroyed; }

		public static bool operator ==( Object a, Object b )
		{
			bool an = isNull( a ), bn = isNull( b );
			return an || bn ? an && bn : ReferenceEquals( a, b );
		}
		public static bool operator !=( Object a, Object b ) { return !( a == b ); }
		public override bool Equals( object o ) { return o is Object ? this == (Object)o : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
	}
}
