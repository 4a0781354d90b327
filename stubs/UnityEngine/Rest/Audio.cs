// Stands in for UnityEngine.AudioClip and UnityEngine.AudioSource. No sound is made: a source holds its clip,
// volume and mute, and counts as playing for the clip's length in game time (blank clips last 0 s).
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		// Length in seconds; placeholder clips carry no samples.
		internal float length;

		public AudioClip()
		{
		}
	}

	public sealed class AudioSource : Behaviour
	{
		private float playingUntil = float.NegativeInfinity;

		public AudioSource()
		{
			volume = 1f;
		}

		public AudioClip clip { get; set; }
		public float volume { get; set; }
		public bool mute { get; set; }

		public bool isPlaying
		{
			get { return Time.time < playingUntil; }
		}

		public void Play()
		{
			Begin(clip);
		}

		public void PlayOneShot(AudioClip clip)
		{
			Begin(clip);
		}

		private void Begin(AudioClip playClip)
		{
			float length = playClip != null ? playClip.length : 0f;
			playingUntil = Mathf.Max(playingUntil, Time.time + length);
		}
	}
}
