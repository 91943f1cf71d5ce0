/*
 * Applies damage over time from an attacking unit to a target. Start tints the target green.
 * Update pulses the green tint, shows a damage number once per second when the attacker is not the
 * user, and every m_fDelay seconds deals one slice of damage if the unit manager allows the
 * attack. OnDestroy resets the tint to white, falls back to the user unit when the target is gone,
 * and shows a final number.
 */
using UnityEngine;

public class CTriggerDotDamage : CTrigger
{
    private int m_iAttackUnitIndex = 0;
    private int m_iDamageUnitIndex = 0;
    private int m_iTimeDamage      = 0;
    private float m_fDamageTime    = 0.0f;
    private float m_fUpdateTime    = 0.0f;
    private float m_fDamage        = 0.0f;
    private float m_fDelay         = 0.0f;
    private Vector3 m_v3Point      = new Vector3();
    /// <summary>
    /// Green channel of the pulse on a 0-255 scale; fAddValue starts at 0 and is set to -2 above
    /// 254 and to +2 below 127.
    /// </summary>
    private float fColor           = 255;
    private float fAddValue;
    private bool m_bDisplayDamage  = true;

    public CTriggerDotDamage(float fStartTime, float fDurationTime, int iAttackUnitIndex, int iDamageUnitIndex, float fDamage, Vector3 v3Point, float fDelay = 0.3f, bool bDisplayDamage = true) : base(fStartTime, fDurationTime, iAttackUnitIndex)
    {
        // The base receives the attacker index, and iIndex is then overwritten with the target's
        // index.
        iIndex = iDamageUnitIndex;
        m_iAttackUnitIndex = iAttackUnitIndex;
        m_iDamageUnitIndex = iDamageUnitIndex;
        // Per-tick damage is the per-second rate times the tick length. For example, 30 damage
        // over 3 s with a 0.3 s delay gives 10 per second and 3 per tick; the displayed
        // m_iTimeDamage is the floored per-second rate, 10.
        m_fDamage = fDamage / fDurationTime * fDelay;
        m_fDelay = fDelay;
        m_iTimeDamage = Mathf.FloorToInt((fDamage / fDurationTime));
        m_v3Point = v3Point;
        m_bDisplayDamage = bDisplayDamage;
    }

    public override void Start()
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit pUnit = unitManager.GetUnit(m_iDamageUnitIndex);
        if (pUnit == null)
        {
            return;
        }


        this.sVisualIndex = pUnit.sVisualIndex;
        CVisualManager vizualMan = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
        vizualMan.ChangeShaderColor(pUnit.sVisualIndex, "Transparent/Cutout/VertexLit", "_Color", new Color(0.0f, 1.0f, 0.0f), string.Empty, new Color(), string.Empty, 0.0f);
        
        // Starting the tick timer above the delay makes the first Update deal damage right away.
        m_fUpdateTime = m_fDelay + 0.1f;
    }

    public override void OnDestroy()
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit pUnit = unitManager.GetUnit(m_iDamageUnitIndex);
        if (pUnit == null)
        {
            // If the target is gone, the tint reset and the final number go to the user unit
            // instead.
            pUnit = unitManager.GetUserUnit();
            if (pUnit == null)
            {
                return;
            }
        }


        CVisualManager vizualMan = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
        vizualMan.ChangeShaderColor(pUnit.sVisualIndex, "Transparent/Cutout/VertexLit", "_Color", new Color(1.0f, 1.0f, 1.0f), string.Empty, new Color(), string.Empty, 0.0f);
        displayDotDamage(pUnit.pVisual.pTransform.position);
    }

    public override void Update()
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit pAttackUnit = unitManager.GetUnit(m_iAttackUnitIndex);
        if (pAttackUnit == null)
        {
            return;
        }

        CUnit pDamageUnit = unitManager.GetUnit(m_iDamageUnitIndex);
        if (pDamageUnit == null)
        {
            return;
        }


        // From 255 the green value steps by -2 down to 125, then by +2 back up to 255, so the tint
        // swings between about 49% and 100% green.
        if (fColor < 127)
        {
            fAddValue = 2;
        }
        else if (fColor > 254)
        {
            fAddValue = -2;
        }

        fColor += fAddValue;

        CVisualManager vizualMan = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
        vizualMan.ChangeShaderColor(pDamageUnit.sVisualIndex, "Transparent/Cutout/VertexLit", "_Color", new Color(0.0f, fColor / 255, 0.0f), string.Empty, new Color(), string.Empty, 0.0f);

        // After each full second of frame time the counter is zeroed and a number is shown, unless
        // the attacker is the user; in that case only OnDestroy's final number appears.
        m_fDamageTime += Time.deltaTime;
        if (m_fDamageTime >= 1.0f)
        {
            m_fDamageTime = 0.0f;

            if (pAttackUnit.eUnitType != CUnit.e_UnitType.user)
            {
                displayDotDamage(pDamageUnit.pVisual.pTransform.position);
            }
        }

        m_fUpdateTime += Time.deltaTime;
        if (m_fUpdateTime < m_fDelay)
        {
            return;
        }
        m_fUpdateTime = 0.0f;

        // When AttackAble refuses the pair, no damage is dealt but the tick is still used up.
        if (unitManager.AttackAble(pAttackUnit, pDamageUnit, true, true) == true)
        {
            unitManager.DamageProcess(pAttackUnit, pDamageUnit, m_v3Point, m_fDamage, false, CCollisionProcess.e_CollisionPart.BODY, 0.0f, 0.0f, 0, 0, 0.0f, CInput.e_AutoFire.none, stMissileInfo.e_damageType.POISON);
        }
    }
    /// <summary>
    /// Shows the floored per-second amount 1.5 units above the given position; does nothing when
    /// display is turned off.
    /// </summary>
    private void displayDotDamage(Vector3 v3pos)
    {
        if (m_bDisplayDamage == false)
        {
            return;
        }
        var pos = v3pos;
        pos.y += 1.5f;
        CUIManager uiManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
        uiManager.AddDamage2DUI("Prefabs/UI/play_damage_dot", pos, m_iTimeDamage, CUIManager.cGameText.e_Type.damage);
    }
}
