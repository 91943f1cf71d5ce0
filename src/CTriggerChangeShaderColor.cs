/*
 * Recolours a visual through a shader property for the trigger's lifetime and then puts the shader
 * back. Each Update reapplies the stored shader, properties and colours to sVisualIndex, and
 * OnDestroy asks the visual manager to restore the shader.
 */
using UnityEngine;

public class CTriggerChangeShaderColor : CTrigger 
{
    private string m_strShader = string.Empty;
    private string m_strProperty = string.Empty;
    private string m_strProperty2 = string.Empty;
    private Color m_color;
    private Color m_color2;

    /// <summary>
    /// strProperty2 and color2 are optional; when color2 is omitted it is new Color(), which has
    /// every channel at zero.
    /// </summary>
    public CTriggerChangeShaderColor(float fStartTime, float fDurationTime, short sVisualIndex, string strShader, string strProperty, Color color, string strProperty2 = "", Color color2 = new Color())   : base(fStartTime, fDurationTime, sVisualIndex)
    {
        m_strShader = strShader;
        m_strProperty = strProperty;
        m_color = color;
        m_strProperty2 = strProperty2;
        m_color2 = color2;
    }

    public override void Start()
    {
    }

    public override void OnDestroy()
    {
        CVisualManager tVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
        tVisualManager.RestoreShader(sVisualIndex);
    }

    public override void Update()
    {
        CVisualManager tVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);

        tVisualManager.ChangeShaderColor(sVisualIndex, m_strShader, m_strProperty, m_color, m_strProperty2, m_color2);
    }
}
