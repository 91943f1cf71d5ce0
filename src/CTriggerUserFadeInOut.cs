/*
 * Fades the user unit out and back in over the trigger's lifetime. Start switches its shader to a
 * tinted one in white. Update writes the alpha and steps it each frame, and OnDestroy restores the
 * shader. The unit is captured once in Start and reused by the other methods.
 */
using UnityEngine;

public class CTriggerUserFadeInOut : CTrigger
{
    private CUnit m_pUnit;
    /// <summary>
    /// Current alpha, from 1 (opaque) toward 0.
    /// </summary>
    private float m_fAlpha = 1f;

    public CTriggerUserFadeInOut(float fStartTime, float fDurationTime) : base(fStartTime, fDurationTime)
    {
    }

    public override void Start()
    {
        CUnitManager unitManager = Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
        m_pUnit = unitManager.GetUserUnit();
        if (m_pUnit == null)
        {
            return;
        }

        CVisualManager visualManager = Manager(CManager.EManagerID.MI_START_INIT) as CVisualManager;
        visualManager.ChangeShaderColor(m_pUnit.pVisual.sVisualIndex, "Mobile/Unlit Culled", "_Color", Color.white);
    }

    public override void OnDestroy()
    {
        if (m_pUnit == null)
        {
            return;
        }

        CVisualManager visualManager = Manager(CManager.EManagerID.MI_START_INIT) as CVisualManager;
        visualManager.RestoreShader(m_pUnit.pVisual.sVisualIndex);
    }

    public override void Update()
    {
        if (m_pUnit == null)
        {
            return;
        }

        CVisualManager visualManager = Manager(CManager.EManagerID.MI_START_INIT) as CVisualManager;
        // The alpha is written before it is stepped, so each frame shows the value from the
        // previous step.
        visualManager.SetSkinnedMeshTextureAlpha(m_pUnit.pVisual.sVisualIndex, "_Color", m_fAlpha);

        // Until 0.1 seconds before the end, alpha drops 0.1 per frame and reaches 0 in 10 frames.
        // In the last 0.1 seconds it climbs back by 0.1 per frame. The speed therefore depends on
        // frame rate.
        if (fEndTime - 0.1f >= Time.time && m_fAlpha > 0f)
        {
            m_fAlpha -= 0.1f;
        }
        else if (fEndTime - 0.1f < Time.time && m_fAlpha < 1f)
        {
            m_fAlpha += 0.1f;
        }
    }
}
