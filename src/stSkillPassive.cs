/// <summary>
/// One passive skill of demong_skill_table: what sets it off and what it does.
/// </summary>
public struct stSkillPassive
{
	public int iIndex;
	public e_InvokeType eInvokeType;
	public int iInvokeCondition;
	public int iMissileIndex;
	public float fDamagePercent;
	public float fGuardPercent;
	public byte btAttackCount;
	public float fAttackSpeed;
	public float fSkillCooltime;
	public byte btBaseGold;
	public float fVampiric;
	public float fCritical;
	public float fDuration;
	public byte btCharge;
	public string strIcon;
	public string strInvokeEffect;
	public string strSpecialEffect;
	public string strSound;
	public int iCodeInvoke;
	public int iCodeName;
	public int iCodeComment;
}
