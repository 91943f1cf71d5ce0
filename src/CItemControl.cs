/*
 * Loads the drop item, relic and potion tables from one encrypted XML file and answers lookups on
 * them. LoadFromFile is a coroutine that returns at once if a load has already completed.
 * Otherwise it reads and decrypts the bytes, straight from disk or through WWW on Android, and
 * passes the document to LoadItemTable, which fills three dictionaries. CheckDropItem,
 * GetRandDropItem, GetTypeItem and GetPotionInfo only read those dictionaries, so they give empty
 * or default results until the load has run. Lookups that find nothing return a freshly
 * constructed value rather than null.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using LitJson;
using System.Xml.XPath;
using System.Globalization;
using ICSharpCode.SharpZipLib.GZip;

public class CItemControl : CControl
{
	public CItemControl(EControlID eControlID, float fUpdateTime) : base(eControlID, fUpdateTime)
	{

	}

	public override void OnDestroy()
	{

	}

	public override void Init()
	{

	}

	/// <summary>
	/// Drop rows keyed by their 인덱스 value. LoadItemTable fills this once, and the drop lookups scan
	/// it row by row.
	/// </summary>
	private Dictionary<int, stDropItem> m_dicDropItem = new Dictionary<int, stDropItem>();
	/// <summary>
	/// Hands out the live relic dictionary itself. The outer key is the relic index and the inner
	/// key its rank, so dicRelicItem[i][r] is the row for index i at rank r.
	/// </summary>
	public Dictionary<int, Dictionary<byte, stRelic>> dicRelicItem { get { return m_dicRelicItem; } }
	private Dictionary<int, Dictionary<byte, stRelic>> m_dicRelicItem = new	Dictionary<int, Dictionary<byte, stRelic>>();
	private Dictionary<int, stPotion> m_dicPotion = new Dictionary<int, stPotion>();

	public override IEnumerator LoadFromFile()
	{
		// A call after a completed load ends here, so the tables are filled only once; the private
		// dictionaries are never cleared in this class.
		if (GetLoadFromFileComplete())
			yield break;

		TryLoadFromFile();

		string strFilePath = ResourceSwitcher.STREAMING_ASSETS_PATH + "domong_dropitem_table.lkt";
		string strFile = Path.GetFileNameWithoutExtension(strFilePath);
		XmlDocument Xmldoc = new XmlDocument();
		// A null resolver keeps the parser from fetching any external DTD or entity that the table
		// refers to.
		Xmldoc.XmlResolver = null;

		// Off Android the file is read and decrypted straight from disk, so this branch never
		// yields and the whole load runs in the coroutine's first step. The key is a fixed prefix
		// joined with the file name without its extension.
		if (Application.platform != RuntimePlatform.Android)
		{
			byte[] arrBT = CEncryptor.DecryptFileToByte(strFilePath, "calmetro" + Path.GetFileName(strFile));
			Stream stream = new MemoryStream(arrBT);
			Xmldoc.Load(stream);
		}
		else
		{
			// On Android, streaming assets sit inside the APK and can't be opened as plain files,
			// so they are fetched with WWW and the coroutine yields until the request finishes.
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


		// Parsing runs only after the bytes are in the document on either branch, and
		// LoadFromFileComplete is called only after the tables are filled.
		LoadItemTable(Xmldoc);
		LoadFromFileComplete();
	}

	/// <summary>
	/// Walks the root's child groups and dispatches on each group's name; groups other than
	/// dropitem, relic and potion are ignored. Inside a group each child element is one row, and
	/// its attributes are read by name.
	/// </summary>
	private void LoadItemTable(XmlDocument Xmldoc)
	{
		// 리스트 읽기
		XmlElement NodeList = Xmldoc.DocumentElement;
		XmlNodeList GroupNodeList = NodeList.ChildNodes;
		for (int jj = 0; jj < GroupNodeList.Count; jj++)
		{
			switch (GroupNodeList[jj].Name)
			{
				case "dropitem":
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

							strTemp = "인덱스";
							// A drop row needs both 인덱스 and 확률, and a row where either is missing
							// or empty is skipped. Every other attribute is optional and keeps its
							// default when absent.
							if (attrCol[strTemp] == null || attrCol[strTemp].Value == string.Empty)
								continue;

							strTemp = "확률";
							if (attrCol[strTemp] == null || attrCol[strTemp].Value == string.Empty)
								continue;

							stDropItem stTemp = new stDropItem();

							strTemp = "인덱스";
							if (attrCol[strTemp] != null && attrCol[strTemp].Value != string.Empty)
								stTemp.iIndex = int.Parse(attrCol[strTemp].Value);

							strTemp = "몬스터인덱스";
							if (attrCol[strTemp] != null && attrCol[strTemp].Value != string.Empty)
								stTemp.iMonsterIndex = int.Parse(attrCol[strTemp].Value);

							strTemp = "드랍조건";
							if (attrCol[strTemp] != null && attrCol[strTemp].Value != string.Empty)
								stTemp.eCondition = (CItem.e_DropCondition)byte.Parse(attrCol[strTemp].Value);

							strTemp = "기능";
							if (attrCol[strTemp] != null && attrCol[strTemp].Value != string.Empty)
								stTemp.eType = (CItem.e_ItemType)int.Parse(attrCol[strTemp].Value);

							strTemp = "모델No";
							if (attrCol[strTemp] != null && attrCol[strTemp].Value != string.Empty)
								stTemp.strModel = attrCol[strTemp].Value;

							strTemp = "모델Size";
							if (attrCol[strTemp] != null && attrCol[strTemp].Value != string.Empty)
								stTemp.fModelSize = float.Parse(attrCol[strTemp].Value, CultureInfo.InvariantCulture);

							strTemp = "shadowScale";
							if (attrCol[strTemp] != null && attrCol[strTemp].Value != string.Empty)
								stTemp.fShadowSize = float.Parse(attrCol[strTemp].Value, CultureInfo.InvariantCulture);

							strTemp = "장비번호";
							if (attrCol[strTemp] != null && attrCol[strTemp].Value != string.Empty)
								stTemp.iItemIndex  = int.Parse(attrCol[strTemp].Value);

							strTemp = "피버타임";
							if (attrCol[strTemp] != null && attrCol[strTemp].Value != string.Empty)
								stTemp.fFeverTime = float.Parse(attrCol[strTemp].Value, CultureInfo.InvariantCulture);

							strTemp = "회복량";
							if (attrCol[strTemp] != null && attrCol[strTemp].Value != string.Empty)
								stTemp.fRecoverHp = float.Parse(attrCol[strTemp].Value, CultureInfo.InvariantCulture);

							strTemp = "회복시간";
							if (attrCol[strTemp] != null && attrCol[strTemp].Value != string.Empty)
								stTemp.fRecoverTime = float.Parse(attrCol[strTemp].Value, CultureInfo.InvariantCulture);
							
							strTemp = "확률";
							// The rate is stored per row in tenths of a percent. For example, rates
							// 2.5, 10 and 0.33 give 25, 100 and 3. GetRandDropItem adds up the rows
							// that apply to the monster and condition and compares a roll against
							// the running total.
							float fPercent = float.Parse(attrCol[strTemp].Value, CultureInfo.InvariantCulture);
							stTemp.iPercent = Mathf.FloorToInt(fPercent * 10.0f);

							// Unlike the relic and potion sections, Add here has no key check, so
							// a repeated 인덱스 throws ArgumentException and stops the parse.
							m_dicDropItem.Add(stTemp.iIndex, stTemp);
						}
					}
					break;

				case "relic":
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

							strTemp = "index";
							// A relic row needs index and 등급. The pair (index, rank) is the key
							// under which the row is stored.
							if (attrCol[strTemp] == null || attrCol[strTemp].Value == string.Empty)
								continue;

							strTemp = "등급";
							if (attrCol[strTemp] == null || attrCol[strTemp].Value == string.Empty)
								continue;


							stRelic stTemp = new stRelic();

							strTemp = "index";
							if (attrCol[strTemp] != null && attrCol[strTemp].Value != string.Empty)
								stTemp.iIndex = int.Parse(attrCol[strTemp].Value);

							strTemp = "등급";
							if (attrCol[strTemp] != null && attrCol[strTemp].Value != string.Empty)
								stTemp.btRank = byte.Parse(attrCol[strTemp].Value);

							strTemp = "itemname";
							if (attrCol[strTemp] != null && attrCol[strTemp].Value != string.Empty)
								stTemp.strItem = attrCol[strTemp].Value;

							strTemp = "타입";
							if (attrCol[strTemp] != null && attrCol[strTemp].Value != string.Empty)
								stTemp.eType = (CItem.e_RelicType)byte.Parse(attrCol[strTemp].Value);

							strTemp = "value1";
							if (attrCol[strTemp] != null && attrCol[strTemp].Value != string.Empty)
								stTemp.fValue = float.Parse(attrCol[strTemp].Value, CultureInfo.InvariantCulture);

							strTemp = "iconFile";
							if (attrCol[strTemp] != null && attrCol[strTemp].Value != string.Empty)
								stTemp.strIcon = attrCol[strTemp].Value;

							strTemp = "namecode";
							if (attrCol[strTemp] != null && attrCol[strTemp].Value != string.Empty)
								stTemp.iCodeName = int.Parse(attrCol[strTemp].Value);

							strTemp = "stroption";
							if (attrCol[strTemp] != null && attrCol[strTemp].Value != string.Empty)
								stTemp.strOption = attrCol[strTemp].Value;

							strTemp = "optioncode";
							if (attrCol[strTemp] != null && attrCol[strTemp].Value != string.Empty)
								stTemp.iCodeOption = int.Parse(attrCol[strTemp].Value);


							// Rows that share an index go into one inner dictionary keyed by rank.
							// For a repeated (index, rank) pair the first row read is kept and
							// later ones are dropped.
							if (!m_dicRelicItem.ContainsKey(stTemp.iIndex))
								m_dicRelicItem.Add(stTemp.iIndex, new Dictionary<byte, stRelic>());

							if (!m_dicRelicItem[stTemp.iIndex].ContainsKey(stTemp.btRank))
								m_dicRelicItem[stTemp.iIndex].Add(stTemp.btRank, stTemp);
						}
					}
					break;

				case "potion":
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

							strTemp = "index";
							// A potion row needs only index, and for a repeated index the first
							// row is kept.
							if (attrCol[strTemp] == null || attrCol[strTemp].Value == string.Empty)
								continue;


							stPotion stTemp = new stPotion();

							strTemp = "index";
							if (attrCol[strTemp] != null && attrCol[strTemp].Value != string.Empty)
								stTemp.iIndex = int.Parse(attrCol[strTemp].Value);

							strTemp = "type";
							if (attrCol[strTemp] != null && attrCol[strTemp].Value != string.Empty)
								stTemp.eType = (CItem.e_PotionType)byte.Parse(attrCol[strTemp].Value);

							strTemp = "value";
							if (attrCol[strTemp] != null && attrCol[strTemp].Value != string.Empty)
								stTemp.fValue = float.Parse(attrCol[strTemp].Value, CultureInfo.InvariantCulture);

							strTemp = "time";
							if (attrCol[strTemp] != null && attrCol[strTemp].Value != string.Empty)
								stTemp.fTime = float.Parse(attrCol[strTemp].Value, CultureInfo.InvariantCulture);

							strTemp = "itemcode";
							if (attrCol[strTemp] != null && attrCol[strTemp].Value != string.Empty)
								stTemp.iItemCode = int.Parse(attrCol[strTemp].Value);

							if (!m_dicPotion.ContainsKey(stTemp.iIndex))
								m_dicPotion.Add(stTemp.iIndex, stTemp);
						}
					}
					break;
			}
		}


		// Clears the parsed nodes once their data has been copied into the dictionaries.
		Xmldoc.RemoveAll();
		Xmldoc = null;
	}
	
	public override void Update()
	{
	}

	// 몬스터별 드랍템 체크
	public bool CheckDropItem(int iIndex, CItem.e_DropCondition eCondition)
	{
		// Scans every drop row. A row with monster index 0 applies to any monster; otherwise its
		// monster index must equal iIndex. Returns true as soon as one applicable row has the
		// requested condition. For example, a row with monster 0 and condition C makes the answer
		// true for every monster asked about with C.
		bool bDrop = false;
		foreach (int iID in m_dicDropItem.Keys)
		{
			if(m_dicDropItem[iID].iMonsterIndex != 0)
				if (m_dicDropItem[iID].iMonsterIndex != iIndex)
					continue;

			if (m_dicDropItem[iID].eCondition == eCondition)
			{
				bDrop = true;
				break;
			}
		}
		return bDrop;
	}

	public stDropItem GetRandDropItem(int iIndex, CItem.e_DropCondition eCondition)
	{
		// The roll is in 0..999, matching the tenths-of-a-percent rates. The running total adds
		// only the rows of this monster and condition, and the first row whose total exceeds the
		// roll is returned. For example, with rates 25 and 100, a roll of 30 picks the second row.
		int iRand = UnityEngine.Random.Range(0, 1000);
		int iTotalPercent = 0;
		// Rows are visited in dictionary order, which decides the row a given roll lands on. While
		// the applicable total stays at or below 1000, each row's chance is its rate out of 1000.
		// Once the running total passes 1000, the rows past that point can be reached only partly
		// or not at all.
		foreach (int iID in m_dicDropItem.Keys)
		{
			if (m_dicDropItem[iID].iMonsterIndex != 0)
				if (m_dicDropItem[iID].iMonsterIndex != iIndex)
					continue;

			if (m_dicDropItem[iID].eCondition != eCondition)
				continue;

			iTotalPercent += m_dicDropItem[iID].iPercent;
			if (iTotalPercent > iRand)
			{
				return m_dicDropItem[iID];
			}
		}
		// Reached when the roll is at or above the sum of the applicable rates. For example, rates
		// 25 and 100 add up to 125, so any roll from 125 to 999 returns a fresh stDropItem.
		return new stDropItem();
	}

	// 타입별 드랍템
	public stDropItem GetTypeItem(CItem.e_ItemType eType)
	{
		// Returns the first row of the given type in dictionary order, ignoring monster and
		// condition. When no row has that type, a fresh stDropItem is returned.
		foreach (int iID in m_dicDropItem.Keys)
		{
			if (m_dicDropItem[iID].eType == eType)
			{
				return m_dicDropItem[iID];
			}
		}
		return new stDropItem();
	}

	//포션
	public stPotion GetPotionInfo(int iIndex)
	{
		// An unknown index returns a fresh stPotion instead of throwing.
		if (m_dicPotion.ContainsKey(iIndex))
			return m_dicPotion[iIndex];
		return new stPotion();
	}
}
