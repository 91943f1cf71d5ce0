// Stand-in helper (no SDK of its own): Instance/newInstance of the SDK managers, as the game's CSingletonMono gives them (Plugins cannot see the game's class).
using UnityEngine;

public class PluginSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static T m_pInstance;

	public static T Instance
	{
		get
		{
			if (m_pInstance == null)
			{
				m_pInstance = (T)FindObjectOfType(typeof(T));
			}
			return m_pInstance;
		}
	}

	public static T newInstance
	{
		get
		{
			if (Instance == null)
			{
				m_pInstance = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return m_pInstance;
		}
	}

	// For the device bridges: the first one stays across scenes, a later copy removes itself.
	protected void KeepAcrossScenes()
	{
		if (m_pInstance != null && m_pInstance != this)
		{
			Destroy(gameObject);
			return;
		}
		m_pInstance = (T)(object)this;
		DontDestroyOnLoad(gameObject);
	}
}
