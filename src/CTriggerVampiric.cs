/*
 * Plays a life-drain effect that flies into a unit and then heals it. Start spawns the effect at
 * the given point, with y forced to -2, for the trigger's duration. Update lifts the effect for
 * half a second, then pulls it toward the unit; in the final half second it attaches the effect to
 * the unit once and applies the heal. Users heal through a short recover-HP trigger plus a text
 * popup, while other units get the HP added at once.
 */
using UnityEngine;

public class CTriggerVampiric : CTrigger
{
    private CVisual m_pVisual = null;
    private int m_iRecoverHP = 0;
    private float m_fDurationTime = 0.0f;
    private float m_fTime = 0.0f;
    private bool m_bRecover = false;
    private Vector3 m_v3Point = Vector3.zero;

    public CTriggerVampiric(float fStartTime, float fDurationTime, int iIndex, int iRecoverHP, Vector3 v3Point) : base(fStartTime, fDurationTime, iIndex)
    {
        m_v3Point = v3Point;
        m_iRecoverHP = iRecoverHP;
        m_fDurationTime = fDurationTime;
    }

    public override void Start()
    {
        CUIManager uiManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);

        m_v3Point.y = -2.0f;
        m_pVisual = uiManager.AddDamageFX("Prefabs/FX/Fx_vampiric", m_v3Point, 0.0f, m_fDurationTime, false, false);

        m_fTime = Time.time;
    }

    public override void OnDestroy()
    {
    }

    public override void Update()
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit unit = unitManager.GetUnit(iIndex);
        if (unit == null)
        {
            return;
        }

        Vector3 v3Pos = m_pVisual.pTransform.position;
        
        if (Time.time - m_fTime < 0.5f)
        {
            // The effect rises 0.4 per frame, capped at 2, so from -2 it reaches the cap after ten
            // frames.
            v3Pos.y += 0.4f;
            if (v3Pos.y > 2.0f)
            {
                v3Pos.y = 2.0f;
            }

            m_pVisual.pTransform.position = v3Pos;
        }
        else if (Time.time - m_fTime < m_fDurationTime - 0.5f)
        {
            // The pull rate grows with the square of elapsed time plus 0.5; at 1.5 s in, each
            // frame moves Time.deltaTime * 4 of the way toward the unit.
            float fTime = (Time.time - m_fTime) + 0.5f;
            Vector3 dir = unit.pVisual.pTransform.position;
            v3Pos = Vector3.Slerp(v3Pos, dir, Time.deltaTime * (fTime * fTime));
            m_pVisual.pTransform.position = v3Pos;
        }
        else
        {
            // m_bRecover makes the heal happen only once, even though this branch runs on every
            // remaining frame.
            if (m_bRecover == false)
            {
                m_bRecover = true;

                m_pVisual.pTransform.parent = unit.pVisual.pTransform;
                v3Pos = new Vector3(0.0f, 0.5f, 0.0f);
                m_pVisual.pTransform.localPosition = v3Pos;


                if (unit.eUnitType == CUnit.e_UnitType.user)
                {
                    CTriggerManager triggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
                    // The user's heal is spread over 0.5 s by a CTriggerRecoverHp, which also
                    // clamps HP and refreshes the HP bar label.
                    triggerManager.CreateTrigger(new CTriggerRecoverHp(Time.time, 0.5f, iIndex, m_iRecoverHP));

                    string strHP = "+" + m_iRecoverHP + " HP";
                    CUIManager uiManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
                    uiManager.AddText2DUI("Prefabs/UI/txt_object", unit, CUIManager.cGameText.e_Type.text, strHP);
                }
                else
                {
                    CUIManager uiManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
                    float beHP = unit.pUnitInfo.fHP;
                    unit.pUnitInfo.fHP += m_iRecoverHP;
                    // Non-user HP is clamped at the maximum; bosses then refresh the boss bar from
                    // the pre-heal HP.
                    if (unit.pUnitInfo.fMaxHP < unit.pUnitInfo.fHP)
                    {
                        unit.pUnitInfo.fHP = unit.pUnitInfo.fMaxHP;
                    }

                    if (unit.sCardInfo.eGrade == stCardInfo.e_Grade.boss)
                    {
                        uiManager.UpdateBossHP(unit, beHP);
                    }
                    else
                    {
                        uiManager.AddText2DUI("Prefabs/UI/play_monsterHP",
                            unit, CUIManager.cGameText.e_Type.hpbar, "game_over");
                    }
                }
            }
        }
    }
}
