/*
 * Attaches a stun-star UI effect to one unit. The constructor stores the effect settings, and each
 * Update looks the unit up by iIndex and passes those settings to the UI manager together with the
 * unit's current position.
 */
using UnityEngine;

public class CTriggerAddStunStar : CTrigger
{
    private float m_fStunTime;
    private float m_fSpeed;
    private string m_strUI = string.Empty;
	
   	private string m_strBip = string.Empty;
	
    public CTriggerAddStunStar(float fStartTime, float fDurationTime, int iIndex, string strUI, float fStunTime, string strBip = "",float fSpeed=1f) : base(fStartTime, fDurationTime, iIndex)
    {
        m_strUI = strUI;
        m_fStunTime = fStunTime;
		m_strBip = strBip;
		m_fSpeed = fSpeed;
    }

    public override void Start()
    {
    }

    public override void OnDestroy()
    {
    }

    public override void Update()
    {
        CUnitManager tUnitManager = (CUnitManager) Manager (CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit unit = tUnitManager.GetUnit (iIndex);
		
		// A missing unit is skipped without any call, so a trigger that outlives its unit does
		// nothing.
		if (unit != null)
			{
				CUIManager	tUIManager	=	(CUIManager) Manager(CManager.EManagerID.MI_UI_MANAGER);
				tUIManager.AddStunStar(unit, m_strUI, unit.pMove.vPosition,m_fStunTime, m_strBip,m_fSpeed);
			}
    }
}
