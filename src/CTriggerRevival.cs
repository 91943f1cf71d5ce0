/*
 * Revives a monster for the trigger's duration. On start it gives the unit three monster skills,
 * plays a chosen animation (Die by default), sets HP to a fraction of max, shows it on the HP UI
 * and halts motion. Each update pulses the rim-light power of the unit's shader, unless the unit
 * has died, a shader-color trigger exists for its visual, or its shader is "Outlined/Toon2". On
 * destroy, if the unit still lives, it clears the revival flags and three skill types, restores
 * the shader, returns to Idle and queues an HP-recovery trigger. Each stage looks the unit up by
 * index and does nothing if it is absent.
 */
using UnityEngine;

public class CTriggerRevival : CTrigger {

    int m_iMonsterIndex;
    float m_fHpValue;
    float m_fDurationTime;
    string m_strMontion;
    float m_fColorTime;
    /// <summary>
    /// Half period of the rim pulse in seconds: power rises for this long, then falls for as long.
    /// </summary>
    float m_fChangeTime = 0.5f;

    public CTriggerRevival( float fStartTime, float fDurationTime, int iIndex, float fHpValue, string strAnimation) : base(fStartTime, fDurationTime) {
        m_fDurationTime = fDurationTime;
        m_iMonsterIndex = iIndex;
        m_fHpValue = fHpValue;
        m_strMontion = strAnimation;
    }

    public override void Start() {

        CVisualControl pVisual = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_VISUAL_CONTROL) as CVisualControl;
        CUnitManager unitMgr = Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
        CUIManager uiMgr = Manager(CManager.EManagerID.MI_UI_MANAGER) as CUIManager;
        CUnit pUnit = unitMgr.GetUnit(m_iMonsterIndex);

        if (pUnit == null) {
            return;
        }

        CAIManager aiMgr = Manager(CManager.EManagerID.MI_AI_MANAGER) as CAIManager;
        aiMgr.CreateMonsterSkill(pUnit, 3101, true, true, true, false);
        aiMgr.CreateMonsterSkill(pUnit, 1601, true, true, true, false);
        aiMgr.CreateMonsterSkill(pUnit, 3301, true, true, true, false);


        //set option
        CAnimatorController.e_State animationState = CAnimatorController.e_State.Die;

        // A null or empty motion string keeps the Die state.
        if (!string.IsNullOrEmpty(m_strMontion)) {
            animationState = pVisual.GetAnimAtString(m_strMontion);
        }

        pUnit.SetAnimState((int)animationState, true);

        // Example: fMaxHP 1000 and m_fHpValue 0.3 give 300, floored to an integer and stored as a
        // float.
        float fUpdateHp = Mathf.FloorToInt(pUnit.pUnitInfo.fMaxHP * m_fHpValue);
        // The HP before revival is passed to the boss bar update.
        float fPreHp = pUnit.pUnitInfo.fHP;
        pUnit.pUnitInfo.fHP = fUpdateHp;

        if (pUnit.sCardInfo.eGrade == stCardInfo.e_Grade.boss) {
            uiMgr.UpdateBossHP(pUnit, fPreHp);
        } else {
            uiMgr.AddText2DUI(
                "Prefabs/UI/play_monsterHP",
                pUnit,
                CUIManager.cGameText.e_Type.hpbar,
                "game_over"
            );
        }

        // Motion stays stopped until OnDestroy clears it on a surviving unit.
        pUnit.pUnitInfo.bMotionStop = true;
    }

    public override void Update() {
        CUnitManager unitMgr = Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
        CUnit pUnit = unitMgr.GetUnit(m_iMonsterIndex);

        if (pUnit == null) {
            return;
        }

        if (pUnit.pUnitInfo.bDied) {
            return;
        }

        CTriggerManager pTriggerManager = Manager(CManager.EManagerID.MI_TRIGGER_MANAGER) as CTriggerManager;
        if (pTriggerManager.IsExistTrigger(pUnit.pVisual.sVisualIndex, typeof(CTriggerChangeShaderColor))) {
            return;
        }

        CVisualManager vtMgr = Manager(CManager.EManagerID.MI_START_INIT) as CVisualManager;

        if (vtMgr.GetShaderName(pUnit.sVisualIndex) == "Outlined/Toon2") {
            return;
        }

        m_fColorTime += Time.deltaTime;

        // Wraps the timer once it passes two half periods (1.0 s by default), so the pulse
        // repeats.
        if (m_fChangeTime * 2 < m_fColorTime) {
            m_fColorTime = 0;
        }

        float fColor = 1;

        // Triangle wave from 1 to 5. With a 0.5 s half period: 0.25 s gives 1 + 0.5 × 4 = 3, 0.5 s
        // peaks at 5, 0.75 s gives 3 again, and 1.0 s falls back to 1.
        if (m_fColorTime < m_fChangeTime) {
            fColor = fColor + ((m_fColorTime / m_fChangeTime) * 4.0f);
        } else {
            fColor = fColor + ((m_fChangeTime - (m_fColorTime - m_fChangeTime)) / m_fChangeTime) * 4.0f;
        }

        vtMgr.ChangeShaderColor(pUnit.sVisualIndex, "Toony Gooch/Toony Gooch RimLight", "_Color", Color.white, "_RimColor", Color.white, "_RimPower", fColor);
    }

    public override void OnDestroy() {
        CUnitManager unitMgr = Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
        CUnit pUnit = unitMgr.GetUnit(m_iMonsterIndex);

        if (pUnit == null) {
            return;
        }

        // Cleanup and recovery run only for a unit that survived; a dead unit is left as it is.
        if (!pUnit.pUnitInfo.bDied) {
            pUnit.pUnitInfo.bMotionStop = false;
            pUnit.pUnitInfo.bRevivalIng = false;
            pUnit.pMonsterInfo.RemoveMonsterSkill(stMonsterSkill.e_Type.linkImmune);
            pUnit.pMonsterInfo.RemoveMonsterSkill(stMonsterSkill.e_Type.superArmor);
            pUnit.pMonsterInfo.RemoveMonsterSkill(stMonsterSkill.e_Type.optionImmune);

            CVisualManager vtMgr = Manager(CManager.EManagerID.MI_START_INIT) as CVisualManager;
            vtMgr.RestoreShader(pUnit.sVisualIndex);
            CVisualControl pVisual = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_VISUAL_CONTROL) as CVisualControl;
            CUIManager uiMgr = Manager(CManager.EManagerID.MI_UI_MANAGER) as CUIManager;

            pUnit.SetAnimState((int)CAnimatorController.e_State.Idle, true);

            // Example: 300 current HP gives 1500, floored, which is handed to a recovery trigger
            // that starts now and lasts 0.5 s.
            int recoverHp = Mathf.FloorToInt(pUnit.pUnitInfo.fHP * 5f);

            CTriggerManager pManager = Manager(CManager.EManagerID.MI_TRIGGER_MANAGER) as CTriggerManager;
            pManager.CreateTrigger(new CTriggerRecoverHp(Time.time, 0.5f, m_iMonsterIndex, recoverHp));
        }
    }
}
