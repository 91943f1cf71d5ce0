// Stands in for UnityEngine.Object: names, Unity's fake null, Instantiate (a deep copy of a tree) and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int s_iNextId;
		internal int m_iId = ++s_iNextId;
		internal string m_strName = "";
		internal bool m_bDestroyed;

		public string name
		{
			get { GameObject go = Owner(this); return (object)go != null && (object)go != this ? go.m_strName : m_strName; }
			set { GameObject go = Owner(this); if ((object)go != null) go.m_strName = value ?? ""; else m_strName = value ?? ""; }
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		internal static bool IsNull(Object o) { return (object)o == null || o.m_bDestroyed; }

		internal static GameObject Owner(Object o)
		{
			Component c = o as Component;
			return (object)c != null ? c.m_pGameObject : o as GameObject;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool bX = IsNull(x), bY = IsNull(y);
			return bX || bY ? bX && bY : ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj))
				EngineLoop.QueueDestroy(obj, t);
		}

		// Kept through scene loads; as Unity, this only saves a top-level object (a child goes with its root).
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = Owner(target);
			if (!IsNull(go))
				go.m_bDontDestroy = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] arr = FindObjectsOfType(type);
			return arr.Length > 0 ? arr[0] : null;
		}

		// Only objects of the live scene that are active, as Unity; the array has the asked element type.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> lst = new List<Object>();
			foreach (GameObject go in EngineLoop.s_lstLive)
			{
				if (go.m_bDestroyed || !go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					lst.Add(go);
				foreach (Component c in go.m_lstComponents)
					if (!c.m_bDestroyed && type.IsInstanceOfType(c))
						lst.Add(c);
			}
			Array arr = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), lst.Count);
			for (int i = 0; i < lst.Count; ++i)
				arr.SetValue(lst[i], i);
			return (Object[])arr;
		}

		public static Object Instantiate(Object original) { return Clone(original, false, default(Vector3), default(Quaternion)); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, false, default(Vector3), default(Quaternion)); }

		static Object Clone(Object original, bool bPlace, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject goSrc = Owner(original);
			if ((object)goSrc == null)
			{
				// This is a shallow copy, so reference fields stay shared with the original,
				// whereas Unity's Instantiate copies an asset's serialized data, nested
				// serializable objects included.
				Object o = (Object)original.MemberwiseClone();
				o.m_iId = ++s_iNextId;
				o.m_strName = original.m_strName + "(Clone)";
				return o;
			}
			Dictionary<Object, Object> dicMap = new Dictionary<Object, Object>();
			GameObject goNew;
			EngineLoop.s_iBuildingAsset++;
			try
			{
				goNew = CloneTree(goSrc, dicMap);
				foreach (KeyValuePair<Object, Object> kv in dicMap)
					if (kv.Key is Component && !(kv.Key is Transform))
						CopyFields((Component)kv.Key, (Component)kv.Value, dicMap);
			}
			finally
			{
				EngineLoop.s_iBuildingAsset--;
			}
			goNew.m_strName = goSrc.m_strName + "(Clone)";
			if (bPlace)
			{
				goNew.m_pTransform.position = position;
				goNew.m_pTransform.rotation = rotation;
			}
			EngineLoop.MakeLive(goNew);
			EngineLoop.Refresh(goNew);
			return original is Component ? dicMap[original] : goNew;
		}

		static GameObject CloneTree(GameObject goSrc, Dictionary<Object, Object> dicMap)
		{
			GameObject goDst = new GameObject(goSrc.m_strName);
			goDst.m_bActiveSelf = goSrc.m_bActiveSelf;
			goDst.layer = goSrc.layer;
			goDst.m_pTransform.CopyLocal(goSrc.m_pTransform);
			dicMap[goSrc] = goDst;
			dicMap[goSrc.m_pTransform] = goDst.m_pTransform;
			foreach (Component c in goSrc.m_lstComponents)
			{
				if (c is Transform || c.m_bDestroyed)
					continue;
				Component cNew = (Component)EngineLoop.Create(c.GetType());
				goDst.Attach(cNew);
				dicMap[c] = cNew;
			}
			foreach (Transform t in goSrc.m_pTransform.m_lstChildren)
				CloneTree(t.m_pGameObject, dicMap).m_pTransform.SetParentRaw(goDst.m_pTransform);
			return goDst;
		}

		// Copies the component's fields below the engine's base classes; objects of the copied tree are
		// remapped into the copy, lists/arrays/dictionaries are copied, delegates and plain classes keep
		// the copy's own initial value.
		static void CopyFields(Component cSrc, Component cDst, Dictionary<Object, Object> dicMap)
		{
			if (cSrc is Behaviour)
				((Behaviour)cDst).m_bEnabled = ((Behaviour)cSrc).m_bEnabled;
			for (Type t = cSrc.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				// Private fields without SerializeField and NonSerialized fields are copied too,
				// whereas Unity copies only serialized fields and leaves the others at their
				// initial values in the clone.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object pValue;
					if (CopyValue(f.GetValue(cSrc), dicMap, out pValue))
						f.SetValue(cDst, pValue);
				}
			}
		}

		static bool CopyValue(object pValue, Dictionary<Object, Object> dicMap, out object pCopy)
		{
			pCopy = pValue;
			if (pValue == null || pValue is string || pValue.GetType().IsValueType)
				return true;
			if (pValue is Object)
			{
				Object pMapped;
				if (dicMap.TryGetValue((Object)pValue, out pMapped))
					pCopy = pMapped;
				return true;
			}
			if (pValue is Delegate)
				return false;
			Type t = pValue.GetType();
			if (pValue is Array)
			{
				Array arrSrc = (Array)pValue;
				Array arrDst = Array.CreateInstance(t.GetElementType(), arrSrc.Length);
				for (int i = 0; i < arrSrc.Length; ++i)
				{
					object pItem;
					if (CopyValue(arrSrc.GetValue(i), dicMap, out pItem))
						arrDst.SetValue(pItem, i);
				}
				pCopy = arrDst;
				return true;
			}
			// Dictionaries are copied here, though Unity does not serialize them, so in Unity a
			// clone's dictionary keeps only its initial value.
			if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
			{
				object pNew = Activator.CreateInstance(t);
				if (pValue is IDictionary)
				{
					foreach (DictionaryEntry e in (IDictionary)pValue)
					{
						object pKey, pItem;
						CopyValue(e.Key, dicMap, out pKey);
						CopyValue(e.Value, dicMap, out pItem);
						((IDictionary)pNew)[pKey] = pItem;
					}
				}
				else
				{
					foreach (object pItem in (IList)pValue)
					{
						object pItemCopy;
						CopyValue(pItem, dicMap, out pItemCopy);
						((IList)pNew).Add(pItemCopy);
					}
				}
				pCopy = pNew;
				return true;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false))
			{
				// This is a shallow copy, so the nested object's reference fields stay shared,
				// whereas Unity copies serializable classes in depth.
				pCopy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(pValue, null);
				return true;
			}
			return false;
		}
	}
}
