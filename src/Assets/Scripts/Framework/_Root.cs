/*
 * Entry component whose Awake starts the framework with CGame and CUserConfig as its types,
 * sending any startup exception to Fwk.makeException.
 */
using UnityEngine;

public class _Root : MonoBehaviour
{
	void Awake()
	{
		try
		{
			Fwk.startInit( typeof( CGame ), typeof( CUserConfig ) );
		}
		catch ( System.Exception exception )
		{
			Fwk.makeException( exception );
		}
	}
}
