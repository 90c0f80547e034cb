// Stand-in for Unity's AudioClip and AudioSource: no sound is made; a source only knows whether
// it was told to play, and which clip it last played as a one-shot.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get { return 0f; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public bool playOnAwake { get; set; } = true;
		public bool mute { get; set; }
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;

		// Set by Play, cleared by Stop and Pause; one-shots leave it as it is.
		public bool isPlaying { get; private set; }

		// Stand-in only: the clip of the last PlayOneShot.
		public AudioClip lastOneShot { get; private set; }

		public void Play() { isPlaying = true; }

		public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }

		public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShot = clip; }

		public void Stop() { isPlaying = false; }

		public void Pause() { isPlaying = false; }
	}
}
