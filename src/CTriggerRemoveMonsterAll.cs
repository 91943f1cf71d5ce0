/*
 * Removes every monster and Object unit in one pass at Start. For each one it hides the danger
 * mark, shadow and the unit's own visual, destroys its text visual, calls the unit's OnDestroy and
 * drops it from the unit list.
 */
using UnityEngine;

public class CTriggerRemoveMonsterAll : CTrigger
{
    public CTriggerRemoveMonsterAll(float fStartTime, float fDurationTime) : base(fStartTime, fDurationTime)
    {
    }

    public override void Start()
    {
        CUnitManager tUnitManager = (CUnitManager) Manager (CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit unit = null;

        // i advances only when nothing was removed, because List.Remove shifts the next element
        // into slot i; for example, removing slot 2 moves the old slot 3 into slot 2, which is
        // checked next.
        for (int i = 0; i < tUnitManager.lstUnit.Count; )
        {
            unit = tUnitManager.lstUnit[i];
            if (unit == null)
            {
                ++i;
                continue;
            }

            if(unit.eUnitType == CUnit.e_UnitType.monster || unit.eUnitType == CUnit.e_UnitType.Object)
            {
                CVisualManager tVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);

                if(unit.pDangerMark != null)
                    tVisualManager.SetUseVisual(unit.pDangerMark.sVisualIndex, false);

                if (unit.pObjectShadowVisual != null)
                    tVisualManager.SetUseVisual(unit.pObjectShadowVisual.sVisualIndex, false);
				
				tVisualManager.DestroyVisual(unit.sText);
                tVisualManager.SetUseVisual(unit.sVisualIndex, false);

                unit.OnDestroy ();
                tUnitManager.lstUnit.Remove(unit);
                unit = null;
                continue;
            }

            ++i;
        }
    }

    public override void OnDestroy()
    {
    }

    public override void Update()
    {
    }
}
