using UnityEngine;

// one file loaded asynchronously past the cache
public class CLoader
{
	string name;
	WWW www;
	
	public CLoader( string _name )
	{
		name = Pather.getReplaceFileName( _name );
		www = new WWW( Platform.getWWWLocalPrefix() + Pather.getLocalPath( name ) );
	}
	
	// true also when the file failed
	public bool isDone(){ return www == null || www.isDone; }
	
	public CResource makeResource(){ return www == null ? new CResource( name ) : new CResource( www, name ); }
	
	public void release()
	{
		if ( www == null )
			return;
		www.Dispose();
		www = null;
	}
}
