using UnityEngine;
using System.Collections.Generic;

// the working set of files, loaded asynchronously, keyed by the replaced name with its options
public class CResourcesMgr : CObject
{
	Dictionary<string, CResource> cache = new Dictionary<string, CResource>();
	Dictionary<string, WWW> loads = new Dictionary<string, WWW>();
	int total;
	const int LOADS_PER_FRAME = 2;
	
	public override void release()
	{
		stop();
		base.release();
	}
	
	// loads the files that are missing, releases the cached ones that are not in the list
	public void cacheFiles( LinkedList<string> names )
	{
		HashSet<string> keys = new HashSet<string>();
		foreach ( string name in names )
			keys.Add( Pather.getReplaceFileName( name ) );
		foreach ( string key in new List<string>( cache.Keys ) )
		{
			if ( keys.Contains( key ) )
				continue;
			cache[ key ].release();
			cache.Remove( key );
		}
		foreach ( string key in new List<string>( loads.Keys ) )
		{
			if ( keys.Contains( key ) )
				continue;
			loads[ key ].Dispose();
			loads.Remove( key );
		}
		foreach ( string key in keys )
			if ( !cache.ContainsKey( key ) && !loads.ContainsKey( key ) )
				loads.Add( key, new WWW( Platform.getWWWLocalPrefix() + Pather.getLocalPath( key ) ) );
		total = keys.Count;
	}
	
	// every frame: takes a few finished loads (a failed one becomes an empty resource), so the loading screen shows the progress
	public void process()
	{
		int taken = 0;
		foreach ( string key in new List<string>( loads.Keys ) )
		{
			WWW www = loads[ key ];
			if ( !www.isDone )
				continue;
			cache.Add( key, new CResource( www, key ) );
			www.Dispose();
			loads.Remove( key );
			if ( ++taken == LOADS_PER_FRAME )
				return;
		}
	}
	
	public bool isCacheDone(){ return loads.Count == 0; }
	public float getCacheProgress(){ return total == 0 ? 1 : (float)( total - loads.Count ) / total; }
	public bool isLoading( string name ){ return loads.ContainsKey( Pather.getReplaceFileName( name ) ); }
	
	// a file past the working set is loaded at once (CMrBot's Refresh opens the level the store has moved to)
	public CResource getResource( string name )
	{
		string key = Pather.getReplaceFileName( name );
		CResource resource;
		if ( cache.TryGetValue( key, out resource ) )
			return resource;
		if ( loads.ContainsKey( key ) )
		{
			error( "Not loaded yet: " + key );
			return new CResource( key );
		}
		WWW www = new WWW( Platform.getWWWLocalPrefix() + Pather.getLocalPath( key ) );
		cache.Add( key, resource = new CResource( www, key ) );
		www.Dispose();
		return resource;
	}
	
	// aborts the loads and drops the cache
	public void stop()
	{
		foreach ( WWW www in loads.Values )
			www.Dispose();
		foreach ( CResource resource in cache.Values )
			resource.release();
		loads.Clear();
		cache.Clear();
		total = 0;
	}
}
