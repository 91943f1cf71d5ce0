/*
 * Loads loading-screen tips and background names from an encrypted XML file and hands out random
 * entries from them. LoadFromFile runs the same guarded, platform-branched load as the other
 * tables, then LoadItem fills three lists. On each call, the Get methods pick an element of their
 * list at random, each with equal chance.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using LitJson;
using System.Xml.XPath;
using ICSharpCode.SharpZipLib.GZip;

public class CLoadingControl : CControl
{
	public CLoadingControl(EControlID eControlID, float fUpdateTime) : base(eControlID, fUpdateTime)
	{

	}

	public override void OnDestroy()
	{

	}

	public override void Init()
	{
	}

	/// <summary>
	/// Tip texts, tip codes and background names are kept in separate lists, so a position in one
	/// list says nothing about the others.
	/// </summary>
	private List<string> m_lstLoadingText = new List<string>();
	private List<int> m_lstLoadingCode = new List<int>();
	private List<string> m_lstLoadingBG = new List<string>();


	public override IEnumerator LoadFromFile()
	{
		if (GetLoadFromFileComplete())
			yield break;

		TryLoadFromFile();

		string strFilePath = ResourceSwitcher.STREAMING_ASSETS_PATH + "loading_text.lkt";
		string strFile = Path.GetFileNameWithoutExtension(strFilePath);
		XmlDocument Xmldoc = new XmlDocument();
		Xmldoc.XmlResolver = null;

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


		LoadItem(Xmldoc);
		LoadFromFileComplete();
	}

	private void LoadItem(XmlDocument Xmldoc)
	{
		// 리스트 읽기
		XmlElement NodeList = Xmldoc.DocumentElement;
		XmlNodeList GroupNodeList = NodeList.ChildNodes;
		for (int jj = 0; jj < GroupNodeList.Count; jj++)
		{
			// 아이템들 컨테이너
			XmlNodeList NodeBuff = GroupNodeList[jj].ChildNodes;
			XmlAttributeCollection attrCol = null;
			string strTemp = string.Empty;

			// 아이템 갯수만큼
			for (int i = 0; i < NodeBuff.Count; i++)
			{
				// 아이템 정보들 컨테이너
				attrCol = NodeBuff[i].Attributes;

				// The switch sits inside the row loop, so the group name is checked for every row,
				// and rows of any other group are passed over.
				switch (GroupNodeList[jj].Name)
				{
					case "loading":
					{
						strTemp = "index";
						// This break leaves only the switch, so a row without index is skipped and
						// the loop moves on to the next row.
						if (attrCol[strTemp] == null || attrCol[strTemp].Value == string.Empty)
							break;

						string strText = string.Empty;
						int iCode = 0;

						strTemp = "loading_text";
						if (attrCol[strTemp] != null && attrCol[strTemp].Value != string.Empty)
							strText = attrCol[strTemp].Value;

						// Text and code are added independently, since a row may add one, both or
						// neither. The two lists can therefore differ in length.
						if(strText != string.Empty)
							m_lstLoadingText.Add(strText);

						strTemp = "code_loading";
						if (attrCol[strTemp] != null && attrCol[strTemp].Value != string.Empty)
							iCode = int.Parse(attrCol[strTemp].Value);

						// Only positive codes are stored, which lets GetLoadingCode use 0 to mean
						// none.
						if(iCode > 0)
							m_lstLoadingCode.Add(iCode);
					}
					break;

					case "bg":
					{
						strTemp = "index";
						if (attrCol[strTemp] == null || attrCol[strTemp].Value == string.Empty)
							break;


						string strBG = string.Empty;
						strTemp = "bg";
						if (attrCol[strTemp] != null && attrCol[strTemp].Value != string.Empty)
							strBG = attrCol[strTemp].Value;

						if (strBG != string.Empty)
							m_lstLoadingBG.Add(strBG);
					}
					break;
				}
			}
		}


		Xmldoc.RemoveAll();
		Xmldoc = null;
	}
	
	public override void Update()
	{
	}
	
	public string GetLoadingText()
	{
		int iRand = 0;
		// Range with int bounds excludes its upper bound, so the index runs from 0 to Count - 1.
		if(m_lstLoadingText.Count > 0)
			iRand = UnityEngine.Random.Range(0, m_lstLoadingText.Count);
		
		return m_lstLoadingText[iRand];
	}

	public int GetLoadingCode()
	{
		// Returns 0 when no codes were loaded; otherwise it returns a random stored code, and
		// every stored code is above 0.
		int iRand = 0;
		if (m_lstLoadingCode.Count > 0)
			iRand = UnityEngine.Random.Range(0, m_lstLoadingCode.Count);
		else
			return 0;

		return m_lstLoadingCode[iRand];
	}

	public string GetLoadingBG()
	{
		int iRand = 0;
		if(m_lstLoadingBG.Count > 0)
			iRand = UnityEngine.Random.Range(0, m_lstLoadingBG.Count);

		return m_lstLoadingBG[iRand];
	}
}
