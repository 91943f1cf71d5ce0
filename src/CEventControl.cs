/*
 * Loads chat-bubble comment definitions from an encrypted XML file and shows them as typed-out
 * text bubbles, either as one exclusive comment or as several comments tied to units. LoadFromFile
 * decrypts the file and hands the parsed XML to LoadComment. LoadComment fills a lookup by index
 * and per-type lists, and Init must create those per-type lists first. SetSelectComment and
 * SetStringComment drive the single shared message process, and while it is busy, AddSelectComment
 * refuses to add unit bubbles. Update advances the single comment on touch or on its timer, and
 * otherwise moves unit bubbles after their units and hides each one once its end time passes.
 */
using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Xml;


///////////////////////////////////////////////////////////
///                 이벤트 관련 Control                 ///
///////////////////////////////////////////////////////////
public class CEventControl : CControl
{
    /* 채팅창 진행 관련 */
    CMessageProcess m_pMessageProcessComment = new CMessageProcess();
    /// <summary>
    /// One message process per unit-bound bubble, created by AddSelectComment. A unit that already
    /// has an entry reuses it, so a unit gets only one entry.
    /// </summary>
    List<CMessageProcess> m_lstMessageProcessComment = new List<CMessageProcess>();
    /// <summary>
    /// Index of the comment running in the single shared process, or -1 when idle. SetStringComment
    /// stores 0 here, which only marks the process as busy.
    /// </summary>
    int m_iSelectComment = -1;
    /// <summary>
    /// Last comment started through the single process. Unlike m_iSelectComment, this value is not
    /// reset to -1 when the comment ends.
    /// </summary>
    int m_iLatelyComment = -1;

    /* 코멘트정보 */
    Dictionary<int /* ID */, stCommentInfo /* 코멘트정보 */> m_dicCommentInfo = new Dictionary<int, stCommentInfo>();
    /// <summary>
    /// Buckets of loaded rows keyed by type. CommentTypeToIndex picks a random entry from these
    /// buckets. Init creates every bucket, and LoadComment adds rows without checking that the key
    /// exists.
    /// </summary>
    Dictionary<stCommentInfo.e_Type, List<stCommentInfo>> m_dicSortTypeCommentInfo = new Dictionary<stCommentInfo.e_Type, List<stCommentInfo>>();

    /// <summary>
    /// Stores the control id and update interval through the base constructor only. The
    /// dictionaries are filled later by Init and LoadFromFile.
    /// </summary>
    public CEventControl(EControlID eControlID, float fUpdateTime) : base(eControlID, fUpdateTime) { }
    /// <summary>
    /// Tears down the single process, then every per-unit process, then the index lookup. After
    /// this, any call that touches m_pMessageProcessComment or m_dicCommentInfo would hit a null
    /// reference.
    /// </summary>
    public override void OnDestroy() 
    {
        m_pMessageProcessComment.OnDestroy();
        m_pMessageProcessComment = null;

        // DestroyMessageProcessCommentList also empties the list, so no per-unit process is left
        // behind after teardown.
        DestroyMessageProcessCommentList();

        m_dicCommentInfo.Clear();
        m_dicCommentInfo = null;
    }

    /* Destroy */
    public void DestroyMessageProcessCommentList()
    {
        // Calls OnDestroy on each non-null per-unit process and then empties the list. Unlike
        // ClearMessageProcessCommentList, the entries are dropped here rather than kept for reuse.
        CMessageProcess pMessageProcessComment = null;
        for (int i = 0; i < m_lstMessageProcessComment.Count; ++i)
        {
            pMessageProcessComment = m_lstMessageProcessComment[i];
            if(null == pMessageProcessComment)
            {
                continue;
            }

            pMessageProcessComment.OnDestroy();
        }

        // Clearing after the loop means a later AddSelectComment always allocates fresh processes.
        m_lstMessageProcessComment.Clear();
    }

    /* Clear */
    public void ClearMessageProcessCommentList()
    {
        // Empties and hides every per-unit bubble but keeps the processes in the list. A later
        // AddSelectComment for the same unit can then reactivate its bubble instead of creating a
        // new one.
        CMessageProcess pMessageProcessComment = null;
        for (int i = 0; i < m_lstMessageProcessComment.Count; ++i)
        {
            pMessageProcessComment = m_lstMessageProcessComment[i];
            if (null == pMessageProcessComment)
            {
                continue;
            }

            pMessageProcessComment.ClearMessage();
            // Hides the bubble by the prefab instance name that AddSelectComment recorded in
            // strPrefabName.
            pUI.ActiveUI(pMessageProcessComment.strPrefabName, false, true);
        }
    }
    
    public override void Init()
    {
        /* 테이블 타입 저장 */
        List<stCommentInfo> lstCommentInfo = null;
        // Creates one empty list for each of the type values 0 through 12, cast to e_Type. This
        // matches the 13 type names that LoadComment recognises, and it must run before
        // LoadComment adds rows.
        for (int i = 0; i < 13; ++i)
        {
            lstCommentInfo = new List<stCommentInfo>();
            m_dicSortTypeCommentInfo.Add((stCommentInfo.e_Type)i, lstCommentInfo);
        }
    }
    
    /// <summary>
    /// Coroutine that loads the comment table once. If loading already completed, it stops at once,
    /// so calling it again does not add duplicate rows.
    /// </summary>
    public override IEnumerator LoadFromFile()
    {
        if (GetLoadFromFileComplete())
        {
            yield break;
        }

        TryLoadFromFile();

        // The decryption key is a fixed prefix plus the file name without its extension. For this
        // path, the name part is "comment".
        string strFilePath = ResourceSwitcher.STREAMING_ASSETS_PATH + "comment.lkt";
        string strFile = Path.GetFileNameWithoutExtension(strFilePath);

        XmlDocument Xmldoc = new XmlDocument();
        // On Android, streaming assets sit inside the package and cannot be read with plain file
        // IO. The bytes are therefore fetched with WWW and decrypted in memory, while other
        // platforms decrypt straight from the file path.
        if (Application.platform == RuntimePlatform.Android)
        {
            using (WWW wwwUrl = new WWW(strFilePath))
            {
                yield return wwwUrl;
                // A download error is only logged. Decryption and XML parsing still run on
                // whatever bytes the request returned.
                if (null != wwwUrl.error)
                {
                    CDefine.DebugLog("error : " + wwwUrl.error.ToString());
                }

                Stream stream = new MemoryStream(CEncryptor.DecryptByteToByte(wwwUrl.bytes, "ENCRYPTION_KEY_PLACEHOLDER" + Path.GetFileName(strFile)));
                Xmldoc.Load(stream);
            }
        }
        else
        {
            Stream stream = new MemoryStream(CEncryptor.DecryptFileToByte(strFilePath, "ENCRYPTION_KEY_PLACEHOLDER" + Path.GetFileName(strFile)));
            Xmldoc.Load(stream);
        }

        // Parses the rows into the lookup tables before the load is marked complete, so callers
        // waiting on completion see the data filled in.
        LoadComment(Xmldoc);

        LoadFromFileComplete();
        yield break;
    }
    
    /// <summary>
    /// Walks the children of the root element and reads rows only from elements named "comment";
    /// other root children are ignored. Each row becomes one stCommentInfo, stored both by index
    /// and in its type's bucket.
    /// </summary>
    void LoadComment(XmlDocument Xmldoc)
    {
        XmlElement Root = Xmldoc.DocumentElement;
        XmlNodeList XmlNode_root = Root.ChildNodes;

        for (int i = 0; i < XmlNode_root.Count; ++i)
        {
            switch (XmlNode_root[i].Name)
            {
                case "comment":
                    {
                        XmlNodeList XmlNode_child = XmlNode_root[i].ChildNodes;
                        XmlAttributeCollection XmlAttribute_Info = null;
                        string strTraitID = string.Empty;

                        for (int j = 0; j < XmlNode_child.Count; ++j)
                        {
                            XmlAttribute_Info = XmlNode_child[j].Attributes;

                            strTraitID = "index";
                            // Rows with a missing or empty index or comment attribute are skipped
                            // entirely. This is why the later index and comment checks always
                            // pass.
                            if (null == XmlAttribute_Info[strTraitID] || string.Empty == XmlAttribute_Info[strTraitID].Value)
                            {
                                continue;
                            }

                            strTraitID = "comment";
                            if (null == XmlAttribute_Info[strTraitID] || string.Empty == XmlAttribute_Info[strTraitID].Value)
                            {
                                continue;
                            }

                            stCommentInfo stCommentInfo;

                            /* 구조체 초기화 */
                            stCommentInfo = new stCommentInfo();

                            strTraitID = "index";
                            if (null != XmlAttribute_Info[strTraitID] && string.Empty != XmlAttribute_Info[strTraitID].Value)
                            {
                                // int.Parse throws on a non-numeric index, which ends the whole
                                // load. The byte and int parses below behave the same way.
                                stCommentInfo.iIndex = int.Parse(XmlAttribute_Info[strTraitID].Value);
                            }

                            strTraitID = "prefab";
                            if (null != XmlAttribute_Info[strTraitID] && string.Empty != XmlAttribute_Info[strTraitID].Value)
                            {
                                stCommentInfo.strPrefab = XmlAttribute_Info[strTraitID].Value;
                            }

                            strTraitID = "width";
                            if (null != XmlAttribute_Info[strTraitID] && string.Empty != XmlAttribute_Info[strTraitID].Value)
                            {
                                // The invariant culture makes "1.5" parse the same on devices
                                // whose locale uses a comma as the decimal separator.
                                stCommentInfo.fWidth = float.Parse(XmlAttribute_Info[strTraitID].Value, CultureInfo.InvariantCulture);
                            }

                            strTraitID = "height";
                            if (null != XmlAttribute_Info[strTraitID] && string.Empty != XmlAttribute_Info[strTraitID].Value)
                            {
                                stCommentInfo.fHeight = float.Parse(XmlAttribute_Info[strTraitID].Value, CultureInfo.InvariantCulture);
                            }

                            strTraitID = "line";
                            if (null != XmlAttribute_Info[strTraitID] && string.Empty != XmlAttribute_Info[strTraitID].Value)
                            {
                                // byte.Parse accepts only 0 to 255, so a line count such as 300
                                // throws an OverflowException.
                                stCommentInfo.btLine = byte.Parse(XmlAttribute_Info[strTraitID].Value);
                            }

                            strTraitID = "time";
                            if (null != XmlAttribute_Info[strTraitID] && string.Empty != XmlAttribute_Info[strTraitID].Value)
                            {
                                stCommentInfo.fTime = float.Parse(XmlAttribute_Info[strTraitID].Value, CultureInfo.InvariantCulture);
                            }

                            strTraitID = "type";
                            if (null != XmlAttribute_Info[strTraitID] && string.Empty != XmlAttribute_Info[strTraitID].Value)
                            {
                                // The type text goes through the shared CDefine.strTemp and is
                                // mapped to an enum by the switch below.
                                CDefine.strTemp = XmlAttribute_Info[strTraitID].Value;
                            }

                            strTraitID = "comment";
                            if (null != XmlAttribute_Info[strTraitID] && string.Empty != XmlAttribute_Info[strTraitID].Value)
                            {
                                stCommentInfo.strComment = XmlAttribute_Info[strTraitID].Value;
                            }

                            strTraitID = "code_comment";
                            if (null != XmlAttribute_Info[strTraitID] && string.Empty != XmlAttribute_Info[strTraitID].Value)
                            {
                                stCommentInfo.iCodeComment = int.Parse(XmlAttribute_Info[strTraitID].Value);
                            }

                            // Maps the type text to e_Type. For example, "login_week" becomes
                            // loginWeek and "min10" becomes min10. An unmatched string leaves
                            // eType at the value it was given when the struct was created.
                            switch(CDefine.strTemp)
                            {
                                case "login": stCommentInfo.eType = stCommentInfo.e_Type.login; break;
                                case "login_week": stCommentInfo.eType = stCommentInfo.e_Type.loginWeek; break;
                                case "min3": stCommentInfo.eType = stCommentInfo.e_Type.min3; break;
                                case "min5": stCommentInfo.eType = stCommentInfo.e_Type.min5; break;
                                case "min10": stCommentInfo.eType = stCommentInfo.e_Type.min10; break;
                                case "friend": stCommentInfo.eType = stCommentInfo.e_Type.friend; break;
                                case "mission": stCommentInfo.eType = stCommentInfo.e_Type.mission; break;
                                case "mail": stCommentInfo.eType = stCommentInfo.e_Type.mail; break;
                                case "present": stCommentInfo.eType = stCommentInfo.e_Type.present; break;
                                case "rotation": stCommentInfo.eType = stCommentInfo.e_Type.rotation; break;
                                case "touch": stCommentInfo.eType = stCommentInfo.e_Type.touch; break;
                                case "ingame": stCommentInfo.eType = stCommentInfo.e_Type.ingame; break;
                                case "skill": stCommentInfo.eType = stCommentInfo.e_Type.skill; break;
                            }

                            /* 저장 */
                            m_dicCommentInfo.Add(stCommentInfo.iIndex, stCommentInfo);
                            // Dictionary.Add throws on a repeated index, so two rows with the same
                            // index stop the load at the second row.
                            m_dicSortTypeCommentInfo[stCommentInfo.eType].Add(stCommentInfo);
                        }
                    }
                    break;
            }
        }
    }
    
    /// <summary>
    /// Runs the comment update each frame. While a touch is registered, only the single comment is
    /// advanced and unit bubbles are left untouched. Without a touch, the single comment advances
    /// on its own timer, and every unit bubble is moved and checked for expiry.
    /// </summary>
    public override void Update()
    {
        /* 터치했을 경우 */
        if(CSingleton<CInput>.Instance.eventTouch)
        {
            // With no single comment selected, a touch does nothing here.
            if(m_iSelectComment == -1)
            {
                return;
            }

            if(false == m_pMessageProcessComment.UpdateMessage())
            {
                return;
            }
        }
        else
        {
            /* 진행 코멘트 체크 */
            if (m_pMessageProcessComment.pPeriodUpdate.IsNowUpdateTime() && m_iSelectComment != -1)
            {
                if(false == m_pMessageProcessComment.UpdateMessage())
                {
                    m_iSelectComment = -1;
                }
            }
            
            /* 코멘트 체크 */
            CMessageProcess pMessageProcessComment = null;
            for (int i = 0; i < m_lstMessageProcessComment.Count; ++i)
            {
                pMessageProcessComment = m_lstMessageProcessComment[i];
                if(null == pMessageProcessComment)
                {
                    continue;
                }

                // Each unit bubble advances only when its own period timer fires, so bubbles can
                // type at independent rates.
                if (false == pMessageProcessComment.pPeriodUpdate.IsNowUpdateTime())
                {
                    continue;
                }

                pMessageProcessComment.UpdateMessage();
                // A bubble with no text shown yet is neither moved nor checked for expiry this
                // tick.
                if (0 != pMessageProcessComment.iTextCount)
                {
                    /* 유닛 정보 업데이트 */
                    if (pMessageProcessComment.pUnit != null && pMessageProcessComment.pUnit.pMove != null)
                    {
                        if(null != CSingletonMono<CGamePlay>.Instance)
                        {
                            // Projects the unit's world position to a 2D UI point in the shared
                            // CDefine.v3Temp. Without a CGamePlay instance, v3Temp keeps its
                            // previous contents before the offset below is added.
                            CCameraManager cameraManager = (CCameraManager)CSingletonMono<CGamePlay>.Instance.Manager(CManager.EManagerID.MI_CAMERA_MANAGER);
                            cameraManager.Convert3Dto2D(pMessageProcessComment.pUnit.pMove.vPosition, ref CDefine.v3Temp);
                        }

                        // Offsets the bubble to the right of and below the unit's projected point.
                        // For example, a projected point of (200, 300) becomes (265, 265).
                        CDefine.v3Temp.x += 65.0f;
                        CDefine.v3Temp.y -= 35.0f;
                        // A zero position marks a bubble that has not been placed yet, so it snaps
                        // straight to the target instead of sliding in from the origin.
                        if(pMessageProcessComment.v3UIPosition == Vector3.zero)
                        {
                            pMessageProcessComment.v3UIPosition = CDefine.v3Temp;
                        }

                        // Eases toward the target by about deltaTime*5 of the way per tick. At 60
                        // frames per second, t is about 0.083, so the bubble covers roughly 8
                        // percent of the remaining distance each step.
                        pMessageProcessComment.v3UIPosition = Vector3.Slerp(pMessageProcessComment.v3UIPosition, CDefine.v3Temp, Time.deltaTime * 5f);
                        pUI.SetLocalPosition(pMessageProcessComment.strPrefabName, pMessageProcessComment.v3UIPosition);

                    }

                    /* 시간 체크 */
                    if (pMessageProcessComment.fEndTime < Time.time)
                    {                        /* 초기화 */
                        pMessageProcessComment.ClearMessage();
                        pUI.ActiveUI(pMessageProcessComment.strPrefabName, false, true);
                    }
                }

            }
        }

    }

    

    /// <summary>
    /// Ends the single comment and frees the selection. With bDestroy set, it also removes the
    /// default "comment_set" instance by its clone name.
    /// </summary>
    public void ClearMessageComment(bool bDestroy = false)
    {
        if(true == bDestroy)
        {
            pUI.RemoveDynamicUI("comment_set(Clone)");
        }

        m_pMessageProcessComment.ClearMessage();
        m_iSelectComment = -1;
    }

    /// <summary>
    /// Starts the single comment for a table index. It returns false if another single comment is
    /// running and bOverride is not set, or if the index is unknown. For example, calling it with
    /// index 5 while 3 is running fails unless bOverride is true.
    /// </summary>
    public bool SetSelectComment(int iIndex, int iAddString = 0, bool bOverride = false)
    {
        if (m_iSelectComment != -1 && false == bOverride)
        {
            /* 실행중일 경우 */
            return false;
        }

        /* Comment 정보가 없을 경우 */
        if(false == m_dicCommentInfo.ContainsKey(iIndex))
        {
            return false;
        }

        /* 선택 */
        stCommentInfo Comment = m_dicCommentInfo[iIndex];

        /* UI 생성 */
        pUI.RemoveDynamicUI(Path.GetFileName(Comment.strPrefab) + "(Clone)");
        // Any earlier instance of the same prefab was removed just above, so only one instance of
        // this bubble exists at a time.
        GameObject newObjet = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load(Comment.strPrefab));

        pUI.AddDynamicUI(newObjet.transform, "Anchor", string.Empty);

        /* 자동소멸 코루틴 */
        pUI.StopCoroutine("DeleteRemoveDynamicUIToString");
        /* string 으로 보내 */
        pUI.StartCoroutine("DeleteRemoveDynamicUIToString", Comment.fTime + "~" + newObjet.transform.name);

        /* 텍스트 */
        CLanguageControl controlLang = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        string strComment = null;
        strComment = controlLang.GetText(Comment.iCodeComment);
        // A non-zero iAddString appends a second localised text, joined through pUI.SbString.
        if( iAddString != 0 )
        {
            string strAddField = controlLang.GetText(iAddString);
            strComment = pUI.SbString(new object[] { strComment, strAddField });
        }


        /* 인덱스 저장 */
        m_iSelectComment = iIndex;
        // Both indices are set before the label is configured, so IsProgresComment reports true
        // from this point on.
        m_iLatelyComment = iIndex;

        m_pMessageProcessComment.SetFontInterval(Comment.fWidth, Comment.fHeight, Comment.btLine);

        /* UI */
        m_pMessageProcessComment.pUILabel = (UILabel)newObjet.GetComponentInChildren(typeof(UILabel));
        m_pMessageProcessComment.pUILabel.text = string.Empty;
        m_pMessageProcessComment.textParent = m_pMessageProcessComment.pUILabel.transform.parent;
        

        /* 인게임 일경우 */
        if(stCommentInfo.e_Type.ingame == Comment.eType || stCommentInfo.e_Type.skill == Comment.eType)
        {
            // Comments of type ingame and skill get a fixed label scale of 14.
            m_pMessageProcessComment.pUILabel.transform.localScale = new Vector3(14.0f, 14.0f);

            /* 스킬일 경우 */
            if (stCommentInfo.e_Type.skill == Comment.eType)
            {
                /* 초기화 */
                m_pMessageProcessComment.pUILabel.text = strComment.Substring(2, strComment.Length - 2);
                // For skill comments, the label temporarily holds the text without its first two
                // characters, only to measure its width. The backing sprite is sized to that width
                // plus 41 and centred around x = 150. For example, a width of 100 gives a sprite
                // of 141 at x = 79.5.
                UISprite spriteBuffText = (UISprite)newObjet.GetComponentInChildren(typeof(UISprite));

                float fSpriteX = m_pMessageProcessComment.pUILabel.width + 41.0f;
                spriteBuffText.transform.localScale = new Vector3(fSpriteX, 100.0f);
                pUI.SetLocalPosition(Path.GetFileName(Comment.strPrefab) + "(Clone)", new Vector3(150.0f - (fSpriteX / 2.0f), -35.0f));

                /* 초기화 */
                m_pMessageProcessComment.pUILabel.text = string.Empty;
            }
            else /* 스킬 코멘트가 아닐 경우 */
            {
                pUI.SetLocalPosition(Path.GetFileName(Comment.strPrefab) + "(Clone)", new Vector3(0.0f, -15.0f));
            }
        }

        m_pMessageProcessComment.strText = strComment;
        m_pMessageProcessComment.iTextCount = 0;
        m_pMessageProcessComment.ResetMessageText(false);
        m_pMessageProcessComment.pMessageText = m_pMessageProcessComment.GetEmptyMessageText();
        m_pMessageProcessComment.btProgresLine = 1;

        m_pMessageProcessComment.SetBackSpriteAutoScaleHeight();

        return true;
    }
    /// <summary>
    /// Shows an arbitrary localised text in the default "comment_set" bubble with fixed sizing (260
    /// by 20, 3 lines) and a 10-second removal. It stores 0 as the selected index, which blocks
    /// other single and unit comments until the comment is cleared or finishes.
    /// </summary>
    public bool SetStringComment(int iCodeComment)
    {
        if (m_iSelectComment != -1)
        {
            /* 실행중일 경우 */
            return false;
        }

        /* UI 생성 */
        string strPreFabPath = "Prefabs/UI/comment_set";
        pUI.RemoveDynamicUI(Path.GetFileName(strPreFabPath) + "(Clone)");
        GameObject newObjet = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load(strPreFabPath));

        /* 패널에 추가 */
        pUI.AddDynamicUI(newObjet.transform, "Anchor", string.Empty);

        /* 자동소멸 코루틴 */
        pUI.StopCoroutine("DeleteRemoveDynamicUIToString");
        /* string 으로 보내 */
        pUI.StartCoroutine("DeleteRemoveDynamicUIToString", "10" + "~" + newObjet.transform.name);

        /* 텍스트 */
        CLanguageControl controlLang = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);

        string strText = controlLang.GetText(iCodeComment);

        /* 인덱스 저장 */
        m_iSelectComment = 0;
        m_iLatelyComment = 0;

        m_pMessageProcessComment.SetFontInterval(260.0f, 20.0f, 3);

        /* UI */
        m_pMessageProcessComment.pUILabel = (UILabel)newObjet.GetComponentInChildren(typeof(UILabel));
        m_pMessageProcessComment.pUILabel.text = string.Empty;
        m_pMessageProcessComment.textParent = m_pMessageProcessComment.pUILabel.transform.parent;
        
        m_pMessageProcessComment.strText = strText;
        m_pMessageProcessComment.iTextCount = 0;
        m_pMessageProcessComment.ResetMessageText(false);
        m_pMessageProcessComment.pMessageText = m_pMessageProcessComment.GetEmptyMessageText();
        m_pMessageProcessComment.btProgresLine = 1;

        m_pMessageProcessComment.SetBackSpriteAutoScaleHeight();

        return true;
    }

    /// <summary>
    /// Adds or refreshes a bubble tied to a unit, or a shared bubble when pUnit is null. It returns
    /// false while the single comment runs or if the index is unknown.
    /// </summary>
    public bool AddSelectComment(int iIndex, int iAddString = 0, CUnit pUnit = null)
    {
        /* 싱글 까지 진행 중단 위임 */
        if (m_iSelectComment != -1)
        {
            return false;
        }

        /* Comment 정보가 없을 경우 */
        if (false == m_dicCommentInfo.ContainsKey(iIndex))
        {
            return false;
        }

        /* 신규 일 경우 */
        bool bNewComment = false;

        CMessageProcess pMessageProcessComment = null;
        // The unit index becomes the suffix of clone and UI names, with "0" used for the shared
        // bubble. This keeps one distinct bubble per unit.
        string strUnitIndex = "0"; /* 공용 */

        if (null != pUnit)
        {
            strUnitIndex = pUnit.iIndex.ToString();

            /* 같은 유닛이 있을 경우 진행 중단 위임 */
            for (int i = 0; i < m_lstMessageProcessComment.Count; ++i)
            {
                pMessageProcessComment = m_lstMessageProcessComment[i];
                if (null == pMessageProcessComment)
                {
                    continue;
                }

                if (null != pMessageProcessComment.pUnit && pMessageProcessComment.pUnit.iIndex == pUnit.iIndex)
                {
                    // bNewComment is set when a bubble for this unit already exists, and that
                    // existing process is reused. Despite the name, true here means reuse, not
                    // allocation.
                    bNewComment = true;

                    /* 초기화 */
                    pMessageProcessComment.ClearMessage();

                    break;
                }
            }
        }

        /* 선택 */
        stCommentInfo Comment = m_dicCommentInfo[iIndex];


        /* UI 생성 */
        string strPreFabPath = Comment.strPrefab;
        // For example, prefab "UI/talk" for unit 7 gives the name "talk(Clone)7".
        string strCloneName = Path.GetFileName(strPreFabPath) + "(Clone)" + strUnitIndex;

        GameObject newObjet = null;
        if (false == bNewComment)
        {
            /* 신규 할당 */
            pMessageProcessComment = new CMessageProcess();
            // A new process is kept in the list for the lifetime of this control. Clearing only
            // hides it, and only DestroyMessageProcessCommentList removes it.
            m_lstMessageProcessComment.Add(pMessageProcessComment);

            newObjet = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load(strPreFabPath));

            /* 패널에 추가 */
            pUI.AddDynamicUI(newObjet.transform, "Anchor", strUnitIndex.ToString());


            pMessageProcessComment.pUnit = pUnit;
            pMessageProcessComment.strPrefabName = newObjet.transform.name;

            /* UI */
            pMessageProcessComment.pUILabel = (UILabel)newObjet.GetComponentInChildren(typeof(UILabel));
            pMessageProcessComment.textParent = pMessageProcessComment.pUILabel.transform.parent;

            /* 겹침 방지 */
            pUI.SetLocalPosition("Bg_main_talk_box" + strUnitIndex, pUI.GetLocalPosition("Bg_main_talk_box" + strUnitIndex) + new Vector3(0.0f, 1.0f));
        }
        else
        {
            /* 재사용 */
            pUI.ActiveUI(strCloneName);
        }

        // Sets the expiry that Update checks. For example, at Time.time 12.0 with a row time of 3,
        // the bubble hides after 15.0.
        pMessageProcessComment.fEndTime = Time.time + Comment.fTime;

        pMessageProcessComment.pUILabel.text = string.Empty;
        pMessageProcessComment.SetFontInterval(Comment.fWidth, Comment.fHeight, Comment.btLine);

        /* 텍스트 */
        CLanguageControl controlLang = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        string strComment = null;
        strComment = controlLang.GetText(Comment.iCodeComment);
        if (iAddString != 0)
        {
            string strAddField = controlLang.GetText(iAddString);
            strComment = pUI.SbString(new object[] { strComment, strAddField });
        }

        /* 인게임 일경우 */
        if (stCommentInfo.e_Type.ingame == Comment.eType || stCommentInfo.e_Type.skill == Comment.eType)
        {
            pMessageProcessComment.pUILabel.transform.localScale = new Vector3(14.0f, 14.0f);

            /* 스킬일 경우 */
            if (stCommentInfo.e_Type.skill == Comment.eType)
            {
                /* 초기화 */
                pMessageProcessComment.pUILabel.text = strComment.Substring(2, strComment.Length - 2);

                // Reuses a sprite already stored on the process when there is one, and otherwise
                // looks it up on the newly created instance.
                UISprite spriteBuffText = pMessageProcessComment.uiSprite;
                if(null == spriteBuffText)
                {
                    spriteBuffText = (UISprite)newObjet.GetComponentInChildren(typeof(UISprite));
                }
                
                // Uses the same sizing as SetSelectComment. The backing sprite is the label width
                // plus 41, centred around x = 150.
                float fSpriteX = pMessageProcessComment.pUILabel.width + 41.0f;
                spriteBuffText.transform.localScale = new Vector3(fSpriteX, 100.0f);
                pUI.SetLocalPosition(strCloneName, new Vector3(150.0f - (fSpriteX / 2.0f), -35.0f));

                /* 초기화 */
                pMessageProcessComment.pUILabel.text = string.Empty;
            }
            else /* 스킬 코멘트가 아닐 경우 */
            {
                pUI.SetLocalPosition(strCloneName, new Vector3(0.0f, -15.0f));
            }
        }

        /* 유닛 정보 업데이트 */
        if(null != pMessageProcessComment.pUnit)
        {
            // Places the bubble immediately at the unit's projected point plus the (65, -35)
            // offset. This way, Update's easing starts from the correct position rather than from
            // zero.
            CCameraManager cameraManager = (CCameraManager)CSingletonMono<CGamePlay>.Instance.Manager(CManager.EManagerID.MI_CAMERA_MANAGER);
            cameraManager.Convert3Dto2D(pMessageProcessComment.pUnit.pMove.vPosition, ref CDefine.v3Temp);
            CDefine.v3Temp.x += 65.0f;
            CDefine.v3Temp.y -= 35.0f;

            pMessageProcessComment.v3UIPosition = CDefine.v3Temp;
            pUI.SetLocalPosition(pMessageProcessComment.strPrefabName, pMessageProcessComment.v3UIPosition);
        }

        // Resets the typing state so the text is revealed from the first character on the
        // following Update ticks.
        pMessageProcessComment.strText = strComment;
        pMessageProcessComment.iTextCount = 0;
        pMessageProcessComment.ResetMessageText(false);
        pMessageProcessComment.pMessageText = pMessageProcessComment.GetEmptyMessageText();
        pMessageProcessComment.btProgresLine = 1;

        pMessageProcessComment.SetBackSpriteAutoScaleHeight();

        return true;
    }

    /// <summary>
    /// Returns the table index of a random row of the given type, or -1 when that type has no rows.
    /// Random.Range(0, 0) returns 0, and 0 is not less than an empty list's Count, so an empty
    /// bucket yields -1.
    /// </summary>
    public int CommentTypeToIndex(stCommentInfo.e_Type eType)
    {
        int iIndex = UnityEngine.Random.Range(0, m_dicSortTypeCommentInfo[eType].Count);

        if (m_dicSortTypeCommentInfo.ContainsKey(eType))
        {
            if (m_dicSortTypeCommentInfo[eType].Count > iIndex)
            {
                return m_dicSortTypeCommentInfo[eType][iIndex].iIndex;
            }
        }

        return -1;
    }

    /// <summary>
    /// An unknown index returns a freshly constructed stCommentInfo rather than throwing.
    /// </summary>
    public stCommentInfo GetCommentInfo(int iIndex)
    {
        if (m_dicCommentInfo.ContainsKey(iIndex))
        {
            return m_dicCommentInfo[iIndex];
        }

        return new stCommentInfo();
    }

    /// <summary>
    /// Returns the row of the running single comment. After SetStringComment, this looks up index
    /// 0.
    /// </summary>
    public stCommentInfo GetNowComment()
    {
        /* 진행중인 코멘트 있는경우 */
        if (IsProgresComment())
        {
            return GetCommentInfo(m_iSelectComment);
        }

        return new stCommentInfo();
    }

    /// <summary>
    /// True whenever m_iSelectComment is not -1, which includes the busy marker 0 set by
    /// SetStringComment.
    /// </summary>
    public bool IsProgresComment()
    {
        return !(m_iSelectComment == -1);
    }

    /// <summary>
    /// Replacing this dictionary does not rebuild the per-type buckets, so CommentTypeToIndex still
    /// picks from the rows loaded by LoadComment.
    /// </summary>
    public Dictionary<int, stCommentInfo> dicCommentInfo { get { return m_dicCommentInfo; } set { m_dicCommentInfo = value; } }
    /// <summary>
    /// Keeps the last started index after the comment ends and can be overwritten from outside.
    /// </summary>
    public int iLatelyComment { get { return m_iLatelyComment; } set { m_iLatelyComment = value; } }
    
}
