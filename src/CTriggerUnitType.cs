/*
 * Inert trigger: nType is ignored, and Start, Update and OnDestroy all have empty bodies.
 */
using UnityEngine;

public class CTriggerUnitType : CTrigger 
{
    public CTriggerUnitType(float fStartTime, float fDurationTime, int iIndex, int nType) : base(fStartTime, fDurationTime, iIndex)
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
    }
}
