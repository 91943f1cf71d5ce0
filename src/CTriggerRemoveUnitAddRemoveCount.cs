/*
 * On Update, adds the unit's card index to the map manager's remove count and then removes the
 * unit. It does nothing if unit iIndex no longer exists.
 */
using UnityEngine;

public class CTriggerRemoveUnitAddRemoveCount : CTrigger 
{
    public CTriggerRemoveUnitAddRemoveCount(float fStartTime, float fDurationTime, int iIndex) : base(fStartTime, fDurationTime, iIndex)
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

        CUnit unit = tUnitManager.GetUnit (iIndex);
        if(unit == null)
            return;

        CMapManager tMapManager = (CMapManager)Manager(CManager.EManagerID.MI_MAP_MANAGER);
        // The count is keyed by the unit's card index, not by its unit index.
        tMapManager.AddRemoveCount(unit.sCardInfo.iIndex);

        tUnitManager.RemoveUnit (iIndex);
    }
}
