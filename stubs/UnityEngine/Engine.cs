// Stand-in for Unity's player loop (no Unity type of that name): the frame loop, input and draw log that tests and the host drive.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public class CDrawn
		{
			public string texture;
			public Rect rect;
		}

		public static float frameDelta = 1f / 30f;

		internal static List<GameObject> gameObjects = new List<GameObject>();
		internal static List<string> urls = new List<string>();
		static List<Object> toDestroy = new List<Object>();
		static List<CDrawn> drawing = new List<CDrawn>(), drawn = new List<CDrawn>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static string pressedGui, typedText, savePath;

		public static bool isQuitRequested { get; internal set; }

		public static string persistentDataPath
		{
			get { return savePath ?? Path.Combine( Directory.GetCurrentDirectory(), "save" ); }
			set { savePath = value; }
		}

		// one frame: Start/Update, cameras in depth order (queued meshes, OnPostRender), OnGUI, then deferred destroys
		public static void frame()
		{
			Time.advance( frameDelta );
			Input.advance();
			drawing = new List<CDrawn>();
			List<MonoBehaviour> all = scripts();
			foreach ( MonoBehaviour s in all )
			{
				if ( !s.destroyed && s.enabled && !s.started )
				{
					s.started = true;
					// Only a Start method returning void is found by send, so a Start that returns
					// IEnumerator never runs here, while Unity runs it as a coroutine.
					send( s, "Start" );
				}
			}
			foreach ( MonoBehaviour s in all )
				if ( !s.destroyed && s.enabled && s.started )
					send( s, "Update" );
			foreach ( Camera cam in cameras().OrderBy( c => c.depth ).ToList() )
			{
				if ( cam.destroyed || !cam.enabled )
					continue;
				Camera.current = cam;
				Graphics.render( cam );
				foreach ( Component c in cam.gameObject.components.ToArray() )
					if ( c is MonoBehaviour && !c.destroyed && ( (MonoBehaviour)c ).enabled )
						send( (MonoBehaviour)c, "OnPostRender" );
				Camera.current = null;
			}
			Graphics.clear();
			GUI.begin( pressedGui, typedText );
			pressedGui = typedText = null;
			// OnGUI runs once per frame here, with no event phases; Unity calls it several times
			// per frame, once for each GUI event such as layout and repaint.
			foreach ( MonoBehaviour s in scripts() )
				if ( !s.destroyed && s.enabled )
					send( s, "OnGUI" );
			GUI.begin( null, null );
			// Destroy requests take effect only here, after rendering and OnGUI, so a destroyed
			// object is still drawn that frame; Unity destroys such objects after the Update loop
			// and before rendering.
			while ( toDestroy.Count > 0 )
			{
				Object[] list = toDestroy.ToArray();
				toDestroy.Clear();
				foreach ( Object o in list )
					Object.DestroyImmediate( o );
			}
			drawn = drawing;
		}

		public static void frames( int n )
		{
			for ( int i = 0; i < n; ++i )
				frame();
		}

		public static void setPointer( float x, float y, bool pressed ) { Input.point( x, y, pressed ); }
		public static void pressKey( KeyCode k ) { Input.press( k ); }
		public static void pressGui( string label ) { pressedGui = label; }
		public static void typeText( string text ) { typedText = text; }

		public static void pause( bool paused )
		{
			foreach ( MonoBehaviour s in scripts() )
				if ( !s.destroyed )
					send( s, "OnApplicationPause", paused );
		}

		public static void quit()
		{
			foreach ( MonoBehaviour s in scripts() )
				if ( !s.destroyed )
					send( s, "OnApplicationQuit" );
		}

		public static void reset()
		{
			foreach ( GameObject go in gameObjects.ToArray() )
				Object.DestroyImmediate( go );
			toDestroy.Clear();
			Time.reset();
			Input.reset();
			GUI.reset();
			Graphics.clear();
			pressedGui = typedText = null;
			drawing = new List<CDrawn>();
			drawn = new List<CDrawn>();
			urls.Clear();
			isQuitRequested = false;
			Camera.current = null;
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}

		public static List<CDrawn> getDrawn() { return drawn; }
		public static List<string> getOpenedUrls() { return urls; }

		internal static void record( string texture, Rect rect ) { drawing.Add( new CDrawn { texture = texture, rect = rect } ); }
		internal static void destroyLater( Object o ) { toDestroy.Add( o ); }

		internal static List<Camera> cameras()
		{
			List<Camera> list = new List<Camera>();
			foreach ( GameObject go in gameObjects )
				foreach ( Component c in go.components )
					if ( c is Camera && !c.destroyed )
						list.Add( (Camera)c );
			return list;
		}

		static List<MonoBehaviour> scripts()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach ( GameObject go in gameObjects )
				foreach ( Component c in go.components )
					if ( c is MonoBehaviour )
						list.Add( (MonoBehaviour)c );
			return list;
		}

		// Unity finds message methods by name, public or private, declared anywhere below MonoBehaviour
		internal static void send( MonoBehaviour s, string message, params object[] args )
		{
			MethodInfo m;
			if ( !methods.TryGetValue( ( s.GetType(), message ), out m ) )
			{
				for ( Type t = s.GetType(); m == null && t != typeof( MonoBehaviour ); t = t.BaseType )
					m = t.GetMethods( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly )
						.FirstOrDefault( x => x.Name == message && x.ReturnType == typeof( void ) && x.GetParameters().Length == args.Length );
				methods[ ( s.GetType(), message ) ] = m;
			}
			if ( m == null )
				return;
			try
			{
				if ( args.Length == 0 )
					( (Action)m.CreateDelegate( typeof( Action ), s ) )();
				else
					( (Action<bool>)m.CreateDelegate( typeof( Action<bool> ), s ) )( (bool)args[ 0 ] );
			}
			catch ( Exception e )
			{
				Debug.LogException( e );
			}
		}
	}
}
