using UnityEngine;

/// <summary>
/// Sets a monster's walk state once at start. Users and units without monster info are skipped,
/// and nothing is undone at the end.
/// </summary>
public class CTriggerChangeWalkState : CTrigger
{
    private CMonsterInfo.e_WalkState m_eWalkState = CMonsterInfo.e_WalkState.walk;

    public CTriggerChangeWalkState(float fStartTime, float fDurationTime, int iIndex, CMonsterInfo.e_WalkState eWalkState) : base(fStartTime, fDurationTime, iIndex)
    {
        m_eWalkState = eWalkState;
    }

    public override void Start()
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit pUnit = unitManager.GetUnit(iIndex);
        if (pUnit == null)
        {
            return;
        }

        if (pUnit.eUnitType == CUnit.e_UnitType.user)
        {
            return;
        }

        if (pUnit.pMonsterInfo == null)
        {
            return;
        }

        pUnit.pMonsterInfo.eWalkState = m_eWalkState;
    }

    public override void OnDestroy()
    {
    }

    public override void Update()
    {
    }
}
