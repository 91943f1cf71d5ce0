/*
 * Pushes a unit a short way when the trigger starts by scheduling a 0.4 second CTriggerMove to a
 * point two units from its current position. The direction is an angle worked out from the
 * player's unit and the target. Monsters are left alone if they cannot move, are knockback immune
 * or can teleport, and any unit is left alone while a stop-move trigger exists for its index or
 * its visual index.
 */
using UnityEngine;

public class CTriggerDieKnockback : CTrigger
{
	private int m_iTargetIndex;

	public CTriggerDieKnockback(float fStartTime, float fDurationTime, int iTargetIndex) : base(fStartTime, fDurationTime, iTargetIndex)
	{
		this.m_iTargetIndex = iTargetIndex;
	}

	public override void Start()
	{
		CUnitManager cUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		CUnit userUnit = cUnitManager.GetUserUnit();
		if (userUnit == null)
		{
			return;
		}
		CUnit unit = cUnitManager.GetUnit(this.m_iTargetIndex);
		if (unit == null)
		{
			return;
		}
		if (unit.eUnitType != CUnit.e_UnitType.user && unit.pMonsterInfo.fSpeedMS == 0f)
		{
			return;
		}
		if (unit.eUnitType != CUnit.e_UnitType.user && (unit.pMonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.knuckbackImmune) != null || unit.pMonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.teleport) != null))
		{
			return;
		}
		CTriggerManager cTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
		if (cTriggerManager.IsExistTriggerStopMove(unit.iIndex))
		{
			return;
		}
		if (cTriggerManager.IsExistTriggerStopMove(unit.sVisualIndex))
		{
			return;
		}
		Vector3 vPosition = userUnit.pMove.vPosition;
		float fDegree = 360f - CDefine.CalDegree(vPosition.x, vPosition.z, unit.pMove.vPosition.x, unit.pMove.vPosition.z);
		float fRadian = fDegree * Mathf.Deg2Rad;
		Vector3 vDestination = unit.pMove.vPosition;
		// The point is offset by 2 along the angle: with fRadian 0 the destination is x minus 2
		// with z unchanged, and at 90 degrees it is z plus 2 with x unchanged.
		vDestination.x = unit.pMove.vPosition.x - 2f * Mathf.Cos(fRadian);
		vDestination.z = unit.pMove.vPosition.z + 2f * Mathf.Sin(fRadian);
		cTriggerManager.CreateTrigger(new CTriggerMove(Time.time, 0.4f, unit.iIndex, vDestination, true, 0f));
	}

	public override void OnDestroy()
	{
	}

	public override void Update()
	{
	}
}
