/*
 * Applies the follow-up effects of a skill hit to the target once the trigger starts: stun,
 * knockback, ice and poison, each gated by a flag in the stored skill level. Ice either freezes
 * the target and schedules a delayed CTriggerAfterDamage for when the freeze ends, or slows it
 * instead. Poison starts a CTriggerDotDamage. Both units must still exist for any effect to apply.
 */
using UnityEngine;

public class CTriggerSkillAfterProcess : CTrigger
{
	private int m_iAttackIndex;

	private int m_iTargetIndex;

	private float m_fPercent;

	private Vector3 m_v3Point;

	private stSkillInfo m_sSkillInfo;

	private stSkillLevel m_sSkillLevel;

	public CTriggerSkillAfterProcess(float fStartTime, float fDurationTime, int iAttackIndex, int iTargetIndex, Vector3 v3Point, stSkillInfo sSkillInfo, stSkillLevel sSkillLevel, float fPercent = 0f) : base(fStartTime, fDurationTime)
	{
		this.m_iAttackIndex = iAttackIndex;
		this.m_iTargetIndex = iTargetIndex;
		this.m_v3Point = v3Point;
		this.m_sSkillInfo = sSkillInfo;
		this.m_sSkillLevel = sSkillLevel;
		this.m_fPercent = fPercent;
	}

	public override void Start()
	{
		CUnitManager cUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		CUnit unit = cUnitManager.GetUnit(this.m_iAttackIndex);
		if (unit == null)
		{
			return;
		}
		CUnit unit2 = cUnitManager.GetUnit(this.m_iTargetIndex);
		if (unit2 == null)
		{
			return;
		}
		if (this.m_sSkillLevel.bAfterStun)
		{
			cUnitManager.SkillHitAfterOption(unit2, this.m_iAttackIndex, stMonsterSkill.e_Option.stune, this.m_sSkillLevel.fAfterStunTime, this.m_v3Point, 0f, this.m_sSkillInfo.iIndex, 0f);
		}
		if (this.m_sSkillLevel.bAfterKnockback)
		{
			// Knockback uses the attacker's current position as its origin, unlike stun and ice,
			// which use the stored hit point.
			cUnitManager.SkillHitAfterOption(unit2, this.m_iAttackIndex, stMonsterSkill.e_Option.knockBack, 0.3f, unit.pMove.vPosition, this.m_sSkillLevel.fAfterKnockbackDist, this.m_sSkillInfo.iIndex, 0f);
		}
		if (this.m_sSkillLevel.bAfterIce)
		{
			// With fAfterIcePer 0.5, a percent of 0.3 freezes, while 0.7 slows instead for twice
			// the ice time with value 30. The default percent of 0 freezes whenever the chance is
			// above 0.
			if (this.m_fPercent < this.m_sSkillLevel.fAfterIcePer)
			{
				cUnitManager.SkillHitAfterOption(unit2, 0, stMonsterSkill.e_Option.freeze, this.m_sSkillLevel.fAfterIceTime, this.m_v3Point, 0f, this.m_sSkillInfo.iIndex, 0f);
				if (this.m_sSkillLevel.fAfterIceDamage > 0f)
				{
					CTriggerManager cTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
					// The ice damage is calculated now but lands fAfterIceTime later, as the
					// freeze ends.
					float fIceDamage = cUnitManager.CalcDamage(unit, unit2, 0f, CUnitManager.e_CriticalType.none, this.m_sSkillLevel.fAfterIceDamage, this.m_sSkillInfo.iMissileIndex, this.m_sSkillInfo.iIndex, 1f);
					cTriggerManager.CreateTrigger(new CTriggerAfterDamage(Time.time + this.m_sSkillLevel.fAfterIceTime, 0f, this.m_iAttackIndex, this.m_iTargetIndex, this.m_sSkillInfo.iMissileIndex, fIceDamage));
				}
			}
			else
			{
				cUnitManager.SkillHitAfterOption(unit2, 0, stMonsterSkill.e_Option.slow, this.m_sSkillLevel.fAfterIceTime * 2f, this.m_v3Point, 30f, this.m_sSkillInfo.iIndex, 0f);
			}
		}
		if (this.m_sSkillLevel.bAfterPoison)
		{
			// Poison runs last, so these early returns skip only poison. Targets with card index 1
			// or 8 get none, and no second poison starts while a CTriggerDotDamage already exists
			// for the target.
			if (unit2.sCardInfo.iIndex == 1 || unit2.sCardInfo.iIndex == 8)
			{
				return;
			}
			CTriggerManager cTriggerManager2 = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
			if (cTriggerManager2.IsExistTrigger(this.m_iTargetIndex, typeof(CTriggerDotDamage)))
			{
				return;
			}
			float fPoisonDamage = cUnitManager.CalcDamage(unit, unit2, 0f, CUnitManager.e_CriticalType.none, this.m_sSkillLevel.fAfterPoisonDamage, this.m_sSkillInfo.iMissileIndex, this.m_sSkillInfo.iIndex, 1f);
			cTriggerManager2.CreateTrigger(new CTriggerDotDamage(Time.time, this.m_sSkillLevel.fAfterPoisonTime, this.m_iAttackIndex, this.m_iTargetIndex, fPoisonDamage, this.m_v3Point, this.m_sSkillLevel.fAfterPoisonDelay, false));
		}
	}

	public override void OnDestroy()
	{
	}

	public override void Update()
	{
	}
}
