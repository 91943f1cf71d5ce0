/*
 * Keeps a registry of instantiated visual GameObjects, each wrapped in a CVisual and stored under
 * a short index, and lets other code move, animate, recolour and destroy them by that index alone.
 * New visuals are loaded through ResourceSwitcher by AddNotUseVisual or PreLoadVisual. Unused
 * entries stay in the dictionary as a pool that AddNotUseVisual reuses by path, until
 * UpdateNotUseTimeRemoveVisual, NoneUnitDestroy or ClearVisual destroys them. Every per-index
 * method resolves its target through SetVisual, which caches the last entry in m_pVisual, and then
 * works on that cached entry. Originals saved in each CVisual (shader names, part textures,
 * particle sizes) let the recolouring and rescaling methods be reverted.
 */
using System.Collections.Generic;
using UnityEngine;

public class CVisualManager : CManager
{
    // 지금 리소스 대상
    private CVisual m_pVisual = null;
    // 리소스 모음
    private Dictionary<short, CVisual> m_dicVisual = null;
    /// <summary>
    /// Next candidate index; the Add methods advance it past keys already in use. It is a short, so
    /// incrementing past 32767 wraps to -32768 in C#'s default unchecked context.
    /// </summary>
    private short m_sCount = 1;

    public CVisualManager(CManager.EManagerID eManagerID, float fUpdateTime) : base(eManagerID, fUpdateTime)
    {
        m_dicVisual = new Dictionary<short, CVisual>();
        m_sCount = 1;
    }

    /// <summary>
    /// Destroys every pooled visual and then drops the dictionary, so no per-index method can be
    /// used on this manager afterwards.
    /// </summary>
    public override void OnDestroy()
    {
        ClearVisual();

        m_dicVisual = null;
    }

    /// <summary>
    /// Destroys each entry's GameObject, releases its CVisual and empties the dictionary, then
    /// clears the cached entry so SetVisual cannot hand back a destroyed one.
    /// </summary>
    private void ClearVisual()
    {
        // The keys are copied first because removing entries from a Dictionary while enumerating
        // its Keys throws InvalidOperationException.
        List<short> lstKey = new List<short>();
        foreach (short sKey in m_dicVisual.Keys)
        {
            lstKey.Add(sKey);
        }

        for (short i = 0; i < lstKey.Count; ++i)
        {
            // The GameObject is destroyed before OnDestroy runs on the CVisual, while the wrapper
            // still holds its reference.
            GameObject.Destroy(m_dicVisual[lstKey[i]].pGameObject);
            m_dicVisual[lstKey[i]].OnDestroy();
            m_dicVisual[lstKey[i]] = null;
            m_dicVisual.Remove(lstKey[i]);
        }

        m_dicVisual.Clear();
        lstKey.Clear();
        lstKey = null;

        // Without this reset, SetVisual's fast path could match a removed index and return the
        // released wrapper.
        m_pVisual = null;
    }

    public override void Init()
    {
    }

    /// <summary>
    /// Coroutine that waits one frame and then reports to the game main manager that this manager
    /// has finished loading; there is no file data to read here.
    /// </summary>
    public override System.Collections.IEnumerator LoadFromFile()
    {
        yield return null;

        CGameMain pGameMain = (CGameMain)Manager(CManager.EManagerID.MI_GAME_MAIN);
        pGameMain.AddManagerLoadComplete();
    }

    /// <summary>
    /// Runs on the manager's update tick; only the delayed trail-renderer switch-on happens here.
    /// </summary>
    public override void Update()
    {
        UpdateTrailRenderer();
    }

    // 업데이트로 돌리니 렉이 발생해서 집중. 매프레임마다 처리해줘야하는데..
    private void UpdateTrailRenderer()
    {
        // A visual whose fDelayRendererEnableTime is nonzero has trails waiting to be switched on.
        // Once Time.time passes that moment, the value is reset to 0 so the trails are enabled
        // exactly once. Example: a value of 5.0 is acted on at the first tick after 5.0 seconds,
        // and is ignored after that.
        CVisual pVisual = null;
        foreach (short sKey in m_dicVisual.Keys)
        {
            pVisual = m_dicVisual[sKey];
            if (pVisual != null && pVisual.fDelayRendererEnableTime != 0)
            {
                if (pVisual.fDelayRendererEnableTime < Time.time)
                {
                    pVisual.fDelayRendererEnableTime = 0;
                    if (pVisual.lstTrailRenderer != null)
                    {
                        for (int i = 0; i < pVisual.lstTrailRenderer.Count; ++i)
                        {
                            pVisual.lstTrailRenderer[i].enabled = true;
                        }
                    }
                }
            }
        }
    }

    // 시간이 지나서 Use가 아니면 삭제.
    public void UpdateNotUseTimeRemoveVisual(float fTime)
    {
        // Entries removed here also have their dynamic UI removed, looked up by the GameObject's
        // name, before the object is destroyed.
        CUIManager pUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);

        List<short> lstRemove = new List<short>();
        CVisual pVisual = null;
        foreach (short sKey in m_dicVisual.Keys)
        {
            pVisual = m_dicVisual[sKey];
            // An entry is removed when it is unused and more than fTime seconds have passed since
            // fUseTime. Example: fTime 30, fUseTime 100, Time.time 131 gives 130 < 131, so the
            // entry is removed; at Time.time 129 it stays.
            if (pVisual != null && pVisual.GetUse() == false && pVisual.fUseTime + fTime < Time.time)
            {
                if (pVisual.pGameObject != null)
                {
                    pUIManager.pGamePlayUI.RemoveDynamicUI(pVisual.pGameObject.name);
                }
                lstRemove.Add(sKey);
            }
        }

        // Destruction runs after the enumeration because DestroyVisual removes keys from the
        // dictionary.
        for (short i = 0; i < lstRemove.Count; ++i)
        {
            DestroyVisual(lstRemove[i]);
        }

        lstRemove.Clear();
        lstRemove = null;
    }

    /// <summary>
    /// Wraps an existing GameObject under a fresh index without loading or instantiating anything,
    /// and without calling Init on the wrapper.
    /// </summary>
    private CVisual AddVisual(GameObject gameObject)
    {
        // Skips indices that are still occupied. Example: keys {1, 2, 4} with m_sCount 3 assign
        // index 3 and leave m_sCount at 4. The next call then steps past 4 and assigns 5.
        while (m_dicVisual.ContainsKey(m_sCount))
        {
            ++m_sCount;
        }

        CVisual pVisual = new CVisual();
        pVisual.pGameObject = gameObject;
        pVisual.pTransform = gameObject.transform;
        // Post-increment stores the current value as the index and moves the counter one past it
        // for the next add.
        pVisual.sVisualIndex = m_sCount++;
        m_dicVisual.Add(pVisual.sVisualIndex, pVisual);

        return pVisual;
    }

    /// <summary>
    /// Loads the asset, instantiates a copy at the given pose and registers it under the next free
    /// index. It returns null when the asset cannot be loaded, and in that case nothing is added to
    /// the dictionary.
    /// </summary>
    private CVisual AddVisual(string strPath, Vector3 v3Position = new Vector3(), Quaternion qRotation = new Quaternion())
    {
        while (m_dicVisual.ContainsKey(m_sCount))
        {
            ++m_sCount;
        }

        // 에셋 리소스를 을 로드
        Object objResource = ResourceSwitcher.Load(strPath);
        if (objResource == null)
        {
            return null;
        }

        CVisual pVisual = new CVisual();
        // The loaded asset is only a template; the instance created here is what the wrapper owns
        // and what DestroyVisual later destroys.
        pVisual.pGameObject = (GameObject)GameObject.Instantiate(objResource, v3Position, qRotation);
        pVisual.pTransform = pVisual.pGameObject.transform;
        pVisual.sVisualIndex = m_sCount++;
        m_dicVisual.Add(pVisual.sVisualIndex, pVisual);

        return pVisual;
    }

    // 사용하지 않는 리소스를 추가
    public CVisual AddNotUseVisual(string strPath, bool bUnit = false, Vector3 v3Position = new Vector3(), Quaternion qRotation = new Quaternion(), bool bAfterEffect = false)
    {
        // Returns a visual for strPath. It reuses the first unused pooled entry, in dictionary
        // enumeration order, whose path and bAfterEffect flag both match, or else loads a new one.
        // Returns null for an empty path or an asset that fails to load.
        if (string.IsNullOrEmpty(strPath))
        {
            return null;
        }

        CVisual pVisual = null;
        foreach (short sKey in m_dicVisual.Keys)
        {
            pVisual = m_dicVisual[sKey];
            if (pVisual != null && pVisual.GetUse() == false && pVisual.strPath == strPath && bAfterEffect == pVisual.bAfterEffect)
            {
                // Marks the entry used and enables it, then reinitialises it and moves it to the
                // requested pose; bReCycle tells callers that this instance came from the pool.
                SetUseVisual(sKey, true);
                pVisual.Init(strPath, bUnit, bAfterEffect);
                pVisual.bReCycle = true;
                pVisual.pTransform.position = v3Position;
                pVisual.pTransform.rotation = qRotation;
                return pVisual;
            }
        }

        // No match was found in the pool, so a new instance is loaded at the requested pose and
        // marked as not recycled.
        pVisual = AddVisual(strPath, v3Position, qRotation);
        if (pVisual != null)
        {
            pVisual.Init(strPath, bUnit, bAfterEffect);
            pVisual.bReCycle = false;
        }

        return pVisual;
    }

    /// <summary>
    /// Loads an instance ahead of time and parks it, unused and disabled, under parent. A later
    /// AddNotUseVisual with the same path and bAfterEffect can then pick it up instead of loading
    /// again.
    /// </summary>
    public CVisual PreLoadVisual(string strPath, GameObject parent, bool bUnit = false, bool bAfterEffect = false)
    {
        if (string.IsNullOrEmpty(strPath))
        {
            return null;
        }

        CVisual pVisual = AddVisual(strPath, Vector3.zero, Quaternion.identity);
        if (pVisual == null)
        {
            return null;
        }

        pVisual.Init(strPath, bUnit, bAfterEffect);
        // Marking the instance unused is what makes it a reuse candidate for AddNotUseVisual and
        // subject to the timed removal.
        pVisual.SetUse(false);
        pVisual.Enable(false, false);
        pVisual.pTransform.parent = parent.transform;

        return pVisual;
    }

    /// <summary>
    /// Destroys the GameObject, releases the CVisual and removes the index, then clears the cache
    /// so that later lookups cannot return a removed entry. Returns false if the index is not
    /// known, in which case nothing is removed.
    /// </summary>
    public bool DestroyVisual(short sVisualIndex)
    {
        // If SetVisual fails only because the entry's GameObject is already gone, m_pVisual still
        // points at that entry. The entry is then still released and removed, and only an unknown
        // index returns false.
        if (SetVisual(sVisualIndex) == false && m_pVisual == null)
        {
            return false;
        }

        GameObject.Destroy(m_pVisual.pGameObject);
        m_pVisual.OnDestroy();
        m_pVisual = null;
        m_dicVisual.Remove(sVisualIndex);
        return true;
    }

    /// <summary>
    /// Sets the used flag and the enabled state together, so a visual marked unused is also hidden.
    /// An unknown index is ignored.
    /// </summary>
    public void SetUseVisual(short sVisualIndex, bool bUse)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return;
        }

        // 사용 여부만 설정
        m_pVisual.SetUse(bUse);
        m_pVisual.Enable(bUse, false);
    }

    /// <summary>
    /// Marks every unit visual as unused without hiding it, which makes each one a candidate for
    /// pooling reuse and for timed removal.
    /// </summary>
    public void ClearUseUnitBody()
    {
        // 캐릭터가 창고로..
        CVisual pVisual = null;
        foreach (short sKey in m_dicVisual.Keys)
        {
            if (m_dicVisual.ContainsKey(sKey))
            {
                pVisual = m_dicVisual[sKey];

                if (pVisual.bUnit == false)
                {
                    continue;
                }

                pVisual.SetUse(false);
            }
        }
    }

    /// <summary>
    /// Hides and deactivates every unit visual that is not in use; visuals in use and non-unit
    /// visuals are left untouched.
    /// </summary>
    public void NoneUnitRenderer(bool bValue)
    {
        CVisual pVisual = null;
        foreach (short sKey in m_dicVisual.Keys)
        {
            if (m_dicVisual.ContainsKey(sKey))
            {
                pVisual = m_dicVisual[sKey];
                if (pVisual.bUnit == false)
                {
                    continue;
                }

                if (pVisual.GetUse() == true)
                {
                    continue;
                }

                // These calls only change renderers and active state, not the dictionary, so they
                // are allowed inside the enumeration.
                RendererEnable(pVisual.sVisualIndex, false);
                Active(pVisual.sVisualIndex, false);
            }
        }
    }

    /// <summary>
    /// Destroys every unit visual that is not in use. The keys are gathered first and destroyed
    /// after the loop because DestroyVisual removes dictionary keys.
    /// </summary>
    public void NoneUnitDestroy(bool bValue)
    {
        List<short> lstRemove = new List<short>();
        CVisual pVisual = null;
        foreach (short sKey in m_dicVisual.Keys)
        {
            if (m_dicVisual.ContainsKey(sKey))
            {
                pVisual = m_dicVisual[sKey];
                if (pVisual.bUnit == false)
                {
                    continue;
                }

                if (pVisual.GetUse() == true)
                {
                    continue;
                }

                lstRemove.Add(sKey);
            }
        }

        for (int i = 0; i < lstRemove.Count; ++i)
        {
            DestroyVisual(lstRemove[i]);
        }

        lstRemove.Clear();
        lstRemove = null;
    }

    /// <summary>
    /// Returns the wrapper itself rather than a copy of its state, and leaves it as the cached
    /// entry for the next per-index call.
    /// </summary>
    public CVisual GetVisual(short sVisualIndex)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return null;
        }

        return m_pVisual;
    }

    /// <summary>
    /// Resolves an index into the m_pVisual cache and reports whether the entry is usable. It
    /// returns false for an unknown index, and also for a known index whose GameObject has been
    /// destroyed; Unity's overloaded == treats a destroyed object as null. Repeated calls on the
    /// same index skip the dictionary lookup.
    /// </summary>
    public bool SetVisual(short sVisualIndex)
    {
        // 같은 대상이면 검색하지 않는다
        if (m_pVisual != null)
        {
            if (m_pVisual.sVisualIndex == sVisualIndex)
            {
                // The cache is not cleared here, so a caller can still reach the stale entry
                // through m_pVisual, as DestroyVisual does.
                if (m_pVisual.pGameObject == null || m_pVisual.pGameObject.gameObject == null)
                {
                    return false;
                }

                return true;
            }
        }

        // The cache is cleared before the lookup, so after a miss no earlier entry stays selected.
        m_pVisual = null;
        if (m_dicVisual.ContainsKey(sVisualIndex) == true)
        {
            m_pVisual = m_dicVisual[sVisualIndex];

            if (m_pVisual.pGameObject == null || m_pVisual.pGameObject.gameObject == null)
            {
                return false;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Plays the clip and records it as the only entry in the animation list. Exceptions from Play,
    /// such as a missing Animation component, are only logged, and the list is still updated either
    /// way.
    /// </summary>
    public void AnimationPlay(short sVisualIndex, string strMotion)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return;
        }

        try
        {
            m_pVisual.pAnimation.Play(strMotion);
        }
        catch (System.Exception e)
        {
            CDefine.DebugLog(strMotion + ", " + e.Message);
        }
        
        m_pVisual.lstAnimation.Clear();
        m_pVisual.lstAnimation.Add(strMotion);
        m_pVisual.strLastAnimation = strMotion;
    }

    /// <summary>
    /// Sets the clip's playback speed first and then plays it. If setting the speed throws, the
    /// error is logged and the clip still plays at its current speed.
    /// </summary>
    public void AnimationSpeed(short sVisualIndex, string strMotion, float fSpeed)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return;
        }

        try
        {
            m_pVisual.pAnimation[strMotion].speed = fSpeed;
        }
        catch (System.Exception e)
        {
            CDefine.DebugLog(strMotion + ", " + e.Message);
        }

        AnimationPlay(sVisualIndex, strMotion);
    }

    /// <summary>
    /// Queues the clip after the current one; unlike AnimationPlay it does not touch lstAnimation
    /// or strLastAnimation.
    /// </summary>
    public void AnimationPlayQueued(short sVisualIndex, string strMotion)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return;
        }

        try
        {
            m_pVisual.pAnimation.PlayQueued(strMotion);
        }
        catch (System.Exception e)
        {
            CDefine.DebugLog(strMotion + ", " + e.Message);
        }
    }

    public void AnimationStop(short sVisualIndex, string strMotion)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return;
        }

        CDefine.strTemp = strMotion;
        m_pVisual.pAnimation.Stop(CDefine.strTemp);
    }

    /// <summary>
    /// Matching is by substring. Example: querying "attack" returns true when the list holds
    /// "attack01". The list only reflects what AnimationPlay and AnimationSpeed recorded.
    /// </summary>
    public bool IsAnimationInList(short sVisualIndex, string strMotion)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return false;
        }

        CDefine.strTemp = strMotion;
        for (int i = 0; i < m_pVisual.lstAnimation.Count; ++i)
        {
            if (m_pVisual.lstAnimation[i].Contains(CDefine.strTemp) == true)
            {
                return true;
            }
        }

        return false;
    }

    public void AnimationRewind(short sVisualIndex, string strMotion)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return;
        }

        CDefine.strTemp = strMotion;
        m_pVisual.pAnimation.Rewind(CDefine.strTemp);
    }

    /// <summary>
    /// Returns 0 for an unusable index; an unknown clip name is not caught here, unlike in the Play
    /// methods.
    /// </summary>
    public float AnimationLength(short sVisualIndex, string strMotion)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return 0;
        }

        CDefine.strTemp = strMotion;
        return m_pVisual.pAnimation[CDefine.strTemp].length;
    }

    public void SetPosition(short sVisualIndex, Vector3 v3Position)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return;
        }

        m_pVisual.pTransform.position = v3Position;
    }

    public void SetLocalPosition(short sVisualIndex, Vector3 v3Position)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return;
        }

        m_pVisual.pTransform.localPosition = v3Position;
    }

    public Vector3 GetLocalPosition(short sVisualIndex)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return Vector3.zero;
        }

        return m_pVisual.pTransform.localPosition;
    }

    /// <summary>
    /// Transform.position returns a Vector3 copy, so the value is read, changed and written back
    /// for the new height to take effect.
    /// </summary>
    public void SetPositionY(short sVisualIndex, float fY)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return;
        }

        Vector3 v3Position = m_pVisual.pTransform.position;
        v3Position.y = fY;
        m_pVisual.pTransform.position = v3Position;
    }

    public Vector3 GetPosition(short sVisualIndex)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return Vector3.zero;
        }

        return m_pVisual.pTransform.position;
    }

    /// <summary>
    /// This overload adds the Euler angles to the current rotation through Rotate, while the
    /// Quaternion overload replaces the rotation outright.
    /// </summary>
    public void SetRotation(short sVisualIndex, Vector3 v3Rotate)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return;
        }

        m_pVisual.pTransform.Rotate(v3Rotate);
    }

    public void SetRotation(short sVisualIndex, Quaternion qRotation)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return;
        }

        m_pVisual.pTransform.rotation = qRotation;
    }

    public Quaternion GetRotation(short sVisualIndex)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return Quaternion.identity;
        }

        return m_pVisual.pTransform.rotation;
    }

    public void ResetRotation(short sVisualIndex)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return;
        }

        m_pVisual.pTransform.rotation = Quaternion.identity;
    }

    /// <summary>
    /// Turns the visual from its own current position toward the target by delegating to the
    /// three-argument overload.
    /// </summary>
    public void LookRotation(short sVisualIndex, Vector3 v3TargetPosition)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return;
        }

        LookRotation(sVisualIndex, v3TargetPosition, m_pVisual.pTransform.position);
    }

    /// <summary>
    /// Moves only part of the way toward facing the target on each call: the Slerp fraction is
    /// Time.deltaTime * 7. Example: at 60 frames per second the fraction is about 0.117, so each
    /// call closes roughly 12% of the remaining angle. The method has to be called every frame to
    /// finish the turn.
    /// </summary>
    public void LookRotation(short sVisualIndex, Vector3 v3TargetPosition, Vector3 v3Position)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return;
        }

        // 위치
        // 바라볼 타겟
        Vector3 v3Direction = v3TargetPosition - v3Position;
        // 회전 Vector3를 Quaternion으로 변환
        Quaternion newQ = Quaternion.LookRotation(v3Direction);
        // 원본 회전, 새로운 회전, 회전 속도
        m_pVisual.pTransform.rotation = Quaternion.Slerp(m_pVisual.pTransform.rotation, newQ, Time.deltaTime * 7.0f);
    }

    /// <summary>
    /// Scales start sizes from the saved originals, not the current values, so repeated calls do
    /// not compound. Example: a saved size of 2.0 with fScale 1.5 gives 3.0 on every call. An
    /// fScale of 0 restores 2.0.
    /// </summary>
    public void SetParticleScale(short sVisualIndex, float fScale)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return;
        }
        
        if (m_pVisual.lstParticleSystem != null)
        {
            ParticleSystem particleSystem = null;
            for (int i = 0; i < m_pVisual.lstParticleSystem.Count; ++i)
            {
                particleSystem = m_pVisual.lstParticleSystem[i];
                // Only particle systems whose names were saved in dicSaveParticleSystem are
                // changed; any others keep their current size.
                if (particleSystem != null && m_pVisual.dicSaveParticleSystem.ContainsKey(particleSystem.name))
                {
                    // 원본 비율로
                    if (fScale == 0)
                    {
                        particleSystem.startSize = m_pVisual.dicSaveParticleSystem[particleSystem.name].fStartSize;
                    }
                    // 비율 적용
                    else
                    {
                        particleSystem.startSize = m_pVisual.dicSaveParticleSystem[particleSystem.name].fStartSize * fScale;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears the particles already emitted and restarts every particle system, so a reused effect
    /// starts from an empty state.
    /// </summary>
    public void SetParticlePlay(short sVisualIndex)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return;
        }

        if (m_pVisual.lstParticleSystem != null)
        {
            ParticleSystem particleSystem = null;
            for (int i = 0; i < m_pVisual.lstParticleSystem.Count; ++i)
            {
                particleSystem = m_pVisual.lstParticleSystem[i];
                if (particleSystem != null)
                {
                    particleSystem.Clear();
                    particleSystem.Play();
                }
            }
        }
    }

    /// <summary>
    /// Same result as SetParticleScale with an fScale of 0.
    /// </summary>
    public void RevertParticleScale(short sVisualIndex)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return;
        }

        if (m_pVisual.lstParticleSystem != null)
        {
            ParticleSystem particleSystem = null;
            for (int i = 0; i < m_pVisual.lstParticleSystem.Count; ++i)
            {
                particleSystem = m_pVisual.lstParticleSystem[i];
                if (particleSystem != null && m_pVisual.dicSaveParticleSystem.ContainsKey(particleSystem.name))
                {
                    particleSystem.startSize = m_pVisual.dicSaveParticleSystem[m_pVisual.lstParticleSystem[i].name].fStartSize;
                }
            }
        }
    }

    /// <summary>
    /// Halves the saved emission rate, but only for systems whose saved rate is above 1.0. Example:
    /// a saved rate of 10 becomes 5, while 0.8 is left unchanged. All trail renderers are switched
    /// off as well.
    /// </summary>
    public void SetLowGraphicParticle(short sVisualIndex)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return;
        }

        if (m_pVisual.lstParticleSystem != null)
        {
            ParticleSystem particleSystem = null;
            for (int i = 0; i < m_pVisual.lstParticleSystem.Count; ++i)
            {
                particleSystem = m_pVisual.lstParticleSystem[i];
                if (particleSystem != null && m_pVisual.dicSaveParticleSystem.ContainsKey(particleSystem.name))
                {
                    // 1.0보다 작으면 저사양 모드에서 줄이지 않는다
                    if (m_pVisual.dicSaveParticleSystem[particleSystem.name].fEmissionRate > 1.0f)
                    {
                        particleSystem.emissionRate = m_pVisual.dicSaveParticleSystem[particleSystem.name].fEmissionRate * 0.5f;
                    }
                }
            }
        }

        // A trail switched off here can still be switched back on by UpdateTrailRenderer while
        // fDelayRendererEnableTime is pending.
        if (m_pVisual.lstTrailRenderer != null)
        {
            TrailRenderer trailRenderer = null;
            for (int i = 0; i < m_pVisual.lstTrailRenderer.Count; ++i)
            {
                trailRenderer = m_pVisual.lstTrailRenderer[i];
                if (trailRenderer != null)
                {
                    trailRenderer.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Returns the longest startDelay + duration over all particle systems. Example: systems (0.5 +
    /// 2) and (0 + 3) give 3. It returns 0 when there are no particle systems or the index is
    /// unusable.
    /// </summary>
    public float GetParticleDurationTime(short sVisualIndex)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return 0;
        }

        float fDurationTime = 0;
        if (m_pVisual.lstParticleSystem != null)
        {
            ParticleSystem particleSystem = null;
            for (int i = 0; i < m_pVisual.lstParticleSystem.Count; ++i)
            {
                particleSystem = m_pVisual.lstParticleSystem[i];
                if (particleSystem == null)
                {
                    continue;
                }

                if (fDurationTime < particleSystem.startDelay + particleSystem.duration)
                {
                    fDurationTime = particleSystem.startDelay + particleSystem.duration;
                }
            }
        }

        return fDurationTime;
    }

    public void SetScale(short sVisualIndex, Vector3 v3Scale)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return;
        }

        m_pVisual.pTransform.localScale = v3Scale;
    }

    /// <summary>
    /// Writes a uniform scale through the shared CDefine.v3Temp. Vector3 is a struct, so localScale
    /// receives a copy and later reuse of v3Temp does not affect this visual.
    /// </summary>
    public void SetScale(short sVisualIndex, float fScale)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return;
        }

        CDefine.v3Temp.x = fScale;
        CDefine.v3Temp.y = fScale;
        CDefine.v3Temp.z = fScale;
        m_pVisual.pTransform.localScale = CDefine.v3Temp;
    }

    public void EnableCollider(short sVisualIndex, bool bValue)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return;
        }

        if (m_pVisual.lstCollider != null)
        {
            for (int i = 0; i < m_pVisual.lstCollider.Count; ++i)
            {
                m_pVisual.lstCollider[i].enabled = bValue;
            }
        }
    }

    /// <summary>
    /// Changes the root object's own active flag.
    /// </summary>
    public void Active(short sVisualIndex, bool bValue)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return;
        }

        m_pVisual.pGameObject.gameObject.SetActive(bValue);
    }

    public bool GetActive(short sVisualIndex)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return false;
        }

        // activeInHierarchy is false when any parent is inactive, so this can return false right
        // after Active(index, true).
        return m_pVisual.pGameObject.gameObject.activeInHierarchy;
    }

    /// <summary>
    /// If the root object has a Renderer, its state decides the result. Otherwise the first
    /// non-null renderer in the list whose name is not "arrow" decides it. The result is false when
    /// no renderer qualifies.
    /// </summary>
    public bool IsRendererEnable(short sVisualIndex)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return false;
        }

        if (m_pVisual.pGameObject.GetComponent<Renderer>())
        {
            return m_pVisual.pGameObject.GetComponent<Renderer>().enabled;
        }

        if (m_pVisual.lstRenderer != null)
        {
            Renderer renderer = null;
            for (int i = 0; i < m_pVisual.lstRenderer.Count; ++i)
            {
                renderer = m_pVisual.lstRenderer[i];
                if (renderer == null)
                {
                    continue;
                }

                if (renderer.name != "arrow")
                {
                    return renderer.enabled;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Sets the root Renderer, when there is one, and every non-null renderer in the list to
    /// bValue.
    /// </summary>
    public void RendererEnable(short sVisualIndex, bool bValue)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return;
        }

        if (m_pVisual.pGameObject.GetComponent<Renderer>())
        {
            m_pVisual.pGameObject.GetComponent<Renderer>().enabled = bValue;
        }

        if (m_pVisual.lstRenderer != null)
        {
            Renderer renderer = null;
            for (int i = 0; i < m_pVisual.lstRenderer.Count; ++i)
            {
                renderer = m_pVisual.lstRenderer[i];
                if (renderer == null)
                {
                    continue;
                }

                renderer.enabled = bValue;
            }
        }
    }

    /// <summary>
    /// Changes only the first renderer whose transform name equals strBip; later renderers with the
    /// same name keep their state.
    /// </summary>
    public void RendererEnable(short sVisualIndex, string strBip, bool bValue)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return;
        }
        
        if (m_pVisual.lstRenderer != null)
        {
            Renderer renderer = null;
            for (int i = 0; i < m_pVisual.lstRenderer.Count; ++i)
            {
                renderer = m_pVisual.lstRenderer[i];
                if (renderer == null)
                {
                    continue;
                }
                if (renderer.transform.name == strBip)
                {
                    renderer.enabled = bValue;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Writes the textures saved by SetMonsterPartTexture back into _MainTex, matching by renderer
    /// name and material index. The saved set is then emptied, so a second restore does nothing.
    /// </summary>
    public void RestoreMonsterPartTexture(short sVisualIndex)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return;
        }

        if (m_pVisual.dicTexturePart == null)
        {
            return;
        }

        if (m_pVisual.lstRenderer != null)
        {
            Renderer renderer = null;
            for (int i = 0; i < m_pVisual.lstRenderer.Count; ++i)
            {
                renderer = m_pVisual.lstRenderer[i];
                if (renderer == null)
                {
                    continue;
                }
                
                if (m_pVisual.dicTexturePart.ContainsKey(renderer.name))
                {
                    string strKey = renderer.name;
                    if (renderer.materials != null)
                    {
                        Texture pTexture = null;
                        for (int j = 0; j < renderer.materials.Length; ++j)
                        {
                            pTexture = null;
                            if (j < m_pVisual.dicTexturePart[strKey].Count)
                            {
                                pTexture = m_pVisual.dicTexturePart[strKey][j];
                            }

                            // A null slot is padding for a material index that was never changed,
                            // so that material is skipped.
                            if (pTexture == null)
                            {
                                continue;
                            }
                            renderer.materials[j].SetTexture("_MainTex", pTexture);
                        }
                    }
                }
            }
        }

        m_pVisual.dicTexturePart.Clear();
    }

    /// <summary>
    /// Swaps _MainTex on the materials of each renderer named in dicTexturePart. The texture paths
    /// are listed by material index, and an empty path leaves that material alone. The texture in
    /// place before each swap is saved first, so RestoreMonsterPartTexture can undo it.
    /// </summary>
    public void SetMonsterPartTexture(short sVisualIndex, Dictionary<string, List<string>> dicTexturePart)
    {
        if (dicTexturePart == null)
        {
            return;
        }

        if (SetVisual(sVisualIndex) == false)
        {
            return;
        }

        // Each call starts a new saved set, so the originals captured are whatever the materials
        // hold at the time of this call.
        m_pVisual.dicTexturePart = new Dictionary<string, List<Texture>>();
        if (m_pVisual.lstRenderer != null)
        {
            Renderer renderer = null;
            for (int i = 0; i < m_pVisual.lstRenderer.Count; ++i)
            {
                renderer = m_pVisual.lstRenderer[i];
                if (renderer == null)
                {
                    continue;
                }

                if (renderer.name == "FX_blackshadow")
                {
                    continue;
                }

                if (dicTexturePart.ContainsKey(renderer.name))
                {
                    string strKey = renderer.name;
                    if (renderer.materials != null)
                    {
                        // 다른 부위를 위해서 텍스쳐
                        // 변경 전의 원본을 알고 있어야 한다
                        string strPath = string.Empty;
                        // Example: paths ["", "b"] for a renderer give j=0 skipped and j=1 loaded.
                        // The saved list becomes [null, original of material 1], and restoring
                        // then touches only material 1.
                        Texture2D pChange = null;
                        for (int j = 0; j < renderer.materials.Length; ++j)
                        {
                            strPath = string.Empty;
                            // 마티리얼에 연결된 텍스쳐에 지정하기 위해
                            if (j < dicTexturePart[strKey].Count)
                            {
                                strPath = dicTexturePart[strKey][j];
                            }
                            
                            if (strPath == string.Empty)
                            {
                                continue;
                            }

                            // A path whose texture fails to load leaves that material unchanged
                            // and saves nothing for it.
                            pChange = (Texture2D)ResourceSwitcher.Load(strPath, typeof(Texture2D));
                            if (pChange != null)
                            {
                                // 나중에 복구할 것인가?
                                if (m_pVisual.dicTexturePart.ContainsKey(strKey) == false)
                                {
                                    m_pVisual.dicTexturePart.Add(strKey, new List<Texture>());
                                }
                                // A slot is added only when index j has not been saved yet. Earlier
                                // skipped indices are padded with null so the saved list stays in
                                // step with the material indices.
                                while (m_pVisual.dicTexturePart[strKey].Count < j)
                                {
                                    m_pVisual.dicTexturePart[strKey].Add(null);
                                }
                                if (m_pVisual.dicTexturePart[strKey].Count <= j)
                                {
                                    m_pVisual.dicTexturePart[strKey].Add(renderer.materials[j].GetTexture("_MainTex"));
                                }
                                renderer.materials[j].SetTexture("_MainTex", pChange);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns 1, meaning opaque, for an unusable index, and otherwise the alpha last set by
    /// SetSkinnedMeshTextureAlpha or RestoreShader.
    /// </summary>
    public float GetSkinnedMeshTextureAlpha(short sVisualIndex)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return 1;
        }

        return m_pVisual.fShaderAlpha;
    }

    /// <summary>
    /// Fades every material of every renderer, as well as the shadow sprite. A value of 1.0
    /// restores each material's shader from dicShader, and any other value switches to
    /// Transparent/Diffuse. A call with the stored alpha returns early.
    /// </summary>
    public void SetSkinnedMeshTextureAlpha(short sVisualIndex, string strProperty, float fValue)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return;
        }

        if (m_pVisual.fShaderAlpha == fValue)
        {
            return;
        }
        m_pVisual.fShaderAlpha = fValue;

        // 쉐도우도 표시되므로
        if (m_pVisual.uiSpriteShadow != null)
        {
            m_pVisual.uiSpriteShadow.alpha = fValue;
        }

        if (m_pVisual.lstRenderer != null)
        {
            Renderer renderer = null;
            for (int i = 0; i < m_pVisual.lstRenderer.Count; ++i)
            {
                renderer = m_pVisual.lstRenderer[i];
                if (renderer == null)
                {
                    continue;
                }

                if (renderer.materials != null)
                {
                    // 투명인 경우 전부 적용해준다. (신비한 기사)
                    for (int j = 0; j < renderer.materials.Length; ++j)
                    {
                        // dicShader is indexed directly, so every material name must be a key in
                        // it, or the Dictionary throws KeyNotFoundException.
                        if (fValue == 1.0f)
                        {
                            renderer.materials[j].shader = (Shader)ResourceSwitcher.Load(m_pVisual.dicShader[renderer.materials[j].name], typeof(Shader));
                        }
                        else
                        {
                            renderer.materials[j].shader = (Shader)ResourceSwitcher.Load("Transparent/Diffuse", typeof(Shader));
                        }

                        if (renderer.materials[j].HasProperty(strProperty))
                        {
                            Color color = renderer.materials[j].GetColor(strProperty);
                            // Materials whose names contain body or Body get half the alpha while
                            // faded. Example: 0.6 gives 0.3 on body materials and 0.6 on all
                            // others.
                            if (fValue != 1.0f && (renderer.materials[j].name.Contains("body") == true || renderer.materials[j].name.Contains("Body") == true))
                            {
                                color.a = fValue * 0.5f;
                            }
                            else
                            {
                                color.a = fValue;
                            }
                            renderer.materials[j].SetColor(strProperty, color);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Works on the first material, across all renderers, whose name contains strPart; the return
    /// below stops after that one. It neither updates fShaderAlpha nor returns early on an
    /// unchanged value.
    /// </summary>
    public void SetSkinnedMeshTextureAlpha(short sVisualIndex, string strProperty, string strPart, float fValue)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return;
        }

        if (m_pVisual.lstRenderer != null)
        {
            Renderer renderer = null;
            for (int i = 0; i < m_pVisual.lstRenderer.Count; ++i)
            {
                renderer = m_pVisual.lstRenderer[i];
                if (renderer == null)
                {
                    continue;
                }

                if (renderer.materials != null)
                {
                    for (int j = 0; j < renderer.materials.Length; ++j)
                    {
                        if (renderer.materials[j].name.Contains(strPart))
                        {
                            if (fValue == 1.0f)
                            {
                                renderer.materials[j].shader = (Shader)ResourceSwitcher.Load(m_pVisual.dicShader[renderer.materials[j].name], typeof(Shader));
                            }
                            else
                            {
                                renderer.materials[j].shader = (Shader)ResourceSwitcher.Load("Transparent/Diffuse", typeof(Shader));
                            }

                            if (renderer.materials[j].HasProperty(strProperty))
                            {
                                Color color = renderer.materials[j].GetColor(strProperty);
                                color.a = fValue;
                                renderer.materials[j].SetColor(strProperty, color);
                            }
                            return;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Loads and assigns the shader again for each material; FX_blackshadow renderers are skipped.
    /// </summary>
    public void ChangeShader(short sVisualIndex, string strShader)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return;
        }

        if (m_pVisual.lstRenderer != null)
        {
            Renderer renderer = null;
            for (int i = 0; i < m_pVisual.lstRenderer.Count; ++i)
            {
                renderer = m_pVisual.lstRenderer[i];
                if (renderer == null)
                {
                    continue;
                }

                if (renderer.name == "FX_blackshadow")
                {
                    continue;
                }

                if (renderer.materials != null)
                {
                    for (int j = 0; j < renderer.materials.Length; ++j)
                    {
                        renderer.materials[j].shader = (Shader)ResourceSwitcher.Load(strShader, typeof(Shader));
                    }
                }
            }
        }
    }


    /// <summary>
    /// Returns the colour of the first material that has strProperty, skipping FX_blackshadow
    /// renderers. It returns white when there is none or the index is unusable.
    /// </summary>
    public Color GetShaderColor(short sVisualIndex, string strProperty)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return Color.white;
        }

        if (m_pVisual.lstRenderer != null)
        {
            Renderer renderer = null;
            for (int i = 0; i < m_pVisual.lstRenderer.Count; ++i)
            {
                renderer = m_pVisual.lstRenderer[i];
                if (renderer == null)
                {
                    continue;
                }

                if (renderer.name == "FX_blackshadow")
                {
                    continue;
                }

                if (renderer.materials != null)
                {
                    for (int j = 0; j < renderer.materials.Length; ++j)
                    {
                        if (renderer.materials[j].HasProperty(strProperty))
                        {
                            return renderer.materials[j].GetColor(strProperty);
                        }
                    }
                }
            }
        }

        return Color.white;
    }

    /// <summary>
    /// Assigns one shader to every material except those on FX_blackshadow. It then sets up to two
    /// colours and one float, each only on materials that have the named property.
    /// </summary>
    public void ChangeShaderColor(short sVisualIndex, string strShader, string strProperty, Color color, string strProperty2 = "", Color color2 = new Color(), string strProperty3 = "", float fValue3 = 0)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return;
        }

        if (m_pVisual.lstRenderer != null)
        {
            Renderer renderer = null;
            // The shader is loaded once here and shared by every material, unlike ChangeShader,
            // which loads it per material.
            Shader shader = (Shader)ResourceSwitcher.Load(strShader, typeof(Shader));
            for (int i = 0; i < m_pVisual.lstRenderer.Count; ++i)
            {
                renderer = m_pVisual.lstRenderer[i];
                if (renderer == null)
                {
                    continue;
                }

                if (renderer.name == "FX_blackshadow")
                {
                    continue;
                }

                if (renderer.materials != null)
                {
                    for (int j = 0; j < renderer.materials.Length; ++j)
                    {
                        renderer.materials[j].shader = shader;
                        if (renderer.materials[j].HasProperty(strProperty))
                        {
                            renderer.materials[j].SetColor(strProperty, color);
                        }
                        if (renderer.materials[j].HasProperty(strProperty2))
                        {
                            renderer.materials[j].SetColor(strProperty2, color2);
                        }
                        if (renderer.materials[j].HasProperty(strProperty3))
                        {
                            renderer.materials[j].SetFloat(strProperty3, fValue3);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Puts back each material's shader from dicShader, keyed by material name, and resets _Color
    /// to white. It also resets the stored alpha and the shadow sprite to opaque.
    /// </summary>
    public void RestoreShader(short sVisualIndex)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return;
        }

        // With fShaderAlpha at 1, a later SetSkinnedMeshTextureAlpha call with 1 returns early,
        // which matches the shaders restored here.
        m_pVisual.fShaderAlpha = 1.0f;

        if (m_pVisual.uiSpriteShadow != null)
        {
            m_pVisual.uiSpriteShadow.alpha = 1.0f;
        }
        
        if (m_pVisual.lstRenderer != null)
        {
            Renderer renderer = null;
            for (int i = 0; i < m_pVisual.lstRenderer.Count; ++i)
            {
                renderer = m_pVisual.lstRenderer[i];
                if (renderer == null)
                {
                    continue;
                }

                if (renderer.name == "FX_blackshadow")
                {
                    continue;
                }

                if (renderer.materials != null)
                {
                    for (int j = 0; j < renderer.materials.Length; ++j)
                    {
                        renderer.materials[j].shader = (Shader)ResourceSwitcher.Load(m_pVisual.dicShader[renderer.materials[j].name], typeof(Shader));
                        renderer.materials[j].SetColor("_Color", Color.white);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the shader name of the first non-null material found. It returns an empty string
    /// when there is none or the index is unusable.
    /// </summary>
    public string GetShaderName(short sVisualIndex)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return string.Empty;
        }

        if (m_pVisual.lstRenderer != null)
        {
            Renderer renderer = null;
            for (int i = 0; i < m_pVisual.lstRenderer.Count; ++i)
            {
                renderer = m_pVisual.lstRenderer[i];
                if (renderer == null)
                {
                    continue;
                }

                if (renderer.materials != null)
                {
                    for (int j = 0; j < renderer.materials.Length; ++j)
                    {
                        if (renderer.materials[j] != null)
                        {
                            return renderer.materials[j].shader.name;
                        }
                    }
                }
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Parents the child to the socket named strBipName on the parent visual and snaps it to that
    /// socket. It returns false if either index is unusable or the socket is unknown.
    /// </summary>
    public bool Attach(short sVisualIndexParent, short sVisualIndexChild, string strBipName)
    {
        CVisual pParent = GetVisual(sVisualIndexParent);
        if (pParent == null)
        {
            return false;
        }

        CVisual pChild = GetVisual(sVisualIndexChild);
        if (pChild == null)
        {
            return false;
        }

        if (pParent.dicBipSocket.ContainsKey(strBipName))
        {
            // Setting Transform.parent keeps the world pose, which is why the local position,
            // rotation and scale are reset next to place the child exactly on the socket.
            pChild.pTransform.parent = pParent.dicBipSocket[strBipName];

            pChild.pTransform.localPosition = Vector3.zero;
            pChild.pTransform.localRotation = Quaternion.identity;
            pChild.pTransform.localScale = Vector3.one;
            return true;
        }

        return false;
    }

    public bool Detach(short sVisualIndexChild)
    {
        CVisual pChild = GetVisual(sVisualIndexChild);
        if (pChild == null)
        {
            return false;
        }

        // Moves the child to the scene root; Transform.parent keeps its world pose.
        pChild.pTransform.parent = null;
        return true;
    }

    /// <summary>
    /// Returns Vector3.zero for an unusable index or an unknown socket, which cannot be told apart
    /// from a socket sitting at the origin.
    /// </summary>
    public Vector3 GetPositionBip(short sVisualIndex, string strBipName)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return Vector3.zero;
        }

        if (m_pVisual.dicBipSocket != null && m_pVisual.dicBipSocket.ContainsKey(strBipName))
        {
            return m_pVisual.dicBipSocket[strBipName].position;
        }

        return Vector3.zero;
    }

    public void SetPositionBip(short sVisualIndex, string strBipName, Vector3 v3Position)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return;
        }

        if (m_pVisual.dicBipSocket != null && m_pVisual.dicBipSocket.ContainsKey(strBipName))
        {
            m_pVisual.dicBipSocket[strBipName].position = v3Position;
        }
    }

    public Vector3 GetRotationBip(short sVisualIndex, string strBipName)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return Vector3.zero;
        }

        return Vector3.zero;
    }

    /// <summary>
    /// Returns null both for an unusable index and for a visual at the scene root.
    /// </summary>
    public Transform GetParent(short sVisualIndex)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return null;
        }

        return m_pVisual.pTransform.parent;
    }

    /// <summary>
    /// Does nothing when the visual has no Projector.
    /// </summary>
    public void SetProjectorOthographicSize(short sVisualIndex, float fValue)
    {
        if (SetVisual(sVisualIndex) == false)
        {
            return;
        }

        if (m_pVisual.pProjector == null)
        {
            return;
        }

        m_pVisual.pProjector.orthographicSize = fValue;
    }

    /// <summary>
    /// Exposes the live dictionary, not a copy, so additions or removals made through it are seen
    /// by every lookup in this manager.
    /// </summary>
    public Dictionary<short, CVisual> dicVisual { get { return m_dicVisual; } set { m_dicVisual = value; } }
}
