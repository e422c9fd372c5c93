// Stands in for the Unity engine: audio (AudioSource, AudioListener, AudioClip). Nothing is heard; sources keep their settings and play state.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		internal AudioClip() { }
	}

	public sealed class AudioListener : Behaviour
	{
		static AudioListener() { Host.Resetting += () => volume = 1f; }
		public static float volume { get; set; } = 1f;
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool ignoreListenerVolume { get; set; }
		public float maxDistance { get; set; } = 500f;
		// True from Play until Stop: clips have no length here, so nothing ends by itself.
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { }
	}
}
