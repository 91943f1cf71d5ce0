/// <summary>
/// Stops the move of the unit at iIndex when Update runs, skipping a missing unit;
/// CTriggerDelayEndTimeStop schedules it at a unit's move end time.
/// </summary>
public class CTriggerStop : CTrigger
{
    public CTriggerStop(float fStartTime, float fDurationTime, int iIndex)
        : base(fStartTime, fDurationTime, iIndex)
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
        CUnitManager pUnitManager = Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
        CUnit pUnit = pUnitManager.GetUnit(iIndex);
        if (pUnit != null)
        {
            pUnit.pMove.Stop();
        }
    }
}
