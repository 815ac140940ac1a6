using UnityEngine;

// one looped track on a source of its own, loaded past the cache: stream() loads ahead, loop() plays (loading if needed)
public class CMusicMgr : CObject
{
	const float FADE_TIME = 1.0f;
	
	GameObject go;
	AudioSource audio;
	bool enabled = true;
	string name;		// the track loaded or loading
	CLoader loader;
	CResource track;
	string playing;		// the track looped (played once loaded)
	bool fading;
	
	public CMusicMgr()
	{
		go = new GameObject( GetType().Name );
		audio = go.AddComponent<AudioSource>();
	}
	
	public override void release()
	{
		drop();
		GameObject.Destroy( go );
		base.release();
	}
	
	public void stream( string _name )
	{
		if ( enabled )
			load( _name );
	}
	
	// true also when disabled or the file failed
	public bool isStreamEnded(){ return loader == null; }
	
	// no restart if the track already plays
	public void loop( string _name )
	{
		if ( !enabled || ( _name == playing && !fading ) )
			return;
		load( _name );
		playing = _name;
		fading = false;
		if ( loader == null )
			play();
	}
	
	// fades the track out
	public void silence(){ fading = playing != null; }
	
	public void stop(){ drop(); }
	
	public bool isEnabled(){ return enabled; }
	
	public void setEnabled( bool _enabled )
	{
		enabled = _enabled;
		if ( !enabled )
			drop();
	}
	
	public void process()
	{
		if ( loader != null && loader.isDone() )
		{
			track = loader.makeResource();
			loader.release();
			loader = null;
			if ( playing == name )
				play();
		}
		if ( fading )
		{
			audio.volume -= Timer.delta / FADE_TIME;
			if ( audio.volume <= 0 )
			{
				audio.Stop();
				fading = false;
				playing = null;
			}
		}
	}
	
	void load( string _name )
	{
		if ( _name == name )
			return;
		drop();
		name = _name;
		loader = new CLoader( name );
	}
	
	void play()
	{
		audio.Stop();
		audio.clip = track.getClip();
		audio.loop = true;
		audio.volume = 1;
		audio.Play();
	}
	
	void drop()
	{
		audio.Stop();
		audio.clip = null;
		if ( loader != null )
			loader.release();
		if ( track != null )
			track.release();
		loader = null;
		track = null;
		name = playing = null;
		fading = false;
	}
}
