/*
 * Inert trigger: the constructor discards nSubType, and Start, Update and OnDestroy all have empty
 * bodies, so nothing runs beyond the CTrigger base.
 */
using UnityEngine;

public class CTriggerAnimSubType2Change : CTrigger
{
    public CTriggerAnimSubType2Change(float fStartTime, float fDurationTime, int iIndex, int nSubType)  : base(fStartTime, fDurationTime, iIndex)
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
