/*
 * Drives a trail of frozen animation copies behind a unit. Start sizes two per-slot tables from
 * the unit's after-effect list. On a fixed interval, Update copies the unit's animator parameters
 * and current state into the next free slot's animator, in round-robin order. On a later frame, if
 * the unit is still in that state, Update freezes the copy at the unit's pose, shows it and
 * schedules a renderer-disable trigger. OnDestroy cancels those scheduled triggers and releases
 * each slot's visual.
 */
using System.Collections.Generic;
using UnityEngine;

public class CTriggerAfterEffect : CTrigger
{
    public class cAfterEffect
    {
        public CVisual pVisual;
        public Animator pAnim;

        public cAfterEffect(CVisual visual, Animator anim)
        {
            pVisual = visual;
            pAnim = anim;
        }
    }

    /// <summary>
    /// Number of slots taken from the unit at Start; it stays 0 if the unit was missing, which
    /// makes Update's slot loop, the emission check and OnDestroy's cleanup all do nothing.
    /// </summary>
    private int m_iShadowCount  = 0;
    /// <summary>
    /// Round-robin cursor for the next slot to emit into; it wraps to 0 after the last slot.
    /// </summary>
    private int m_iShadowNumber = 0;
    /// <summary>
    /// Time of the last emission; starting at 0 lets the first emission happen on the first Update
    /// once Time.time is past m_fDelay.
    /// </summary>
    private float m_fTime       = 0.0f;

    /// <summary>
    /// Per slot: the Time.time at which the copy was frozen (0 means the slot is free), and the
    /// state hash the copy is waiting to freeze on (0 means nothing is pending).
    /// </summary>
    private List<float> m_lstUseTime    = new List<float>();
    private List<int> m_lstNameHash     = new List<int>();

    /// <summary>
    /// m_fDelay is both the emission interval and how long a frozen slot stays claimed;
    /// m_fEraseTime is how long a frozen copy stays visible.
    /// </summary>
    private float m_fDelay     = 0.1f;
    private float m_fEraseTime = 0.5f;

    public CTriggerAfterEffect(float fStartTime, float fDurationTime, int iIndex, float fDelay = 0.1f, float fEraseTime = 0.5f) : base(fStartTime, fDurationTime, iIndex)
    {
        m_fDelay = fDelay;
        m_fEraseTime = fEraseTime;
    }

    public override void Start()
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit pUnit = unitManager.GetUnit(iIndex);
        if (pUnit != null)
        {
            m_iShadowCount = pUnit.lstAfterEffect.Count;

            for (int i = 0; i < pUnit.lstAfterEffect.Count; ++i)
            {
                m_lstUseTime.Add(0.0f);
                m_lstNameHash.Add(0);
            }
        }
    }

    public override void OnDestroy()
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CVisualManager visualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
        CTriggerManager triggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
        

        CUnit pUnit = unitManager.GetUnit(iIndex);
        if (pUnit != null)
        {
            for (int i = 0; i < m_iShadowCount; ++i)
            {
                // Pending disable triggers are cancelled before each slot's visual is released.
                triggerManager.RemoveTrigger(pUnit.lstAfterEffect[i].pVisual.sVisualIndex, typeof(CTriggerRendererEnable));
                visualManager.SetUseVisual(pUnit.lstAfterEffect[i].pVisual.sVisualIndex, false);
            }
        }
    }

    public override void Update()
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CVisualManager visualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);

        CUnit pUnit = unitManager.GetUnit(iIndex);
        if (pUnit != null)
        {
            Animator anim = pUnit.pAnimatorController.GetAnimator();
            if (anim == null)
            {
                return;
            }            

            for (int i = 0; i < m_iShadowCount; ++i)
            {
                // A frozen slot becomes free again m_fDelay seconds after freezing. For example,
                // with a freeze at 3.0 and a delay of 0.1, the slot is freed on the first frame
                // after 3.1, while its renderer can stay on until the erase time runs out.
                if (m_lstUseTime[i] != 0.0f && (m_lstUseTime[i] + m_fDelay) < Time.time)
                {
                    m_lstUseTime[i]     = 0.0f;
                    m_lstNameHash[i]    = 0;
                }

                if (m_lstNameHash[i] == 0)
                {
                    continue;
                }

                Animator pShadowAnim = pUnit.lstAfterEffect[i].pAnim;
                if (pShadowAnim == null)
                {
                    continue;
                }

                // The copy is frozen only when the unit is in the same layer-0 state the copy was
                // started in; if the unit has left that state, the slot keeps waiting.
                AnimatorStateInfo currentInfo = anim.GetCurrentAnimatorStateInfo(0);
                if (currentInfo.nameHash == 0)
                {
                    continue;
                }

                if (currentInfo.nameHash == m_lstNameHash[i])
                {
                    m_lstNameHash[i]    = 0;

                    // Speed 0 holds the copy on its current pose, placed at the unit's position
                    // and rotation.
                    pShadowAnim.speed = 0.0f;
                    m_lstUseTime[i] = Time.time;
                    pShadowAnim.gameObject.transform.position = anim.gameObject.transform.position;
                    pShadowAnim.gameObject.transform.rotation = anim.gameObject.transform.rotation;

                    CTriggerManager triggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
                    visualManager.RendererEnable(pUnit.lstAfterEffect[i].pVisual.sVisualIndex, true);

                    // Any pending disable trigger for this visual is removed first, so only one
                    // remains; a reused slot is then hidden m_fEraseTime after its latest freeze.
                    triggerManager.RemoveTrigger(pUnit.lstAfterEffect[i].pVisual.sVisualIndex, typeof(CTriggerRendererEnable));
                    triggerManager.CreateTrigger(new CTriggerRendererEnable(Time.time + m_fEraseTime, 0.0f, pUnit.lstAfterEffect[i].pVisual.sVisualIndex, false));
                }
            }

            if (m_fTime + m_fDelay < Time.time)
            {
                m_fTime = Time.time;
                AnimatorStateInfo currentInfo = anim.GetCurrentAnimatorStateInfo(0);

                // If the cursor's slot is still claimed, nothing is emitted and the cursor stays
                // where it is until a later interval, because the timer has already been reset.
                if (m_iShadowNumber < m_iShadowCount && m_lstUseTime[m_iShadowNumber] == 0.0f)
                {
                    Animator pShadowAnim = pUnit.lstAfterEffect[m_iShadowNumber].pAnim;

                    if (pShadowAnim != null)
                    {
                        // The copy gets the same animator parameter values and then starts at the
                        // unit's current layer-0 state and normalized time, so it begins on the
                        // same point of the motion.
                        pShadowAnim.SetInteger("iState", anim.GetInteger("iState"));
                        pShadowAnim.SetFloat("fSubState", anim.GetFloat("fSubState"));
                        pShadowAnim.SetFloat("fMotionIndex", anim.GetFloat("fMotionIndex"));
                        pShadowAnim.SetFloat("fMoveSpeed", anim.GetFloat("fMoveSpeed"));
                        pShadowAnim.SetFloat("fMoveX", anim.GetFloat("fMoveX"));
                        pShadowAnim.SetFloat("fMoveY", anim.GetFloat("fMoveY"));
                        pShadowAnim.SetFloat("fMoveZ", anim.GetFloat("fMoveZ"));

                        pShadowAnim.Play(currentInfo.nameHash, 0, currentInfo.normalizedTime);
                        m_lstNameHash[m_iShadowNumber] = currentInfo.nameHash;
                        m_iShadowNumber++;
                        if (m_iShadowCount <= m_iShadowNumber)
                        {
                            m_iShadowNumber = 0;
                        }
                    }
                }
            }
        }
    }
}
