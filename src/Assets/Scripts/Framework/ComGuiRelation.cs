/*
 * Unity component that forwards OnGUI to callObject and hands any exception to Fwk.makeException
 * instead of letting it leave the GUI pass.
 */
using UnityEngine;

public class ComGuiRelation : MonoBehaviour
{
	public CRelator callObject;
	
	void Start(){}
    void Update(){}
	
	void OnGUI()
	{
		try
		{
			callObject.onGui();
		}
		catch( System.Exception exception )
		{
			Fwk.makeException( exception );
		}
	}
}
