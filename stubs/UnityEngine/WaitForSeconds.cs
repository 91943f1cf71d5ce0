// Stands in for UnityEngine.WaitForSeconds: a coroutine waits this many seconds of game time.
namespace UnityEngine
{
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_fSeconds;

		public WaitForSeconds(float seconds) { m_fSeconds = seconds; }
	}
}
