// Stand-in for UnityEngine.Component (Unity 4 API): a part of a GameObject.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } internal set { go = value; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public Component GetComponent( Type type ) { return go.GetComponent( type ); }

		internal override void onDestroy()
		{
			if ( this is Transform )
			{
				Debug.LogError( "Can't destroy Transform component of '" + go.name + "'." );
				return;
			}
			go.components.Remove( this );
			base.onDestroy();
		}
	}
}
