/// <summary>
/// One level of an active skill (the skilllevel section of demong_skill_table).
/// </summary>
public struct stSkillLevel
{
	public int iIndex;
	public byte btLevel;
	public int iMissileIndex;
	public int iAfterMissile;
	/// <summary>
	/// A byte, like btAttackCount, btChargeMax and btMotionLevel, so each holds 0 to 255.
	/// </summary>
	public byte btMissileCount;
	public float fMissileDelay;
	public float fAttackDistance;
	public byte btAttackCount;
	public float fAttackDelay;
	public float fAttackAngle;
	public float fAttackAddDamage;
	public float fEffectScale;
	public byte btChargeMax;
	public byte btMotionLevel;
	public string strEffect1;
	public string strEffect2;
	public string strEffect3;
	/// <summary>
	/// Each bAfter flag comes before the values of its own effect: stun has one value, knockback
	/// one, ice three and poison three.
	/// </summary>
	public bool bAfterStun;
	public float fAfterStunTime;
	public bool bAfterKnockback;
	public float fAfterKnockbackDist;
	public bool bAfterIce;
	public float fAfterIcePer;
	public float fAfterIceDamage;
	public float fAfterIceTime;
	public bool bAfterPoison;
	public float fAfterPoisonDamage;
	public float fAfterPoisonTime;
	public float fAfterPoisonDelay;
}
