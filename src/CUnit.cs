/*
 * Holds the runtime state of one unit in play, whether the player's character, a monster or
 * another kind, and turns its commands into animator state changes. InitUnit fills combat stats
 * from card data for monster-like units, and scales them by round on infinity maps. InitCollision
 * collects the collider components under pVisual and binds them to this unit. The action methods
 * (Attack, DashStart, Roll, AttackReady and others) check death, stop, input and current animation
 * flags before they switch the animator. The navigation wrappers forward to CAnimatorMonster.
 * eUnitType, pUnitInfo and lUserSeq must be set before InitUnit, and pVisual must be set before
 * InitCollision.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plain class with no base type. It reaches scene objects through pVisual and the game's managers
/// through Manager(), which returns null when no CGamePlay instance exists.
/// </summary>
public class CUnit
{
    // Level keys of stCharacterInfo.dicStatus.
    public static class e_Tier
    {
        public const byte mob = 1;
    }

    /// <summary>
    /// InitUnit branches on this value. user looks up its CUser; monster, mercenary and Object take
    /// their stats from sCardInfo; Npc and Pet only get a fresh CMove.
    /// </summary>
    public enum e_UnitType
    {
        user,
        monster,
        mercenary,
        Object,
        Npc,
        Pet,
    }

    #region private var.
    /// <summary>
    /// Read by DashStart on the target unit and stored as the player's dash target.
    /// </summary>
    int m_iIndex;
    /// <summary>
    /// Key passed to CUserControl.GetUser in InitUnit, so it must be assigned before InitUnit runs
    /// for a user unit.
    /// </summary>
    long m_lUserSeq;
    CUser m_pUser;
    /// <summary>
    /// pPlayerInfo and pMonsterInfo cast this field directly, so its concrete type must match
    /// eUnitType.
    /// </summary>
    CUnitInfo m_pUnitInfo;
    /// <summary>
    /// Most animation wrappers below return a default or do nothing when this is null.
    /// </summary>
    CAnimatorController m_pAnimatorController;
    /// <summary>
    /// Read directly only for height and radius; the other navigation calls go through the monster
    /// animator.
    /// </summary>
    NavMeshAgent m_pNavMeshAgent;
    bool m_bIsFocused;

    bool m_bAnimatorLoaded;

    short m_sVisualIndex;
    e_UnitType m_eUnitType;
    public short sText;

    CVisual m_pVisual;
    CMove m_pMove;

    float m_fSpawnTime;
    
    /// <summary>
    /// Motion length that Attack compares against fDoMotionTime scaled by animator speed to find
    /// the combo windows.
    /// </summary>
    public float fEndMotionTime;
    /// <summary>
    /// Elapsed motion time for the current attack; see fEndMotionTime.
    /// </summary>
    public float fDoMotionTime;

    /// <summary>
    /// Dropped in OnDestroy along with pMove.
    /// </summary>
    CVisual m_pDangerMark;
    CVisual m_pObjectShadowVisual;
    
    /// <summary>
    /// Emptied in OnDestroy; nothing in this class adds to it.
    /// </summary>
    public List<CTriggerAfterEffect.cAfterEffect> lstAfterEffect = new List<CTriggerAfterEffect.cAfterEffect>();
    #endregion

    #region public function.
    /// <summary>
    /// Releases references and per-unit data. pVisual and the collision list are left untouched.
    /// </summary>
    public void OnDestroy()
    {
        m_pMove = null;
        m_pDangerMark = null;

        // This must run before pUnitInfo is nulled, because pMonsterInfo casts m_pUnitInfo. Only
        // the monster type clears skills, not mercenary or Object.
        if (m_eUnitType == e_UnitType.monster)
            pMonsterInfo.ClearMonsterSkill();

        // pUnitInfo is told to clean up first and is then released, so later property reads return
        // null.
        pUnitInfo.OnDestroy();
        pUnitInfo = null;
        lstAfterEffect.Clear();
    }

    public int iIndex
    {
        get { return m_iIndex; }
        set { m_iIndex = value; }
    }

    public long lUserSeq
    {
        get { return m_lUserSeq; }
        set { m_lUserSeq = value; }
    }

    public short sVisualIndex
    {
        get { return m_sVisualIndex; }
        set { m_sVisualIndex = value; }
    }

    /// <summary>
    /// Always replaces pMove. With bCreateUser false, current HP and max HP are kept and only
    /// attack, defence and speeds are refreshed, so a re-init does not heal the unit.
    /// </summary>
    public void InitUnit(bool bCreateUser = true)
    {
        m_pMove = new CMove();

        switch (m_eUnitType)
        {
            case e_UnitType.user:
                {
                    // The user's CUser is found through the client's user control by lUserSeq. Its
                    // stat points are reset only when the lookup succeeds.
                    CUserControl pUserControl = (CUserControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_USER_CONTROL);
                    m_pUser = pUserControl.GetUser(m_lUserSeq);

                    if (m_pUser != null)
                        m_pUser.pUserInfo.ResetStatsPoint();
                }
                break;
            case e_UnitType.monster:
            case e_UnitType.mercenary:
            case e_UnitType.Object:
                {
                    // All three monster-like types read the currently selected map to choose how
                    // stats are scaled, so pUnitInfo must be a CMonsterInfo for them.
                    CMapControl pMapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);

                    stMapInfo stMapInfo = pMapControl.GetMapInfo(CSingleton<CClient>.Instance.pGameMode.iSelectMap);

                    switch (stMapInfo.eType)
                    {
                        // On every map type other than infinity, the unit gets its card's base
                        // values unchanged.
                        default:
                            {
                                // HP and max HP are assigned together, so a newly created unit
                                // starts at full health.
                                if (bCreateUser)
                                    pUnitInfo.fMaxHP = pUnitInfo.fHP = sCardInfo.fHP;
                                pUnitInfo.fAttack = sCardInfo.fAttack;
                            }
                            break;
                        case stMapInfo.e_Type.infinity:
                            {
                                // Without a CGamePlay instance, HP and attack are not touched on
                                // infinity maps, but defence and speeds below are still set.
                                if (CSingletonMono<CGamePlay>.Instance != null)
                                {
                                    CMapManager pMapManager = (CMapManager)CSingletonMono<CGamePlay>.Instance.Manager(CManager.EManagerID.MI_MAP_MANAGER);
                                    // Cards with these two indices keep their base values on
                                    // infinity maps; every other card is scaled by the round.
                                    if (sCardInfo.iIndex == 1 || sCardInfo.iIndex == 8)
                                    {
                                        if (bCreateUser)
                                            pUnitInfo.fMaxHP = pUnitInfo.fHP = sCardInfo.fHP;
                                        pUnitInfo.fAttack = sCardInfo.fAttack;
                                    }
                                    else
                                    {
                                        // Growth is linear in the round. With base HP 100, round 3
                                        // and an infinity HP factor of 0.1, HP becomes 100 + 100 ×
                                        // 3 × 0.1 = 130.
                                        if (bCreateUser)
                                            pUnitInfo.fMaxHP = pUnitInfo.fHP = sCardInfo.fHP + (sCardInfo.fHP * pMapManager.GetRound() * pMapManager.GetInfinityHP());
                                        // Attack uses the same formula with its own factor. With
                                        // base 20, round 3 and factor 0.05, attack becomes 20 + 20
                                        // × 3 × 0.05 = 23.
                                        pUnitInfo.fAttack = sCardInfo.fAttack + (sCardInfo.fAttack * pMapManager.GetRound() * pMapManager.GetInfinityAttack());
                                    }
                                }
                            }
                            break;
                    }

                    // Defence and both movement speeds are always taken straight from the card,
                    // whatever the map type and whatever bCreateUser is.
                    pUnitInfo.fDeffence = sCardInfo.fDefence;
                    pMonsterInfo.fSpeedMS = sCardInfo.fSpeedMS;
                    pMonsterInfo.fRunSpeedMS = sCardInfo.fRunSpeedMS;
                }
                break;
        }
    }

    public CUser pUser
    {
        get { return m_pUser; }
        set { m_pUser = value; }
    }

    public CUnitInfo pUnitInfo
    {
        get { return m_pUnitInfo; }
        set { m_pUnitInfo = value; }
    }

    /// <summary>
    /// Direct cast: it returns null when no info is set and throws if the info is not a
    /// CPlayerInfo.
    /// </summary>
    public CPlayerInfo pPlayerInfo
    {
        get
        {
            return (CPlayerInfo)m_pUnitInfo;
        }
    }

    /// <summary>
    /// Direct cast: it returns null when no info is set and throws if the info is not a
    /// CMonsterInfo.
    /// </summary>
    public CMonsterInfo pMonsterInfo
    {
        get
        {
            return (CMonsterInfo)m_pUnitInfo;
        }
    }

    public CAnimatorController pAnimatorController
    {
        get { return m_pAnimatorController; }
        set { m_pAnimatorController = value; }
    }

    public NavMeshAgent pNavMeshAgent
    {
        get { return m_pNavMeshAgent; }
        set { m_pNavMeshAgent = value; }
    }

    /// <summary>
    /// Direct cast of the shared controller. The null checks in the wrappers below only cover a
    /// missing controller, not a controller of another type.
    /// </summary>
    public CAnimatorUser GetAnimatorUser()
    {
        return (CAnimatorUser)m_pAnimatorController;
    }

    public CAnimatorMonster GetAnimatorMonster()
    {
        return (CAnimatorMonster)m_pAnimatorController;
    }

    /// <summary>
    /// Only user units have character info. Other units, or a user with no player info, get a newly
    /// constructed stCharacterInfo, so callers never see null here.
    /// </summary>
    public stCharacterInfo sCharacterInfo
    {
        get
        {
            if (eUnitType == e_UnitType.user)
            {
                if (pPlayerInfo != null)
                    return pPlayerInfo.sCharacterInfo;
            }
            return new stCharacterInfo();
        }
    }

    /// <summary>
    /// The mirror of sCharacterInfo. Only non-user units read card info; users get a newly
    /// constructed stCardInfo, so fields such as fModelSize come from that fresh value.
    /// </summary>
    public stCardInfo sCardInfo
    {
        get
        {
            if (eUnitType != e_UnitType.user)
            {
                if (pMonsterInfo != null)
                    return pMonsterInfo.sCardInfo;
            }
            return new stCardInfo();
        }
    }

    public CVisual pVisual
    {
        get { return m_pVisual; }
        set { m_pVisual = value; }
    }

    public CVisual pObjectShadowVisual
    {
        get { return m_pObjectShadowVisual; }
        set { m_pObjectShadowVisual = value; }
    }

    public CMove pMove
    {
        get { return m_pMove; }
        set { m_pMove = value; }
    }

    public bool bIsFocused
    {
        get { return m_bIsFocused; }
        set { m_bIsFocused = value; }
    }

    public CVisual pDangerMark
    {
        get { return m_pDangerMark; }
        set { m_pDangerMark = value; }
    }

    public e_UnitType eUnitType
    {
        get { return m_eUnitType; }
        set { m_eUnitType = value; }
    }

    public bool bAnimatorLoaded
    {
        get { return m_bAnimatorLoaded; }
        set { m_bAnimatorLoaded = value; }
    }

    public float fSpawnTime
    {
        get { return m_fSpawnTime; }
        set { m_fSpawnTime = value; }
    }

    /// <summary>
    /// InitCollision fills this list. Every lookup below scans it linearly, and one part can appear
    /// many times.
    /// </summary>
    protected List<CCollisionProcess> m_lstCollisionProcess = new List<CCollisionProcess>();
    public List<CCollisionProcess> lstCollisionProcess
    {
        get { return m_lstCollisionProcess; }
    }

    void AddCollisionProcess(CCollisionProcess pCollisionProcess)
    {
        m_lstCollisionProcess.Add(pCollisionProcess);
    }

    /// <summary>
    /// 해당 Unit의 Collide process를 Enable시킨다.
    /// </summary>
    public void EnableCollision(CCollisionProcess.e_CollisionPart ePart, bool bValue, int iSwitchCondition = 0)
    {
        // Applies to every collider tagged with ePart, not only the first one, and passes
        // iSwitchCondition through unchanged.
        for (int i = 0; i < m_lstCollisionProcess.Count; ++i)
        {
            if (m_lstCollisionProcess[i].COLLISION_PART == ePart)
            {
                m_lstCollisionProcess[i].EnableCollider(bValue , iSwitchCondition);
            }
        }
    }

    /// <summary>
    /// 충돌체의 활성상태 반환
    /// </summary>
    public bool IsEnableCollision(CCollisionProcess.e_CollisionPart ePart)
    {
        // Reports only the first collider with ePart, and returns false when the unit has none.
        for (int i = 0; i < m_lstCollisionProcess.Count; ++i)
        {
            if (m_lstCollisionProcess[i].COLLISION_PART == ePart)
            {
                return m_lstCollisionProcess[i].IsEnableCollider();
            }
        }
        return false;
    }
    
    /// <summary>
    /// Returns the first collider tagged with ePart, or null.
    /// </summary>
    public CCollisionProcess GetCCollisionProcess(CCollisionProcess.e_CollisionPart ePart)
    {
        for (int i = 0; i < m_lstCollisionProcess.Count; ++i)
            if(m_lstCollisionProcess[i].COLLISION_PART == ePart)
                return m_lstCollisionProcess[i];

        return null;
    }

    /// <summary>
    /// Matches on the component's GameObject name and returns the first hit, or null.
    /// </summary>
    public CCollisionProcess GetCCollisionProcess(string strName)
    {
        for (int i = 0; i < m_lstCollisionProcess.Count; ++i)
            if (m_lstCollisionProcess[i].name == strName)
                return m_lstCollisionProcess[i];

        return null;
    }

    /// <summary>
    /// Turns ePart on and every other part off, except WEAPON, which keeps its state. For BODY this
    /// gives body on, weak points off, and weapons unchanged.
    /// </summary>
    public void EnableOnOneHitCollision(CCollisionProcess.e_CollisionPart ePart)
    {
        for (int i = 0; i < m_lstCollisionProcess.Count; ++i)
        {
            if (m_lstCollisionProcess[i].COLLISION_PART == ePart)
            {
                m_lstCollisionProcess[i].EnableCollider(true, 0);
            }
            else if (m_lstCollisionProcess[i].COLLISION_PART != CCollisionProcess.e_CollisionPart.WEAPON)
            {
                m_lstCollisionProcess[i].EnableCollider(false, 0);
            }
        }
    }

    /// <summary>
    /// Unlike EnableOnOneHitCollision, this also switches weapon colliders.
    /// </summary>
    public void EnableAllCollision(bool bValue)
    {
        for (int i = 0; i < m_lstCollisionProcess.Count; ++i)
            m_lstCollisionProcess[i].EnableCollider(bValue, 0);
    }

    /// <summary>
    /// 충돌시 처리할 스킬의 인덱스를 설정해준다.
    /// </summary>
    public void SetCollisionSkillIndex(CCollisionProcess.e_CollisionPart ePart, int iSkillIndex)
    {
        // Every collider with ePart gets the same skill index, which its collision handling then
        // uses.
        for (int i = 0; i < m_lstCollisionProcess.Count; ++i)
        {
            if (m_lstCollisionProcess[i].COLLISION_PART == ePart)
            {
                m_lstCollisionProcess[i].SetSkillIndex(iSkillIndex);
            }
        }
    }

    /// <summary>
    /// Rebuilds the collider list from the current visual, so it must run again whenever pVisual
    /// changes.
    /// </summary>
    public void InitCollision()
    {
        // Clearing first keeps repeated calls from adding the same colliders twice.
        m_lstCollisionProcess.Clear();
        // Fetched up front; it is null when no CGamePlay instance exists.
        CCameraManager pCameraManager = (CCameraManager)Manager(CManager.EManagerID.MI_CAMERA_MANAGER);

        List<CCollisionProcess> tempLstCollisionProcess = new List<CCollisionProcess>();
        // Passing true also collects colliders on inactive children, so parts that are hidden now
        // are still registered.
        CCollisionProcess[] arrCollisionProcess = pVisual.pGameObject.GetComponentsInChildren<CCollisionProcess>(true);
        tempLstCollisionProcess.AddRange(arrCollisionProcess);

        // For the player's unit, every part except WEAPON is treated as BODY, and all damage
        // percentages are set to zero.
        if (eUnitType == CUnit.e_UnitType.user)
        {
            foreach (CCollisionProcess pCollisionProcess in tempLstCollisionProcess)
            {
                if (pCollisionProcess.COLLISION_PART != CCollisionProcess.e_CollisionPart.WEAPON)
                    pCollisionProcess.COLLISION_PART = CCollisionProcess.e_CollisionPart.BODY;
                pCollisionProcess.DAMAGE_PERCENT = 0;
            }
        }

        // Every collider is bound back to this unit before it is stored, so its hit handling can
        // find the owner.
        foreach (CCollisionProcess pCollisionProcess in tempLstCollisionProcess)
        {
            // Weak-point parts are turned into BODY before registration.
            if (pCollisionProcess.COLLISION_PART == CCollisionProcess.e_CollisionPart.WEAK_POINT)
                pCollisionProcess.COLLISION_PART = CCollisionProcess.e_CollisionPart.BODY;

            pCollisionProcess.SetUnit(this);
            // Clears any missile link; colliders gathered here belong to the unit itself.
            pCollisionProcess.SetMissile(null);
            AddCollisionProcess(pCollisionProcess);

            if (pCollisionProcess.COLLISION_PART == CCollisionProcess.e_CollisionPart.WEAK_POINT)
            {
                UISprite uiSprite = (UISprite)pCollisionProcess.gameObject.GetComponentInChildren(typeof(UISprite));
                if (uiSprite == null)
                {
                    GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/ring_weak_point_set"));
                    if (gameObject.GetComponent(typeof(UIPanel)) == null)
                        gameObject.AddComponent(typeof(UIPanel));
                    gameObject.transform.parent = pCollisionProcess.transform;
                    gameObject.transform.localPosition = Vector3.zero;
                    gameObject.transform.localRotation = Quaternion.identity;
                    if (sCardInfo.fWeekUISize != 0)
                        gameObject.transform.localScale = Vector3.one * sCardInfo.fWeekUISize;
                    else
                        gameObject.transform.localScale = Vector3.one;

                    float fTickness = pCollisionProcess.WEEK_THICKNESS;
                    if (fTickness <= 0)
                        fTickness = 0.1f;
                    gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x, gameObject.transform.localScale.y, fTickness);

                    CRotationToCamera pRotationToCamera = (CRotationToCamera)gameObject.GetComponent(typeof(CRotationToCamera));
                    if (pRotationToCamera == null)
                    {
                        pRotationToCamera = (CRotationToCamera)gameObject.AddComponent(typeof(CRotationToCamera));
                        pRotationToCamera.lookingCamera = pCameraManager.GetCamera(CCameraManager.E_CAMERA.CAMERA_MAIN);
                    }
                    uiSprite = (UISprite)gameObject.GetComponentInChildren(typeof(UISprite));
                    uiSprite.enabled = false;
                }
            }
        }

        // This order matters. The first call turns BODY on and other non-weapon parts off, but
        // leaves WEAPON alone, so the second call is what turns weapons off. The result is that
        // only the body is live.
        EnableOnOneHitCollision(CCollisionProcess.e_CollisionPart.BODY);
        EnableCollision(CCollisionProcess.e_CollisionPart.WEAPON, false);
    }

    /// <summary>
    /// Shows or hides every UISprite under each WEAK_POINT collider, including sprites nested
    /// deeper in its children.
    /// </summary>
    public void EnableWeekPoint(bool bValue)
    {
        for (int i = 0; i < m_lstCollisionProcess.Count; ++i)
        {
            if (m_lstCollisionProcess[i].COLLISION_PART == CCollisionProcess.e_CollisionPart.WEAK_POINT)
            {
                CCollisionProcess pCollisionProcess = m_lstCollisionProcess[i];
                if (pCollisionProcess == null)
                    continue;

                Component[] aUiSprite = pCollisionProcess.GetComponentsInChildren(typeof(UISprite));
                for (int j = 0; j < aUiSprite.Length; ++j)
                {
                    UISprite uiSprite = (UISprite)aUiSprite[j];
                    uiSprite.enabled = bValue;
                }
            }
        }
    }

    /// <summary>
    /// Does nothing when no animator controller is attached. bSkillMotion goes to the controller
    /// unchanged.
    /// </summary>
    public void SetAnimState(int iState, bool bSkillMotion = false)
    {
        if (m_pAnimatorController == null)
            return;
        
        m_pAnimatorController.SetAnimState(iState, bSkillMotion);
    }

    public void SetAnimState(CAnimatorController.e_State eState, bool bSkillMotion = false)
    {
        SetAnimState((int)eState, bSkillMotion);
    }

    /// <summary>
    /// A missing controller is ignored, just as in SetAnimState.
    /// </summary>
    public void SetAnimSubState(float fState = 0.0f)
    {
        if (m_pAnimatorController == null)
            return;

        m_pAnimatorController.SetAnimSubState(fState);
    }

    /// <summary>
    /// Returns 0 without a controller. Roll divides by this value to time its mage effects.
    /// </summary>
    public float GetAnimSpeed()
    {
        if (m_pAnimatorController == null)
            return 0;

        return m_pAnimatorController.GetSpeed();
    }

    /// <summary>
    /// SetMoveSpeed, SetMoveX and SetMoveZ only reach a CAnimatorUser; they are no-ops when no
    /// controller is set.
    /// </summary>
    public void SetMoveSpeed(float fValue)
    {
        if (GetAnimatorUser() == null)
            return;

        GetAnimatorUser().SetMoveSpeed(fValue);
    }

    public void SetMoveX(float fValue)
    {
        if (GetAnimatorUser() == null)
            return;

        GetAnimatorUser().SetMoveX(fValue);
    }

    public void SetMoveZ(float fValue)
    {
        if (GetAnimatorUser() == null)
            return;

        GetAnimatorUser().SetMoveZ(fValue);
    }

    /// <summary>
    /// 현재 모션에 따른 애니메이터의 속도값을 다시 계산한다.
    /// </summary>
    public void SetUserCurrentMotionSpeed(CAnimatorController.e_State eNextState = CAnimatorController.e_State.None)
    {
        if (GetAnimatorUser() == null)
            return;

        GetAnimatorUser().SetUserCurrentMotionSpeed(eNextState);
    }

    /// <summary>
    /// ChangeStatsMonster calls this after a speed stat changes, so the animation rate follows the
    /// new value.
    /// </summary>
    public void SetMonsterCurrentMotionSpeed(CAnimatorController.e_State eNextState = CAnimatorController.e_State.None)
    {
        if (GetAnimatorMonster() == null)
            return;

        GetAnimatorMonster().SetMonsterCurrentMotionSpeed(eNextState);
    }

    public void SetAnimSpeed(float fSpeed)
    {
        if (m_pAnimatorController == null)
            return;
        
        m_pAnimatorController.SetSpeed(fSpeed);
    }

    /// <summary>
    /// monster만 사용
    /// </summary>
    public Vector3 GetDestination()
    {
        // Returns the zero vector when no monster animator exists.
        if (GetAnimatorMonster() == null)
            return Vector3.zero;

        return GetAnimatorMonster().GetDestination();
    }

    /// <summary>
    /// monster만 사용
    /// </summary>
    public void SetDestination(Vector3 v3Point)
    {
        // The user check comes before GetAnimatorMonster, so a user's controller is never cast to
        // CAnimatorMonster.
        if (eUnitType == e_UnitType.user)
            return;

        if (GetAnimatorMonster() == null)
            return;

        GetAnimatorMonster().SetDestination(v3Point);
    }

    /// <summary>
    /// Turns the visual to face from v3Point toward v3Target around the vertical axis only, and
    /// returns the rotation it applied.
    /// </summary>
    public Quaternion SetTargetRotation(Vector3 v3Point, Vector3 v3Target)
    {
        // Without a visual or its GameObject, the rotation is left alone and identity is returned.
        if (pVisual == null)
            return Quaternion.identity;

        if (pVisual.pGameObject == null)
            return Quaternion.identity;

        // When the two points coincide there is no direction to look along. The transform keeps
        // its rotation, but identity is returned.
        if ((v3Target - v3Point) == Vector3.zero)
            return Quaternion.identity;

        Vector3 vAngleTemp;

        Quaternion qRotation = Quaternion.LookRotation(v3Target - v3Point);
        vAngleTemp = qRotation.eulerAngles;
        // Dropping pitch and roll keeps the unit upright. A target at (1,1,1) from the origin
        // gives a 45-degree yaw, and its upward tilt is discarded.
        vAngleTemp.x = vAngleTemp.z = 0;
        pVisual.pTransform.rotation = Quaternion.Euler(vAngleTemp);

        return pVisual.pTransform.rotation;
    }

    /// <summary>
    /// monster만 사용한다.
    /// </summary>
    public float GetStoppingDistance()
    {
        if (GetAnimatorMonster() == null)
            return 0;

        return GetAnimatorMonster().GetStoppingDistance();
    }

    /// <summary>
    /// monster에만 사용한다.
    /// </summary>
    public void SetStoppingDistance(float fDist)
    {
        // As with SetDestination, user units return before any cast to CAnimatorMonster.
        if (eUnitType == e_UnitType.user)
            return;

        if (GetAnimatorMonster() == null)
            return;

        GetAnimatorMonster().SetStoppingDistance(fDist);
    }

    /// <summary>
    /// monster에만 사용한다.
    /// </summary>
    public float GetAcceleration()
    {
        if (GetAnimatorMonster() == null)
            return 0;

        return GetAnimatorMonster().GetAcceleration();
    }

    /// <summary>
    /// monster에만 사용한다.
    /// </summary>
    public void SetAcceleration(float fAccel)
    {
        GetAnimatorMonster().SetAcceleration(fAccel);
    }

    /// <summary>
    /// monster에만 사용한다.
    /// </summary>
    public float GetAngularSpeed()
    {
        if (GetAnimatorMonster() == null)
            return 0;

        return GetAnimatorMonster().GetAngularSpeed();
    }

    /// <summary>
    /// monster가 회전하는 속도를 조절한다.
    /// </summary>
    public void SetAngularSpeed(float fSpeed)
    {
        GetAnimatorMonster().SetAngularSpeed(fSpeed);
    }

    /// <summary>
    /// monster에만 사용한다.
    /// </summary>
    float GetNavMeshAgentHeight()
    {
        // This and GetNavMeshAgentRadius read the agent directly. They return 0 for users or when
        // no agent is set, and GetHeight and GetRadius then fall back to fixed defaults.
        if (eUnitType == e_UnitType.user)
            return 0;

        if (m_pNavMeshAgent == null)
            return 0;

        return m_pNavMeshAgent.height;
    }

    /// <summary>
    /// monster에만 사용한다.
    /// </summary>
    float GetNavMeshAgentRadius()
    {
        if (eUnitType == e_UnitType.user)
            return 0;

        if (m_pNavMeshAgent == null)
            return 0;

        return m_pNavMeshAgent.radius;
    }

    /// <summary>
    /// monster에만 사용한다.
    /// </summary>
    public float GetNavMeshAgentSpeed()
    {
        // Returns 0 when no monster animator exists.
        if (GetAnimatorMonster() == null)
            return 0;

        return GetAnimatorMonster().GetNavMeshAgentSpeed();
    }

    /// <summary>
    /// monster에만 사용한다.
    /// </summary>
    public void SetNavMeshAgentSpeed(float fSpeed)
    {
        if (GetAnimatorMonster() == null)
            return;

        GetAnimatorMonster().SetNavMeshAgentSpeed(fSpeed);
    }

    /// <summary>
    /// monster에만 사용한다.
    /// </summary>
    public bool NavMeshAgentEnable()
    {
        // The query form of the overload below; it reports false for users and for a missing
        // monster animator.
        if (eUnitType == e_UnitType.user)
            return false;

        if (GetAnimatorMonster() == null)
            return false;

        return GetAnimatorMonster().NavMeshAgentEnable();
    }

    /// <summary>
    /// monster에만 사용한다.
    /// </summary>
    public void NavMeshAgentEnable(bool bEnable)
    {
        if (eUnitType == e_UnitType.user)
            return;

        if (GetAnimatorMonster() == null)
            return;

        GetAnimatorMonster().NavMeshAgentEnable(bEnable);
    }

    /// <summary>
    /// monster에만 사용한다.
    /// </summary>
    public void SetNavStopPosition(Vector3 v3Position)
    {
        // SetNavStopPosition and SetNavStopRotation apply the same user and missing-animator
        // guards as SetDestination before they forward.
        if (eUnitType == e_UnitType.user)
            return;

        if (GetAnimatorMonster() == null)
            return;

        GetAnimatorMonster().SetNavStopPosition(v3Position);
    }

    /// <summary>
    /// monster에만 사용한다.
    /// </summary>
    public void SetNavStopRotation(Quaternion qRotation)
    {
        if (eUnitType == e_UnitType.user)
            return;

        if (GetAnimatorMonster() == null)
            return;

        GetAnimatorMonster().SetNavStopRotation(qRotation);
    }

    /// <summary>
    /// monster에만 사용한다.
    /// </summary>
    public void Walk(bool bSkillMotion = false)
    {
        if (eUnitType == e_UnitType.user)
            return;

        if (GetAnimatorMonster() == null)
            return;

        // A walk request is ignored while the unit is flagged as hit or attacking, so it cannot
        // replace those states; Idle applies the same gates.
        if (m_pUnitInfo.bHitted)
            return;

        if (m_pUnitInfo.bAttacked)
            return;

        GetAnimatorMonster().Walk(bSkillMotion);
    }

    /// <summary>
    /// monster에만 사용한다.
    /// </summary>
    public void Idle(bool bSkillMotion = false)
    {
        if (eUnitType == e_UnitType.user)
            return;

        if (GetAnimatorMonster() == null)
            return;

        if (m_pUnitInfo.bHitted)
            return;

        if (m_pUnitInfo.bAttacked)
            return;

        GetAnimatorMonster().Idle(bSkillMotion);
    }

    /// <summary>
    /// Starts the monster animator by calling its Start directly; user units are skipped.
    /// </summary>
    public void AnimatorMonsterStart()
    {
        if (eUnitType == e_UnitType.user)
            return;

        if (GetAnimatorMonster() == null)
            return;

        GetAnimatorMonster().Start();
    }

    /// <summary>
    /// Each multiplier is applied to the card's base stat, not to the current value, so repeated
    /// calls do not compound. An attack multiplier of 1.2 on base 50 gives 60, and applying it
    /// again still gives 60.
    /// </summary>
    public void ChangeStatsMonster(stMonsterSkill.e_Stats eState, float fValue)
    {
        switch (eState)
        {
            case stMonsterSkill.e_Stats.attack:
                pMonsterInfo.fAttack = sCardInfo.fAttack * fValue;
                break;
            case stMonsterSkill.e_Stats.defence:
                pMonsterInfo.fDeffence = sCardInfo.fDefence * fValue;
                break;
            case stMonsterSkill.e_Stats.maxHP:
                // Raising max HP adds the difference to current HP. Base 100 scaled by 1.5 takes
                // max HP from 100 to 150, and HP from 80 to 130.
                float fPrevMaxHP = pMonsterInfo.fMaxHP;
                pMonsterInfo.fMaxHP = sCardInfo.fHP * fValue;
                if (fPrevMaxHP < pMonsterInfo.fMaxHP)
                {
                    pMonsterInfo.fHP += pMonsterInfo.fMaxHP - fPrevMaxHP;
                }
                // Lowering max HP clamps HP. Scaling by 0.5 then gives max 50, and an HP of 130 is
                // cut to 50.
                if (pMonsterInfo.fMaxHP < pMonsterInfo.fHP)
                {
                    pMonsterInfo.fHP = pMonsterInfo.fMaxHP;
                }
                break;
            case stMonsterSkill.e_Stats.speedMS:
                // Animator speed is recalculated after each movement stat change, so playback
                // matches the new speed.
                pMonsterInfo.fSpeedMS = sCardInfo.fSpeedMS * fValue;
                SetMonsterCurrentMotionSpeed(CAnimatorController.e_State.None);
                break;
            case stMonsterSkill.e_Stats.runSpeedMS:
                pMonsterInfo.fRunSpeedMS = sCardInfo.fRunSpeedMS * fValue;
                SetMonsterCurrentMotionSpeed(CAnimatorController.e_State.None);
                break;
        }
    }
    
    /// <summary>
    /// The agent height is scaled by the card's model size when one is set. An agent 1.2 tall with
    /// size 2 gives 2.4.
    /// </summary>
    public float GetHeight()
    {
        float fHeight = GetNavMeshAgentHeight();

        if (sCardInfo.fModelSize != 0)
        {
            fHeight *= sCardInfo.fModelSize;
        }
        
        // A zero result falls back to 1.5. This covers users, units with no agent, and an agent of
        // height 0.
        if (fHeight == 0)
            fHeight = 1.5f;

        return fHeight;
    }

    /// <summary>
    /// Built like GetHeight, but its fallback radius is 1.
    /// </summary>
    public float GetRadius()
    {
        float fRadius = GetNavMeshAgentRadius();

        if (sCardInfo.fModelSize != 0)
        {
            fRadius *= sCardInfo.fModelSize;
        }

        if (fRadius == 0)
            fRadius = 1;

        return fRadius;
    }

    /// <summary>
    /// Units 2 or more tall count as big. Users always read 1.5 here, because their agent height is
    /// taken as 0, so they never count.
    /// </summary>
    public bool IsBigMonster()
    {
        return 2f <= GetHeight();
    }

    /// <summary>
    /// Starts a dash toward the nearest enemy, but only from Idle or Run, and only when that enemy
    /// is neither too close nor out of range.
    /// </summary>
    public bool DashStart()
    {
        if (m_pUnitInfo == null)
            return false;

        if (m_pUnitInfo.bDied)
            return false;
        if (m_pUnitInfo.bMotionStop)
            return false;
        // These input-state checks reject the dash while a roll, reload or press is pending in the
        // animator; the attack methods repeat the same checks.
        if (pAnimatorController.GetInputState() == CAnimatorController.e_State.Roll)
            return false;
        if (pAnimatorController.GetInputState() == CAnimatorController.e_State.AttackReload)
            return false;
        if (pAnimatorController.GetInputState() == CAnimatorController.e_State.AttackPress)
            return false;


        CAnimatorController.e_State currentState = GetAnimState();

        if (currentState == CAnimatorController.e_State.Attack)
            return false;

        if (currentState == CAnimatorController.e_State.Idle ||
            currentState == CAnimatorController.e_State.Run)
        {
            CUnitManager pUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
            // The meaning of the two flags is defined by CUnitManager.SearchToNearestEnemy.
            CUnit pUnit = pUnitManager.SearchToNearestEnemy(this, false, true);
            if (pUnit != null)
            {
                // Distance and range are both measured from the unit manager's user unit, not
                // necessarily from this one.
                float fDistance = Vector3.Distance(pUnitManager.GetUserUnit().pMove.vPosition, pUnit.pMove.vPosition);
                // With a search range of 10, an enemy 5 away starts a dash, while one 1.2 away is
                // too close and the call returns false.
                if (fDistance > 1.5f && fDistance < pUnitManager.GetUserUnit().pPlayerInfo.fSearchRange)
                {
                    pPlayerInfo.iDashTargetIndex = pUnit.iIndex;
                    SetAnimState((int)CAnimatorController.e_State.DashStart);
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Drives the melee combo. Progress through the current attack decides whether to advance,
    /// reserve the next hit, or ignore the press.
    /// </summary>
    public bool Attack()
    {
        if (m_pUnitInfo == null)
            return false;

        // Combo reservations are cleared on every press before any gate, so even a rejected press
        // drops pending reservations.
        if (eUnitType == e_UnitType.user)
        {
            pPlayerInfo.bReserveCombo1 = false;
            pPlayerInfo.bReserveCombo2 = false;
            pPlayerInfo.bReserveCombo3 = false;
            pPlayerInfo.bReserveCombo4 = false;
        }

        if (m_pUnitInfo.bDied)
            return false;
        if (m_pUnitInfo.bMotionStop)
            return false;
        if (pAnimatorController.GetInputState() == CAnimatorController.e_State.Roll)
            return false;
        if (pAnimatorController.GetInputState() == CAnimatorController.e_State.AttackReload)
            return false;
        if (pAnimatorController.GetInputState() == CAnimatorController.e_State.AttackPress)
            return false;

        CAnimatorController.e_State currentState = GetAnimState();
        // DashEnd counts as the first attack, so attacking right after a dash goes straight to
        // Attack2.
        if (currentState == CAnimatorController.e_State.Attack || currentState == CAnimatorController.e_State.DashEnd)
        {
            // Progress is fDoMotionTime times animator speed, compared with fEndMotionTime. With
            // end 1.0 and speed 1: at 0.7 the press advances; at 0.5 it only reserves the next hit
            // and returns false; at 0.3 it does nothing.
            if (fEndMotionTime * 0.6f < fDoMotionTime * GetAnimatorUser().GetSpeed())
            {
                SetAnimState((int)CAnimatorController.e_State.Attack2);
                return true;
            }
            else if (fEndMotionTime * 0.4f < fDoMotionTime * GetAnimatorUser().GetSpeed())
            {
                pPlayerInfo.bReserveCombo1 = true;
                return false;
            }
        }
        else if (currentState == CAnimatorController.e_State.Attack2)
        {
            if (fEndMotionTime * 0.6f < fDoMotionTime * GetAnimatorUser().GetSpeed())
            {
                SetAnimState((int)CAnimatorController.e_State.Attack3);
                return true;
            }
            else if (fEndMotionTime * 0.4f < fDoMotionTime * GetAnimatorUser().GetSpeed())
            {
                pPlayerInfo.bReserveCombo2 = true;
                return false;
            }
        }
        else if (currentState == CAnimatorController.e_State.Attack3)
        {
            if (fEndMotionTime * 0.6f < fDoMotionTime * GetAnimatorUser().GetSpeed())
            {
                SetAnimState((int)CAnimatorController.e_State.Attack4);
                return true;
            }
            else if (fEndMotionTime * 0.4f < fDoMotionTime * GetAnimatorUser().GetSpeed())
            {
                pPlayerInfo.bReserveCombo3 = true;
                return false;
            }
        }
        else if (currentState == CAnimatorController.e_State.Attack4 && eUnitType == e_UnitType.user && m_pUser.pUserInfo.iCharacterIndex == 3)
        {
            if (fEndMotionTime * 0.6f < fDoMotionTime * GetAnimatorUser().GetSpeed())
            {
                SetAnimState((int)CAnimatorController.e_State.Attack5);
                return true;
            }
            else if (fEndMotionTime * 0.4f < fDoMotionTime * GetAnimatorUser().GetSpeed())
            {
                pPlayerInfo.bReserveCombo4 = true;
                return false;
            }
        }

        // Pressing from Idle or Run starts the chain. Any other state that did not match above
        // returns false.
        if (currentState == CAnimatorController.e_State.Idle ||
            currentState == CAnimatorController.e_State.Run )
        {
            SetAnimState((int)CAnimatorController.e_State.Attack);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Fires a charged magic shot from AttackReady or AttackIdle; it needs at least one charge.
    /// </summary>
    public void AttackMagic()
    {
        if (m_pUnitInfo == null)
            return;

        if (m_pUnitInfo.bDied)
            return;
        if (m_pUnitInfo.bMotionStop)
            return;

        if (pPlayerInfo.btChargeCount <= 0)
            return;

        if (pAnimatorController.GetInputState() == CAnimatorController.e_State.Roll)
            return;
        if (pAnimatorController.GetInputState() == CAnimatorController.e_State.AttackReload)
            return;
        if (pAnimatorController.GetInputState() == CAnimatorController.e_State.AttackPress)
            return;


        CAnimatorController.e_State currentState = GetAnimState();

        if (currentState == CAnimatorController.e_State.AttackReady ||
            currentState == CAnimatorController.e_State.AttackIdle)
        {
            // The charge gauge is reset before the shoot state is set. AttackShoot does not do
            // this and does not check charges.
            pPlayerInfo.fChargeGage = 0;
            SetAnimState((int)CAnimatorController.e_State.AttackShoot);
        }
    }
    
    /// <summary>
    /// Halts the manager's user unit rather than this instance by zeroing its speed, its direction
    /// and its UI position.
    /// </summary>
    public void MageReady()
    {
        CUnitManager pUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        pUnitManager.GetUserUnit().pMove.fSpeed = 0;
        pUnitManager.GetUserUnit().pMove.v2Direction.x = 0;
        pUnitManager.GetUserUnit().pMove.v2Direction.y = 0;
        pUnitManager.GetUserUnit().pMove.v2UIPosition = Vector2.zero;
    }

    /// <summary>
    /// With bCheckPossibleReady true, it only reports whether AttackReady could be entered and
    /// leaves the state unchanged. eInputState Max means no particular skill button was pressed.
    /// </summary>
    public bool AttackReady(bool bCheckPossibleReady = false, CAnimatorController.e_State eInputState = CAnimatorController.e_State.Max)
    {
        if (m_pUnitInfo == null)
            return false;

        // Only the first reservation flag is cleared here, unlike Attack, which clears all four.
        if (eUnitType == e_UnitType.user)
        {
            pPlayerInfo.bReserveCombo1 = false;
        }


        if (m_pUnitInfo.bDied)
            return false;
        if (m_pUnitInfo.bMotionStop)
            return false;
        if (pAnimatorController.GetInputState() == CAnimatorController.e_State.Roll)
            return false;
        if (pAnimatorController.GetInputState() == CAnimatorController.e_State.AttackReload)
            return false;
        if (pAnimatorController.GetInputState() == CAnimatorController.e_State.AttackPress)
            return false;


        CAnimatorController.e_State currentState = GetAnimState();

	    // 같은 종류의 스킬중 하나가 시전중일때, 다른 스킬버튼을 누르면 캔슬을 시킴.
        if (eInputState != CAnimatorController.e_State.Max &&
            (currentState == CAnimatorController.e_State.Skill1 ||
            currentState == CAnimatorController.e_State.Skill2 ||
            currentState == CAnimatorController.e_State.Skill3 ||
            currentState == CAnimatorController.e_State.Upgrade1 ||
            currentState == CAnimatorController.e_State.Upgrade2 ||
            currentState == CAnimatorController.e_State.Upgrade3) &&
            currentState != eInputState)
        {
            // When the running skill differs from the pressed one, the unit returns to
            // AttackReady. Pressing the skill that is already running falls through to the checks
            // below.
            if (bCheckPossibleReady)
                return true;

            SetAnimState((int)CAnimatorController.e_State.AttackReady);
            return true;
        }

        // A press during AttackShoot only reserves a follow-up and then returns false, since
        // AttackShoot is not in the list below.
        if (currentState == CAnimatorController.e_State.AttackShoot)
        {
            pPlayerInfo.bReserveCombo1 = true;
        }


        // The ready stance can be entered from idle, movement, any attack step or the end of a
        // dash.
        if (currentState == CAnimatorController.e_State.Idle ||
            currentState == CAnimatorController.e_State.Run ||
            currentState == CAnimatorController.e_State.Attack ||
            currentState == CAnimatorController.e_State.Attack2 ||
            currentState == CAnimatorController.e_State.Attack3 || 
            currentState == CAnimatorController.e_State.Attack4 ||
            currentState == CAnimatorController.e_State.Attack5 ||
            currentState == CAnimatorController.e_State.DashEnd)
        {
            if (bCheckPossibleReady)
                return true;

            SetAnimState((int)CAnimatorController.e_State.AttackReady);
            return true;
        }

        return false;
    }

    public void AttackShoot()
    {
        if (m_pUnitInfo == null)
            return;

        if (m_pUnitInfo.bDied)
            return;
        if (m_pUnitInfo.bMotionStop)
            return;

        if (pAnimatorController.GetInputState() == CAnimatorController.e_State.Roll)
            return;
        if (pAnimatorController.GetInputState() == CAnimatorController.e_State.AttackReload)
            return;
        if (pAnimatorController.GetInputState() == CAnimatorController.e_State.AttackPress)
            return;


        CAnimatorController.e_State currentState = GetAnimState();
        if (currentState == CAnimatorController.e_State.AttackReady ||
            currentState == CAnimatorController.e_State.AttackIdle)
        {
            SetAnimState((int)CAnimatorController.e_State.AttackShoot);
        }
    }

    /// <summary>
    /// Starts an evade roll, subject to gauge, hit, death and skill checks; the mage type teleports
    /// instead.
    /// </summary>
    public bool Roll()
    {
        if (m_pUnitInfo == null)
            return false;

        if (m_pUnitInfo.bDied)
            return false;
        if (m_pUnitInfo.bMotionStop)
            return false;
        if (m_pUnitInfo.bHitted)
            return false;

        // The avoid gauge must have reached the cool time. With a cool time of 3, a gauge of 2.5
        // refuses the roll.
        if (pPlayerInfo.fAvoidGage < pPlayerInfo.fAvoidCoolTime)
            return false;

        CAnimatorController.e_State currentState = GetAnimState();

        if (currentState == CAnimatorController.e_State.Hit)
            return false;
        if (currentState == CAnimatorController.e_State.HitByAttack)
            return false;
        if (currentState == CAnimatorController.e_State.Roll)
            return false;
        if (currentState == CAnimatorController.e_State.Die)
            return false;
        if (currentState == CAnimatorController.e_State.Win)
            return false;
        if (currentState == CAnimatorController.e_State.Lose)
            return false;

        if (currentState == CAnimatorController.e_State.Skill1 ||
           currentState == CAnimatorController.e_State.Skill2 ||
           currentState == CAnimatorController.e_State.Skill3 ||
           currentState == CAnimatorController.e_State.Upgrade1 ||
           currentState == CAnimatorController.e_State.Upgrade2 ||
           currentState == CAnimatorController.e_State.Upgrade3)
        {
            // The skill number is the state's offset from Skill1 in the enum, so it depends on the
            // enum's member order.
            byte iSkillNumber = (byte)(currentState - CAnimatorController.e_State.Skill1);
            CPlayerSkill pPlayerSkill = pPlayerInfo.IsPossibleUseSkill(iSkillNumber);
            // A running skill whose equipped data sets bInactiveEvade blocks the roll.
            if (pPlayerSkill != null && pPlayerSkill.pEquipSkill.bInactiveEvade)
            {
                return false;
            }
        }

        // The gauge is spent and bRoll is set before the animation changes, so the next roll waits
        // for the gauge to refill.
        pPlayerInfo.fAvoidGage = 0;
        m_pUnitInfo.bRoll = true;

        // The mage teleport effects scale with animator speed. At speed 1 both delays are 0.5
        // seconds; at speed 2 they are 0.25.
        if (sCharacterInfo.eAttackType == stCardInfo.e_AttackType.mage)
        {
            CTriggerManager pTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
            pTriggerManager.CreateTrigger(new CTriggerUserFadeInOut(Time.time, 0.5f / GetAnimSpeed()));
            CUIManager pUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
            // The effect spawns at the unit's current position, and its visual index is handed to
            // the trigger scheduled at the end of the fade.
            CVisual pVFX = (CVisual)pUIManager.AddDamageFX("Prefabs/FX/FX_teleport2", pMove.vPosition, 0, 2f, false, false);
            pTriggerManager.CreateTrigger(new CTriggerSetUseVisual(Time.time + 0.5f / GetAnimSpeed(), 0, pVFX.sVisualIndex, false));
        }

        SetAnimState((int)CAnimatorController.e_State.Roll);
        return true;
    }

    /// <summary>
    /// Unlike the attack methods, reloading does not check the animator's input state; it is
    /// refused while hit, dead, in a win or lose state, or already reloading.
    /// </summary>
    public bool AttackReload()
    {
        if (m_pUnitInfo == null)
            return false;

        if (m_pUnitInfo.bDied)
            return false;
        if (m_pUnitInfo.bMotionStop)
            return false;
        if (m_pUnitInfo.bHitted)
            return false;

        CAnimatorController.e_State currentState = GetAnimState();
        if (currentState == CAnimatorController.e_State.Hit)
            return false;
        if (currentState == CAnimatorController.e_State.HitByAttack)
            return false;
        if (currentState == CAnimatorController.e_State.AttackReload)
            return false;
        if (currentState == CAnimatorController.e_State.Die)
            return false;
        if (currentState == CAnimatorController.e_State.Win)
            return false;
        if (currentState == CAnimatorController.e_State.Lose)
            return false;


        SetAnimState((int)CAnimatorController.e_State.AttackReload);
        return true;
    }

    /// <summary>
    /// unit의 현재 상태를 구한다.
    /// </summary>
    public CAnimatorController.e_State GetAnimState()
    {
        // None stands for "no controller". The action methods treat it like any other state
        // outside their allowed lists.
        CAnimatorController.e_State eState = CAnimatorController.e_State.None;
        if (m_pAnimatorController != null)
        {
            eState = m_pAnimatorController.GetAnimState();
        }

        return eState;
    }

    /// <summary>
    /// unit의 다음 상태를 구한다.
    /// </summary>
    public CAnimatorController.e_State GetNextAnimState()
    {
        // Returns None when no controller is attached, like GetAnimState.
        CAnimatorController.e_State eState = CAnimatorController.e_State.None;
        if (m_pAnimatorController != null)
        {
            eState = m_pAnimatorController.GetNextAnimState();
        }

        return eState;
    }

    /// <summary>
    /// Returns 0 without a controller.
    /// </summary>
    public float GetAnimSubState()
    {
        if (m_pAnimatorController != null)
        {
            return m_pAnimatorController.GetAnimSubState();
        }

        return 0f;
    }

    /// <summary>
    /// Returns null when no CGamePlay instance exists. Callers cast the result directly, so they
    /// get null rather than an exception in that case.
    /// </summary>
    public CManager Manager(CManager.EManagerID eManagerID)
    {
        if (CSingletonMono<CGamePlay>.Instance == null)
            return null;

        return (CManager)CSingletonMono<CGamePlay>.Instance.Manager(eManagerID);
    }

    /// <summary>
    /// Shows or hides the effect visuals of a monster's unbeatable mark and key skills; users and
    /// units without monster info are skipped.
    /// </summary>
    public void MonsterMarkSkillEnable(bool bValue)
    {
        if (m_eUnitType == e_UnitType.user)
            return;

        if (pMonsterInfo == null)
            return;

        // The visual manager is requested under the MI_START_INIT identifier.
        CVisualManager pVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
        CMonsterSkill pMonsterSkill = null;
        for (int i = 0; i < pMonsterInfo.lstMonsterSkill.Count; ++i)
        {
            pMonsterSkill = pMonsterInfo.lstMonsterSkill[i];
            if (pMonsterSkill != null)
            {
                switch (pMonsterSkill.sMonsterSkill.eType)
                {
                    case stMonsterSkill.e_Type.unbeatableMarkOn:
                        CMonsterSkillUnbeatAbleMarkOn pMarkOn = (CMonsterSkillUnbeatAbleMarkOn)pMonsterSkill;
                        // A visual index of 0 is skipped, so the renderer is toggled only for
                        // skills that have an effect visual.
                        if (pMarkOn != null && pMarkOn.sVisualIndexEffect != 0)
                            pVisualManager.RendererEnable(pMarkOn.sVisualIndexEffect, bValue);
                        break;
                    case stMonsterSkill.e_Type.unbeatableKey:
                        CMonsterSkillUnbeatAbleKey pKeySkill = (CMonsterSkillUnbeatAbleKey)pMonsterSkill;
                        if (pKeySkill != null && pKeySkill.sVisualIndexEffect != 0)
                            pVisualManager.RendererEnable(pKeySkill.sVisualIndexEffect, bValue);
                        break;
                }
            }
        }
    }
    #endregion
}
