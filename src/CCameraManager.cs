/*
 * Drives the game's main, sub and UI cameras. SetCamera, called from Init, captures each camera's
 * starting pose, and helpers then place, turn, lerp and shake the cameras, with a table-driven
 * sequence for the boss entrance. The LoadFromFile coroutine decrypts and parses the boss tables
 * into two dictionaries, then reports completion to the game main manager. SelectBossApeear must
 * pick a sequence before the boss-appear event state begins, because UpdateEventState reads the
 * chosen entry and the progress key it sets. Each LateUpdate either replays through pSoldierCamera
 * or runs UpdateEventState, which steps through the boss shots, restores the UI afterwards and
 * normally ends by updating the soldier camera and any active shake.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Collections;
using System.IO;
using System.Xml;
using LitJson;
using UnityEngine;

public class CCameraManager : CManager
{
    /// <summary>
    /// Selects which camera a helper acts on. GetCamera and GetCameraTrans treat any value other
    /// than main or sub as the UI camera.
    /// </summary>
    public enum E_CAMERA                    // 카메라 종류
    {
        CAMERA_MAIN = 0,
        CAMERA_SUB,
        CAMERA_UI
    };

    private bool m_bSubCameraOff = true;
    private Projector m_pSkillProjector;
    public Projector pSkillProjector { get { return m_pSkillProjector; } }
    /// <summary>
    /// Keeps the skill projector and the aim UI in step with m_bSkillActive, and reports whether
    /// the one-second tail after a skill ends is still running. Returns false without touching
    /// anything when the unit manager is missing. In the normal view an active skill flag is
    /// cleared and the tail end set to now plus one second; the three attack views leave the flag
    /// alone. The result is true while m_fSkillProjectEndTime is non-zero: a skill cleared at 10.0
    /// gives true until a call after 11.0.
    /// </summary>
    private bool IsSkillProjector()
    {
        CUnitManager pUnitManager = (CUnitManager)Manager(EManagerID.MI_UNIT_MANAGER);
        if (pUnitManager == null) return false;

        bool bMain = false;
        switch (m_ePlayingCameraView)
        {
            case e_PlayingCameraView.normal:
                bMain = false;
                if (m_bSkillActive) { m_bSkillActive = false; m_fSkillProjectEndTime = Time.time + 1.0f; }
                break;
            case e_PlayingCameraView.attackReady:
            case e_PlayingCameraView.AttackIdle:
            case e_PlayingCameraView.attackShoot:
                break;
        }

        if (m_pSkillProjector != null)
        {
            // SetActive is only called when the object's state differs from the flag, so repeated
            // per-frame calls don't toggle it again.
            if (m_pSkillProjector.gameObject.activeInHierarchy != m_bSkillActive) m_pSkillProjector.gameObject.SetActive(m_bSkillActive);
            CUIManager pUIManager = (CUIManager)Manager(EManagerID.MI_UI_MANAGER);
            // The aim point and aim ring are shown exactly when the skill projector is not.
            pUIManager.pGamePlayUI.ActiveUI("aim_point", !m_bSkillActive);
            pUIManager.pGamePlayUI.ActiveUI("aim_round", !m_bSkillActive);
            // The tail time is only cleared once passed, and only when a projector exists.
            if (m_fSkillProjectEndTime != 0 && m_fSkillProjectEndTime < Time.time) m_fSkillProjectEndTime = 0;
        }

        return bMain || m_fSkillProjectEndTime != 0;
    }

    #region main camera playing state
    private float x=0;
    private float y=0;
    /// <summary>
    /// Only the normal camera view clears this flag, and it is read by IsSkillProjector.
    /// </summary>
    private bool m_bSkillActive = false;
    /// <summary>
    /// Zero means no tail is pending; otherwise this is the Time.time at which the projector tail
    /// ends.
    /// </summary>
    private float m_fSkillProjectEndTime = 0.0f;

    /// <summary>
    /// 플레이 화면을 bv형식
    /// </summary>
    /// <param name="v3Position">중심</param>
    /// <param name="fDistance">카메라 거리</param>
    private void MainCameraBatterView(float fDistance, Vector3 v3Position, Vector3 v3TargetPosition, float fSlerp, Vector3 v3Interval, bool bInverse = false)
    {
        // CDefine.fTemp and CDefine.v3Temp are scratch values that the shakes and Convert3Dto2D
        // also write, so nothing should rely on them after a call.
        CDefine.fTemp = 360 - CDefine.CalDegree(v3Position.x, v3Position.z, v3TargetPosition.x, v3TargetPosition.z);

        CDefine.v3Temp = Vector3.zero;
        if (bInverse)
        {
            CDefine.v3Temp.x = fDistance * Mathf.Cos(CDefine.fTemp * Mathf.Deg2Rad) + v3TargetPosition.x;
            CDefine.v3Temp.z = -fDistance * Mathf.Sin(CDefine.fTemp * Mathf.Deg2Rad) + v3TargetPosition.z;
        }
        else
        {
            CDefine.v3Temp.x = fDistance * Mathf.Cos(CDefine.fTemp * Mathf.Deg2Rad) + v3Position.x;
            CDefine.v3Temp.z = -fDistance * Mathf.Sin(CDefine.fTemp * Mathf.Deg2Rad) + v3Position.z;
        }
        CDefine.v3Temp.y = v3Position.y;
        CameraPosition(E_CAMERA.CAMERA_MAIN, CDefine.v3Temp + v3Interval);
        // The look rotation is taken from the camera's new position, so it has to follow the
        // position write.
        CameraLookRotation(E_CAMERA.CAMERA_MAIN, v3TargetPosition, fSlerp);
    }

    /// <summary>
    /// 플레이 화면을 bv형식
    /// </summary>
    /// <param name="v3Position">중심</param>
    /// <param name="fDistance">카메라 거리</param>
    private void MainCameraBatterViewLerpPosition(float fDistance, Vector3 v3Position, Vector3 v3TargetPosition, float fSlerp, Vector3 v3Interval, bool bInverse = false)
    {
        CDefine.fTemp = 360 - CDefine.CalDegree(v3Position.x, v3Position.z, v3TargetPosition.x, v3TargetPosition.z);

        CDefine.v3Temp = Vector3.zero;
        if (bInverse)
        {
            CDefine.v3Temp.x = fDistance * Mathf.Cos(CDefine.fTemp * Mathf.Deg2Rad) + v3TargetPosition.x;
            CDefine.v3Temp.z = -fDistance * Mathf.Sin(CDefine.fTemp * Mathf.Deg2Rad) + v3TargetPosition.z;
        }
        else
        {
            CDefine.v3Temp.x = fDistance * Mathf.Cos(CDefine.fTemp * Mathf.Deg2Rad) + v3Position.x;
            CDefine.v3Temp.z = -fDistance * Mathf.Sin(CDefine.fTemp * Mathf.Deg2Rad) + v3Position.z;
        }
        CDefine.v3Temp.y = v3Position.y;
        CameraLerpPosition(E_CAMERA.CAMERA_MAIN, CDefine.v3Temp + v3Interval, fSlerp);
        // The rotation faces the target from the partly moved position, not from the computed
        // goal.
        CameraLookRotation(E_CAMERA.CAMERA_MAIN, v3TargetPosition, fSlerp);
    }

    /// <summary>
    /// 플레이 화면을 bv형식
    /// </summary>
    /// <param name="v3Position">중심</param>
    /// <param name="fDistance">카메라 거리</param>
    private void MainCameraBatterView(float fDistance, Vector3 v3Position, Vector3 v3TargetPosition, float fSlerp, Vector3 v3Interval, float fYBuffer)
    {
        if (v3TargetPosition.y <= 1.5f) v3TargetPosition.y = 1.5f;

        CDefine.fTemp = 360 - CDefine.CalDegree(v3Position.x, v3Position.z, v3TargetPosition.x, v3TargetPosition.z);

        CDefine.v3Temp = Vector3.zero;
        CDefine.v3Temp.x = fDistance * Mathf.Cos(CDefine.fTemp * Mathf.Deg2Rad) + v3Position.x;
        CDefine.v3Temp.z = -fDistance * Mathf.Sin(CDefine.fTemp * Mathf.Deg2Rad) + v3Position.z;
        CDefine.v3Temp.y = v3Position.y + fYBuffer;
        CameraPosition(E_CAMERA.CAMERA_MAIN, CDefine.v3Temp + v3Interval);
        CameraLookRotation(E_CAMERA.CAMERA_MAIN, v3TargetPosition, CDefine.v3Temp, fSlerp);
    }

    /// <summary>
    /// Snaps the main camera to a given pose. ResetCamera first restores the stored home pose, then
    /// position and Euler rotation are overwritten.
    /// </summary>
    public void MainCameraBatterView(Vector3 v3Position, Vector3 v3Rotation)
    {
        ResetCamera(E_CAMERA.CAMERA_MAIN);
        CameraPosition(E_CAMERA.CAMERA_MAIN, v3Position);
        CameraRotation(E_CAMERA.CAMERA_MAIN, v3Rotation);
    }
    #endregion

    #region camera setting
    /// <summary>
    /// Stores the cameras and captures the home values used by ResetCamera and SetDefaultFov: the
    /// main camera's pose, clip planes and field of view, and the sub camera's pose. A null main or
    /// sub leaves the earlier camera and saved values in place. The UI camera reference is always
    /// replaced, but its transform is cached only when it is non-null.
    /// </summary>
    public void SetCamera(Camera main, Camera sub, Camera ui)
    {
        if (main != null)
        {
            m_camMain = main;
            m_transMain = m_camMain.transform;
            m_v3MainCameraPosition = m_transMain.position;
            m_qMainCameraAngle = m_transMain.rotation;
            m_fMainCameraNear = m_camMain.nearClipPlane;
            m_fMainCameraFar = m_camMain.farClipPlane;
            m_fMainCameraFov = m_camMain.fieldOfView;
        }

        if (sub != null)
        {
            m_camSub = sub;
            m_transSub = m_camSub.transform;
            m_v3SubCameraPosition = m_transSub.position;
            m_qSubCameraAngle = m_transSub.rotation;
        }

        m_camUI = ui;
        if (ui != null) m_transUI = m_camUI.transform;
    }

    // Reset 카메라 로테이션 값
    public void ResetCamera(E_CAMERA eCamera)
    {
        if (eCamera == E_CAMERA.CAMERA_MAIN)
        {
            m_transMain.position = m_v3MainCameraPosition;
            m_transMain.rotation = m_qMainCameraAngle;
        }
        else if (eCamera == E_CAMERA.CAMERA_SUB)
        {
            m_transSub.position = m_v3SubCameraPosition;
            m_transSub.rotation = m_qSubCameraAngle;
        }
    }

    // 카메라 포지션 값
    public void CameraLerpPosition(E_CAMERA eCamera, Vector3 v3Position, float fSlerp)
    {
        GetCameraTrans(eCamera).position = Vector3.Lerp(GetCameraTrans(eCamera).position, v3Position, fSlerp);
    }

    // 카메라 로테이션 값
    public void CameraLerpRotation(E_CAMERA eCamera, Vector3 v3Rotation, float fSlerp)
    {
        GetCameraTrans(eCamera).eulerAngles = Vector3.Lerp(GetCameraTrans(eCamera).eulerAngles, v3Rotation, fSlerp);
    }

    // 카메라 포지션 값
    public void CameraPosition(E_CAMERA eCamera, Vector3 v3Position)
    {
        GetCameraTrans(eCamera).position = v3Position;
    }

    // 카메라 로테이션 값
    public void CameraRotation(E_CAMERA eCamera, Vector3 v3Rotation)
    {
        if (eCamera == E_CAMERA.CAMERA_MAIN) m_transMain.eulerAngles = v3Rotation;
        else if (eCamera == E_CAMERA.CAMERA_SUB) m_transSub.eulerAngles = v3Rotation;
    }
    /// <summary>
    /// Looks from the camera's current position.
    /// </summary>
    public void CameraLookRotation(E_CAMERA eCamera, Vector3 v3TargetPosition, float fSlerp)
    {
        CameraLookRotation(eCamera, v3TargetPosition, GetCameraTrans(eCamera).position, fSlerp);
    }
    /// <summary>
    /// Builds the rotation that faces from v3Position toward the target, then slerps the camera
    /// toward it by fSlerp, which Quaternion.Slerp clamps to 0..1.
    /// </summary>
    public void CameraLookRotation(E_CAMERA eCamera, Vector3 v3TargetPosition, Vector3 v3Position, float fSlerp)
    {
        Quaternion rot = Quaternion.LookRotation(v3TargetPosition - v3Position);
        GetCameraTrans(eCamera).rotation = Quaternion.Slerp(GetCameraTrans(eCamera).rotation, rot, fSlerp);
    }
    /// <summary>
    /// Orbits the camera about a vertical axis through the target by fDegree degrees, moving and
    /// turning it together.
    /// </summary>
    public void CameraRotateAround(E_CAMERA eCamera, Vector3 v3TargetPosition, float fDegree)
    {
        GetCameraTrans(eCamera).RotateAround(v3TargetPosition, Vector3.up, fDegree);
    }

    // 카메라 받아오기
    public Camera GetCamera(E_CAMERA eCamera)
    {
        if (eCamera == E_CAMERA.CAMERA_MAIN) return m_camMain;
        else if (eCamera == E_CAMERA.CAMERA_SUB) return m_camSub;
        else return m_camUI;
    }

    public Transform GetCameraTrans(E_CAMERA eCamera)
    {
        if (eCamera == E_CAMERA.CAMERA_MAIN) return m_transMain;
        else if (eCamera == E_CAMERA.CAMERA_SUB) return m_transSub;
        else return m_transUI;
    }

    /// <summary>
    /// Activates or deactivates the camera's whole GameObject, not only its Camera component.
    /// </summary>
    public void CameraOn(E_CAMERA eCamera, bool bOn) { GetCamera(eCamera).gameObject.gameObject.SetActive(bOn); }
    #endregion
    #region shake option
    /// <summary>
    /// Offset the shakes currently add to the main camera's local position. It is taken off before
    /// each new offset is applied, and zeroed when a shake ends.
    /// </summary>
    private Vector3 m_v3OffSet = Vector3.zero;
    /// <summary>
    /// Default shake amplitude, and frequency in cycles per second; SetShakeOption changes both.
    /// </summary>
    private float m_fAmp = 0.1f, m_fFreq = 20.0f;
    /// <summary>
    /// Captured by SetCamera and written back by SetDefaultFov.
    /// </summary>
    private float m_fMainCameraFov, m_fMainCameraNear, m_fMainCameraFar;
    /// <summary>
    /// Each decay time is the length of its shake. The start time is shared by both shakes, so
    /// starting one restarts the clock for the other.
    /// </summary>
    private float m_fUpDownDecayTime, m_fLeftRightDecayTime, m_fStartTime, m_fPhase;

    /// <summary>
    /// 카메라의 UpDown효과 적용
    /// </summary>
    public void StartUpDownShake(float fTime)
    {
        m_fStartTime = Time.time;
        m_fUpDownDecayTime = fTime + Time.fixedTime - m_fStartTime;
        // UpdateEventState checks this flag each frame and calls UpDownShake while it is set.
        m_bUpDown = true;
    }

    /// <summary>
    /// 카메라의 LeftRight효과 적용
    /// </summary>
    public void StartLeftRightShake(float fTime)
    {
        m_fStartTime = Time.time;
        m_fLeftRightDecayTime = fTime + Time.fixedTime - m_fStartTime;
        m_bLeftRight = true;
    }

    /// <summary>
    /// 진동의 파고 단계 설정
    /// </summary>
    public void SetShakeOption(float fAmp, float fFreq)
    {
        m_fAmp = fAmp;
        m_fFreq = fFreq;
    }

    /// <summary>
    /// 카메라 원래의 값으로 설정
    /// </summary>
    public void SetDefaultFov()
    {
        GetCamera(E_CAMERA.CAMERA_MAIN).fieldOfView = m_fMainCameraFov;
        GetCamera(E_CAMERA.CAMERA_MAIN).nearClipPlane = m_fMainCameraNear;
        GetCamera(E_CAMERA.CAMERA_MAIN).farClipPlane = m_fMainCameraFar;
    }
    #endregion

    /// <summary>
    /// 카메라 테스트 컨트롤러
    /// </summary>
    /// <param name="nMode">모드</param>
    public void TestCameraController(int nMode)
    {
        switch (nMode)
        {
            case 0:
                Camera.main.fieldOfView = 8.2f;
                GetCameraTrans(E_CAMERA.CAMERA_MAIN).position = new Vector3(-2.12f, 2.59f, -35.5f);
                GetCameraTrans(E_CAMERA.CAMERA_MAIN).eulerAngles = new Vector3(3.78f, 4.64f, 0.0f);
                break;
            case 1:
                Camera.main.fieldOfView = 8.2f;
                GetCameraTrans(E_CAMERA.CAMERA_MAIN).position = new Vector3(2.12f, 2.59f, -35.5f);
                GetCameraTrans(E_CAMERA.CAMERA_MAIN).eulerAngles = new Vector3(3.78f, -4.64f, 0.0f);
                break;
            case 2:
                ResetCamera(E_CAMERA.CAMERA_MAIN);
                SetDefaultFov();
                break;
        }
    }

    /// <summary>
    /// 상하 진동 로직
    /// </summary>
    public void UpDownShake()
    {
        CDefine.fTemp = Time.fixedTime - m_fStartTime;
        if (CDefine.fTemp < m_fUpDownDecayTime)
        {
            CDefine.v3Temp = GetCameraTrans(E_CAMERA.CAMERA_MAIN).localPosition;
            // The previous frame's offset is taken off first, so offsets don't pile up and the
            // base position is kept.
            CDefine.v3Temp -= m_v3OffSet;
            m_v3OffSet.y = Mathf.Sin(Mathf.PI * 2 * ((CDefine.fTemp) * m_fFreq) + m_fPhase) * m_fAmp *
                           (m_fUpDownDecayTime - (CDefine.fTemp)) / m_fUpDownDecayTime;
            CDefine.v3Temp += m_v3OffSet;
            GetCameraTrans(E_CAMERA.CAMERA_MAIN).localPosition = CDefine.v3Temp;
        }
        else
        {
            // Ends the shake so UpdateEventState stops calling it; the offset is cleared for the
            // next shake.
            m_bUpDown = false;
            m_v3OffSet = Vector3.zero;
        }
    }

    /// <summary>
    /// 좌우 진동 로직
    /// </summary>
    public void LeftRightShake()
    {
        CDefine.fTemp = Time.fixedTime - m_fStartTime;
        if (CDefine.fTemp < m_fLeftRightDecayTime)
        {
            CDefine.v3Temp = GetCameraTrans(E_CAMERA.CAMERA_MAIN).localPosition;
            CDefine.v3Temp -= m_v3OffSet;
            m_v3OffSet.x = Mathf.Sin(Mathf.PI * 2 * ((CDefine.fTemp) * m_fFreq) + m_fPhase) * m_fAmp *
                           (m_fLeftRightDecayTime - (CDefine.fTemp)) / m_fLeftRightDecayTime;
            CDefine.v3Temp += m_v3OffSet;
            GetCameraTrans(E_CAMERA.CAMERA_MAIN).localPosition = CDefine.v3Temp;
        }
        else
        {
            m_v3OffSet = Vector3.zero;
            m_bLeftRight = false;
        }
    }

    /// <summary>
    /// 메인 카메라의 애니메이션 재생
    /// </summary>
    public void AnimationPlay(string strMotion)
    {
        Animation a = m_camMain.gameObject.GetComponentInChildren<Animation>();
        a.Play(strMotion);
    }

    /// <summary>
    /// 메인 카메라의 애니메이션 정지
    /// </summary>
    public void AnimationStop(string strMotion)
    {
        Animation a = m_camMain.gameObject.GetComponentInChildren<Animation>();
        a.Stop(strMotion);
    }
    /// <summary>
    /// 메인 카메라 애니메이션 실행 상태
    /// </summary>
    public bool AnimaitonIsPlaying(string strMotion)
    {
        Animation a = m_camMain.gameObject.GetComponentInChildren<Animation>();
        return a.IsPlaying(strMotion);
    }

    //  3D 공간을 2D 공간으로 변경
    public void Convert3Dto2D(Vector3 v3Source, ref Vector3 v3Result)
    {
        CDefine.v3Temp = m_camMain.WorldToScreenPoint(v3Source);
        v3Result.x = CDefine.v2Resolution.x * CDefine.CalPercent(Screen.width, CDefine.v3Temp.x) - CDefine.v2ResolutionHalf.x;
        v3Result.y = CDefine.v2Resolution.y * CDefine.CalPercent(Screen.height, CDefine.v3Temp.y) - CDefine.v2ResolutionHalf.y;
    }

    // boss appear
    private Vector3 m_v3UserBossApearPrevPosition = Vector3.zero;
    /// <summary>
    /// One boss-appear sequence read from a boss_scene entry. iStartTable and iEndTable bound the
    /// run of stBossApperTable keys that UpdateEventState steps through.
    /// </summary>
    public struct stBossApper
    {
        public int iIndex;
        public int iMonsterIndex;
        public string strName;
        public float fDelayTime;
        public int iStartTable;
        public int iEndTable;
    }
    /// <summary>
    /// Keyed by the index attribute; on duplicate keys the first entry is kept.
    /// </summary>
    private Dictionary<int, stBossApper> m_dicBossApper = new Dictionary<int, stBossApper>();

    /// <summary>
    /// One camera shot of a boss entrance. It holds the shot's length, the user and boss motions to
    /// start (−1 for none) and the start and end units ("user" or "boss") with their offsets. It
    /// also holds the camera distance and approach speed, whether distance is measured from the
    /// target, and whether a touch may skip the entrance.
    /// </summary>
    public struct stBossApperTable
    {
        public int iIndex;
        public float fDuration;
        public int iUserMotion;
        public int iBossMotion;
        public float fCameraDistance;
        public string strStartTarget;
        public Vector3 v3StartPosition;
        public string strEndTarget;
        public Vector3 v3EndPosition;
        public float fCameraSpeed;
        public bool bInverse;
        public bool bSkip;
    }
    /// <summary>
    /// Keyed by index; UpdateEventState looks up m_iProgressBossAppear here.
    /// </summary>
    private Dictionary<int, stBossApperTable> m_dicBossApperTable = new Dictionary<int, stBossApperTable>();

    /// <summary>
    /// m_bReplay selects the replay path in LateUpdate. The shake flags are set by the Start*Shake
    /// methods and cleared when a shake runs out.
    /// </summary>
    private bool m_bUpDown = false,
                 m_bLeftRight = false,
                 m_bReplay = false;
    /// <summary>
    /// Driven from LateUpdate: Replay while m_bReplay is set, otherwise its own LateUpdate at the
    /// end of UpdateEventState.
    /// </summary>
    public CSoldierCamera pSoldierCamera = new CSoldierCamera();
    public CCameraManager(EManagerID eManagerID, float fUpdateTime) : base(eManagerID, fUpdateTime) { }

    #region override
    public override void OnDestroy() { }
    /// <summary>
    /// Takes the scene cameras from the CHierarchy singleton. Most other methods go through the
    /// cached cameras and transforms, so this has to run first.
    /// </summary>
    public override void Init()
    {
        SetCamera(CSingletonMono<CHierarchy>.Instance.camMain, CSingletonMono<CHierarchy>.Instance.camSub, CSingletonMono<CHierarchy>.Instance.camUI);
    }
    /// <summary>
    /// Coroutine that reads the encrypted boss table from streaming assets and decrypts it in
    /// memory, with a key built from a fixed prefix and the file's base name. It then parses the
    /// table and tells the game main manager this manager has finished loading.
    /// </summary>
    public override IEnumerator LoadFromFile()
    {
        string strFilePath = ResourceSwitcher.STREAMING_ASSETS_PATH + "boss_apper.valtefen";
        string strFile = Path.GetFileNameWithoutExtension(strFilePath);
        XmlDocument Xmldoc = new XmlDocument();
        // A null resolver stops the XML parser from fetching any external resources the document
        // refers to.
        Xmldoc.XmlResolver = null;

        if (Application.platform == RuntimePlatform.Android)
        {
            using (WWW wwwUrl = new WWW(strFilePath))
            {
                yield return wwwUrl;
                // A download error is only logged; decryption and parsing still go ahead with
                // whatever bytes arrived.
                if (wwwUrl.error != null) CDefine.DebugLog("error : " + wwwUrl.error.ToString());
                Stream stream = new MemoryStream(CEncryptor.DecryptByteToByte(wwwUrl.bytes, "calmetro" + Path.GetFileName(strFile)));
                Xmldoc.Load(stream);
            }
        }
        else
        {
            Stream stream = new MemoryStream(CEncryptor.DecryptFileToByte(strFilePath, "calmetro" + Path.GetFileName(strFile)));
            Xmldoc.Load(stream);
        }

        // Completion is reported only after both dictionaries are filled. An exception in parsing
        // escapes the coroutine before that point.
        LoadBossApperTable(Xmldoc);

        CGameMain pGameMain = (CGameMain)Manager(EManagerID.MI_GAME_MAIN);
        pGameMain.AddManagerLoadComplete();
    }

    /// <summary>
    /// Walks the root's children: entries under boss_scene go into m_dicBossApper and entries under
    /// table into m_dicBossApperTable. Other element names are ignored.
    /// </summary>
    void LoadBossApperTable(XmlDocument Xmldoc)
    {
        XmlElement _Root = Xmldoc.DocumentElement;
        XmlNodeList MainChildNodes = _Root.ChildNodes;
        for (int MainIndex = 0; MainIndex < MainChildNodes.Count; ++MainIndex)
        {
            switch (MainChildNodes[MainIndex].Name)
            {
                case "boss_scene":
                    XmlNodeList nodeList = MainChildNodes[MainIndex].ChildNodes;
                    XmlAttributeCollection AttributeCol = null;
                    string strAttirbute = string.Empty;

                    for (int i = 0; i < nodeList.Count; ++i)
                    {
                        AttributeCol = nodeList[i].Attributes;
                        strAttirbute = "index";
                        // Entries without a non-empty index are skipped. Any other missing or
                        // empty attribute leaves its field at the default of 0, null or false.
                        if (AttributeCol[strAttirbute] == null || AttributeCol[strAttirbute].Value == string.Empty) continue;

                        stBossApper sData = new stBossApper();

                        // index
                        strAttirbute = "index";
                        if (AttributeCol[strAttirbute] != null && AttributeCol[strAttirbute].Value != string.Empty)
                            sData.iIndex = int.Parse(AttributeCol[strAttirbute].Value);

                        // name
                        strAttirbute = "name";
                        if (AttributeCol[strAttirbute] != null && AttributeCol[strAttirbute].Value != string.Empty)
                            sData.strName = AttributeCol[strAttirbute].Value;

                        // delay time
                        strAttirbute = "delayTime";
                        if (AttributeCol[strAttirbute] != null && AttributeCol[strAttirbute].Value != string.Empty)
                            sData.fDelayTime = float.Parse(AttributeCol[strAttirbute].Value, CultureInfo.InvariantCulture);

                        // start table
                        strAttirbute = "startTable";
                        if (AttributeCol[strAttirbute] != null && AttributeCol[strAttirbute].Value != string.Empty)
                            sData.iStartTable = int.Parse(AttributeCol[strAttirbute].Value);

                        // end table
                        strAttirbute = "endTable";
                        if (AttributeCol[strAttirbute] != null && AttributeCol[strAttirbute].Value != string.Empty)
                            sData.iEndTable = int.Parse(AttributeCol[strAttirbute].Value);

                        // Duplicate indices are logged and the first entry is kept.
                        if (!m_dicBossApper.ContainsKey(sData.iIndex)) m_dicBossApper.Add(sData.iIndex, sData);
                        else CDefine.DebugLog("m_dicBossApper 중복키:" + sData.iIndex);
                    }
                    break;                    
                case "table":
                    XmlNodeList nodeList2 = MainChildNodes[MainIndex].ChildNodes;
                    XmlAttributeCollection AttributeCol2 = null;
                    string strAttirbute2 = string.Empty;

                    for (int i = 0; i < nodeList2.Count; ++i)
                    {
                        AttributeCol2 = nodeList2[i].Attributes;
                        strAttirbute2 = "index";
                        if (AttributeCol2[strAttirbute2] == null || AttributeCol2[strAttirbute2].Value == string.Empty) continue;

                        stBossApperTable sData = new stBossApperTable();

                        // index
                        strAttirbute2 = "index";
                        if (AttributeCol2[strAttirbute2] != null && AttributeCol2[strAttirbute2].Value != string.Empty)
                            sData.iIndex = int.Parse(AttributeCol2[strAttirbute2].Value);

                        // duration
                        strAttirbute2 = "duration";
                        if (AttributeCol2[strAttirbute2] != null && AttributeCol2[strAttirbute2].Value != string.Empty)
                            sData.fDuration = float.Parse(AttributeCol2[strAttirbute2].Value, CultureInfo.InvariantCulture);

                        // user motion
                        strAttirbute2 = "userMotion";
                        if (AttributeCol2[strAttirbute2] != null && AttributeCol2[strAttirbute2].Value != string.Empty)
                            sData.iUserMotion = int.Parse(AttributeCol2[strAttirbute2].Value);

                        // boss motion
                        strAttirbute2 = "bossMotion";
                        if (AttributeCol2[strAttirbute2] != null && AttributeCol2[strAttirbute2].Value != string.Empty)
                            sData.iBossMotion = int.Parse(AttributeCol2[strAttirbute2].Value);

                        // camera distance
                        strAttirbute2 = "distance";
                        if (AttributeCol2[strAttirbute2] != null && AttributeCol2[strAttirbute2].Value != string.Empty)
                            sData.fCameraDistance = float.Parse(AttributeCol2[strAttirbute2].Value, CultureInfo.InvariantCulture);

                        // start target
                        strAttirbute2 = "startTarget";
                        if (AttributeCol2[strAttirbute2] != null && AttributeCol2[strAttirbute2].Value != string.Empty)
                            sData.strStartTarget = AttributeCol2[strAttirbute2].Value;

                        // start X
                        strAttirbute2 = "startX";
                        if (AttributeCol2[strAttirbute2] != null && AttributeCol2[strAttirbute2].Value != string.Empty)
                            sData.v3StartPosition.x = float.Parse(AttributeCol2[strAttirbute2].Value, CultureInfo.InvariantCulture);

                        // start Y
                        strAttirbute2 = "startY";
                        if (AttributeCol2[strAttirbute2] != null && AttributeCol2[strAttirbute2].Value != string.Empty)
                            sData.v3StartPosition.y = float.Parse(AttributeCol2[strAttirbute2].Value, CultureInfo.InvariantCulture);

                        // start Z
                        strAttirbute2 = "startZ";
                        if (AttributeCol2[strAttirbute2] != null && AttributeCol2[strAttirbute2].Value != string.Empty)
                            sData.v3StartPosition.z = float.Parse(AttributeCol2[strAttirbute2].Value, CultureInfo.InvariantCulture);

                        // end target
                        strAttirbute2 = "endTarget";
                        if (AttributeCol2[strAttirbute2] != null && AttributeCol2[strAttirbute2].Value != string.Empty)
                            sData.strEndTarget = AttributeCol2[strAttirbute2].Value;

                        // end X
                        strAttirbute2 = "endX";
                        if (AttributeCol2[strAttirbute2] != null && AttributeCol2[strAttirbute2].Value != string.Empty)
                            sData.v3EndPosition.x = float.Parse(AttributeCol2[strAttirbute2].Value, CultureInfo.InvariantCulture);

                        // end Y
                        strAttirbute2 = "endY";
                        if (AttributeCol2[strAttirbute2] != null && AttributeCol2[strAttirbute2].Value != string.Empty)
                            sData.v3EndPosition.y = float.Parse(AttributeCol2[strAttirbute2].Value, CultureInfo.InvariantCulture);

                        // end Z
                        strAttirbute2 = "endZ";
                        if (AttributeCol2[strAttirbute2] != null && AttributeCol2[strAttirbute2].Value != string.Empty)
                            sData.v3EndPosition.z = float.Parse(AttributeCol2[strAttirbute2].Value, CultureInfo.InvariantCulture);

                        // camera speed
                        strAttirbute2 = "cameraSpeed";
                        if (AttributeCol2[strAttirbute2] != null && AttributeCol2[strAttirbute2].Value != string.Empty)
                            sData.fCameraSpeed = float.Parse(AttributeCol2[strAttirbute2].Value, CultureInfo.InvariantCulture);

                        // inverse
                        strAttirbute2 = "inverse";
                        if (AttributeCol2[strAttirbute2] != null && AttributeCol2[strAttirbute2].Value != string.Empty)
                            sData.bInverse = byte.Parse(AttributeCol2[strAttirbute2].Value) == 1 ? true : false;

                        // skip
                        strAttirbute2 = "skip";
                        if (AttributeCol2[strAttirbute2] != null && AttributeCol2[strAttirbute2].Value != string.Empty)
                            sData.bSkip = byte.Parse(AttributeCol2[strAttirbute2].Value) == 1 ? true : false;

                        if (!m_dicBossApperTable.ContainsKey(sData.iIndex)) m_dicBossApperTable.Add(sData.iIndex, sData);
                        else CDefine.DebugLog("m_dicBossApperTable 중복키:" + sData.iIndex);
                    }
                    break;
            }
        }

        // Clears the parsed document once its data has been copied into the dictionaries.
        Xmldoc.RemoveAll();
        Xmldoc = null;
    }

    /// <summary>
    /// Per-frame work happens in LateUpdate instead.
    /// </summary>
    public override void Update() { }
    /// <summary>
    /// In replay mode only the soldier camera's replay runs. Event handling, boss shots and shakes
    /// wait until SetReplay(false).
    /// </summary>
    public void LateUpdate()
    {
        if (m_bReplay)
        {
            pSoldierCamera.Replay();
        }
        else
        {
            UpdateEventState();
        }
    }
    #endregion

    #region replay state camera
    /// <summary>
    /// Recorded replay data is cleared on every switch, in either direction.
    /// </summary>
    public void SetReplay(bool bReplay)
    {
        pSoldierCamera.ClearReplay();
        m_bReplay = bReplay;
    }
    #endregion

    #region event state camera
    /// <summary>
    /// Zero marks that boss-appear setup has not run yet; afterwards this holds the time the
    /// current shot began.
    /// </summary>
    private float m_fStartTimeBossAppear = 0.0f;
    /// <summary>
    /// These two flags make sure the UI hidden for the entrance is shown again exactly once after
    /// it.
    /// </summary>
    private bool m_bHideAllBossAppear = false;
    private bool m_bActiveAllBossAppear = false;
    /// <summary>
    /// Set once the current shot's motions have started, so they fire only on the shot's first
    /// frame.
    /// </summary>
    private bool m_bMotionBossAppear = false;
    /// <summary>
    /// Key of the current shot in m_dicBossApperTable, starting at the sequence's iStartTable.
    /// </summary>
    private int m_iProgressBossAppear = 0;

    /// <summary>
    /// Nothing runs while a change of event state is pending, not even the soldier camera or
    /// shakes. In the boss-appear state, the first frame sets up units and UI, then each frame
    /// plays the shot keyed by m_iProgressBossAppear. When a shot's duration passes, the next key
    /// follows. In other states the hidden UI is restored once. The soldier camera updates last,
    /// followed by at most one shake, vertical first.
    /// </summary>
    private void UpdateEventState()
    {
        if (CSingleton<CState>.Instance.EventState != CSingleton<CState>.Instance.NextEventState) return;

        switch (CSingleton<CState>.Instance.EventState)
        {
            case CState.E_EVENT_STATES.ESTATE_BOSS_APPEAR:
                // First frame of the entrance: clear the replay camera memory, hide the gameplay
                // UI except the boss HP bar, and turn the units toward each other.
                if (m_fStartTimeBossAppear == 0.0f)
                {
                    pSoldierCamera.v3LastReplayCamPosition = Vector3.zero;
                    pSoldierCamera.qLastReplayCamRotation = Quaternion.identity;

                    CUnitManager pUnitManager = (CUnitManager)Manager(EManagerID.MI_UNIT_MANAGER);
                    CUnit pUser = pUnitManager.GetUserUnit(), pBoss = pUnitManager.GetBossUnit();


                    m_fStartTimeBossAppear = Time.time;
                    CUIManager pUIManager = (CUIManager)Manager(EManagerID.MI_UI_MANAGER);
                    pUIManager.pGamePlayUI.HideAll();
                    pUIManager.pGamePlayUI.ActiveUI("play_bossHP(Clone)boss", true, true);
                    m_bHideAllBossAppear = true;

                    // Idles the boss. For two specific boss card indices, the user is then moved
                    // to a fixed spot and the old position kept, to be put back when the entrance
                    // ends or is skipped.
                    pBoss.Idle(true);
                    // 압축기, 아수라 카드 등장시 유저 Y값 수정
                    if (pBoss.sCardInfo.iIndex == 997 || pBoss.sCardInfo.iIndex == 2997)
                    {
                        // 원래 위치 저장
                        m_v3UserBossApearPrevPosition = pUser.pMove.vPosition;
                        // 유저 Y값 수정
                        CMove pMove = pUser.pMove;
                        // The fixed spot is written to both the visual transform and the move
                        // component, so rendering and movement agree, and the UI position is
                        // reset.
                        Vector3 v3Pos = new Vector3(0f, 1.023399f, 13.68855f);
                        pUser.pVisual.pTransform.position = v3Pos;
                        pMove.vPosition = v3Pos;
                        pUser.SetTargetRotation(pUser.pMove.vPosition, pBoss.pMove.vPosition);
                        pUser.pMove.v2UIPosition = Vector2.zero;
                    }
                    // The boss faces the user's position, which for the two special cards is the
                    // new fixed spot. Those cards then add a random yaw between −30 and 29
                    // degrees.
                    pBoss.SetTargetRotation(pBoss.pMove.vPosition, pUser.pMove.vPosition);
                    // 압축기 카드 등장시 회전 랜덤 추가 값 적용
                    if (pBoss.sCardInfo.iIndex == 997 || pBoss.sCardInfo.iIndex == 2997)
                        pBoss.pVisual.pTransform.Rotate(new Vector3(0.0f, (float)Random.Range(-30, 30), 0.0f));
                }

                // If the progress key has no table entry nothing happens here, so the entrance
                // ends only through the last shot or a skip.
                if (m_dicBossApperTable.ContainsKey(m_iProgressBossAppear))
                {
                    stBossApperTable sData = m_dicBossApperTable[m_iProgressBossAppear];

                    // A shot lasts fDuration seconds from m_fStartTimeBossAppear. A shot starting
                    // at 12.0 with duration 2.5 runs until 14.5, and the first frame after that
                    // moves to the next key.
                    if (Time.time < m_fStartTimeBossAppear + sData.fDuration)
                    {
                        // Start and end targets default to the user; unknown names also fall back
                        // to the user.
                        string strStartTarget = "user", strEndTarget = "user";
                        if (!string.IsNullOrEmpty(sData.strStartTarget)) strStartTarget = sData.strStartTarget;
                        if (!string.IsNullOrEmpty(sData.strEndTarget)) strEndTarget = sData.strEndTarget;
                        CUnit pStart, pEnd;
                        CUnitManager pUnitManager = (CUnitManager)Manager(EManagerID.MI_UNIT_MANAGER);
                        pStart = pEnd = pUnitManager.GetUserUnit();
                        switch (strStartTarget)
                        {
                            case "user": pStart = pUnitManager.GetUserUnit(); break;
                            case "boss": pStart = pUnitManager.GetBossUnit(); break;
                        }
                        switch (strEndTarget)
                        {
                            case "user": pEnd = pUnitManager.GetUserUnit(); break;
                            case "boss": pEnd = pUnitManager.GetBossUnit(); break;
                        }
                        // The camera stands at the start unit plus its offset and looks at the end
                        // unit plus its offset. The lerp factor is speed times frame time, so each
                        // frame covers a share of the gap in proportion to the frame's length.
                        MainCameraBatterViewLerpPosition(sData.fCameraDistance, pStart.pMove.vPosition + sData.v3StartPosition, pEnd.pMove.vPosition + sData.v3EndPosition, Time.deltaTime * sData.fCameraSpeed, Vector3.zero, sData.bInverse);
                        if (!m_bMotionBossAppear)
                        {
                            m_bMotionBossAppear = true;
                            // −1 means no user motion. The motion value is also cast to an
                            // animator state to pick the matching sound.
                            if (sData.iUserMotion != -1)
                            {
                                CUnitManager pUnitManager_ = (CUnitManager)Manager(EManagerID.MI_UNIT_MANAGER);
                                pUnitManager_.GetUserUnit().SetAnimState(sData.iUserMotion, true);
                                if (pUnitManager_.GetUserUnit().sCharacterInfo.iIndex == 1) pUnitManager_.GetUserUnit().SetAnimSubState(1);

                                CSoundManager pSoundManager = (CSoundManager)Manager(EManagerID.MI_SOUND_MANAGER);
                                pSoundManager.PlayMotionSoundAtState(pUnitManager_.GetUserUnit().sCardInfo.iAniNo, (CAnimatorController.e_State)sData.iUserMotion);
                            }
                            if (sData.iBossMotion != -1)
                            {
                                CUnitManager pUnitManager_ = (CUnitManager)Manager(EManagerID.MI_UNIT_MANAGER);
                                // Boss motion 0 idles, 1 and 2 both walk, and other values set
                                // that animator state directly. The sound still uses the raw value
                                // as the state.
                                if (sData.iBossMotion == 0) pUnitManager_.GetBossUnit().Idle(false);
                                else if (sData.iBossMotion == 1 || sData.iBossMotion == 2)
                                {
                                    
                                        pUnitManager_.GetBossUnit().Walk(false);
                                }
                                else pUnitManager_.GetBossUnit().SetAnimState(sData.iBossMotion, true);

                                CSoundManager pSoundManager = (CSoundManager)Manager(EManagerID.MI_SOUND_MANAGER);
                                pSoundManager.PlayMotionSoundAtState(pUnitManager_.GetBossUnit().sCardInfo.iAniNo, (CAnimatorController.e_State)sData.iBossMotion);
                            }
                            // When this shot's key has reached the sequence's iEndTable, the event
                            // state is set back to playing. AddEventStateChangeTime is given this
                            // shot's duration.
                            if (m_sBossApper.iEndTable <= m_iProgressBossAppear)
                            {
                                CSingleton<CState>.Instance.ChangeEventState(CState.E_EVENT_STATES.ESTATE_PLAYING);
                                CSingleton<CState>.Instance.AddEventStateChangeTime(sData.fDuration, true);

                                // 원래 위치로 복구
                                if (m_v3UserBossApearPrevPosition != Vector3.zero)
                                {
                                    // A trigger is created with the time this shot ends and the
                                    // saved user position. The saved value is then cleared so it
                                    // isn't restored twice.
                                    CTriggerManager pTriggerManager = (CTriggerManager)Manager(EManagerID.MI_TRIGGER_MANAGER);
                                    pTriggerManager.CreateTrigger(new CTriggerPosition(Time.time + sData.fDuration, 0, pUnitManager.GetUserUnit().iIndex, m_v3UserBossApearPrevPosition));
                                    m_v3UserBossApearPrevPosition = Vector3.zero;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Shot over: restart the clock and let the next shot's motions fire.
                        m_fStartTimeBossAppear = Time.time;
                        m_bMotionBossAppear = false;
                        ++m_iProgressBossAppear;
                    }

                    // On skippable shots a touch ends the entrance at once with a zero change
                    // time. A moved user is put straight back rather than through a trigger.
                    if (sData.bSkip && CSingleton<CInput>.Instance.Touch)
                    {
                        CSingleton<CState>.Instance.ChangeEventState(CState.E_EVENT_STATES.ESTATE_PLAYING);
                        CSingleton<CState>.Instance.AddEventStateChangeTime(0.0f, true);

                        // 원래 위치로 복구
                        if (m_v3UserBossApearPrevPosition != Vector3.zero)
                        {
                            // 강제 이동
                            CUnitManager pUnitManager = (CUnitManager)Manager(EManagerID.MI_UNIT_MANAGER);
                            CMove pMove = pUnitManager.GetUserUnit().pMove;
                            Vector3 v3Pos = m_v3UserBossApearPrevPosition;
                            pUnitManager.GetUserUnit().pVisual.pTransform.position = v3Pos;
                            pMove.vPosition = v3Pos;
                            m_v3UserBossApearPrevPosition = Vector3.zero;
                        }
                    }
                }
                break;
            default:
                // After a replay has left a camera position, one specific map returns here, before
                // the UI restore and the camera update.
                if (pSoldierCamera.v3LastReplayCamPosition != Vector3.zero)
                {
                    // 무슨 이유인지 모르겠으나 강제 예외 처리
                    CMapManager pMapManager = (CMapManager)CSingletonMono<CGamePlay>.Instance.Manager(EManagerID.MI_MAP_MANAGER);
                    if (pMapManager.sMapInfo.iIndex == 20117) return;

                }

                if (m_bHideAllBossAppear && !m_bActiveAllBossAppear)
                {
                    CUIManager pUIManager = (CUIManager)Manager(EManagerID.MI_UI_MANAGER);
                    pUIManager.pGamePlayUI.ActiveAll();
                    m_bActiveAllBossAppear = true;
                }
                break;
        }

        // base camera option
        if (m_bUpDown)
        {
            // The soldier camera updates before the shake, so the shake offset lands on top of its
            // pose.
            pSoldierCamera.LateUpdate();
            UpDownShake();
        }
        else if (m_bLeftRight)
        {
            pSoldierCamera.LateUpdate();
            LeftRightShake();
        }
        else
        {
            pSoldierCamera.LateUpdate();
        }
    }
    #endregion

    private float m_fCameraViewStartTime;

    /// <summary>
    /// Chooses a sequence and resets all entrance progress, so the next boss-appear state starts
    /// from its iStartTable with fresh setup. An unknown index changes nothing and keeps the
    /// previous selection.
    /// </summary>
    public void SelectBossApeear(int iIndex)
    {
        if (m_dicBossApper.ContainsKey(iIndex))
        {
            m_sBossApper = m_dicBossApper[iIndex];
            m_iProgressBossAppear = m_sBossApper.iStartTable;
            m_fStartTimeBossAppear = 0.0f;
            m_bHideAllBossAppear = false;
            m_bActiveAllBossAppear = false;
            m_bMotionBossAppear = false;
        }
    }

    /// <summary>
    /// An unknown index yields a default struct: zero indices and times, and a null name.
    /// </summary>
    public stBossApper GetBossAppear(int iIndex)
    {
        if (m_dicBossApper.ContainsKey(iIndex)) return m_dicBossApper[iIndex];
        return new stBossApper();
    }

    /// <summary>
    /// IsSkillProjector treats normal differently from the three attack views.
    /// </summary>
    public enum e_PlayingCameraView
    {
        normal = 0,
        attackReady,
        AttackIdle,
        attackShoot,
        end,
    }
    public void SetPlayingCameraView(e_PlayingCameraView view)
    {
        m_ePlayingCameraView = view;
    }
    public e_PlayingCameraView GetPlayingCameraView()
    {
        return m_ePlayingCameraView;
    }

    /** 연사 무기 시작 시각 */
    public float fCameraViewStartTime { set { m_fCameraViewStartTime = value; }
        get { return m_fCameraViewStartTime; } }

    #region camera variable
    private Camera m_camMain, m_camSub, m_camUI;
    /// <summary>
    /// Setting this replaces only the Camera reference. The cached transform and saved home values
    /// still come from SetCamera.
    /// </summary>
    public Camera camMain
    {
        get { return m_camMain; }
        set { m_camMain = value; }
    }
    /// <summary>
    /// Overriding these changes where ResetCamera returns the main camera.
    /// </summary>
    public Vector3 v3MainCameraPosition
    {
        get { return m_v3MainCameraPosition; }
        set { m_v3MainCameraPosition = value; }
    }
    public Quaternion qMainCameraAngle
    {
        get { return m_qMainCameraAngle; }
        set { m_qMainCameraAngle = value; }
    }

    public bool bSubCameraOff
    {
        get { return m_bSubCameraOff; }
        set { m_bSubCameraOff = value; }
    }

    /// <summary>
    /// Cached transforms used by the positioning helpers; each stays null until SetCamera receives
    /// the matching camera.
    /// </summary>
    private Transform m_transMain, m_transSub, m_transUI;
    private Vector3 m_v3MainCameraPosition = Vector3.zero;
    private Quaternion m_qMainCameraAngle = Quaternion.identity;
    private Vector3 m_v3SubCameraPosition = Vector3.zero;
    private Quaternion m_qSubCameraAngle = Quaternion.identity;

    // over fence
    private Vector3 m_v3PrevPosition,
                    m_v3PrevTargetPosition,
                    m_v3BlendPosition,
                    m_v3BlendTargetPosition,
                    m_v3OverFencePosition;
    private ushort m_usPrevCamIdx;
    #endregion

    /// <summary>
    /// Set through SetPlayingCameraView and read by IsSkillProjector.
    /// </summary>
    private e_PlayingCameraView m_ePlayingCameraView = e_PlayingCameraView.normal;
    /// <summary>
    /// The sequence chosen by SelectBossApeear; its iEndTable decides which shot ends the entrance.
    /// </summary>
    private stBossApper m_sBossApper;
}
