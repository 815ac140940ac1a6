// Stand-in for UnityEngine.GameObject (Unity 4 API): a named holder of components, known to the Engine's frame loop.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		Transform trans;

		public string tag = "Untagged";
		public Transform transform { get { return trans; } }

		public GameObject() : this( "New Game Object" ) {}
		public GameObject( string name )
		{
			this.name = name;
			Engine.gameObjects.Add( this );
			trans = AddComponent<Transform>();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent( typeof( T ) ); }
		public Component AddComponent( Type type )
		{
			Component c = (Component)Activator.CreateInstance( type, true );
			c.gameObject = this;
			components.Add( c );
			if ( c is MonoBehaviour )
				Engine.send( (MonoBehaviour)c, "Awake" );
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent( typeof( T ) ); }
		public Component GetComponent( Type type )
		{
			foreach ( Component c in components )
				if ( !c.destroyed && type.IsInstanceOfType( c ) )
					return c;
			return null;
		}

		/// <summary>
		/// Its scripts get no OnDestroy message here, unlike Unity, which sends one to each script
		/// on the destroyed object.
		/// </summary>
		internal override void onDestroy()
		{
			foreach ( Component c in components.ToArray() )
				c.destroyed = true;
			components.Clear();
			Engine.gameObjects.Remove( this );
			base.onDestroy();
		}
	}
}
