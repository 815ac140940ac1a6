// Stand-in for UnityEngine.GUI (Unity 4 API): immediate-mode controls that log their text; Engine.pressGui/typeText drive them.
namespace UnityEngine
{
	public sealed class GUI
	{
		public delegate void WindowFunction( int id );

		static GUISkin current;
		static string pressed, typed;
		static bool fieldSeen;
		static Vector2 origin;

		// null gives back the default skin
		public static GUISkin skin
		{
			get { return current ?? ( current = new GUISkin() ); }
			set { current = value; }
		}

		public static Rect Window( int id, Rect clientRect, WindowFunction func, string text )
		{
			record( clientRect, text );
			Vector2 old = origin;
			origin = new Vector2( clientRect.x, clientRect.y );
			try
			{
				func( id );
			}
			finally
			{
				origin = old;
			}
			return clientRect;
		}

		public static void Box( Rect position, string text ) { record( position, text ); }
		public static void Label( Rect position, string text ) { record( position, text ); }

		public static bool Button( Rect position, string text )
		{
			record( position, text );
			if ( pressed == null || text != pressed )
				return false;
			pressed = null;
			return true;
		}

		// the first field drawn in a pass has the focus and gets the typed text
		public static string TextField( Rect position, string text )
		{
			if ( !fieldSeen )
			{
				fieldSeen = true;
				text += typed;
			}
			record( position, text );
			return text;
		}

		internal static void begin( string press, string type )
		{
			pressed = press;
			typed = type;
			fieldSeen = false;
			origin = Vector2.zero;
		}

		// GUI rects are top-left based; the draw log is bottom-left like the screen
		static void record( Rect r, string text )
		{
			if ( !string.IsNullOrEmpty( text ) )
				Engine.record( "GUI:" + text, new Rect( origin.x + r.x, Screen.height - origin.y - r.y - r.height, r.width, r.height ) );
		}
	}
}
