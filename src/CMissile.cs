/*
 * Moves missiles each frame along preset paths and keeps their facing, ground contact and bounce
 * in step with that motion. The abstract CMissile holds the shared state: start and end points, a
 * normalized progress value, a speed, the CMove it writes, the visual it places, and a manager
 * list indexed by manager ID. Each subclass overrides Update to set pMove.vPosition, either from
 * closed-form curves driven by m_fScaledTime (usually eased through GetVelocity) or by stepping
 * along a direction at m_fPower per second. CalcTime must run after v3EndPos and fDurationTime are
 * set and before the speed-based paths move, since it sets the start point and m_fPower. Homing
 * variants re-read the target unit's position from the unit manager on every Update.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public abstract class CMissile
{
    protected float     m_fStartTime        = 0.0f;
    /// <summary>
    /// CMissileTurnGuidUnit writes this through fEndTime: it pushes it to three seconds ahead
    /// during its launch phase and sets it to 0 on reaching the target.
    /// </summary>
    protected float     m_fEndTime          = 0.0f;
    /// <summary>
    /// CalcTime divides by this, so a zero duration makes m_fPower an infinite or NaN float rather
    /// than throwing.
    /// </summary>
    protected float     m_fDurationTime     = 0.0f;
    protected float     m_fUpdateTime       = 0.0f;
    /// <summary>
    /// Normalized progress read by UpdateRotation, GetVelocity and the curve formulas;
    /// CMissileStraightXZ puts the missile at the start point for 0 and at the end point for 1.
    /// </summary>
    protected float     m_fScaledTime       = 0.0f;

    protected int       m_iIndex            = 0;
    protected int       m_iMissileIndex     = 0;

    protected Vector3   m_v3RelativePosition    = Vector3.zero;
    protected Vector3   m_v3AbsolutePosition    = Vector3.zero;

    /// <summary>
    /// Speed in units per second, set by CalcTime as distance over duration and used by every
    /// per-second step (GetCurPos, Trajectory, Guid).
    /// </summary>
    protected float     m_fPower            = 0.0f;

    protected int       m_iSkillIndex       = 0;

    protected short     m_sVisualIndex      = 0;

    /// <summary>
    /// Every Update and helper reads and writes this object's position and rotation, so it must be
    /// assigned before any of them runs.
    /// </summary>
    protected CMove                 m_pMove             = null;
    protected CVisual               m_pVisual           = null;
    protected CVisual               m_pObjectShadowVisual = null;
    protected stMissileInfo         m_sMissileInfo;

    protected CUnit                 m_pUnit             = null;

    protected float                 m_fHitTime          = 0.0f;
    protected float                 m_fWarningTime      = 0.0f;

    private   CVisual m_pDangerMark = null;

    protected string m_strLaunchSound = string.Empty;
    private bool m_bLaunchSound = false;
    private bool m_bLaunchEnable = false;

    /// <summary>
    /// Latched true by UpdateBound once the missile drops below the surface under it; only the
    /// bBounding setter clears it.
    /// </summary>
    private bool m_bBounding = false;

    /// <summary>
    /// Vector3.zero acts as the "not set" value here: CalcTime skips aiming when either point is
    /// zero.
    /// </summary>
    protected Vector3 m_v3StartPos = Vector3.zero;
    protected Vector3 m_v3EndPos   = Vector3.zero;

    protected string m_strStartPosition = string.Empty;

    /// <summary>
    /// When true, UpdateRotation stops turning the missile toward its motion and only applies the
    /// configured spin.
    /// </summary>
    private bool m_bSelfPosition = false;

    protected float m_fDistance    = 0.0f;

    /// <summary>
    /// Filled through AddCollisionProcess and switched on or off together by EnableAllCollision.
    /// </summary>
    protected List<CCollisionProcess> m_lstCollisionProcess = new List<CCollisionProcess>();

    /// <summary>
    /// Indexed by the integer value of CManager.EManagerID; see Manager.
    /// </summary>
    private List<CManager>          m_lstManager        = null;

    private bool    m_bWarning      = false;

    private bool m_bSummonWaveMonster = false;

    /// <summary>
    /// Called per frame to set pMove.vPosition; implementations use either m_fScaledTime (curve
    /// paths) or Time.deltaTime with m_fPower (stepped paths).
    /// </summary>
    public abstract void Update();

    /// <summary>
    /// Points the missile along the last frame's movement, then adds a spin proportional to
    /// progress.
    /// </summary>
    public void UpdateRotation()
    {
        if (m_bSelfPosition == false)
        {
            // Zero positions are treated as "not placed yet", so the first frame keeps its
            // rotation instead of looking along a bogus delta.
            if (m_pMove.vPrePosition != Vector3.zero && m_pMove.vPosition != Vector3.zero)
            {
                Vector3 _dir = m_pMove.vPosition - m_pMove.vPrePosition;
                // Quaternion.LookRotation needs a non-zero vector; a missile that did not move
                // this frame keeps its previous facing.
                if (_dir != Vector3.zero)
                {
                    m_pMove.vRotation = Quaternion.LookRotation(m_pMove.vPosition - m_pMove.vPrePosition).eulerAngles;
                }
            }
        }

        // v3AddRotation counts in full turns: with y = 1 and scaled time 0.5, this call adds 180
        // degrees of yaw on top of the facing.
        m_pMove.vRotation += m_sMissileInfo.v3AddRotation * 360.0f * m_fScaledTime;
    }

    /// <summary>
    /// Returns the vertical extent of the first collider found on the visual, checked in box,
    /// sphere, capsule order; a sphere yields its radius, not its diameter, and 0 comes back when
    /// none is present.
    /// </summary>
    private float GetHeight()
    {
        BoxCollider _boxCollider = (BoxCollider)pVisual.pGameObject.GetComponent(typeof(BoxCollider));
        if (_boxCollider != null)
        {
            return _boxCollider.size.y;
        }

        SphereCollider _sphereCollider = (SphereCollider)pVisual.pGameObject.GetComponent(typeof(SphereCollider));
        if (_sphereCollider != null)
        {
            return _sphereCollider.radius;
        }

        CapsuleCollider _capsuleCollider = (CapsuleCollider)pVisual.pGameObject.GetComponent(typeof(CapsuleCollider));
        if (_capsuleCollider != null)
        {
            return _capsuleCollider.height;
        }

        return 0.0f;
    }

    public void UpdateGround()
    {
        // Only missiles kept on the ground are adjusted; others fly free.
        if (sMissileInfo.eKeepType == stMissileInfo.e_KeepType.ground)
        {
            Vector3 v3Point = Vector3.zero;

            // CDefine.v3Temp and pNavMeshHit are shared static scratch values, so the sample must
            // be read right after this call.
            CDefine.v3Temp = m_pMove.vPosition;

            // Looks for the nearest navmesh point within 100 units in all areas.
            if (false != NavMesh.SamplePosition(CDefine.v3Temp, out CDefine.pNavMeshHit, 100.0f, NavMesh.AllAreas))
            {
                // Only lifts the missile: if it is already above the navmesh point, the height is
                // left alone.
                if (CDefine.v3Temp.y < CDefine.pNavMeshHit.position.y)
                    v3Point = CDefine.pNavMeshHit.position;
            }

            // Zero doubles as "no hit", so a navmesh point exactly at the origin is ignored.
            if (v3Point != Vector3.zero)
                m_pMove.vPosition.y = v3Point.y;
        }
    }

    /// <summary>
    /// Returns true while the missile is bouncing; the caller learns whether the position was moved
    /// this frame.
    /// </summary>
    public bool UpdateBound()
    {
        // The ray starts one collider height below the missile so it does not hit the missile's
        // own collider, and points straight down.
        Ray pRay = new Ray(this.m_pMove.vPosition + new Vector3(0.0f, -GetHeight(), 0.0f), Vector3.down);
        RaycastHit pHit;
        // Range is the current height plus 100, so the search reaches below zero height; the hit
        // result is not checked, and a miss leaves pHit empty.
        Physics.Raycast(pRay, out pHit, this.m_pMove.vPosition.y + 100);

        if (pHit.transform == null)
            return false;

        CDefine.DebugLog((this.m_pMove.vPosition.y) + "  :  " + pHit.point.y + " : " + pHit.transform.name);

        if (pHit.collider == null)
            return false;

        // The bounce starts only after the missile passes below the hit point; from then on it
        // continues each frame without that test.
        if (m_bBounding == false)
        {
            if (this.m_pMove.vPosition.y < pHit.point.y)
            {
                m_bBounding = true;
            }
        }

        if (!m_bBounding)
            return false;

        // Each axis advances by a fixed step times deltaTime; the y step also subtracts half of
        // CDefine.GT times deltaTime squared as a gravity term.
        m_pMove.vPosition.x = (30.0f * (Mathf.Cos(30.0f))) * Time.deltaTime + this.m_pMove.vPosition.x;
        m_pMove.vPosition.y = (30.0f * (Mathf.Sin(30.0f))) * Time.deltaTime - 0.5f * (CDefine.GT * Time.deltaTime * Time.deltaTime) + this.m_pMove.vPosition.y;
        m_pMove.vPosition.z = (30.0f * (Mathf.Sin(30.0f))) * Time.deltaTime + this.m_pMove.vPosition.z;

        return true;
    }

    public List<CManager>           lstManager
    {
        set { m_lstManager = value; }
        get { return m_lstManager; }
    }

    /// <summary>
    /// Returns null when no list has been given or the ID's integer value is past the end of the
    /// list.
    /// </summary>
    public CManager Manager(CManager.EManagerID eManagerID)
    {
        if (m_lstManager == null) return null;

        if ((int)eManagerID < m_lstManager.Count)
            return m_lstManager[(int)eManagerID];
        else
            return null;
    }
    

    /// <summary>
    /// Places the missile and its visual at v3Start and derives speed from the distance to
    /// v3EndPos: a distance of 10 and a duration of 2 give m_fPower = 5 units per second.
    /// </summary>
    public void CalcTime(Vector3 v3Start)
    {
        m_pVisual.pTransform.position = m_pMove.vPosition = m_v3StartPos = v3Start;

        m_fDistance = Vector3.Distance(m_v3StartPos, m_v3EndPos);
        m_fPower    = m_fDistance / (m_fDurationTime);

        // Aiming is skipped when either point is zero or both coincide, since LookRotation needs a
        // non-zero vector.
        if(m_v3StartPos != Vector3.zero && m_v3EndPos != Vector3.zero && m_v3EndPos - m_v3StartPos != Vector3.zero)
        {
            m_pMove.vRotation = Quaternion.LookRotation(m_v3EndPos - m_v3StartPos).eulerAngles;
            
            // The visual manager is fetched from the MI_START_INIT slot; the rotation is reset
            // before the new facing is applied.
            CVisualManager  pVisualManager  = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
            pVisualManager.ResetRotation(m_sVisualIndex);
            pVisualManager.SetRotation(m_sVisualIndex, m_pMove.vRotation);
        }
    }

    /// <summary>
    /// Maps progress to an eased value; at progress 0.5, NORMAL gives 0.5, ADD 0.25, ADD2 0.125,
    /// SUB 0.625 and SUB2 0.75.
    /// </summary>
    protected float GetVelocity()
    {
        float   fScaled = 0.0f;
        switch(m_sMissileInfo.eMissileLevelType)
        {
        case stMissileInfo.MISSILEVELTYPE.NORMAL:
            fScaled = m_fScaledTime;
            break;
        case stMissileInfo.MISSILEVELTYPE.ADD:
            fScaled = m_fScaledTime * m_fScaledTime;
            break;
        case stMissileInfo.MISSILEVELTYPE.SUB:
            // Ease-out that still ends at 1: at progress 1, 1 × (1.5 − 0.5) = 1.
            fScaled = m_fScaledTime * (1.5f - m_fScaledTime * 0.5f);
            break;

        case stMissileInfo.MISSILEVELTYPE.ADD2:
            fScaled = m_fScaledTime * m_fScaledTime * m_fScaledTime;
            break;
        case stMissileInfo.MISSILEVELTYPE.SUB2:
            // Stronger ease-out, also 1 at progress 1 and 0.75 at progress 0.5.
            fScaled = m_fScaledTime * (2.0f - m_fScaledTime);
            break;
        }

        // A level type not matched above leaves 0, which freezes curve-driven missiles at their
        // start weighting.
        return fScaled;
    }

    /// <summary>
    /// Returns the unit vector from _dir toward m_v3EndPos, for example from (0,0,0) to (3,0,4) it
    /// gives (0.6,0,0.8).
    /// </summary>
    protected Vector3 GetDirection(Vector3 _dir)
    {
        Vector3  vDirection = _dir;
        vDirection.x = m_v3EndPos.x - _dir.x;
        vDirection.z = m_v3EndPos.z - _dir.z;
        vDirection.y = m_v3EndPos.y - _dir.y;
        // When the point already equals the end, the input point itself is returned, so the result
        // is not a unit vector in that case.
        if (vDirection.x == 0.0f && vDirection.y == 0.0f && vDirection.z == 0.0f)
        {
            return _dir;
        }
        vDirection.Normalize();
        return vDirection;
    }

    /// <summary>
    /// Advances _pos by one frame of straight travel at m_fPower; with power 5 and deltaTime 0.02
    /// this is a 0.1-unit step.
    /// </summary>
    protected Vector3 GetCurPos(Vector3 _pos)
    {
        // The direction comes from the start point, not from _pos, so the heading stays fixed and
        // the missile continues past the end if not stopped by timing.
        Vector3 vDirection = GetDirection(m_v3StartPos);
        Vector3 v3CurPos = Vector3.zero;
        
        v3CurPos.x = _pos.x + vDirection.x * m_fPower * Time.deltaTime;
        v3CurPos.y = _pos.y + vDirection.y * m_fPower * Time.deltaTime;
        v3CurPos.z = _pos.z + vDirection.z * m_fPower * Time.deltaTime;
        
        return v3CurPos;
    }

    public void AddCollisionProcess(CCollisionProcess pCollisionProcess)
    {
        m_lstCollisionProcess.Add(pCollisionProcess);
    }

    public void EnableAllCollision(bool bValue)
    {
        for(int i = 0; i < m_lstCollisionProcess.Count; ++i)
        {
            m_lstCollisionProcess[i].EnableCollider(bValue);
        }
    }

    public float           fStartTime
    {
        set { this.m_fStartTime = value;}
        get { return m_fStartTime;}
    }

    public float           fEndTime
    {
        set { this.m_fEndTime = value;}
        get { return m_fEndTime;}
    }

    public float           fDurationTime
    {
        set { this.m_fDurationTime = value;}
        get { return m_fDurationTime;}
    }

    public float           fScaledTime
    {
        set { this.m_fScaledTime = value;}
        get { return m_fScaledTime;}
    }

    public float           fUpdateTime
    {
        set { this.m_fUpdateTime = value;}
        get { return m_fUpdateTime;}
    }

    public int             iIndex
    {
        set { this.m_iIndex = value;}
        get { return m_iIndex;}
    }

    public short            sVisualIndex
    {
        set { m_sVisualIndex = value; }
        get { return m_sVisualIndex; }
    }
    
    public int             iMissileIndex
    {
        set { this.m_iMissileIndex = value;}
        get { return m_iMissileIndex;}
    }

    public string strLaunchSound
    {
        set { m_strLaunchSound = value; }
        get { return m_strLaunchSound; }
    }

    public string strStartPosition
    {
        set { m_strStartPosition = value; }
        get { return m_strStartPosition; }
    }

    public Vector3         v3RelativePosition
    {
        set { this.m_v3RelativePosition = value;}
        get { return m_v3RelativePosition;}
    }

    public Vector3         v3AbsolutePosition
    {
        set { this.m_v3AbsolutePosition = value;}
        get { return m_v3AbsolutePosition;}
    }
    
    /// <summary>
    /// Write-only; subclasses read m_fPower directly, and a later CalcTime overwrites any value set
    /// here.
    /// </summary>
    public float           fPower
    {
        set { m_fPower = value; }
    }
    
    public int             iSkillIndex
    {
        set { m_iSkillIndex = value; }
        get { return m_iSkillIndex; }
    }
    
    public CMove           pMove
    {
        set { this.m_pMove = value;}
        get { return m_pMove;}
    }

    public CVisual         pVisual
    {
        set { this.m_pVisual = value;}
        get { return m_pVisual;}
    }

    public CVisual         pObjectShadowVisual
    {
        set { this.m_pObjectShadowVisual = value; }
        get { return m_pObjectShadowVisual; }
    }


    public stMissileInfo   sMissileInfo
    {
        set { this.m_sMissileInfo = value;}
        get { return m_sMissileInfo;}
    }

    public Vector3         v3StartPos
    {
        set { m_v3StartPos = value; }
        get { return m_v3StartPos; }
    }

    public Vector3         v3EndPos
    {
        set { m_v3EndPos = value; }
        get { return m_v3EndPos; }
    }

    public float           fDistance
    {
        set { m_fDistance = value; }
        get { return m_fDistance; }
    }

    public CUnit pUnit
    {
        set { m_pUnit = value; }
        get { return m_pUnit; }
    }

    public bool bBounding
    {
        set { m_bBounding = value; }
        get { return m_bBounding; } 
    }

    public float fHitTime
    {
        set { m_fHitTime = value; }
        get { return m_fHitTime; }
    }

    public CVisual pDangerMark
    {
        set { m_pDangerMark = value; }
        get { return m_pDangerMark; }
    }

    public bool bLaunchSound
    {
        set { m_bLaunchSound = value; }
        get { return m_bLaunchSound; }
    }

    public bool bLaunchEnable
    {
        set { m_bLaunchEnable = value; }
        get { return m_bLaunchEnable; }
    }

    public bool bSelfPosition
    {
        set { m_bSelfPosition = value; }
        get { return m_bSelfPosition; }
    }

    public float fWarningTime
    {
        set { m_fWarningTime = value; }
        get { return m_fWarningTime; }
    }
    
    public bool bWaring
    {
        set { m_bWarning = value; }
        get { return m_bWarning; }
    }


    public bool bSummonWaveMonster
    {
        set { m_bSummonWaveMonster = value; }
        get { return m_bSummonWaveMonster; }
    }

};



/****************************************************************************/

public class CMissileStraightXZ : CMissile
{
    public CMissileStraightXZ()
    {

    }
    /// <summary>
    /// Interpolates only x and z linearly with progress; y is left for other code such as
    /// UpdateGround.
    /// </summary>
    public override void Update()
    {
        // Start equal to end means there is nothing to interpolate, and the position stays as it
        // is.
        if(m_v3StartPos == m_v3EndPos)
        {
            return;
        }

        m_pMove.vPosition.x = m_v3StartPos.x + (m_v3EndPos.x - m_v3StartPos.x) * m_fScaledTime;
        m_pMove.vPosition.z = m_v3StartPos.z + (m_v3EndPos.z - m_v3StartPos.z) * m_fScaledTime;
    }
};


/****************************************************************************/

public class CMissileBezierXZ : CMissile
{
    /// <summary>
    /// A third point whose influence grows with the square of progress, bending the path sideways.
    /// </summary>
    Vector3 m_v3OffSet = Vector3.zero;

    public CMissileBezierXZ(Vector3 v3OffSet)
    {
        m_v3OffSet = v3OffSet;
    }

    public override void Update()
    {
        // Progress is halved before use: at progress 1, t = 0.5 and the weights are 0.75 for
        // start, 0.5 for end and 0.25 for the offset; at progress 0 the missile sits at the start.
        float t = m_fScaledTime * 0.5f;
        m_pMove.vPosition.x = m_v3StartPos.x * (1.0f - 2.0f * t * t * t) + m_v3EndPos.x * (2.0f * t - 2.0f * t * t) + m_v3OffSet.x * (t * t);
        m_pMove.vPosition.z = m_v3StartPos.z * (1.0f - 2.0f * t * t * t) + m_v3EndPos.z * (2.0f * t - 2.0f * t * t) + m_v3OffSet.z * (t * t);
    }
};


/****************************************************************************/

public class CMissileBezierTrajectoryXZ : CMissile
{
    float   m_fOffSet = 0.0f;
    /// <summary>
    /// Per-axis random displacements for the three inner control points; x uses slots 0 to 2 and z
    /// uses 6 to 8.
    /// </summary>
    float[] m_fRand = new float[9];

    public CMissileBezierTrajectoryXZ(float fOffSet)
    {
        m_fOffSet = fOffSet;

        for (int i = 0; i < 9; ++i)
        {
            // Random table indices 20 to 28, each drawn between −offset/2 and +offset/2.
            m_fRand[i] = CSingleton<CRandomTable>.Instance.GetRandom(20 + i, -(m_fOffSet / 2.0f), (m_fOffSet / 2.0f));
        }
    }

    public override void Update()
    {
        float fScaled = GetVelocity();

        // Squaring the eased progress makes the ground track lag early and catch up late: eased
        // 0.5 gives t = 0.25.
        float t = fScaled * fScaled;
        float _t = 1.0f - t;
        // Quartic Bernstein curve whose inner control points sit at 25, 50 and 75 percent of the
        // way along the straight line, each shifted by its random offset; t = 0 gives the start
        // and t = 1 the end.
        m_pMove.vPosition.x = (m_v3StartPos.x * _t * _t * _t * _t) + ((m_v3StartPos.x + (m_v3EndPos.x - m_v3StartPos.x) * 0.25f + m_fRand[0]) * 4.0f * t * _t * _t * _t) +
            ((m_v3StartPos.x + (m_v3EndPos.x - m_v3StartPos.x) * 0.5f + m_fRand[1]) * 6.0f * t * t * _t * _t) + ((m_v3StartPos.x + (m_v3EndPos.x - m_v3StartPos.x) * 0.75f + m_fRand[2]) * 4.0f * t * t * t * _t) + (m_v3EndPos.x * t * t * t * t);

        m_pMove.vPosition.z = (m_v3StartPos.z * _t * _t * _t * _t) + ((m_v3StartPos.z + (m_v3EndPos.z - m_v3StartPos.z) * 0.25f + m_fRand[6]) * 4.0f * t * _t * _t * _t) +
            ((m_v3StartPos.z + (m_v3EndPos.z - m_v3StartPos.z) * 0.5f + m_fRand[7]) * 6.0f * t * t * _t * _t) + ((m_v3StartPos.z + (m_v3EndPos.z - m_v3StartPos.z) * 0.75f + m_fRand[8]) * 4.0f * t * t * t * _t) + (m_v3EndPos.z * t * t * t * t);

        // Height is a straight line from start to end plus an arch −4(s−0.5)²+1 that is 0 at both
        // ends and 1 at the midpoint; an offset of 10 lifts the peak by 1.
        m_pMove.vPosition.y = m_v3StartPos.y + (m_v3EndPos.y - m_v3StartPos.y) * fScaled + ((-4.0f) * (fScaled - 0.5f) * (fScaled - 0.5f) + 1.0f) * m_fOffSet * 0.1f;
    }
};


/****************************************************************************/

public class CMissileStraight : CMissile
{
    public CMissileStraight()
    {
        
    }

    public override void Update()
    {
        // Straight travel at constant speed; the heading is fixed by the start and end points at
        // the time of the call.
        m_pMove.vPosition = GetCurPos(m_pMove.vPosition);
    }
};

/****************************************************************************/

public class CMissileTrajectory : CMissile
{
    /// <summary>
    /// Launch angle in degrees: its cosine scales ground speed and its sine scales the arch height.
    /// </summary>
    private float   m_fDegree = 0.0f;
    private float   m_fHeight = 0.0f;

    public CMissileTrajectory(float fDegree, float fHeight=1.0f)
    {
        m_fDegree = fDegree;
        m_fHeight = fHeight;
    }

    public override void Update()
    {
        float fScaled = GetVelocity();

        Vector3 vDirection = GetDirection(m_v3StartPos);

        // 3.14/180 converts degrees to radians; at 60 degrees the ground speed is about half of
        // m_fPower.
        m_pMove.vPosition.x = m_pMove.vPosition.x + vDirection.x * Mathf.Cos(m_fDegree * 3.14f / 180.0f) * m_fPower * Time.deltaTime;
        m_pMove.vPosition.z = m_pMove.vPosition.z + vDirection.z * Mathf.Cos(m_fDegree * 3.14f / 180.0f) * m_fPower * Time.deltaTime;
        // Height is the start-to-end line plus an arch peaking at the midpoint; with 30 degrees
        // and height 1 the peak adds about 5 × 0.5 = 2.5.
        m_pMove.vPosition.y = m_v3StartPos.y + (m_v3EndPos.y - m_v3StartPos.y) * fScaled + ((-4.0f) * (fScaled - 0.5f) * (fScaled - 0.5f) + 1.0f) * (m_fHeight * 5.0f) * Mathf.Sin(m_fDegree * 3.14f / 180.0f);
    }
};

/****************************************************************************/
public class CMissileBezier : CMissile
{
    float   m_fOffSet = 0.0f;
    float[] m_fRand = new float[9];

    public CMissileBezier(float fOffSet)
    {
        m_fOffSet = fOffSet;

        for (int i = 0; i < 9; ++i)
        {
            // Random table indices 29 to 37, each between −offset/2 and +offset/2; all nine are
            // used, three per axis.
            m_fRand[i] = CSingleton<CRandomTable>.Instance.GetRandom(29 + i, -(m_fOffSet / 2.0f), (m_fOffSet / 2.0f));
        }
    }

    public override void Update()
    {
        float fScaled = GetVelocity();

        // Unlike CMissileBezierTrajectoryXZ, eased progress is used directly, and all three axes
        // follow the quartic curve.
        float t = fScaled;
        float _t = 1.0f - t;
        m_pMove.vPosition.x = (m_v3StartPos.x * _t * _t * _t * _t) + ((m_v3StartPos.x + (m_v3EndPos.x - m_v3StartPos.x) * 0.25f + m_fRand[0]) * 4.0f * t * _t * _t * _t) +
            ((m_v3StartPos.x + (m_v3EndPos.x - m_v3StartPos.x) * 0.5f + m_fRand[1]) * 6.0f * t * t * _t * _t) + ((m_v3StartPos.x + (m_v3EndPos.x - m_v3StartPos.x) * 0.75f + m_fRand[2]) * 4.0f * t * t * t * _t) + (m_v3EndPos.x * t * t * t * t);

        m_pMove.vPosition.y = (m_v3StartPos.y * _t * _t * _t * _t) + ((m_v3StartPos.y + (m_v3EndPos.y - m_v3StartPos.y) * 0.25f + m_fRand[3]) * 4.0f * t * _t * _t * _t) +
            ((m_v3StartPos.y + (m_v3EndPos.y - m_v3StartPos.y) * 0.5f + m_fRand[4]) * 6.0f * t * t * _t * _t) + ((m_v3StartPos.y + (m_v3EndPos.y - m_v3StartPos.y) * 0.75f + m_fRand[5]) * 4.0f * t * t * t * _t) + (m_v3EndPos.y * t * t * t * t);

        m_pMove.vPosition.z = (m_v3StartPos.z * _t * _t * _t * _t) + ((m_v3StartPos.z + (m_v3EndPos.z - m_v3StartPos.z) * 0.25f + m_fRand[6]) * 4.0f * t * _t * _t * _t) +
            ((m_v3StartPos.z + (m_v3EndPos.z - m_v3StartPos.z) * 0.5f + m_fRand[7]) * 6.0f * t * t * _t * _t) + ((m_v3StartPos.z + (m_v3EndPos.z - m_v3StartPos.z) * 0.75f + m_fRand[8]) * 4.0f * t * t * t * _t) + (m_v3EndPos.z * t * t * t * t);
    }
};

/****************************************************************************/
public class CMissileBezierTrajectory : CMissile
{
    private float m_fDegree;

    public CMissileBezierTrajectory(float fDegree)
    {
        m_fDegree = fDegree;
    }

    /// <summary>
    /// Ground motion is straight at constant speed, while height follows a quadratic curve driven
    /// by eased progress.
    /// </summary>
    public override void Update()
    {
        float fScaled = GetVelocity();

        float t = fScaled;
        float _t = 1.0f - t;

        // GetCurPos also moves y, but that value is replaced below.
        m_pMove.vPosition = GetCurPos(m_pMove.vPosition);

        // With start height 0, distance 10 and 30 degrees, _y is about 5.
        float _y = m_v3StartPos.y + (m_fDistance * Mathf.Sin(m_fDegree * 3.14f / 180.0f));

        // At t = 0.5 with start and end heights 0 and _y = 5, the middle term gives 5 × 0.25 =
        // 1.25.
        m_pMove.vPosition.y = (m_v3StartPos.y * _t * _t) + ((m_v3StartPos.y + _y) * t * _t) + (m_v3EndPos.y * t * t);
    }
};



/****************************************************************************/

public class CMissileCluster : CMissile
{
    private float m_fOffSet;

    public CMissileCluster(float fOffSet)
    {
        m_fOffSet = fOffSet;
    }

    public override void Update()
    {
        float fScaled = GetVelocity();

        // Height arches by m_fOffSet at the midpoint of eased progress while ground travel is
        // cubic.
        m_pMove.vPosition.y = m_v3StartPos.y + (m_v3EndPos.y - m_v3StartPos.y) * fScaled + ((-4.0f) * (fScaled - 0.5f) * (fScaled - 0.5f) + 1.0f) * m_fOffSet;
        // Cubic weighting keeps the missile near its start while it rises: from x = 0 to 10, eased
        // 0.5 gives x = 1.25 as height reaches its peak.
        m_pMove.vPosition.x = m_v3StartPos.x + (m_v3EndPos.x - m_v3StartPos.x) * (fScaled * fScaled * fScaled);
        m_pMove.vPosition.z = m_v3StartPos.z + (m_v3EndPos.z - m_v3StartPos.z) * (fScaled * fScaled * fScaled);
    }
};


/****************************************************************************/
public class CMissileSpriral : CMissile
{
    private float m_fOffSet;

    public CMissileSpriral(float fOffSet)
    {
        m_fOffSet = fOffSet;
    }

    /// <summary>
    /// Moves straight, then adds a circular offset whose angle is progress × 1000 degrees, about
    /// 2.8 cycles over the full flight.
    /// </summary>
    public override void Update()
    {
        // The result becomes next frame's base, so each frame's offset is added on top of the
        // previous ones.
        m_pMove.vPosition = GetCurPos(m_pMove.vPosition);

        var angle = m_fScaledTime * 1000;

        m_pMove.vPosition.x += m_fOffSet * Mathf.Sin(3.14f / 180.0f * angle);

        // y and z both use the cosine, so they are always shifted by the same amount.
        m_pMove.vPosition.y += m_fOffSet * Mathf.Cos(3.14f / 180.0f * angle);

        m_pMove.vPosition.z += m_fOffSet * Mathf.Cos(3.14f / 180.0f * angle);
    }
};

/****************************************************************************/
public class CMissileArrowShower : CMissile
{
    private float m_fOffSet;

    public CMissileArrowShower(float fOffSet)
    {
        m_fOffSet = fOffSet;
    }

    /// <summary>
    /// The first half of eased progress rises straight up by m_fOffSet; the second half drops in a
    /// straight line from that top point to the end.
    /// </summary>
    public override void Update()
    {
        float fScale = GetVelocity();
        if (fScale <= 0.5f)
        {
            m_pMove.vPosition.x = m_v3StartPos.x;
            // Offset 10 and eased 0.25 put the missile 5 units above its start.
            m_pMove.vPosition.y = m_v3StartPos.y + ((m_fOffSet * fScale) / 0.5f);
            m_pMove.vPosition.z = m_v3StartPos.z;
        }
        else
        {
            // Rescales 0.5 to 1 onto 0 to 1, so the descent starts at the apex and ends exactly at
            // the end point.
            float fScale2 = (fScale - 0.5f) / 0.5f;
            float fOffPos = m_v3StartPos.y + m_fOffSet;
            m_pMove.vPosition.x = m_v3StartPos.x + (m_v3EndPos.x - m_v3StartPos.x) * fScale2;
            m_pMove.vPosition.y = fOffPos + (m_v3EndPos.y - fOffPos) * fScale2;
            m_pMove.vPosition.z = m_v3StartPos.z + (m_v3EndPos.z - m_v3StartPos.z) * fScale2;
        }
    }
};

/****************************************************************************/
public class CMissileBoomerang : CMissile
{
    float   m_fOffSet = 0.0f;
    float[] m_fRand = new float[9];

    public CMissileBoomerang(float fOffSet)
    {
        m_fOffSet = fOffSet;

        for (int i = 0; i < 9; ++i)
        {
            // Random table indices 38 to 46; only the first three are read, as the x, y and z of
            // the turning point.
            m_fRand[i] = CSingleton<CRandomTable>.Instance.GetRandom(38 + i, -(m_fOffSet / 2.0f), (m_fOffSet / 2.0f));
        }
    }
    /// <summary>
    /// Two Catmull-Rom segments: the first half of eased progress runs from the start to the random
    /// turning point, the second from there to the end.
    /// </summary>
    public override void Update()
    {
        float fScaled = GetVelocity();

        if (fScaled <= 0.5f)
        {
            // First segment control points are (start, start, turn, end); at t1 = 0 the D1 weight
            // is 1 (start) and at t1 = 1 the D2 weight is 1 (turning point).
            float t1 = fScaled / 0.5f;

            m_pMove.vPosition.x = m_v3StartPos.x * D0(t1) + m_v3StartPos.x * D1(t1) + m_fRand[0] * D2(t1) + m_v3EndPos.x * D3(t1);
            m_pMove.vPosition.y = m_v3StartPos.y * D0(t1) + m_v3StartPos.y * D1(t1) + m_fRand[1] * D2(t1) + m_v3EndPos.y * D3(t1);
            m_pMove.vPosition.z = m_v3StartPos.z * D0(t1) + m_v3StartPos.z * D1(t1) + m_fRand[2] * D2(t1) + m_v3EndPos.z * D3(t1);
        }
        else
        {
            // Second segment uses (turn, turn, end, end); at t2 = 1 the D2 weight is 1, so the
            // missile ends on the end point.
            float t2 = (fScaled - 0.5f) / 0.5f;

            m_pMove.vPosition.x = m_fRand[0] * D0(t2) + m_fRand[0] * D1(t2) + m_v3EndPos.x * D2(t2) + m_v3EndPos.x * D3(t2);
            m_pMove.vPosition.y = m_fRand[1] * D0(t2) + m_fRand[1] * D1(t2) + m_v3EndPos.y * D2(t2) + m_v3EndPos.y * D3(t2);
            m_pMove.vPosition.z = m_fRand[2] * D0(t2) + m_fRand[2] * D1(t2) + m_v3EndPos.z * D2(t2) + m_v3EndPos.z * D3(t2);
        }
    }

    /// <summary>
    /// D0 to D3 are the Catmull-Rom basis weights; they always add up to 1, so each position is a
    /// weighted mix of the control points.
    /// </summary>
    float D0(float t)
    {
        return ((-t + (2.0f * (t * t)) - (t * t * t)) / 2.0f);
    }

    float D1(float t)
    {
        return ((2 - (5 * t * t) + (3 * (t * t * t))) / 2.0f);
    }

    float D2(float t)
    {
        return ((t + 4 * (t * t) - 3 * (t * t * t)) / 2.0f);
    }

    float D3(float t)
    {
        return ((-(t * t) + t * t * t) / 2.0f);
    }
};

/****************************************************************************/
public class CMissileGuid : CMissile
{
    private float   m_fDegree;

    /// <summary>
    /// Index of the unit to chase in the unit manager; −1 by default.
    /// </summary>
    private int     m_iUnitIndex = -1;

    /// <summary>
    /// Current heading, turned gradually toward the target; zero means not yet initialized.
    /// </summary>
    private Vector3 m_v3Direction = Vector3.zero;

    public CMissileGuid(float fDegree, int iUnitIndex)
    {
        m_fDegree = fDegree;
        m_iUnitIndex = iUnitIndex;
    }

    public override void Update()
    {
        CUnitManager    pUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit pUnit = pUnitManager.GetUnit(m_iUnitIndex);
        // If the unit is gone, the last known end position stays as the target.
        if (pUnit != null)
        {
            m_v3EndPos = pUnit.pMove.vPosition;
        }
        
        Vector3 vDirection = GetDirection(m_pMove.vPosition);
        
        // The first frame takes the target direction directly so the slerp below starts from a
        // real heading.
        if (m_v3Direction == Vector3.zero)
        {
            m_v3Direction = vDirection;
        }
        // Turn rate is degree × deltaTime, clamped by Slerp to 1: at 60 degrees and 0.02 s per
        // frame the fraction is 1.2, so the heading snaps fully onto the target.
        m_v3Direction = Vector3.Slerp(m_v3Direction, vDirection, Time.deltaTime * m_fDegree);

        // Only x and z move, at m_fPower scaled by the cosine of the angle; height is untouched.
        m_pMove.vPosition.x = m_pMove.vPosition.x + m_v3Direction.x * Mathf.Cos(m_fDegree * 3.14f / 180.0f) * m_fPower * Time.deltaTime;
        m_pMove.vPosition.z = m_pMove.vPosition.z + m_v3Direction.z * Mathf.Cos(m_fDegree * 3.14f / 180.0f) * m_fPower * Time.deltaTime;
    }
};

/****************************************************************************/
public class CMissileFollow : CMissile
{
    private int m_iUnitIndex = -1;

    public CMissileFollow(int iUnitIndex)
    {
        m_iUnitIndex = iUnitIndex;
    }

    /// <summary>
    /// Pins x and z to the followed unit each frame, keeping the last known spot if the unit is
    /// gone; height is left as is.
    /// </summary>
    public override void Update()
    {
        CUnitManager    pUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit pUnit = pUnitManager.GetUnit(m_iUnitIndex);
        if (pUnit != null)
        {
            m_v3EndPos = pUnit.pMove.vPosition;
        }

        m_pMove.vPosition.x = m_v3EndPos.x;
        m_pMove.vPosition.z = m_v3EndPos.z;
    }
};

/****************************************************************************/
public class CMissileTurnGuidUnit : CMissile
{
    /// <summary>
    /// Set once the target is reached; later calls keep fEndTime at 0.
    /// </summary>
    private bool m_bDestory = false;
    private bool m_bTurned = false;

    private float m_fDegree;
    private float m_fAccel = 0.0f;

    private int m_iUnitIndex = -1;

    /// <summary>
    /// Time when the launch phase last ran; the slow-turn window below is measured from it.
    /// </summary>
    private float m_fWaitTime = 1.0f;

    private Vector3 m_v3Direction = Vector3.zero;

    /// <summary>
    /// Launch-phase length measured from the start point; 5 units unless a positive distance is
    /// given.
    /// </summary>
    private float m_fAttackDist = 5.0f;

    public CMissileTurnGuidUnit(float fDegree, int iUnitIndex, float fDistance)
    {
        m_fDegree = fDegree;
        m_iUnitIndex = iUnitIndex;

        if (fDistance > 0.0f)
        {
            m_fAttackDist = fDistance;
        }
    }

    /// <summary>
    /// Flies straight out until m_fAttackDist from the start, then homes on the unit: slowly for
    /// one second, then with growing turn rate and speed.
    /// </summary>
    public override void Update()
    {
        if (m_bDestory)
        {
            this.fEndTime = 0.0f;
        }

        //마지막 유닛 방향으로 우선 간다.
        if (!m_bTurned && Vector3.Distance(v3StartPos, m_pMove.vPosition) < m_fAttackDist)
        {
            // During launch the missile keeps the start height while stepping along the fixed
            // start-to-end heading.
            Vector3 v3 = GetCurPos(m_pMove.vPosition);
            v3.y = this.v3StartPos.y;
            m_pMove.vPosition = v3;

            // Refreshed every launch frame, so the one-second window below begins when the missile
            // leaves launch range.
            m_fWaitTime = Time.time;
            // Keeps the missile alive for three seconds past the latest launch frame.
            this.fEndTime = Time.time + 3.0f;
        }
        else
        {
            // Latched so the missile never returns to the launch phase, even if it comes back
            // within range of its start.
            m_bTurned = true;

            CUnitManager    pUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
            CUnit pUnit = pUnitManager.GetUnit(m_iUnitIndex);
            if (pUnit != null)
            {
                m_v3EndPos = pUnit.pMove.vPosition;
            }

            Vector3 vDirection = GetDirection(m_pMove.vPosition);

            if (m_v3Direction == Vector3.zero)
            {
                m_v3Direction = vDirection;
            }

            // For the first second after launch, the turn fraction is just deltaTime and the speed
            // is only the cosine of the angle, without m_fPower.
            if (Time.time - m_fWaitTime < 1.0f)
            {
                m_v3Direction = Vector3.Slerp(m_v3Direction, vDirection, Time.deltaTime);

                m_pMove.vPosition.x = m_pMove.vPosition.x + m_v3Direction.x * Mathf.Cos(m_fDegree * 3.14f / 180.0f) * Time.deltaTime;
                m_pMove.vPosition.z = m_pMove.vPosition.z + m_v3Direction.z * Mathf.Cos(m_fDegree * 3.14f / 180.0f) * Time.deltaTime;
            }
            else
            {
                // Grows by 0.005 per call, not per second: after 100 frames it adds 0.5 both to
                // the turn fraction and to the speed.
                m_fAccel += 0.005f;
                m_v3Direction = Vector3.Slerp(m_v3Direction, vDirection, Time.deltaTime + m_fAccel);

                m_pMove.vPosition.x = m_pMove.vPosition.x + m_v3Direction.x * Mathf.Cos(m_fDegree * 3.14f / 180.0f) * (m_fPower + m_fAccel) * Time.deltaTime;
                m_pMove.vPosition.z = m_pMove.vPosition.z + m_v3Direction.z * Mathf.Cos(m_fDegree * 3.14f / 180.0f) * (m_fPower + m_fAccel) * Time.deltaTime;
            }

            // Within 1 unit on the ground plane of the target, the missile flags itself and sets
            // fEndTime to 0.
            if (CDefine.GetDistance2D(m_pMove.vPosition, m_v3EndPos) < 1.0f)
            {
                m_bDestory = true;
                this.fEndTime = 0.0f;
            }
        }
    }
};
/****************************************************************************/
