/*
 * On each Update, has the visual manager restore the shader of visual sVisualIndex; the base
 * receives a short visual index rather than a unit index.
 */
using UnityEngine;

public class CTriggerRestoreShader : CTrigger
{
    public CTriggerRestoreShader(float fStartTime, float fDurationTime, short sVisualIndex)   : base(fStartTime, fDurationTime, sVisualIndex)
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
        CVisualManager tVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
        tVisualManager.RestoreShader(sVisualIndex);
    }
}
