// Stands in for SimpleJSON.JSONArray (the SimpleJSON library): a JSON array.
using System.Collections.Generic;

namespace SimpleJSON
{
	public class JSONArray : JSONNode
	{
		private List<JSONNode> m_lstItem = new List<JSONNode>();

		public override int Count
		{
			get { return m_lstItem.Count; }
		}

		public override JSONNode this[int aIndex]
		{
			get { return (aIndex < 0 || aIndex >= m_lstItem.Count) ? null : m_lstItem[aIndex]; }
			// An out-of-range index throws here; SimpleJSON appends instead.
			set { m_lstItem[aIndex] = value; }
		}

		public void Add(JSONNode aItem)
		{
			m_lstItem.Add(aItem);
		}
	}
}
