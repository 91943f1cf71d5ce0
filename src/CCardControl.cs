/*
 * Loads an encrypted XML table of cards, monster skills and monster skill sets into three
 * in-memory dictionaries, then answers lookups against them. LoadFromFile is a coroutine that
 * reads and decrypts the file, through WWW on Android and straight from disk elsewhere. It hands
 * the parsed document to LoadCardTable, which routes each top-level group to the matching
 * dictionary by element name. The getters return a freshly constructed value when a key is
 * missing. GetFirstCardInfo and GetLastCardInfo rebuild the card dictionary in sorted key order
 * and replace the field each time they run, and OnDestroy empties the card dictionary and sets it
 * to null.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml;
using System.IO;
using System.Globalization;

/// <summary>
/// Derives from CControl, whose load-state calls (GetLoadFromFileComplete, TryLoadFromFile,
/// LoadFromFileComplete) bracket the single table load done in LoadFromFile.
/// </summary>
public class CCardControl : CControl
{
	/// <summary>
	/// Card rows keyed by their index attribute. Rows from the monster, mercenary and object groups
	/// share this one key space, so an index reused across groups counts as a duplicate and only
	/// the first row read is kept.
	/// </summary>
	Dictionary<Int32, stCardInfo> m_dicCardInfo = new Dictionary<Int32, stCardInfo>();
	/// <summary>
	/// Skill sets keyed first by mon_index and then by page, so one monster can have several pages;
	/// a repeated page for the same monster makes Dictionary.Add throw during loading.
	/// </summary>
	Dictionary<Int32, Dictionary<Int32, stMonsterSkillSet>> m_dicMonsterSkillSet = new Dictionary<Int32, Dictionary<Int32, stMonsterSkillSet>>();
	/// <summary>
	/// Skills keyed by skill_index, plus one delay-type entry under Int32.MaxValue that the loader
	/// adds after each mon_skill group.
	/// </summary>
	Dictionary<Int32, stMonsterSkill> m_dicMonsterSkill = new Dictionary<Int32, stMonsterSkill>();

	/// <summary>
	/// Only forwards the control id and update interval to CControl; all three dictionaries start
	/// empty until LoadFromFile runs.
	/// </summary>
	public CCardControl(EControlID eControlID, float fUpdateTime)
	: base(eControlID, fUpdateTime)
	{
	}

	/// <summary>
	/// Releases only the card table: it is emptied and the field set to null, so dicCardInfo
	/// returns null afterwards and card lookups must not run after OnDestroy. The two skill
	/// dictionaries are left as they are.
	/// </summary>
	public override void OnDestroy()
	{
		ClearCardInfo();
		m_dicCardInfo = null;
	}

	private void ClearCardInfo()
	{
		// Keys are copied into a separate list first because removing entries from a Dictionary
		// while enumerating its Keys would invalidate the enumerator and throw.
		List<int> lstKey = new List<int>();
		foreach (int iKey in m_dicCardInfo.Keys)
		{
			lstKey.Add( iKey );
		}
		for( int i = 0; i < lstKey.Count; i++ )
		{
			m_dicCardInfo.Remove( lstKey[i] );
		}

		m_dicCardInfo.Clear();
		lstKey.Clear();
		lstKey = null;
	}

	public override void Init()
	{
	}

	/// <summary>
	/// Coroutine that fills all three dictionaries from one encrypted file; the caller must keep it
	/// running across frames on Android, where it yields while the download completes.
	/// </summary>
	public override IEnumerator LoadFromFile()
	{
		// Stops at once when the base class already reports loading as complete, so the
		// dictionaries are not filled a second time; mon_skill and skill_set rows are added
		// without key checks, so a second pass would throw on keys already present.
		if ( GetLoadFromFileComplete() == true )
		{
			yield break;
		}

		// Called before any reading starts. LoadFromFileComplete is only reached at the very end,
		// so it is not called if decryption or parsing throws.
		TryLoadFromFile();

		// The decryption key is the constant prefix followed by Path.GetFileName(strFile). Because
		// strFile already has its extension stripped, a path ending in monster_table.lkt gives the
		// suffix monster_table, so renaming the file changes the key it must have been encrypted
		// with.
		string strFilePath = ResourceSwitcher.STREAMING_ASSETS_PATH + "monster_table.lkt";
		string strFile = Path.GetFileNameWithoutExtension( strFilePath );

		XmlDocument Xmldoc = new XmlDocument();

		// On Android, streaming assets sit inside the application package and cannot be opened as
		// ordinary files, so they are fetched with WWW and the coroutine yields until the download
		// finishes; other platforms read the file synchronously.
		if ( UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android )
		{
			using( UnityEngine.WWW wwwUrl = new UnityEngine.WWW(strFilePath) )
			{
				yield return wwwUrl;

				// Request errors are written to the debug log.
				if ( wwwUrl.error != null )
				{
					CDefine.DebugLog( "error : " + wwwUrl.error.ToString() );
				}

				// Decrypts the downloaded bytes in memory and parses the plaintext from a
				// MemoryStream, using a key built the same way as on the disk branch.
				Stream stream = new MemoryStream( CEncryptor.DecryptByteToByte(wwwUrl.bytes, "TABLE_SALT_PLACEHOLDER" + Path.GetFileName(strFile)) );
				Xmldoc.Load(stream);
			}
		}
		else
		{
			// Off Android the file is decrypted directly from disk with the same key construction,
			// and no frame is yielded.
			Stream stream = new MemoryStream( CEncryptor.DecryptFileToByte( strFilePath, "TABLE_SALT_PLACEHOLDER"+Path.GetFileName(strFile) ) );
			Xmldoc.Load( stream );
		}

		// Parsing runs only after the document is fully loaded on either branch, and
		// LoadFromFileComplete follows it, so the base class is told of completion only once all
		// three dictionaries are filled.
		LoadCardTable( Xmldoc );
		LoadFromFileComplete();
	}

	/// <summary>
	/// Walks the root element's children and dispatches on their names: monster, mercenary and
	/// object groups fill m_dicCardInfo, mon_skill fills m_dicMonsterSkill and skill_set fills
	/// m_dicMonsterSkillSet, while any other element is ignored. Each child row in a group is one
	/// record, and a row without its key attribute is skipped. An optional attribute that is
	/// missing or empty leaves its field at the default value. A present but malformed number makes
	/// Parse throw, which ends the whole load.
	/// </summary>
	private void LoadCardTable(XmlDocument Xmldoc)
	{
		XmlElement root = Xmldoc.DocumentElement;
		XmlNodeList child = root.ChildNodes;

		for (int i = 0; i < child.Count; i++)
		{
			switch (child[i].Name)
			{
				case "monster":
				case "mercenary":
				case "object":
				{
					XmlNodeList card = child[i].ChildNodes;

					XmlAttributeCollection attr = null;
					string strAttributeName = string.Empty;

					for (int j = 0; j < card.Count; j++)
					{
						attr = card[j].Attributes;
						strAttributeName = "인덱스";

						// Rows lacking a non-empty index are skipped before any record is built.
						if (attr[strAttributeName] == null || attr[strAttributeName].Value == string.Empty)
						{
							continue;
						}

						stCardInfo sCardInfo = new stCardInfo();

						strAttributeName = "인덱스";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sCardInfo.iIndex = int.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "도감인덱스";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sCardInfo.iMonster = int.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "타입";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							// Enum fields are parsed as a byte and then cast, so their values must
							// lie between 0 and 255 (byte.Parse throws above that). A number that
							// is not a defined enum member is still stored as it is.
							sCardInfo.eAttackType = (stCardInfo.e_AttackType)byte.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "등급";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sCardInfo.eGrade = (stCardInfo.e_Grade)byte.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "Ob타입";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sCardInfo.eObType = (stCardInfo.e_ObType)byte.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "우호";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sCardInfo.eObAttackType = (stCardInfo.e_ObType)byte.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "이름";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sCardInfo.strName = attr[strAttributeName].Value;
						}

						strAttributeName = "레벨";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sCardInfo.sLevel = short.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "경험치";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sCardInfo.iExperience = int.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "점수";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sCardInfo.iPoint = int.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "모델No";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sCardInfo.strModelFile = attr[strAttributeName].Value;
						}

						strAttributeName = "방향검사안함";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sCardInfo.btDirectionCheck = byte.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "모델Size";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							// Floats are parsed with InvariantCulture, so "1.5" reads the same on
							// devices whose locale uses a comma as the decimal separator; the
							// integer fields use the parser's current-culture default.
							sCardInfo.fModelSize = float.Parse(attr[strAttributeName].Value, CultureInfo.InvariantCulture);
						}

						strAttributeName = "shadowScale";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sCardInfo.fShadowScale = float.Parse(attr[strAttributeName].Value, CultureInfo.InvariantCulture);
						}

						strAttributeName = "애니No";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sCardInfo.iAniNo = ushort.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "약점uiSize";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sCardInfo.fWeekUISize = float.Parse(attr[strAttributeName].Value, CultureInfo.InvariantCulture);
						}

						strAttributeName = "사망이펙트";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sCardInfo.strDieEffect = attr[strAttributeName].Value;
						}

						strAttributeName = "랭크";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sCardInfo.btRank = byte.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "이동속도m_s";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sCardInfo.fSpeedMS = float.Parse(attr[strAttributeName].Value, CultureInfo.InvariantCulture);
						}

						strAttributeName = "뛰기속도m_s";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sCardInfo.fRunSpeedMS = float.Parse(attr[strAttributeName].Value, CultureInfo.InvariantCulture);
						}

						strAttributeName = "장애물";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sCardInfo.eObstacle = (stCardInfo.e_Obstacle)byte.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "방어력";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sCardInfo.fDefence = float.Parse(attr[strAttributeName].Value, CultureInfo.InvariantCulture);
						}

						strAttributeName = "체력";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sCardInfo.fHP = float.Parse(attr[strAttributeName].Value, CultureInfo.InvariantCulture);
						}

						strAttributeName = "체력계수";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sCardInfo.fHPCoefficient = float.Parse(attr[strAttributeName].Value, CultureInfo.InvariantCulture);
						}

						strAttributeName = "공격력";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sCardInfo.fAttack = float.Parse(attr[strAttributeName].Value, CultureInfo.InvariantCulture);
						}

						strAttributeName = "공격속도s";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sCardInfo.fAttackSpeed = float.Parse(attr[strAttributeName].Value, CultureInfo.InvariantCulture);
						}

						strAttributeName = "AI체크타임s";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sCardInfo.fAICheckTime = float.Parse(attr[strAttributeName].Value, CultureInfo.InvariantCulture);
						}

						strAttributeName = "공격AI";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sCardInfo.eAttackAI = (stCardInfo.e_AttackAI)byte.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "미사일Index";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sCardInfo.iMissileIndex = int.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "퀵타임이벤트";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sCardInfo.eQTE = (stCardInfo.e_QTE)byte.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "사정거리m";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sCardInfo.fAttackRange = float.Parse(attr[strAttributeName].Value, CultureInfo.InvariantCulture);
						}

						strAttributeName = "탐색범위m";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sCardInfo.fSearchRange = float.Parse(attr[strAttributeName].Value, CultureInfo.InvariantCulture);
						}

						strAttributeName = "피격시간";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sCardInfo.fHittedMotionSpeed = float.Parse(attr[strAttributeName].Value, CultureInfo.InvariantCulture);
						}

						strAttributeName = "링크";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sCardInfo.usLink = ushort.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "공격판정시작";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sCardInfo.fAttackStartDecisionTime = float.Parse(attr[strAttributeName].Value, CultureInfo.InvariantCulture);
						}

						strAttributeName = "공격판정끝";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sCardInfo.fAttackEndDecisionTime = float.Parse(attr[strAttributeName].Value, CultureInfo.InvariantCulture);
						}

						strAttributeName = "골드확률";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sCardInfo.btGoldPer = byte.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "골드min";
						if ( (attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty )
						{
							sCardInfo.sGoldMin = short.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "골드max";
						if ( (attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty )
						{
							sCardInfo.sGoldMax = short.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "code_name";
						if ( (attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty )
						{
							sCardInfo.iCodeName = int.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "자폭안함";	
						if( (attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty )
						{
							// Stored as true only for the value 1; 0 or any other number gives
							// false.
							sCardInfo.bRegistDestruct = byte.Parse(attr[strAttributeName].Value) == 1;
						}

						{
							// Texture parts use numbered attributes: 텍스쳐Part plus btPart names a
							// part, and 텍스쳐Part plus btPart plus No plus n names its entries. With
							// 텍스쳐Part1="body", 텍스쳐Part1No1="a", 텍스쳐Part1No2="b", 텍스쳐Part2="head"
							// and no 텍스쳐Part3, the result is {"body": [a, b], "head": []}. Each
							// sequence stops at the first missing or empty number, and
							// dicTexturePart is only assigned when 텍스쳐Part1 exists.
							byte btPart = 1;

							strAttributeName = "텍스쳐Part" + btPart;
							if( (attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty )
							{
								sCardInfo.dicTexturePart = new Dictionary<string, List<string>>();

								while( (attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty )
								{
									string strPart = attr[strAttributeName].Value;
									// The part value is the dictionary key, so two parts with the
									// same value make Dictionary.Add throw.
									sCardInfo.dicTexturePart.Add( strPart, new List<string>() );

									byte iDataNum = 1;
									strAttributeName = "텍스쳐Part" + btPart + "No" + iDataNum;
									while( (attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty )
									{
										sCardInfo.dicTexturePart[strPart].Add( attr[strAttributeName].Value );
										strAttributeName = "텍스쳐Part" + btPart + "No" + (++iDataNum);
									}

									strAttributeName = "텍스쳐Part" + (++btPart);
								}
							}
						}

						// The record type comes from the enclosing group element, not from an
						// attribute, so moving a row to another group changes its eType.
						switch ( child[i].Name )
						{
							case "monster":
								sCardInfo.eType = stCardInfo.e_Type.monster;
								break;
							case "mercenary":
								sCardInfo.eType = stCardInfo.e_Type.mercenary;
								break;
							case "object":
								sCardInfo.eType = stCardInfo.e_Type.Object;
								break;
						}

						// On a duplicate index the first row read is kept and the later one is
						// only logged.
						if ( m_dicCardInfo.ContainsKey(sCardInfo.iIndex) == false )
						{
							m_dicCardInfo.Add( sCardInfo.iIndex, sCardInfo );
						}
						else
						{
							CDefine.DebugLog( "Error 카드 중복키:" + sCardInfo.iIndex );
						}
					}
				}
				break;

				case "mon_skill":
				{
					XmlNodeList data = child[i].ChildNodes;

					XmlAttributeCollection attr = null;
					string strAttributeName = string.Empty;

					for (int j = 0; j < data.Count; j++)
					{
						attr = data[j].Attributes;
						strAttributeName = "skill_index";

						if (attr[strAttributeName] == null || attr[strAttributeName].Value == string.Empty)
						{
							continue;
						}

						stMonsterSkill sMonSkill = new stMonsterSkill();

						strAttributeName = "skill_index";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkill.iIndex = int.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "type";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							// type is parsed as an int before the cast, so unlike the byte-parsed
							// enums it accepts values above 255.
							sMonSkill.eType = (stMonsterSkill.e_Type)int.Parse(attr[strAttributeName].Value);						
						}

						strAttributeName = "child";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkill.iChild = int.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "name";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkill.strName = attr[strAttributeName].Value;
						}

						strAttributeName = "comment";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkill.strComment = attr[strAttributeName].Value;
						}

						strAttributeName = "time";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkill.fTime = float.Parse(attr[strAttributeName].Value, CultureInfo.InvariantCulture);			
						}

						strAttributeName = "jump_height";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkill.fJumpHeight = float.Parse(attr[strAttributeName].Value, CultureInfo.InvariantCulture);						
						}

						strAttributeName = "jump_camera";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkill.btJumpCamera = byte.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "jump_attck";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkill.btJumpAttack = byte.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "damage_per";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkill.fDamagePercent = float.Parse(attr[strAttributeName].Value, CultureInfo.InvariantCulture);
						}

						strAttributeName = "효과종류";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkill.eOption = (stMonsterSkill.e_Option)byte.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "효과시간";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkill.fOptionTime = float.Parse(attr[strAttributeName].Value, CultureInfo.InvariantCulture);
						}

						strAttributeName = "속성효과";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkill.fOptionValue = float.Parse(attr[strAttributeName].Value, CultureInfo.InvariantCulture);
						}

						strAttributeName = "regen_index";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkill.strRegenPoint = attr[strAttributeName].Value;
						}

						strAttributeName = "미사일발사수";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkill.btMissileCount = byte.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "스킬후딜레이";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkill.fLastDelay = float.Parse(attr[strAttributeName].Value, CultureInfo.InvariantCulture);
						}

						strAttributeName = "애니메이션";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkill.strAnimation = attr[strAttributeName].Value;
						}

						strAttributeName = "애니_속도";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkill.fMotionSpeed = float.Parse(attr[strAttributeName].Value, CultureInfo.InvariantCulture);
						}

						strAttributeName = "공격판정시작";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkill.fAttackStartDecisionTime = float.Parse(attr[strAttributeName].Value, CultureInfo.InvariantCulture);
						}

						strAttributeName = "공격판정끝";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkill.fAttackEndDecisionTime = float.Parse(attr[strAttributeName].Value, CultureInfo.InvariantCulture);
						}

						strAttributeName = "사정거리on";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkill.btRangeOn = byte.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "사거리까지";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkill.btAtCloseRangeTo = byte.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "돌진유도";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkill.btRushLead = byte.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "돌진타입";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkill.btRushType = byte.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "돌진m";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkill.fRushDistance = float.Parse(attr[strAttributeName].Value, CultureInfo.InvariantCulture);
						}

						strAttributeName = "슈퍼아머";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkill.btSuperArmor = byte.Parse(attr[strAttributeName].Value);				
						}

						strAttributeName = "링크_범위";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkill.fLinkRange = float.Parse(attr[strAttributeName].Value, CultureInfo.InvariantCulture);				
						}

						strAttributeName = "링크_선딜레이";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkill.fLinkDelay = float.Parse(attr[strAttributeName].Value, CultureInfo.InvariantCulture);				
						}

						strAttributeName = "수치";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkill.fValue = float.Parse(attr[strAttributeName].Value, CultureInfo.InvariantCulture);				
						}

						strAttributeName = "이동AI";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							// The move AI value is cast to stMapRegen's enum, not one of
							// stMonsterSkill's own.
							sMonSkill.eMoveAI = (stMapRegen.e_MoveAI)byte.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "배회범위";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkill.fRoamingRange = float.Parse(attr[strAttributeName].Value, CultureInfo.InvariantCulture);
						}

						strAttributeName = "변신모델인덱스";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkill.iMetamorIndex = int.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "변신깜빡임";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkill.bMetamorAlpha = byte.Parse(attr[strAttributeName].Value) == 1;
						}

						strAttributeName = "이펙트";
						if ((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkill.strEffect = attr[strAttributeName].Value;
						}

						{
							// summon_wave_index1, summon_wave_index2, ... are read until the first
							// missing or empty number. For example, 1="10", 2="11" and 4="13" give
							// [10, 11], because 3 is absent. lstWaveIndex is only assigned when
							// summon_wave_index1 exists, so readers must allow for it being
							// unassigned.
							byte iDataNum = 1;

							strAttributeName = "summon_wave_index" + iDataNum;
							if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
							{
								sMonSkill.lstWaveIndex = new List<int>();

								while( (attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty )
								{
									sMonSkill.lstWaveIndex.Add(int.Parse(attr[strAttributeName].Value));
									strAttributeName = "summon_wave_index" + (++iDataNum);
								}
							}
						}

						{
							byte iDataNum = 1;

							// The same numbered pattern reads 미사일Index1, 미사일Index2, ...; the card
							// rows above read an unnumbered 미사일Index as a single value instead.
							strAttributeName = "미사일Index" + iDataNum;
							if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
							{
								sMonSkill.lstMissileIndex = new List<int>();

								while( (attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty )
								{
									sMonSkill.lstMissileIndex.Add(int.Parse(attr[strAttributeName].Value));
									strAttributeName = "미사일Index" + (++iDataNum);
								}
							}
						}

						{
							byte iDataNum = 1;

							// Swim heights follow the same numbered pattern, parsed as
							// invariant-culture floats.
							strAttributeName = "헤엄y" + iDataNum;
							if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
							{
								sMonSkill.lstSwimHeight = new List<float>();

								while( (attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty )
								{
									sMonSkill.lstSwimHeight.Add(float.Parse(attr[strAttributeName].Value, CultureInfo.InvariantCulture));
									strAttributeName = "헤엄y" + (++iDataNum);
								}
							}
						}

						{
							byte iDataNum = 1;

							strAttributeName = "스탯" + iDataNum;
							if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
							{
								sMonSkill.lstStats = new List<stMonsterSkill.e_Stats>();

								while( (attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty )
								{
									// Each stat is parsed as a byte and then cast through int to
									// e_Stats, so every entry must be 0–255.
									sMonSkill.lstStats.Add((stMonsterSkill.e_Stats)(int)(byte.Parse(attr[strAttributeName].Value)));
									strAttributeName = "스탯" + (++iDataNum);
								}
							}
						}

						// Dictionary.Add throws on a repeated skill_index, which ends the load;
						// card rows, by contrast, only log duplicates.
						m_dicMonsterSkill.Add( sMonSkill.iIndex, sMonSkill );
					}


					{
						// After the rows, a delay-type skill is registered under Int32.MaxValue,
						// so GetMonsterSkill(Int32.MaxValue) finds it once a mon_skill group has
						// loaded. This runs once per mon_skill group, so the key must be free: a
						// second mon_skill group, or a row using that index, makes Add throw.
						stMonsterSkill sMonSkill = new stMonsterSkill();
						sMonSkill.iIndex = Int32.MaxValue;
						sMonSkill.eType = stMonsterSkill.e_Type.delay;
						m_dicMonsterSkill.Add( sMonSkill.iIndex, sMonSkill );
					}
				}
				break;
				
				case "skill_set":
				{
					XmlNodeList data = child[i].ChildNodes;

					XmlAttributeCollection attr = null;
					string strAttributeName = string.Empty;

					for (int j = 0; j < data.Count; j++)
					{
						attr = data[j].Attributes;
						strAttributeName = "mon_index";

						if (attr[strAttributeName] == null || attr[strAttributeName].Value == string.Empty)
						{
							continue;
						}

						stMonsterSkillSet sMonSkillSet = new stMonsterSkillSet();
						// sHittedSkill always has three slots. lstPassive and lstActive always
						// start as empty lists, while lstTimeSkill and lstHPSkill are only created
						// when their first numbered attribute exists.
						sMonSkillSet.sHittedSkill = new stHittedSkill[3];
						sMonSkillSet.lstPassive = new List<int>();
						sMonSkillSet.lstActive = new List<stMonsterSkillSet.stActive>();

						strAttributeName = "mon_index";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkillSet.iIndex = int.Parse(attr[strAttributeName].Value);
						}


						strAttributeName = "page";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkillSet.iPage = int.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "create_use_skill";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkillSet.iCreateUseSkill = int.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "hit_use_skill";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkillSet.iHitUseSkill = int.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "die_use_skill";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkillSet.iDieUseSkill = int.Parse(attr[strAttributeName].Value);
						}


						// The slots are filled by attribute prefix: slot 0 from skill_att_*, slot
						// 1 from weak_att_* and slot 2 from normal_att_*. normal_att_* is read
						// first but still lands in slot 2, and the order of these blocks does not
						// affect the result.
						strAttributeName = "normal_att_use_skill";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkillSet.sHittedSkill[2].iAttackUseSkill = int.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "normal_att_count";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkillSet.sHittedSkill[2].iAttackCount = int.Parse(attr[strAttributeName].Value);
						}

						strAttributeName = "normal_att_per";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkillSet.sHittedSkill[2].fAttackPercent = float.Parse(attr[strAttributeName].Value, CultureInfo.InvariantCulture);
						}

						strAttributeName = "skill_att_use_skill";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkillSet.sHittedSkill[0].iAttackUseSkill = int.Parse(attr[strAttributeName].Value);
						}
						strAttributeName = "skill_att_count";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkillSet.sHittedSkill[0].iAttackCount = int.Parse(attr[strAttributeName].Value);
						}
						strAttributeName = "skill_att_per";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkillSet.sHittedSkill[0].fAttackPercent = float.Parse(attr[strAttributeName].Value, CultureInfo.InvariantCulture);
						}

						strAttributeName = "weak_att_use_skill";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkillSet.sHittedSkill[1].iAttackUseSkill = int.Parse(attr[strAttributeName].Value);
						}
						strAttributeName = "weak_att_count";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkillSet.sHittedSkill[1].iAttackCount = int.Parse(attr[strAttributeName].Value);
						}
						strAttributeName = "weak_att_per";
						if((attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty)
						{
							sMonSkillSet.sHittedSkill[1].fAttackPercent = float.Parse(attr[strAttributeName].Value, CultureInfo.InvariantCulture);
						}

						{
							// Each time_skillN pairs with timeN: the timeN value is read with no
							// presence check, so a time_skillN without a matching timeN throws.
							// For example, time_skill1="200", time1="5.0", time_skill2="201" and
							// time2="12.5" give [(200, 5.0), (201, 12.5)], and reading stops at
							// the first missing time_skillN.
							byte iDataNum = 1;

							strAttributeName = "time_skill" + iDataNum;
							if( (attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty )
							{
								sMonSkillSet.lstTimeSkill = new List<stMonsterSkillSet.stTimeSkill>();

								while( (attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty )
								{
									sMonSkillSet.lstTimeSkill.Add( new stMonsterSkillSet.stTimeSkill(int.Parse(attr[strAttributeName].Value),
																									 float.Parse(attr["time"+iDataNum].Value, CultureInfo.InvariantCulture)) );

									strAttributeName = "time_skill" + (++iDataNum);
								}
							}
						}

						{
							byte iDataNum = 1;

							// Passive skill ids passive_1, passive_2, ... are appended until the
							// first gap; with none present, the list stays empty.
							strAttributeName = "passive_" + iDataNum;
							while( (attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty )
							{
								sMonSkillSet.lstPassive.Add( int.Parse(attr[strAttributeName].Value) );
								strAttributeName = "passive_" + (++iDataNum);
							}
						}


						{
							byte iDataNum = 1;

							// Each set_cycle_N starts one active group: its value is the cycle as
							// a float, and its skills come from names built by joining "skill_", N
							// and a second counter as text. For set_cycle_1="3.5", skill_11="100",
							// skill_12="101" and no skill_13, the group is {fCycle 3.5, lstSkill
							// [100, 101]}; set_cycle_2 then reads skill_21, skill_22 and so on.
							strAttributeName = "set_cycle_" + iDataNum;
							while( (attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty )
							{
								stMonsterSkillSet.stActive sActive = new stMonsterSkillSet.stActive();
								sActive.lstSkill = new List<int>();
								sActive.fCycle = float.Parse(attr["set_cycle_" + iDataNum].Value, CultureInfo.InvariantCulture);
								byte iDataNum2 = 1;
								strAttributeName = "skill_" + iDataNum + iDataNum2;
								while( (attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty )
								{
									sActive.lstSkill.Add( int.Parse(attr[strAttributeName].Value) );
									strAttributeName = "skill_" + iDataNum + (++iDataNum2);
								}

								sMonSkillSet.lstActive.Add( sActive );
								strAttributeName = "set_cycle_" + (++iDataNum);
							}
						}


						{
							byte iDataNum = 1;

							// hp_skillN pairs with hpN under the same rules as the time skills,
							// with hpN read unchecked; for example, hp_skill1="300" and hp1="0.5"
							// add (300, 0.5).
							strAttributeName = "hp_skill" + iDataNum;
							if( (attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty )
							{
								sMonSkillSet.lstHPSkill = new List<stMonsterSkillSet.stHPSkill>();

								while( (attr[strAttributeName] != null) && attr[strAttributeName].Value != string.Empty )
								{
									sMonSkillSet.lstHPSkill.Add( new stMonsterSkillSet.stHPSkill(int.Parse(attr[strAttributeName].Value),
																								 float.Parse(attr["hp"+iDataNum].Value, CultureInfo.InvariantCulture)) );

									strAttributeName = "hp_skill" + (++iDataNum);
								}
							}
						}

						// The first page for a monster creates its inner dictionary and later
						// pages are added to it; a repeated page for the same monster throws from
						// Dictionary.Add.
						if ( m_dicMonsterSkillSet.ContainsKey(sMonSkillSet.iIndex) == false )
						{
							Dictionary<Int32, stMonsterSkillSet> dicTemp = new Dictionary<int, stMonsterSkillSet>();
							dicTemp.Add( sMonSkillSet.iPage, sMonSkillSet );
							m_dicMonsterSkillSet.Add( sMonSkillSet.iIndex, dicTemp );
						}
						else
						{
							m_dicMonsterSkillSet[sMonSkillSet.iIndex].Add( sMonSkillSet.iPage, sMonSkillSet );
						}
					}
				}
				break;


			}
		}
		// Clears the parsed DOM once every group has been copied into the dictionaries; assigning
		// null to the parameter only affects this method's local reference.
		Xmldoc.RemoveAll();
		Xmldoc = null;
	}

	public override void Update()
	{

	}

	/// <summary>
	/// Lookup by card index; a missing index yields a newly constructed stCardInfo instead of null.
	/// </summary>
	public stCardInfo GetCardInfo(int iIndex)
	{
		if (m_dicCardInfo.ContainsKey(iIndex) == true)
		{
			return m_dicCardInfo[iIndex];
		}

		return new stCardInfo();
	}

	/// <summary>
	/// Descending variant; it returns a new dictionary and leaves the argument unchanged.
	/// </summary>
	Dictionary<int, stCardInfo> OrderByDesc(Dictionary<int, stCardInfo> dic)
	{
		return OrderBy(dic, true);
	}

	/// <summary>
	/// Copies the keys, sorts them with a nested exchange sort (O(n²)), then builds a new
	/// dictionary by inserting entries in that order; the input is not modified. For keys {5, 2, 9}
	/// in ascending order, i=0 swaps 5 and 2, giving [2, 5, 9], with no later swaps. In descending
	/// order, i=0 swaps 5 and 9, giving [9, 2, 5], then i=1 swaps 2 and 5, giving [9, 5, 2].
	/// </summary>
	Dictionary<int, stCardInfo> OrderBy(Dictionary<int, stCardInfo> dic, bool bDesc = false)
	{
		List<int> lstTemp = new List<int>();
		Dictionary<int, stCardInfo> dicTemp = new Dictionary<int, stCardInfo>();
		foreach (int key in dic.Keys)
		{
			lstTemp.Add(key);
		}

		int iTemp = 0;
		for (int i = 0; i < lstTemp.Count; i++)
		{
			for (int j = i + 1; j < lstTemp.Count; j++)
			{
				if ((!bDesc && lstTemp[i] > lstTemp[j]) || (bDesc && lstTemp[i] < lstTemp[j]))
				{
					iTemp = lstTemp[j];
					lstTemp[j] = lstTemp[i];
					lstTemp[i] = iTemp;
				}
			}
		}

		// GetFirstCardInfo and GetLastCardInfo read the first key this new dictionary enumerates,
		// so they depend on a freshly filled dictionary enumerating in insertion order.
		for (int i = 0; i < lstTemp.Count; i++)
		{
			dicTemp.Add(lstTemp[i], dic[lstTemp[i]]);
		}

		return dicTemp;
	}

	/// <summary>
	/// Replaces m_dicCardInfo with its ascending copy, then returns the entry with the smallest key
	/// other than 1. Keys {1, 3, 7} return the key-3 record, while a table holding only key 1, or
	/// nothing, gives a new stCardInfo. Because the field now points to a new object, a dictionary
	/// obtained earlier from dicCardInfo is no longer the one lookups use.
	/// </summary>
	public stCardInfo GetFirstCardInfo()
	{
		m_dicCardInfo = OrderBy( m_dicCardInfo );
		foreach( int key in m_dicCardInfo.Keys )
		{
			if ( key != 1 )
			{
				return m_dicCardInfo[key];
			}
		}

		return new stCardInfo();
	}

	/// <summary>
	/// Replaces m_dicCardInfo with a descending copy and returns its first entry, which holds the
	/// largest key. Unlike GetFirstCardInfo, key 1 is not skipped, so a table of {1} returns the
	/// key-1 record, and an empty table gives a new stCardInfo.
	/// </summary>
	public stCardInfo GetLastCardInfo()
	{
		m_dicCardInfo = OrderByDesc( m_dicCardInfo );
		foreach( int key in m_dicCardInfo.Keys )
		{
			return m_dicCardInfo[key];
		}
		
		return new stCardInfo();
	}

	/// <summary>
	/// Direct lookup by skill_index; an unknown id yields a new stMonsterSkill, and Int32.MaxValue
	/// returns the delay entry added by the loader.
	/// </summary>
	public stMonsterSkill GetMonsterSkill(int iIndex)
	{
		if (m_dicMonsterSkill.ContainsKey(iIndex) == true)
		{
			return m_dicMonsterSkill[iIndex];
		}

		return new stMonsterSkill();
	}

	/// <summary>
	/// Linear scan that returns the first skill whose eType matches, in dictionary enumeration
	/// order. When several skills share a type, the one returned depends on that order; for the
	/// delay type it may be a table row or the Int32.MaxValue entry. With no match it returns a new
	/// stMonsterSkill.
	/// </summary>
	public stMonsterSkill GetMonsterSkill( stMonsterSkill.e_Type eType )
	{
		foreach( int key in m_dicMonsterSkill.Keys )
		{
			if ( m_dicMonsterSkill.ContainsKey(key) == true )
			{
				stMonsterSkill skill = m_dicMonsterSkill[key];
				if ( skill.eType == eType  )
				{
					return m_dicMonsterSkill[key];
				}
			}
		}
		
		return new stMonsterSkill();
	}

	/// <summary>
	/// Both keys must exist: a known monster with an unknown page gives a new stMonsterSkillSet,
	/// just as an unknown monster does.
	/// </summary>
	public stMonsterSkillSet GetMonsterSkillSet(int iIndex, int iPage)
	{
		if (m_dicMonsterSkillSet.ContainsKey(iIndex) == true && m_dicMonsterSkillSet[iIndex].ContainsKey(iPage) == true)
		{
			return m_dicMonsterSkillSet[iIndex][iPage];
		}

		return new stMonsterSkillSet();
	}

	/// <summary>
	/// Writes a GUID into pMonsterInfo.lGUID through CDefine.CreateGUID, passing btServerNo, then
	/// attaches the card record to the caller-supplied CMonsterInfo.
	/// </summary>
	public void FillCard(byte btServerNo, stCardInfo sCardInfo, CMonsterInfo pMonsterInfo)
	{
		CDefine.CreateGUID(ref pMonsterInfo.lGUID, btServerNo);
		pMonsterInfo.sCardInfo = sCardInfo;
	}

	/// <summary>
	/// Exposes the card dictionary itself. The setter replaces it for all later lookups, and
	/// GetFirstCardInfo and GetLastCardInfo replace it again with sorted copies.
	/// </summary>
	public Dictionary<Int32, stCardInfo> dicCardInfo
	{
		get{ return m_dicCardInfo; }
		set{ m_dicCardInfo = value; }
	}

	/// <summary>
	/// Returns the nested dictionary itself, so changes made by callers affect what
	/// GetMonsterSkillSet returns.
	/// </summary>
	public Dictionary<Int32, Dictionary<Int32, stMonsterSkillSet>> dicMonsterSkillSet
	{
		get{ return m_dicMonsterSkillSet; }
	}
}
