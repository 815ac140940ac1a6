// Stand-in for UnityEngine.Input (Unity 4 API): mouse and keys of a desktop player, set through Engine.setPointer/pressKey.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Input
	{
		static Vector3 pos, nextPos;
		static bool next, held, down, up;
		static HashSet<KeyCode> pending = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get { return pos; } }

		public static bool GetMouseButton( int button ) { return button == 0 && held; }
		public static bool GetMouseButtonDown( int button ) { return button == 0 && down; }
		public static bool GetMouseButtonUp( int button ) { return button == 0 && up; }

		public static bool GetKey( KeyCode k ) { return k == KeyCode.Mouse0 ? held : keys.Contains( k ); }
		public static bool GetKeyDown( KeyCode k ) { return k == KeyCode.Mouse0 ? down : keysDown.Contains( k ); }
		public static bool GetKeyUp( KeyCode k ) { return k == KeyCode.Mouse0 ? up : keysUp.Contains( k ); }

		internal static void point( float x, float y, bool pressed )
		{
			nextPos = new Vector3( x, y, 0f );
			next = pressed;
		}

		internal static void press( KeyCode k ) { pending.Add( k ); }

		// edges of this frame: a key pressed before the frame is down and held during it, up during the next one
		internal static void advance()
		{
			keysUp = new HashSet<KeyCode>( keys );
			keysUp.ExceptWith( pending );
			keysDown = new HashSet<KeyCode>( pending );
			keysDown.ExceptWith( keys );
			keys = pending;
			pending = new HashSet<KeyCode>();
			down = next && !held;
			up = !next && held;
			held = next;
			pos = nextPos;
		}

		internal static void reset()
		{
			pos = nextPos = Vector3.zero;
			next = held = down = up = false;
			pending.Clear();
			keys.Clear();
			keysDown.Clear();
			keysUp.Clear();
		}
	}
}
