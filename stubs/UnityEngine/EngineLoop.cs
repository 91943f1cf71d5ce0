// Stands in for the Unity player loop: the driver the host calls (Init, LoadScene, Frame, the input feed),
// the live scene, the life-cycle calls, Destroy at the end of the frame and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		public const float FIXED_STEP = 1f / 30f;

		internal static readonly List<GameObject> s_lstLive = new List<GameObject>();
		internal static readonly List<Coroutine> s_lstCoroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, double>> s_lstDestroy = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<(Type, string, int), MethodInfo> s_dicMethods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static int s_iBuildingAsset;
		internal static int s_iFrame;
		internal static bool s_bEndOfFrame;
		static string s_strPendingScene;
		static AsyncOperation s_pPendingOp;
		static string s_strAssets;

		// Where Assets/ is (Scenes/, Resources/, Tables/); by default found upward from the current directory
		// (or else from the program's folder).
		public static string AssetsPath
		{
			get
			{
				foreach (string strStart in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
					for (string s = strStart; s_strAssets == null && s != null; s = Path.GetDirectoryName(s))
						if (Directory.Exists(Path.Combine(s, "Assets")))
							s_strAssets = Path.Combine(s, "Assets");
				return s_strAssets ?? "Assets";
			}
			set { s_strAssets = value; }
		}

		public static string SceneName { get; private set; } = "";

		// Set by Application.Quit.
		public static bool QuitRequested { get; internal set; }

		// Clears the engine (every object, coroutine, timer, loaded prefab) and sets the paths; null keeps the default.
		public static void Init(string assetsDir, string streamingAssets, string persistentData)
		{
			foreach (GameObject go in s_lstLive.ToArray())
				if ((object)go.m_pTransform.m_pParent == null)
					DestroyNow(go);
			s_lstLive.Clear();
			s_lstCoroutines.Clear();
			s_lstDestroy.Clear();
			s_strPendingScene = null;
			s_iFrame = 0;
			QuitRequested = false;
			SceneName = "";
			Time.Reset();
			Input.Reset();
			Physics.Reset();
			Resources.s_dicLoaded.Clear();
			if (assetsDir != null)
				AssetsPath = assetsDir;
			Application.s_strDataPath = AssetsPath;
			Application.s_strStreamingAssetsPath = streamingAssets ?? Path.Combine(AssetsPath, "StreamingAssets");
			Application.s_strPersistentDataPath = persistentData ?? Path.Combine(Path.GetTempPath(), "persistent");
			Directory.CreateDirectory(Application.s_strPersistentDataPath);
		}

		// Loads Assets/Scenes/<name>.layout now: every object but the DontDestroyOnLoad ones goes.
		public static bool LoadScene(string name)
		{
			string strFile = Path.Combine(AssetsPath, "Scenes", name + ".layout");
			if (!File.Exists(strFile))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded: no " + strFile);
				return false;
			}
			foreach (GameObject go in s_lstLive.ToArray())
				if (!go.m_bDestroyed && (object)go.m_pTransform.m_pParent == null && !go.m_bDontDestroy)
					DestroyNow(go);
			s_lstLive.RemoveAll(go => go.m_bDestroyed);
			List<GameObject> lstRoots = LayoutReader.Read(strFile);
			SceneName = name;
			foreach (GameObject go in lstRoots)
				MakeLive(go);
			foreach (GameObject go in lstRoots)
				Refresh(go);
			return true;
		}

		// One frame of 1/30 s: FixedUpdate and triggers, Update, coroutines, LateUpdate, OnGUI,
		// end-of-frame coroutines, then Destroy and a pending scene load.
		public static void Frame()
		{
			s_iFrame++;
			Time.Advance();
			Input.BeginFrame();
			RunStarts();
			if (Time.deltaTime > 0f)
			{
				Broadcast("FixedUpdate");
				Physics.Step();
			}
			RunStarts();
			Broadcast("Update");
			foreach (GameObject go in s_lstLive.ToArray())
				if (!go.m_bDestroyed && go.activeInHierarchy)
					foreach (Component c in go.m_lstComponents.ToArray())
						if (c is NavMeshAgent && c.m_bOnEnabled && !c.m_bDestroyed)
							((NavMeshAgent)c).Update();
						else if (c is Animator && c.m_bOnEnabled && !c.m_bDestroyed)
							((Animator)c).Update();
			RunCoroutines();
			RunStarts();
			Broadcast("LateUpdate");
			foreach (Event e in Input.GuiEvents())
			{
				Event.current = e;
				Broadcast("OnGUI");
			}
			Event.current = null;
			s_bEndOfFrame = true;
			RunCoroutines();
			s_bEndOfFrame = false;
			EndFrame();
		}

		public static void PressKey(string code) { Input.Press(code); }

		public static void SetAxis(string name, float value) { Input.s_dicAxes[name] = value; }

		public static void SetJoystickNames(params string[] names) { Input.s_arrJoysticks = names ?? new string[0]; }

		// The app goes behind another screen (true: another app, a full-screen video) or comes back (false):
		// OnApplicationPause to every live object. While it is away, frames still run (a video's own) leave
		// the game's time standing.
		public static void ApplicationPause(bool bPause)
		{
			Time.s_iHeld += bPause ? 1 : -1;
			foreach (GameObject go in (GameObject[])Object.FindObjectsOfType(typeof(GameObject)))
				go.SendMessage("OnApplicationPause", bPause, SendMessageOptions.DontRequireReceiver);
		}

		// A full-screen video over the game (a coroutine): the app is paused as it opens (then pOpened runs), its
		// frames are paced to the wall clock, and it comes back at the first frame fSeconds of wall clock later.
		public static IEnumerator FullScreenVideo(float fSeconds, Action pOpened)
		{
			DateTime dtStart = DateTime.Now;
			ApplicationPause(true);
			pOpened?.Invoke();
			for (int i = 1; (DateTime.Now - dtStart).TotalSeconds < fSeconds; ++i)
			{
				yield return null;
				System.Threading.Thread.Sleep(TimeSpan.FromSeconds(Math.Max(0, i * FIXED_STEP - (DateTime.Now - dtStart).TotalSeconds)));
			}
			ApplicationPause(false);
		}

		internal static void RequestScene(string strName, AsyncOperation pOp)
		{
			s_strPendingScene = strName;
			s_pPendingOp = pOp;
		}

		static void EndFrame()
		{
			for (int i = 0; i < s_lstDestroy.Count;)
			{
				if (s_lstDestroy[i].Value > Time.s_dTime + 1e-6)
				{
					++i;
					continue;
				}
				Object o = s_lstDestroy[i].Key;
				s_lstDestroy.RemoveAt(i);
				DestroyNow(o);
			}
			s_lstLive.RemoveAll(go => go.m_bDestroyed);
			s_lstCoroutines.RemoveAll(c => c.m_bDone);
			if (s_strPendingScene != null)
			{
				string strName = s_strPendingScene;
				s_strPendingScene = null;
				LoadScene(strName);
				s_pPendingOp.m_bDone = true;
			}
		}

		internal static void QueueDestroy(Object o, float fDelay)
		{
			s_lstDestroy.Add(new KeyValuePair<Object, double>(o, Time.s_dTime + fDelay));
		}

		internal static void DestroyNow(Object o)
		{
			if (o.m_bDestroyed)
				return;
			GameObject go = o as GameObject;
			Component c = o as Component;
			if ((object)go != null)
			{
				List<GameObject> lst = new List<GameObject>();
				Subtree(go, lst);
				foreach (GameObject g in lst)
					foreach (Component pComp in g.m_lstComponents.ToArray())
						SetOff(pComp);
				foreach (GameObject g in lst)
					foreach (Component pComp in g.m_lstComponents.ToArray())
						Finish(pComp);
				foreach (GameObject g in lst)
					g.m_bDestroyed = true;
				go.m_pTransform.SetParentRaw(null);
			}
			else if ((object)c != null && c is Transform)
				Debug.LogError("Can't destroy Transform component of '" + c.name + "'.");
			else if ((object)c != null)
			{
				SetOff(c);
				Finish(c);
				c.m_pGameObject.m_lstComponents.Remove(c);
			}
			else
				o.m_bDestroyed = true;
		}

		static void Subtree(GameObject go, List<GameObject> lst)
		{
			lst.Add(go);
			foreach (Transform t in go.m_pTransform.m_lstChildren)
				Subtree(t.m_pGameObject, lst);
		}

		static void SetOff(Component c)
		{
			if (c.m_bOnEnabled)
			{
				c.m_bOnEnabled = false;
				Call(c, "OnDisable");
			}
		}

		static void Finish(Component c)
		{
			if (c.m_bAwoken)
				Call(c, "OnDestroy");
			if (c is MonoBehaviour)
				((MonoBehaviour)c).StopAllCoroutines();
			c.m_bDestroyed = true;
		}

		internal static void MakeLive(GameObject go)
		{
			go.m_bLive = true;
			s_lstLive.Add(go);
			foreach (Transform t in go.m_pTransform.m_lstChildren)
				MakeLive(t.m_pGameObject);
		}

		// After an object's active state or parent changed: Awake, OnEnable and OnDisable as due.
		internal static void Refresh(GameObject go)
		{
			if (go.m_bDestroyed)
				return;
			foreach (Component c in go.m_lstComponents.ToArray())
				UpdateState(c);
			foreach (Transform t in go.m_pTransform.m_lstChildren.ToArray())
				Refresh(t.m_pGameObject);
		}

		internal static void UpdateState(Component c)
		{
			GameObject go = c.m_pGameObject;
			if (c.m_bDestroyed || !go.m_bLive)
				return;
			if (!c.m_bAwoken && go.activeInHierarchy)
			{
				c.m_bAwoken = true;
				Call(c, "Awake");
			}
			bool bActive = !c.m_bDestroyed && go.activeInHierarchy;
			bool bWant = bActive && (!(c is Behaviour) || ((Behaviour)c).m_bEnabled);
			if (bWant && !c.m_bOnEnabled)
			{
				c.m_bOnEnabled = true;
				(c as Animator)?.Rebind();
				Call(c, "OnEnable");
			}
			else if (!bWant && c.m_bOnEnabled)
			{
				c.m_bOnEnabled = false;
				Call(c, "OnDisable");
			}
			if (!bActive && c is MonoBehaviour && ((MonoBehaviour)c).m_lstCoroutines.Count > 0)
				((MonoBehaviour)c).StopAllCoroutines();
		}

		static List<MonoBehaviour> Running()
		{
			List<MonoBehaviour> lst = new List<MonoBehaviour>();
			foreach (GameObject go in s_lstLive)
				if (!go.m_bDestroyed && go.activeInHierarchy)
					foreach (Component c in go.m_lstComponents)
						if (c is MonoBehaviour && c.m_bOnEnabled && !c.m_bDestroyed)
							lst.Add((MonoBehaviour)c);
			return lst;
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in Running())
			{
				if (mb.m_bStarted || !mb.m_bOnEnabled || mb.m_bDestroyed)
					continue;
				mb.m_bStarted = true;
				IEnumerator e = Call(mb, "Start") as IEnumerator;
				if (e != null)
					mb.StartCoroutine(e);
			}
		}

		static void Broadcast(string strMethod)
		{
			foreach (MonoBehaviour mb in Running())
				if (mb.m_bStarted && mb.m_bOnEnabled && !mb.m_bDestroyed)
					Call(mb, strMethod);
		}

		static void RunCoroutines()
		{
			foreach (Coroutine c in s_lstCoroutines.ToArray())
				if (!c.m_bDone && c.Ready(s_bEndOfFrame))
					c.Step();
		}

		static object Call(Component c, string strMethod)
		{
			if (!(c is MonoBehaviour))
				return null;
			MethodInfo m = FindMethod(c.GetType(), strMethod, 0);
			return m == null ? null : Invoke(c, m, new object[0]);
		}

		// A script's method of that name and argument count, private too, declared on its class or a base.
		internal static MethodInfo FindMethod(Type t, string strName, int iArgs)
		{
			(Type, string, int) strKey = (t, strName, iArgs);
			MethodInfo m;
			if (s_dicMethods.TryGetValue(strKey, out m))
				return m;
			for (Type p = t; m == null && p != null && p != typeof(MonoBehaviour); p = p.BaseType)
				foreach (MethodInfo mi in p.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == strName && mi.GetParameters().Length == iArgs && !mi.ContainsGenericParameters)
					{
						m = mi;
						break;
					}
			s_dicMethods[strKey] = m;
			return m;
		}

		// Calls a script method; an exception is printed and the frame goes on, as in Unity.
		internal static object Invoke(object pTarget, MethodInfo m, object[] arrArgs)
		{
			try
			{
				return m.Invoke(pTarget, arrArgs);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException);
			}
			catch (ArgumentException e)
			{
				LogException(e);
			}
			return null;
		}

		internal static void LogException(Exception e)
		{
			string[] arrAt = (e.StackTrace ?? "").Split('\n');
			string strAt = Array.Find(arrAt, s => !s.Trim().StartsWith("at System.")) ?? arrAt[0];
			Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message.Replace("\n", " ") + " " + strAt.Trim());
		}

		internal static object Create(Type t)
		{
			try
			{
				return Activator.CreateInstance(t, true);
			}
			catch (MissingMethodException)
			{
				return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			}
		}
	}
}
