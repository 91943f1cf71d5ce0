/*
 * Loads per-language text tables, plus a map from code strings to languages, from an encrypted XML
 * file. It then serves text in the currently selected language. LoadFromFile runs the same
 * guarded, platform-branched load as the other tables and hands the document to LoadLanguageTable,
 * which fills m_dicLangCode and m_dicText. SetDefaultLang changes the language that GetText reads
 * from. It also records whether the change crossed into or out of Thai, which CheckFontSwitch
 * reports.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using LitJson;
using System.Xml.XPath;
using ICSharpCode.SharpZipLib.GZip;

public class CLanguageControl : CControl
{
	public CLanguageControl(EControlID eControlID, float fUpdateTime) : base(eControlID, fUpdateTime)
	{

	}

	public override void OnDestroy()
	{

	}

	public override void Init()
	{

	}

	private Dictionary<string, COptionControl.E_LANG> m_dicLangCode = new Dictionary<string, COptionControl.E_LANG>();
	/// <summary>
	/// The outer key is the language and the inner key the numeric text code; one inner table is
	/// stored per language group.
	/// </summary>
	private Dictionary<COptionControl.E_LANG, Dictionary<int, string>>   	m_dicText = new Dictionary<COptionControl.E_LANG, Dictionary<int, string>>();
	// 기본 언어
	private COptionControl.E_LANG m_eLang = COptionControl.E_LANG.LANG_KOR;
	/// <summary>
	/// True when the most recent SetDefaultLang moved into or out of LANG_THA.
	/// </summary>
	private bool m_bSwitch = false;


	public override IEnumerator LoadFromFile()
	{
		if (GetLoadFromFileComplete())
			yield break;

		TryLoadFromFile();

		string strFilePath = ResourceSwitcher.STREAMING_ASSETS_PATH + "language_table.lkt";
		string strFile = Path.GetFileNameWithoutExtension(strFilePath);
		XmlDocument Xmldoc = new XmlDocument();
		Xmldoc.XmlResolver = null;

		// Same decrypt-and-load path as the item table: a direct file read off Android, and a
		// yielding WWW fetch on Android.
		if (Application.platform != RuntimePlatform.Android)
		{
			byte[] arrBT = CEncryptor.DecryptFileToByte(strFilePath, "calmetro" + Path.GetFileName(strFile));
			Stream stream = new MemoryStream(arrBT);
			Xmldoc.Load(stream);
		}
		else
		{
			using (WWW wwwUrl = new WWW(strFilePath))
			{
				yield return wwwUrl;

				if (wwwUrl.error != null)
					CDefine.DebugLog("error : " + wwwUrl.error.ToString());

				byte[] arrBT = CEncryptor.DecryptByteToByte(wwwUrl.bytes, "calmetro" + Path.GetFileName(strFile));
				Stream stream = new MemoryStream(arrBT);
				Xmldoc.Load(stream);
			}
		}

		LoadLanguageTable(Xmldoc);
		LoadFromFileComplete();
	}

	private void LoadLanguageTable(XmlDocument Xmldoc)
	{
		// 리스트 읽기
		XmlElement NodeList = Xmldoc.DocumentElement;
		XmlNodeList GroupNodeList = NodeList.ChildNodes;
		for (int jj = 0; jj < GroupNodeList.Count; jj++)
		{
			switch (GroupNodeList[jj].Name)
			{
				case "code":
					{
						string strCode = string.Empty;
						// 아이템들 컨테이너
						XmlNodeList NodeBuff = GroupNodeList[jj].ChildNodes;
						XmlAttributeCollection attrCol = null;
						string strTemp = string.Empty;

						// 아이템 갯수만큼
						for (int i = 0; i < NodeBuff.Count; i++)
						{
							// 아이템 정보들 컨테이너
							attrCol = NodeBuff[i].Attributes;

							// In the code group each row maps a code string to a language byte. A
							// missing language attribute leaves LANG_ENG, and a repeated code
							// keeps its first mapping.
							strTemp = "code";
							if (attrCol[strTemp] == null || attrCol[strTemp].Value == string.Empty)
								continue;

							COptionControl.E_LANG eLang = COptionControl.E_LANG.LANG_ENG;

							strTemp = "code";
							if (attrCol[strTemp] != null && attrCol[strTemp].Value != string.Empty)
								strCode = attrCol[strTemp].Value;

							strTemp = "language";
							if (attrCol[strTemp] != null && attrCol[strTemp].Value != string.Empty)
								eLang = (COptionControl.E_LANG)byte.Parse(attrCol[strTemp].Value);

							if(!m_dicLangCode.ContainsKey(strCode))
								m_dicLangCode.Add(strCode, eLang);
						}
					}
					break;

				// Every group other than code is read as one language's text table.
				default:
					{
						// 언어 Key
						int iCode = 0;
						string strText = string.Empty;
						COptionControl.E_LANG eKey = COptionControl.E_LANG.LANG_ENG;

						// 언어 종류 
						switch (GroupNodeList[jj].Name)
						{
							case "eng": eKey = COptionControl.E_LANG.LANG_ENG; break;
							case "kor": eKey = COptionControl.E_LANG.LANG_KOR; break;
							case "jap": eKey = COptionControl.E_LANG.LANG_JAP; break;
							case "chi": eKey = COptionControl.E_LANG.LANG_CHI; break;
							case "tha": eKey = COptionControl.E_LANG.LANG_THA; break;
							case "fra": eKey = COptionControl.E_LANG.LANG_FRA; break;
							case "rus": eKey = COptionControl.E_LANG.LANG_RUS; break;
							case "ger": eKey = COptionControl.E_LANG.LANG_GER; break;
							case "indo": eKey = COptionControl.E_LANG.LANG_IND; break;
						}

						// 텍스트들 컨테이너
						Dictionary<int, string> dicText = new Dictionary<int, string>();

						// 텍스트들 컨테이너
						XmlNodeList NodeBuff = GroupNodeList[jj].ChildNodes;
						XmlAttributeCollection attrCol = null;
						string strTemp = string.Empty;

						// 텍스트 갯수만큼
						for (int i = 0; i < NodeBuff.Count; i++)
						{
							// 텍스트 정보들 컨테이너
							attrCol = NodeBuff[i].Attributes;

							strTemp = "code";
							if (attrCol[strTemp] == null || attrCol[strTemp].Value == string.Empty)
								continue;

							strTemp = "code";
							if (attrCol[strTemp] != null && attrCol[strTemp].Value != string.Empty)
								iCode = int.Parse(attrCol[strTemp].Value);

							strText = string.Empty;
							strTemp = "text";
							if (attrCol[strTemp] != null && attrCol[strTemp].Value != string.Empty)
								strText = attrCol[strTemp].Value;

							// Within one language, a repeated code keeps its first text.
							if (!dicText.ContainsKey(iCode))
							{
								// Puts a space after each CJK ideograph that isn't already
								// followed by one, then steps j past the inserted space. For
								// example, 漢字a becomes 漢 字 a. An ideograph at the very end gets no
								// space.
								for (int j = 0; j < strText.Length; j++)
								{
									if (IsHanJa(strText[j]) && ((j + 1) < strText.Length) && strText[j+1] != ' ')
									{
										strText = strText.Insert(j + 1, " ");
										j++;
									}
								}

								dicText.Add(iCode, strText);
							}
						}

						// 텍스트 리스트에 언어별로 넣어주세요
						if (!m_dicText.ContainsKey(eKey))
							m_dicText.Add(eKey, dicText);
					}
					break;
			}
		}
	}

	public override void Update()
	{
	}

	public void SetDefaultLang(COptionControl.E_LANG eLang)
	{
		// For example, LANG_KOR to LANG_THA, or back, sets the flag, while LANG_KOR to LANG_ENG,
		// or LANG_THA to LANG_THA, clears it.
		if((eLang == COptionControl.E_LANG.LANG_THA && m_eLang != COptionControl.E_LANG.LANG_THA) || (eLang != COptionControl.E_LANG.LANG_THA && m_eLang == COptionControl.E_LANG.LANG_THA))
		{
			m_bSwitch = true;
		}
		else
			m_bSwitch = false;

		m_eLang = eLang;
	}

	public COptionControl.E_LANG GetDefaultLang()
	{
		return m_eLang;
	}

	public string GetText(int iCode)
	{
		// Returns an empty string when the current language has no table or the code is absent
		// from it.
		if (m_dicText.ContainsKey(m_eLang))
		{
			if (m_dicText[m_eLang].ContainsKey(iCode))
			{
				return m_dicText[m_eLang][iCode];
			}
		}
		return string.Empty;
	}

	public COptionControl.E_LANG GetLanguageCode(string strCode)
	{
		if(m_dicLangCode.ContainsKey(strCode))
		{
			return m_dicLangCode[strCode];
		}
		// An unknown code string falls back to LANG_ENG.
		return COptionControl.E_LANG.LANG_ENG;
	}

	/// <summary>
	/// True for characters in the CJK Unified Ideographs blocks (the base block and Extension A)
	/// and in the CJK Compatibility Ideographs block.
	/// </summary>
	private bool IsHanJa(char c)
	{
		// CJK Unified Ideographs 
		// Extension A
		if ((0x3400 <= c) && (c <= 0x4db5))
			return true;

		// CJK Unified Ideographs	= 0x4E00 ~
		if ((0x4E00 <= c) && (c <= 0x9FFF))  return true;

		// CJK Compatibility Ideographs 
		if ((0xF900 <= c) && (c <= 0xFAFF))  return true;

		if ((0x3400 <= c) && (c <= 0x3DBF))  return true;

		if ((0x4E00 <= c) && (c <= 0x9FAF)) return true;

		return false;
	}

	public bool CheckFontSwitch()
	{
		return m_bSwitch;
	}
}
