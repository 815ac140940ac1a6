/*
 * Holds a sprite name, a texture name and five integer animation fields for one viewer entry, all
 * filled by its constructor.
 */
using UnityEngine;

public class SViewerData
{
	public string spriteName;
	public string texName;
	public int stayAnim;
	public int stayRandomAnim;
	public int happyAnim;
	public int sorrowAnim;
	public int waveAnim;
	/// <summary>
	/// The parameter order differs from the field order: stayRandomAnim comes after sorrowAnim, so
	/// callers must follow this list.
	/// </summary>
	public SViewerData(string _spriteName, string _texName, int _stayAnim, int _happyAnim, int _sorrowAnim, int _stayRandomAnim, int _waveAnim)
	{
		this.spriteName = _spriteName;	
		this.texName = _texName;	
		this.stayAnim = _stayAnim;	
		this.happyAnim = _happyAnim;	
		this.sorrowAnim = _sorrowAnim;	
		this.stayRandomAnim = _stayRandomAnim;	
		this.waveAnim= _waveAnim;	
	}
}
