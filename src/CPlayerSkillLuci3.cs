/*
 * Runs a leaping area-attack skill for the player unit as a frame-by-frame state machine in
 * Update. During wind-up, a motion level above zero creates two effect visuals and, after a
 * speed-scaled delay, queues repeated circular damage around the unit; otherwise the skill waits
 * for the Skill3 animator state. Once in motion, a single pass aims the unit and computes a
 * landing point. It then schedules take-off damage, the jump move, the missile, camera shake,
 * vibration and landing damage at times derived from m_fJumpTime and m_fDuration. Rolling at any
 * point removes those triggers and ends the skill, and HitAfterProcess acts only after the landing
 * time set in that pass.
 */
using UnityEngine;

public class CPlayerSkillLuci3 : CPlayerSkill
{
	/// <summary>
	/// Defaults only; both are recomputed from animation or attack speed during the attack pass
	/// before any trigger uses them.
	/// </summary>
	float m_fJumpTime = 0.4f;
	float m_fDuration = 0.4f;
	//------------------------------------------------------------
	float m_fGroundAttackTime;
	//------------------------------------------------------------
	float m_fUpdateTime;
	/// <summary>
	/// m_bMotion ends the wind-up phase, m_bAttack lets the attack setup run on one frame only, and
	/// m_bUpgrade records that the effect visuals were already created.
	/// </summary>
	bool m_bMotion;
	bool m_bAttack;
	bool m_bUpgrade;
	/// <summary>
	/// Accumulates only after motion starts and while the animator is outside Skill3; once past 0.1
	/// seconds the skill is destroyed.
	/// </summary>
	float m_fDelayTime;

	/// <summary>
	/// Created in the upgrade branch of the wind-up and released again by the roll cancel or the
	/// delayed upgrade attack.
	/// </summary>
	CVisual m_pVisualSlash;
	CVisual m_pVisualSlash2;

	//------------------------------------------------------------
	public CPlayerSkillLuci3 ()
	{
	}
	//------------------------------------------------------------
	public override void Start ()
	{
		// Resets the phase flags so Update begins from the wind-up path.
		m_fUpdateTime = 0.0f;
		m_bMotion = false;
		m_bAttack = false;
		m_bUpgrade = false;
	}
	//------------------------------------------------------------
	public override void Update ()
	{
		// A roll cancels the skill: triggers tied to this unit's index are removed, while shake
		// and vibration are removed by type alone, for any owner. OnDestroy and the return stop
		// all further logic this frame.
		if (m_pUnit.pUnitInfo.bRoll) {
			CTriggerManager pTriggerManager = Manager (CManager.EManagerID.MI_TRIGGER_MANAGER) as CTriggerManager;
			pTriggerManager.RemoveTrigger (m_pUnit.iIndex, typeof(CTriggerDamageAreaCircle));
			pTriggerManager.RemoveTrigger (typeof(CTriggerShakeCamera));
			pTriggerManager.RemoveTrigger (typeof(CTriggerVibrate));
			pTriggerManager.RemoveTrigger (m_pUnit.iIndex, typeof(CTriggerMove));
			pTriggerManager.RemoveTrigger (m_pUnit.iIndex, typeof(CTriggerCreateMissile));

			CVisualManager pVisualManager = Manager (CManager.EManagerID.MI_START_INIT) as CVisualManager;
			if (m_pVisualSlash != null) {
				pVisualManager.SetUseVisual (m_pVisualSlash.sVisualIndex, false);
				m_pVisualSlash.SetUse (true);
			}
			if (m_pVisualSlash2 != null) {
				pVisualManager.SetUseVisual (m_pVisualSlash2.sVisualIndex, false);
				m_pVisualSlash2.SetUse (true);
			}
			OnDestroy ();
			return;
		}

		// Elapsed time since Start, read only by the upgrade delay check.
		m_fUpdateTime += Time.deltaTime;

		CAnimatorController.e_State eState = m_pUnit.GetAnimState ();

		if (m_bMotion == false) {
			if (sSkillLevel.btMotionLevel > 0) {
				if (m_bUpgrade) {
					// The delay shrinks as animation speed rises, e.g. fAttackDelay 0.6 at speed
					// 1.5 waits 0.4 seconds.
					if (m_fUpdateTime > sSkillLevel.fAttackDelay / m_pUnit.GetAnimSpeed ()) {
						m_bMotion = true;

						CTriggerManager pTriggerManager = Manager (CManager.EManagerID.MI_TRIGGER_MANAGER) as CTriggerManager;
						// Each hit fires at Time.time + fAttackDelay + i*0.1, all centred where
						// the unit stands now; with three attacks and delay 0.6 they land 0.6, 0.7
						// and 0.8 seconds ahead.
						for (byte i = 0; i < sSkillLevel.btAttackCount; i++) {
							pTriggerManager.CreateTrigger (new CTriggerDamageAreaCircle (Time.time + sSkillLevel.fAttackDelay + (i * 0.1f), 0.0f,
								m_pUnit.iIndex, m_pUnit.pMove.vPosition, m_pEquipSkill.iIndex, sSkillLevel.fAttackDistance));
						}

						m_pUnit.SetAnimState (43, false);
						// 충돌 정보가 있으면 세팅
						m_pUnit.SetCollisionSkillIndex (CCollisionProcess.e_CollisionPart.WEAPON, m_sSkillInfo.iIndex);

						CVisualManager pVisualManager = Manager (CManager.EManagerID.MI_START_INIT) as CVisualManager;
						if (m_pVisualSlash != null) {
							pVisualManager.SetUseVisual (m_pVisualSlash.sVisualIndex, false);
							m_pVisualSlash.SetUse (true);
						}
						if (m_pVisualSlash2 != null) {
							pVisualManager.SetUseVisual (m_pVisualSlash2.sVisualIndex, false);
							m_pVisualSlash2.SetUse (true);
						}
					}
				} else {
					// First wind-up frame with a motion level; setting m_bUpgrade sends later
					// frames to the timer branch above.
					m_pUnit.SetAnimState (63, false);
					m_bUpgrade = true;

					CVisualManager pVisualManager = Manager (CManager.EManagerID.MI_START_INIT) as CVisualManager;

					m_pVisualSlash = pVisualManager.AddNotUseVisual (sSkillLevel.strEffect1, false, m_pUnit.pMove.vPosition, new Quaternion ());
					pVisualManager.SetParticleScale (m_pVisualSlash.sVisualIndex, sSkillLevel.fEffectScale);
					// Parenting to the unit's visual happens only when the component was missing,
					// so an object that already has CShadowPosition keeps its current parent.
					if (m_pVisualSlash.pGameObject.GetComponent (typeof(CShadowPosition)) == null) {
						m_pVisualSlash.pGameObject.AddComponent (typeof(CShadowPosition));
						m_pVisualSlash.pTransform.parent = m_pUnit.pVisual.pTransform;
					}
					m_pVisualSlash2 = pVisualManager.AddNotUseVisual (sSkillLevel.strEffect2, false, m_pUnit.pMove.vPosition, new Quaternion ());
					pVisualManager.SetParticleScale (m_pVisualSlash2.sVisualIndex, sSkillLevel.fEffectScale);
					if (m_pVisualSlash2.pGameObject.GetComponent (typeof(CShadowPosition)) == null) {
						m_pVisualSlash2.pGameObject.AddComponent (typeof(CShadowPosition));
						m_pVisualSlash2.pTransform.parent = m_pUnit.pVisual.pTransform;
					}
				}
			} else if (eState == CAnimatorController.e_State.Skill3) {
				// Without a motion level, motion starts once the animator reports Skill3; until
				// then the else branch requests state 43 every frame.
				m_bMotion = true;
			} else {
				m_pUnit.SetAnimState (43, false);
				// 충돌 정보가 있으면 세팅
				m_pUnit.SetCollisionSkillIndex (CCollisionProcess.e_CollisionPart.WEAPON, m_sSkillInfo.iIndex);
			}
		}else {
			// While still in Upgrade3, state 43 is requested again and the attack setup waits for
			// a later frame.
			if(eState == CAnimatorController.e_State.Upgrade3) {
				m_pUnit.SetAnimState (43, false);
				return;
			}

			if (m_bAttack == false) {
				m_bAttack = true;
				CSoundManager pSoundManager = Manager (CManager.EManagerID.MI_SOUND_MANAGER) as CSoundManager;
				pSoundManager.PlayMotionSound (m_pUnit.sCharacterInfo.iIndex, "공격1", false);

				CUnitManager pUnitManager = Manager (CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;

				// The first turn toward the enemy applies only within 3 units.
				CUnit pNearestUnit = pUnitManager.SearchToNearestEnemy (m_pUnit, false, true);
				if (pNearestUnit != null) {
					float fNearUnitDistance = Vector3.Distance (m_pUnit.pMove.vPosition, pNearestUnit.pMove.vPosition);
					if (fNearUnitDistance < 3.0f) {
						m_pUnit.SetTargetRotation (m_pUnit.pMove.vPosition, pNearestUnit.pMove.vPosition);
						m_pUnit.pMove.v2UIPosition = Vector2.zero;
					}
				}

				CMissileManager pMissileManager = Manager (CManager.EManagerID.MI_MISSILE_MANAGER) as CMissileManager;
				stMissileInfo sMissileInfo = pMissileManager.GetMissileInfo (sSkillLevel.iMissileIndex);
				// m_bAttack is already true here, so a missing missile skips the rest of the
				// attack for good and leaves m_fGroundAttackTime at zero, which keeps
				// HitAfterProcess idle.
				if (sMissileInfo.iIndex == 0) {
					return;
				}

				Vector3 vTarPosition = m_pUnit.pMove.vPosition + m_pUnit.pVisual.pTransform.forward * sSkillInfo.fValue1;
				if (pNearestUnit != null) {
					// The range check measures from the user unit returned by GetUserUnit, not
					// from m_pUnit.
					float fTargetDistance = Vector3.Distance (pUnitManager.GetUserUnit ().pMove.vPosition, pNearestUnit.pMove.vPosition);
					if (fTargetDistance < sSkillInfo.fValue2) {
						vTarPosition = pNearestUnit.pMove.vPosition;
					}
				}

				m_pUnit.SetTargetRotation (m_pUnit.pMove.vPosition, vTarPosition);
				m_pUnit.pMove.v2UIPosition = Vector2.zero;

				// E.g. animation speed 2 gives 0.2 + 0.2, so landing is 0.4 seconds out; below
				// speed 1 without a motion level, speed 0.8 gives a duration of 0.35.
				if (m_pUnit.GetAnimSpeed () < 1.0f) {
					if (sSkillLevel.btMotionLevel > 0) {
						m_fJumpTime = 0.4f / m_pUnit.pPlayerInfo.fAttackSpeed;
						m_fDuration = 0.4f / m_pUnit.pPlayerInfo.fAttackSpeed;
					} else {
						m_fJumpTime = 0.4f / m_pUnit.pPlayerInfo.fAttackSpeed;
						m_fDuration = ((0.4f / m_pUnit.GetAnimSpeed ()) * 0.7f);
					}
				} else {
					m_fJumpTime = 0.4f / m_pUnit.GetAnimSpeed ();
					m_fDuration = 0.4f / m_pUnit.GetAnimSpeed ();
				}
				m_fGroundAttackTime = Time.time + m_fJumpTime + m_fDuration;

				// Stops 0.5 short of the target; the goal is rebuilt from this distance and an
				// angle from CalDegree, keeping the unit's height.
				float fTargetDistance2 = Vector3.Distance (m_pUnit.pMove.vPosition, vTarPosition) - 0.5f;
				CDefine.fTemp = 360 - CDefine.CalDegree (m_pUnit.pMove.vPosition.x, m_pUnit.pMove.vPosition.z, vTarPosition.x, vTarPosition.z);

				Vector3 goalPosition = Vector3.zero;
				goalPosition.x = -fTargetDistance2 * Mathf.Cos (CDefine.fTemp * CDefine._2PI_on_360) + m_pUnit.pMove.vPosition.x;
				goalPosition.z = fTargetDistance2 * Mathf.Sin (CDefine.fTemp * CDefine._2PI_on_360) + m_pUnit.pMove.vPosition.z;
				goalPosition.y = m_pUnit.pMove.vPosition.y;

				CTriggerManager pTriggerManager = Manager (CManager.EManagerID.MI_TRIGGER_MANAGER) as CTriggerManager;
				// Immediate damage at the take-off point, separate from the landing damage below.
				pTriggerManager.CreateTrigger (new CTriggerDamageAreaCircle (Time.time, 0.0f, m_pUnit.iIndex, m_pUnit.pMove.vPosition, m_pEquipSkill.iIndex, sSkillLevel.fAttackDistance));
				// Shake fires at landing and vibration 0.15 seconds after it.
				pTriggerManager.CreateTrigger (new CTriggerShakeCamera (Time.time + m_fJumpTime + m_fDuration,
					0, 0.3f, 20f, 0.3f, CTriggerShakeCamera.e_ShakeDirection.upDown));
				pTriggerManager.CreateTrigger (new CTriggerVibrate (Time.time + m_fJumpTime + m_fDuration + 0.15f, 0.0f, 100));

				m_pUnit.GetAnimatorUser ().PlayRaise ();
				// The move starts after the jump time and lasts m_fDuration, so it ends at the
				// landing moment.
				pTriggerManager.CreateTrigger (new CTriggerMove (Time.time + m_fJumpTime,
					m_fDuration, m_pUnit.iIndex,
					m_pUnit.pMove.vPosition, goalPosition, true, 0f));

				pTriggerManager.CreateTrigger (new CTriggerCreateMissile (Time.time + m_fJumpTime + m_fDuration, 0.0f,
					m_pUnit.iIndex, goalPosition, sMissileInfo.iIndex, sMissileInfo.strLaunchSound, sSkillInfo.iIndex, Time.time + m_fJumpTime + m_fDuration));
				float fTerm = sSkillLevel.fAttackDistance;
				// The landing radius grows only for model sizes above 1, e.g. distance 2 and size
				// 1.5 give 3.
				if (sMissileInfo.fModelSize > 1.0f) {
					fTerm = sSkillLevel.fAttackDistance * sMissileInfo.fModelSize;
				}
				pTriggerManager.CreateTrigger (new CTriggerDamageAreaCircle (Time.time + m_fJumpTime + m_fDuration, 0.0f,
					m_pUnit.iIndex, goalPosition, m_pEquipSkill.iIndex, fTerm));
			}

			if (eState != CAnimatorController.e_State.Skill3) {
				m_fDelayTime += Time.deltaTime;
				if (m_fDelayTime > 0.1f) {
					OnDestroy ();
				}
			}
		}
	}
	//------------------------------------------------------------
	public override bool Shoot (Ray ray)
	{
		// Always accepts the shot.
		return true;
	}
	//------------------------------------------------------------
	public override void DamageAfterProcess ()
	{
		if (pOtherUnit == null) {
			return;
		}
	}
	//------------------------------------------------------------
	public override void HitAfterProcess (Vector3 v3Point, float SLOW_PERCENT = 0)
	{
		// Zero means the attack pass never set a landing time, so hits before landing or without
		// one produce no follow-up trigger.
		if (Time.time < m_fGroundAttackTime || m_fGroundAttackTime == 0.0f) {
			return;
		}

		CTriggerManager pTriggerManager = Manager (CManager.EManagerID.MI_TRIGGER_MANAGER) as CTriggerManager;
		pTriggerManager.CreateTrigger (new CTriggerSkillAfterProcess (Time.time, 0.0f, m_pUnit.iIndex,
			pOtherUnit.iIndex, v3Point, sSkillInfo, sSkillLevel));
	}
}
