// Stand-in for UnityEngine.Component (Unity 4 API): a part of a GameObject.
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } internal set { go = value; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }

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
