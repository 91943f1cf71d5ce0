using System.Collections.Generic;

/// <summary>
/// One active skill of demong_skill_table with its levels.
/// </summary>
public struct stSkillInfo
{
	// eType is the skill index minus one; index 2 is the silver arrow.
	public enum e_Type
	{
		silverArrow = 1,
	}

	public int iIndex;
	public e_Type eType;
	public string strName;
	public e_Attribute eAttribute;
	public float fCoolTime;
	public float fAttack;
	public float fValue1;
	public float fValue2;
	public float fValue3;
	public bool bImmediateFire;
	public string strIcon;
	public string strStartEffect;
	public string strStartSound;
	public string strArrowEffect;
	public int iMissileIndex;
	public string strCaption;
	public int iCommentCode;
	public int iNameCode;
	public int iSkillCode;
	public byte btActiveLevel;
	public bool bInactiveEvade;
	public byte btSkillChargeMax;
	public bool bChargeUseAll;
	public bool bSkillEndHit;
	public List<int> lstOption;
	public List<stSkillLevel> lstLevel;
}
