/*
 * Fades a skinned mesh texture property in over the trigger's span. Each Update passes the span
 * and the elapsed time to CalPercent and hands the result to the visual manager.
 */
using UnityEngine;

public class CTriggerSetSkinnedMeshTextureAlphaFadeIn : CTrigger
{
    private string m_strProperty;

    public CTriggerSetSkinnedMeshTextureAlphaFadeIn(float fStartTime, float fDurationTime, short sVisualIndex, string strProperty)  : base(fStartTime, fDurationTime,sVisualIndex)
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
        // Example: with start 10 and end 12, at time 10.5 CalPercent receives a span of 2 and an
        // elapsed time of 0.5.
        float fPercent = CDefine.CalPercent(fDurationTime, Time.time - fStartTime);

        CVisualManager tVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
        tVisualManager.SetSkinnedMeshTextureAlpha(sVisualIndex, m_strProperty, fPercent);
    }
}
