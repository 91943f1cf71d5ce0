/*
 * Pulls units once, in Start, toward a target point. Units whose type differs from the owner's are
 * candidates, the owner being found by iIndex. Dead units are skipped. Monsters pulled by a user
 * owner are filtered further, and other targets are skipped while rolling. Each unit inside the
 * ring between m_fLimit and m_fDistance gets a 0.1 second CTriggerMove to a computed point, and
 * pulled monsters are flagged until CTriggerPullEnd clears them.
 */
using UnityEngine;

public class CTriggerPullPosition : CTrigger
{
    private float m_fDistance;
    private float m_fPullPower;
    private float m_fLimit;
    private Vector3 m_v3TargetPos = Vector3.zero;

    public CTriggerPullPosition(float fStartTime, float fDurationTime, int iIndex, float fDistance, float fPullPower, Vector3 v3Target, float fLimit = 1f) : base(fStartTime, fDurationTime, iIndex)
    {
        m_fDistance = fDistance;
        m_fPullPower = fPullPower;
        m_v3TargetPos = v3Target;
        m_fLimit = fLimit;
    }

    public override void Start()
    {
        // Defaults to user, so a missing owner pulls the non-user units.
        CUnit.e_UnitType eUnitType = CUnit.e_UnitType.user;
        CUnitManager unitManager = Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
        CUnit owner = unitManager.GetUnit(iIndex);
        if (owner != null)
        {
            eUnitType = owner.eUnitType;
        }

        CUnit unit = null;
        for (int i = 0; i < unitManager.lstUnit.Count; i++)
        {
            unit = unitManager.lstUnit[i];
            if (unit == null)
            {
                continue;
            }
            if (unit.eUnitType == eUnitType)
            {
                continue;
            }
            if (unit.pUnitInfo.bDied)
            {
                continue;
            }

            // Monsters are excluded here for pull immunity, for a finished path move, for a jump
            // skill, and for a nav mesh agent speed of 0.
            if (eUnitType == CUnit.e_UnitType.user && unit.pMonsterInfo != null)
            {
                if (unit.pMonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.pullImmune) != null)
                {
                    continue;
                }
                if(unit.pMonsterInfo.eMoveAI == stMapRegen.e_MoveAI.path && unit.pMonsterInfo.bPathMoveCompleate)
                {
                    continue;
                }
                var jump = unit.pMonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.jump) as CMonsterSkillJump;
                if (jump != null)
                {
                    // A monster with a jump skill is skipped; units later in the list are still
                    // pulled.
                    continue;
                }

                if(unit.GetNavMeshAgentSpeed() == 0f)
                {
                    continue;
                }
            }
            else
            {
                // Applies to every other target, such as the user unit pulled by a monster. A unit
                // that is rolling is not pulled.
                if (unit.GetAnimState() == CAnimatorController.e_State.Roll)
                {
                    continue;
                }
            }

            float fDistance = CDefine.GetDistance2D(m_v3TargetPos, unit.pMove.vPosition);
            // Both bounds are strict. With m_fLimit 1 and m_fDistance 8, a unit 5 away is pulled,
            // while units 1 or 8 away are not.
            if (m_fDistance > fDistance && fDistance > m_fLimit)
            {
                // dir is the unit vector from the target to the unit. refPos steps toward the
                // target and is used only to obtain an angle.
                Vector3 offset = unit.pMove.vPosition - m_v3TargetPos;
                Vector3 dir = offset / offset.magnitude;
                Vector3 refPos = unit.pMove.vPosition + dir * -fDistance * Time.deltaTime;
                // CDefine.fTemp and v3Temp are shared static scratch values and are read
                // immediately after they are set.
                CDefine.fTemp = 360f - CDefine.CalDegree(unit.pMove.vPosition.x, unit.pMove.vPosition.z, refPos.x, refPos.z);
                CDefine.v3Temp = Vector3.zero;
                // The destination lies fDistance * m_fPullPower from the unit along the computed
                // angle, with y left at 0. Example: 6 away with power 0.5 gives a step of 3.
                CDefine.v3Temp.x = -fDistance * m_fPullPower * Mathf.Cos(CDefine.fTemp * Mathf.Deg2Rad) + unit.pMove.vPosition.x;
                CDefine.v3Temp.z = fDistance * m_fPullPower * Mathf.Sin(CDefine.fTemp * Mathf.Deg2Rad) + unit.pMove.vPosition.z;

                CTriggerManager triggerManager = Manager(CManager.EManagerID.MI_TRIGGER_MANAGER) as CTriggerManager;
                triggerManager.CreateTrigger(new CTriggerMove(Time.time, 0.1f, unit.iIndex, unit.pMove.vPosition, CDefine.v3Temp, true, 0f));

                // Only monsters pulled by a user owner are flagged.
                if (eUnitType == CUnit.e_UnitType.user && unit.pMonsterInfo != null)
                {
                    unit.pMonsterInfo.bPullPosition = true;
                }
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
