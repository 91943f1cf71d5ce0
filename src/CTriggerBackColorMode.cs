/*
 * Once at start, passes the stored color and mode to the CGamePlay singleton's background texture
 * color call; nothing is reverted when the trigger ends, and no unit index is used.
 */
using UnityEngine;

public class CTriggerBackColorMode : CTrigger
{
    private Color m_color                               = Color.white;
    private CGamePlay.e_BackColorMode m_eMode = CGamePlay.e_BackColorMode.end;

    public CTriggerBackColorMode(float fStartTime, float fDurationTime, Color color, CGamePlay.e_BackColorMode eMode) : base(fStartTime, fDurationTime, 0)
    {
        m_color = color;
        m_eMode = eMode;
    }

    public override void Start()
    {
        CSingletonMono<CGamePlay>.Instance.BackTextureColor(m_color, m_eMode);
    }

    public override void OnDestroy()
    {
    }

    public override void Update()
    {
    }
}
