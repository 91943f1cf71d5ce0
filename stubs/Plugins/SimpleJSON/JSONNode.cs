// Stands in for SimpleJSON.JSONNode (the SimpleJSON library): a parsed JSON value; a missing key or index gives null.
namespace SimpleJSON
{
	public class JSONNode
	{
		public virtual int Count
		{
			get { return 0; }
		}

		public virtual string Value
		{
			get { return string.Empty; }
			set { }
		}

		public virtual JSONNode this[int aIndex]
		{
			get { return null; }
			set { }
		}

		public virtual JSONNode this[string aKey]
		{
			get { return null; }
			set { }
		}

		public static implicit operator string(JSONNode d)
		{
			return d == null ? null : d.Value;
		}
	}
}
