/*
 * Unity component that forwards application pause, quit, post-render and update callbacks to
 * callObject, each only when its rel flag is set. Only the update call is wrapped, so its
 * exceptions go to Fwk.makeException while exceptions in the other callbacks leave the callback.
 */
using UnityEngine;

public class ComRelations : MonoBehaviour
{
	public CRelator callObject;
	public bool relUpdate;
	public bool relQuit;
	public bool relPause;
	public bool relPostRender;
	
	void Start(){}
	
	void OnApplicationPause( bool pause )
	{
		if ( relPause )
			callObject.onPause( pause );
	}
	
	void OnApplicationQuit()
	{
		if ( relQuit )
			callObject.onQuit();
	}
	
	void OnPostRender()
	{
		if ( relPostRender )
			callObject.onPostRender();
	}
	
	void Update()
	{
		try
		{
			if ( relUpdate )
				callObject.onUpdate();
		}
		catch( System.Exception exception )
		{
			Fwk.makeException( exception );
		}
	}
}
