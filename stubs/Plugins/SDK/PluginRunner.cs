// Stand-in helper (no SDK of its own): a kept-alive MonoBehaviour that runs the SDK stand-ins' delayed answers as coroutines.
using System.Collections;
using UnityEngine;

public class PluginRunner : MonoBehaviour
{
	private static PluginRunner m_pRunner;

	public static void Run(IEnumerator pRoutine)
	{
		if (m_pRunner == null)
		{
			GameObject go = new GameObject("PluginRunner");
			DontDestroyOnLoad(go);
			m_pRunner = go.AddComponent<PluginRunner>();
		}
		m_pRunner.StartCoroutine(pRoutine);
	}

	public static IEnumerator NextFrame(System.Action pAction)
	{
		yield return null;
		pAction();
	}
}
