using UnityEngine;

public struct stSkillOption
{
	public enum e_Type
	{
		flareLoad_attack = 0,
		flareLoad_coolTime,
		flareLoad_reLoadCount,
		flareLoad_range,
		flareLoad_stun,
		flareLoad_biological,
		silverArrow_attack,
		silverArrow_coolTime,
		silverArrow_penetrate,
		silverArrow_shockRange,
		silverArrow_shockDamage,
		silverArrow_goldArrow,
		holyCross_attack,
		holyCross_coolTime,
		holyCross_penetrateDamage,
		holyCross_range,
		holyCross_stun,
		holyCross_devineCross,
		godsRevenge_attack,
		godsRevenge_coolTime,
		godsRevenge_fireCount,
		godsRevenge_followUpDamage,
		godsRevenge_knockBack,
		godsRevenge_diffusedReflection,
		godsFury_attack,
		godsFury_coolTime,
		godsFury_range,
		godsFury_bleeding,
		godsFury_slow,
		godsFury_rage,
		godsJudge_attack,
		godsJudge_coolTime,
		godsJudge_fireCount,
		godsJudge_range,
		godsJudge_stune,
		godsJudge_convict,
	}

	public int iIndex;
	public e_Type eType;
	public string strName;
	public byte btMaxLevel;
	public int iNeedOptionIndex;
	public byte btNeedOptionLevel;
	public byte btUseSkillPoint;
	public string strIcon;
	public float fBaseValue1;
	public float fBaseValue2;
	public float fBaseValue3;
	public float fLevelValue1;
	public float fLevelValue2;
	public float fLevelValue3;
	public int iMissileIndex;
	public string strValueUnit;
	public string strCaption;

	/// <summary>
	/// Level 0 yields an empty caption. Any other level shows fBaseValue1 plus fLevelValue1 for
	/// each level above 1, rounded by FloorPoint.
	/// </summary>
	public string GetCaption( byte btLevel )
	{
		if ( btLevel == 0 )
		{
			return string.Empty;
		}
		// With strCaption "Attack", fBaseValue1 12.7, fLevelValue1 5 and strValueUnit "%", level 3
		// reads "Attack +" then the floored 22.7 then "%".
		return strCaption + " +" + CDefine.FloorPoint( fBaseValue1 + fLevelValue1 * ( btLevel - 1 ), 0f ) + strValueUnit;
	}
}
