/*
 * Moves units toward a target point once, in Start, by writing their visual transform position
 * directly. CTriggerPullDuration creates it every frame for non-user owners, so each pass moves
 * one frame's worth scaled by Time.deltaTime. Units whose type differs from the owner's are
 * candidates, and dead units are skipped. Within the ring between m_fLimit and m_fDistance, a
 * rolling unit stays put. A running unit is moved according to where it faces, and any other unit
 * steps straight toward the target.
 */
using UnityEngine;

public class CTriggerPullPositionUser : CTrigger
{
    private float m_fDistance;
    private float m_fPullPower;
    private float m_fLimit;
    private Vector3 m_v3TargetPos = Vector3.zero;

    public CTriggerPullPositionUser(float fStartTime, float fDurationTime, int iIndex, float fDistance, float fPullPower, Vector3 v3Target, float fLimit = 1f) : base(fStartTime, fDurationTime, iIndex)
    {
        m_fDistance = fDistance;
        m_fPullPower = fPullPower;
        m_v3TargetPos = v3Target;
        m_fLimit = fLimit;
    }

    public override void Start()
    {
        // Defaults to user when the owner unit is no longer found.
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

            if (eUnitType == CUnit.e_UnitType.user)
            {
                if (unit.pMonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.pullImmune) != null)
                {
                    continue;
                }
                if (unit.pMonsterInfo.eMoveAI == stMapRegen.e_MoveAI.path && unit.pMonsterInfo.bPathMoveCompleate)
                {
                    continue;
                }
                var jump = unit.pMonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.jump) as CMonsterSkillJump;
                if (jump != null)
                {
                    return;
                }

                if (unit.GetNavMeshAgentSpeed() == 0f)
                {
                    continue;
                }
            }
            else
            {
                float fDistance = CDefine.GetDistance2D(m_v3TargetPos, unit.pMove.vPosition);
                // Both bounds are strict. With m_fLimit 1 and m_fDistance 8, only units strictly
                // between 1 and 8 away move.
                if (m_fDistance > fDistance && fDistance > m_fLimit)
                {
                    var state = unit.GetAnimState();
                    if (state == CAnimatorController.e_State.Roll)
                    {
                        continue;
                    }
                    else if (state == CAnimatorController.e_State.Run)
                    {
                        Vector3 dir = m_v3TargetPos - unit.pMove.vPosition;
                        // Angle between the direction to the target and the unit's facing, from 0
                        // to 180 degrees.
                        float fAngle = Vector3.Angle(dir, unit.pVisual.pTransform.forward);
                        if (fAngle >= 90f)
                        {
                            // Facing away from the target: fStopSpeed grows from 0 at 90 degrees
                            // to 1 at 180, so 135 degrees gives 0.5. refPos backs the unit up
                            // along its facing by that amount. refPos2 steps toward the target at
                            // m_fPullPower per second. The unit lands on the midpoint of a Slerp
                            // between the two.
                            float fStopSpeed = fAngle / 90f - 1f;
                            Vector3 refPos = unit.pVisual.pTransform.position + unit.pVisual.pTransform.forward * -fStopSpeed * Time.deltaTime;
                            Vector3 offset = unit.pMove.vPosition - m_v3TargetPos;
                            Vector3 dir2 = offset / offset.magnitude;
                            Vector3 refPos2 = unit.pMove.vPosition + dir2 * -m_fPullPower * Time.deltaTime;
                            Vector3 refPos3 = Vector3.Slerp(refPos, refPos2, 0.5f);
                            unit.pVisual.pTransform.position = refPos3;
                        }
                        else
                        {
                            // Facing the target: the unit moves forward along its own facing, not
                            // straight at the target. Example: angle 45, pull power 2 and move
                            // speed 5 give 0.5 + 2 + 5 = 7.5 units per second.
                            float fMoveSpeed = 1f - fAngle / 90f + m_fPullPower + unit.pPlayerInfo.fMoveSpeed;
                            Vector3 refPos = unit.pVisual.pTransform.position + unit.pVisual.pTransform.forward * fMoveSpeed * Time.deltaTime;
                            unit.pVisual.pTransform.position = refPos;
                        }
                    }
                    else
                    {
                        Vector3 offset = unit.pMove.vPosition - m_v3TargetPos;
                        Vector3 dir = offset / offset.magnitude;
                        // Other states: a straight step toward the target at m_fPullPower per
                        // second. Power 3 at 60 frames per second moves 0.05 per frame.
                        Vector3 refPos = unit.pMove.vPosition + dir * -m_fPullPower * Time.deltaTime;
                        unit.pVisual.pTransform.position = refPos;
                    }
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
