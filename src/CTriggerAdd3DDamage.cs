/*
 * Shows a damage number at a fixed world position once, when the trigger starts, by handing the
 * stored position and amount to the UI manager; the update and destroy steps do nothing.
 */
using UnityEngine;

public class CTriggerAdd3DDamage : CTrigger
{
    private Vector3 m_v3Position = Vector3.zero;
    private int m_iDamage = 0;

    public CTriggerAdd3DDamage(float fStartTime, float fDurationTime, Vector3 v3Position, int iDamage) : base(fStartTime, fDurationTime, 0)
    {
        m_v3Position = v3Position;
        m_iDamage = iDamage;
    }

    public override void Start()
    {
        CUIManager uiManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
        uiManager.AddDamageText(m_v3Position, m_iDamage);
    }

    public override void OnDestroy()
    {
    }

    public override void Update()
    {
    }
}
