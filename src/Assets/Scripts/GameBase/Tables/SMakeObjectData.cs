/*
 * Bundles a data name with a runtime System.Type as one value-type pair.
 */
using UnityEngine;

public struct SMakeObjectData 
{
	public string dataName;
	public System.Type type;
	public SMakeObjectData(string _dataName, System.Type _type)
	{
		dataName = _dataName;
		type = _type;
	}
}
