/*
 * Posts a 3D text entry to the UI manager once at start, passing the label, world position, sprite
 * name and replay flag given to the constructor; nothing is updated or removed afterwards.
 */
using UnityEngine;

public class CTriggerAdd3DText : CTrigger
{
    private string m_strUI = null;
    private Vector3 m_v3Position = Vector3.zero;
    private string m_strUISprite = null;
    private bool m_bReplay = false;

    /// <summary>
    /// Passes 0 as the base index, and no unit is looked up anywhere in this trigger.
    /// </summary>
    public CTriggerAdd3DText(float fStartTime, float fDurationTime, string strUI, Vector3 v3Position, string strUISprite, bool bReplay = false) : base(fStartTime, fDurationTime, 0)
    {
        m_strUI = strUI;
        m_v3Position = v3Position;
        m_strUISprite = strUISprite;
        m_bReplay = bReplay;
    }

    public override void Start()
    {
        CUIManager uiManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
        uiManager.Add3DText(m_strUI, m_v3Position, m_strUISprite, m_bReplay);
    }

    public override void OnDestroy()
    {
    }

    public override void Update()
    {
    }
}
