// Stands in for the Unity 4 engine (UnityEngine): AudioSource, AudioClip, AudioListener. No sound: state only.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public AudioClip() { }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		// Playing from Play (or PlayDelayed) until Stop.
		public bool isPlaying { get; internal set; }
		public void Play() { isPlaying = true; }
		public void PlayDelayed(float delay) { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public static class AudioListener
	{
		public static bool pause { get; set; }
		public static float volume { get; set; } = 1f;
	}
}
