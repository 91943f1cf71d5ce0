// Stands in for SimpleJSON.JSONClass (the SimpleJSON library): a JSON object.
using System.Collections.Generic;

namespace SimpleJSON
{
	public class JSONClass : JSONNode
	{
		private Dictionary<string, JSONNode> m_dicItem = new Dictionary<string, JSONNode>();

		public override int Count
		{
			get { return m_dicItem.Count; }
		}

		public override JSONNode this[string aKey]
		{
			get
			{
				JSONNode pNode;
				return m_dicItem.TryGetValue(aKey, out pNode) ? pNode : null;
			}
			set { m_dicItem[aKey] = value; }
		}
	}
}
