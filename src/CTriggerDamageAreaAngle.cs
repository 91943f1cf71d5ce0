/*
 * Deals area damage around a fixed point once when the trigger starts and again every half second
 * while it lives. Each pass walks every unit in the unit manager. It hits those that are in range,
 * attackable, have body collision enabled and pass an optional facing-cone test, and works out the
 * hit position, damage share and explosion effect for each target. A pass does nothing if the
 * skill info has index 0 or the attacker is gone.
 */
using System;
using UnityEngine;

public class CTriggerDamageAreaAngle : CTrigger
{
	private Vector3 m_v3Position;

	private int m_iSkillindex;

	private int m_iTargetIndex;

	private float m_fUpdateTime;

	private float m_fRange;

	private float m_fAngle;

	private float m_fNear;

	private float m_fDamagePer;

	private bool m_bHitEffect;

	/// <summary>
	/// Stays true until the first target is hit, across Start and all later Update passes, so only
	/// that one hit is sent as a first attack.
	/// </summary>
	private bool m_bFirstAttack = true;

	public CTriggerDamageAreaAngle(float fStartTime, float fDurationTime, int iIndex, Vector3 v3Position, int iSkillIndex, float fRange, float fAngle = 0f, int iTargetIndex = 0, float fNear = 0f, bool bHitEffect = true, float fDamagePer = 0f) : base(fStartTime, fDurationTime, iIndex)
	{
		this.m_v3Position = v3Position;
		this.m_iSkillindex = iSkillIndex;
		this.m_iTargetIndex = iTargetIndex;
		this.m_fRange = fRange;
		this.m_fAngle = fAngle;
		this.m_fNear = fNear;
		this.m_bHitEffect = bHitEffect;
		this.m_fDamagePer = fDamagePer;
	}

	public override void Start()
	{
		this.Damage();
	}

	public override void OnDestroy()
	{
	}

	public override void Update()
	{
		this.m_fUpdateTime += Time.deltaTime;
		if (this.m_fUpdateTime < 0.5f)
		{
			return;
		}
		this.m_fUpdateTime = 0f;
		this.Damage();
	}

	private void Damage()
	{
		CUIManager cUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
		CSoundManager cSoundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
		CSkillControl cSkillControl = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);
		stMissileInfo stMissileInfo = default(stMissileInfo);
		stSkillInfo skillInfo = cSkillControl.GetSkillInfo(this.m_iSkillindex);
		if (skillInfo.iIndex == 0)
		{
			return;
		}
		CUnitManager cUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		CUnit unit = cUnitManager.GetUnit(iIndex);
		if (unit == null)
		{
			return;
		}
		float fDistance = 0f;
		for (int i = 0; i < cUnitManager.lstUnit.Count; i++)
		{
			CUnit cUnit = cUnitManager.lstUnit[i];
			if (!(cUnit == null))
			{
				bool bInRange = false;
				Vector3 vPosition = cUnit.pMove.vPosition;
				// A unit counts as in range if its own 2D position is within range or, failing
				// that, any non-weapon collision part is. In the second case the hit lands on that
				// part rather than on the unit's centre.
				fDistance = CDefine.GetDistance2D(this.m_v3Position, cUnit.pMove.vPosition);
				if (fDistance <= this.m_fRange)
				{
					bInRange = true;
				}
				if (!bInRange)
				{
					foreach (CCollisionProcess current in cUnit.lstCollisionProcess)
					{
						if (!(current == null))
						{
							if (current.COLLISION_PART != CCollisionProcess.e_CollisionPart.WEAPON)
							{
								fDistance = CDefine.GetDistance2D(this.m_v3Position, current.transform.position);
								if (fDistance <= this.m_fRange)
								{
									bInRange = true;
									vPosition = current.transform.position;
									break;
								}
							}
						}
					}
				}
				if (bInRange && cUnitManager.AttackAble(unit, cUnit, true, true) && cUnit.IsEnableCollision(CCollisionProcess.e_CollisionPart.BODY))
				{
					// The cone test is skipped for units within m_fNear, measured to whichever
					// point was checked last. Example: with near 1 and angle 45, a target 0.8 away
					// behind the attacker is hit, while one 3 away at 60 degrees off the
					// attacker's facing is skipped. The angle is taken from the attacker's
					// position, not m_v3Position, and Vector3.Angle runs from 0 to 180, so
					// m_fAngle is a half-width.
					if (this.m_fNear == 0f || this.m_fNear < fDistance)
					{
						if (this.m_fAngle > 0f)
						{
							Vector3 from = cUnit.pMove.vPosition - unit.pMove.vPosition;
							if (Vector3.Angle(from, unit.pVisual.pTransform.forward) > this.m_fAngle)
							{
								continue;
							}
						}
					}
					Vector3 v3HitOffset = Vector3.zero;
					// The hit point is raised and pulled back by fractions of the target height
					// when the skill name holds either marker string, and the first marker takes
					// priority. Example: a height of 2 gives an offset of y 0.5 and z -0.67 for
					// the first marker.
					if (!skillInfo.strName.Contains("폭격"))
					{
						if (skillInfo.strName.Contains("산성"))
						{
							v3HitOffset.y = cUnit.GetHeight() / 5f;
							v3HitOffset.z = -cUnit.GetHeight() / 3f;
						}
					}
					else
					{
						v3HitOffset.y = cUnit.GetHeight() / 4f;
						v3HitOffset.z = -cUnit.GetHeight() / 3f;
					}
					float fDamagePer = 1f;
					// A nonzero m_fDamagePer overrides everything; otherwise a skill whose name
					// holds the third marker deals half to every unit other than m_iTargetIndex.
					if (this.m_fDamagePer == 0f)
					{
						if (skillInfo.strName.Contains("기가 스트레이트") && cUnit.iIndex != this.m_iTargetIndex)
						{
							fDamagePer = 0.5f;
						}
					}
					else
					{
						fDamagePer = this.m_fDamagePer;
					}
					cUnitManager.DamageProcess(unit, cUnit, vPosition + v3HitOffset, 0f, this.m_bFirstAttack, CCollisionProcess.e_CollisionPart.BODY, fDamagePer, 0f, skillInfo.iMissileIndex, this.m_iSkillindex, 1f, CInput.e_AutoFire.none, stMissileInfo.e_damageType.NONE);
					if (this.m_bHitEffect)
					{
						CMissileManager cMissileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
						stMissileInfo = cMissileManager.GetMissileInfo(skillInfo.iMissileIndex);
						if (stMissileInfo.iIndex != 0)
						{
							cUIManager.AddDamageFX(stMissileInfo.strExplosionFile, vPosition + v3HitOffset, stMissileInfo.fExplosionScale, 0f, false, false);
							cSoundManager.AddPlay(stMissileInfo.strExplosionSound);
						}
					}
					this.m_bFirstAttack = false;
				}
			}
		}
	}
}
