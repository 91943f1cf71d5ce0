/*
 * Reads the encrypted skill table once and turns it into lookup tables for active skills, skill
 * options and passives, each keyed by its index. On Android the file is fetched through WWW inside
 * the coroutine; on other platforms it is decrypted straight from disk. The decrypted bytes are
 * parsed as XML. A first pass fills the three dictionaries, and a second pass attaches each
 * "skilllevel" row to an active skill that is already loaded. The lookup methods and
 * OptionAttackIncrease read only what LoadFromFile stored, so they return unfilled values until
 * loading has finished.
 */
using System;
using System.Globalization;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// 스킬을 관리하는 컨트롤 입니다.
/// </summary>
/// <remarks>
/// 스킬과 관련된 정보의 XML파일의 읽기를 담당합니다.
/// </remarks>
public class CSkillControl : CControl
{
	/// <summary>
	/// Active skills keyed by their "index" attribute; the level rows read in the second parsing
	/// pass are appended to each entry's lstLevel.
	/// </summary>
	private Dictionary<int, stSkillInfo>		m_dicSkillInfo		= new Dictionary<int, stSkillInfo>();
	/// <summary>
	/// Skill options keyed by "index"; GetSkillOption(e_Type) reaches the same entries through the
	/// type-to-index offset of one.
	/// </summary>
	private Dictionary<int, stSkillOption>		m_dicSkillOption	= new Dictionary<int, stSkillOption>();
	/// <summary>
	/// Passives keyed by their "Index" attribute; no property exposes this table, so it is read
	/// only through GetSkillPassive.
	/// </summary>
	private Dictionary<int, stSkillPassive>		m_dicSkillPassive	= new Dictionary<int, stSkillPassive>();

	/// <summary>
	/// 스킬정보를 설정 또는 읽어옵니다.
	/// </summary>
	public Dictionary<int, stSkillInfo> dicSkillInfo
	{
		get
		{
			return m_dicSkillInfo;
		}
		set
		{
			// Replacing the dictionary changes what GetSkillInfo returns from then on; a table
			// assigned here is not filled by LoadFromFile unless loading has not yet run.
			m_dicSkillInfo = value;
		}
	}

	/// <summary>
	/// 스킬 옵션정보를 설정 또는 읽어옵니다.
	/// </summary>
	public Dictionary<int, stSkillOption> dicSkillOption
	{
		get
		{
			return m_dicSkillOption;
		}
		set
		{
			// Replacing the dictionary also changes what OptionAttackIncrease reads, because that
			// method looks options up through GetSkillOption.
			m_dicSkillOption = value;
		}
	}
	
	/// <summary>
	/// 클래스의 생성자 입니다.
	/// </summary>
	/// <param name="eControlID">컨트롤 아이디</param>
	/// <param name="fUpdateTime">컨트롤의 업데이트 시간</param>
	public CSkillControl(CControl.EControlID eControlID, float fUpdateTime) : base(eControlID, fUpdateTime) {}

	/// <summary>
	/// 컨트롤이 더이상 사용하지 않을때 호출됩니다.
	/// </summary>
	public override void OnDestroy()
	{
		// Only the active-skill table is emptied and released; after this, GetSkillInfo and
		// ClearSkillInfo would dereference a null dictionary.
		ClearSkillInfo();
		m_dicSkillInfo	= null;
	}

	/// <summary>
	/// Empties the active-skill table in two steps: it gathers every key first and only then
	/// removes entries.
	/// </summary>
	private void ClearSkillInfo()
	{
		// The keys are copied out first because removing entries while enumerating Keys would make
		// the enumerator throw InvalidOperationException.
		List<int>	delList				= new List<int>();
		foreach (int IndexKey in m_dicSkillInfo.Keys)
		{
			delList.Add(IndexKey);
		}
		for (int idx = 0; idx < delList.Count; idx++)
		{
			m_dicSkillInfo.Remove(delList[idx]);
		}
		// By this point every key has already been removed, so Clear only confirms the table is
		// empty.
		m_dicSkillInfo.Clear();
		delList.Clear();
		delList			= null;
	}
	
	/// <summary>
	/// 컨트롤 초기화
	/// </summary>
	/// <remarks>
	/// 컨트롤 생성 후 한번만 호출됩니다. Awake와 같은 역할을 합니다.<br></br>
	/// LoadFromFile()은 비동기로 업데이트면서, 그로인해 초기화시킬 정보(멤버변수들)이 있으면 이 안에서 하면됩니다.
	/// </remarks>
	public override void Init()
	{
	}
	
	/// <summary>
	/// 파일로부터 정보를 읽어옵니다.
	/// </summary>
	public override IEnumerator LoadFromFile()
	{
		// Repeated calls exit here once loading has completed, which keeps the Dictionary.Add
		// calls below from meeting an index that is already stored.
		if (GetLoadFromFileComplete()) yield break;
		TryLoadFromFile();

		// 스킬 Table 로드
		string		strFilePath		= ResourceSwitcher.STREAMING_ASSETS_PATH + "demong_skill_table.lkt";
		// The decryption key combines a fixed prefix with this file name without its extension.
		// Path.GetFileName leaves that name unchanged because it no longer contains a directory.
		string		strFile			= Path.GetFileNameWithoutExtension( strFilePath );
		XmlDocument	Xmldoc			= new XmlDocument();

		// On Android the streaming-assets path is read through WWW, so this branch yields until
		// the download finishes; other platforms read the file synchronously within the same
		// frame.
		if( Application.platform == RuntimePlatform.Android )
		{
			using (WWW	wwwUrl		= new WWW( strFilePath ))
			{
				yield return wwwUrl;
				// A download error is only logged; execution still goes on to decrypt whatever
				// bytes wwwUrl holds.
				if(wwwUrl.error != null) CDefine.DebugLog("error : "+ wwwUrl.error.ToString() );

				// The decrypted bytes are wrapped in a MemoryStream so XmlDocument can parse them
				// without writing a plain-text copy to disk.
				Stream	stream		= new MemoryStream( ( CEncryptor.DecryptByteToByte( wwwUrl.bytes , "<DECRYPTION_KEY_PREFIX>"+Path.GetFileName(strFile)) ) );
				Xmldoc.Load(stream);
			}
		}
		else
		{
			Stream	stream			= new MemoryStream( ( CEncryptor.DecryptFileToByte( strFilePath , "<DECRYPTION_KEY_PREFIX>"+Path.GetFileName(strFile)) ) );
			Xmldoc.Load(stream);
		}

		// Both parsing passes must finish before the completion mark is set, so a caller that
		// waits for completion sees the level lists already filled.
		LoadSkillTable(Xmldoc);

		LoadFromFileComplete();
	}

	/// <summary>
	/// Walks the root's child nodes twice. The first pass handles the "active", "option" and
	/// "passive" groups; the second handles "skilllevel", whose rows must find their skill already
	/// present in m_dicSkillInfo.
	/// </summary>
	private void LoadSkillTable(XmlDocument Xmldoc)
	{
		XmlElement rootNode					= Xmldoc.DocumentElement;
		XmlNodeList nodes					= rootNode.ChildNodes;
		int								iCount				= nodes.Count;
		for ( int idx = 0 ; idx < iCount ; idx++ )
		{
			// Each child of a group node is one table row; its attributes hold the column values,
			// and the group node's own name decides how the row is read.
			XmlNodeList nodeElements		= nodes[idx].ChildNodes;
			XmlAttributeCollection attrs	= null;

			string						strTagName			= string.Empty;

			int								elemCount			= nodeElements.Count;
			for ( int idx2 = 0 ; idx2 < elemCount ; idx2++ )
			{
				attrs						= nodeElements[idx2].Attributes;

				// Group names not listed here, including "skilllevel", are ignored in this pass.
				// The continue statements in the cases skip to the next row, not to the next
				// group.
				switch ( nodes[idx].Name )
				{
				case "active":
					strTagName					= "index";
					// A row with a missing or empty "index" is skipped entirely, so the later
					// index check always succeeds and the row is never added.
					if (attrs[strTagName] == null || attrs[strTagName].Value == string.Empty) continue;

					stSkillInfo	skillInfo		= new stSkillInfo();
					skillInfo.lstOption			= new List<int>();
					skillInfo.lstLevel			= new List<stSkillLevel>();
					skillInfo.strName			= string.Empty;
					
					strTagName					= "index";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillInfo.iIndex			= int.Parse( attrs[strTagName].Value );
					}
					// The enum value is the index minus one; for example, index 1 gives e_Type
					// value 0 and index 5 gives 4.
					skillInfo.eType				= (stSkillInfo.e_Type)(skillInfo.iIndex-1);
					
					strTagName					= "이름";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillInfo.strName			= attrs[strTagName].Value;
					}
					
					strTagName					= "속성";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						// byte.Parse throws on text that is not a whole number from 0 to 255, so
						// one bad cell aborts the whole table load.
						skillInfo.eAttribute		= (e_Attribute)byte.Parse( attrs[strTagName].Value );
					}
					
					strTagName					= "쿨타임";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						// Floats are parsed with InvariantCulture so a value such as "1.5" reads
						// the same on devices whose locale uses a comma as the decimal separator.
						skillInfo.fCoolTime			= float.Parse( attrs[strTagName].Value, CultureInfo.InvariantCulture );
					}
					
					strTagName					= "공격력";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillInfo.fAttack			= float.Parse( attrs[strTagName].Value, CultureInfo.InvariantCulture );
					}

					strTagName					= "효과1";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillInfo.fValue1			= float.Parse( attrs[strTagName].Value, CultureInfo.InvariantCulture );
					}
					
					strTagName					= "효과2";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillInfo.fValue2			= float.Parse( attrs[strTagName].Value, CultureInfo.InvariantCulture );
					}

					strTagName					= "효과3";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillInfo.fValue3			= float.Parse( attrs[strTagName].Value, CultureInfo.InvariantCulture );
					}

					strTagName					= "즉시발사";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						// Only the value 1 becomes true; 0, 2 and any other byte give false.
						skillInfo.bImmediateFire	= byte.Parse(attrs[strTagName].Value) == 1 ? true : false;
					}
					
					strTagName					= "IconFile";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillInfo.strIcon			= attrs[strTagName].Value;
					}
					
					strTagName					= "startEffect";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillInfo.strStartEffect	= attrs[strTagName].Value;
					}
					
					strTagName					= "startSound";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillInfo.strStartSound		= attrs[strTagName].Value;
					}
					

					strTagName					= "arrowEffect";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillInfo.strArrowEffect	= attrs[strTagName].Value;
					}
					
					strTagName					= "미사일인덱스";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillInfo.iMissileIndex		= int.Parse(attrs[strTagName].Value);
					}

					strTagName					= "설명";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillInfo.strCaption		= attrs[strTagName].Value;
					}

					strTagName					= "comment_code";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillInfo.iCommentCode		= int.Parse(attrs[strTagName].Value);
					}

					strTagName					= "name_code";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillInfo.iNameCode		= int.Parse(attrs[strTagName].Value);
					}

					strTagName					= "skill_code";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillInfo.iSkillCode		= int.Parse(attrs[strTagName].Value);
					}
					
					strTagName					= "우선순위";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillInfo.btActiveLevel		= byte.Parse(attrs[strTagName].Value);
					}
					
					strTagName					= "회피비활성";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillInfo.bInactiveEvade	= byte.Parse(attrs[strTagName].Value) == 1;
					}
					
					strTagName					= "충전횟수";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillInfo.btSkillChargeMax	= byte.Parse(attrs[strTagName].Value);
					}
					
					strTagName					= "소모타입";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillInfo.bChargeUseAll		= byte.Parse(attrs[strTagName].Value) == 1;
					}

					strTagName					= "추가범위타";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillInfo.bSkillEndHit		= byte.Parse(attrs[strTagName].Value) == 1;
					}

					// Reads the consecutive columns 옵션1, 옵션2, and so on, into lstOption. The loop
					// stops at the first missing or empty column, so with 옵션1, 옵션2 and 옵션4 present
					// only two entries are stored.
					byte iIndexer				= 1;
					strTagName					= "옵션" + iIndexer;
					while ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty ) 
					{
						skillInfo.lstOption.Add(int.Parse(attrs[strTagName].Value));
						strTagName				= "옵션" + ++iIndexer;
					}

					// Dictionary.Add throws ArgumentException if two active rows share an index,
					// which ends the load at that row.
					m_dicSkillInfo.Add( skillInfo.iIndex , skillInfo);
					break;

				case "option":
					strTagName					= "index";
					// Option rows use the same lower-case "index" column as active rows; a row
					// without it is skipped.
					if (attrs[strTagName] == null || attrs[strTagName].Value == string.Empty) continue;

					stSkillOption	skillOption		= new stSkillOption();
					skillOption.strName			= string.Empty;
					skillOption.strIcon			= string.Empty;
					skillOption.strCaption		= string.Empty;

					strTagName					= "index";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillOption.iIndex			= int.Parse( attrs[strTagName].Value );
					}
					// The same minus-one mapping as for active skills; GetSkillOption(e_Type) adds
					// the one back.
					skillOption.eType			= (stSkillOption.e_Type)(skillOption.iIndex-1);
					
					strTagName					= "이름";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillOption.strName			= attrs[strTagName].Value;
					}

					// For each byte column, an absent or empty cell leaves the field at its
					// default value of 0.
					strTagName					= "맥스레벨";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillOption.btMaxLevel		= byte.Parse(attrs[strTagName].Value);
					}

					strTagName					= "필요옵션";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillOption.iNeedOptionIndex = int.Parse(attrs[strTagName].Value);
					}

					strTagName					= "필요레벨";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillOption.btNeedOptionLevel = byte.Parse(attrs[strTagName].Value);
					}

					strTagName					= "스킬포인트";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillOption.btUseSkillPoint = byte.Parse(attrs[strTagName].Value);
					}
					
					strTagName					= "IconFile";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillOption.strIcon			= attrs[strTagName].Value;
					}

					strTagName					= "효과기본값1";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillOption.fBaseValue1		= float.Parse(attrs[strTagName].Value, CultureInfo.InvariantCulture);
					}

					strTagName					= "효과기본값2";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillOption.fBaseValue2		= float.Parse(attrs[strTagName].Value, CultureInfo.InvariantCulture);
					}

					strTagName					= "효과기본값3";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillOption.fBaseValue3		= float.Parse(attrs[strTagName].Value, CultureInfo.InvariantCulture);
					}

					strTagName					= "효과증가값1";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillOption.fLevelValue1	= float.Parse(attrs[strTagName].Value, CultureInfo.InvariantCulture);
					}

					strTagName					= "효과증가값2";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillOption.fLevelValue2	= float.Parse(attrs[strTagName].Value, CultureInfo.InvariantCulture);
					}

					strTagName					= "효과증가값3";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillOption.fLevelValue3	= float.Parse(attrs[strTagName].Value, CultureInfo.InvariantCulture);
					}

					strTagName					= "미사일인덱스";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillOption.iMissileIndex	= int.Parse(attrs[strTagName].Value);
					}

					strTagName					= "효과단위";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillOption.strValueUnit	= attrs[strTagName].Value;
					}

					strTagName					= "설명";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillOption.strCaption		= attrs[strTagName].Value;
					}

					// A duplicate option index throws here, just as it does for active skills.
					m_dicSkillOption.Add( skillOption.iIndex , skillOption);
					break;

				case "passive":
					strTagName					= "Index";
					// Passive rows are keyed by a capitalised "Index" column. XML attribute names
					// are case-sensitive, so a row using lower-case "index" is skipped.
					if (attrs[strTagName] == null || attrs[strTagName].Value == string.Empty) continue;

					stSkillPassive	skillPassive		= new stSkillPassive();

					strTagName					= "Index";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillPassive.iIndex			= int.Parse( attrs[strTagName].Value );
					}
					
					strTagName					= "발동";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						// The byte is cast to e_InvokeType without a range check, so a number with
						// no named member is stored as it is.
						skillPassive.eInvokeType	= (e_InvokeType)byte.Parse( attrs[strTagName].Value );
					}
					
					strTagName					= "조건";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillPassive.iInvokeCondition = int.Parse( attrs[strTagName].Value );
					}
					
					strTagName					= "미사일인덱스";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillPassive.iMissileIndex	= int.Parse(attrs[strTagName].Value);
					}

					strTagName					= "데미지증가";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillPassive.fDamagePercent	= float.Parse(attrs[strTagName].Value, CultureInfo.InvariantCulture);
					}

					strTagName					= "데미지감소";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillPassive.fGuardPercent	= float.Parse(attrs[strTagName].Value, CultureInfo.InvariantCulture);
					}

					strTagName					= "추가공격";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillPassive.btAttackCount	= byte.Parse(attrs[strTagName].Value);
					}
					
					strTagName					= "공격속도";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillPassive.fAttackSpeed	= float.Parse(attrs[strTagName].Value, CultureInfo.InvariantCulture);
					}

					strTagName					= "쿨타임";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillPassive.fSkillCooltime	= float.Parse(attrs[strTagName].Value, CultureInfo.InvariantCulture);
					}

					strTagName					= "골드";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillPassive.btBaseGold		= byte.Parse(attrs[strTagName].Value);
					}

					strTagName					= "흡혈율";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillPassive.fVampiric		= float.Parse(attrs[strTagName].Value, CultureInfo.InvariantCulture);
					}

					strTagName					= "크리율";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillPassive.fCritical		= float.Parse(attrs[strTagName].Value, CultureInfo.InvariantCulture);
					}

					strTagName					= "유지시간";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillPassive.fDuration		= float.Parse(attrs[strTagName].Value, CultureInfo.InvariantCulture);
					}

					strTagName					= "충전";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillPassive.btCharge		= byte.Parse(attrs[strTagName].Value);
					}
					
					strTagName					= "IconFile";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillPassive.strIcon		= attrs[strTagName].Value;
					}
					
					strTagName					= "발동이펙트";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillPassive.strInvokeEffect= attrs[strTagName].Value;
					}
					
					strTagName					= "특수이펙트";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillPassive.strSpecialEffect	= attrs[strTagName].Value;
					}
					
					strTagName					= "발동사운드";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillPassive.strSound		= attrs[strTagName].Value;
					}

					strTagName					= "invoke_code";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillPassive.iCodeInvoke = int.Parse( attrs[strTagName].Value);
					}

					strTagName					= "name_code";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillPassive.iCodeName = int.Parse( attrs[strTagName].Value);
					}

					strTagName					= "comment_code";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skillPassive.iCodeComment = int.Parse( attrs[strTagName].Value);
					}

					// A duplicate passive index throws here, as it does for the other two tables.
					m_dicSkillPassive.Add( skillPassive.iIndex , skillPassive);
					break;

				}
			}
		}

		// This second pass runs only after every active skill is stored, so a "skilllevel" group
		// may appear before or after the "active" group in the file.
		for ( int idx = 0 ; idx < nodes.Count ; idx++ )
		{
			XmlNodeList nodeElements		= nodes[idx].ChildNodes;
			XmlAttributeCollection attrs	= null;
			
			string						strTagName			= string.Empty;
			
			for ( int idx2 = 0 ; idx2 < nodeElements.Count ; idx2++ )
			{
				attrs						= nodeElements[idx2].Attributes;
				
				switch ( nodes[idx].Name )
				{
				case "skilllevel":
					strTagName					= "index";
					// A level row without an index is skipped before any other column is read.
					if (attrs[strTagName] == null || attrs[strTagName].Value == string.Empty) continue;
					int iIndex					= int.Parse(attrs[strTagName].Value);
					// Level rows whose index names no loaded active skill are dropped without any
					// message.
					if (!m_dicSkillInfo.ContainsKey(iIndex)) continue;
					
					stSkillLevel skllLevel		= new stSkillLevel();
					skllLevel.iIndex			= iIndex;
					
					strTagName					= "level";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skllLevel.btLevel				= byte.Parse( attrs[strTagName].Value );
					}
					
					strTagName					= "missileIndex";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skllLevel.iMissileIndex			= int.Parse( attrs[strTagName].Value );
					}
					
					strTagName					= "afterMissile";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skllLevel.iAfterMissile			= int.Parse( attrs[strTagName].Value );
					}
					
					strTagName					= "missileCount";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skllLevel.btMissileCount		= byte.Parse( attrs[strTagName].Value );
					}
					
					strTagName					= "missileDelay";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skllLevel.fMissileDelay			= float.Parse( attrs[strTagName].Value, CultureInfo.InvariantCulture );
					}

					strTagName					= "attackDistance";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skllLevel.fAttackDistance		= float.Parse( attrs[strTagName].Value, CultureInfo.InvariantCulture );
					}

					strTagName					= "attackCount";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skllLevel.btAttackCount			= byte.Parse( attrs[strTagName].Value );
					}

					// The column is named "attackHitDelay" in the file, but its value is stored in
					// fAttackDelay.
					strTagName					= "attackHitDelay";	// 한번 베는 아이인데 느릴경우 사용한다.
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skllLevel.fAttackDelay			= float.Parse( attrs[strTagName].Value, CultureInfo.InvariantCulture );
					}
					
					strTagName					= "attackAngle";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skllLevel.fAttackAngle			= float.Parse( attrs[strTagName].Value, CultureInfo.InvariantCulture );
					}
					
					strTagName					= "attackAddDamage";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skllLevel.fAttackAddDamage		= float.Parse( attrs[strTagName].Value, CultureInfo.InvariantCulture );
					}

					strTagName					= "effectScale";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skllLevel.fEffectScale			= float.Parse( attrs[strTagName].Value, CultureInfo.InvariantCulture );
					}
					
					strTagName					= "maxcharge";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skllLevel.btChargeMax				= byte.Parse( attrs[strTagName].Value );
					}

					strTagName					= "motionLevel";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skllLevel.btMotionLevel				= byte.Parse( attrs[strTagName].Value );
					}
					
					strTagName					= "effect1";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skllLevel.strEffect1		= attrs[strTagName].Value;
					}

					strTagName					= "effect2";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skllLevel.strEffect2		= attrs[strTagName].Value;
					}

					strTagName					= "effect3";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skllLevel.strEffect3		= attrs[strTagName].Value;
					}
					
					strTagName					= "afterStun";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skllLevel.bAfterStun			= byte.Parse( attrs[strTagName].Value ) == 1;
					}
					
					strTagName					= "afterStunTime";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skllLevel.fAfterStunTime		= float.Parse( attrs[strTagName].Value, CultureInfo.InvariantCulture );
					}

					strTagName					= "afterKnockback";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skllLevel.bAfterKnockback		= byte.Parse( attrs[strTagName].Value ) == 1;
					}
					
					strTagName					= "afterKnockbackDist";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skllLevel.fAfterKnockbackDist	= float.Parse( attrs[strTagName].Value, CultureInfo.InvariantCulture );
					}
					
					strTagName					= "afterIce";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skllLevel.bAfterIce				= byte.Parse( attrs[strTagName].Value ) == 1;
					}
					
					strTagName					= "afterIcePer";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skllLevel.fAfterIcePer			= float.Parse( attrs[strTagName].Value, CultureInfo.InvariantCulture );
					}
					
					strTagName					= "afterIceDamage";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skllLevel.fAfterIceDamage		= float.Parse( attrs[strTagName].Value, CultureInfo.InvariantCulture );
					}

					strTagName					= "afterIceTime";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skllLevel.fAfterIceTime			= float.Parse( attrs[strTagName].Value, CultureInfo.InvariantCulture );
					}
					
					strTagName					= "afterPoison";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skllLevel.bAfterPoison			= byte.Parse( attrs[strTagName].Value ) == 1;
					}

					// The file column is spelled "afterPosionDamage", and its value fills
					// fAfterPoisonDamage.
					strTagName					= "afterPosionDamage";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skllLevel.fAfterPoisonDamage	= float.Parse( attrs[strTagName].Value, CultureInfo.InvariantCulture );
					}

					strTagName					= "afterPoisonTime";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skllLevel.fAfterPoisonTime		= float.Parse( attrs[strTagName].Value, CultureInfo.InvariantCulture );
					}
					
					strTagName					= "afterPoisonDelay";
					if ( attrs[strTagName] != null && attrs[strTagName].Value != string.Empty )
					{
						skllLevel.fAfterPoisonDelay		= float.Parse( attrs[strTagName].Value, CultureInfo.InvariantCulture );
					}

					// The lstLevel list was created in the active pass, and the dictionary entry
					// refers to that same list, so the row reaches the stored skill. Levels keep
					// the order of the file, not the order of their "level" values.
					m_dicSkillInfo[iIndex].lstLevel.Add(skllLevel);
					break;

				}
			}
		}
		
		// RemoveAll drops the parsed nodes once their values have been copied into the
		// dictionaries.
		Xmldoc.RemoveAll();	Xmldoc = null;
	}
	
	/// <summary>
	/// 주기적으로 업데이트 해줍니다.
	/// </summary>
	/// <remarks>
	/// UpdateControl에서 bUpdate가 true로 될때 호출됩니다.<br></br>
	/// controlData.fUpdateTime에 설정된 시간이 지날때마다 호출됩니다.
	/// </remarks>
	public override void Update()
	{
	}

	/// <summary>
	/// 해당하는 스킬정보를 가져옵니다.
	/// </summary>
	/// <param name="iIndex">해당하는 스킬의 인덱스</param>
	/// <returns>스킬정보</returns>
	public stSkillInfo GetSkillInfo(int iIndex)
	{
		// A missing index returns a freshly constructed value whose fields were not filled from
		// the table, so callers cannot tell a missing skill from one by exception.
		if (m_dicSkillInfo.ContainsKey(iIndex)) return m_dicSkillInfo[iIndex];
		return new stSkillInfo();
	}

	/// <summary>
	/// 해당하는 스킬 옵션정보를 가져옵니다.
	/// </summary>
	/// <param name="iIndex">해당하는 스킬 옵션의 인덱스</param>
	/// <returns>스킬 옵션정보</returns>
	public stSkillOption GetSkillOption(int iIndex)
	{
		// A missing index gives an unfilled option whose eType is the enum's zero value.
		if (m_dicSkillOption.ContainsKey(iIndex)) return m_dicSkillOption[iIndex];
		return new stSkillOption();
	}

	/// <summary>
	/// 해당하는 스킬 옵션정보를 가져옵니다.
	/// </summary>
	/// <param name="eType">해당하는 스킬 옵션의 아이디</param>
	/// <returns>스킬 옵션정보</returns>
	public stSkillOption GetSkillOption(stSkillOption.e_Type eType)
	{
		// Reverses the loading rule that eType equals index minus one; for example, e_Type value 4
		// looks up index 5.
		if (m_dicSkillOption.ContainsKey((int)eType+1)) return m_dicSkillOption[(int)eType+1];
		return new stSkillOption();
	}

	/// <summary>
	/// 스킬들의 특정옵션의 공격력 증가값을 구한다.
	/// </summary>
	/// <param name="dicOption">보유하고 있는 옵션들</param>
	/// <returns>보유하고 있는 옵션들 중에서 특정 옵션이 공격력을 증가시킨다면 공격력 증가분, 특정 옵션이 보유한 옵션리스트에 없다면 0</returns>
	public float OptionAttackIncrease(Dictionary<int, byte> dicOption)
	{
		// The dictionary maps option index to the level the player holds. The loop returns at the
		// first attack-increasing option it reaches, so at most one such option counts.
		foreach (int iOptionIndex in dicOption.Keys)
		{
			stSkillOption	skillOption	= GetSkillOption(iOptionIndex);
			switch (skillOption.eType)
			{
			// 광역
			case stSkillOption.e_Type.flareLoad_attack:
			case stSkillOption.e_Type.silverArrow_attack:
			case stSkillOption.e_Type.holyCross_attack:
			case stSkillOption.e_Type.godsRevenge_attack:
			case stSkillOption.e_Type.godsFury_attack:
			case stSkillOption.e_Type.godsJudge_attack:
				// An attack option held at level 0 returns 0 at once, even if another held attack
				// option has a higher level.
				if (dicOption[iOptionIndex] == 0) return 0.0f;
				// The bonus is the base value plus one step per level above the first, scaled by
				// 0.01. For example, base 10, step 2 and level 3 give (10 + 2 × 2) × 0.01 = 0.14.
				return (skillOption.fBaseValue1 + skillOption.fLevelValue1 * (dicOption[iOptionIndex] - 1)) * 0.01f;
			}
		}
		// Returned when the dictionary is empty or none of the held options is one of the listed
		// attack types.
		return 0.0f;
	}

	/// <summary>
	/// 스킬패시브의 정보를 가져옵니다.
	/// </summary>
	/// <param name="iIndex">해당하는 스킬패시브의 인덱스</param>
	public stSkillPassive GetSkillPassive(int iIndex)
	{
		// A missing index gives a freshly constructed passive whose fields were not filled from
		// the table.
		if (m_dicSkillPassive.ContainsKey(iIndex)) return m_dicSkillPassive[iIndex];
		return new stSkillPassive();
	}
}
