// Stand-in for UnityEngine.AudioSource (Unity 4 API): plays nothing but keeps the play state in real (unscaled) time.
namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public float pitch = 1f;

		bool playing, paused;
		float offset, startedAt;

		float elapsed { get { return playing ? offset + ( Time.realtimeSinceStartup - startedAt ) * pitch : offset; } }

		// a clip that is not looped stops by itself after its length
		public bool isPlaying { get { return playing && clip != null && ( loop || elapsed < clip.length ); } }

		// Play after Pause resumes where it paused, as in Unity 4
		public void Play()
		{
			if ( clip == null )
				return;
			if ( !paused )
				offset = 0f;
			startedAt = Time.realtimeSinceStartup;
			playing = true;
			paused = false;
		}

		public void Pause()
		{
			if ( !playing )
				return;
			offset = elapsed;
			playing = false;
			paused = true;
		}

		public void Stop()
		{
			playing = paused = false;
			offset = 0f;
		}
	}
}
