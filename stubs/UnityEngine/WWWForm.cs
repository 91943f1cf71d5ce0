// Stands in for UnityEngine.WWWForm: fields posted url-encoded by WWW.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> m_lstFields = new List<KeyValuePair<string, string>>();

		public WWWForm() { }

		public void AddField(string fieldName, string value) { m_lstFields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}
}
