using UnityEngine;
using System.Collections.Generic;

// sounds on a pool of audio sources, clips from the cached SOUND resources;
// a sound waits in the queue while its file loads or no source is free
public class CSoundsMgr : CObject
{
	const int SOURCES_COUNT = 16;
	
	public class CSource
	{
		public bool paused;
		AudioSource audio;
		
		public CSource( AudioSource _audio ){ audio = _audio; }
		public AudioSource getAudioSource(){ return audio; }
	}
	
	public class CQueue
	{
		public bool paused;
	}
	
	// CSound keeps its state protected: the manager sets it through this one
	class CSoundEx : CSound
	{
		public CSoundEx( string name, bool loop )
		{
			fileName = name;
			looped = loop;
			queue = new CQueue();
		}
		
		public CSource getSource(){ return source; }
		public CQueue getQueue(){ return queue; }
		
		public void play( CSource _source, AudioClip clip )
		{
			queue = null;
			source = _source;
			AudioSource audio = source.getAudioSource();
			audio.clip = clip;
			audio.loop = looped;
			audio.volume = getVolume();
			audio.Play();
		}
		
		public void detach()
		{
			queue = null;
			source = null;
		}
	}
	
	GameObject go;
	Stack<CSource> frees = new Stack<CSource>();
	LinkedList<CSoundEx> sounds = new LinkedList<CSoundEx>();
	bool enabled = true;
	
	public CSoundsMgr()
	{
		go = new GameObject( GetType().Name );
		for ( int i = 0; i < SOURCES_COUNT; ++i )
			frees.Push( new CSource( go.AddComponent<AudioSource>() ) );
	}
	
	public override void release()
	{
		stopAll();
		GameObject.Destroy( go );
		base.release();
	}
	
	public CSound playSound( string name ){ return start( name, false ); }
	public CSound loopSound( string name ){ return start( name, true ); }
	
	CSound start( string name, bool looped )
	{
		if ( !enabled )
			return new CSound();
		CSoundEx sound = new CSoundEx( name, looped );
		sounds.AddLast( sound );
		tryPlay( sound );
		return sound;
	}
	
	// a queued sound starts when its file is loaded and a source is free; a file that is not there drops it
	void tryPlay( CSoundEx sound )
	{
		if ( sound.getQueue().paused || frees.Count == 0 || Fwk.getResMgr().isLoading( sound.getFileName() ) )
			return;
		AudioClip clip = Fwk.getResMgr().getResource( sound.getFileName() ).getClip();
		if ( clip == null )
			_freeSound( sound );
		else
			sound.play( frees.Pop(), clip );
	}
	
	// every frame: starts the queued sounds, frees the sources that ended
	public void process()
	{
		LinkedListNode<CSoundEx> node = sounds.First;
		while ( node != null )
		{
			CSoundEx sound = node.Value;
			node = node.Next;
			if ( sound.getQueue() != null )
				tryPlay( sound );
			else if ( !sound.getSource().paused && !sound.getSource().getAudioSource().isPlaying )
				_freeSound( sound );
		}
	}
	
	public void _freeSound( CSound sound )
	{
		CSoundEx ex = sound as CSoundEx;
		if ( ex == null || !sounds.Remove( ex ) )
			return;
		CSource source = ex.getSource();
		if ( source != null )
		{
			source.getAudioSource().Stop();
			source.getAudioSource().clip = null;
			source.paused = false;
			frees.Push( source );
		}
		ex.detach();
	}
	
	void stopAll()
	{
		while ( sounds.Count > 0 )
			_freeSound( sounds.First.Value );
	}
	
	public bool isEnabled(){ return enabled; }
	
	public void setEnabled( bool _enabled )
	{
		enabled = _enabled;
		if ( !enabled )
			stopAll();
	}
}
