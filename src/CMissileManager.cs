/*
 * Keeps a table of missile definitions loaded from an encrypted XML file, spawns live missiles
 * from those definitions and advances each one every tick until it expires. LoadFromFile decrypts
 * and parses the table into m_dicMissileInfo, then tells the game main manager that loading has
 * finished. CreateMissile looks up a definition, computes start and end points, builds the
 * matching CMissile subclass and appends it to m_lstMissile. Update walks that list by time,
 * handling warnings, launch, collision windows, special effects and expiry, and then repositions
 * visuals during play states. The preload methods size visual pools from the table ahead of play,
 * and the removal methods hand visuals back through CVisualManager.
 */
using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

public class CMissileManager : CManager
{
	/// <summary>
	/// Definitions keyed by their table index. When the table holds a duplicate index, the first
	/// row wins and later rows are only logged.
	/// </summary>
	private Dictionary<int, stMissileInfo> m_dicMissileInfo = new Dictionary<int, stMissileInfo>();
	/// <summary>
	/// Parent object for every missile visual. Init finds it by name, so Init must run before
	/// LoadPreMissile or CreateMissile use it.
	/// </summary>
	private GameObject m_goModelMissile;
	/// <summary>
	/// Source of missile ids. The private CreateMissile post-increments it, so ids run 0, 1, 2, …
	/// and ClearMissile never resets it.
	/// </summary>
	private int m_iMissileCount;
	/// <summary>
	/// Live missiles in creation order. Entries can be null; Update and the
	/// RemoveMissileBeforeStartDelay variants drop them when they meet them.
	/// </summary>
	private List<CMissile> m_lstMissile;

	public CMissileManager(EManagerID eManagerID, float fUpdateTime)
		: base(eManagerID, fUpdateTime)
	{
		this.m_lstMissile = new List<CMissile>();
	}

	public override void OnDestroy()
	{
		// Visuals are destroyed before the list reference is dropped, because ClearMissile needs
		// the list to find them.
		this.ClearMissile();
		this.m_lstMissile = null;
	}

	/// <summary>
	/// Unlike the removal methods, which only mark visuals unused, this destroys each missile's
	/// main visual outright and spawns no explosion missiles. Danger marks and shadows are not
	/// touched here.
	/// </summary>
	public void ClearMissile()
	{
		// The visual manager is registered under MI_START_INIT, and every method in this class
		// fetches it this way. When it is missing, entries are still nulled and cleared.
		CVisualManager visualManager = (CVisualManager)this.Manager(CManager.EManagerID.MI_START_INIT);
		for (int i = 0; i < this.m_lstMissile.Count; i++)
		{
			CMissile missile = this.m_lstMissile[i];
			if (missile != null)
			{
				if (visualManager != null)
				{
					visualManager.DestroyVisual(missile.sVisualIndex);
				}
				this.m_lstMissile[i] = null;
			}
		}
		this.m_lstMissile.Clear();
	}

	public override void Init()
	{
		// GameObject.Find matches by name and returns null when no such object exists.
		this.m_goModelMissile = GameObject.Find("ModelMissile");
	}

	/// <summary>
	/// Coroutine so that the Android branch can yield on the WWW request. It always ends by parsing
	/// the table and reporting completion.
	/// </summary>
	public override IEnumerator LoadFromFile()
	{
		string fileFullPath = ResourceSwitcher.STREAMING_ASSETS_PATH + "missile_table.lkt";
		// Name without extension, used below to build the decryption key.
		string fileName = Path.GetFileNameWithoutExtension(fileFullPath);
		XmlDocument Xmldoc = new XmlDocument();
		// A null resolver keeps XmlDocument from fetching any external resources the XML refers
		// to.
		Xmldoc.XmlResolver = null;
		if (Application.platform == RuntimePlatform.Android)
		{
			using (WWW www = new WWW(fileFullPath))
			{
				yield return www;
				if (www.error != null)
				{
					CDefine.DebugLog("error : " + www.error.ToString());
				}
				// The key is a fixed prefix joined to the extension-less file name. GetFileName
				// returns that name unchanged because it has no directory part.
				Stream stream = new MemoryStream(CEncryptor.DecryptByteToByte(www.bytes, "calmetro" + Path.GetFileName(fileName)));
				Xmldoc.Load(stream);
			}
		}
		else
		{
			Stream stream = new MemoryStream(CEncryptor.DecryptFileToByte(fileFullPath, "calmetro" + Path.GetFileName(fileName)));
			Xmldoc.Load(stream);
		}
		// Parsing fills m_dicMissileInfo before completion is reported, so anything waiting on the
		// load sees a full table.
		this.LoadMissileTable(Xmldoc);
		CGameMain gameMain = (CGameMain)this.Manager(CManager.EManagerID.MI_GAME_MAIN);
		gameMain.AddManagerLoadComplete();
		yield break;
	}

	/// <summary>
	/// Only root children named "missile" or "user_missile" are read, and both feed the same
	/// dictionary. Each child element that has a non-empty "index" attribute becomes one
	/// stMissileInfo. Attributes that are missing or empty leave the field at its default (0, null
	/// or a zero vector). int.Parse, byte.Parse and float.Parse throw on malformed text, which ends
	/// the load.
	/// </summary>
	private void LoadMissileTable(XmlDocument Xmldoc)
	{
		XmlElement root = Xmldoc.DocumentElement;
		XmlNodeList rootNodeList = root.ChildNodes;
		for (int i = 0; i < rootNodeList.Count; i++)
		{
			string name = rootNodeList[i].Name;
			switch (name)
			{
			case "missile":
			case "user_missile":
			{
				XmlNodeList missileList = rootNodeList[i].ChildNodes;
				for (int j = 0; j < missileList.Count; j++)
				{
					XmlAttributeCollection attributeCollection = missileList[j].Attributes;
					string key = "index";
					// Rows with no index attribute, or an empty one, are skipped entirely.
					if (attributeCollection[key] != null)
					{
						if (!(attributeCollection[key].Value == string.Empty))
						{
							// A fresh default struct per row, so no values carry over from the
							// previous row.
							stMissileInfo stMissileInfo = default(stMissileInfo);
							key = "index";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.iIndex = int.Parse(attributeCollection[key].Value);
							}
							key = "공격방향";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								// Enum fields are read as bytes, so only 0–255 parse. A number
								// outside the enum's named members is still stored as that number.
								stMissileInfo.eDirection = (stMissileInfo.e_Direction)byte.Parse(attributeCollection[key].Value);
							}
							key = "타입";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.eType = (stMissileInfo.e_Type)byte.Parse(attributeCollection[key].Value);
							}
							key = "파괴";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.eDestroy = (stMissileInfo.e_Destroy)byte.Parse(attributeCollection[key].Value);
							}
							key = "지속";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.eKeepType = (stMissileInfo.e_KeepType)byte.Parse(attributeCollection[key].Value);
							}
							key = "땅볼";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								// InvariantCulture makes "1.5" parse the same way whatever the
								// device locale is.
								stMissileInfo.fGroundPosition = float.Parse(attributeCollection[key].Value, CultureInfo.InvariantCulture);
							}
							key = "이름";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.strName = attributeCollection[key].Value;
							}
							key = "모델No";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.strModelFile = attributeCollection[key].Value;
							}
							key = "모델Size";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.fModelSize = float.Parse(attributeCollection[key].Value, CultureInfo.InvariantCulture);
							}
							key = "텍스쳐No";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.strTextureFile = attributeCollection[key].Value;
							}
							key = "개수";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.btCount = byte.Parse(attributeCollection[key].Value);
							}
							// A missing or zero count becomes 1. Preloading and explosion spawning
							// then always handle at least one model. For example, no "개수"
							// attribute gives btCount 1.
							if (stMissileInfo.btCount == 0)
							{
								stMissileInfo.btCount = 1;
							}
							key = "간격딜레이";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.fDiffDelayTime = float.Parse(attributeCollection[key].Value, CultureInfo.InvariantCulture);
							}
							key = "간격x";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.v3Interval.x = float.Parse(attributeCollection[key].Value, CultureInfo.InvariantCulture);
							}
							key = "간격y";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.v3Interval.y = float.Parse(attributeCollection[key].Value, CultureInfo.InvariantCulture);
							}
							key = "간격z";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.v3Interval.z = float.Parse(attributeCollection[key].Value, CultureInfo.InvariantCulture);
							}
							key = "목표x";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.v3Target.x = float.Parse(attributeCollection[key].Value, CultureInfo.InvariantCulture);
							}
							key = "목표y";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.v3Target.y = float.Parse(attributeCollection[key].Value, CultureInfo.InvariantCulture);
							}
							key = "목표z";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.v3Target.z = float.Parse(attributeCollection[key].Value, CultureInfo.InvariantCulture);
							}
							key = "공격력계수";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.fAttackFactor = float.Parse(attributeCollection[key].Value, CultureInfo.InvariantCulture);
							}
							key = "타격범위m";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.fHitRange = float.Parse(attributeCollection[key].Value, CultureInfo.InvariantCulture);
							}
							key = "오차범위";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.fRandPos = float.Parse(attributeCollection[key].Value, CultureInfo.InvariantCulture);
							}
							key = "투사체속도s";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.fSpeedS = float.Parse(attributeCollection[key].Value, CultureInfo.InvariantCulture);
							}
							key = "투사체속도m_s";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.fSpeedMS = float.Parse(attributeCollection[key].Value, CultureInfo.InvariantCulture);
							}
							key = "공격간격";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.fHitTime = float.Parse(attributeCollection[key].Value, CultureInfo.InvariantCulture);
							}
							key = "예고";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.fWarningTime = float.Parse(attributeCollection[key].Value, CultureInfo.InvariantCulture);
							}
							key = "예고Scale";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.fWarningScale = float.Parse(attributeCollection[key].Value, CultureInfo.InvariantCulture);
							}
							// A zero warning scale becomes 1, so a warning marker is never created
							// at zero size.
							if (stMissileInfo.fWarningScale == 0f)
							{
								stMissileInfo.fWarningScale = 1f;
							}
							key = "Degree";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.fDegree = float.Parse(attributeCollection[key].Value, CultureInfo.InvariantCulture);
							}
							key = "OffSet";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.fOffSet = float.Parse(attributeCollection[key].Value, CultureInfo.InvariantCulture);
							}
							key = "rotationX";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.v3AddRotation.x = float.Parse(attributeCollection[key].Value, CultureInfo.InvariantCulture);
							}
							key = "rotationY";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.v3AddRotation.y = float.Parse(attributeCollection[key].Value, CultureInfo.InvariantCulture);
							}
							key = "rotationZ";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.v3AddRotation.z = float.Parse(attributeCollection[key].Value, CultureInfo.InvariantCulture);
							}
							key = "이펙트이름";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.strExplosionFile = attributeCollection[key].Value;
							}
							key = "이펙트Size";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.fExplosionScale = float.Parse(attributeCollection[key].Value, CultureInfo.InvariantCulture);
							}
							key = "발사사운드";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.strLaunchSound = attributeCollection[key].Value;
							}
							key = "폭발사운드";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.strExplosionSound = attributeCollection[key].Value;
							}
							key = "발사위치";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.strStartBipPosition = attributeCollection[key].Value;
							}
							key = "선딜레이";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.fFirstDelayTime = float.Parse(attributeCollection[key].Value, CultureInfo.InvariantCulture);
							}
							key = "startX";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.v3StartPosition.x = float.Parse(attributeCollection[key].Value, CultureInfo.InvariantCulture);
							}
							key = "startY";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.v3StartPosition.y = float.Parse(attributeCollection[key].Value, CultureInfo.InvariantCulture);
							}
							key = "startZ";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.v3StartPosition.z = float.Parse(attributeCollection[key].Value, CultureInfo.InvariantCulture);
							}
							key = "shadowScale";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.fShadowScale = float.Parse(attributeCollection[key].Value, CultureInfo.InvariantCulture);
							}
							key = "폭발미사일";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.iExplosionMissile = int.Parse(attributeCollection[key].Value);
							}
							key = "폭발시간";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.fExplosionTime = float.Parse(attributeCollection[key].Value, CultureInfo.InvariantCulture);
							}
							key = "데미지타입";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.eDamageType = (stMissileInfo.e_damageType)int.Parse(attributeCollection[key].Value);
							}
							key = "원거리근거리";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								// Only the exact value 1 sets bDirectAttack. For example, "0" or
								// "2" leaves it false.
								stMissileInfo.bDirectAttack = (int.Parse(attributeCollection[key].Value) == 1);
							}
							key = "특수속성";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.eSpecialType = (stMissileInfo.e_SpecialType)byte.Parse(attributeCollection[key].Value);
							}
							key = "특수발동";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.eSpecialInvoke = (stMissileInfo.e_SpecialInvoke)byte.Parse(attributeCollection[key].Value);
							}
							key = "특수간격";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.fSpecialInterval = float.Parse(attributeCollection[key].Value, CultureInfo.InvariantCulture);
							}
							key = "특수이펙트";
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.strSpecialEffect = attributeCollection[key].Value;
							}
							// Numbered attributes are read in sequence, 특수수치1, 특수수치2, …, until one
							// is missing or empty. Example: 1 and 2 present, 3 absent gives a
							// two-item list. If number 1 is absent the list stays null, even when
							// higher numbers exist.
							byte b = 1;
							key = "특수수치" + b;
							if (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
							{
								stMissileInfo.lstSpecialValue = new List<float>();
								while (attributeCollection[key] != null && attributeCollection[key].Value != string.Empty)
								{
									stMissileInfo.lstSpecialValue.Add(float.Parse(attributeCollection[key].Value, CultureInfo.InvariantCulture));
									key = "특수수치" + (b += 1);
								}
							}
							// The first row with a given index is kept. Later rows with the same
							// index are logged and dropped.
							if (!this.m_dicMissileInfo.ContainsKey(stMissileInfo.iIndex))
							{
								this.m_dicMissileInfo.Add(stMissileInfo.iIndex, stMissileInfo);
							}
							else
							{
								CDefine.DebugLog("미사일 중복키:" + stMissileInfo.iIndex);
							}
						}
					}
				}
				break;
			}
			}
		}
		// Clears the parsed DOM once every row has been copied into structs.
		Xmldoc.RemoveAll();
		Xmldoc = null;
	}

	/// <summary>
	/// Records how many instances of a model file to preload. The largest count requested for that
	/// file is kept, and counts are not added up. Example: "A" with 3, then 5, then 2 gives 5. A
	/// first request of 0 is stored as 1. Null or empty names are ignored.
	/// </summary>
	private void AddPreMissileCount(ref Dictionary<string, int> dicTotalModelCount, string strModelFile, int iCount)
	{
		if (string.IsNullOrEmpty(strModelFile))
		{
			return;
		}
		if (!dicTotalModelCount.ContainsKey(strModelFile))
		{
			dicTotalModelCount.Add(strModelFile, (iCount != 0) ? iCount : 1);
		}
		else if (dicTotalModelCount[strModelFile] < iCount)
		{
			dicTotalModelCount[strModelFile] = iCount;
		}
	}

	/// <summary>
	/// Same maximum-count rule as AddPreMissileCount, applied to sound files.
	/// </summary>
	private void AddPreSoundCount(ref Dictionary<string, int> dicTotalSoundCount, string strSoundFile, int iCount)
	{
		if (string.IsNullOrEmpty(strSoundFile))
		{
			return;
		}
		if (!dicTotalSoundCount.ContainsKey(strSoundFile))
		{
			dicTotalSoundCount.Add(strSoundFile, (iCount != 0) ? iCount : 1);
		}
		else if (dicTotalSoundCount[strSoundFile] < iCount)
		{
			dicTotalSoundCount[strSoundFile] = iCount;
		}
	}

	/// <summary>
	/// Fills both preload dictionaries before play. It covers the player-side missile and skill
	/// assets for each non-null user, then each listed monster card with its skill sets. Every
	/// contribution goes through the max-count helpers, so calling this again with the same
	/// dictionaries does not raise counts.
	/// </summary>
	public void CalcCountPreMissile(ref Dictionary<string, int> dicTotalModelCount, ref Dictionary<string, int> dicTotalSoundCount, List<int> lstMonster)
	{
		CCardControl cardControl = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);
		CUserControl userControl = (CUserControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_USER_CONTROL);
		CSkillControl skillControl = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);
		CCharacterControl charControl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
		CSoundControl soundControl = (CSoundControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SOUND_CONTROL);
		foreach (long current in userControl.dicUser.Keys)
		{
			CUser cUser = userControl.dicUser[current];
			if (cUser != null)
			{
				// Table entry 10001 is added once per non-null user. Because the helpers keep a
				// maximum, repeated users do not inflate its count.
				stMissileInfo missileInfo = this.GetMissileInfo(10001);
				this.AddPreMissileCount(ref dicTotalModelCount, missileInfo.strModelFile, (int)missileInfo.btCount);
				this.AddPreMissileCount(ref dicTotalModelCount, missileInfo.strExplosionFile, 1);
				this.AddPreSoundCount(ref dicTotalSoundCount, missileInfo.strLaunchSound, 1);
				this.AddPreSoundCount(ref dicTotalSoundCount, missileInfo.strExplosionSound, 1);
				// The character comes from the local client user (pUser), not from cUser, so every
				// pass of this loop reads the same character.
				stCharacterInfo characterInfo = charControl.GetCharacterInfo(CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex);
				stSoundTable soundTable = soundControl.GetSoundTable(characterInfo.iIndex);
				foreach (string index in soundTable.dicMotion.Keys)
				{
					this.AddPreSoundCount(ref dicTotalSoundCount, soundTable.dicMotion[index], 1);
				}
				// Each active skill adds its start and arrow effects and its start sound, together
				// with its missile's model, explosion and sounds.
				for (byte b = 0; b < characterInfo.lstSkillActive.Count; b += 1)
				{
					stSkillInfo skillInfo = skillControl.GetSkillInfo(characterInfo.lstSkillActive[(int)b]);
					missileInfo = this.GetMissileInfo(skillInfo.iMissileIndex);
					this.AddPreMissileCount(ref dicTotalModelCount, skillInfo.strStartEffect, 1);
					this.AddPreMissileCount(ref dicTotalModelCount, skillInfo.strArrowEffect, 1);
					this.AddPreMissileCount(ref dicTotalModelCount, missileInfo.strModelFile, (int)missileInfo.btCount);
					this.AddPreMissileCount(ref dicTotalModelCount, missileInfo.strExplosionFile, 1);
					this.AddPreSoundCount(ref dicTotalSoundCount, skillInfo.strStartSound, 1);
					this.AddPreSoundCount(ref dicTotalSoundCount, missileInfo.strLaunchSound, 1);
					this.AddPreSoundCount(ref dicTotalSoundCount, missileInfo.strExplosionSound, 1);
				}
			}
		}
		for (int i = 0; i < lstMonster.Count; i++)
		{
			stCardInfo cardInfo = cardControl.GetCardInfo(lstMonster[i]);
			// Card index 0 is treated as "no card", and that monster is skipped.
			if (cardInfo.iIndex != 0)
			{
				stSoundTable soundTable2 = soundControl.GetSoundTable(cardInfo.iAniNo);
				// The card's missile and skill sets are only examined inside this check. A card
				// whose sound table has index 0 adds nothing at all.
				if (soundTable2.iIndex != 0)
				{
					foreach (string index2 in soundTable2.dicMotion.Keys)
					{
						this.AddPreSoundCount(ref dicTotalSoundCount, soundTable2.dicMotion[index2], 1);
					}
					stMissileInfo missileInfo = this.GetMissileInfo(cardInfo.iMissileIndex);
					this.AddPreMissileCount(ref dicTotalModelCount, missileInfo.strModelFile, (int)missileInfo.btCount);
					this.AddPreMissileCount(ref dicTotalModelCount, missileInfo.strExplosionFile, 1);
					this.AddPreSoundCount(ref dicTotalSoundCount, missileInfo.strLaunchSound, 1);
					this.AddPreSoundCount(ref dicTotalSoundCount, missileInfo.strExplosionSound, 1);
					// Skill sets are probed by slot 0 up to 98, stopping at the first slot whose
					// set has index 0.
					for (int j = 0; j < 99; j++)
					{
						stMonsterSkillSet monsterSkillSet = cardControl.GetMonsterSkillSet(cardInfo.iIndex, j);
						if (monsterSkillSet.iIndex == 0)
						{
							break;
						}
						if (monsterSkillSet.lstActive != null)
						{
							for (int k = 0; k < monsterSkillSet.lstActive.Count; k++)
							{
								if (monsterSkillSet.lstActive[k].lstSkill != null)
								{
									int l = 0;
									while (l < monsterSkillSet.lstActive[k].lstSkill.Count)
									{
										this.CalcCountPreMonsterSkill(ref dicTotalModelCount, ref dicTotalSoundCount, monsterSkillSet.lstActive[k].lstSkill[l]);
										l++;
									}
								}
							}
						}
						if (monsterSkillSet.lstHPSkill != null)
						{
							for (int m = 0; m < monsterSkillSet.lstHPSkill.Count; m++)
							{
								this.CalcCountPreMonsterSkill(ref dicTotalModelCount, ref dicTotalSoundCount, monsterSkillSet.lstHPSkill[m].iSkill);
							}
						}
						if (monsterSkillSet.sHittedSkill != null)
						{
							for (int n = 0; n < monsterSkillSet.sHittedSkill.Length; n++)
							{
								this.CalcCountPreMonsterSkill(ref dicTotalModelCount, ref dicTotalSoundCount, monsterSkillSet.sHittedSkill[n].iAttackUseSkill);
							}
						}
						// Create, hit and die skills are always passed on. The callee returns
						// early when the looked-up skill has index 0.
						this.CalcCountPreMonsterSkill(ref dicTotalModelCount, ref dicTotalSoundCount, monsterSkillSet.iCreateUseSkill);
						this.CalcCountPreMonsterSkill(ref dicTotalModelCount, ref dicTotalSoundCount, monsterSkillSet.iHitUseSkill);
						this.CalcCountPreMonsterSkill(ref dicTotalModelCount, ref dicTotalSoundCount, monsterSkillSet.iDieUseSkill);
					}
				}
			}
		}
	}

	/// <summary>
	/// Adds assets for one monster skill and its direct child skill (iChild). Only throwStone
	/// skills with a missile list contribute, and grandchildren are not followed.
	/// </summary>
	private void CalcCountPreMonsterSkill(ref Dictionary<string, int> dicTotalModelCount, ref Dictionary<string, int> dicTotalSoundCount, int iSkillIndex)
	{
		CCardControl cardControl = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);
		stMonsterSkill monsterSkill = cardControl.GetMonsterSkill(iSkillIndex);
		if (monsterSkill.iIndex == 0)
		{
			return;
		}
		if (monsterSkill.eType == stMonsterSkill.e_Type.throwStone && monsterSkill.lstMissileIndex != null)
		{
			for (int i = 0; i < monsterSkill.lstMissileIndex.Count; i++)
			{
				stMissileInfo missileInfo = this.GetMissileInfo(monsterSkill.lstMissileIndex[i]);
				this.AddPreMissileCount(ref dicTotalModelCount, missileInfo.strModelFile, (int)missileInfo.btCount);
				this.AddPreMissileCount(ref dicTotalModelCount, missileInfo.strExplosionFile, 1);
				this.AddPreSoundCount(ref dicTotalSoundCount, missileInfo.strLaunchSound, 1);
				this.AddPreSoundCount(ref dicTotalSoundCount, missileInfo.strExplosionSound, 1);
			}
		}
		// Reuses the same variable for the child. A child index of 0 ends the method early through
		// the check below.
		monsterSkill = cardControl.GetMonsterSkill(monsterSkill.iChild);
		if (monsterSkill.iIndex == 0)
		{
			return;
		}
		if (monsterSkill.eType == stMonsterSkill.e_Type.throwStone && monsterSkill.lstMissileIndex != null)
		{
			for (int j = 0; j < monsterSkill.lstMissileIndex.Count; j++)
			{
				stMissileInfo missileInfo = this.GetMissileInfo(monsterSkill.lstMissileIndex[j]);
				this.AddPreMissileCount(ref dicTotalModelCount, missileInfo.strModelFile, (int)missileInfo.btCount);
				this.AddPreMissileCount(ref dicTotalModelCount, missileInfo.strExplosionFile, 1);
				this.AddPreSoundCount(ref dicTotalSoundCount, missileInfo.strLaunchSound, 1);
				this.AddPreSoundCount(ref dicTotalSoundCount, missileInfo.strExplosionSound, 1);
			}
		}
	}

	/// <summary>
	/// Preloads each model as many times as its count, parented under m_goModelMissile. Example:
	/// {"A": 3} makes three PreLoadVisual calls for "A".
	/// </summary>
	public void LoadPreMissile(Dictionary<string, int> dicTotalModelCount)
	{
		CVisualManager visualManager = (CVisualManager)this.Manager(CManager.EManagerID.MI_START_INIT);
		foreach (string current in dicTotalModelCount.Keys)
		{
			for (int i = 0; i < dicTotalModelCount[current]; i++)
			{
				visualManager.PreLoadVisual(current, this.m_goModelMissile, false, false);
			}
		}
	}

	/// <summary>
	/// Returns a copy of the definition, or a default struct whose iIndex is 0 when the index is
	/// unknown. Callers treat iIndex 0 as "not found".
	/// </summary>
	public stMissileInfo GetMissileInfo(int iIndex)
	{
		if (this.m_dicMissileInfo.ContainsKey(iIndex))
		{
			return this.m_dicMissileInfo[iIndex];
		}
		return default(stMissileInfo);
	}

	/// <summary>
	/// Rotates a relative offset in the XZ plane around the player by the player's yaw, then adds
	/// the vertical offset directly. Example: offset (1,0,0) with rotation 90° gives fRadian -π/2 +
	/// atan2(0,1) = -π/2, so x += 0 and z += -1, and the result is player + (0,0,-1).
	/// </summary>
	public Vector3 CalcRelativeLocation(Vector3 v3PlayerPosition, float fRotation, Vector3 v3RelativePosition)
	{
		// The angle is negated because this code builds x from cosine and z from sine, while the
		// yaw it receives is measured the other way.
		float fRadian = -(fRotation * Mathf.PI / 180f);
		Vector2 v2Relative = new Vector2(v3RelativePosition.x, v3RelativePosition.z);
		fRadian += Mathf.Atan2(v2Relative.y, v2Relative.x);
		Vector3 v3Location = v3PlayerPosition;
		v3Location.x += Mathf.Cos(fRadian) * v2Relative.magnitude;
		v3Location.y += v3RelativePosition.y;
		v3Location.z += Mathf.Sin(fRadian) * v2Relative.magnitude;
		return v3Location;
	}

	/// <summary>
	/// Advances each missile by time, then syncs positions. The list is walked with a manual index
	/// because entries are removed during the walk. The index is not advanced after a removal, so
	/// the element that slides into slot i is still handled.
	/// </summary>
	public override void Update()
	{
		COptionControl cOptionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
		CVisualManager visualManager = (CVisualManager)this.Manager(CManager.EManagerID.MI_START_INIT);
		CSoundManager soundManager = (CSoundManager)this.Manager(CManager.EManagerID.MI_SOUND_MANAGER);
		CMissile cMissile = null;
		int i = 0;
		while (i < this.m_lstMissile.Count)
		{
			cMissile = this.m_lstMissile[i];
			if (cMissile == null)
			{
				this.m_lstMissile.RemoveAt(i);
			}
			else
			{
				// Warning phase. CreateMissile sets fWarningTime to the requested start time and
				// moves fStartTime later by the definition's warning duration. The marker
				// therefore appears first and the missile launches fWarningTime seconds
				// afterwards.
				if (cMissile.bWaring && cMissile.fWarningTime < Time.time)
				{
					cMissile.bWaring = false;
					// Trajectory warnings stay up for the flight time plus the warning time plus
					// 0.1 s. Others last the warning time plus 0.1 s. Either way the marker is
					// placed on the ground (y = 0) under the end point.
					if (cMissile.sMissileInfo.eType == stMissileInfo.e_Type.trajectory)
					{
						CDefine.v3Temp = cMissile.v3EndPos;
						CDefine.v3Temp.y = 0f;
						CTriggerManager cTriggerManager = (CTriggerManager)this.Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
						cTriggerManager.CreateTrigger(new CTriggerWarningTime(cMissile.pUnit.iIndex, cMissile.iIndex, cMissile.fWarningTime, 0f, "Prefabs/FX/Fx_warning", CDefine.v3Temp, cMissile.sMissileInfo.fWarningScale, cMissile.fDurationTime + cMissile.sMissileInfo.fWarningTime + 0.1f, false, true));
					}
					else
					{
						CDefine.v3Temp = cMissile.v3EndPos;
						CDefine.v3Temp.y = 0f;
						CTriggerManager cTriggerManager2 = (CTriggerManager)this.Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
						cTriggerManager2.CreateTrigger(new CTriggerWarningTime(cMissile.pUnit.iIndex, cMissile.iIndex, cMissile.fWarningTime, 0f, "Prefabs/FX/Fx_warning", CDefine.v3Temp, cMissile.sMissileInfo.fWarningScale, cMissile.sMissileInfo.fWarningTime + 0.1f, false, true));
					}
				}
				// Nothing below runs until the start time has passed. Unlaunched missiles only get
				// their warning handled and are left in place.
				if (cMissile.fStartTime < Time.time)
				{
					// bLaunchSound doubles as the "already launched" flag, so this block runs only
					// once per missile.
					if (!cMissile.bLaunchSound)
					{
						cMissile.pVisual.Enable(true, true);
						visualManager.SetParticleScale(cMissile.sVisualIndex, cMissile.sMissileInfo.fModelSize);
						if (cOptionControl.eGraphic == COptionControl.E_GRAPHIC.GRAPHIC_LOW)
						{
							visualManager.SetLowGraphicParticle(cMissile.sVisualIndex);
						}
						if (cMissile.sMissileInfo.eType == stMissileInfo.e_Type.trajectory)
						{
							// Trajectory missiles start with collision off. It is switched on at
							// half of the flight time further down.
							cMissile.EnableAllCollision(false);
						}
						else
						{
							cMissile.EnableAllCollision(true);
						}
						if (cMissile.pObjectShadowVisual != null)
						{
							cMissile.pObjectShadowVisual.Enable(true, true);
						}
						// The "_02"/"_03" check has to come before the plain "FX_Tentacle" check,
						// because those names contain it too.
						if (cMissile.pVisual.pGameObject.name.Contains("FX_Tentacle_02") || cMissile.pVisual.pGameObject.name.Contains("FX_Tentacle_03"))
						{
							visualManager.AnimationPlay(cMissile.pVisual.sVisualIndex, "Tentacle_up02");
							// Queues five idle loops per second of flight after the rise clip.
							// Example: 2 s gives j < 10, so 10 clips. 1.1 s gives j < 5.5, so 6
							// clips.
							for (int j = 0; j < cMissile.fDurationTime * 5f; j++)
							{
								visualManager.AnimationPlayQueued(cMissile.pVisual.sVisualIndex, "Tentacle_idle02");
							}
						}
						else if (cMissile.pVisual.pGameObject.name.Contains("FX_Tentacle"))
						{
							visualManager.AnimationPlay(cMissile.pVisual.sVisualIndex, "Tentacle_up");
							for (int k = 0; k < cMissile.fDurationTime * 5f; k++)
							{
								visualManager.AnimationPlayQueued(cMissile.pVisual.sVisualIndex, "Tentacle_idle");
							}
						}
						soundManager.AddPlay(cMissile.strLaunchSound);
						cMissile.bLaunchSound = true;
						// Reduces to this: start is a named bone, not local_position or
						// world_position, and the relative or absolute offset is non-zero. A
						// relative offset wins over an absolute one. The flight time is then
						// recomputed from the launch point.
						if ((cMissile.v3RelativePosition != Vector3.zero && cMissile.sMissileInfo.strStartBipPosition != "local_position" && cMissile.sMissileInfo.strStartBipPosition != "world_position") || (cMissile.v3AbsolutePosition != Vector3.zero && cMissile.sMissileInfo.strStartBipPosition != "local_position" && cMissile.sMissileInfo.strStartBipPosition != "world_position"))
						{
							if (cMissile.v3RelativePosition != Vector3.zero)
							{
								cMissile.CalcTime(this.CalcRelativeLocation(cMissile.pUnit.pMove.vPosition, cMissile.pUnit.pMove.vRotation.y, cMissile.v3RelativePosition));
							}
							else if (cMissile.v3AbsolutePosition != Vector3.zero)
							{
								cMissile.CalcTime(cMissile.v3AbsolutePosition);
							}
						}
						// The start variant of forceField fires its pull once, at launch. The
						// periodic variant is handled below.
						if (cMissile.sMissileInfo.eSpecialType == stMissileInfo.e_SpecialType.forceField && cMissile.sMissileInfo.eSpecialInvoke == stMissileInfo.e_SpecialInvoke.foceField_start)
						{
							this.SpecialAtrribute(cMissile.iIndex);
						}
					}
					// Example: start 10 s, duration 2 s gives collisions at 11 s. bLaunchEnable
					// makes sure this happens only once.
					if (!cMissile.bLaunchEnable && cMissile.sMissileInfo.eType == stMissileInfo.e_Type.trajectory && cMissile.fStartTime + cMissile.fDurationTime * 0.5f <= Time.time)
					{
						cMissile.EnableAllCollision(true);
						cMissile.bLaunchEnable = true;
					}
					// Guards the division below. fScaledTime runs from 0 at launch to 1 at the
					// planned arrival.
					if (cMissile.fDurationTime <= 0f)
					{
						cMissile.fScaledTime = 0f;
					}
					else
					{
						cMissile.fScaledTime = (Time.time - cMissile.fStartTime) / cMissile.fDurationTime;
					}
					cMissile.Update();
					cMissile.UpdateGround();
					cMissile.UpdateRotation();
					// Periodic re-hit. The definition's fHitTime is the interval, and the
					// missile's fHitTime holds the last re-enable time. Example: interval 0.5 and
					// last 10.0 re-enable collisions at about 10.51.
					if (cMissile.sMissileInfo.fHitTime != 0f && cMissile.sMissileInfo.fHitTime < Time.time - cMissile.fHitTime)
					{
						cMissile.fHitTime = Time.time;
						cMissile.EnableAllCollision(true);
					}
					// An invoke value of 0 means the pull repeats every fSpecialInterval seconds,
					// with time built up from deltaTime and reset on each fire.
					if (cMissile.sMissileInfo.eSpecialType == stMissileInfo.e_SpecialType.forceField && (byte)cMissile.sMissileInfo.eSpecialInvoke == 0)
					{
						cMissile.fUpdateTime += Time.deltaTime;
						if (cMissile.sMissileInfo.fSpecialInterval < cMissile.fUpdateTime)
						{
							cMissile.fUpdateTime = 0f;
							this.SpecialAtrribute(cMissile.iIndex);
						}
					}
					// From arrival onward both ground-summon variants are offered every tick.
					// SummonWaveMonster allows only the configured variant, only for trajectory
					// missiles, and only once.
					if (cMissile.fStartTime + cMissile.fDurationTime <= Time.time)
					{
						this.SummonWaveMonster(cMissile, stMissileInfo.e_SpecialInvoke.summonWave_parabolicGround);
						this.SummonWaveMonster(cMissile, stMissileInfo.e_SpecialInvoke.summonWave_parabolicGroundAndHit);
					}
					// Expiry: either the end time has passed on a missile that is not bouncing, or
					// a set explosion time has passed since launch. Visuals go back to the pool,
					// explosion missiles are spawned, and the entry is removed without advancing
					// i.
					if ((!cMissile.bBounding && cMissile.fEndTime < Time.time) || (cMissile.sMissileInfo.fExplosionTime != 0f && cMissile.fStartTime + cMissile.sMissileInfo.fExplosionTime < Time.time))
					{
						if (cMissile.pDangerMark != null)
						{
							visualManager.SetUseVisual(cMissile.pDangerMark.sVisualIndex, false);
						}
						if (cMissile.pObjectShadowVisual != null)
						{
							visualManager.SetUseVisual(cMissile.pObjectShadowVisual.sVisualIndex, false);
						}
						visualManager.SetUseVisual(cMissile.sVisualIndex, false);
						this.LaunchExplosion(cMissile);
						this.m_lstMissile.RemoveAt(i);
						cMissile = null;
						continue;
					}
				}
				i++;
			}
		}
		// Runs after every missile has been advanced, so the visuals show this tick's positions.
		this.UpdateEventState();
	}

	/// <summary>
	/// Spawns the definition's follow-up missile btCount times from the dying missile's position,
	/// fanned alternately: b = 0, 1, 2, 3, 4 gives factors 0, +1, -1, +2, -2. CreateMissile reads
	/// only v3Interval.x, as an angle in degrees. Example: x = 15 and count 3 give 0°, +15° and
	/// -15°.
	/// </summary>
	private void LaunchExplosion(CMissile pMissile)
	{
		if (pMissile.sMissileInfo.iExplosionMissile != 0)
		{
			stMissileInfo missileInfo = this.GetMissileInfo(pMissile.sMissileInfo.iExplosionMissile);
			if (missileInfo.iIndex != 0)
			{
				for (byte b = 0; b < missileInfo.btCount; b += 1)
				{
					int iFan = b;
					if (b % 2 == 0)
					{
						iFan = iFan / 2 * -1;
					}
					else
					{
						iFan = iFan / 2 + 1;
					}
					Vector3 v3Interval = missileInfo.v3Interval;
					v3Interval *= iFan;
					// Launches are staggered: the first at fFirstDelayTime, then each one
					// fDiffDelayTime after the previous. Example: 0.2 and 0.1 give 0.2, 0.3, 0.4 s
					// from now.
					this.CreateMissile(pMissile.pUnit, pMissile.pMove.vPosition, missileInfo.iIndex, missileInfo.strLaunchSound, pMissile.iSkillIndex, Time.time + missileInfo.fFirstDelayTime + b * missileInfo.fDiffDelayTime, missileInfo.strStartBipPosition, missileInfo.v3StartPosition, Vector3.zero, CUnit.e_UnitType.user, v3Interval, false, 0);
				}
			}
		}
	}

	/// <summary>
	/// Summons a monster wave once per missile. bSummonWaveMonster is set before the map manager is
	/// called, so a repeat call does nothing. Special values are cut down to ints as wave ids.
	/// Example: 3.7 becomes 3.
	/// </summary>
	public void SummonWaveMonster(CMissile pMissile, stMissileInfo.e_SpecialInvoke eSpecialInvoke)
	{
		if (pMissile == null)
		{
			return;
		}
		if (pMissile.bSummonWaveMonster)
		{
			return;
		}
		if (pMissile.sMissileInfo.eSpecialType != stMissileInfo.e_SpecialType.summonWave)
		{
			return;
		}
		// The two parabolic-ground variants apply only to trajectory missiles. Any other type
		// returns here.
		if ((eSpecialInvoke == stMissileInfo.e_SpecialInvoke.summonWave_parabolicGround || eSpecialInvoke == stMissileInfo.e_SpecialInvoke.summonWave_parabolicGroundAndHit) && pMissile.sMissileInfo.eType != stMissileInfo.e_Type.trajectory)
		{
			return;
		}
		if (eSpecialInvoke == pMissile.sMissileInfo.eSpecialInvoke)
		{
			pMissile.bSummonWaveMonster = true;
			CMapManager cMapManager = (CMapManager)this.Manager(CManager.EManagerID.MI_MAP_MANAGER);
			List<int> list = new List<int>();
			for (int i = 0; i < pMissile.sMissileInfo.lstSpecialValue.Count; i++)
			{
				list.Add((int)pMissile.sMissileInfo.lstSpecialValue[i]);
			}
			cMapManager.ImmediatelySummonWaveInvoke(list, pMissile.pUnit, pMissile.pMove.vPosition);
		}
	}

	/// <summary>
	/// Missile visuals are repositioned only during the playing, result and end-game states. In
	/// init, intro and any other state they keep their last transform.
	/// </summary>
	private void UpdateEventState()
	{
		switch (CSingleton<CState>.Instance.EventState)
		{
		case CState.E_EVENT_STATES.ESTATE_INIT:
		case CState.E_EVENT_STATES.ESTATE_INTRO:
			break;
		case CState.E_EVENT_STATES.ESTATE_PLAYING:
		case CState.E_EVENT_STATES.ESTATE_RESULT:
		case CState.E_EVENT_STATES.ESTATE_END_GAME:
			this.UpdatePosition();
			break;
		default:
			return;
		}
	}

	/// <summary>
	/// Builds and registers one missile and returns its id. It returns 0 when the caster lacks unit
	/// info or movement, when the definition is unknown, or when the type has no case below. The
	/// start comes from the caster or strStartPosition, and the end comes from eDirection with
	/// later adjustments. Duration, end time and visuals are then set up.
	/// </summary>
	public int CreateMissile(CUnit pUnit, Vector3 v3Target, int iMissileIndex, string strLaunchSound, int iSkillIndex, float fStartTime, string strStartPosition = "", Vector3 v3RelativePosition = default(Vector3), Vector3 v3AbsolutePosition = default(Vector3), CUnit.e_UnitType eTargetUnitType = CUnit.e_UnitType.user, Vector3 v3Interval = default(Vector3), bool bPVPSynk = false, int iTargetIndex = 0)
	{
		if (pUnit == null)
		{
			return 0;
		}
		if (pUnit.pUnitInfo == null)
		{
			return 0;
		}
		if (pUnit.pMove == null)
		{
			return 0;
		}
		// Seeds the random table before the optional scatter draws further down.
		CSingleton<CRandomTable>.Instance.CreateSeed();
		stMissileInfo missileInfo = this.GetMissileInfo(iMissileIndex);
		if (missileInfo.iIndex == 0)
		{
			return 0;
		}
		// Default start point: half a unit above the caster's position.
		Vector3 v3Start = new Vector3(pUnit.pMove.vPosition.x, pUnit.pMove.vPosition.y + 0.5f, pUnit.pMove.vPosition.z);
		if (!string.IsNullOrEmpty(strStartPosition))
		{
			// local_position is the user unit's position plus the relative offset. world_position
			// is the table's start point. Any other name is a bone socket on the caster's visual,
			// and an unknown socket keeps the default.
			switch (strStartPosition)
			{
			case "local_position":
			{
				CUnitManager cUnitManager = (CUnitManager)this.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
				v3Start = cUnitManager.GetUserUnit().pMove.vPosition + v3RelativePosition;
				break;
			}
			case "world_position":
				v3Start = missileInfo.v3StartPosition;
				break;
			default:
				if (pUnit.pVisual.dicBipSocket.ContainsKey(strStartPosition))
				{
					v3Start = pUnit.pVisual.dicBipSocket[strStartPosition].position;
				}
				break;
			}
		}
		Vector3 v3End = Vector3.zero;
		switch (missileInfo.eDirection)
		{
		// Aims at the target, raised by 0.5. For non-user straight or guided shots the end is
		// pushed 15 units further along the start-to-target line, so the shot flies past the
		// target.
		case stMissileInfo.e_Direction.player:
		{
			v3End = v3Target;
			v3End.y += 0.5f;
			float fRadian = (360f - CDefine.CalDegree(v3Start.x, v3Start.z, v3Target.x, v3Target.z)) * Mathf.Deg2Rad;
			if ((missileInfo.eType == stMissileInfo.e_Type.straight || missileInfo.eType == stMissileInfo.e_Type.guided) && pUnit.eUnitType != CUnit.e_UnitType.user)
			{
				v3End.x -= 15f * Mathf.Cos(fRadian);
				v3End.z += 15f * Mathf.Sin(fRadian);
			}
			// Rotates the end around the start by v3Interval.x degrees and lengthens the reach by
			// v3Target.x. With both at 0 the formula gives back the same point.
			if (v3Interval.x != 0f || missileInfo.v3Target != Vector3.zero)
			{
				float fDistance = Vector3.Distance(v3Start, v3End);
				CDefine.fTemp = 360f - CDefine.CalDegree(v3Start.x, v3Start.z, v3End.x, v3End.z) + v3Interval.x;
				CDefine.v3Temp = v3End;
				CDefine.v3Temp.x = -(fDistance + missileInfo.v3Target.x) * Mathf.Cos(CDefine.fTemp * Mathf.Deg2Rad) + v3Start.x;
				CDefine.v3Temp.z = (fDistance + missileInfo.v3Target.x) * Mathf.Sin(CDefine.fTemp * Mathf.Deg2Rad) + v3Start.z;
				v3End = CDefine.v3Temp;
			}
			break;
		}
		// Flies along z only: the end keeps the start's x and takes the target's z, raised by 0.5.
		// Non-user straight or guided shots stop short by the card's attack range, and then the
		// table offset is added.
		case stMissileInfo.e_Direction.front:
			v3End = v3Start;
			v3End.z = v3Target.z;
			v3End.y = v3Target.y + 0.5f;
			if ((missileInfo.eType == stMissileInfo.e_Type.straight || missileInfo.eType == stMissileInfo.e_Type.guided) && pUnit.eUnitType != CUnit.e_UnitType.user)
			{
				v3End.z -= pUnit.sCardInfo.fAttackRange;
			}
			if (missileInfo.v3Target != Vector3.zero)
			{
				v3End += missileInfo.v3Target;
			}
			break;
		// Monsters with a table target aim at that fixed world point. The fan angle rotates the
		// end around the start, and the final aim point is stored on the monster info.
		case stMissileInfo.e_Direction.target:
			v3End = v3Target;
			if (pUnit.eUnitType != CUnit.e_UnitType.user && missileInfo.v3Target != Vector3.zero)
			{
				v3End = missileInfo.v3Target;
			}
			if (v3Interval.x != 0f)
			{
				float fDistance = Vector3.Distance(v3Start, v3End);
				CDefine.fTemp = 360f - CDefine.CalDegree(v3Start.x, v3Start.z, v3End.x, v3End.z) + v3Interval.x;
				CDefine.v3Temp = v3End;
				CDefine.v3Temp.x = -fDistance * Mathf.Cos(CDefine.fTemp * Mathf.Deg2Rad) + v3Start.x;
				CDefine.v3Temp.z = fDistance * Mathf.Sin(CDefine.fTemp * Mathf.Deg2Rad) + v3Start.z;
				v3End = CDefine.v3Temp;
			}
			if (pUnit.eUnitType != CUnit.e_UnitType.user)
			{
				pUnit.pMonsterInfo.v3AttackDirection = v3End;
			}
			break;
		// Start and end sit on the caster. With a named-position start, x and z move onto the
		// caster but the start keeps its own height.
		case stMissileInfo.e_Direction.selfPosition:
		{
			if (strStartPosition != "local_position" && strStartPosition != "world_position")
			{
				v3Start = (v3End = pUnit.pMove.vPosition);
			}
			else
			{
				v3End.x = (v3Start.x = pUnit.pMove.vPosition.x);
				v3End.z = (v3Start.z = pUnit.pMove.vPosition.z);
				v3End.y = pUnit.pMove.vPosition.y;
			}
			// Places the end on a circle of radius v3Target.x around the caster, at the
			// caster-to-target angle plus the fan angle, raised by v3Target.y. Straight missiles
			// also start there.
			if (v3Interval.x != 0f || missileInfo.v3Target != Vector3.zero)
			{
				CDefine.fTemp = 360f - CDefine.CalDegree(pUnit.pMove.vPosition.x, pUnit.pMove.vPosition.z, v3Target.x, v3Target.z) + v3Interval.x;
				v3End.y += missileInfo.v3Target.y;
				v3Start.y += missileInfo.v3Target.y;
				v3End.x = -missileInfo.v3Target.x * Mathf.Cos(CDefine.fTemp * Mathf.Deg2Rad) + pUnit.pMove.vPosition.x;
				v3End.z = missileInfo.v3Target.x * Mathf.Sin(CDefine.fTemp * Mathf.Deg2Rad) + pUnit.pMove.vPosition.z;
				if (missileInfo.eType == stMissileInfo.e_Type.straight)
				{
					v3Start.x = v3End.x;
					v3Start.z = v3End.z;
				}
			}
			break;
		}
		// Same as selfPosition, but centred on the target, with the angle measured from the target
		// toward the caster.
		case stMissileInfo.e_Direction.targetPosition:
		{
			if (strStartPosition != "local_position" && strStartPosition != "world_position")
			{
				v3Start = (v3End = v3Target);
			}
			else
			{
				v3End.x = (v3Start.x = v3Target.x);
				v3End.z = (v3Start.z = v3Target.z);
				v3End.y = v3Target.y;
			}
			if (v3Interval.x != 0f || missileInfo.v3Target != Vector3.zero)
			{
				CDefine.fTemp = 360f - CDefine.CalDegree(v3Target.x, v3Target.z, pUnit.pMove.vPosition.x, pUnit.pMove.vPosition.z) + v3Interval.x;
				v3End.y += missileInfo.v3Target.y;
				v3Start.y += missileInfo.v3Target.y;
				v3End.x = -missileInfo.v3Target.x * Mathf.Cos(CDefine.fTemp * Mathf.Deg2Rad) + v3Target.x;
				v3End.z = missileInfo.v3Target.x * Mathf.Sin(CDefine.fTemp * Mathf.Deg2Rad) + v3Target.z;
				if (missileInfo.eType == stMissileInfo.e_Type.straight)
				{
					v3Start.x = v3End.x;
					v3Start.z = v3End.z;
				}
			}
			break;
		}
		}
		// Ground keep type cuts the path to fGroundPosition of its length and drops the end to y =
		// 0. Example: 10 units at 0.5 puts the end 5 units out on the ground.
		if (missileInfo.eKeepType == stMissileInfo.e_KeepType.ground)
		{
			float fDistance = Vector3.Distance(v3Start, v3End);
			CDefine.fTemp = 360f - CDefine.CalDegree(v3Start.x, v3Start.z, v3End.x, v3End.z);
			CDefine.v3Temp = Vector3.zero;
			CDefine.v3Temp.x = -(fDistance * missileInfo.fGroundPosition) * Mathf.Cos(CDefine.fTemp * Mathf.Deg2Rad) + v3Start.x;
			CDefine.v3Temp.z = fDistance * missileInfo.fGroundPosition * Mathf.Sin(CDefine.fTemp * Mathf.Deg2Rad) + v3Start.z;
			v3End = CDefine.v3Temp;
		}
		// Straight and guided missiles fly level unless they start from a named world or local
		// position.
		if ((missileInfo.eType == stMissileInfo.e_Type.straight || missileInfo.eType == stMissileInfo.e_Type.guided) && strStartPosition != "local_position" && strStartPosition != "world_position")
		{
			v3End.y = v3Start.y;
		}
		CMissile cMissile = null;
		// Type values without a case leave cMissile null, and the method returns 0.
		switch (missileInfo.eType)
		{
		case stMissileInfo.e_Type.straight:
			cMissile = this.CreateMissile(missileInfo, new CMissileStraight());
			break;
		case stMissileInfo.e_Type.trajectory:
			cMissile = this.CreateMissile(missileInfo, new CMissileTrajectory(missileInfo.fDegree, missileInfo.fOffSet));
			break;
		case stMissileInfo.e_Type.bezier:
			cMissile = this.CreateMissile(missileInfo, new CMissileBezier(missileInfo.fOffSet));
			break;
		case stMissileInfo.e_Type.bezierTrajectory:
			cMissile = this.CreateMissile(missileInfo, new CMissileBezierTrajectory(missileInfo.fDegree));
			break;
		case stMissileInfo.e_Type.cluster:
			cMissile = this.CreateMissile(missileInfo, new CMissileCluster(missileInfo.fOffSet));
			break;
		case stMissileInfo.e_Type.spriral:
			cMissile = this.CreateMissile(missileInfo, new CMissileSpriral(missileInfo.fOffSet));
			break;
		case stMissileInfo.e_Type.arrowShower:
			cMissile = this.CreateMissile(missileInfo, new CMissileArrowShower(missileInfo.fOffSet));
			break;
		case stMissileInfo.e_Type.boomerang:
			cMissile = this.CreateMissile(missileInfo, new CMissileBoomerang(missileInfo.fOffSet));
			break;
		case stMissileInfo.e_Type.guided:
		{
			CUnitManager cUnitManager = (CUnitManager)this.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
			// Missiles from non-user casters home on the user unit. A user's missile uses the
			// given target id, otherwise the nearest enemy, otherwise 0.
			int iTargetIndex2 = cUnitManager.GetUserUnit().iIndex;
			if (pUnit.eUnitType == CUnit.e_UnitType.user)
			{
				if (iTargetIndex != 0)
				{
					iTargetIndex2 = iTargetIndex;
				}
				else
				{
					CUnit cUnit = cUnitManager.SearchToNearestEnemy(pUnit, false, true);
					if (cUnit != null)
					{
						iTargetIndex2 = cUnit.iIndex;
					}
					else
					{
						iTargetIndex2 = 0;
					}
				}
			}
			cMissile = this.CreateMissile(missileInfo, new CMissileGuid(missileInfo.fDegree, iTargetIndex2));
			break;
		}
		case stMissileInfo.e_Type.follow:
			// Self-position follow missiles track their caster. Every other follow missile tracks
			// the user unit.
			if (missileInfo.eDirection == stMissileInfo.e_Direction.selfPosition)
			{
				cMissile = this.CreateMissile(missileInfo, new CMissileFollow(pUnit.iIndex));
			}
			else
			{
				CUnitManager cUnitManager2 = (CUnitManager)this.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
				cMissile = this.CreateMissile(missileInfo, new CMissileFollow(cUnitManager2.GetUserUnit().iIndex));
			}
			break;
		case stMissileInfo.e_Type.turnguided:
			cMissile = this.CreateMissile(missileInfo, new CMissileTurnGuidUnit(missileInfo.fDegree, pUnit.iIndex, missileInfo.v3Target.x));
			break;
		}
		if (cMissile != null)
		{
			cMissile.pUnit = pUnit;
			// A start time of 0 means "now". The warning start below uses the same rule.
			cMissile.fStartTime = ((fStartTime == 0f) ? Time.time : fStartTime);
			cMissile.iMissileIndex = iMissileIndex;
			cMissile.strLaunchSound = strLaunchSound;
			cMissile.strStartPosition = strStartPosition;
			cMissile.v3RelativePosition = v3RelativePosition;
			cMissile.v3AbsolutePosition = v3AbsolutePosition;
			cMissile.iSkillIndex = iSkillIndex;
			cMissile.bWaring = false;
			cMissile.sMissileInfo = missileInfo;
			cMissile.pMove = new CMove();
			float fWarningStart = 0f;
			if (missileInfo.fWarningTime != 0f)
			{
				cMissile.bWaring = true;
				fWarningStart = ((fStartTime == 0f) ? Time.time : fStartTime);
			}
			cMissile.fWarningTime = fWarningStart;
			// Distance is measured before scatter. Scatter recomputes it for every type except
			// straight.
			cMissile.fDistance = Vector3.Distance(v3Start, v3End);
			if (missileInfo.fRandPos != 0f)
			{
				// Scatter is drawn within ±fRandPos on x and z. For target, selfPosition and
				// targetPosition the start moves too, so the whole path shifts instead of tilting.
				float fRandX = CSingleton<CRandomTable>.Instance.GetRandom(8, -cMissile.sMissileInfo.fRandPos, cMissile.sMissileInfo.fRandPos);
				float fRandZ = CSingleton<CRandomTable>.Instance.GetRandom(9, -cMissile.sMissileInfo.fRandPos, cMissile.sMissileInfo.fRandPos);
				v3End.x += fRandX;
				v3End.z += fRandZ;
				if (missileInfo.eDirection == stMissileInfo.e_Direction.target || missileInfo.eDirection == stMissileInfo.e_Direction.selfPosition || missileInfo.eDirection == stMissileInfo.e_Direction.targetPosition)
				{
					v3Start.x += fRandX;
					v3Start.z += fRandZ;
				}
				if (missileInfo.eType != stMissileInfo.e_Type.straight)
				{
					cMissile.fDistance = Vector3.Distance(v3Start, v3End);
				}
			}
			CDefine.IsNanFloat(ref v3Start.x);
			CDefine.IsNanFloat(ref v3Start.y);
			CDefine.IsNanFloat(ref v3Start.z);
			CDefine.IsNanFloat(ref v3End.x);
			CDefine.IsNanFloat(ref v3End.y);
			CDefine.IsNanFloat(ref v3End.z);
			// Duration comes from fixed seconds (fSpeedS), otherwise from distance over metres per
			// second, otherwise 1 s. Example: 12 units at 6 m/s gives 2 s, and fPower is 12 / 2 =
			// 6.
			if (cMissile.sMissileInfo.fSpeedS != 0f)
			{
				cMissile.fDurationTime = cMissile.sMissileInfo.fSpeedS;
			}
			else if (cMissile.sMissileInfo.fSpeedMS == 0f)
			{
				cMissile.fDurationTime = 1f;
			}
			else
			{
				cMissile.fDurationTime = cMissile.fDistance / cMissile.sMissileInfo.fSpeedMS;
			}
			cMissile.fPower = cMissile.fDistance / cMissile.fDurationTime;
			cMissile.fEndTime = cMissile.fStartTime + cMissile.fDurationTime;
			// keep2x doubles the lifetime. Ground adds duration / fGroundPosition. Example: 2 s at
			// 0.5 adds 4 s, so the missile ends 6 s after launch.
			if (cMissile.sMissileInfo.eKeepType == stMissileInfo.e_KeepType.keep2x)
			{
				cMissile.fEndTime += cMissile.fDurationTime;
			}
			else if (missileInfo.eKeepType == stMissileInfo.e_KeepType.ground)
			{
				cMissile.fEndTime += cMissile.fDurationTime * (1f / missileInfo.fGroundPosition);
			}
			// A zero-length path is marked as self-positioned, the end is nudged up 0.01 so
			// direction stays defined, and the power is set to a token 0.01.
			if (v3Start == v3End)
			{
				cMissile.bSelfPosition = true;
				v3End.y += 0.01f;
				cMissile.fPower = 0.01f;
			}
			// The warning delays both launch and end by the same amount, so the flight time is
			// unchanged.
			if (missileInfo.fWarningTime != 0f)
			{
				cMissile.fStartTime += missileInfo.fWarningTime;
				cMissile.fEndTime += missileInfo.fWarningTime;
			}
			// Sets a minimum lifetime: the missile lives at least fExplosionTime from now.
			if (missileInfo.fExplosionTime != 0f && cMissile.fEndTime < Time.time + missileInfo.fExplosionTime)
			{
				cMissile.fEndTime = Time.time + missileInfo.fExplosionTime;
			}
			CVisualManager visualManager = (CVisualManager)this.Manager(CManager.EManagerID.MI_START_INIT);
			// Takes a visual from the pool and keeps it hidden until launch. Update enables it and
			// its shadow once fStartTime passes.
			cMissile.pVisual = visualManager.AddNotUseVisual(missileInfo.strModelFile, false, default(Vector3), default(Quaternion), false);
			if (missileInfo.fShadowScale > 0f)
			{
				CUIManager cUIManager = (CUIManager)this.Manager(CManager.EManagerID.MI_UI_MANAGER);
				cMissile.pObjectShadowVisual = cUIManager.CreateAttachShadow(null, cMissile, missileInfo.fShadowScale);
				cMissile.pObjectShadowVisual.Enable(false, true);
			}
			// Cuts non-looping particle lifetimes to the time the missile has left. Example: 1.5 s
			// remaining and lifetime 3 give 1.5.
			if (cMissile.pVisual.lstParticleSystem != null)
			{
				float fRemainTime = cMissile.fEndTime - Time.time;
				for (int i = 0; i < cMissile.pVisual.lstParticleSystem.Count; i++)
				{
					if (cMissile.pVisual.lstParticleSystem[i].startLifetime > fRemainTime && !cMissile.pVisual.lstParticleSystem[i].loop)
					{
						cMissile.pVisual.lstParticleSystem[i].startLifetime = fRemainTime;
					}
				}
			}
			cMissile.pVisual.Enable(false, true);
			cMissile.sVisualIndex = cMissile.pVisual.sVisualIndex;
			cMissile.pVisual.pTransform.parent = this.m_goModelMissile.transform;
			CCollisionProcess cCollisionProcess = null;
			// Each collision component is bound to the caster and this missile. All collision
			// stays off until launch timing turns it on.
			if (cMissile.pVisual.lstCollisionProcess != null)
			{
				for (int j = 0; j < cMissile.pVisual.lstCollisionProcess.Count; j++)
				{
					cCollisionProcess = cMissile.pVisual.lstCollisionProcess[j];
					if (!(cCollisionProcess == null))
					{
						cCollisionProcess.SetUnit(cMissile.pUnit);
						cCollisionProcess.SetMissile(cMissile);
						cMissile.AddCollisionProcess(cCollisionProcess);
					}
				}
			}
			cMissile.EnableAllCollision(false);
			// Visual, movement state and recorded start point all begin at the same place.
			cMissile.pVisual.pTransform.position = (cMissile.pMove.vPosition = (cMissile.v3StartPos = v3Start));
			cMissile.v3EndPos = v3End;
			cMissile.pVisual.pTransform.localScale = cMissile.pVisual.v3Scale;
			if (cMissile.sMissileInfo.fModelSize != 0f)
			{
				cMissile.pVisual.pTransform.localScale = cMissile.pVisual.v3Scale * cMissile.sMissileInfo.fModelSize;
			}
			// Missiles from non-user casters get an attached danger mark, which Update and the
			// removal methods later release.
			if (pUnit.eUnitType != CUnit.e_UnitType.user)
			{
				CUIManager cUIManager2 = (CUIManager)this.Manager(CManager.EManagerID.MI_UI_MANAGER);
				cMissile.pDangerMark = cUIManager2.CreateAttachDangerMark(null, cMissile);
			}
			// Faces the visual along the path. This is skipped when either endpoint is exactly the
			// origin or the path has no length.
			if (!cMissile.bSelfPosition && cMissile.v3StartPos != Vector3.zero && cMissile.v3EndPos != Vector3.zero && cMissile.v3EndPos - cMissile.v3StartPos != Vector3.zero)
			{
				cMissile.pMove.vRotation = Quaternion.LookRotation(cMissile.v3EndPos - cMissile.v3StartPos).eulerAngles;
				visualManager.ResetRotation(cMissile.sVisualIndex);
				visualManager.SetRotation(cMissile.sVisualIndex, cMissile.pMove.vRotation);
			}
			return cMissile.iIndex;
		}
		return 0;
	}

	/// <summary>
	/// Refuses an instance that is already in the list (returning null). Otherwise it assigns the
	/// next id, shares the manager list with the missile, and appends it.
	/// </summary>
	private CMissile CreateMissile(stMissileInfo sMissileInfo, CMissile pMissile)
	{
		for (int i = 0; i < this.m_lstMissile.Count; i++)
		{
			if (object.Equals(pMissile, this.m_lstMissile[i]))
			{
				return null;
			}
		}
		pMissile.iIndex = this.m_iMissileCount++;
		pMissile.lstManager = this.lstManager;
		this.m_lstMissile.Add(pMissile);
		return pMissile;
	}

	/// <summary>
	/// Linear search by id. Returns null when no live missile has that id.
	/// </summary>
	public CMissile GetMissile(int iIndex)
	{
		for (int i = 0; i < this.m_lstMissile.Count; i++)
		{
			if (this.m_lstMissile[i].iIndex == iIndex)
			{
				return this.m_lstMissile[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Removes the first live missile with this id, returns its visuals to the pool and spawns its
	/// explosion follow-ups, the same as a normal expiry.
	/// </summary>
	public void RemoveMissile(int iIndex)
	{
		CVisualManager visualManager = (CVisualManager)this.Manager(CManager.EManagerID.MI_START_INIT);
		for (int i = 0; i < this.m_lstMissile.Count; i++)
		{
			CMissile missile = this.m_lstMissile[i];
			if (!(missile == null) && missile.iIndex == iIndex)
			{
				if (missile.pDangerMark != null)
				{
					visualManager.SetUseVisual(missile.pDangerMark.sVisualIndex, false);
				}
				if (missile.pObjectShadowVisual != null)
				{
					visualManager.SetUseVisual(missile.pObjectShadowVisual.sVisualIndex, false);
				}
				visualManager.SetUseVisual(missile.sVisualIndex, false);
				this.LaunchExplosion(missile);
				this.m_lstMissile.RemoveAt(i);
				missile = null;
				break;
			}
		}
	}

	/// <summary>
	/// Matches only when the runtime type is exactly the given type, so subclasses don't match.
	/// Unlike the other overload it spawns no explosion missiles.
	/// </summary>
	public void RemoveMissile(int iIndex, Type type)
	{
		CVisualManager visualManager = (CVisualManager)this.Manager(CManager.EManagerID.MI_START_INIT);
		for (int i = 0; i < this.m_lstMissile.Count; i++)
		{
			CMissile missile = this.m_lstMissile[i];
			if (!(missile == null) && !(missile.GetType() != type) && missile.iIndex == iIndex)
			{
				if (missile.pDangerMark != null)
				{
					visualManager.SetUseVisual(missile.pDangerMark.sVisualIndex, false);
				}
				if (missile.pObjectShadowVisual != null)
				{
					visualManager.SetUseVisual(missile.pObjectShadowVisual.sVisualIndex, false);
				}
				visualManager.SetUseVisual(missile.sVisualIndex, false);
				this.m_lstMissile.RemoveAt(i);
				missile = null;
				break;
			}
		}
	}

	/// <summary>
	/// Cancels the caster's missiles that have not started yet. A missile with no warning counts
	/// until its start time, and a warned one until its warning time. No explosions are spawned.
	/// Table entries 10055 and 10056 are always kept.
	/// </summary>
	public void RemoveMissileBeforeStartDelay(CUnit pUnit)
	{
		CVisualManager visualManager = (CVisualManager)this.Manager(CManager.EManagerID.MI_START_INIT);
		CMissile cMissile = null;
		int i = 0;
		while (i < this.m_lstMissile.Count)
		{
			cMissile = this.m_lstMissile[i];
			if (cMissile == null)
			{
				this.m_lstMissile.RemoveAt(i);
			}
			else if (cMissile.sMissileInfo.iIndex == 10055 || cMissile.sMissileInfo.iIndex == 10056)
			{
				i++;
			}
			else
			{
				// Example: with no warning and start 5 s, a call at 4 s removes the missile. With
				// a warning due at 3 s, a call at 4 s keeps it.
				if (cMissile.pUnit.iIndex == pUnit.iIndex && ((cMissile.fWarningTime == 0f && Time.time < cMissile.fStartTime) || (cMissile.fWarningTime != 0f && Time.time < cMissile.fWarningTime)))
				{
					if (cMissile.pDangerMark != null)
					{
						visualManager.SetUseVisual(cMissile.pDangerMark.sVisualIndex, false);
					}
					if (cMissile.pObjectShadowVisual != null)
					{
						visualManager.SetUseVisual(cMissile.pObjectShadowVisual.sVisualIndex, false);
					}
					visualManager.SetUseVisual(cMissile.sVisualIndex, false);
					this.m_lstMissile.RemoveAt(i);
					cMissile = null;
				}
				else
				{
					i++;
				}
			}
		}
	}

	/// <summary>
	/// Same as RemoveMissileBeforeStartDelay, but it also removes the caster's self-following
	/// missiles whatever their timing.
	/// </summary>
	public void RemoveMissileBeforeStartDelayAndFollowTarget(CUnit pUnit)
	{
		CVisualManager visualManager = (CVisualManager)this.Manager(CManager.EManagerID.MI_START_INIT);
		CMissile cMissile = null;
		int i = 0;
		while (i < this.m_lstMissile.Count)
		{
			cMissile = this.m_lstMissile[i];
			if (cMissile == null)
			{
				this.m_lstMissile.RemoveAt(i);
			}
			else if (cMissile.sMissileInfo.iIndex == 10055 || cMissile.sMissileInfo.iIndex == 10056)
			{
				i++;
			}
			else
			{
				if (cMissile.pUnit.iIndex == pUnit.iIndex && ((cMissile.fWarningTime == 0f && Time.time < cMissile.fStartTime) || (cMissile.fWarningTime != 0f && Time.time < cMissile.fWarningTime) || (cMissile.sMissileInfo.eType == stMissileInfo.e_Type.follow && cMissile.sMissileInfo.eDirection == stMissileInfo.e_Direction.selfPosition)))
				{
					if (cMissile.pDangerMark != null)
					{
						visualManager.SetUseVisual(cMissile.pDangerMark.sVisualIndex, false);
					}
					if (cMissile.pObjectShadowVisual != null)
					{
						visualManager.SetUseVisual(cMissile.pObjectShadowVisual.sVisualIndex, false);
					}
					visualManager.SetUseVisual(cMissile.sVisualIndex, false);
					this.m_lstMissile.RemoveAt(i);
					cMissile = null;
				}
				else
				{
					i++;
				}
			}
		}
	}

	/// <summary>
	/// Postpones the unit's missiles that have not started yet, shifting start and end, plus the
	/// warning when the definition has one. Example: start 5, now 4, delay 2 gives start 7 and an
	/// end 2 s later.
	/// </summary>
	public void DelayMissile(int iUnitIndex, float fDelayTime)
	{
		for (int i = 0; i < this.m_lstMissile.Count; i++)
		{
			CMissile cMissile = this.m_lstMissile[i];
			if (!(cMissile == null) && !(cMissile.pUnit == null))
			{
				if (cMissile.pUnit.iIndex == iUnitIndex)
				{
					if ((cMissile.fWarningTime == 0f && Time.time < cMissile.fStartTime) || (cMissile.fWarningTime != 0f && Time.time < cMissile.fWarningTime))
					{
						cMissile.fStartTime += fDelayTime;
						cMissile.fEndTime += fDelayTime;
						if (cMissile.sMissileInfo.fWarningTime != 0f)
						{
							cMissile.fWarningTime += fDelayTime;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Pushes each missile's movement state to its visual, danger mark and shadow. A missile that
	/// did not move since last frame and is anchored to a caster bone is snapped to that bone and
	/// its timing recomputed. This keeps waiting missiles attached to a moving caster while it is
	/// alive.
	/// </summary>
	private void UpdatePosition()
	{
		CVisualManager visualManager = (CVisualManager)this.Manager(CManager.EManagerID.MI_START_INIT);
		CUIManager cUIManager = (CUIManager)this.Manager(CManager.EManagerID.MI_UI_MANAGER);
		CMissile cMissile = null;
		for (int i = 0; i < this.m_lstMissile.Count; i++)
		{
			cMissile = this.m_lstMissile[i];
			if (cMissile == null)
			{
				continue;
			}
			if (cMissile.pVisual == null)
			{
				continue;
			}
			cMissile.pMove.TargetRotation();
			if (cMissile.pMove.vPosition - cMissile.pMove.vPrePosition == Vector3.zero)
			{
				if (cMissile.pUnit.pUnitInfo != null && !cMissile.pUnit.pUnitInfo.bDied && !string.IsNullOrEmpty(cMissile.strStartPosition) && cMissile.strStartPosition != "local_position" && cMissile.strStartPosition != "world_position" && cMissile.sMissileInfo.eDirection != stMissileInfo.e_Direction.selfPosition && cMissile.sMissileInfo.eDirection != stMissileInfo.e_Direction.targetPosition)
				{
					cMissile.pMove.vPosition = visualManager.GetPositionBip(cMissile.pUnit.sVisualIndex, cMissile.strStartPosition);
					cMissile.pMove.vRotation = visualManager.GetRotationBip(cMissile.pUnit.sVisualIndex, cMissile.strStartPosition);
					cMissile.CalcTime(cMissile.pMove.vPosition);
				}
			}
			// A NaN component falls back to the previous frame's value, so the visual never
			// receives NaN.
			if (CDefine.IsNanFloat(ref cMissile.pMove.vPosition.x))
			{
				cMissile.pMove.vPosition.x = cMissile.pMove.vPrePosition.x;
			}
			if (CDefine.IsNanFloat(ref cMissile.pMove.vPosition.y))
			{
				cMissile.pMove.vPosition.y = cMissile.pMove.vPrePosition.y;
			}
			if (CDefine.IsNanFloat(ref cMissile.pMove.vPosition.z))
			{
				cMissile.pMove.vPosition.z = cMissile.pMove.vPrePosition.z;
			}
			visualManager.SetPosition(cMissile.sVisualIndex, cMissile.pMove.vPosition);
			visualManager.ResetRotation(cMissile.sVisualIndex);
			visualManager.SetRotation(cMissile.sVisualIndex, cMissile.pMove.vRotation);
			cUIManager.UpdatePositionToDangerMark(cMissile.pDangerMark, cMissile.pMove, cMissile.pVisual, null, cMissile);
			cUIManager.UpdatePositionToShadow(cMissile.pObjectShadowVisual, cMissile.pVisual);
			// Storing the position here is what lets the next call notice a missile that has
			// stopped moving.
			cMissile.pMove.vPrePosition = cMissile.pMove.vPosition;
		}
	}

	/// <summary>
	/// Runs a pull centred on the missile for fSpeedS seconds. The first and second special values
	/// are passed as the pull's parameters, or 0 when missing. A matching end trigger is scheduled
	/// for now + fSpeedS, and the optional special effect plays at the missile's position.
	/// </summary>
	private void SpecialAtrribute(int iMissileIndex)
	{
		CMissile missile = this.GetMissile(iMissileIndex);
		if (missile != null)
		{
			if (!string.IsNullOrEmpty(missile.sMissileInfo.strSpecialEffect))
			{
				CUIManager cUIManager = (CUIManager)this.Manager(CManager.EManagerID.MI_UI_MANAGER);
				cUIManager.AddDamageFX(missile.sMissileInfo.strSpecialEffect, missile.pMove.vPosition, 1f, missile.sMissileInfo.fSpeedS, false, false);
			}
			CTriggerManager cTriggerManager = (CTriggerManager)this.Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
			float value;
			if (missile.sMissileInfo.lstSpecialValue != null && 0 < missile.sMissileInfo.lstSpecialValue.Count)
			{
				value = missile.sMissileInfo.lstSpecialValue[0];
			}
			else
			{
				value = 0f;
			}
			float value2;
			if (missile.sMissileInfo.lstSpecialValue != null && 1 < missile.sMissileInfo.lstSpecialValue.Count)
			{
				value2 = missile.sMissileInfo.lstSpecialValue[1];
			}
			else
			{
				value2 = 0f;
			}
			cTriggerManager.CreateTrigger(new CTriggerPullDuration(Time.time, missile.sMissileInfo.fSpeedS, missile.pUnit.iIndex, missile.sMissileInfo.fHitRange, value, missile.pMove.vPosition, value2, 0.5f));
			cTriggerManager.CreateTrigger(new CTriggerPullEnd(Time.time + missile.sMissileInfo.fSpeedS, 0f, missile.pUnit.iIndex));
		}
	}
}
