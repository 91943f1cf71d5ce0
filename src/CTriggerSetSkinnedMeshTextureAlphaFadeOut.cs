/*
 * Mirrors the fade-in trigger, except that each Update passes the remaining time instead of the
 * elapsed time to CalPercent, so that argument shrinks as time passes.
 */
using UnityEngine;

public class CTriggerSetSkinnedMeshTextureAlphaFadeOut : CTrigger
{
    private string m_strProperty;

    public CTriggerSetSkinnedMeshTextureAlphaFadeOut(float fStartTime, float fDurationTime, short sVisualIndex, string strProperty)  : base(fStartTime, fDurationTime, sVisualIndex)
    {
        m_strProperty = strProperty;
    }

    public override void Start()
    {
    }

    public override void OnDestroy()
    {
    }

    public override void Update()
    {
        float fDurationTime = fEndTime - fStartTime;
        // Example: with start 10 and end 12, at time 10.5 CalPercent receives a span of 2 and a
        // remaining time of 1.5.
        float fPercent = CDefine.CalPercent(fDurationTime, fDurationTime - (Time.time - fStartTime));

        CVisualManager tVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
        tVisualManager.SetSkinnedMeshTextureAlpha(sVisualIndex, m_strProperty, fPercent);
    }
}
