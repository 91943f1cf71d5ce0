/*
 * On Update, asks the unit manager to remove unit iIndex; Start and OnDestroy are empty, and this
 * class makes no null check.
 */
using UnityEngine;

public class CTriggerRemoveUnit : CTrigger 
{
    public CTriggerRemoveUnit(float fStartTime, float fDurationTime, int iIndex) : base(fStartTime, fDurationTime, iIndex)
    {
    }

    public override void Start()
    {
    }

    public override void OnDestroy()
    {
    }

    public override void Update()
    {
        CUnitManager tUnitManager = (CUnitManager) Manager (CManager.EManagerID.MI_UNIT_MANAGER);
        tUnitManager.RemoveUnit (iIndex);
    }
}
