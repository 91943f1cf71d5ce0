/*
 * Holds a unit's animation at a fixed speed for the trigger's duration by setting it in Start and
 * again in every Update. OnDestroy then hands speed back to the unit's normal motion-speed setting
 * for its type. A missing unit makes each step do nothing.
 */
using UnityEngine;

public class CTriggerUnitSlow : CTrigger
{
	private float m_fAnimSpeed;

	public CTriggerUnitSlow(float fStartTime, float fDurationTime, int iIndex, float fAnimSpeed) : base(fStartTime, fDurationTime, iIndex)
	{
		this.m_fAnimSpeed = fAnimSpeed;
	}

	public override void Start()
	{
		CUnitManager cUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		CUnit unit = cUnitManager.GetUnit(iIndex);
		if (unit == null)
		{
			return;
		}
		unit.SetAnimSpeed(this.m_fAnimSpeed);
	}

	public override void OnDestroy()
	{
		CUnitManager cUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		CUnit unit = cUnitManager.GetUnit(iIndex);
		if (unit == null)
		{
			return;
		}
		// Players and monsters each reset through their own method, and both are called with state
		// None.
		if (unit.eUnitType == CUnit.e_UnitType.user)
		{
			unit.SetUserCurrentMotionSpeed(CAnimatorController.e_State.None);
		}
		else
		{
			unit.SetMonsterCurrentMotionSpeed(CAnimatorController.e_State.None);
		}
	}

	public override void Update()
	{
		CUnitManager cUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		CUnit unit = cUnitManager.GetUnit(iIndex);
		if (unit == null)
		{
			return;
		}
		unit.SetAnimSpeed(this.m_fAnimSpeed);
	}
}
