/*
 * Gives a user unit a timed boost. Start saves its attack speed, anim speed and charge cooldown,
 * then doubles attack speed, halves a positive cooldown, raises move speed, sets invulnerability,
 * tints the unit red and shows a looping UI effect. Update keeps invulnerability running, pulses
 * the red tint and plays a looping sound. OnDestroy restores the saved values, tints the unit
 * white and stops the sound.
 */
using UnityEngine;

public class CTriggerFever : CTrigger
{
    float fDuration;
    float fMoveSpeed;
    float fAttackSpeed;
    float fAddValue;
    float fChargeCooTime;

    /// <summary>
    /// Red channel on a 0–255 scale, divided by 255 before it is used.
    /// </summary>
    float fColor = 255f;

    public CTriggerFever(float fStartTime, float fDurationTime, int iIndex) : base(fStartTime, fDurationTime, iIndex)
    {
        fDuration = fDurationTime;
    }

    public override void Start()
    {
        CUnitManager tUnitManager = (CUnitManager) Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CVisualManager tVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
        CUIManager tUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
        CUnit unit = tUnitManager.GetUnit(iIndex);

        if (unit == null)
            return;

        // Only user units are boosted; any other unit returns here with nothing saved.
        if (unit.eUnitType != CUnit.e_UnitType.user)
            return;

        sVisualIndex = unit.sVisualIndex;

        fAttackSpeed = unit.pPlayerInfo.fAttackSpeed;

        fMoveSpeed = unit.GetAnimSpeed();
        unit.pPlayerInfo.fAttackSpeed *= 2f;
        // Example: fMoveSpeed 1.0 gives fAddMoveSpeed 1.3, which also becomes the animation speed
        // below.
        unit.pPlayerInfo.fAddMoveSpeed = unit.pPlayerInfo.fMoveSpeed + 0.3f;
        // fChargeCooTime is saved only when the cooldown is positive; otherwise it stays 0, and
        // OnDestroy writes that 0 back.
        if (unit.pPlayerInfo.fChargeCooltime > 0f)
        {
            fChargeCooTime = unit.pPlayerInfo.fChargeCooltime;
            unit.pPlayerInfo.fChargeCooltime /= 2f;
        }

        // Only an expired invulnerability window is replaced with fEndTime; a window that is still
        // running is left as it is, even if it ends sooner.
        if (unit.pUnitInfo.fUnBeatableTime < Time.time)
            unit.pUnitInfo.fUnBeatableTime = fEndTime;

        unit.SetAnimSpeed(unit.pPlayerInfo.fAddMoveSpeed);

        tVisualManager.ChangeShaderColor(unit.sVisualIndex, "Transparent/Cutout/VertexLit", "_Color", Color.red);

        tUIManager.Add2DInGameUI("Prefabs/FX/Fever_set", UITweener.Style.Loop, fDuration);
    }

    public override void OnDestroy()
    {
        CUnitManager tUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit unit = tUnitManager.GetUnit(iIndex);

        if (unit == null)
            return;

        unit.pPlayerInfo.fAttackSpeed = fAttackSpeed;
        unit.pPlayerInfo.fChargeCooltime = fChargeCooTime;

        unit.pPlayerInfo.fAddMoveSpeed = 0f;

        // A saved anim speed of 0 is replaced with 1, so SetAnimSpeed never receives 0 here.
        if(fMoveSpeed == 0f)
            fMoveSpeed = 1f;

        unit.SetAnimSpeed(fMoveSpeed);

        CVisualManager tVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);

        tVisualManager.ChangeShaderColor(unit.sVisualIndex, "Transparent/Cutout/VertexLit", "_Color", Color.white);

        CSoundManager tSoundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
        tSoundManager.Stop("Fx_fevertime");
    }

    public override void Update()
    {
        CUnitManager tUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit unit = tUnitManager.GetUnit(iIndex);

        if (unit == null)
            return;

        if(unit.pUnitInfo.fUnBeatableTime < Time.time)
            unit.pUnitInfo.fUnBeatableTime = fEndTime;

        // fAddValue starts at 0, so the first change comes from fColor being above 254. From 255
        // the value steps down by 2 per Update to 125, then up by 2 back to 255, and repeats.
        if (fColor < 127f)
            fAddValue = 2f;

        else if (fColor > 254f)
            fAddValue = -2f;

        fColor += fAddValue;

        CVisualManager tVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
        tVisualManager.ChangeShaderColor(sVisualIndex, "Transparent/Cutout/VertexLit", "_Color", new Color(fColor / 255f, 0, 0));

        CSoundManager tSoundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
        tSoundManager.Play("Fx_fevertime", true);
    }
}
