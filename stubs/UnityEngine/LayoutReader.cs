// Stands in for Unity's scene and prefab files: reads the ".layout" text format below into a tree of objects.
//
// LAYOUT FORMAT (Assets/Scenes/<name>.layout, Assets/Resources/<path>.layout), one item a line,
// nesting by indentation (spaces or tabs), '#' starts a comment line:
//   + NAME            an object, active ("- NAME": inactive), child of the object line above it with less indentation
//   : TYPE            a component of that object: a type name (or full name) from any loaded assembly (Game, Plugins...)
//   MEMBER = VALUE    a field or property (private too) of the component line above it with less indentation; at the
//                     level of the components, of the object itself (layer) or else its Transform (localPosition,
//                     localRotation, localScale). Values are set after the whole tree is built, before any Awake.
// VALUES: 12  -1.5  true  "text with \"escapes\"\n" (or bare text)  EnumName (A|B for flags)
//   1 2 3 (Vector3; Vector2 "x y"; Color "r g b [a]"; Rect "x y w h"; Quaternion as Euler angles "x y z")
//   [a, b, c] (an array or List of such values)   null
//   @Root/Child/Sub   that object of this layout (first name = a top-level object), or its component of the member's type
//   $Prefabs/Thing    Resources.Load of that path, of the member's type
// A prefab file without objects makes Resources.Load answer null (an asset the game probes for and lacks); any
// other path it asks for without a file gets a blank placeholder of the asked type (missing art).
// Example:
//   + UI Root
//     : UIRoot
//     + Title
//       localPosition = 0 120 0
//       : UILabel
//         text = "Hello"
//   - Popup
//     : CPopup
//       m_pTitle = @UI Root/Title
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	internal static class LayoutReader
	{
		static readonly Dictionary<string, Type> s_dicTypes = new Dictionary<string, Type>();

		// Builds the tree as assets (out of the live scene, no life-cycle calls) and returns its top objects.
		public static List<GameObject> Read(string strFile)
		{
			List<GameObject> lstRoots = new List<GameObject>();
			List<(int iIndent, GameObject go, Component c)> lstStack = new List<(int, GameObject, Component)>();
			List<(object pTarget, string strMember, string strValue, int iLine)> lstSets = new List<(object, string, string, int)>();
			HashSet<Component> setNamed = new HashSet<Component>();
			string[] arrLines = File.ReadAllLines(strFile);
			EngineLoop.s_iBuildingAsset++;
			try
			{
				for (int i = 0; i < arrLines.Length; ++i)
				{
					string s = arrLines[i].Trim();
					if (s.Length == 0 || s[0] == '#')
						continue;
					int iIndent = arrLines[i].Length - arrLines[i].TrimStart().Length;
					while (lstStack.Count > 0 && lstStack[lstStack.Count - 1].iIndent >= iIndent)
						lstStack.RemoveAt(lstStack.Count - 1);
					GameObject goOwner = null;
					for (int j = lstStack.Count - 1; j >= 0 && goOwner == null; --j)
						if ((object)lstStack[j].c == null)
							goOwner = lstStack[j].go;
					if (s[0] == '+' || s[0] == '-')
					{
						GameObject go = new GameObject(s.Substring(1).Trim());
						go.m_bActiveSelf = s[0] == '+';
						if ((object)goOwner != null)
							go.m_pTransform.SetParentRaw(goOwner.m_pTransform);
						else
							lstRoots.Add(go);
						lstStack.Add((iIndent, go, null));
					}
					else if (s[0] == ':')
					{
						Type t = FindType(s.Substring(1).Trim());
						Component c = null;
						if ((object)goOwner == null || t == null)
							Warn(strFile, i, "no object or no component type " + s);
						else
						{
							foreach (Component pOld in goOwner.m_lstComponents)
								if (pOld.GetType() == t && !setNamed.Contains(pOld))
									c = pOld;
							c = c ?? goOwner.AddComponent(t);
							setNamed.Add(c);
						}
						lstStack.Add((iIndent, null, c ?? new Component()));
					}
					else if (s.IndexOf('=') > 0 && lstStack.Count > 0)
					{
						var top = lstStack[lstStack.Count - 1];
						int iEq = s.IndexOf('=');
						lstSets.Add(((object)top.c ?? top.go, s.Substring(0, iEq).Trim(), s.Substring(iEq + 1).Trim(), i));
					}
					else
						Warn(strFile, i, "not understood: " + s);
				}
				// Values are set once the whole tree exists, so references resolve.
				foreach (var set in lstSets)
					if ((object)Object.Owner((Object)set.pTarget) != null)
						Set(set.pTarget, set.strMember, set.strValue, lstRoots, strFile, set.iLine);
			}
			finally
			{
				EngineLoop.s_iBuildingAsset--;
			}
			return lstRoots;
		}

		static void Warn(string strFile, int iLine, string strWhat)
		{
			Debug.LogWarning("layout " + Path.GetFileName(strFile) + ":" + (iLine + 1) + ": " + strWhat);
		}

		static void Set(object pTarget, string strMember, string strValue, List<GameObject> lstRoots, string strFile, int iLine)
		{
			MemberInfo m = FindMember(pTarget.GetType(), strMember);
			if (m == null && pTarget is GameObject)
			{
				pTarget = ((GameObject)pTarget).m_pTransform;
				m = FindMember(pTarget.GetType(), strMember);
			}
			Type t = m is FieldInfo ? ((FieldInfo)m).FieldType : m is PropertyInfo ? ((PropertyInfo)m).PropertyType : null;
			object pValue;
			if (t == null)
			{
				Warn(strFile, iLine, "no member " + strMember + " in " + pTarget.GetType().Name);
				return;
			}
			try
			{
				if (!Parse(strValue, t, lstRoots, out pValue))
					Warn(strFile, iLine, "bad value for " + strMember + ": " + strValue);
				else if (m is FieldInfo)
					((FieldInfo)m).SetValue(pTarget, pValue);
				else
					((PropertyInfo)m).SetValue(pTarget, pValue);
			}
			catch (Exception e)
			{
				Warn(strFile, iLine, strMember + " = " + strValue + ": " + (e.InnerException ?? e).Message);
			}
		}

		static MemberInfo FindMember(Type t, string strName)
		{
			const BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (; t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(strName, FLAGS);
				if (f != null)
					return f;
				PropertyInfo p = t.GetProperty(strName, FLAGS);
				if (p != null && p.GetSetMethod(true) != null)
					return p;
			}
			return null;
		}

		static bool Parse(string s, Type t, List<GameObject> lstRoots, out object pValue)
		{
			pValue = null;
			if (s == "null" && !t.IsValueType)
				return true;
			if (t == typeof(string) || t == typeof(object))
			{
				pValue = s.StartsWith("\"") ? Unquote(s) : s;
				return true;
			}
			if (t == typeof(bool))
			{
				pValue = s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
				return true;
			}
			if (t.IsEnum)
			{
				pValue = Enum.Parse(t, s.Replace('|', ','), true);
				return true;
			}
			if (t.IsPrimitive)
			{
				pValue = Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
				return true;
			}
			Type tItem = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
			if (tItem != null && s.StartsWith("[") && s.EndsWith("]"))
			{
				List<string> lstItems = SplitList(s.Substring(1, s.Length - 2));
				IList lst = t.IsArray ? (IList)Array.CreateInstance(tItem, lstItems.Count) : (IList)Activator.CreateInstance(t);
				for (int i = 0; i < lstItems.Count; ++i)
				{
					object pItem;
					if (!Parse(lstItems[i], tItem, lstRoots, out pItem))
						return false;
					if (t.IsArray)
						lst[i] = pItem;
					else
						lst.Add(pItem);
				}
				pValue = lst;
				return true;
			}
			if (typeof(Object).IsAssignableFrom(t) && s.StartsWith("@"))
			{
				string[] arrPath = s.Substring(1).Split(new char[] { '/' }, 2);
				GameObject go = lstRoots.FirstOrDefault(g => g.m_strName == arrPath[0]);
				if ((object)go != null && arrPath.Length > 1)
					go = go.m_pTransform.Find(arrPath[1])?.m_pGameObject;
				pValue = (object)go == null || t.IsAssignableFrom(typeof(GameObject)) ? (object)go : go.GetComponent(t);
				return pValue != null;
			}
			if (typeof(Object).IsAssignableFrom(t) && s.StartsWith("$"))
			{
				pValue = Resources.Load(s.Substring(1), t);
				return true;
			}
			if (!t.IsValueType)
				return false;
			float[] arrF = s.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries).Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
			if (t == typeof(Quaternion) && arrF.Length == 3)
			{
				pValue = Quaternion.Euler(arrF[0], arrF[1], arrF[2]);
				return true;
			}
			ConstructorInfo ci = t.GetConstructor(Enumerable.Repeat(typeof(float), arrF.Length).ToArray());
			pValue = ci?.Invoke(arrF.Cast<object>().ToArray());
			return ci != null;
		}

		static string Unquote(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 1; i < s.Length - 1; ++i)
			{
				char ch = s[i];
				if (ch == '\\' && i + 1 < s.Length - 1)
				{
					ch = s[++i];
					ch = ch == 'n' ? '\n' : ch == 't' ? '\t' : ch;
				}
				sb.Append(ch);
			}
			return sb.ToString();
		}

		// Items split at top-level commas, outside quotes.
		static List<string> SplitList(string s)
		{
			List<string> lst = new List<string>();
			bool bQuote = false;
			int iStart = 0;
			for (int i = 0; i <= s.Length; ++i)
			{
				if (i < s.Length && s[i] == '\\' && bQuote)
					++i;
				else if (i < s.Length && s[i] == '"')
					bQuote = !bQuote;
				else if (i == s.Length || s[i] == ',' && !bQuote)
				{
					string strItem = s.Substring(iStart, Math.Min(i, s.Length) - iStart).Trim();
					if (strItem.Length > 0 || i < s.Length)
						lst.Add(strItem);
					iStart = i + 1;
				}
			}
			return lst;
		}

		// A component type by name from the assemblies that use the engine in its load context (Game and Plugins loaded first).
		internal static Type FindType(string strName)
		{
			Type t;
			if (s_dicTypes.TryGetValue(strName, out t))
				return t;
			foreach (string strAssembly in new string[] { "Game", "Plugins" })
			{
				try
				{
					Assembly.Load(strAssembly);
				}
				catch (Exception)
				{
				}
			}
			foreach (Assembly a in System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(typeof(Object).Assembly).Assemblies)
			{
				if (a != typeof(Object).Assembly && !a.GetReferencedAssemblies().Any(n => n.Name == "UnityEngine"))
					continue;
				Type[] arrTypes;
				try
				{
					arrTypes = a.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					arrTypes = e.Types.Where(x => x != null).ToArray();
				}
				foreach (Type x in arrTypes)
					if (typeof(Component).IsAssignableFrom(x) && (x.FullName == strName || x.Name == strName && t == null))
						t = x;
			}
			s_dicTypes[strName] = t;
			return t;
		}
	}
}
