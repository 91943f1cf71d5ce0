/*
 * Applies a fixed amount of damage from one unit to another when the trigger starts, then plays
 * the missile's explosion effect and sound at the target. Nothing happens if either unit is
 * missing. In this document it is scheduled by CTriggerSkillAfterProcess so that it lands when a
 * freeze ends, with the damage already calculated there.
 */
using UnityEngine;

public class CTriggerAfterDamage : CTrigger
{
	private int m_iAttackIndex;

	private int m_iTargetIndex;

	private int m_iMissileIndex;

	private float m_fDamage;

	public CTriggerAfterDamage(float fStartTime, float fDurationTime, int iAttackIndex, int iTargetIndex, int iMissileIndex, float fDamage) : base(fStartTime, fDurationTime)
	{
		this.m_iAttackIndex = iAttackIndex;
		this.m_iTargetIndex = iTargetIndex;
		this.m_iMissileIndex = iMissileIndex;
		this.m_fDamage = fDamage;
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
		// The damage was fixed at construction and is not recalculated here; the hit point is the
		// target's current position, and the auto-fire value is read from input when the trigger
		// starts.
		cUnitManager.DamageProcess(unit, unit2, unit2.pMove.vPosition, this.m_fDamage, false, CCollisionProcess.e_CollisionPart.BODY, 0f, 0f, this.m_iMissileIndex, 0, 1f, CSingleton<CInput>.Instance.eAutoFire, stMissileInfo.e_damageType.NONE);
		CUIManager cUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
		CSoundManager cSoundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
		CMissileManager cMissileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
		stMissileInfo missileInfo = cMissileManager.GetMissileInfo(this.m_iMissileIndex);
		// When the looked-up info has iIndex 0, the damage has already landed but no effect or
		// sound plays.
		if (missileInfo.iIndex != 0)
		{
			cUIManager.AddDamageFX(missileInfo.strExplosionFile, unit2.pMove.vPosition, missileInfo.fExplosionScale, 0f, false, false);
			cSoundManager.AddPlay(missileInfo.strExplosionSound);
		}
	}

	public override void OnDestroy()
	{
	}

	public override void Update()
	{
	}
}
