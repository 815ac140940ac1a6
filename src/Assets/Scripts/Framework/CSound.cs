/*
 * Handle to a sound bound either to a queue or to an audio source owned by CSoundsMgr, with the
 * queue taking precedence in every query. Pause, resume and the paused state use the queue's flag
 * when there is a queue, otherwise the source's flag and its AudioSource. stop hands the sound
 * back to the manager through _freeSound. Volume is kept here and pushed to the source, if any,
 * when it is set.
 */
using UnityEngine;

public class CSound
{
	protected CSoundsMgr.CSource source;
	protected CSoundsMgr.CQueue queue;
	
	protected string fileName;
	
	protected bool looped;
	
	float volume;
	
	public CSound(){ volume = 1; }
	
	public bool isPlaying()
	{
		// A sound held in a queue counts as playing even while paused.
		if ( queue != null )
			return true;
		
		if ( source != null )
			return source.getAudioSource().isPlaying;
		
		return false;
	}
	
	public bool isLooped() { return looped; }
	
	public void stop()
	{
		Fwk.getSndMgr()._freeSound( this );
	}
	
	public void pause()
	{
		if ( queue != null )
			queue.paused = true;
		else if ( source != null )
		{
			source.paused =	true;
			source.getAudioSource().Pause();
		}
	}
	
	public bool isPaused()
	{
		if ( queue != null )
			return queue.paused;
		
		if ( source != null )
			return source.paused;
		
		return false;
	}
	
	public void resume()
	{
		if ( queue != null )
			queue.paused = false;
		else if ( source != null )
		{
			source.paused = false;
			source.getAudioSource().Play();
		}
	}
	
	public string getFileName(){ return fileName; }
	
	public float getVolume() { return volume; }
	public void setVolume( float _volume )
	{
		volume = _volume;
		// Without a source the volume is only stored; the queue is not touched.
		if ( source != null )
			source.getAudioSource().volume = volume;
	}
}
