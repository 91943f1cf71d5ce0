/*
 * When the trigger starts, collects the units inside a skill's radius around a point. It looks up
 * the skill by index, walks the unit manager's list, and keeps each unit other than the excluded
 * index that the user unit may attack and whose 2D distance from the point is below the skill's
 * fValue1. Nothing happens when there is no user unit.
 */
using System.Collections.Generic;
using UnityEngine;

public class CTriggerEndSkillHit : CTrigger
{
    /// <summary>
    /// Index of a unit left out of the search, compared with CUnit.iIndex.
    /// </summary>
    private int m_iOtherIndex;
    private int m_iSkillIndex;
    private Vector3 m_v3Position = Vector3.zero;

    public CTriggerEndSkillHit(float fStartTime, float fDurationTime, int iOtherIndex, Vector3 v3Position, int iSkillIndex) : base(fStartTime, fDurationTime)
    {
        m_iOtherIndex = iOtherIndex;
        m_v3Position = v3Position;
        m_iSkillIndex = iSkillIndex;
    }

    public override void Start()
    {
        CUnitManager unitManager = Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
        var player = unitManager.GetUserUnit();
        if (player == null)
        {
            return;
        }

        CSkillControl skillControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL) as CSkillControl;
        var skillInfo = skillControl.GetSkillInfo(m_iSkillIndex);

        var unit = default(CUnit);
        var lstHits = new List<CUnit>();
        for (int i = 0; i< unitManager.lstUnit.Count; i++)
        {
            unit = unitManager.lstUnit[i];
            if(m_iOtherIndex == unit.iIndex)
            {
                continue;
            }
            // The user unit is passed as the attacker, so units it cannot attack are never
            // counted.
            if(!unitManager.AttackAble(player, unit, true, true))
            {
                continue;
            }

            float fDistance = CDefine.GetDistance2D(m_v3Position, unit.pMove.vPosition);
            // The test is strict: with fValue1 5, a unit exactly 5 away is not included.
            if (fDistance < skillInfo.fValue1)
            {
                lstHits.Add(unit);
            }
        }
    }

    public override void OnDestroy()
    {

    }

    public override void Update()
    {

    }
}
