// Stands in for SimpleJSON.JSON (the SimpleJSON library): JSON.Parse reads JSON text into JSONNodes; empty text gives null.
using System;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			if (string.IsNullOrWhiteSpace(aJSON))
			{
				return null;
			}
			int i = 0;
			JSONNode pNode = ParseValue(aJSON, ref i);
			SkipSpace(aJSON, ref i);
			if (i != aJSON.Length)
			{
				// Parse errors here are FormatException, which derives from the plain Exception
				// the SimpleJSON library throws, so handlers that catch Exception still catch
				// them.
				throw new FormatException("JSON Parse: text after the value at " + i);
			}
			return pNode;
		}

		private static JSONNode ParseValue(string s, ref int i)
		{
			SkipSpace(s, ref i);
			if (i >= s.Length)
			{
				throw new FormatException("JSON Parse: unexpected end");
			}
			switch (s[i])
			{
				case '{':
					{
						JSONClass pClass = new JSONClass();
						i++;
						SkipSpace(s, ref i);
						if (i < s.Length && s[i] == '}')
						{
							i++;
							return pClass;
						}
						while (true)
						{
							SkipSpace(s, ref i);
							string strKey = ParseString(s, ref i);
							SkipSpace(s, ref i);
							Expect(s, ref i, ':');
							pClass[strKey] = ParseValue(s, ref i);
							SkipSpace(s, ref i);
							if (i < s.Length && s[i] == ',')
							{
								i++;
								continue;
							}
							Expect(s, ref i, '}');
							return pClass;
						}
					}
				case '[':
					{
						JSONArray pArray = new JSONArray();
						i++;
						SkipSpace(s, ref i);
						if (i < s.Length && s[i] == ']')
						{
							i++;
							return pArray;
						}
						while (true)
						{
							pArray.Add(ParseValue(s, ref i));
							SkipSpace(s, ref i);
							if (i < s.Length && s[i] == ',')
							{
								i++;
								continue;
							}
							Expect(s, ref i, ']');
							return pArray;
						}
					}
				case '"':
					return new JSONData(ParseString(s, ref i));
				default:
					{
						int iStart = i;
						while (i < s.Length && ",}] \t\r\n".IndexOf(s[i]) < 0)
						{
							i++;
						}
						if (i == iStart)
						{
							throw new FormatException("JSON Parse: unexpected '" + s[i] + "' at " + i);
						}
						return new JSONData(s.Substring(iStart, i - iStart));
					}
			}
		}

		private static string ParseString(string s, ref int i)
		{
			Expect(s, ref i, '"');
			StringBuilder sb = new StringBuilder();
			while (i < s.Length && s[i] != '"')
			{
				char c = s[i++];
				if (c != '\\')
				{
					sb.Append(c);
					continue;
				}
				if (i >= s.Length)
				{
					break;
				}
				char e = s[i++];
				switch (e)
				{
					case 'n': sb.Append('\n'); break;
					case 't': sb.Append('\t'); break;
					case 'r': sb.Append('\r'); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'u':
						sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
						i += 4;
						break;
					default: sb.Append(e); break;
				}
			}
			Expect(s, ref i, '"');
			return sb.ToString();
		}

		private static void Expect(string s, ref int i, char c)
		{
			if (i >= s.Length || s[i] != c)
			{
				throw new FormatException("JSON Parse: '" + c + "' expected at " + i);
			}
			i++;
		}

		private static void SkipSpace(string s, ref int i)
		{
			while (i < s.Length && char.IsWhiteSpace(s[i]))
			{
				i++;
			}
		}
	}
}
