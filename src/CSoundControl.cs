/*
 * Keeps a cache of Unity AudioSource objects keyed by name, and plays, stops, mutes and sets
 * volumes on them by name. Sources enter the cache in three ways: from a root prefab that Update
 * loads, from objects passed to AddFile, or by instantiating a prefab under Prefabs/zSound when a
 * lookup misses. Most play and stop methods resolve a name through GetAudioSource, which leaves
 * the found source in the shared m_pAudioSource field, and then act on that field. Each tick,
 * Update rotates background music through per-scene name lists and plays queued delayed sounds
 * once Time.time reaches their start time. LoadFromFile reads a separate encrypted XML table that
 * maps an index and a motion name to a sound name, which GetMotionSound returns. Category checks
 * such as BGM, fx, ENV and bcast all match substrings of the source name.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Category methods treat a source as BGM, fx, ENV or broadcast from substrings of its GameObject
/// name, so a sound's name decides which mute and volume calls reach it.
/// </summary>
public class CSoundControl : CControl
{
    /// <summary>
    /// Scene object named "AudioSource" that newly instantiated sources are parented under.
    /// SetAudioSource finds it lazily and RemoveFile resets it, so the next lookup searches the
    /// scene again.
    /// </summary>
    private GameObject m_goAudioSource = null;
    /// <summary>
    /// Last source resolved by SetAudioSource. Public methods read it right after GetAudioSource
    /// succeeds, so any call made in between that resolves another name changes what they act on.
    /// </summary>
    private AudioSource m_pAudioSource = null;

    /// <summary>
    /// Name-to-source cache, keyed by GameObject name. An entry reads as null once its Unity object
    /// is destroyed, so the bulk methods skip nulls, and SetAudioSource removes a null entry when
    /// it reaches one.
    /// </summary>
    public Dictionary<string, AudioSource> m_dicSound = new Dictionary<string, AudioSource>();
    /// <summary>
    /// Pending delayed plays. Play(name, delay) appends to this list and Update drains it.
    /// </summary>
    private List<CDelaySound> m_lstDelaySound = new List<CDelaySound>();

    /// <summary>
    /// One queued play: the source name, and the absolute Time.time at or after which Update plays
    /// it.
    /// </summary>
    public class CDelaySound
    {
        public string strName = null;
        public float fStartTime = 0.0f;
    }

    /// <summary>
    /// Set once the root prefab's sources are in m_dicSound, so the prefab is instantiated at most
    /// once. Until it is set, Update returns before doing anything else.
    /// </summary>
    private bool m_bLoadSoundRoot = false;
    /// <summary>
    /// When true, Update skips action and game play music in the game play scene. Other scenes
    /// still rotate their music.
    /// </summary>
    public bool m_bBGMOff;

    // BGM 배열보고 다음꺼
    private string m_strLastBGM = string.Empty;
    /// <summary>
    /// Name of the last sound whose prefix SaveLastBGM_fan classed as ambient (fan, ENV, che or
    /// sig). Starting another such sound stops this one.
    /// </summary>
    private string m_strLastFan = string.Empty;

    // 적용시킨 BGM
    private string m_strTitleBGM = CDefine.strListTitleBGM[CDefine.strListTitleBGM.Length - 1];
    /// <summary>
    /// Like the title cursor, this starts at the last entry of its list. The first rotation
    /// therefore wraps to index 0 and plays the first track.
    /// </summary>
    private string m_strMainBGM = CDefine.strListMainBGM[CDefine.strListMainBGM.Length - 1];
    /// <summary>
    /// The game play and action cursors start empty, which makes their update methods pick a random
    /// starting point from the map's list.
    /// </summary>
    private string m_strGamePlayBGM = string.Empty;
    private string m_strActionBGM = string.Empty;
    /// <summary>
    /// Starts at the last result track, so the first UpdateResultBGM call plays index 0.
    /// </summary>
    private string m_strResultBGM = CDefine.strListResultBGM[CDefine.strListResultBGM.Length - 1];

    // SoundTable
    private Dictionary<int, stSoundTable> m_dicSoundTable = new Dictionary<int, stSoundTable>();

    public CSoundControl(EControlID eControlID, float fUpdateTime)
        : base(eControlID, fUpdateTime)
    {
    }

    /// <summary>
    /// Empties the delayed queue before nulling it, and empties the cache before nulling it. After
    /// this, any member that touches either collection throws NullReferenceException.
    /// </summary>
    public override void OnDestroy()
    {
        this.Clear();
        m_lstDelaySound = null;
        this.ClearSound();
        m_dicSound = null;
    }

    /// <summary>
    /// Copies the keys first, because removing entries while enumerating Keys would invalidate the
    /// enumerator. This only drops references; the AudioSource objects themselves are not
    /// destroyed.
    /// </summary>
    private void ClearSound()
    {
        List<string> list = new List<string>();
        foreach (string key in m_dicSound.Keys)
        {
            list.Add(key);
        }

        for (int i = 0; i < list.Count; i++)
        {
            m_dicSound[list[i]] = null;
            m_dicSound.Remove(list[i]);
        }

        m_dicSound.Clear();
        list.Clear();
        list = null;
    }

    public override void Init()
    {
    }

    /// <summary>
    /// Coroutine that returns at once if a previous run completed. Otherwise it marks the load as
    /// started, reads sound_table.lkt from streaming assets, decrypts it with a key built from the
    /// file name, parses it as XML, fills m_dicSoundTable and marks the load complete.
    /// </summary>
    public override IEnumerator LoadFromFile()
    {
        if (this.GetLoadFromFileComplete())
        {
            yield break;
        }
        this.TryLoadFromFile();

        string strFilePath = ResourceSwitcher.STREAMING_ASSETS_PATH + "sound_table.lkt";

        string strFile = System.IO.Path.GetFileNameWithoutExtension(strFilePath);

        XmlDocument Xmldoc = new XmlDocument();

        if (Application.platform == RuntimePlatform.Android)
        {
            using(WWW wwwUrl = new WWW(strFilePath)) 
            {
                yield return wwwUrl;
                // A WWW error is only logged. Decryption and parsing still run on whatever bytes
                // came back.
                if (wwwUrl.error != null)
                {
                    CDefine.DebugLog("error : " + wwwUrl.error.ToString());
                }
                Stream stream = new MemoryStream(CEncryptor.DecryptByteToByte(wwwUrl.bytes, "YOUR_KEY_PREFIX" + Path.GetFileName(strFile)));
                Xmldoc.Load(stream);
            }
        }
        else
        {
            Stream stream = new MemoryStream(CEncryptor.DecryptFileToByte(strFilePath, "YOUR_KEY_PREFIX" + Path.GetFileName(strFile)));
            Xmldoc.Load(stream);
        }

        // The table must be filled before LoadFromFileComplete, so anything waiting on completion
        // sees every entry.
        this.LoadSoundTable(Xmldoc);

        this.LoadFromFileComplete();
    }

    /// <summary>
    /// Walks the root's children. Each item under a "pc" or "mon" element becomes one stSoundTable
    /// keyed by its index attribute; elements with other names are ignored.
    /// </summary>
    private void LoadSoundTable(XmlDocument Xmldoc)
    {
        // 파일의 루트 Element 구하기
        XmlElement rootElement = Xmldoc.DocumentElement;

        // 루트의 자식 노드들을 얻기
        XmlNodeList XmlNodeListRoot = rootElement.ChildNodes;
        // The pc and mon branches differ only in the fixed attribute names they copy. Each copied
        // attribute value is stored under its own attribute name as the key.
        for (int i = 0; i < XmlNodeListRoot.Count; i++)
        {
            switch (XmlNodeListRoot[i].Name)
            {
                case "pc":
                    {
                        // 파일에있는 <pc> 안의 <item> 읽기
                        XmlNodeList nodePcList = XmlNodeListRoot[i].ChildNodes;

                        XmlAttributeCollection nodePcAttr = null;
                        string strAttrPc = string.Empty;

                        for (int j = 0; j < nodePcList.Count; j++)
                        {
                            nodePcAttr = nodePcList[j].Attributes;

                            strAttrPc = "index";
                            // Items with no index attribute, or an empty one, are skipped
                            // entirely. A non-numeric index makes int.Parse throw a
                            // FormatException, which ends the whole load.
                            if (null == nodePcAttr[strAttrPc]) continue;
                            if (string.Empty == nodePcAttr[strAttrPc].Value) continue;

                            stSoundTable stPcTable = new stSoundTable();
                            stPcTable.dicMotion = new Dictionary<string, string>();

                            strAttrPc = "index";
                            if (null != nodePcAttr[strAttrPc] && string.Empty != nodePcAttr[strAttrPc].Value)
                            {
                                stPcTable.iIndex = int.Parse(nodePcAttr[strAttrPc].Value);
                            }
                            strAttrPc = "name";
                            if (null != nodePcAttr[strAttrPc] && string.Empty != nodePcAttr[strAttrPc].Value)
                            {
                                // The ContainsKey guard means each fixed attribute name is stored
                                // at most once. GetMotionSound must be asked with the exact same
                                // attribute name to find it.
                                if (!stPcTable.dicMotion.ContainsKey(strAttrPc))
                                {
                                    stPcTable.dicMotion.Add(strAttrPc, nodePcAttr[strAttrPc].Value);
                                }
                            }
                            strAttrPc = "조준";
                            if (null != nodePcAttr[strAttrPc] && string.Empty != nodePcAttr[strAttrPc].Value)
                            {
                                if (!stPcTable.dicMotion.ContainsKey(strAttrPc))
                                {
                                    stPcTable.dicMotion.Add(strAttrPc, nodePcAttr[strAttrPc].Value);
                                }
                            }
                            strAttrPc = "발사";
                            if (null != nodePcAttr[strAttrPc] && string.Empty != nodePcAttr[strAttrPc].Value)
                            {
                                if (!stPcTable.dicMotion.ContainsKey(strAttrPc))
                                {
                                    stPcTable.dicMotion.Add(strAttrPc, nodePcAttr[strAttrPc].Value);
                                }
                            }
                            strAttrPc = "타격";
                            if (null != nodePcAttr[strAttrPc] && string.Empty != nodePcAttr[strAttrPc].Value)
                            {
                                if (!stPcTable.dicMotion.ContainsKey(strAttrPc))
                                {
                                    stPcTable.dicMotion.Add(strAttrPc, nodePcAttr[strAttrPc].Value);
                                }
                            }
                            strAttrPc = "걷기";
                            if (null != nodePcAttr[strAttrPc] && string.Empty != nodePcAttr[strAttrPc].Value)
                            {
                                if (!stPcTable.dicMotion.ContainsKey(strAttrPc))
                                {
                                    stPcTable.dicMotion.Add(strAttrPc, nodePcAttr[strAttrPc].Value);
                                }
                            }
                            strAttrPc = "달리기";
                            if (null != nodePcAttr[strAttrPc] && string.Empty != nodePcAttr[strAttrPc].Value)
                            {
                                if (!stPcTable.dicMotion.ContainsKey(strAttrPc))
                                {
                                    stPcTable.dicMotion.Add(strAttrPc, nodePcAttr[strAttrPc].Value);
                                }
                            }
                            strAttrPc = "회피";
                            if (null != nodePcAttr[strAttrPc] && string.Empty != nodePcAttr[strAttrPc].Value)
                            {
                                if (!stPcTable.dicMotion.ContainsKey(strAttrPc))
                                {
                                    stPcTable.dicMotion.Add(strAttrPc, nodePcAttr[strAttrPc].Value);
                                }
                            }
                            strAttrPc = "시작대사";
                            if (null != nodePcAttr[strAttrPc] && string.Empty != nodePcAttr[strAttrPc].Value)
                            {
                                if (!stPcTable.dicMotion.ContainsKey(strAttrPc))
                                {
                                    stPcTable.dicMotion.Add(strAttrPc, nodePcAttr[strAttrPc].Value);
                                }
                            }
                            strAttrPc = "피격";
                            if (null != nodePcAttr[strAttrPc] && string.Empty != nodePcAttr[strAttrPc].Value)
                            {
                                if (!stPcTable.dicMotion.ContainsKey(strAttrPc))
                                {
                                    stPcTable.dicMotion.Add(strAttrPc, nodePcAttr[strAttrPc].Value);
                                }
                            }
                            strAttrPc = "사망";
                            if (null != nodePcAttr[strAttrPc] && string.Empty != nodePcAttr[strAttrPc].Value)
                            {
                                if (!stPcTable.dicMotion.ContainsKey(strAttrPc))
                                {
                                    stPcTable.dicMotion.Add(strAttrPc, nodePcAttr[strAttrPc].Value);
                                }
                            }
                            strAttrPc = "사망직전";
                            if (null != nodePcAttr[strAttrPc] && string.Empty != nodePcAttr[strAttrPc].Value)
                            {
                                if (!stPcTable.dicMotion.ContainsKey(strAttrPc))
                                {
                                    stPcTable.dicMotion.Add(strAttrPc, nodePcAttr[strAttrPc].Value);
                                }
                            }
                            strAttrPc = "PVP시작1";
                            if (null != nodePcAttr[strAttrPc] && string.Empty != nodePcAttr[strAttrPc].Value)
                            {
                                if (!stPcTable.dicMotion.ContainsKey(strAttrPc))
                                {
                                    stPcTable.dicMotion.Add(strAttrPc, nodePcAttr[strAttrPc].Value);
                                }
                            }
                            strAttrPc = "PVP시작2";
                            if (null != nodePcAttr[strAttrPc] && string.Empty != nodePcAttr[strAttrPc].Value)
                            {
                                if (!stPcTable.dicMotion.ContainsKey(strAttrPc))
                                {
                                    stPcTable.dicMotion.Add(strAttrPc, nodePcAttr[strAttrPc].Value);
                                }
                            }
                            strAttrPc = "PVP파이트";
                            if (null != nodePcAttr[strAttrPc] && string.Empty != nodePcAttr[strAttrPc].Value)
                            {
                                if (!stPcTable.dicMotion.ContainsKey(strAttrPc))
                                {
                                    stPcTable.dicMotion.Add(strAttrPc, nodePcAttr[strAttrPc].Value);
                                }
                            }

                            // The first item with a given index wins; a later item with the same
                            // index is parsed but not stored. The entry is stored before the
                            // attack attributes are read, yet those still appear, because the
                            // stored value holds the same dicMotion dictionary.
                            if (!m_dicSoundTable.ContainsKey(stPcTable.iIndex))
                            {
                                m_dicSoundTable.Add(stPcTable.iIndex, stPcTable);
                            }

                            // Numbered attack attributes (공격1, 공격2, ...) are read in sequence
                            // until one is missing or empty. For example, if 공격1, 공격2 and 공격4 are
                            // present, only 1 and 2 are stored.
                            byte byNum = 1;
                            strAttrPc = "공격" + byNum;
                            if (null != nodePcAttr[strAttrPc] && string.Empty != nodePcAttr[strAttrPc].Value)
                            {
                                while (null != nodePcAttr[strAttrPc] && string.Empty != nodePcAttr[strAttrPc].Value)
                                {
                                    stPcTable.dicMotion.Add(strAttrPc, nodePcAttr[strAttrPc].Value); 
                                    strAttrPc = "공격" + (++byNum);
                                }
                            }
                        }
                    }
                    break;
                // Same procedure as the pc branch, with the monster attribute set.
                case "mon":
                    {
                        // 파일에있는 <mon> 안의 <item> 읽기
                        XmlNodeList nodeMonList = XmlNodeListRoot[i].ChildNodes;

                        XmlAttributeCollection nodeMonAttr = null;
                        string strAttrMon = string.Empty;

                        for (int j = 0; j < nodeMonList.Count; j++)
                        {
                            nodeMonAttr = nodeMonList[j].Attributes;

                            strAttrMon = "index";
                            if (null == nodeMonAttr[strAttrMon]) continue;
                            if (string.Empty == nodeMonAttr[strAttrMon].Value) continue;

                            stSoundTable stMonTable = new stSoundTable();
                            stMonTable.dicMotion = new Dictionary<string, string>();

                            strAttrMon = "index";
                            if (null != nodeMonAttr[strAttrMon] && string.Empty != nodeMonAttr[strAttrMon].Value)
                            {
                                stMonTable.iIndex = int.Parse(nodeMonAttr[strAttrMon].Value);
                            }
                            strAttrMon = "name";
                            if (null != nodeMonAttr[strAttrMon] && string.Empty != nodeMonAttr[strAttrMon].Value)
                            {
                                if (!stMonTable.dicMotion.ContainsKey(strAttrMon))
                                {
                                    stMonTable.dicMotion.Add(strAttrMon, nodeMonAttr[strAttrMon].Value);
                                }
                            }
                            strAttrMon = "생성";
                            if (null != nodeMonAttr[strAttrMon] && string.Empty != nodeMonAttr[strAttrMon].Value)
                            {
                                if (!stMonTable.dicMotion.ContainsKey(strAttrMon))
                                {
                                    stMonTable.dicMotion.Add(strAttrMon, nodeMonAttr[strAttrMon].Value);
                                }
                            }
                            strAttrMon = "사망";
                            if (null != nodeMonAttr[strAttrMon] && string.Empty != nodeMonAttr[strAttrMon].Value)
                            {
                                if (!stMonTable.dicMotion.ContainsKey(strAttrMon))
                                {
                                    stMonTable.dicMotion.Add(strAttrMon, nodeMonAttr[strAttrMon].Value);
                                }
                            }
                            strAttrMon = "피격";
                            if (null != nodeMonAttr[strAttrMon] && string.Empty != nodeMonAttr[strAttrMon].Value)
                            {
                                if (!stMonTable.dicMotion.ContainsKey(strAttrMon))
                                {
                                    stMonTable.dicMotion.Add(strAttrMon, nodeMonAttr[strAttrMon].Value);
                                }
                            }
                            strAttrMon = "걷기";
                            if (null != nodeMonAttr[strAttrMon] && string.Empty != nodeMonAttr[strAttrMon].Value)
                            {
                                if (!stMonTable.dicMotion.ContainsKey(strAttrMon))
                                {
                                    stMonTable.dicMotion.Add(strAttrMon, nodeMonAttr[strAttrMon].Value);
                                }
                            }
                            strAttrMon = "달리기";
                            if (null != nodeMonAttr[strAttrMon] && string.Empty != nodeMonAttr[strAttrMon].Value)
                            {
                                if (!stMonTable.dicMotion.ContainsKey(strAttrMon))
                                {
                                    stMonTable.dicMotion.Add(strAttrMon, nodeMonAttr[strAttrMon].Value);
                                }
                            }
                            strAttrMon = "기상";
                            if (null != nodeMonAttr[strAttrMon] && string.Empty != nodeMonAttr[strAttrMon].Value)
                            {
                                if (!stMonTable.dicMotion.ContainsKey(strAttrMon))
                                {
                                    stMonTable.dicMotion.Add(strAttrMon, nodeMonAttr[strAttrMon].Value);
                                }
                            }
                            strAttrMon = "소환";
                            if (null != nodeMonAttr[strAttrMon] && string.Empty != nodeMonAttr[strAttrMon].Value)
                            {
                                if (!stMonTable.dicMotion.ContainsKey(strAttrMon))
                                {
                                    stMonTable.dicMotion.Add(strAttrMon, nodeMonAttr[strAttrMon].Value);
                                }
                            }
                            strAttrMon = "충돌";
                            if (null != nodeMonAttr[strAttrMon] && string.Empty != nodeMonAttr[strAttrMon].Value)
                            {
                                if (!stMonTable.dicMotion.ContainsKey(strAttrMon))
                                {
                                    stMonTable.dicMotion.Add(strAttrMon, nodeMonAttr[strAttrMon].Value);
                                }
                            }
                            strAttrMon = "도망";
                            if (null != nodeMonAttr[strAttrMon] && string.Empty != nodeMonAttr[strAttrMon].Value)
                            {
                                if (!stMonTable.dicMotion.ContainsKey(strAttrMon))
                                {
                                    stMonTable.dicMotion.Add(strAttrMon, nodeMonAttr[strAttrMon].Value);
                                }
                            }
                            strAttrMon = "점프시작";
                            if (null != nodeMonAttr[strAttrMon] && string.Empty != nodeMonAttr[strAttrMon].Value)
                            {
                                if (!stMonTable.dicMotion.ContainsKey(strAttrMon))
                                {
                                    stMonTable.dicMotion.Add(strAttrMon, nodeMonAttr[strAttrMon].Value);
                                }
                            }
                            strAttrMon = "점프끝";
                            if (null != nodeMonAttr[strAttrMon] && string.Empty != nodeMonAttr[strAttrMon].Value)
                            {
                                if (!stMonTable.dicMotion.ContainsKey(strAttrMon))
                                {
                                    stMonTable.dicMotion.Add(strAttrMon, nodeMonAttr[strAttrMon].Value);
                                }
                            }

                            // As with pc items, the first item for an index is kept, and later
                            // attack entries still reach it through the shared dictionary.
                            if (!m_dicSoundTable.ContainsKey(stMonTable.iIndex))
                            {
                                m_dicSoundTable.Add(stMonTable.iIndex, stMonTable);
                            }

                            // Stops at the first gap in the numbering, exactly like the pc branch.
                            byte byNum = 1;
                            strAttrMon = "공격" + byNum;
                            if (null != nodeMonAttr[strAttrMon] && string.Empty != nodeMonAttr[strAttrMon].Value)
                            {
                                while (null != nodeMonAttr[strAttrMon] && string.Empty != nodeMonAttr[strAttrMon].Value)
                                {
                                    stMonTable.dicMotion.Add(strAttrMon, nodeMonAttr[strAttrMon].Value);
                                    strAttrMon = "공격" + (++byNum);
                                }
                            }
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Loads the Sound_Root prefab once and registers every exact-type AudioSource in it, inactive
    /// children included, by GameObject name; for repeated names the first one wins. If the
    /// resource fails to load, the flag stays false and Update tries again on the next tick.
    /// </summary>
    public void LoadSoundRoot()
    {
        if (!m_bLoadSoundRoot)
        {
            Object resObj = ResourceSwitcher.Load("Prefabs/zSound/Sound_Root");
            if (null == resObj) return;

            GameObject goAudio = (GameObject)MonoBehaviour.Instantiate(resObj);

            // DontDestroyOnLoad keeps the root's sources, and so the cache entries that point at
            // them, alive across scene changes.
            Object.DontDestroyOnLoad(goAudio);

            AudioSource[] arrAudio = goAudio.GetComponentsInChildren<AudioSource>(true);

            for (int i = 0; i < arrAudio.Length; i++)
            {
                if (!this.IsAudioSourceType(arrAudio[i]))
                {
                    continue;
                }

                if (!m_dicSound.ContainsKey(arrAudio[i].name))
                {
                    m_dicSound.Add(arrAudio[i].name, arrAudio[i]);
                }
            }

            m_bLoadSoundRoot = true;
        }
    }

    /// <summary>
    /// Registers the AudioSources under the given object, skipping names already cached, then calls
    /// InitVolume on the option control.
    /// </summary>
    public void AddFile(GameObject pGameObject)
    {
        AudioSource[] arrAudio = pGameObject.GetComponentsInChildren<AudioSource>(true);

        for (int i = 0; i < arrAudio.Length; i++)
        {
            if (!this.IsAudioSourceType(arrAudio[i]))
            {
                continue;
            }

            if (!m_dicSound.ContainsKey(arrAudio[i].name))
            {
                m_dicSound.Add(arrAudio[i].name, arrAudio[i]);
            }
        }

        COptionControl pOptionControl = (COptionControl)CSingleton<CClient>.Instance.Control(EControlID.CI_OPTION_CONTROL);
        pOptionControl.InitVolume();
    }

    /// <summary>
    /// Drops the given names from the cache without destroying their objects. It also clears the
    /// current source and the parent reference, so the next lookup resolves everything again.
    /// </summary>
    public void RemoveFile(List<string> lstSoundName)
    {
        for (int i = 0; i < lstSoundName.Count; i++)
        {
            if (m_dicSound.ContainsKey(lstSoundName[i]))
            {
                m_dicSound[lstSoundName[i]] = null;
                m_dicSound.Remove(lstSoundName[i]);
            }
        }

        m_pAudioSource = null;
        m_goAudioSource = null;
    }

    /// <summary>
    /// Order of work: make sure the root is loaded, choose music rotation by scene, then play any
    /// delayed sounds that are due.
    /// </summary>
    public override void Update()
    {
        this.LoadSoundRoot();
        if (!m_bLoadSoundRoot)
        {
            return;
        }

        // Music rotation runs only when pUI exists and the client's default settings have finished
        // loading.
        if (null != pUI && CSingleton<CClient>.Instance.IsLoadDefaultSettingComplete())
        {
            if (pUI.strThisScene == CDefine.strScenePatch)
            {
                // In the patch scene, title music starts only after the patch state has passed a
                // set stage. This compares the enum's order.
                if (CSingleton<CState>.Instance.m_ePatchState > CState.E_PATCH_STATE.kakaoLogo)
                {
                    this.UpdateTitleBGM();
                }
            }
            else if (pUI.strThisScene == CDefine.strSceneTitle || pUI.strThisScene == CDefine.strSceneEnding)
            {
                this.UpdateTitleBGM();
            }
            else if (pUI.strThisScene == CDefine.strSceneGamePlay
                && null != CSingletonMono<CGamePlay>.Instance && CSingletonMono<CGamePlay>.Instance.bLoadingPanel)
            {
                if (!m_bBGMOff)
                {
                    if (!this.UpdateActionBGM())
                    {
                        this.UpdateGamePlayBGM();
                    }
                }
            }
            else if (pUI.strThisScene != CDefine.strSceneResult)
            {
                this.UpdateMainBGM();
            }
        }

        CDelaySound cDelaySound = null;
        int i = 0;
        // The index advances only when an entry stays, because RemoveAt shifts the next entry into
        // slot i. Example: with [a due, b not due], a is played and removed, b moves to 0 and is
        // checked there, then i becomes 1 and the loop ends.
        while (i < m_lstDelaySound.Count)
        {
            cDelaySound = m_lstDelaySound[i];
            if (null == cDelaySound)
            {
                i++;
                continue;
            }

            if (cDelaySound.fStartTime <= Time.time)
            {
                // Goes through Play(name), so the mute check and the BGM/ambient bookkeeping apply
                // when the sound actually starts.
                this.Play(cDelaySound.strName);

                m_lstDelaySound[i] = null;
                m_lstDelaySound.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }
    }

    public void Clear()
    {
        this.ClearDelaySound();
    }

    /// <summary>
    /// Leaves the delayed queue empty. The final Clear removes whatever the loop did not.
    /// </summary>
    public void ClearDelaySound()
    {
        for (int i = 0; i < m_lstDelaySound.Count; i++)
        {
            m_lstDelaySound.RemoveAt(i);
        }
        m_lstDelaySound.Clear();
    }

    /// <summary>
    /// Removes every queued delayed play with this name, using the same shift-aware indexing as
    /// Update.
    /// </summary>
    public void Delete(string strName)
    {
        CDelaySound cDelaySound = null;

        int i = 0;
        while (i < m_lstDelaySound.Count)
        {
            cDelaySound = m_lstDelaySound[i];
            if (null == cDelaySound)
            {
                i++;
                continue;
            }

            if (cDelaySound.strName == strName)
            {
                m_lstDelaySound[i] = null;
                m_lstDelaySound.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }
    }

    /// <summary>
    /// Compares the exact runtime type, so subclasses of AudioSource are excluded from
    /// registration.
    /// </summary>
    public bool IsAudioSourceType(AudioSource audiosource)
    {
        if (audiosource.GetType() == typeof(AudioSource))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the source for the name, loading its prefab if needed, and leaves it in
    /// m_pAudioSource. Callers cast the result to bool, which by Unity's Object conversion is false
    /// for null or destroyed objects.
    /// </summary>
    public AudioSource GetAudioSource(string strKey)
    {
        if (SetAudioSource(strKey))
        {
            return m_pAudioSource;
        }

        return null;
    }

    // 밖으로 열지말아야함
    bool SetAudioSource(string strKey)
    {
        if (string.IsNullOrEmpty(strKey))
        {
            return false;
        }

        if (null != m_pAudioSource)
        {
            // This fast path works because cached sources are keyed by GameObject name, and
            // prefab-loaded sources are renamed to their key below.
            if (m_pAudioSource.name == strKey)
            {
                return true;
            }
        }

        m_pAudioSource = null;

        if (m_dicSound.ContainsKey(strKey))
        {
            m_pAudioSource = m_dicSound[strKey];
            if (null == m_pAudioSource)
            {
                // A destroyed entry is removed, so the prefab path below can recreate and re-add
                // it under the same key.
                m_dicSound.Remove(strKey);
            }
            else
            {
                return true;
            }
        }

        Object resObj = ResourceSwitcher.Load("Prefabs/zSound/" + strKey);
        if (null == resObj)
        {
            return false;
        }
        GameObject goSound = (GameObject)MonoBehaviour.Instantiate(resObj);
        AudioSource pAudioSource = (AudioSource)goSound.GetComponent(typeof(AudioSource));
        if (null == pAudioSource)
        {
            return false;
        }

        // Unity names instances with a "(Clone)" suffix. Renaming to the key keeps the fast-path
        // comparison and the name-based category matches working.
        pAudioSource.name = strKey;

        // The key cannot already be present here: a live entry returned earlier, and a null one
        // was removed.
        m_dicSound.Add(strKey, pAudioSource);

        if (m_dicSound.ContainsKey(strKey))
        {
            m_pAudioSource = m_dicSound[strKey];
            if (null == m_goAudioSource)
            {
                m_goAudioSource = GameObject.Find("AudioSource");	// 씬 고정이름
            }

            if (null != m_goAudioSource)
            {
                m_pAudioSource.transform.parent = m_goAudioSource.transform;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Plays like Play, but skips SaveLastBGM_fan, so it neither stops the previous BGM or ambient
    /// sound nor records this one.
    /// </summary>
    public void AudioSourceSinglePlay(string strKey)
    {
        if (null == strKey)
        {
            return;
        }
        if (string.Empty == strKey)
        {
            return;
        }

        if (!(bool)GetAudioSource(strKey))
        {

            Object resObj = ResourceSwitcher.Load("Prefabs/zSound/" + strKey);
            if (null == resObj)
            {
                return;
            }

            GameObject goSound = (GameObject)MonoBehaviour.Instantiate(resObj);
            
            AudioSource pAudioSource = (AudioSource)goSound.GetComponent(typeof(AudioSource));
            if (null == pAudioSource)
            {
                return;
            }

            pAudioSource.name = strKey;

            m_dicSound.Add(strKey, pAudioSource);

            if (m_dicSound.ContainsKey(strKey))
            {
                m_pAudioSource = m_dicSound[strKey];
            }
        }

        // Mute is decided by name category. The object is activated before Play because prefab or
        // root sources may be inactive.
        if (IsMute(strKey)) return;

        m_pAudioSource.gameObject.SetActive(true);
        m_pAudioSource.Play();
    }

    /// <summary>
    /// With BGM off, names containing any of the listed casings of "bgm" are muted; with FX off,
    /// names containing "fx" in any casing are muted. For example, "N_BGM_01" is silenced when BGM
    /// is off.
    /// </summary>
    bool IsMute(string strKey)
    {
        COptionControl pOptionControl = (COptionControl)CSingleton<CClient>.Instance.Control(EControlID.CI_OPTION_CONTROL);

        if (!pOptionControl.GetBGMSoundOn())
        {
            if (strKey.Contains("bgm") ||
                strKey.Contains("Bgm") ||
                strKey.Contains("BGm") ||
                strKey.Contains("BGM") ||
                strKey.Contains("bGM") ||
                strKey.Contains("bgM") ||
                strKey.Contains("bGm"))
            {
                return true;
            }
        }

        if (!pOptionControl.GetFXSoundOn())
        {
            if (strKey.Contains("fx") ||
                strKey.Contains("Fx") ||
                strKey.Contains("fX") ||
                strKey.Contains("FX"))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns false when the name cannot be resolved. Resolving may instantiate the prefab as a
    /// side effect.
    /// </summary>
    public bool IsPlaying(string strKey)
    {
        if (!(bool)GetAudioSource(strKey))
        {
            return false;
        }

        return m_pAudioSource.isPlaying;
    }

    /// <summary>
    /// Returns 0 when the name cannot be resolved; otherwise the length in seconds of the assigned
    /// clip.
    /// </summary>
    public float GetSoundLength(string strKey)
    {
        if (!(bool)GetAudioSource(strKey))
        {
            return 0.0f;
        }

        return m_pAudioSource.clip.length;
    }

    /// <summary>
    /// Iterates over a copy of the keys, because Stop goes through SetAudioSource, which can add or
    /// remove cache entries during the loop.
    /// </summary>
    public void StopBcast()
    {
        foreach (string key in new List<string>(m_dicSound.Keys))
        {
            if (key.Contains("bcast") || key.Contains("bcomm"))
            {
                this.Stop(key);
            }
        }
    }

    /// <summary>
    /// Uses a key copy for the same reason as StopBcast, and returns on the first broadcast source
    /// that is playing.
    /// </summary>
    public bool IsBcastPlaying()
    {
        foreach (string key in new List<string>(m_dicSound.Keys))
        {
            if (key.Contains("bcast") || key.Contains("bcomm"))
            {
                if (this.IsPlaying(key))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// SaveLastBGM_fan must run before resolving, because it calls Stop, which changes
    /// m_pAudioSource. It also means the previous BGM or ambient sound stops even if this name
    /// fails to load.
    /// </summary>
    public void Play(string strKey)
    {
        this.SaveLastBGM_fan(strKey);
        if (!(bool)GetAudioSource(strKey))
        {
            return;
        }

        if (IsMute(strKey)) return;

        m_pAudioSource.gameObject.SetActive(true);
        m_pAudioSource.Play();
    }

    /// <summary>
    /// With bContinue true, a source that is already playing is left alone. Otherwise the sound
    /// restarts through Play.
    /// </summary>
    public void Play(string strKey, bool bContinue)
    {
        if (!(bool)GetAudioSource(strKey))
        {
            return;
        }

        if (bContinue)
        {
            if (m_pAudioSource.isPlaying)
            {
                return;
            }
        }

        this.Play(strKey);
    }

    public void PlayBGM(string strKey)
    {
        this.SaveLastBGM_fan(strKey);
        if (!(bool)GetAudioSource(strKey))
        {
            return;
        }

        if (IsMute(strKey)) return;

        m_pAudioSource.gameObject.SetActive(true);
        m_pAudioSource.Play();
    }

    /// <summary>
    /// Resolves the name now, so its prefab loads early, but only queues the play. The mute check
    /// happens when Update later calls Play, and SaveLastBGM_fan runs both now and then.
    /// </summary>
    public void Play(string strKey, float fDelay)
    {
        this.SaveLastBGM_fan(strKey);
        if (!(bool)GetAudioSource(strKey))
        {
            return;
        }

        CDelaySound cDelaySound = new CDelaySound();
        cDelaySound.strName = strKey;
        cDelaySound.fStartTime = fDelay + Time.time;

        m_lstDelaySound.Add(cDelaySound);
    }

    public void Pause(string strKey)
    {
        if (!(bool)GetAudioSource(strKey))
        {
            return;
        }

        m_pAudioSource.Pause();
    }

    /// <summary>
    /// Clears m_pAudioSource after stopping, so the next lookup goes through the cache again.
    /// </summary>
    public void Stop(string strKey)
    {
        if (!(bool)GetAudioSource(strKey))
        {
            return;
        }

        m_pAudioSource.Stop();
        m_pAudioSource = null;
    }

    /// <summary>
    /// Stops whatever name SaveLastBGM_fan last stored. An empty name returns at once.
    /// </summary>
    public void StopLastBGM()
    {
        if (!(bool)GetAudioSource(m_strLastBGM))
        {
            return;
        }

        m_pAudioSource.Stop();
        m_pAudioSource = null;
    }

    public void StopLastFan()
    {
        if (!(bool)GetAudioSource(m_strLastFan))
        {
            return;
        }

        m_pAudioSource.Stop();
        m_pAudioSource = null;
    }

    /// <summary>
    /// Layers the clip over anything already playing on the source, without the mute check or
    /// activation that Play does.
    /// </summary>
    public void PlayOneShot(string strKey)
    {
        this.SaveLastBGM_fan(strKey);
        if (!(bool)GetAudioSource(strKey))
        {
            return;
        }

        m_pAudioSource.PlayOneShot(m_pAudioSource.clip);
    }

    /// <summary>
    /// Takes only the clip from the cached source and plays it at the position. IsMute is not
    /// consulted.
    /// </summary>
    public void PlayClipAtPoint(string strKey, Vector3 position)
    {
        this.SaveLastBGM_fan(strKey);
        if (!(bool)GetAudioSource(strKey))
        {
            return;
        }

        AudioSource.PlayClipAtPoint(m_pAudioSource.clip, position);
    }

    /// <summary>
    /// Same as the two-argument overload, with the volume passed through to PlayClipAtPoint.
    /// </summary>
    public void PlayClipAtPoint(string strKey, Vector3 position, float volume)
    {
        this.SaveLastBGM_fan(strKey);
        if (!(bool)GetAudioSource(strKey))
        {
            return;
        }

        AudioSource.PlayClipAtPoint(m_pAudioSource.clip, position, volume);
    }

    /// <summary>
    /// Classes a name by its prefix. Names starting with "BGM" or "N_BGM" stop the previous BGM and
    /// replace it; names starting with fan, ENV, che or sig do the same for the ambient slot; names
    /// shorter than 3 characters are ignored. Replaying the current BGM stops it first, and the
    /// caller then restarts it.
    /// </summary>
    private void SaveLastBGM_fan(string strKey)
    {
        if (string.IsNullOrEmpty(strKey)) return;
        if (strKey.Length < 3) return;

        if (strKey.Substring(0, 3).Equals("BGM") || (strKey.Length >= 5 && strKey.Substring(0, 5).Equals("N_BGM")))
        {
            this.Stop(m_strLastBGM);
            m_strLastBGM = strKey;
        }
        else if (strKey.Substring(0, 3).Equals("fan") ||
            strKey.Substring(0, 3).Equals("ENV") ||
            strKey.Substring(0, 3).Equals("fan") ||
            strKey.Substring(0, 3).Equals("ENV") ||
            strKey.Substring(0, 3).Equals("che") ||
            strKey.Substring(0, 3).Equals("sig"))
        {
            this.Stop(m_strLastFan);
            m_strLastFan = strKey;
        }
    }

    /// <summary>
    /// Applies to every live cached source, whatever its category.
    /// </summary>
    public void SoundMute(bool bValue)
    {
        foreach (AudioSource Element in m_dicSound.Values)
        {
            if (null == Element)
            {
                continue;
            }

            Element.mute = bValue;
        }
    }

    /// <summary>
    /// Matches only the uppercase "BGM" substring, a narrower set than the casings BGMMute accepts.
    /// </summary>
    public void BGMVolume(float fValue)
    {
        foreach (AudioSource Element in m_dicSound.Values)
        {
            if (null == Element)
            {
                continue;
            }

            if (Element.name.Contains("BGM"))
            {
                Element.volume = fValue;
            }
        }
    }

    /// <summary>
    /// Accepts the same casing list as IsMute's BGM check.
    /// </summary>
    public void BGMMute(bool bValue)
    {
        foreach (AudioSource Element in m_dicSound.Values)
        {
            if (null == Element)
            {
                continue;
            }

            if (Element.name.Contains("bgm")
                || Element.name.Contains("Bgm")
                || Element.name.Contains("BGm")
                || Element.name.Contains("BGM")
                || Element.name.Contains("bGM")
                || Element.name.Contains("bgM")
                || Element.name.Contains("bGm"))
            {
                Element.mute = bValue;
            }
        }
    }

    /// <summary>
    /// Accepts the same casing list as IsMute's FX check.
    /// </summary>
    public void FXMute(bool bValue)
    {
        foreach (AudioSource Element in m_dicSound.Values)
        {
            if (null == Element)
            {
                continue;
            }

            if (Element.name.Contains("fx")
                || Element.name.Contains("Fx")
                || Element.name.Contains("fX")
                || Element.name.Contains("FX"))
            {
                Element.mute = bValue;
            }
        }
    }

    /// <summary>
    /// Matches only "fx" or "Fx". Names that also contain "running" get 30 percent of the value;
    /// for example, 0.8 becomes 0.24.
    /// </summary>
    public void FXVolume(float fValue)
    {
        foreach (AudioSource Element in m_dicSound.Values)
        {
            if (null == Element)
            {
                continue;
            }

            if (Element.name.Contains("fx")
                || Element.name.Contains("Fx"))
            {
                if (Element.name.Contains("running"))
                {
                    Element.volume = fValue * 0.3f;
                }
                else
                {
                    Element.volume = fValue;
                }
            }
        }
    }

    /// <summary>
    /// Broadcast sources are those whose names contain "bcast" or "bcomm", the same test StopBcast
    /// uses.
    /// </summary>
    public void BroadCastMute(bool bValue)
    {
        foreach (AudioSource Element in m_dicSound.Values)
        {
            if (null == Element)
            {
                continue;
            }

            if (Element.name.Contains("bcast")
                || Element.name.Contains("bcomm"))
            {
                Element.mute = bValue;
            }
        }
    }

    /// <summary>
    /// Matches only the uppercase "ENV" substring.
    /// </summary>
    public void ENVVolume(float fValue)
    {
        foreach (AudioSource Element in m_dicSound.Values)
        {
            if (null == Element)
            {
                continue;
            }

            if (Element.name.Contains("ENV"))
            {
                Element.volume = fValue;
            }
        }
    }

    /// <summary>
    /// Uses the same name test as BroadCastMute.
    /// </summary>
    public void BroadCastVolume(float fValue)
    {
        foreach (AudioSource Element in m_dicSound.Values)
        {
            if (null == Element)
            {
                continue;
            }

            if (Element.name.Contains("bcast")
                || Element.name.Contains("bcomm"))
            {
                Element.volume = fValue;
            }
        }
    }

    /// <summary>
    /// When the current track has stopped, finds its index, steps to the next one with wrap-around
    /// and plays it. For example, in a list of 3 at index 2, the cursor moves to 0. If the current
    /// name is not in the list, nothing plays and the cursor stays.
    /// </summary>
    public void UpdateMainBGM()
    {
        if (!this.IsPlaying(m_strMainBGM))
        {
            for (int i = 0; i < CDefine.strListMainBGM.Length; i++)
            {
                if (CDefine.strListMainBGM[i] == m_strMainBGM)
                {
                    if ((CDefine.strListMainBGM.Length - 1) == i)
                    {
                        m_strMainBGM = CDefine.strListMainBGM[0];
                    }
                    else
                    {
                        m_strMainBGM = CDefine.strListMainBGM[i + 1];
                    }

                    this.PlayBGM(m_strMainBGM);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Same rotation as UpdateMainBGM, over the title list.
    /// </summary>
    public void UpdateTitleBGM()
    {
        if (!this.IsPlaying(m_strTitleBGM))
        {
            for (int i = 0; i < CDefine.strListTitleBGM.Length; i++)
            {
                if (CDefine.strListTitleBGM[i] == m_strTitleBGM)
                {
                    if ((CDefine.strListTitleBGM.Length - 1) == i)
                    {
                        m_strTitleBGM = CDefine.strListTitleBGM[0];
                    }
                    else
                    {
                        m_strTitleBGM = CDefine.strListTitleBGM[i + 1];
                    }

                    this.PlayBGM(m_strTitleBGM);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Uses the selected map's BGM list. An empty cursor first gets a random pick, and the loop
    /// then advances it once, so the first track played is the one after that pick.
    /// </summary>
    public void UpdateGamePlayBGM()
    {
        if (!this.IsPlaying(m_strGamePlayBGM))
        {
            CMapControl pMapControl = (CMapControl)CSingleton<CClient>.Instance.Control(EControlID.CI_START_INIT);
            stMapInfo stInfo = pMapControl.GetMapInfo(CSingleton<CClient>.Instance.pGameMode.iSelectMap);

            if (m_strGamePlayBGM == string.Empty)
            {
                m_strGamePlayBGM = stInfo.lstBGM[UnityEngine.Random.Range(0, (stInfo.lstBGM).Count)];
            }

            for (int i = 0; i < stInfo.lstBGM.Count; i++)
            {
                if (stInfo.lstBGM[i] == m_strGamePlayBGM)
                {
                    if ((stInfo.lstBGM.Count - 1) == i)
                    {
                        m_strGamePlayBGM = stInfo.lstBGM[0];
                    }
                    else
                    {
                        m_strGamePlayBGM = stInfo.lstBGM[i + 1];
                    }

                    this.PlayBGM(m_strGamePlayBGM);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns false when the map has no action BGM, which lets Update fall back to game play
    /// music. It returns true otherwise, whether or not a track was started.
    /// </summary>
    public bool UpdateActionBGM()
    {
        CMapManager pMapManager = (CMapManager)CSingletonMono<CGamePlay>.Instance.Manager(CManager.EManagerID.MI_MAP_MANAGER);
        if (0 == pMapManager.GetActionBGM().Count)
        {
            return false;
        }

        if (!this.IsPlaying(m_strActionBGM))
        {
            if (m_strActionBGM == string.Empty)
            {
                // A random start is picked once, then advanced one step before playing, as in
                // UpdateGamePlayBGM.
                m_strActionBGM = pMapManager.GetActionBGM()[UnityEngine.Random.Range(0, pMapManager.GetActionBGM().Count)];
            }

            for (int i = 0; i < pMapManager.GetActionBGM().Count; i++)
            {
                if (pMapManager.GetActionBGM()[i] == m_strActionBGM)
                {
                    if ((pMapManager.GetActionBGM().Count - 1) == i)
                    {
                        m_strActionBGM = pMapManager.GetActionBGM()[0];
                    }
                    else
                    {
                        m_strActionBGM = pMapManager.GetActionBGM()[i + 1];
                    }

                    this.PlayBGM(m_strActionBGM);
                    break;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Same rotation over the result list. Update never calls this, so it runs only when called
    /// directly.
    /// </summary>
    public void UpdateResultBGM()
    {
        if (!this.IsPlaying(m_strResultBGM))
        {
            for (int i = 0; i < CDefine.strListResultBGM.Length; i++)
            {
                if (CDefine.strListResultBGM[i] == m_strResultBGM)
                {
                    if ((CDefine.strListResultBGM.Length - 1) == i)
                    {
                        m_strResultBGM = CDefine.strListResultBGM[0];
                    }
                    else
                    {
                        m_strResultBGM = CDefine.strListResultBGM[i + 1];
                    }

                    this.PlayBGM(m_strResultBGM);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Stops every live source whose name contains BGM, ENV or fan. m_strLastBGM and m_strLastFan
    /// are left as they are.
    /// </summary>
    public void StopCheerAll()
    {
        foreach (AudioSource Element in m_dicSound.Values)
        {
            if (null == Element)
            {
                continue;
            }

            if (Element.name.Contains("BGM")
                || Element.name.Contains("ENV")
                || Element.name.Contains("fan")
                )
            {
                Element.Stop();
            }
        }
    }

    /// <summary>
    /// The setter replaces the list that Update and Delete iterate, so assigning null makes them
    /// throw.
    /// </summary>
    public List<CDelaySound> lstDelaySound
    {
        get { return m_lstDelaySound; }
        set { m_lstDelaySound = value; }
    }

    /// <summary>
    /// Setting this to empty makes the next UpdateGamePlayBGM pick a random starting track.
    /// </summary>
    public string strGamePlayBGM
    {
        get { return m_strGamePlayBGM; }
        set { m_strGamePlayBGM = value; }
    }

    public string strActionBGM
    {
        get { return m_strActionBGM; }
        set { m_strActionBGM = value; }
    }

    /// <summary>
    /// Returns an empty string when the index or the motion name is not in the table. The motion
    /// name must match an XML attribute name exactly.
    /// </summary>
    public string GetMotionSound(int iAnimIndex, string strMotion)
    {
        if (!m_dicSoundTable.ContainsKey(iAnimIndex))
        {
            return string.Empty;
        }

        if (!m_dicSoundTable[iAnimIndex].dicMotion.ContainsKey(strMotion))
        {
            return string.Empty;
        }

        return m_dicSoundTable[iAnimIndex].dicMotion[strMotion];
    }

    /// <summary>
    /// For an unknown index, returns a newly constructed stSoundTable whose fields this code never
    /// sets.
    /// </summary>
    public stSoundTable GetSoundTable(int iAnimIndex)
    {
        if (!m_dicSoundTable.ContainsKey(iAnimIndex))
        {
            return new stSoundTable();
        }

        return m_dicSoundTable[iAnimIndex];
    }
}
