/*
 * Wraps a sound control fetched from the client singleton and passes most play, stop, pause,
 * volume and mute requests to it by key. Those that take a key return early when it is null or
 * empty. Init registers the scene's sound root with that control and caches each child AudioSource
 * name, and OnDestroy passes those names back to remove the files. AddPlay keeps its own pool of
 * effect voices so that one key can sound several times at once. Update marks each voice idle once
 * its clip length has elapsed, so AddPlay can reuse it. Init must run before any other call,
 * because every method uses the control it fetches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// @brief : 씬별로 사용되는 사운드들을 관리해주는 매니저 클래스.
/// @remark: 씬이 바뀔때마다 사운드 리소스등이 변경된다.
/// @date  : 2014/12/12 12:19:05
/// </summary>
public class CSoundManager : CManager
{
    /// <summary>
    /// Parent for the cloned effect voices. Init assigns it with a scene-wide lookup, which
    /// replaces any value set in the inspector.
    /// </summary>
    [SerializeField]
    private GameObject m_goAudioSource;

    /// <summary>
    /// Assigned in Init and dereferenced by every forwarding method, so those methods throw if
    /// called before Init.
    /// </summary>
    CSoundControl m_pSoundControl = null;

    // 로드된 사운드 이름들에 대한 캐싱 리스트.
    List<string> m_lstSoundName = new List<string>();

    // 추가 이펙트 사운드 관리
    public class CAddSound
    {
        public AudioSource pAudioSource; // 추가 생성된 소리 관리
        public float fStartTime;         // 시작 시간
        public bool bUse;                // 재생 여부
        /// <summary>
        /// Sound key this voice was made for. AddPlay matches on it when it looks for an idle voice
        /// of the same sound.
        /// </summary>
        public string strKey;
    }       

    /// <summary>
    /// One entry for each voice AddPlay has made since the last ClearAddSound. A finished entry is
    /// marked idle and kept for reuse, not removed.
    /// </summary>
    [SerializeField]
    private List<CAddSound> m_lstAddSound = new List<CAddSound>();

    /// <summary>
    /// Registration data goes to the base manager, and all setup work waits for Init.
    /// </summary>
    public CSoundManager(CManager.EManagerID eManagerID, float fUpdateTime) : base(eManagerID, fUpdateTime)
    {
    }

    /// <summary>
    /// @brief: 소멸자.  
    /// </summary>
    public override void OnDestroy()
    {
        // The cached names go back to the control first, then the pooled voices are destroyed, and
        // only then is the name cache emptied.
        m_pSoundControl.RemoveFile(m_lstSoundName);

        ClearAddSound();

        m_lstSoundName.Clear();
        m_lstSoundName = null;
    }    

    /// <summary>
    /// @brief:  초기화.
    /// </summary>
    public override void Init()
    {
        // The client returns a base control, and the cast assumes the sound ID gives a
        // CSoundControl.
        m_pSoundControl = (CSoundControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SOUND_CONTROL);

        m_pSoundControl.AddFile(CSingletonMono<CHierarchy>.Instance.obSoundRoot);
        // The true argument includes inactive children, so disabled sources under the root are
        // cached as well.
        AudioSource[] audioArray = CSingletonMono<CHierarchy>.Instance.obSoundRoot.GetComponentsInChildren<AudioSource>(true);
        for (int i = 0; i < audioArray.Length; ++i)
        {
            m_lstSoundName.Add(audioArray[i].name);
        }

        // Found by object name across the whole scene. AddPlay parents its clones under this
        // object, so it must be found before AddPlay clones.
        m_goAudioSource = GameObject.Find("AudioSource");
    }

    /// <summary>
    /// @brief: 리소스 파일로 부터 데이터 로딩.
    /// </summary>
    public override IEnumerator LoadFromFile()
    {        
        // Waits one frame, then reports to the game main manager that this manager has finished
        // loading. No file is read here.
        yield return null;

        CGameMain pGameMain = (CGameMain)Manager(CManager.EManagerID.MI_GAME_MAIN);
        pGameMain.AddManagerLoadComplete();
    }


    /// <summary>
    /// @brief: 업데이트 처리.
    /// </summary>
    public override void Update()
    {
        // Only the pooled effect voices get per-frame work here.
        UpdateAddSound();
    }

    /// <summary>
    /// @brief: 추가 이펙트 사운드 처리.
    /// </summary>
    private void UpdateAddSound()
    {
        CAddSound pAddSound = null;

        for (int i = 0; i < m_lstAddSound.Count; i++)
        {
            pAddSound = m_lstAddSound[i];
            // A voice becomes idle once its start time plus its clip length is at or before now.
            // For example, a voice started at 10.0 with a 1.5 s clip is freed on the first frame
            // where Time.time reaches 11.5. Entries with no source or no clip are left as they
            // are.
            if (pAddSound != null && pAddSound.pAudioSource != null && pAddSound.pAudioSource.clip != null &&
                pAddSound.bUse && pAddSound.fStartTime + pAddSound.pAudioSource.clip.length <= Time.time)
            {
                if (m_lstAddSound[i].pAudioSource != null && m_lstAddSound[i].pAudioSource.gameObject != null)
                    pAddSound.bUse = false;
            }
        }
    }   

    /// <summary>
    /// @brief: 추가 사운드 클리어 처리.
    /// </summary>
    public void ClearAddSound()
    {
        // Destroys the game object of each pooled voice, then empties the pool. This includes the
        // first voice for each key, which is the control's own AudioSource rather than a clone.
        for (int i = 0; i < m_lstAddSound.Count; i++)
        {
            if (m_lstAddSound[i].pAudioSource != null && m_lstAddSound[i].pAudioSource.gameObject != null)
                UnityEngine.GameObject.Destroy(m_lstAddSound[i].pAudioSource.gameObject);
        }
        m_lstAddSound.Clear();
    }

    /// <summary>
    /// @brief: 전체 처리.
    /// </summary>
    public void Clear()
    {
        // Acts on the control only. The pooled voices stay in place.
        m_pSoundControl.Clear();
    }

    public void Delete(string strName)
    {
        m_pSoundControl.Delete(strName);
    }

    /// <summary>
    /// @brief: 특정 사운드 플레이 중인지 확인.
    /// </summary>
    public bool IsPlaying(string strKey)
    {
        if (strKey == null || strKey == string.Empty)
            return false;

        return m_pSoundControl.IsPlaying(strKey);
    }    

   /// <summary>
   /// @brief: 사운드 장의 시간 체크.
   /// </summary>
    public float GetSoundLength(string strKey)
    {
        if (strKey == null || strKey == string.Empty)
            return 0.0f;

        // A null or empty key gives 0 without asking the control. Any other key gets its length
        // from the control.
        return m_pSoundControl.GetSoundLength(strKey);
    }

    /// <summary>
    /// @brief: 해설 멈추기. 
    /// </summary>
    public void StopBcast()
    {
        m_pSoundControl.StopBcast();        
    }

    /// <summary>
    /// @brief: 해설 플레이 중인지 확인.
    /// </summary>
    public bool IsBcastPlaying()
    {
        return m_pSoundControl.IsBcastPlaying();
    }
    
    /// <summary>
    /// @brief: 추가 이펙트 사운드 플레이.
    /// </summary>
    public void AddPlay(string strKey)
    {
        if (strKey == null || strKey == string.Empty)
            return;
        
        // With the FX option off, the call does nothing and adds nothing to the pool.
        COptionControl pOption = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
        if (pOption.GetFXSoundOn() == false)
            return;
        CAddSound pAddSound = null;
        // The control's source for this key is both the first voice and the model whose settings
        // are copied into clones. A key the control does not return a source for does nothing.
        AudioSource pOriginAudioSource = m_pSoundControl.GetAudioSource(strKey);
        if (pOriginAudioSource == null)
            return;            

        // Counts the entries already made for this key and stops at the first idle one, which is
        // then reused. When it stops early, the count covers only the entries before that one.
        int SameKeyCount = 0;
        // 전부 사용중이면 새로 생성
        for (int i = 0; i < m_lstAddSound.Count; i++)
        {
            if (m_lstAddSound[i].strKey == strKey)
            {
                ++SameKeyCount;
                if (m_lstAddSound[i].bUse == false)
                {
                    pAddSound = m_lstAddSound[i];
                    break;
                }
            }
        }
        
        // With no idle voice, the first voice for a key is the control's source itself, and each
        // later voice is a new clone. Example: playing one key three times while the earlier plays
        // still sound gives the entries original, clone, clone.
        if (pAddSound == null)
        {
            AudioSource pPlayAudioSource = pOriginAudioSource;
            if (SameKeyCount != 0)
            {
                // A new empty object named after the key and parented under the audio source root
                // object.
                GameObject clone = new GameObject();
                clone.name = strKey;
                clone.transform.parent = m_goAudioSource.transform;

                AudioSource cloneAudioSource = (AudioSource)clone.AddComponent(typeof(AudioSource));                                

                // Copies the playback settings one at a time, clip included, so the clone sounds
                // like the original. time and timeSamples also copy the original's current play
                // position.
                cloneAudioSource.bypassEffects = pOriginAudioSource.bypassEffects;
                cloneAudioSource.clip = pOriginAudioSource.clip;
                cloneAudioSource.dopplerLevel = pOriginAudioSource.dopplerLevel;
                cloneAudioSource.ignoreListenerPause = pOriginAudioSource.ignoreListenerPause;
                cloneAudioSource.ignoreListenerVolume = pOriginAudioSource.ignoreListenerVolume;
                cloneAudioSource.loop = pOriginAudioSource.loop;
                cloneAudioSource.maxDistance = pOriginAudioSource.maxDistance;
                cloneAudioSource.minDistance = pOriginAudioSource.minDistance;
                cloneAudioSource.mute = pOriginAudioSource.mute;
                cloneAudioSource.pan = pOriginAudioSource.pan;
                cloneAudioSource.panLevel = pOriginAudioSource.panLevel;
                cloneAudioSource.pitch = pOriginAudioSource.pitch;
                cloneAudioSource.playOnAwake = pOriginAudioSource.playOnAwake;
                cloneAudioSource.priority = pOriginAudioSource.priority;
                cloneAudioSource.rolloffMode = pOriginAudioSource.rolloffMode;
                cloneAudioSource.spread = pOriginAudioSource.spread;
                cloneAudioSource.time = pOriginAudioSource.time;
                cloneAudioSource.timeSamples = pOriginAudioSource.timeSamples;
                cloneAudioSource.velocityUpdateMode = pOriginAudioSource.velocityUpdateMode;
                cloneAudioSource.volume = pOriginAudioSource.volume;                

                pPlayAudioSource = cloneAudioSource;
            }

            pAddSound = new CAddSound();
            pAddSound.strKey = strKey;
            pAddSound.pAudioSource = pPlayAudioSource;

            m_lstAddSound.Add(pAddSound);
        }

        // The object is activated first because an AudioSource on an inactive object does not
        // play. The start time is stamped so UpdateAddSound can free the voice once the clip
        // length has passed.
        pAddSound.pAudioSource.gameObject.SetActive(true);
        pAddSound.pAudioSource.Play();
        pAddSound.fStartTime = Time.time;
        pAddSound.bUse = true;
    }

    /// <summary>
    /// @brief: 플레이. 
    /// </summary>
    public void Play(string strKey, bool bContinue = false)
    {
        if (strKey == null || strKey == string.Empty)
            return;

        // bContinue is passed straight to the control, which decides what it means.
        m_pSoundControl.Play(strKey, bContinue);
    }

    

    /// <summary>
    /// @brief: 모션 사운드 재생
    /// </summary>
    public void PlayMotionSound(int iIndex, string strMotion, bool bContinue = false, float fDelay = 0.0f)
    {
        if (strMotion == null || strMotion == string.Empty)
            return;

        // The control maps an index and a motion name to a sound key. An empty result means no
        // sound is set for that motion.
        string strMotionSound = m_pSoundControl.GetMotionSound(iIndex, strMotion);
        if (strMotionSound == null || strMotionSound == string.Empty)
            return;

        // A nonzero delay picks the delayed overload, and bContinue is then ignored. A zero delay
        // plays through the bContinue overload.
        if (fDelay != 0.0f)
            m_pSoundControl.Play(strMotionSound, fDelay);
        else
            m_pSoundControl.Play(strMotionSound, bContinue);
    }

    /// <summary>
    /// @brief: 모션 사운드 재생
    /// </summary>
    public void PlayMotionSoundAtState(int iIndex, CAnimatorController.e_State eState, bool bContinue = false)
    {
        if (eState == CAnimatorController.e_State.None)
            return;

        string strMotion = string.Empty;
        // Indexes 1 and 2 share one table of motion names, and every other index uses a second
        // table. A state with no case leaves the name empty, and the lookup below still runs with
        // that empty name.
        switch (iIndex)
        {
            case 1:
            case 2:
            {
                switch (eState)
                {
                    case CAnimatorController.e_State.AttackReady:    /**< 조준 */ strMotion = "조준"; break;
                    case CAnimatorController.e_State.AttackShoot:    /**< 발사 */ strMotion = "발사"; break;
                    case CAnimatorController.e_State.Attack:         /**< 공격 */ strMotion = "공격"; break;
                    case CAnimatorController.e_State.Walk:           /**< 걷기 */ strMotion = "걷기"; break;
                    case CAnimatorController.e_State.Run:            /**< 달리기 */ strMotion = "달리기"; break;
                    case CAnimatorController.e_State.Roll:           /**< 회피 */ strMotion = "회피"; break;
                    case CAnimatorController.e_State.Hit:            /**< 피격 */ strMotion = "피격"; break;
                    case CAnimatorController.e_State.Die:            /**< 사망 */ strMotion = "사망"; break;
                }
            }
            break;            
            default:
            {
                switch (eState)
                {
                    case CAnimatorController.e_State.Attack:         /**< 공격 */ strMotion = "공격1"; break;
                    case CAnimatorController.e_State.Die:            /**< 사망 */ strMotion = "사망"; break;
                    case CAnimatorController.e_State.Hit:            /**< 피격 */ strMotion = "피격"; break;
                    case CAnimatorController.e_State.Walk:           /**< 걷기 */ strMotion = "걷기"; break;                    
                    case CAnimatorController.e_State.mon_standing_108:     /**< 기상 */ strMotion = "기상"; break;
                    case CAnimatorController.e_State.mon_crying:           /**< 소환 */ strMotion = "소환"; break;
                    case CAnimatorController.e_State.mon_bounce_108:       /**< 충돌 */ strMotion = "충돌"; break;
                    case CAnimatorController.e_State.mon_jump_start:       /**< 점프시작 */ strMotion = "점프시작"; break;
                    case CAnimatorController.e_State.mon_jump_end:       /**< 점프시작 */ strMotion = "점프시작"; break;
                }
            }
            break;
        }

        string strMotionSound = m_pSoundControl.GetMotionSound(iIndex, strMotion);
        if (strMotionSound == null || strMotionSound == string.Empty)
            return;

        m_pSoundControl.Play(strMotionSound, bContinue);
    }

    public void PlayBGM(string strKey)
    {
        if (strKey == null || strKey == string.Empty)
            return;

        m_pSoundControl.PlayBGM(strKey);
    }

    /// <summary>
    /// @brief: 딜레이 체크하고 플레이. 
    /// </summary>
    public void Play(string strKey, float fDelay)
    {
        if (strKey == null || strKey == string.Empty)
            return;

        m_pSoundControl.Play(strKey, fDelay);
    }

    /// <summary>
    /// @brief: 일시정지.
    /// </summary>
    public void Pause(string strKey)
    {
        if (strKey == null || strKey == string.Empty)
            return;

        m_pSoundControl.Pause(strKey);
    }

    /// <summary>
    /// @brief: 중지. 
    /// </summary>
    public void Stop(string strKey)
    {
        if (strKey == null || strKey == string.Empty)
            return;

        m_pSoundControl.Stop(strKey);
    }

    /// <summary>
    /// Resolves the motion sound the same way as PlayMotionSound, then stops that key.
    /// </summary>
    public void StopMotionSound(int iIndex, string strMotion)
    {
        if (strMotion == null || strMotion == string.Empty)
            return;

        string strMotionSound = m_pSoundControl.GetMotionSound(iIndex, strMotion);
        if (strMotionSound == null || strMotionSound == string.Empty)
            return;

        m_pSoundControl.Stop(strMotionSound);
    }

    /// <summary>
    /// @brief: 마지막 BGM 정지.
    /// </summary>
    public void StopLastBGM()
    {
        m_pSoundControl.StopLastBGM();
    }

    public void StopLastFan()
    {
        m_pSoundControl.StopLastFan();
    }

    /// <summary>
    /// @brief: 플레이.       
    /// </summary>
    public void PlayOneShot(string strKey)
    {
        if (strKey == null || strKey == string.Empty)
            return;

        m_pSoundControl.PlayOneShot(strKey);
    }   

    /// <summary>
    /// The two overloads differ only in whether a volume is passed on to the control.
    /// </summary>
    public void PlayClipAtPoint(string strKey, Vector3 position)
    {
        if (strKey == null || strKey == string.Empty)
            return;

        m_pSoundControl.PlayClipAtPoint(strKey, position);
    }

    public void PlayClipAtPoint(string strKey, Vector3 position, float volume)
    {
        if (strKey == null || strKey == string.Empty)
            return;

        m_pSoundControl.PlayClipAtPoint(strKey, position, volume);
    }

    /// <summary>
    /// @brief: 사운드 끄기.
    /// </summary>
    public void SoundMute(bool bValue)
    {
        // Mute and volume settings are only forwarded to the control. This manager stores none of
        // them.
        m_pSoundControl.SoundMute(bValue);
    }

    /// <summary>
    /// @brief: BGM 사운드 크기 조절.
    /// </summary>
    public void BGMVolume(float fValue)
    {
        m_pSoundControl.BGMVolume(fValue);
    }

    /// <summary>
    /// @brief: 효과음 사운드 크기 조절.
    /// </summary>
    public void FXVolume(float fValue)
    {
        m_pSoundControl.FXVolume(fValue);
    }

    /// <summary>
    /// @brief: 해설 사운드 끄기.
    /// </summary>
    public void BroadCastMute(bool bValue)
    {
        m_pSoundControl.BroadCastMute(bValue);
    }

    /// <summary>
    /// @brief: 응원 사운드 끄기.
    /// </summary>
    public void StopCheerAll()
    {
        m_pSoundControl.StopCheerAll();
    }

} // class CSoundManager
