// Stand-in for UnityEngine.GUI (Unity 4 API): immediate-mode controls that log their text; Engine.pressGui/typeText drive them.
namespace UnityEngine
{
	public sealed class GUI
	{
		public delegate void WindowFunction( int id );

		static GUISkin current;
		static string pressed, typed;
		static int fields, lastFields, focus;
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

		// the field clicked last (by its order in the pass; the first one until a click or a change of layout) has the focus
		// and gets the typed text
		public static string TextField( Rect position, string text )
		{
			Vector3 m = Input.mousePosition;
			if ( Input.GetMouseButtonDown( 0 ) && new Rect( origin.x + position.x, origin.y + position.y, position.width, position.height ).Contains( new Vector2( m.x, Screen.height - m.y ) ) )
				focus = fields;
			if ( fields++ == focus )
				text += typed;
			record( position, text );
			return text;
		}

		internal static void reset()
		{
			begin( null, null );
			focus = lastFields = 0;
		}

		internal static void begin( string press, string type )
		{
			// after a pass that drew another number of fields than the one before, the focus goes back to the first
			if ( fields != 0 )
			{
				if ( fields != lastFields )
					focus = 0;
				lastFields = fields;
			}
			pressed = press;
			typed = type;
			fields = 0;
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
