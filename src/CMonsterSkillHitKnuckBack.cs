/*
 * Knocks the unit back whenever its HP changes, then gives it a walk-speed boost before ending.
 * Start and each HP change call HitKnuckBack, which pushes the unit and clears any boost. Update
 * calls SetMoveFast 0.3 s after the last push, then clears the boost and destroys the skill 2 s
 * after that.
 */
using UnityEngine;

public class CMonsterSkillHitKnuckBack : CMonsterSkill
{
	/// <summary>
	/// HP at the last knockback; any change, up or down, causes another.
	/// </summary>
	private float m_fCheckHp;
	private float m_fMoveFastTime;
	private float m_fKnuckBackTime;
	private bool m_bKnuckBack;
	private bool m_bMoveFast;

	public CMonsterSkillHitKnuckBack()
	{
	}

	public override void Start()
	{
		HitKnuckBack();
	}

	public override void Update()
	{
		if (m_pUnit.pUnitInfo.bDied)
		{
			return;
		}
		// A new hit restarts this 0.3 s wait and cancels a running boost.
		if (m_bKnuckBack && Time.time - m_fKnuckBackTime > 0.3)
		{
			m_bKnuckBack = false;
			SetMoveFast();
		}
		if (m_bMoveFast && Time.time - m_fMoveFastTime > 2f)
		{
			m_bMoveFast = false;
			m_pUnit.pMonsterInfo.fAddedSpeed = 0f;
			m_pUnit.SetMonsterCurrentMotionSpeed(CAnimatorController.e_State.Walk);
			OnDestroy();
		}
		if (m_fCheckHp != m_pUnit.pUnitInfo.fHP)
		{
			HitKnuckBack();
		}
	}

	private void HitKnuckBack()
	{
		CUnitManager cUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		CUnit userUnit = cUnitManager.GetUserUnit();
		// The ray points from the player's unit through this unit. GetPoint(-5) therefore lies 5
		// units from this unit on the player's side.
		Vector3 v3Direction = (m_pUnit.pVisual.pTransform.position - userUnit.pVisual.pTransform.position).normalized;
		Ray ray = new Ray(m_pUnit.pVisual.pTransform.position, v3Direction);
		cUnitManager.SkillHitAfterOption(m_pUnit, m_pUnit.iIndex, stMonsterSkill.e_Option.knockBack, 0.3f, ray.GetPoint(-5f), 3f, 0, 0f);
		m_bMoveFast = false;
		m_pUnit.pMonsterInfo.fAddedSpeed = 0f;
		m_pUnit.SetMonsterCurrentMotionSpeed(CAnimatorController.e_State.Walk);
		m_bKnuckBack = true;
		m_fMoveFastTime = 0f;
		m_fKnuckBackTime = Time.time;
		m_fCheckHp = m_pUnit.pUnitInfo.fHP;
	}

	private void SetMoveFast()
	{
		m_fMoveFastTime = Time.time;
		m_bMoveFast = true;
		// The extra speed comes from the skill's fMotionSpeed and is reset to 0 when the boost
		// ends.
		m_pUnit.pMonsterInfo.fAddedSpeed = sMonsterSkill.fMotionSpeed;
		m_pUnit.SetMonsterCurrentMotionSpeed(CAnimatorController.e_State.Walk);
	}
}
