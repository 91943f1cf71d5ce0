/*
 * Holds one character row in plain fields; as a struct, an assigned copy gets its own field values
 * but still shares the same lists and dicStatus as the original.
 */
using System.Collections.Generic;

/// <summary>
/// One playable character of demong_player_table, with its stats per level in dicStatus.
/// </summary>
public struct stCharacterInfo
{
	public int iIndex;
	public string strName;
	public stCardInfo.e_AttackType eAttackType;
	public float fAttackStartDecisionTime;
	public float fAttackEndDecisionTime;
	public int iCodeName;
	public float fShadowScale;
	public int iCondition;
	public bool bEvent;
	public int iMessageCode;
	public stCardInfo.e_GetType eGetType;
	public int iShopIndex;
	public int iBuyCode;
	public byte btDifficulty;
	public bool bStatue;
	public byte btChargeMax;
	public float fChargeCoolTime;
	public int iMissileIndex;
	public List<string> lstModel;
	public List<int> lstShopSkin;
	public List<int> lstSkinCode;
	public List<int> lstSkillActive;
	public List<int> lstSkillPassive;
	public List<string> lstStatueTexture;
	/// <summary>
	/// Reading a level that has no entry here through the indexer throws KeyNotFoundException;
	/// TryGetValue avoids that.
	/// </summary>
	public Dictionary<byte, stStatus> dicStatus;
}
