// Stands in for the Unity engine's AudioSource: nothing is heard; it keeps its settings, and it
// plays from Play until Stop or Pause, or, unless it loops, until its clip has run its length
// (divided by pitch) in game time. Defaults are Unity's.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		private bool m_bPlaying;
		private float m_fEndTime;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public float pan { get; set; }
		public float panLevel { get; set; } = 1f;
		public float spread { get; set; }
		public int priority { get; set; } = 128;
		public float dopplerLevel { get; set; } = 1f;
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public AudioRolloffMode rolloffMode { get; set; }
		public AudioVelocityUpdateMode velocityUpdateMode { get; set; }
		public bool bypassEffects { get; set; }
		public bool ignoreListenerPause { get; set; }
		public bool ignoreListenerVolume { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get; set; }
		public int timeSamples { get; set; }

		public bool isPlaying => m_bPlaying && (loop || Time.time < m_fEndTime);

		public void Play()
		{
			m_bPlaying = clip != null;
			m_fEndTime = m_bPlaying ? Time.time + clip.length / System.Math.Abs(pitch) : 0f;
		}

		public void Pause()
		{
			m_bPlaying = false;
		}

		public void Stop()
		{
			m_bPlaying = false;
		}

		// One-shot sounds leave the source's own state alone.
		public void PlayOneShot(AudioClip clip) { }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}
}
