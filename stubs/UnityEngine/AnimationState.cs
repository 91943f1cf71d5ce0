// Stands in for the Unity engine's AnimationState: plays once, length / speed seconds of game time.
namespace UnityEngine
{
	public class AnimationState
	{
		private bool m_bPlaying;
		private float m_fStartTime;

		public float length => 1f;
		public float speed { get; set; } = 1f;

		internal void Start(float fStartTime)
		{
			m_bPlaying = true;
			m_fStartTime = fStartTime;
		}

		internal void Stop()
		{
			m_bPlaying = false;
		}

		// With speed 0 (or below) the state never ends.
		internal float EndTime() => speed > 0f ? m_fStartTime + length / speed : float.MaxValue;

		internal bool IsPlaying() => m_bPlaying && Time.time < EndTime();
	}
}
