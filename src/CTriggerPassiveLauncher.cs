/*
 * Applies one passive skill, found by index, to the user unit when the trigger starts, and only
 * while the event state is playing. In order, it plays the invoke effect, sets a guard (an
 * invulnerability window or a damage reduction), adds charge to the active equipped skill, queues
 * a comment, plays a sound, and shows a special effect chosen by invoke type. Temporary visuals
 * are passed to CTriggerSetUseVisual triggers that start when each visual's time is up. OnDestroy
 * sets the damage reduction back to 0.
 */
using UnityEngine;

public class CTriggerPassiveLauncher : CTrigger
{
    private int m_iIndex;

    public CTriggerPassiveLauncher(float fStartTime, float fDurationTime, int iIndex) : base(fStartTime, fDurationTime, iIndex)
    {
        m_iIndex = iIndex;
    }

    public override void Start()
    {
        if(CSingleton<CState>.Instance.EventState != CState.E_EVENT_STATES.ESTATE_PLAYING)
        {
            return;
        }

        CSkillControl skillControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL) as CSkillControl;
        var passive = skillControl.GetSkillPassive(m_iIndex);
        // A returned passive with iIndex 0 is treated as no passive for this index, and nothing is
        // applied.
        if (passive.iIndex == 0)
        {
            return;
        }

        CUnitManager unitManager = Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
        var player = unitManager.GetUserUnit();
        if (player == null)
        {
            return;
        }

        CUIManager uiManager = Manager(CManager.EManagerID.MI_UI_MANAGER) as CUIManager;
        CVisualManager visualManager = Manager(CManager.EManagerID.MI_START_INIT) as CVisualManager;
        CTriggerManager triggerManager = Manager(CManager.EManagerID.MI_TRIGGER_MANAGER) as CTriggerManager;

        if (passive.strInvokeEffect != string.Empty)
        {
            CVisual effect = visualManager.AddNotUseVisual(passive.strInvokeEffect, false, Vector3.zero, default(Quaternion));
            if (effect != null)
            {
                // The effect is attached to the user unit's visual under the name of its game
                // object.
                visualManager.Attach(player.sVisualIndex, effect.sVisualIndex, player.pVisual.pGameObject.name);
                float fTime = 0f;
                if (fTime == 0f)
                {
                    // The effect's lifetime is its particle duration, or 2 seconds when that reads
                    // 0. The visual is then passed to a CTriggerSetUseVisual starting at that
                    // time.
                    fTime = visualManager.GetParticleDurationTime(effect.sVisualIndex);
                    if (fTime == 0f)
                    {
                        fTime = 2f;
                    }
                }
                triggerManager.CreateTrigger(new CTriggerSetUseVisual(Time.time + fTime, 0f, effect.sVisualIndex, false));
            }
        }

        if (passive.fGuardPercent > 0f)
        {
            // A guard of exactly 1 means an invulnerability window ending at Time.time +
            // fDuration. The window is only ever extended: a window that already ends later is
            // kept.
            if (passive.fGuardPercent == 1f)
            {
                float fUnBeatableFinalShot = Time.time + passive.fDuration;
                if (player.pPlayerInfo.fUnBeatableFinalShot < fUnBeatableFinalShot)
                {
                    player.pPlayerInfo.fUnBeatableFinalShot = fUnBeatableFinalShot;
                }
            }
            else
            {
                // Any other positive guard replaces the current damage reduction. OnDestroy sets
                // it back to 0.
                player.pPlayerInfo.fDamageReduce = passive.fGuardPercent;
            }
        }

        // Charge goes to the equipped entry whose skill index matches the active skill. The loop
        // stops at the first match, and nothing changes when no skill is active.
        if (passive.btCharge > 0)
        {
            var activeSkill = player.pPlayerInfo.GetActivePlayerSkill();
            for (byte i = 0; i< player.pPlayerInfo.lstEquipSkill.Count; i++)
            {
                if(activeSkill != null && activeSkill.sSkillInfo.iIndex == player.pPlayerInfo.lstEquipSkill[i].iIndex)
                {
                    player.pPlayerInfo.lstEquipSkill[i].btChargeAdd += passive.btCharge;
                    break;
                }
            }
        }

        if (passive.iCodeInvoke != 0)
        {
            var eventControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_EVENT_CONTROL) as CEventControl;
            // The second argument is 0 except for activeSkill passives without charge, which pass
            // the active skill's name code. activeSkill passives queue nothing when no skill is
            // active.
            if (passive.eInvokeType != e_InvokeType.activeSkill)
            {
                eventControl.AddSelectComment(passive.iCodeInvoke, 0, player);
            }
            else
            {
                var activeSkill = player.pPlayerInfo.GetActivePlayerSkill();
                if (activeSkill != null)
                {
                    if (passive.btCharge > 0)
                    {
                        eventControl.AddSelectComment(passive.iCodeInvoke, 0, player);
                    }
                    else
                    {
                        eventControl.AddSelectComment(passive.iCodeInvoke, activeSkill.sSkillInfo.iNameCode, player);
                    }
                }
            }
        }

        if (passive.strSound != string.Empty)
        {
            CSoundManager soundManager = Manager(CManager.EManagerID.MI_SOUND_MANAGER) as CSoundManager;
            soundManager.Play(passive.strSound, false);
        }

        // Only the assailant and rangeAttack types show a special effect. assailant puts a head
        // effect at "Bip01" for fDuration. rangeAttack attaches a visual at the unit's position,
        // plays its "Resurrection" animation, and releases it after 2 seconds.
        switch (passive.eInvokeType)
        {
            case e_InvokeType.assailant:
                if (passive.strSpecialEffect != string.Empty)
                {
                    short effect = uiManager.AddHeadFx(player, passive.strSpecialEffect, "Bip01", 1.5f);
                    triggerManager.CreateTrigger(new CTriggerSetUseVisual(Time.time + passive.fDuration, 0f, effect, false));
                }
                break;
            case e_InvokeType.rangeAttack:
                if (passive.strSpecialEffect != string.Empty)
                {
                    CVisual effect = visualManager.AddNotUseVisual(passive.strSpecialEffect, false, player.pMove.vPosition, default(Quaternion));
                    if (effect != null)
                    {
                        visualManager.Attach(player.pVisual.sVisualIndex, effect.sVisualIndex, player.pVisual.pGameObject.name);
                        visualManager.AnimationPlay(effect.sVisualIndex, "Resurrection");
                        triggerManager.CreateTrigger(new CTriggerSetUseVisual(Time.time + 2f, 0f, effect.sVisualIndex, false));
                    }
                }
                break;
        }
    }

    public override void OnDestroy()
    {
        CUnitManager unitManager = Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
        var player = unitManager.GetUserUnit();
        if (player == null)
        {
            return;
        }

        // This is cleared whichever guard Start set. An invulnerability window set in
        // fUnBeatableFinalShot is left to expire by time.
        player.pPlayerInfo.fDamageReduce = 0f;
    }

    public override void Update()
    {

    }
}
