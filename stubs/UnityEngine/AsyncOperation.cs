// Stands in for UnityEngine.AsyncOperation: a scene load or unload a coroutine can wait for.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_bDone;

		internal AsyncOperation(bool bDone) { m_bDone = bDone; }

		public bool isDone { get { return m_bDone; } }

		public float progress { get { return m_bDone ? 1f : 0f; } }
	}
}
