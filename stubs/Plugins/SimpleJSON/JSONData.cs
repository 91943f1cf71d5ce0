// Stands in for SimpleJSON.JSONData (the SimpleJSON library): a string, number, true, false or null, kept as its text.
namespace SimpleJSON
{
	public class JSONData : JSONNode
	{
		private string m_strData;

		public JSONData(string aData)
		{
			m_strData = aData;
		}

		public override string Value
		{
			get { return m_strData; }
			set { m_strData = value; }
		}
	}
}
