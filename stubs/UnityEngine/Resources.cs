// Stands in for UnityEngine.Resources: prefabs from Assets/Resources/<path>.layout, blank placeholders for missing art
// (a layout with no object: no asset, null).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public sealed class Resources
	{
		internal static readonly Dictionary<string, Object> s_dicLoaded = new Dictionary<string, Object>();

		// Without a type: the layout's object where one exists, otherwise a blank texture.
		public static Object Load(string path) { return Load(path, null); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type t = systemTypeInstance;
			string strKey = path + "|" + t;
			Object o;
			if (s_dicLoaded.TryGetValue(strKey, out o) && !Object.IsNull(o))
				return o;
			o = null;
			string strFile = Path.Combine(EngineLoop.AssetsPath, "Resources", path + ".layout");
			bool bObject = t == null || t == typeof(Object) || t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
			if (bObject && File.Exists(strFile))
			{
				// A layout without objects stands for an asset the game probes for and lacks: null, as Unity.
				List<GameObject> lst = LayoutReader.Read(strFile);
				if (lst.Count == 0)
					return null;
				o = t != null && typeof(Component).IsAssignableFrom(t) ? (Object)lst[0].GetComponent(t) : lst[0];
			}
			if (Object.IsNull(o))
				o = Placeholder(Path.GetFileName(path), t);
			s_dicLoaded[strKey] = o;
			return o;
		}

		static Object Placeholder(string strName, Type t)
		{
			Object o;
			EngineLoop.s_iBuildingAsset++;
			try
			{
				if (t == null || t == typeof(Object) || t.IsAssignableFrom(typeof(Texture2D)))
					o = new Texture2D(4, 4);
				else if (t == typeof(GameObject))
					o = new GameObject(strName);
				else if (typeof(Component).IsAssignableFrom(t))
					o = new GameObject(strName).AddComponent(t);
				else
					o = (Object)EngineLoop.Create(t);
			}
			finally
			{
				EngineLoop.s_iBuildingAsset--;
			}
			o.name = strName;
			return o;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(true); }
	}
}
