/*
 * Drives the post-battle result screen: it grades the finished run, stores the clear record, pays
 * out gold, animates the experience bar, shows any reward popups in turn and then offers the
 * follow-up buttons. Awake hides every follow-up button, Start does all the bookkeeping once and
 * arms the timers, and Update runs a small state machine on those timers. The fields m_fWaitTime,
 * m_bButtonActive, m_bActiveRelic, m_bRemoveRelic, m_bFreiya, m_bPassive and m_bEnding are shared
 * by Start and Update, and they make the relic, character and skill popups, the ending jump and
 * the buttons appear one after another instead of together. Video-ad and store-review flows leave
 * the app, so OnApplicationPause finishes them when the app resumes, using m_eReview to know which
 * one was running.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
 
public class CResultUI : CUI {
    /// <summary>
    /// Button choices a player can make on this screen; none of the code shown here reads it.
    /// </summary>
    public enum e_PressButton {
        none,
        goMain,
        oneMore,
    };
    /// <summary>
    /// Bound to Btt_reward_back_home in Update; it loads the main scene with no other state change.
    /// </summary>
    protected void EH_btn_TryPopupFailYesOrNoMain() {
        StartCoroutine(LoadScene(CDefine.strSceneMain));
    }
    /// <summary>
    /// Bound to Btt_reward_onemore in Update; OneMore restarts the same map.
    /// </summary>
    protected void EH_btn_TryPopupFailYesOrNoOneMore() {
        OneMore();
    }

    /// <summary>
    /// Bound to Btt_next, which Update only shows for a won normal map whose next stage is in the
    /// same zone. Every path loads the main scene: a map index of 0, an infinity map or a next
    /// stage in another zone go there plainly, and only the same-zone case also leaves a request in
    /// CGlobalUI to select the next mission.
    /// </summary>
    protected void EH_btn_TryPopupFailYesOrNoNext() {
        CMapControl pMapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        stMapInfo stMap = pMapControl.GetMapInfo(CSingleton<CClient>.Instance.pGameMode.iSelectMap);
        if (stMap.iIndex == 0) {
            StartCoroutine(LoadScene(CDefine.strSceneMain));
            return;
        }

        if (stMap.eType == stMapInfo.e_Type.infinity) {
            StartCoroutine(LoadScene(CDefine.strSceneMain));
            return;
        }


        int iMapIndex = pMapControl.GetNextStageIndex(CSingleton<CClient>.Instance.pGameMode.iSelectMap);
        stMapInfo stNextMap = pMapControl.GetMapInfo(iMapIndex);

        if (stMap.usZoneNo != stNextMap.usZoneNo) {
            StartCoroutine(LoadScene(CDefine.strSceneMain));
            return;
        }

        // The loading coroutine is started before the two CGlobalUI fields are written. CGlobalUI
        // is a singleton and is not a component of this scene object, so the values stay in place
        // after the result scene is left.
        StartCoroutine(LoadScene(CDefine.strSceneMain));
        CSingleton<CGlobalUI>.Instance.bSelectMissionLoad = true;
        CSingleton<CGlobalUI>.Instance.iSelectMissionLoadNextCharacterPositionMapIndex = stNextMap.iIndex;
    }
    /// <summary>
    /// Bound to Btt_view_ending. Setting m_bGoEnding keeps Update from showing the follow-up
    /// buttons while the one-second-delayed ending scene loads behind the fade.
    /// </summary>
    protected void EH_btn_ViewEnding() {
        AddFadeUI("blackscreen", 0, 0.5f,true);
        m_bGoEnding = true;
        StartCoroutine(LoadScene(CDefine.strSceneEnding, 1f));
    }
    /// <summary>
    /// Records which outside flow (store review or video ad) took the player out of the app.
    /// OnApplicationPause reads it on resume, and EH_btn_Review and GoMovie_Ad set it.
    /// </summary>
    public enum e_Review {
        none, 
        review,
        cancel,
        ad,
    };
    e_Review m_eReview;

    /// <summary>
    /// Hides the ad banner and, through ThisRemovePopupUI, the interstitial, and only then runs the
    /// base teardown. The interstitial call sits behind the ThisRemovePopupUI flag, so it is
    /// skipped if Btt_close already ran it.
    /// </summary>
    void OnDestroy() {
        if (CSingletonMono<AdMobManager>.Instance != null)
            CSingletonMono<AdMobManager>.Instance.HideBanner1();
        ThisRemovePopupUI();
        baseOnDestroy();
    }

    /// <summary>
    /// Runs before Start. It registers this scene and the result game state, resets the client and
    /// builds the UI. It hides every follow-up button and both record markers so that only Update
    /// and Start turn them on later, once their conditions hold.
    /// </summary>
    void Awake() {
        m_strThisScene = CDefine.strSceneResult;
        CSingleton<CState>.Instance.GameState = CState.GAME_STATE.GAME_STATE_RESULT;
        CSingleton<CClient>.Instance.Init();
        InitUI();
        Init3DUI();

        ActiveUI("Btt_movie_ad", false);
        ActiveUI("Btt_next", false);
        ActiveUI("Btt_review", false);
        ActiveUI("Btt_reward_back_home", false);
        ActiveUI("Btt_reward_onemore", false);
        ActiveUI("Btt_view_ending", false);
        ActiveUI("new_record01", false);
        ActiveUI("new_record02", false);
    }

    /// <summary>
    /// True when the finished run raised the level. Update uses it to slide lv_image in and clears
    /// it once the slide ends.
    /// </summary>
    bool m_bLevelUp;
    /// <summary>
    /// While true, UpdateExpBar animates and Update holds back the follow-up buttons. It is cleared
    /// when the bar animation finishes.
    /// </summary>
    bool m_bUpdateExpBar;
	/// <summary>
	/// Time the last video ad was requested. MovieSuccess pays out only if more than 7000 ms have
	/// passed since then.
	/// </summary>
	DateTime m_dtStartMovieAd = DateTime.Now;

    /// <summary>
    /// Makes the tap-to-speed-up in Update happen only once.
    /// </summary>
    bool m_bTouch;
    /// <summary>
    /// Set once the follow-up buttons have been bound, so Update binds them only one time.
    /// </summary>
    bool m_bActiveButton;
    /// <summary>
    /// Armed by GoMovie_Ad and cleared by MovieSuccess, so one ad can pay out only once.
    /// </summary>
    bool m_bStartMovieAd;

    /// <summary>
    /// A relic popup is pending. Update shows it once m_fWaitTime passes.
    /// </summary>
    bool m_bActiveRelic;
    /// <summary>
    /// A reward popup is on screen. Update removes it when m_fWaitTime passes.
    /// </summary>
    bool m_bRemoveRelic;
    /// <summary>
    /// The character-unlock popup has been shown. It is never reset, so the popup appears only
    /// once.
    /// </summary>
    bool m_bFreiya;
    /// <summary>
    /// A passive skill was granted at the ending map. Update shows its popup after any relic popup
    /// is gone.
    /// </summary>
    bool m_bPassive;
    /// <summary>
    /// The won map is one of the two ending maps. While it is set, Update keeps the normal buttons
    /// hidden until the ending jump is decided.
    /// </summary>
    bool m_bEnding;
    /// <summary>
    /// The played map already had a clear record before this run. It decides between loading the
    /// ending scene and offering Btt_view_ending.
    /// </summary>
    bool m_bCleared;
    /// <summary>
    /// Set when the ending scene is being loaded, so no follow-up buttons appear.
    /// </summary>
    bool m_bGoEnding;
    /// <summary>
    /// An active skill level was raised by this clear on an ending map. It picks the
    /// character-specific relic text.
    /// </summary>
    bool m_bSkillUp;
    bool m_bCheckCharacter;
    /// <summary>
    /// Gate for the follow-up buttons. Pending relic popups set it to false, and Update sets it
    /// back to true after the popup is removed, unless an ending is still pending.
    /// </summary>
    bool m_bButtonActive = true;

    /// <summary>
    /// Levels gained in this run. When it is 0, UpdateExpBar takes its single-level path.
    /// </summary>
    int m_iDiffLevel;
    /// <summary>
    /// Experience before the run and after it. UpdateExpBar derives both levels and both fill
    /// fractions from these.
    /// </summary>
    int m_iPrevExp;
    int m_iNextExp;
    /// <summary>
    /// Whole-second step last shown by UpdateExpBar, so the level label and effect fire once per
    /// level passed.
    /// </summary>
    int m_iPrevSecond;
    /// <summary>
    /// Time the experience bar starts moving, set to 2.2 s after Start.
    /// </summary>
    float m_fExpBarStartTime;
    /// <summary>
    /// Earliest time the next step may run. It starts 3.2 s after Start, and each reward popup
    /// pushes it forward by its tween length.
    /// </summary>
    float m_fWaitTime;
    /// <summary>
    /// Per-frame speed of the lv_image slide. It grows by 0.2 every frame, so the slide speeds up.
    /// </summary>
    float m_fAccel;
    /// <summary>
    /// Number of the played map, used to build the unlock popup's sprite name.
    /// </summary>
    ushort m_sStage = 1;

    /// <summary>
    /// Holds only the latest copy of txt_Lv_up. DestroyCopytxtLvUp destroys whatever this field
    /// holds when its delay ends.
    /// </summary>
    GameObject m_goCopytxtLvUp;

    /// <summary>
    /// Progress snapshot (zone, map, sub number, rounds) taken in Start before the new clear is
    /// stored. Start compares it with a later read to decide whether the run set a new record.
    /// </summary>
    ushort m_usMapNo = 0;
    ushort m_usSubNo = 0;
	int m_iMaxRound = 1;
	ushort m_usZoneNo = 0;
    /// <summary>
    /// This run's own grade, before it is merged with the stored best. The relic popup and its
    /// stars use it.
    /// </summary>
    CUserInfo.e_MapResult m_eMapResult;
	/// <summary>
	/// Ensures the interstitial is hidden only once across the close button and OnDestroy.
	/// </summary>
	bool m_bThisRemovePopupUI = false;

	/// <summary>
	/// Bound to Btt_close in Start and also called from OnDestroy. The flag makes the second call
	/// return at once.
	/// </summary>
	void ThisRemovePopupUI() {
		if (m_bThisRemovePopupUI)
			return;
		
		if(CSingletonMono<AdMobManager>.Instance != null)
			CSingletonMono<AdMobManager>.Instance.HideInterstitial();
		
		m_bThisRemovePopupUI = true;
	}
    
    /// <summary>
    /// One-time result bookkeeping. The order matters: the experience figures are read first, the
    /// old clear record is read and removed, and a new grade is computed and stored through
    /// SetClearMap. Rewards, unlocks and leaderboards are then updated against the snapshot taken
    /// before storing, labels are filled with staggered reveal times, gold is added, and the save
    /// file is written last so it holds every change.
    /// </summary>
    void Start() {
        // Local constant that stays true. At the bMapClear line below, comparing against it just
        // tests whether the run was won.
        bool bWin = true;
        

        CSystemMessageControl pSystemMessageControl = (CSystemMessageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL);
        // Clears leftover drop-item messages from the battle so they do not show over the result
        // screen.
        pSystemMessageControl.Clear(E_SYS_MESSAGE.dropitem);
        CUnitControl pUnitControl = (CUnitControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
        CSoundControl pSoundControl = (CSoundControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SOUND_CONTROL);
        CMapControl pMapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        CLanguageControl pLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);

        // Forces the background music on again, then starts the result track.
        pSoundControl.m_bBGMOff = false;
        pSoundControl.Play("BGM_result");
        
        // Btt_close gets this script as the target and ThisRemovePopupUI as the handler. Both
        // calls are needed to bind a button.
        EditButtonLinkScript("Btt_close", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_close", "ThisRemovePopupUI", UIButtonMessage.Trigger.OnClick);

        ActiveUI("First_clear_set", false);

        EditButtonLinkScript("Btt_screenshot", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_screenshot", "EH_btn_ScreenShot", UIButtonMessage.Trigger.OnClick);
        
        CUserInfo pUserInfo = CSingleton<CClient>.Instance.pUser.pUserInfo;
        // Read before anything else changes user state, because Update's level slide depends on
        // it.
        m_bLevelUp = pUserInfo.ResultLevelUp();
        int iExp = pUserInfo.GetHunterExp();

        bool bClear = false;
		bool bUpdate = false;
        bool bFirstClear = false;
        int iPlayCount = 0;
        long lClearTime = long.MaxValue;

		// Keeps bLose as the inverse of bWin for code that reads bLose.
		CSingleton<CClient>.Instance.pGameMode.bLose = !CSingleton<CClient>.Instance.pGameMode.bWin;
		// Total experience minus the experience gained this run, which is the experience before
		// the battle. For example, 1500 total with 300 gained gives 1200.
		int iGenExp = pUserInfo.pMainCharacter.iExperience - iExp;
        short nPrevLevel = pUnitControl.ExpToLevel(iGenExp);
        int iPrevAddExp = pUnitControl.LevelToGainExp(iGenExp);
        int iPrevDiffExp = pUnitControl.LevelNeedExp(nPrevLevel);
        // Both fractions go to sprite fill amounts, which take values from 0 to 1.
        float fPrevPercent = CDefine.CalPercent(iPrevDiffExp, iPrevAddExp);
        short nNextLevel = pUnitControl.ExpToLevel(pUserInfo.pMainCharacter.iExperience);
        int iNextAddExp = pUnitControl.LevelToGainExp(pUserInfo.pMainCharacter.iExperience);
        int iNextDiffExp = pUnitControl.LevelNeedExp(nNextLevel);
        float fNextPercent = CDefine.CalPercent(iNextDiffExp, iNextAddExp);

        // Shows the fraction as a percentage with one decimal, truncated. For example, 0.4567
        // becomes 456.7, then 456 after Floor, then 45.6, shown as "45.6%".
        EditUILabelText("txt_exp_num", SbString(Mathf.Floor(fPrevPercent*1000)/10,"%"));
        EditUISpriteFillAmount("uisprite_exp_bar", fPrevPercent);

        // If the level went up, the preview bar for the new total is drawn full. Otherwise it
        // shows the final fraction within the same level.
        if (nPrevLevel < nNextLevel)
        {
            EditUISpriteFillAmount("uisprite_next_exp_bar", 1);
        }
        else
        {
            EditUISpriteFillAmount("uisprite_next_exp_bar", fNextPercent);
        }
        
        // Social leaderboards and achievements are reported only for an authenticated local user.
        // Each report also raises the alarm flags on the user info.
        if(CSingleton<CClient>.Instance.IsSociallocalUserauthenticated()) {
            CAchieveControl pAchieveControl = (CAchieveControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_ACHIEVE_CONTROL);
            if(nPrevLevel != nNextLevel) {
                
                string strLBID = pAchieveControl.GetRankingID(stRanking.e_Type.level, (byte)CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex, 0);
                if(!string.IsNullOrEmpty(strLBID)) {
                    CSingleton<CClient>.Instance.pUser.pUserInfo.bOnAlarmGoogle = true;
                    CSingleton<CClient>.Instance.pUser.pUserInfo.bOnAlarmLeaderBoard = true;
                    CSingleton<CClient>.Instance.ReportScore(nNextLevel, strLBID);
                }


                // Checks every level from the old one through the new one, both included. For
                // example, 4 to 6 tries levels 4, 5 and 6. A level with no achievement ID is
                // skipped.
                for(short i=nPrevLevel; i<=nNextLevel; i++) {
                    string strAID = pAchieveControl.GetAchieveID(stAchieve.e_Type.level, (byte)CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex, i);
                    if(!string.IsNullOrEmpty(strAID)) {
                        CSingleton<CClient>.Instance.pUser.pUserInfo.bOnAlarmGoogle = true;
                        CSingleton<CClient>.Instance.pUser.pUserInfo.bOnAlarmAchieve = true;
                        CSingleton<CClient>.Instance.SocialReportProgress(strAID, 100.0f);
                    }
                }
            }
        }

        m_bCleared = false;
		
		// Two copies of the selected map. iSelectMapTransChange always stays the map that was
		// played. iSelectMapTrans may be moved to a cleared map further along, and that map is
		// used for the best-progress line (txt_result08).
		int iSelectMapTrans = CSingleton<CClient>.Instance.pGameMode.iSelectMap;
		int iSelectMapTransChange = CSingleton<CClient>.Instance.pGameMode.iSelectMap;
        int iGenGold = pUserInfo.GetHunterGold();
        int iMaxRound = pUserInfo.iRoundNow;
        byte btHunterRank = pUserInfo.pMainCharacter.btHunterRank;
        
        // Grade the played map had before this run. It stays F when there is no clear record.
        CUserInfo.e_MapResult eMapResult = CUserInfo.e_MapResult.F;
        // Snapshot of the furthest progress before SetClearMap runs below. Moving this after
        // SetClearMap would make the new-record check compare the new state with itself.
        pMapControl.GetLastZoneRound(ref m_usZoneNo, ref m_usMapNo, ref m_usSubNo, ref m_iMaxRound);
        stMapInfo stCurrentSelectMap = pMapControl.GetMapInfo(iSelectMapTransChange);
        m_sStage = stCurrentSelectMap.usMapNo;
        
        // On an infinity map the best round is the stored infinity round, raised to this run's
        // round if this run went further.
        if(stCurrentSelectMap.eType == stMapInfo.e_Type.infinity) {
            iMaxRound = m_iMaxRound = pMapControl.GetInfinityRound();
            if(m_iMaxRound < pUserInfo.iRoundNow)
                iMaxRound = pUserInfo.iRoundNow;
        }
        else
        {
            if (CSingleton<CClient>.Instance.pGameMode.bWin)
            {
                // A first clear is a won run on a stage that CheckStageClear does not yet report
                // as cleared. It is read before SetClearMap stores the new record.
                bFirstClear = !pMapControl.CheckStageClear(iSelectMapTransChange);
            }

            // Only normal maps take part. Each cleared map whose order value is greater than the
            // played map's overwrites the target map and its max round, so the last such key in
            // enumeration order is the one kept.
            foreach(int iMapKey in pMapControl.dicClearMapInfo.Keys) 
            {
                stMapInfo stMap = pMapControl.GetMapInfo(iMapKey);
                if (stMap.eType != stMapInfo.e_Type.normal)
                    continue;
                if(stMap.iCalcOrderZoneMapSubNo > stCurrentSelectMap.iCalcOrderZoneMapSubNo) {
                    iMaxRound = pMapControl.dicClearMapInfo[iMapKey].iMaxRound;
                    iSelectMapTrans = iMapKey;
                }
            }
            
            // A stored record for the played map supplies the previous clear flag, best time,
            // grade and play count.
            if (pMapControl.dicClearMapInfo.ContainsKey(iSelectMapTransChange))
            {
                if (pMapControl.dicClearMapInfo[iSelectMapTransChange].bMapClear == true) {
                    m_bCleared = true;
                    bClear = true;
                    lClearTime = pMapControl.dicClearMapInfo[iSelectMapTransChange].lClearTime;
                    eMapResult = pMapControl.dicClearMapInfo[iSelectMapTransChange].eMapResult;
                }
                iPlayCount = pMapControl.dicClearMapInfo[iSelectMapTransChange].iClearCount;
                stMapInfo stMapCheck = pMapControl.GetMapInfo(iSelectMapTrans);
                // When no cleared map lies ahead of the played one, the best-progress line falls
                // back to the played map. It then uses the stored max round only if that beats
                // this run's round.
                if (stMapCheck.iCalcOrderZoneMapSubNo <= stCurrentSelectMap.iCalcOrderZoneMapSubNo)
                {
                    iSelectMapTrans = iSelectMapTransChange;
                    if (pMapControl.dicClearMapInfo[iSelectMapTransChange].iMaxRound > pUserInfo.iRoundNow)
                    {
                        iMaxRound = pMapControl.dicClearMapInfo[iSelectMapTransChange].iMaxRound;
                    }
                }
                // The old record is removed here because the new stClear built below replaces it
                // through SetClearMap.
                pMapControl.dicClearMapInfo.Remove(iSelectMapTransChange);
            }
        }

        stMapInfo stSelectMap = pMapControl.GetMapInfo(iSelectMapTrans);

        if (CSingleton<CClient>.Instance.pGameMode.bWin)
        {
            // A win adds one to the play count. lClearTime starts at long.MaxValue, so a first win
            // always counts as the new best time.
            iPlayCount += 1;
            // The elapsed time is cast to a whole number of seconds before it is multiplied. For
            // example, 83.7 s becomes 83, which gives 83000 ms.
            long lTime = (long)(Time.time - CSingleton<CClient>.Instance.pGameMode.fStartTime) * 1000;
            if (lTime < lClearTime)
            {
                lClearTime = lTime;
                if(CSingleton<CClient>.Instance.IsSociallocalUserauthenticated()) {
                    CAchieveControl pAchieveControl = (CAchieveControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_ACHIEVE_CONTROL);
                    
                    string strLBID = pAchieveControl.GetRankingID(stRanking.e_Type.stage, (byte)CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex, stCurrentSelectMap.iCalcOrderZoneMapSubNo);
                    if(!string.IsNullOrEmpty(strLBID)) {
                        CSingleton<CClient>.Instance.pUser.pUserInfo.bOnAlarmGoogle = true;
                        CSingleton<CClient>.Instance.pUser.pUserInfo.bOnAlarmLeaderBoard = true;
                        CSingleton<CClient>.Instance.ReportScore(lClearTime, strLBID);
                    }
                }
            }
        }
        // Analytics events are keyed by the selected map index, and the retention event also
        // carries the win flag as text.
        IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("result_game_" + CSingleton<CClient>.Instance.pGameMode.iSelectMap);
        IgaworksUnityPluginAOS.Adbrix.retention("result_game_" + CSingleton<CClient>.Instance.pGameMode.iSelectMap, CSingleton<CClient>.Instance.pGameMode.bWin.ToString());
        CSingletonMono<IgaworksADPluginIOS>.newInstance.AdbrixFirstTimeExperience("result_game_" + CSingleton<CClient>.Instance.pGameMode.iSelectMap);
        CSingletonMono<IgaworksADPluginIOS>.newInstance.AdbrixRetentionWithParam("result_game_" + CSingleton<CClient>.Instance.pGameMode.iSelectMap, CSingleton<CClient>.Instance.pGameMode.bWin.ToString());
        
        Partytrack.sendEvent("result_game");
        
        if(m_bLevelUp) {
            IgaworksUnityPluginAOS.Adbrix.retention("levelup_" + CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex, nNextLevel.ToString());
            CSingletonMono<IgaworksADPluginIOS>.newInstance.AdbrixRetentionWithParam("levelup_" + CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex, nNextLevel.ToString());
            Partytrack.sendEvent("levelup");
        }
        
        stClearMapInfo stClear;
        stClear = new stClearMapInfo();
        stClear.iMapIndex = CSingleton<CClient>.Instance.pGameMode.iSelectMap;
        stClear.iCharacter = CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex;
        stClear.iClearCount = iPlayCount;
        stClear.iMaxRound = iMaxRound;
        // The map counts as cleared if it was cleared before or if this run was won.
        stClear.bMapClear = bClear || (CSingleton<CClient>.Instance.pGameMode.bWin == bWin);

        stClear.dateTime = DateTime.Now;
        stClear.lClearTime = lClearTime;
        // Play time in whole seconds, padded to two digits each. For example, 125 s gives "02" and
        // "05", shown as [02:05].
        long lTime2 = (long)((Time.time - CSingleton<CClient>.Instance.pGameMode.fStartTime));
        string strMinute = (lTime2 / 60).ToString();
        if(strMinute.Length == 1)
            strMinute = "0" + strMinute;
        string strSecond = (lTime2 % 60).ToString();
        if(strSecond.Length == 1)
            strSecond = "0" + strSecond;

        CCharacterControl pCharacterControl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
        stCharacterInfo stCharacter = pCharacterControl.GetCharacterInfo(CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex);
        Dictionary<int, byte> dicMoment = new Dictionary<int, byte>();

        byte btGradeCount = 0;
        if(stClear.bMapClear) {
            CCharacter pCharacter = pUserInfo.pMainCharacter;
            // HP left as a floored percentage. For example, 74.9 becomes 74, which is not enough
            // for SS.
            int iHpPercent = Mathf.FloorToInt((pCharacter.fLogHpNow/pCharacter.fLogHpMax) * 100);

            // Grades a clear. SS needs at least 75% HP within 300 s, S needs at least 50% within
            // 600 s, and any other clear is A. For example, 60% HP at 250 s gives S.
            if (iHpPercent >= 75 && lTime2 <= 300)
            {
                stClear.eMapResult = CUserInfo.e_MapResult.SS;
                btGradeCount = 3;
            }
            else if (iHpPercent >= 50 && lTime2 <= 600)
            {
                stClear.eMapResult = CUserInfo.e_MapResult.S;
                btGradeCount = 2;
            }
            else
            {
                stClear.eMapResult = CUserInfo.e_MapResult.A;
                btGradeCount = 1;
            }
            
            if(btGradeCount > 0) {
                // Builds the skill levels this grade unlocks for the first three active skills: SS
                // sets all three to 1, S the first two, and A only the first. The character needs
                // at least three active skills, and Add throws if two of those indices are equal.
                for(int i=0; i<3; i++) {
                    byte btMomentLevel = 0;
                    if(i < btGradeCount)
                        btMomentLevel = 1;
                    dicMoment.Add(stCharacter.lstSkillActive[i], btMomentLevel);
                }
            }
            

            // bUpdate marks that this run's grade compares higher than the stored one. Relic
            // rewards depend on it.
            if(eMapResult < stClear.eMapResult)
                bUpdate = true;

        } else {
            stClear.eMapResult = CUserInfo.e_MapResult.F;
        }

        // m_eMapResult keeps this run's grade, while the stored record keeps whichever of the old
        // and new grade compares higher.
        m_eMapResult = stClear.eMapResult;
        if (eMapResult > stClear.eMapResult)
            stClear.eMapResult = eMapResult;
        
        // A map cleared before, lost now, and with a stored grade of F keeps F.
        if(bClear && !CSingleton<CClient>.Instance.pGameMode.bWin && eMapResult == CUserInfo.e_MapResult.F)
            stClear.eMapResult = CUserInfo.e_MapResult.F;

        // Stores the merged record. Everything below that reads progress again sees the new state.
        pMapControl.SetClearMap(stClear);

        m_bButtonActive = true;
        m_bPassive = false;
        // Rewards and unlocks apply only to a won, non-tutorial map.
        if(CSingleton<CClient>.Instance.pGameMode.bWin && !stCurrentSelectMap.IsTutorial()) {
            // m_bEnding is set for two specific map indices. It holds back the normal buttons and
            // leads to the ending sequence in Update.
            m_bEnding = (stCurrentSelectMap.iIndex == 10117 || stCurrentSelectMap.iIndex == 20117);
            if(stCurrentSelectMap.usStatue > 0) {
                CSingleton<CClient>.Instance.pUser.pUserInfo.SetStatue(stCurrentSelectMap.usStatue);
            }

            if(m_bEnding) {
                if(stCurrentSelectMap.iIndex == 20117) {
                    // At the second ending map the character's first passive skill is offered.
                    // m_bPassive is set only if AddSkillPassive reports it was added.
                    if(stCharacter.lstSkillPassive.Count > 0)
                        m_bPassive = CSingleton<CClient>.Instance.pUser.pUserInfo.AddSkillPassive(stCharacter.lstSkillPassive[0]);
                }
            }

            // Cash is granted only on a first clear of a boss stage, in cash mode, when the map
            // has a non-zero cash value. The First_clear_set panel hidden earlier is shown with
            // the amount.
            if (bFirstClear && pMapControl.CheckBossMapStage(stCurrentSelectMap.iIndex) && CDefine.CASH_USE_MODE && stCurrentSelectMap.usCash > 0)
            {
                CSingleton<CClient>.Instance.pUser.pUserInfo.iCash += stCurrentSelectMap.usCash;
                ActiveUI("First_clear_set", true);
                EditUILabelText("First_clear_txt", "+" + stCurrentSelectMap.usCash);
            }

			// The hunter rank is updated only when the map had no clear before this run.
			if (!bClear) {
				CSingleton<CClient>.Instance.pUser.pUserInfo.SetHunterRank();
                if(CSingleton<CClient>.Instance.IsSociallocalUserauthenticated()) {
                    CAchieveControl pAchieveControl = (CAchieveControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_ACHIEVE_CONTROL);
                    string strLBID = pAchieveControl.GetRankingID(stRanking.e_Type.hunterRank, (byte)CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex, 0);
                    if(!string.IsNullOrEmpty(strLBID)) {
                        CSingleton<CClient>.Instance.pUser.pUserInfo.bOnAlarmGoogle = true;
                        CSingleton<CClient>.Instance.pUser.pUserInfo.bOnAlarmLeaderBoard = true;
                        CSingleton<CClient>.Instance.ReportScore(CSingleton<CClient>.Instance.pUser.pUserInfo.pMainCharacter.btHunterRank, strLBID);
                    }
                }
			}
            
            // CheckCharacter(2) is read before NewCharacter(2, false) below, so m_bCheckCharacter
            // tells whether character 2 existed before this run.
            m_bCheckCharacter = CSingleton<CClient>.Instance.pUser.pUserInfo.CheckCharacter(2);
            // A relic popup is considered only on the first clear or on a better grade, and only
            // in zones 1 and 2. Setting m_bButtonActive to false holds back Update's buttons until
            // the popup has been removed.
            if (!bClear || bUpdate) {
                if(stCurrentSelectMap.usZoneNo == 1 || stCurrentSelectMap.usZoneNo == 2) {
                    if((!m_bEnding && stCurrentSelectMap.bRelic) || (m_bEnding && !m_bCheckCharacter)) {
                        // On an ending map, character index 4 gets no relic popup, but the buttons
                        // are still held back and the Fx_02 effect still plays.
                        if(CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex == 4 && m_bEnding)
                            m_bActiveRelic = false;
                        else
                            m_bActiveRelic = true;
                        m_bButtonActive = false;
                    }
                    ActiveUI("Fx_02", true, true, 2.8f);
                }
            }
            
			if (m_bEnding && !m_bCheckCharacter)
				CSingleton<CClient>.Instance.pUser.pUserInfo.NewCharacter(2, false);

            if(m_bEnding) {
                if(stCurrentSelectMap.usZoneNo == 1) {
                    CCharacter pMainCharacter = CSingleton<CClient>.Instance.pUser.pUserInfo.pMainCharacter;

                    // The skill-level map is filled with defaults first so the lookups below have
                    // entries.
                    if(pMainCharacter.dicSkillLevel == null)
                        pMainCharacter.SetDefaultSkillLevel();

                    CSkillControl pSkillControl = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);
                    for(int i=0; i<stCharacter.lstSkillActive.Count; i++) {
                        int iSkillIndex = stCharacter.lstSkillActive[i];
                        // Raises an active skill only to the level this grade unlocked, and only
                        // if that is higher than now. It skips skills with no info (index 0) or
                        // with fewer than two levels.
                        if(pMainCharacter.dicSkillLevel.ContainsKey(iSkillIndex) && dicMoment.ContainsKey(iSkillIndex)) {
                            stSkillInfo stSkill = pSkillControl.GetSkillInfo(iSkillIndex);
                            if(stSkill.iIndex == 0)
                                continue;
                            if(stSkill.lstLevel.Count < 2)
                                continue;
                            if(pMainCharacter.dicSkillLevel[iSkillIndex] < dicMoment[iSkillIndex]) {
                                pMainCharacter.dicSkillLevel[iSkillIndex] = dicMoment[iSkillIndex];
                                m_bSkillUp = true;
                            }
                        }
                    }
                    // A skill raised on an ending map, when the character already existed, brings
                    // up the relic popup in its character-specific form.
                    if(m_bSkillUp && m_bCheckCharacter) {
                        m_bActiveRelic = true;
                        m_bButtonActive = false;
                    }
                }
            }

        }

		// The result labels are hidden first and then shown again with rising delays, so they
		// appear one by one from 2.0 s to 3.2 s.
		ActiveUI("txt_result01",false);
		ActiveUI("txt_result06",false);
		ActiveUI("txt_result04",false);
		ActiveUI("txt_result03",false);
		ActiveUI("txt_result07",false);
		ActiveUI("txt_result08",false);

		string strRound = pLangControl.GetText(10000042);

		StringBuilder strMaxLv = new StringBuilder(256);
		StringBuilder strRound1 = new StringBuilder(256);

		// On an infinity map both lines show the infinity title, then this run's round and the
		// best round.
		if(stCurrentSelectMap.eType == stMapInfo.e_Type.infinity)
		{
			strMaxLv.AppendFormat("{0} ", pLangControl.GetText(10000257));    //	무한 스테이지
			strRound1.AppendFormat("{0} ", pLangControl.GetText(10000257));
			strMaxLv.AppendFormat("{0} {1}",pUserInfo.iRoundNow,strRound);
			strRound1.AppendFormat("{0} {1}",stClear.iMaxRound,strRound);
		}
		else
		{
            // The zone title is added only for zones 2 and 3. The first line describes the played
            // map and the second describes the best-progress map.
            if (stCurrentSelectMap.usZoneNo == 2)
                strMaxLv.AppendFormat("{0} ", pLangControl.GetText(10000153));
            else if (stCurrentSelectMap.usZoneNo == 3)
                strMaxLv.AppendFormat("{0} ", pLangControl.GetText(10000212));
            if (stSelectMap.usZoneNo == 2)
                strRound1.AppendFormat("{0} ", pLangControl.GetText(10000153));
            else if (stSelectMap.usZoneNo == 3)
                strRound1.AppendFormat("{0} ", pLangControl.GetText(10000212));

            // A sub number of 0 gives "map  round text", for example "3  15 Round". Otherwise it
            // gives "map-sub round text", for example "3-2 15 Round".
            if (stCurrentSelectMap.usSubNo == 0) {
				strMaxLv.AppendFormat("{0}  {1} {2}",stCurrentSelectMap.usMapNo,pUserInfo.iRoundNow,strRound);
			} else {
				strMaxLv.AppendFormat("{0}-{1} {2} {3}",stCurrentSelectMap.usMapNo,stCurrentSelectMap.usSubNo,pUserInfo.iRoundNow,strRound);
			}
			if(stSelectMap.usSubNo == 0) {
				strRound1.AppendFormat("{0}  {1} {2}",stSelectMap.usMapNo,iMaxRound,strRound);
			} else {
				strRound1.AppendFormat("{0}-{1} {2} {3}",stSelectMap.usMapNo,stSelectMap.usSubNo,iMaxRound,strRound);
			}
		}

		EditUILabelText("txt_result01","+ "+InsertComma(iGenGold.ToString()));
		ActiveUI("txt_result01",true,true,2f);
		EditUILabelText("txt_result06",nPrevLevel.ToString());
		ActiveUI("txt_result06",true,true,2.2f);
		EditUILabelText("txt_result04","+ "+InsertComma(iExp.ToString()));
		ActiveUI("txt_result04",true,true,2.4f);
		EditUILabelText("txt_result03",btHunterRank.ToString());
		ActiveUI("txt_result03",true,true,2.8f);
		EditUILabelText("txt_result07",strMaxLv.ToString());
		ActiveUI("txt_result07",true,true,3f);
        EditUILabelText("txt_result08", strRound1.ToString());
        ActiveUI("txt_result08",true,true,3.2f);

        // Lets the level label count from the old level to the character's current level starting
        // at 2.2 s.
        AddEditUILabelTextNumber("txt_result06", 2.2f, 1, nPrevLevel, pUserInfo.pMainCharacter.btLevel, 0);

		
		// Arms UpdateExpBar. The bar starts 2.2 s from now and the follow-up buttons may appear
		// from 3.2 s.
		m_bUpdateExpBar = true;
        m_iDiffLevel = nNextLevel - nPrevLevel;
        m_fExpBarStartTime = Time.time + 2.2f;
        m_fWaitTime = Time.time + 3.2f;
        m_iPrevExp = iGenExp;
        m_iNextExp = pUserInfo.pMainCharacter.iExperience;

        // Gold is added after its label has been filled, so the label shows only the amount earned
        // in this run.
        CSingleton<CClient>.Instance.pUser.pUserInfo.iGold += iGenGold;
        
        // New-record check for infinity maps. The infinity round read after SetClearMap is
        // compared with m_iMaxRound, which was read before it.
        if (stCurrentSelectMap.eType == stMapInfo.e_Type.infinity) {
            int iInfinityRound = 1;
            
            iInfinityRound = pMapControl.GetInfinityRound();
            if(m_iMaxRound < iInfinityRound) {
                ActiveUI("new_record02", true);
                AddImpactUI("new_record02", 0f, 0.5f, 1, 2);
                if(CSingleton<CClient>.Instance.IsSociallocalUserauthenticated()) {
                    CAchieveControl pAchieveControl = (CAchieveControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_ACHIEVE_CONTROL);
                    string strLBID = pAchieveControl.GetRankingID(stRanking.e_Type.infinity, (byte)CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex, 0);
                    if(!string.IsNullOrEmpty(strLBID)) {
                        CSingleton<CClient>.Instance.pUser.pUserInfo.bOnAlarmGoogle = true;
                        CSingleton<CClient>.Instance.pUser.pUserInfo.bOnAlarmLeaderBoard = true;
                        CSingleton<CClient>.Instance.ReportScore(iInfinityRound, strLBID);
                    }
                }
            }
        }
        else
        {
            // Reads progress again after SetClearMap. Any rise in zone, map or round over the
            // snapshot from Start marks a new record.
            ushort usZoneNo = 1, usMapNo = 1, usSubNo = 0;
            int iMaxRoundTemp = 1;
            pMapControl.GetLastZoneRound(ref usZoneNo, ref usMapNo, ref usSubNo, ref iMaxRoundTemp);
            if (m_usZoneNo < usZoneNo || m_usMapNo < usMapNo || m_iMaxRound < iMaxRoundTemp)
            {
                ActiveUI("new_record02", true);
                AddImpactUI("new_record02", 0f, 0.5f, 1, 2);
                if(CSingleton<CClient>.Instance.IsSociallocalUserauthenticated()) {
                    CAchieveControl pAchieveControl = (CAchieveControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_ACHIEVE_CONTROL);
                    
                    string strLBID = pAchieveControl.GetRankingID(stRanking.e_Type.round, (byte)CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex, 0);
                    if(!string.IsNullOrEmpty(strLBID)) {
                        CSingleton<CClient>.Instance.pUser.pUserInfo.bOnAlarmGoogle = true;
                        CSingleton<CClient>.Instance.pUser.pUserInfo.bOnAlarmLeaderBoard = true;
                        // Packs progress into one score. For example, zone 2, map 3 and round 15
                        // give 2000 + 300 + 15 = 2315.
                        CSingleton<CClient>.Instance.ReportScore(usZoneNo * 1000 + usMapNo * 100 + iMaxRoundTemp, strLBID);
                    }
                }
            }
        }
        // Written last so the save holds the clear record, gold, cash and unlocks from above.
        CSingleton<CFileControl>.Instance.SaveFile(false,false);

		ActiveUI("ui_txt_scale", false);
        ActiveUI("txt_help", false);
        EditUILabelText("txt_playTime", SbString(pLangControl.GetText(10000168), " : [" + strMinute + ":" + strSecond + "]"));
    }

    /// <summary>
    /// The ad events are static. Subscribing here and unsubscribing in OnDisable keeps them from
    /// calling into this object once it is disabled or gone.
    /// </summary>
    void OnEnable() {
        Vungle.onAdStartedEvent += onAdStartedEvent;
        Vungle.onAdEndedEvent += onAdEndedEvent;
        Vungle.onAdViewedEvent += onAdViewedEvent;
        Vungle.onCachedAdAvailableEvent += onCachedAdAvailableEvent;
    }
    
    void OnDisable() {
        Vungle.onAdStartedEvent -= onAdStartedEvent;
        Vungle.onAdEndedEvent -= onAdEndedEvent;
        Vungle.onAdViewedEvent -= onAdViewedEvent;
        Vungle.onCachedAdAvailableEvent -= onCachedAdAvailableEvent;
    }
    
    /// <summary>
    /// Runs when the ad starts and clears the waiting popup that GoMovie_Ad opened.
    /// </summary>
    void onAdStartedEvent() {
        EH_btn_popup_empty();
    }
    
    /// <summary>
    /// A finished ad from this provider is reported as type 1. MovieSuccess still checks the 7 s
    /// minimum and the armed flag.
    /// </summary>
    void onAdEndedEvent() {
        MovieSuccess(1);
    }
    
    void onAdViewedEvent(double watched, double length) {
    }
    
    void onCachedAdAvailableEvent() {
    }

    /// <summary>
    /// Escape closes the screenshot panel first, if one is open, and does nothing more.
    /// </summary>
    public void EscProcess() {
        if(IsExistPopUIName("popup_ScreenShot(Clone)")) {
            EH_btn_Close_ScreenShotPanel();
            return;
        }
        if(ExistProcessEscape())
        {
        }
        else
        {
        }
    }
    

	/// <summary>
	/// Per frame, in order: client tick, UI, experience bar, escape key, tap-to-speed-up, level
	/// slide, buttons, and then the chain of reward popups. The popups are spaced out through
	/// m_fWaitTime.
	/// </summary>
	void Update() {
        CSingleton<CClient>.Instance.Update();
        
        UpdateUI();
        UpdateExpBar();

        if(Input.GetKeyDown (KeyCode.Escape)) {
            EscProcess();
        }
        // The first tap during the bar animation sets timeScale to 5. UpdateExpBar sets it back to
        // 1 when the animation ends.
        if (CSingleton<CInput>.Instance.Touch && m_fExpBarStartTime != 0f && !m_bTouch && m_bUpdateExpBar) {
            m_bTouch = true;
            Time.timeScale = 5;
        }

        // Slides lv_image right, by 0.2, 0.4, 0.6 and so on each frame, until it reaches x = -110.
        // It then clamps there and stops.
        if (m_bLevelUp && Time.time - m_fExpBarStartTime > 1f && GetUI("lv_image")) {
            Transform t = GetUI("lv_image").transform;
            Vector3 v = t.localPosition;
            m_fAccel += 0.2f;
            v.x += m_fAccel;
            if (-110 < v.x)
            {
                v.x = -110;
                m_bLevelUp = false;
            }
            t.localPosition = v;
        }

        // Binds the follow-up buttons once, and only when no ending is pending or loading, no
        // popup holds them back, the 3.2 s wait has passed and the experience bar has finished.
        if(!m_bActiveButton && !m_bGoEnding && !m_bEnding && m_bButtonActive && m_fWaitTime < Time.time && !m_bUpdateExpBar) {
            ActiveUI("Btt_reward_back_home", true);
            EditButtonLinkScript("Btt_reward_back_home", this, UIButtonMessage.Trigger.OnClick);
            EditButtonLinkFunction("Btt_reward_back_home", "EH_btn_TryPopupFailYesOrNoMain", UIButtonMessage.Trigger.OnClick);
            ActiveUI("Btt_reward_onemore", true);
            EditButtonLinkScript("Btt_reward_onemore", this, UIButtonMessage.Trigger.OnClick);
            EditButtonLinkFunction("Btt_reward_onemore", "EH_btn_TryPopupFailYesOrNoOneMore", UIButtonMessage.Trigger.OnClick);
            
            CMapControl pMapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
            stMapInfo stCurrentSelectMap = pMapControl.GetMapInfo(CSingleton<CClient>.Instance.pGameMode.iSelectMap);
            // Next is offered only after winning a normal map whose next stage is in the same
            // zone, which matches the checks in EH_btn_TryPopupFailYesOrNoNext.
            if (stCurrentSelectMap.eType == stMapInfo.e_Type.normal && CSingleton<CClient>.Instance.pGameMode.bWin) {
                int iMapIndex = pMapControl.GetNextStageIndex(CSingleton<CClient>.Instance.pGameMode.iSelectMap);
                stMapInfo stMap = pMapControl.GetMapInfo(iMapIndex);
                if (stCurrentSelectMap.usZoneNo == stMap.usZoneNo) {
                    ActiveUI("Btt_next", true);
                    EditButtonLinkScript("Btt_next", this, UIButtonMessage.Trigger.OnClick);
                    EditButtonLinkFunction("Btt_next", "EH_btn_TryPopupFailYesOrNoNext", UIButtonMessage.Trigger.OnClick);
                }
            }

            // View ending is offered on an ending map that was cleared before this run. A first
            // clear instead loads the ending scene automatically at the end of Update.
            if(m_bCleared) {
                if(stCurrentSelectMap.iIndex == 10117 || stCurrentSelectMap.iIndex == 20117) {
                    if (CSingleton<CClient>.Instance.pGameMode.bWin) { 
                        ActiveUI("Btt_view_ending", true);
                        EditButtonLinkScript("Btt_view_ending", this, UIButtonMessage.Trigger.OnClick);
                        EditButtonLinkFunction("Btt_view_ending", "EH_btn_ViewEnding", UIButtonMessage.Trigger.OnClick);
                    }
                }
            }

			m_bActiveButton = true;
            

			// The review and ad buttons depend on map index 10110 being cleared. The review button
			// disappears for good once bFlagReview is set.
			if (pMapControl.CheckStageClear(10110)) {
                if(!CSingleton<CClient>.Instance.pUser.pUserInfo.bFlagReview) {
                    ActiveUI("Btt_review", true);
                    EditButtonLinkScript("Btt_review", this, UIButtonMessage.Trigger.OnClick);
                    EditButtonLinkFunction("Btt_review", "EH_btn_Review", UIButtonMessage.Trigger.OnClick);
                }

                if(CSingleton<CClient>.Instance.pUser.pUserInfo.GetRemineAdPossibleOnTime() < 0 && CSingleton<CClient>.Instance.pUser.pUserInfo.bAdPossibleOnTime) {
                    COptionControl pOptionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
                    if(pOptionControl.CanSelectVideoAds()) {
						ActiveUI("Btt_movie_ad", true);
						EditButtonLinkScript("Btt_movie_ad", this, UIButtonMessage.Trigger.OnClick);
						EditButtonLinkFunction("Btt_movie_ad", "EH_btn_Movie_Ad", UIButtonMessage.Trigger.OnClick);
						
						// Ad reward is 300 plus 100 per hunter rank. For example, rank 4 gives
						// 700. MovieSuccess pays out with the same formula, so the two must stay
						// the same.
						int iReward = 300 + CSingleton<CClient>.Instance.pUser.pUserInfo.pMainCharacter.btHunterRank * 100;
						EditUILabelText("Label_movie_ad_gold", "+" + InsertComma(iReward.ToString()));
                    }
                }
			}
        }

		// Shows the pending relic popup once, after the wait. A relic exists only if one is
		// registered for this map and the grade's integer value is greater than 3.
		if (m_bActiveRelic && m_fWaitTime < Time.time) {
            CSingleton<CClient>.Instance.pUser.pUserInfo.pMainCharacter.bOnAlarmMissionMark = true;

			m_bActiveRelic = false;
			CItemControl pItemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_ITEM_CONTROL);
			int iSelectMapIndex = CSingleton<CClient>.Instance.pGameMode.iSelectMap;
			CLanguageControl pLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);

			if(pItemControl.dicRelicItem.ContainsKey(iSelectMapIndex) && (int)m_eMapResult > 3) {
                m_bRemoveRelic = true;
                string strType = string.Empty;
                string strName = string.Empty;
                string strComment = string.Empty;
                // After a skill-up, the relic text comes from per-character name keys and an icon
                // named from the character index. Otherwise the relic's own icon and texts are
                // used. Index 4 has no name case, so it keeps an empty name.
                if(m_bSkillUp) {
                    string strCharName = string.Empty; 
                    switch (CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex)
                    {
                        case 0: strCharName = pLangControl.GetText(10000023); break;
                        case 1: strCharName = pLangControl.GetText(10000024); break;
                        case 2: strCharName = pLangControl.GetText(10000025); break;
                        case 3: strCharName = pLangControl.GetText(10000172); break;
                        case 5: strCharName = pLangControl.GetText(10000291); break;
                    }
                    strType = SbString("relic_cha_", CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex);
                    strName = SbString(strCharName, " ", pLangControl.GetText(pItemControl.dicRelicItem[iSelectMapIndex][(byte)m_eMapResult].iCodeName));
                    strComment = SbString(strCharName,pLangControl.GetText(pItemControl.dicRelicItem[iSelectMapIndex][(byte)m_eMapResult].iCodeOption));
                } else {
                    strType = pItemControl.dicRelicItem[iSelectMapIndex][(byte)m_eMapResult].strIcon;
                    strName = pLangControl.GetText(pItemControl.dicRelicItem[iSelectMapIndex][(byte)m_eMapResult].iCodeName);
                    strComment = pLangControl.GetText(pItemControl.dicRelicItem[iSelectMapIndex][(byte)m_eMapResult].iCodeOption);
                }

				GameObject goPopup = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/FX/get_relic_set"));
				AddDynamicUI(goPopup.transform,"Anchor");
				// Pushes the wait forward by the popup's tween length. The removal block and the
				// later popups wait until it has played.
				m_fWaitTime = Time.time + GetTweenTime(goPopup.name);
				
				EditUISprite("get_relic_txt",strType);
				ActiveUI("get_relic_star01", true);
				
				// Shows stars by grade: three for SS, two for S, and only the first for any other
				// grade.
				switch(m_eMapResult) {
				case CUserInfo.e_MapResult.SS:
					ActiveUI("get_relic_star02", true);
                    ActiveUI("get_relic_star03", true);
                    break;
				case CUserInfo.e_MapResult.S:
					ActiveUI("get_relic_star02", true);
                    ActiveUI("get_relic_star03", false);
                    break;
				default:
					ActiveUI("get_relic_star02", false);
                    ActiveUI("get_relic_star03", false);
                    break;
				}
				if(pItemControl.dicRelicItem[iSelectMapIndex].ContainsKey((byte)m_eMapResult)) {
					EditUILabelText("txt_get_relic",strName);
					EditUILabelText("txt_get_relic03",strComment);
				}
			}
		}

        // Removes the reward popup when its wait ends. The buttons are released again unless an
        // ending is still pending.
        if(m_bFreiya || m_bRemoveRelic) {
            if(m_fWaitTime < Time.time) {
                m_bRemoveRelic = false;
                RemoveDynamicUI("get_relic_set(Clone)");
                if(!m_bEnding)
                    m_bButtonActive = true;
            }
        }

        // Once no relic popup is on screen, an ending map that added a new character shows the
        // unlock popup with no stars. m_bFreiya makes it appear only once.
        if(!m_bFreiya && !m_bRemoveRelic && m_fWaitTime < Time.time && m_bEnding && !m_bCheckCharacter) {
            // 프레이야 획득
            m_bFreiya = true;

            GameObject goPopup = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/FX/get_relic_set"));
			AddDynamicUI(goPopup.transform,"Anchor");
			m_fWaitTime = Time.time + GetTweenTime(goPopup.name);
            
            EditUISprite("get_relic_txt", SbString("relic_00", m_sStage));
            for(int i=1; i<4; i++) {
                ActiveUI(SbString("get_relic_star0", i), false);
                ActiveUI(SbString("get_relic_starback0", i), false);
            }
            CLanguageControl pLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
            EditUILabelText("txt_get_relic", pLangControl.GetText(10000132));
            EditUILabelText("txt_get_relic02", pLangControl.GetText(10000133));
            ActiveUI("txt_get_relic03", false);
        }

        // Shows the passive-skill popup after any other popup is gone. Setting m_bRemoveRelic lets
        // the removal block above take it down after its tween.
        if(!m_bRemoveRelic && m_fWaitTime < Time.time && m_bPassive) {
            // 캐릭터별 스킬 획득
            m_bPassive = false;

            m_bRemoveRelic = true;
            CCharacterControl pCharacterControl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
            stCharacterInfo stCharacter = pCharacterControl.GetCharacterInfo(CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex);
            if(stCharacter.lstSkillPassive.Count > 0) {
                CSkillControl pSkillControl = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);
                
                stSkillPassive stPassive = pSkillControl.GetSkillPassive(stCharacter.lstSkillPassive[0]);
                if(stPassive.iIndex != 0) {
                    GameObject goPopup = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/FX/get_relic_set"));
                    AddDynamicUI(goPopup.transform,"Anchor");
                    m_fWaitTime = Time.time + GetTweenTime(goPopup.name);

                    EditUISprite("get_relic_txt", stPassive.strIcon);
                    for(int i=1; i<4; i++) {
                        ActiveUI(SbString("get_relic_star0", i), false);
                        ActiveUI(SbString("get_relic_starback0", i), false);
                    }
                    CLanguageControl pLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
                    EditUILabelText("txt_get_relic", pLangControl.GetText(stPassive.iCodeName));
                    EditUILabelText("txt_get_relic03", pLangControl.GetText(stPassive.iCodeComment));
                }
            }
        }

        // Two seconds after the last popup wait, the ending is decided once. A first clear fades
        // out and loads the ending scene, and a repeat clear releases the buttons, where
        // Btt_view_ending is offered.
        if(m_bEnding && m_fWaitTime + 2f < Time.time) {
            m_bEnding = false;
            if(!m_bCleared) {
                AddFadeUI("blackscreen", 0, 0.5f, true);
                m_bGoEnding = true;
                StartCoroutine(LoadScene(CDefine.strSceneEnding, 1f));
            } else {
                m_bButtonActive = true;
            }
        }
	}

    /// <summary>
    /// Store review and video ads take the player out of the app. On resume, the waiting popup is
    /// cleared, and a review also sets bFlagReview and saves it so the review button is not offered
    /// again.
    /// </summary>
    void OnApplicationPause(bool pauseStatus) {
        base.OnApplicationPause(pauseStatus);
        
        if(pauseStatus) {
        } else {
            if(m_eReview == e_Review.review) {
                m_eReview = e_Review.none;
                EH_btn_popup_empty();

                CSingleton<CClient>.Instance.pUser.pUserInfo.bFlagReview = true;
                CSingleton<CFileControl>.Instance.SaveFile(false,false);
            }
            if (m_eReview == e_Review.ad)
            {
                m_eReview = e_Review.none;
                EH_btn_popup_empty();
            }
        }
    }
    
	/// <summary>
	/// Builds the review prompt only if the player has not reviewed yet. The "Review" suffix on the
	/// button names keeps them apart from the result screen's own Btt_review.
	/// </summary>
	bool SetReview() {
        if (CSingleton<CClient>.Instance.pUser.pUserInfo.bFlagReview)
            return false;

        string strIndex = "Review";
        GameObject goPopup = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_review_ok"));
        AddDynamicUI(goPopup.transform, "Anchor", strIndex);
        AddPopupUI(goPopup.transform.name);

        EditButtonLinkScript("Btt_review" + strIndex, this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_review" + strIndex, "EH_btn_Review", UIButtonMessage.Trigger.OnClick);
        EditButtonLinkScript("Btt_cancel" + strIndex, this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_cancel" + strIndex, "EH_btn_Review_Cancel", UIButtonMessage.Trigger.OnClick);
        return true;
    }
    
	/// <summary>
	/// Opens the store page and shows a waiting popup. It sets m_eReview so OnApplicationPause can
	/// record the review when the app resumes, and it hides Btt_review.
	/// </summary>
	void EH_btn_Review() {
        CLanguageControl pLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        Application.OpenURL("market://details?id=com.example.game");
        RemovePopupUI("popup_review_ok");
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(pLangControl.GetText(10006045),this);
		m_eReview = e_Review.review;
        ActiveUI("Btt_review", false);
    }
    
	/// <summary>
	/// Closes the review prompt without setting bFlagReview, so the review button can be offered
	/// again on later results.
	/// </summary>
	void EH_btn_Review_Cancel() {
        RemovePopupUI("popup_review_ok");
        EH_btn_popup_set_ok_OK();
		m_eReview = e_Review.cancel;
    }

	/// <summary>
	/// Shared reward path for both ad providers. It always clears the waiting popup, but pays only
	/// if an ad was armed and more than 7000 ms have passed. For example, an ad closed after 5 s
	/// pays nothing. Clearing m_bStartMovieAd stops a second payout.
	/// </summary>
	void MovieSuccess(int iType) {
		EH_btn_popup_empty();

		TimeSpan diff = DateTime.Now - m_dtStartMovieAd;
		if (m_bStartMovieAd && 7000d < diff.TotalMilliseconds) {
			m_bStartMovieAd = false;
			IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("resultTV_" + iType);
			IgaworksUnityPluginAOS.Adbrix.retention("resultTV_" + iType);
			CSingletonMono<IgaworksADPluginIOS>.newInstance.AdbrixFirstTimeExperience("resultTV_" + iType);
			CSingletonMono<IgaworksADPluginIOS>.newInstance.AdbrixRetention("resultTV_" + iType);
			
			ActiveUI("Btt_movie_ad", false);
			EH_btn_popup_empty();
			
			int iReward = 300 + CSingleton<CClient>.Instance.pUser.pUserInfo.pMainCharacter.btHunterRank * 100;

			string strIndex = "adpop";
			// The reward popup is built only if one with this suffix is not already on screen.
			if(GetUI("popup_Adpop(Clone)" + strIndex) == null) {
				GameObject goPopup = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_Adpop"));
				AddDynamicUI(goPopup.transform,"Anchor", strIndex);
				
				EditButtonLinkScript("Btt_popup_Adpop" + strIndex, this, UIButtonMessage.Trigger.OnClick);
				EditButtonLinkFunction("Btt_popup_Adpop" + strIndex, "RemovePopupUI", UIButtonMessage.Trigger.OnClick);
                
                CLanguageControl pLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
				EditUILabelText("Gold_num" + strIndex,InsertComma(iReward.ToString()) + " " + pLangControl.GetText(10006050));
				AddPopupUI(goPopup.transform.name);
			}
			
			// Restarts the ad cooldown and clears bAdPossibleOnTime, adds the gold and saves, then
			// asks for the next ad to be loaded.
			CSingleton<CClient>.Instance.pUser.pUserInfo.dtAdPossibleOnTime = DateTime.Now;
			CSingleton<CClient>.Instance.pUser.pUserInfo.bAdPossibleOnTime = false;
			CSingleton<CClient>.Instance.pUser.pUserInfo.iGold += iReward;
			
			CSoundControl pSoundControl = (CSoundControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SOUND_CONTROL);
			pSoundControl.Play("fx_Get_item");
			
			CSingleton<CGlobalUI>.Instance.SetMainUI(this);
			
			CSingleton<CFileControl>.Instance.SaveFile(false,false);

            COptionControl pOptionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
            pOptionControl.requestAd();
		}
	}

    /// <summary>
    /// The button only asks for a permission check. Playing the ad goes through the public
    /// GoMovie_Ad.
    /// </summary>
    void EH_btn_Movie_Ad() {
        AndroidManager.Instance.requestCheckPermissionMovie();
    }

    /// <summary>
    /// Plays a rewarded video from the provider chosen in COptionControl. With no provider it only
    /// shows a message. Both providers arm the 7 s timer and set m_eReview to ad, so the waiting
    /// popup is cleared on resume.
    /// </summary>
    public void GoMovie_Ad()
    {

        COptionControl pOptionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
        COptionControl.e_SelectVideoAds eSelectVideoAds = pOptionControl.GetSelectVideoAds();
        switch (eSelectVideoAds)
        {
            case COptionControl.e_SelectVideoAds.none:
                {
                    CSystemMessageControl pSystemMessageControl = (CSystemMessageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL);
                    CLanguageControl pLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
                    pSystemMessageControl.Add(E_SYS_MESSAGE.getItem, 5f, pLangControl.GetText(10000255));
                }
                break;
            case COptionControl.e_SelectVideoAds.unityAds:
                {
                    m_bStartMovieAd = true;
                    m_dtStartMovieAd = DateTime.Now;
                    CLanguageControl pLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
                    CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(pLangControl.GetText(10006045), this);
                    m_eReview = e_Review.ad;
                    
                    UnityEngine.Advertisements.Advertisement.Show("rewardedVideoZone", new UnityEngine.Advertisements.ShowOptions()
                    {
                        pause = false,
                        resultCallback = (UnityEngine.Advertisements.ShowResult result) =>
                        {
                            // A failed show clears the waiting popup and shows a message. Any
                            // other result, including a skip, goes to MovieSuccess with type 0,
                            // where the 7 s rule decides the payout.
                            if (result == UnityEngine.Advertisements.ShowResult.Failed)
                            {
                                EH_btn_popup_empty(); CSystemMessageControl pSystemMessageControl = (CSystemMessageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL);
                                pSystemMessageControl.Add(E_SYS_MESSAGE.getItem, 5f, pLangControl.GetText(10000255));
                            }
                            else
                            {
                                MovieSuccess(0);
                            }
                        }
                    });
                }
                break;
            case COptionControl.e_SelectVideoAds.vungle:
                {
                    m_bStartMovieAd = true;
                    m_dtStartMovieAd = DateTime.Now;
                    CLanguageControl pLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
                    CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(pLangControl.GetText(10006045), this);
                    m_eReview = e_Review.ad;
                    Vungle.playAd();
                }
                break;
        }

    }
    

    /// <summary>
    /// Restarts the same map: it resets the start time used for the next result's timings, the
    /// gameplay scene, experience, map type and hunt counters, then loads the loading scene. A map
    /// index of 0 sends the player to the main scene instead.
    /// </summary>
    void OneMore() {
        CMapControl pMapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        stMapInfo stMap = pMapControl.GetMapInfo(CSingleton<CClient>.Instance.pGameMode.iSelectMap);
        if (stMap.iIndex == 0) {
            StartCoroutine(LoadScene(CDefine.strSceneMain));
            return;
        }

        CSingleton<CClient>.Instance.pGameMode.fStartTime = Time.time;
        CDefine.strSceneGamePlay = stMap.strScene;
        CSingleton<CClient>.Instance.pUser.pUserInfo.ResetExperience();
        CSingleton<CClient>.Instance.pGameMode.SetMapType(stMap.eType, false);
		CSingleton<CClient>.Instance.pGameMode.iSelectMap = CSingleton<CGlobalUI>.Instance.iSelectMap = stMap.iIndex;
        CSingleton<CGlobalUI>.Instance.dicHuntMonster.Clear();
        CSingleton<CGlobalUI>.Instance.SetMainUI(this);
        IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("retry_game_" + CSingleton<CClient>.Instance.pGameMode.iSelectMap);
        IgaworksUnityPluginAOS.Adbrix.retention("retry_game_" + CSingleton<CClient>.Instance.pGameMode.iSelectMap);
        CSingletonMono<IgaworksADPluginIOS>.newInstance.AdbrixFirstTimeExperience("retry_game_" + CSingleton<CClient>.Instance.pGameMode.iSelectMap);
        CSingletonMono<IgaworksADPluginIOS>.newInstance.AdbrixRetention("retry_game_" + CSingleton<CClient>.Instance.pGameMode.iSelectMap);

        Partytrack.sendEvent("retry_game");
        StartCoroutine(LoadScene(CDefine.strSceneLoading));
    }

    /// <summary>
    /// Animates the bar from the old experience to the new, starting at m_fExpBarStartTime, and
    /// clears m_bUpdateExpBar and timeScale when it is done. Without a level-up it fills from the
    /// old fraction to the new one. With level-ups, each whole step of elapsed time plus the old
    /// fraction stands for one level.
    /// </summary>
    void UpdateExpBar() {
        if (!m_bUpdateExpBar)
            return;
        if (Time.time < m_fExpBarStartTime)
            return;

        CUnitControl pUnitControl = (CUnitControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
        short nPrevLevel = pUnitControl.ExpToLevel(m_iPrevExp);
        int iPrevAddExp = pUnitControl.LevelToGainExp(m_iPrevExp);
        int iPrevDiffExp = pUnitControl.LevelNeedExp(nPrevLevel);
        float fPrevPercent = CDefine.CalPercent(iPrevDiffExp, iPrevAddExp);
        short nNextLevel = pUnitControl.ExpToLevel(m_iNextExp);
        int iNextAddExp = pUnitControl.LevelToGainExp(m_iNextExp);
        int iNextDiffExp = pUnitControl.LevelNeedExp(nNextLevel);
        float fNextPercent = CDefine.CalPercent(iNextDiffExp, iNextAddExp);

        // Single-level case: the progress from 0 to 1 is turned into an experience value between
        // the old and new gain. The label and bar show that value, and the animation ends when the
        // progress reaches 1.
        if(m_iDiffLevel == 0) {
            float fPercent = CDefine.CalPercent(fNextPercent - fPrevPercent, Time.time - m_fExpBarStartTime);
            int iTemp = (int)((iNextAddExp - iPrevAddExp) * fPercent) + iPrevAddExp;
            float fResultPercent = CDefine.CalPercent(iPrevDiffExp, iTemp);
            
            EditUILabelText("txt_exp_num", SbString(Mathf.Floor(fResultPercent*1000)/10,"%"));
            EditUISpriteFillAmount("uisprite_exp_bar", fResultPercent);
            
            if(1f <= fPercent) {
                m_bUpdateExpBar = false;
                Time.timeScale = 1;
            }
        } else {
            // Offsetting by the old fraction makes the first level end sooner when the bar was
            // already partly full. For example, with a fraction of 0.7 the step changes to 1 after
            // 0.3 s.
            float fSecond = CDefine.FloorPoint(Time.time + fPrevPercent - m_fExpBarStartTime, 0f);
            int second = (int)(fSecond);
            
            // On each new step the level label shows the old level plus the step, the effect
            // restarts, and a copy of txt_Lv_up plays for 0.8 s.
            if(m_iPrevSecond != second) {
                EditUILabelText("txt_Lv", SbString("레벨. ", (byte)(nPrevLevel + fSecond)));
                AddImpactUI("txt_Lv", 0f, 0.8f, true, false);
                ActiveUI("Fx_01", false);
                ActiveUI("Fx_01", true);
                
                Component c = GetUI("txt_Lv_up");
                if (c != null) {
                    m_goCopytxtLvUp = (GameObject)Instantiate(c.gameObject);
                    m_goCopytxtLvUp.transform.parent = c.gameObject.transform.parent;
                    m_goCopytxtLvUp.transform.localPosition = c.gameObject.transform.localPosition;
                    m_goCopytxtLvUp.transform.localRotation = c.gameObject.transform.localRotation;
                    m_goCopytxtLvUp.transform.localScale = c.gameObject.transform.localScale;
                    m_goCopytxtLvUp.SetActive(true);
                    StartCoroutine(DestroyCopytxtLvUp(0.8f));
                }
            }
            
            
            // Once the step count reaches the levels gained, the final level fills from empty to
            // the new fraction, and the animation ends at full progress.
            if(m_iDiffLevel <= (int)(fSecond)) {
                float fPercent = CDefine.CalPercent(fNextPercent, Time.time + fPrevPercent - m_fExpBarStartTime - fSecond);

                int iTemp = (int)(iNextAddExp * fPercent);
                float fResultPercent = CDefine.CalPercent(iNextDiffExp, iTemp);
                
                EditUILabelText("txt_exp_num", SbString(Mathf.Floor(fResultPercent*1000)/10,"%"));
                EditUISpriteFillAmount("uisprite_exp_bar", fResultPercent);
                EditUISpriteFillAmount("uisprite_next_exp_bar", fNextPercent);
            
                if(1f <= fPercent) {
                    m_bUpdateExpBar = false;
                    Time.timeScale = 1;
                }
            } else if((int)(fSecond) == 0) { 
                float fPercent = CDefine.CalPercent(1, Time.time + fPrevPercent - m_fExpBarStartTime);
                int iTemp = (int)((iPrevDiffExp - iPrevAddExp) * fPercent) + iPrevAddExp;
                float fResultPercent = CDefine.CalPercent(iPrevDiffExp, iTemp);
                
                EditUILabelText("txt_exp_num", SbString(Mathf.Floor(fResultPercent*1000)/10,"%"));
                EditUISpriteFillAmount("uisprite_exp_bar", fResultPercent);
            } else {
                // Middle steps fill each whole level passed, from empty to full, using that
                // level's required experience.
                float fPercent = CDefine.CalPercent(1, Time.time + fPrevPercent - m_fExpBarStartTime - fSecond);
                int iDiffExp = pUnitControl.LevelNeedExp((byte)(nPrevLevel + fSecond));
                int iTemp = (int)(iDiffExp * fPercent);
                float fResultPercent = CDefine.CalPercent(iDiffExp, iTemp);
                

                EditUILabelText("txt_exp_num", SbString(Mathf.Floor(fResultPercent*1000)/10,"%"));
                EditUISpriteFillAmount("uisprite_exp_bar", fResultPercent);
            }
            
            m_iPrevSecond = second;
        }
	}

    /// <summary>
    /// Destroys the stored level-up copy after the delay. The field holds only the newest copy, so
    /// that is the one destroyed.
    /// </summary>
    IEnumerator DestroyCopytxtLvUp(float fDelay) {
        yield return new WaitForSeconds(fDelay);
        Destroy(m_goCopytxtLvUp);
    }
};
