/*
 * Ends a pull by clearing bPullPosition, the flag CTriggerPullPosition sets on pulled monsters. It
 * does this in one pass over the unit manager's list at Start, for each non-user unit that has
 * monster info.
 */
using UnityEngine;

public class CTriggerPullEnd : CTrigger
{
    public CTriggerPullEnd(float fStartTime, float fDurationTime, int iIndex) : base(fStartTime, fDurationTime, iIndex)
    {

    }

    public override void Start()
    {
        CUnitManager unitManager = Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
        CUnit unit = null;
        for (int i = 0; i < unitManager.lstUnit.Count; i++)
        {
            unit = unitManager.lstUnit[i];
            if (unit == null)
            {
                continue;
            }
            // Null entries, user units, and units without monster info carry no pull flag, so they
            // are skipped.
            if (unit.eUnitType == CUnit.e_UnitType.user)
            {
                continue;
            }
            if (unit.pMonsterInfo == null)
            {
                continue;
            }
            unit.pMonsterInfo.bPullPosition = false;
        }
    }

    public override void OnDestroy()
    {

    }

    public override void Update()
    {

    }
}
