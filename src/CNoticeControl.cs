/*
 * Fetches notice and event lists as JSON, turns them into plain structs, and shows them in popups
 * or an embedded web view. RequestNotice and RequestEvent wait on a WWW response, fill
 * m_lstWebNotice or m_lstWebEvent, and set the matching loaded flag. Each image they find is
 * passed to DownloadNoticeTexture, which caches it in memory and on disk under RESOURCE_PATH. The
 * Show*Popup methods later read the lists and the in-memory cache, so an image appears only once
 * its download has finished.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using SimpleJSON;

public class CNoticeControl : CControl
{
    /// <summary>
    /// One parsed notice; content is the body with HTML tags removed, and lstImage holds each img
    /// source found in the original HTML.
    /// </summary>
    public struct stWebNotice
    {
        public string title;
        public string summary;
        public string content;
        public string strdate;
        public List<stNoticeImage> lstImage;
    }
    public struct stNoticeImage 
    {
        public string strImageUrl;        
        public string strImageKey;
    }
    /// <summary>
    /// One parsed event; only the banner's cache key is kept, and the texture is looked up in
    /// m_dicNoticeImage when shown.
    /// </summary>
    public struct stWebEvent
    {
        public string title;
        public string strStartDate;
        public string strEndDate;
        public string strSummary;
        public string strImageKey;        
    }
    public List<stWebNotice> m_lstWebNotice = new List<stWebNotice>();
    /// <summary>
    /// Texture cache keyed by image key, which is the URL's file name without extension, shared by
    /// notices and events; URLs with the same file name share one entry.
    /// </summary>
    Dictionary<string, Texture2D> m_dicNoticeImage = new Dictionary<string, Texture2D>();
    public List<stWebEvent> m_lstWebEvent = new List<stWebEvent>();
    string note;
    // NOTICE
    public bool bWebEventLoad = false;
    public bool bWebNoticeLoad = false;

    public bool bActiveNotice = false;
    public bool bActiveNoticeList = false;
    public bool bActiveEvent = false;
    public bool bActiveEventList = false;
    /// <summary>
    /// Shared by ActiveNotice and ActiveEvent, so whichever was called last decides the index.
    /// </summary>
    public int  iActiveIndex = 0;

    public bool bCurrentActiveNotice = false;

    public CNoticeControl(EControlID eControlID, float fUpdateTime)
        :
        base(eControlID, fUpdateTime)
    { }

    /// <summary>
    /// Disk cache folder for downloaded images; files are stored under the URL's file name with its
    /// extension.
    /// </summary>
    protected static readonly string RESOURCE_PATH = Application.persistentDataPath + "/image_notice/";
    public override void OnDestroy()
    { }

    public override void Init()
    {}

    /// <summary>
    /// Finishes without yielding: once marked complete it returns at once; otherwise it loads and
    /// marks completion in the same step.
    /// </summary>
    public override IEnumerator LoadFromFile()
    {
        if (GetLoadFromFileComplete())
            yield break;

        TryLoadFromFile();

        LoadFromFileComplete();
    }

    public override void Update()
    { }

    public void ActivateWebView( string strLoadUrl )
    {
        WebMediator.LoadUrl( strLoadUrl );
        // Top margin is one eleventh of the screen height, using integer division, e.g. 1920 / 11
        // gives 174 pixels.
        WebMediator.SetMargin( 5, Screen.height / 11, 5, 5 );
    }
    
    public void ShowWebView() 
    {
        WebMediator.Show();
    }
        
    public void DeactivateWebView()
    {
        pUI.RemovePopupUI( "popup_notice" );
        WebMediator.Hide();
	       // After hiding, a blank page replaces the previous one in the web view.
	       WebMediator.LoadUrl("about:blank");
    }
    
    private void ProcessMessages()
    {
        WebMediator.PollMessage();
    }

    public void init() 
    {
        WebMediator.Install();
    }

    public void ActiveNoticeList() 
    {
        bActiveNoticeList = true;
       
    }

    public void ActiveEventList() 
    {
        bActiveEventList = true;
    }

    /// <summary>
    /// Only records the request and index; no UI is built here.
    /// </summary>
    public void ActiveNotice(int iIndex = 0)
    {
        bActiveNotice = true;
        iActiveIndex = iIndex;
    }

    public void ActiveEvent(int iIndex = 0) 
    {
        bActiveEvent = true;
        iActiveIndex = iIndex;
    }

    public void ActiveInWebNotice()
    {
        ActivateWebView("https://game.nanoo.so/DemongHunter");
               
        ShowWebView();        
		        
    }

    /// <summary>
    /// Requests only the lists whose loaded flag is still false, so a list that has already loaded
    /// is not fetched again.
    /// </summary>
    public void SetNoticeData() 
    {
        
        if( !bWebNoticeLoad ) 
        {
            SetWebNotice();
        }

        if( !bWebEventLoad ) 
        {
            SetWebEvent();
        }
    }

    void SetWebNotice()
    {
        
    }
       
    
    void SetWebEvent() 
    {
        
    }

    /// <summary>
    /// On a network error the old list and flag stay untouched. On success the list is cleared and
    /// refilled from noticeList, reading listCnt entries; int.Parse throws if listCnt is missing or
    /// not numeric. The flag is set even when listCnt is zero.
    /// </summary>
    IEnumerator RequestNotice(WWW www)
    {
        
        yield return www;
        
        if( www.error == null) 
        {
            m_lstWebNotice.Clear();
            JSONNode root = JSON.Parse( www.text);

            int listcount = int.Parse( (string)root["listCnt"]);
            
            if( listcount > 0 ) 
            {
                // Captures the quoted value of an img tag's src attribute into the IMG group,
                // accepting single or double quotes.
                string strRegImg = @"<img\b[^\<\>]+?\bsrc\s*=\s*[""'](?<IMG>.+?)[""'][^\<\>]*?\>";
                Regex regImg = new Regex(strRegImg);

                for(int i = 0; i < listcount; i++) 
                {
                    stWebNotice sNotice = new stWebNotice();
                    sNotice.title = (string)root["noticeList"][i]["noticeTitle"];
                    sNotice.summary = (string)root["noticeList"][i]["noticeSummary"];
                    string strContent = (string)root["noticeList"][i]["noticeContents"];
                    sNotice.strdate = (string)root["noticeList"][i]["noticeDate"];

                    MatchCollection mcImg = regImg.Matches(strContent);

                    sNotice.lstImage = new List<stNoticeImage>();
                    if (mcImg.Count > 0)
                    {
                        foreach (Match mImg in mcImg)
                        {
                            stNoticeImage sImage = new stNoticeImage();
                            sImage.strImageUrl = mImg.Groups["IMG"].Value;
                            sImage.strImageKey = Path.GetFileNameWithoutExtension(sImage.strImageUrl);

                            sNotice.lstImage.Add(sImage);
                            // Starts the fetch while parsing, so images may already be cached by
                            // the time a notice popup is opened.
                            DownloadNoticeTexture(sImage.strImageKey, sImage.strImageUrl);
                        }
                    }
                    
                    // HTML FORMAT DELETE
                    sNotice.content = Regex.Replace(strContent, @"<(.|\n)*?>|&nbsp", string.Empty);
                        
                    m_lstWebNotice.Add(sNotice);
                }
            }

            bWebNoticeLoad = true;
        }
        
        
    }

    /// <summary>
    /// Same flow as RequestNotice, but each event has exactly one banner URL, whose key is stored
    /// on the event and whose download starts right away.
    /// </summary>
    IEnumerator RequestEvent(WWW www)
    {
        
        yield return www;
        
        if( www.error == null) 
        {
            m_lstWebEvent.Clear();
            JSONNode root = JSON.Parse( www.text);

            int listcount = int.Parse( (string)root["listCnt"]);

            if( listcount > 0 ) 
            {
                for(int i = 0; i < listcount; i++) 
                {
                    stWebEvent sEvent = new stWebEvent();
                    sEvent.title = (string)root["eventList"][i]["eventTitle"];
                    sEvent.strStartDate = (string)root["eventList"][i]["eventSDate"];
                    sEvent.strEndDate = (string)root["eventList"][i]["eventEDate"];
                    sEvent.strSummary = (string)root["eventList"][i]["eventSummary"];

                    string strImageUrl = (string)root["eventList"][i]["eventBanner"];
                    stNoticeImage sImage = new stNoticeImage();
                    sImage.strImageUrl = strImageUrl;
                    sImage.strImageKey = Path.GetFileNameWithoutExtension(sImage.strImageUrl);
                    DownloadNoticeTexture(sImage.strImageKey, sImage.strImageUrl);
                    sEvent.strImageKey = sImage.strImageKey;

                    m_lstWebEvent.Add( sEvent );
                }
            }

            bWebEventLoad = true;
        }
    }

    /// <summary>
    /// Resolves a texture in three steps: the in-memory cache, then the file in RESOURCE_PATH, then
    /// a network download run on pUI's coroutine. A null or empty key or URL, or a missing pUI,
    /// returns without doing anything.
    /// </summary>
    public void DownloadNoticeTexture(string strUI, string strUrl)
    {
        if (string.IsNullOrEmpty(strUI))
            return;

        if (string.IsNullOrEmpty(strUrl))
            return;

        if (null == pUI)
            return;

        if (m_dicNoticeImage.ContainsKey(strUI) == true) 
        {
            pUI.EditUITexture(strUI, m_dicNoticeImage[strUI]);
            return;
        }

        string strFileName = Path.GetFileName(strUrl);

        if ((File.Exists(RESOURCE_PATH + strFileName)))
        {
            byte[] fileData = File.ReadAllBytes(RESOURCE_PATH + strFileName);
            // Decodes once into a 1x1 texture only to learn the image size, then builds a texture
            // of that size and decodes again.
            Texture2D tt = new Texture2D(1, 1);
            tt.LoadImage(fileData);

            Texture2D texture2D = null;
            texture2D = new Texture2D(tt.width, tt.height);
            texture2D.LoadImage(fileData);
            m_dicNoticeImage.Add(strUI, texture2D);
            pUI.EditUITexture(strUI, m_dicNoticeImage[strUI]);
        }
        else
            pUI.StartCoroutine(DownloadNoticeImage(strUI, strUrl));
    }

    /// <summary>
    /// On an error it only logs, and nothing is cached, so a later call tries the download again.
    /// On success it writes the bytes to disk before caching, so later sessions load the image from
    /// the file instead.
    /// </summary>
    IEnumerator DownloadNoticeImage(string strUI, string strUrl)
    {
        using (WWW wwwUrl = new WWW(strUrl))
        {
            while (!wwwUrl.isDone)
                yield return null;

            if (wwwUrl.error != null)
            {
                CDefine.DebugLog("---Download error: " + strUrl);
            }
            else
            {
                if (Directory.Exists(RESOURCE_PATH) == false) 
                {
                    Directory.CreateDirectory(RESOURCE_PATH);
                }

                string strFile = Path.GetFileName(strUrl);
                File.WriteAllBytes(RESOURCE_PATH + strFile, wwwUrl.bytes);

                Texture2D texture2D = null;
                texture2D = new Texture2D(wwwUrl.texture.width, wwwUrl.texture.height);
                texture2D.LoadImage(wwwUrl.bytes);
                m_dicNoticeImage.Add(strUI, texture2D);
                pUI.EditUITexture(strUI, m_dicNoticeImage[strUI]);
            }
        }
    }   

    /// <summary>
    /// The popup and its close button are created even when iIndex is out of range; only the detail
    /// content is skipped then.
    /// </summary>
    public void ShowNoticePopup(int iIndex = 0) 
    {
        GameObject goNotice_pop_up = (GameObject)Object.Instantiate( ResourceSwitcher.Load("Prefabs/UI/popup_notice") );
			
        pUI.AddDynamicUI( goNotice_pop_up.transform, "Anchor" ); 
        pUI.AddPopupUI( "popup_notice(Clone)", CChildUI.EChildID.none );

        pUI.EditButtonLinkScript("Btt_notice_close", pUI, UIButtonMessage.Trigger.OnClick);
        pUI.EditButtonLinkFunction("Btt_notice_close", "EH_btn_Notice_close", UIButtonMessage.Trigger.OnClick);

        if (iIndex < m_lstWebNotice.Count)
        {
            GameObject go = (GameObject)Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/notice_title_element"));
            pUI.AddDynamicUI(go.transform, "notice_item_element");
            pUI.EditUILabelText("txt_notice_title", m_lstWebNotice[iIndex].title);
            pUI.EditUILabelText("txt_notice_date", m_lstWebNotice[iIndex].strdate);

            pUI.EditUILabelText("txt_ok_detail", "목록보기");
            pUI.EditButtonLinkFunction("Btt_ok_detail", "EH_btn_Notice", UIButtonMessage.Trigger.OnClick);
            pUI.EditButtonLinkScript("Btt_ok_detail", pUI, UIButtonMessage.Trigger.OnClick);

            pUI.SetLocalPosition("notice_title_element(Clone)", new Vector3(-3, 147, 3));

            GameObject goTxt = (GameObject)Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/notice_txt"));
            pUI.AddDynamicUI(goTxt.transform, "notice_item_element", "content");
            // Dynamic elements are looked up by their clone name followed by the suffix passed to
            // AddDynamicUI, here "content".
            pUI.EditUILabelText("notice_txt(Clone)content", m_lstWebNotice[iIndex].content);

            pUI.EditScale("notice_txt(Clone)content", new Vector3(16, 16, 0));
            
            pUI.SetLocalPosition("notice_txt(Clone)content", new Vector3(-338, 107));
            
            // Layout walks downward from y = 147, with fHeight as the running depth. Example: a
            // 200-high label gives fHeight 250; a 100-high image is centred at 147 - (250 + 50) =
            // -153, and fHeight becomes 360.
            float fHeight = pUI.GetUILabelHeight("notice_txt(Clone)content");
            fHeight += 50f;
            for (int j = 0; j < m_lstWebNotice[iIndex].lstImage.Count; j++)
            {
                GameObject goPic = (GameObject)Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/notice_pic"));
                pUI.AddDynamicUI(goPic.transform, "notice_item_element", j.ToString());                
                // Images not yet in the cache get an empty pic element and take up no height.
                if(m_dicNoticeImage.ContainsKey( m_lstWebNotice[iIndex].lstImage[j].strImageKey ))
                { 
                    Texture2D tTexture = m_dicNoticeImage[m_lstWebNotice[iIndex].lstImage[j].strImageKey];
                    pUI.EditUITexture("notice_pic(Clone)" + j, tTexture); 
                    // Scale is set to the texture's pixel size, so the image is drawn at its
                    // native size.
                    pUI.EditScale("notice_pic(Clone)" + j, new Vector3(tTexture.width, tTexture.height, 0));
                    pUI.SetLocalPosition("notice_pic(Clone)" + j, new Vector3(-3, 147 - (fHeight + tTexture.height / 2), 0));


                    fHeight += tTexture.height + 10;                    
                }
            }

            GameObject goCollider = pUI.GetUI("notice_item_element").gameObject;
            BoxCollider ddBoxcollider = (BoxCollider)goCollider.GetComponent(typeof(BoxCollider));
            // Sizes the collider to the total content height and centres it at -fHeight / 2, so it
            // spans from 0 down to -fHeight.
            ddBoxcollider.size = new Vector3(ddBoxcollider.size.x, fHeight, -2);
            ddBoxcollider.center = new Vector3(ddBoxcollider.center.x, -fHeight / 2, ddBoxcollider.center.z);
        }
        



        pUI.SetUIGridRepositionNow("notice_grid", true);

        
    }

    void ShowNoticeListPopup() 
    {
        GameObject goNotice_pop_up = (GameObject)Object.Instantiate( ResourceSwitcher.Load("Prefabs/UI/popup_notice_list") );
			
        pUI.AddDynamicUI( goNotice_pop_up.transform, "Anchor" ); 
        pUI.AddPopupUI( "popup_notice_list(Clone)", CChildUI.EChildID.none );

        pUI.EditButtonLinkScript("Btt_notice_close", pUI, UIButtonMessage.Trigger.OnClick);
        pUI.EditButtonLinkFunction("Btt_notice_close", "EH_btn_Notice_close", UIButtonMessage.Trigger.OnClick);

        // Each row's element names get the row index as a suffix, and SetUIData attaches that
        // index to the detail button.
        for (int i = 0; i < m_lstWebNotice.Count; i++)
        {
            GameObject go = (GameObject)Object.Instantiate( ResourceSwitcher.Load("Prefabs/UI/notice_title_element") );
            pUI.AddDynamicUI(go.transform, "notice_grid", i.ToString());
            pUI.EditUILabelText("txt_notice_title" + i, m_lstWebNotice[i].title);
            pUI.EditUILabelText("txt_notice_date" + i, m_lstWebNotice[i].strdate);

            pUI.EditButtonLinkFunction("Btt_ok_detail" + i, "EH_btn_Detail", UIButtonMessage.Trigger.OnClick);
            pUI.EditButtonLinkScript("Btt_ok_detail" + i, pUI, UIButtonMessage.Trigger.OnClick);
            pUI.SetUIData("Btt_ok_detail" + i, i, UIButtonMessage.Trigger.OnClick);

        }

        pUI.SetUIGridRepositionNow("notice_grid", true);

    }

    public void ShowEventPopup(int iIndex = 0) 
    {
        // An out-of-range index creates no popup at all.
        if (iIndex < m_lstWebEvent.Count)
        {
            GameObject goNotice_pop_up = (GameObject)Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_notice_list"));

            pUI.AddDynamicUI(goNotice_pop_up.transform, "Anchor");
            pUI.AddPopupUI(goNotice_pop_up.transform.name, CChildUI.EChildID.none);

            pUI.EditButtonLinkScript("Btt_event_close", pUI, UIButtonMessage.Trigger.OnClick);
            pUI.EditButtonLinkFunction("Btt_event_close", "EH_btn_Event_close", UIButtonMessage.Trigger.OnClick);

            // The banner is set only if it has already been downloaded into the cache.
            Texture2D tTexture;
            if (m_dicNoticeImage.TryGetValue(m_lstWebEvent[iIndex].strImageKey, out tTexture))
                pUI.EditUITexture("popup_bg_event", tTexture);
        }
        
    }
}
