// Stands in for the Unity engine's AndroidJavaObject: there is no Java here; a call is printed.
namespace UnityEngine
{
	public class AndroidJavaObject : System.IDisposable
	{
		private readonly string m_strClassName;

		public AndroidJavaObject() { }

		protected AndroidJavaObject(string className)
		{
			m_strClassName = className;
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Debug.Log(string.Format("{0}.{1}({2})", m_strClassName, methodName, string.Join(", ", args)));
		}

		public void Dispose() { }
	}
}
