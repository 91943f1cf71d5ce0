/*
 * Holds one monster skill's data as a value type. This covers the action kind from e_Type; timing,
 * jump, rush, link, missile, wave, stat-change and metamorphosis settings; and an optional status
 * effect from e_Option with its duration and value. The list fields stay null until something
 * assigns them, and copying the struct copies only their references, so the copies share the same
 * lists. The static IsDontMoveSkill sorts action kinds into two groups with a fixed switch.
 */
using System.Collections.Generic;
using UnityEngine;

public struct stMonsterSkill
{
    public int iIndex;
    /// <summary>
    /// Members before nextChange take implicit values 0 through 67 by position, so inserting or
    /// reordering one shifts the numbers of every later member. nextChange and delay are pinned at
    /// 999 and 9999 and do not move.
    /// </summary>
    public enum e_Type : int
    {
        none,
        walkRunChange,
        walkRunChangeRandom,
        rush,
        rushEndDisappear,
        rushAttackEndDisappear,
        throwStone,
        waveInvoke,
        waveStop,
        move,
        rushReturn,
        swim,
        jump,
        teleport,
        stunFall,
        defence,
        superArmor,
        run,
        walk,
        normalAttackImmune,
        attackEscapeAndDisappear,
        superArmorWeekPoint,
        selfDestruct,
        explosion,
        attackPlayer,
        attackObject,
        attackAnything,
        groggy,
        escapeAndDisappear,
        questTarget,
        damagePercentImmune,
        linkImmune,
        knuckbackImmune,
        optionImmune,
        stunOptionImmune,
        unbeatableOn,
        unbeatableOff,
        onlyWeakpointDamageOn,
        onlyWeakpointDamageOff,
        rushAction,
        changeStats,
        whiteTarget,
        redTarget,
        clearQuestTarget,
        moveRandom,
        hitKnuckBack,
        impregnable,
        divide,
        changeMoveAI,
        movePoisonOn,
        movePoisonOff,
        metamorphosis,
        unbeatableKey,
        afterEffectOn,
        afterEffectOff,
        unbeatableMarkOn,
        unbeatableMarkOff,
        vampiricOn,
        vampiricOff,
        superArmorRange,
        autoTargetFalse,
        pullImmune,
        reflectOn,
        reflectOff,
        colorRed,
        recovery,
        revival,
        skillImuneOptionImmune,
        nextChange = 999,
        delay = 9999,
    }
    public e_Type eType;
    public int iChild;
    public string strName;
    public string strComment;
    public float fTime;
    public float fJumpHeight;
    public byte btJumpCamera;
    public byte btJumpAttack;
    public float fDamagePercent;
    public enum e_Option : int
    {
        none,
        stune,
        freeze,
        electricShock,
        slow,
        dotDamage,
        chaos,
        restraint,
        knockBack,
        restraint_violet,
        /// <summary>
        /// end follows the last option and has the value 10.
        /// </summary>
        end,
    }
    public e_Option eOption;
    public float fOptionTime;
    public float fOptionValue;
    public List<int> lstWaveIndex;
    public string strRegenPoint;
    public byte btMissileCount;
    public List<int> lstMissileIndex;
    public float fLastDelay;
    public string strAnimation;
    public float fMotionSpeed;
    public float fAttackStartDecisionTime;
    public float fAttackEndDecisionTime;
    public byte btRangeOn;
    public byte btAtCloseRangeTo;
    public byte btRushLead;
    public byte btRushType;
    public float fRushDistance;
    public byte btSuperArmor;
    public float fLinkRange;
    public float fLinkDelay;
    public List<float> lstSwimHeight;
    public enum e_Stats : int
    {
        none,
        attack,
        defence,
        maxHP,
        speedMS,
        runSpeedMS,
    }
    public List<e_Stats> lstStats;
    public float fValue;
    public stMapRegen.e_MoveAI eMoveAI;
    public float fRoamingRange;
    public int iMetamorIndex;
    public bool bMetamorAlpha;
    public string strEffect;

    //이동하지 않는 스킬인지 구분
    public static bool IsDontMoveSkill(e_Type eType)
    {
        // Returns true only for the sixteen listed kinds, which include move and moveRandom. Every
        // other kind, including nextChange and delay, returns false, and a newly added e_Type
        // member also returns false until it is listed here.
        switch (eType)
        {
            case e_Type.rush:
            case e_Type.rushEndDisappear:
            case e_Type.attackEscapeAndDisappear:
            case e_Type.rushAttackEndDisappear:
            case e_Type.throwStone:
            case e_Type.move:
            case e_Type.groggy:
            case e_Type.escapeAndDisappear:
            case e_Type.rushReturn:
            case e_Type.teleport:
            case e_Type.stunFall:
            case e_Type.defence:
            case e_Type.jump:
            case e_Type.rushAction:
            case e_Type.moveRandom:
            case e_Type.metamorphosis:
                return true;
        }

        return false;
    }
}
