/*
 * Sets a unit's bDied flag when the trigger starts; nothing happens if the unit no longer exists.
 * Start is the only step that does any work.
 */
using UnityEngine;

public class CTriggerUnitStateDie : CTrigger
{
	public CTriggerUnitStateDie(float fStartTime, float fDurationTime, int iIndex) : base(fStartTime, fDurationTime, iIndex)
	{
	}

	public override void Start()
	{
		CUnitManager cUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		CUnit unit = cUnitManager.GetUnit(iIndex);
		if (unit == null)
		{
			return;
		}
		unit.pUnitInfo.bDied = true;
	}

	public override void OnDestroy()
	{
	}

	public override void Update()
	{
	}
}
