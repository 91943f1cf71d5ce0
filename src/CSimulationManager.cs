/*
 * Runs one play session's game flow on top of the shared CState singleton. LoadFromFile preloads
 * monster and missile models and fills two fields: the preloaded monster list and the sound keys.
 * CreateGame later uses both and then clears them. Update moves units every tick and runs
 * UpdateEventState only on ticks where CState reports EventState equal to NextEventState. Each
 * state branch asks for its successor by calling ChangeEventState and then AddEventStateChangeTime
 * with a time value, stepping through INIT, INTRO and PLAYING, then RESULT to CONTINUE or
 * END_GAME, then NONE.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CSimulationManager : CManager {

	/// <summary>
	/// Guards CreateGame so it does its work once, even though the INIT branch can call it on many
	/// ticks.
	/// </summary>
	private bool m_bCreateGame;
	/// <summary>
	/// Card indices of monsters listed by the map's CalcCountPreMonster in LoadFromFile; CreateGame
	/// spawns and kills each one once, then clears the list.
	/// </summary>
	private List<int> m_lstPreLoadMonster = new List<int>();
	/// <summary>
	/// Filled by CalcCountPreMissile; CreateGame reads only the keys, calling GetAudioSource for
	/// each, then clears the dictionary.
	/// </summary>
	private Dictionary<string,int> m_dicTotalSoundCount = new Dictionary<string, int>();

	public CSimulationManager (CManager.EManagerID eManagerID, float fUpdateTime)
		: base (eManagerID, fUpdateTime)
	{
	}

	public override void OnDestroy(){
	}

	/// <summary>
	/// Puts the flow into INIT with a zero time, so the load-completion checks in UpdateEventState
	/// start on the earliest eligible tick.
	/// </summary>
	public override void Init() {
		CSingleton<CState>.Instance.ChangeEventState(CState.E_EVENT_STATES.ESTATE_INIT);
		CSingleton<CState>.Instance.AddEventStateChangeTime(0f);
	}

	/// <summary>
	/// Yields once before doing any work. The map step must run first, because the missile step
	/// reads m_lstPreLoadMonster as the map step filled it. AddManagerLoadComplete at the end is
	/// what IsManagerLoadComplete later reports to the INIT branch.
	/// </summary>
	public override IEnumerator LoadFromFile()
	{
		yield return null;
		Dictionary<string,int> dicTotalModelCount = new Dictionary<string, int>();
		Dictionary<string,int> dicTotalAfterEffectModelCount = new Dictionary<string, int>();
		List<int> lstWaveIndex = new List<int>();

		CMapManager pMapManager = (CMapManager)Manager (CManager.EManagerID.MI_MAP_MANAGER);
		pMapManager.CalcCountPreMonster(ref dicTotalAfterEffectModelCount, ref dicTotalModelCount, ref m_lstPreLoadMonster, ref lstWaveIndex);
		pMapManager.LoadPreMonster(dicTotalAfterEffectModelCount, dicTotalModelCount);
		// The same dictionary is reused for missile models, so it is emptied here to keep monster
		// model counts out of the missile preload.
		dicTotalModelCount.Clear();

		CMissileManager pMissileManager = (CMissileManager)Manager (CManager.EManagerID.MI_MISSILE_MANAGER);
		pMissileManager.CalcCountPreMissile(ref dicTotalModelCount, ref m_dicTotalSoundCount, m_lstPreLoadMonster);
		pMissileManager.LoadPreMissile(dicTotalModelCount);
		dicTotalModelCount.Clear();

		CGameMain pGameMain = (CGameMain)Manager (CManager.EManagerID.MI_GAME_MAIN);
		pGameMain.AddManagerLoadComplete();
	}
	
	public override void Update()
	{
		// During BOSS_APPEAR only unit shadows are repositioned; in every other state the full
		// position update runs.
		if(CSingleton<CState>.Instance.EventState != CState.E_EVENT_STATES.ESTATE_BOSS_APPEAR) {
			CUnitManager pUnitManager = (CUnitManager)Manager (CManager.EManagerID.MI_UNIT_MANAGER);
			pUnitManager.UpdatePosition ();
		}else{
			CUnitManager pUnitManager = (CUnitManager)Manager (CManager.EManagerID.MI_UNIT_MANAGER);
			pUnitManager.UpdateAllShadowPosition();
		}
		
		if(CSingleton<CState>.Instance.EventState == CSingleton<CState>.Instance.NextEventState)
		{
			UpdateEventState ();
		}
	}
	private void UpdateEventState()
	{
			// BOSS_APPEAR, PLAYING and CONTINUE do nothing here and request no transition from
			// this class.
			switch(CSingleton<CState>.Instance.EventState)
			{
		// Polls on every eligible tick until all four load flags are true. CreateGame may run
		// several times, but only the first call does work. The move to INTRO waits until
		// CGamePlay.fAlpha drops below zero; until then this branch keeps repeating.
		case CState.E_EVENT_STATES.ESTATE_INIT:
		{
			CGameMain pGameMain = (CGameMain)Manager (CManager.EManagerID.MI_GAME_MAIN);

			if(CSingleton<CClient>.Instance.IsLoadDefaultSettingComplete() && CSingleton<CClient>.Instance.IsControlLoadComplete() &&
			   CSingleton<CClient>.Instance.IsFileLoadComplete() && pGameMain.IsManagerLoadComplete()) {
				CreateGame ();

				if(CSingletonMono<CGamePlay>.Instance.fAlpha < 0) {
					CSingleton<CState>.Instance.ChangeEventState(CState.E_EVENT_STATES.ESTATE_INTRO);
					CSingleton<CState>.Instance.AddEventStateChangeTime(0f);
				}
			}
		}
			break;
		// Plays the user unit's opening motion sound, hides the two search controls and moves
		// straight on to PLAYING.
		case CState.E_EVENT_STATES.ESTATE_INTRO:
		{
			CSoundManager pSoundManager = (CSoundManager)Manager (CManager.EManagerID.MI_SOUND_MANAGER);
			CUnitManager pUnitManager = (CUnitManager)Manager (CManager.EManagerID.MI_UNIT_MANAGER);
			pSoundManager.PlayMotionSound(pUnitManager.GetUserUnit ().sCharacterInfo.iIndex, "시작대사", false);

			CUIManager pUIManager = (CUIManager)Manager (CManager.EManagerID.MI_UI_MANAGER);
			pUIManager.pGamePlayUI.ActiveUI("Btt_search", false);
			pUIManager.pGamePlayUI.ActiveUI("select_toggle_search", false);

			CSingleton<CState>.Instance.ChangeEventState(CState.E_EVENT_STATES.ESTATE_PLAYING);
			CSingleton<CState>.Instance.AddEventStateChangeTime(0f);
		}
			break;
		case CState.E_EVENT_STATES.ESTATE_BOSS_APPEAR:
			break;
		case CState.E_EVENT_STATES.ESTATE_PLAYING:
		{
		}
			break;
		// END_GAME is requested first with a time of 2. The continue branch below may then issue a
		// second request for CONTINUE, and in that case the result presentation is skipped.
		case CState.E_EVENT_STATES.ESTATE_RESULT:
		{
			CCameraManager pCameraManager = (CCameraManager)Manager (CManager.EManagerID.MI_CAMERA_MANAGER);
			pCameraManager.SetPlayingCameraView(CCameraManager.e_PlayingCameraView.normal);
	
			CSingleton<CState>.Instance.ChangeEventState(CState.E_EVENT_STATES.ESTATE_END_GAME);
			CSingleton<CState>.Instance.AddEventStateChangeTime(2f);
			

			CUnitManager pUnitManager = (CUnitManager)Manager (CManager.EManagerID.MI_UNIT_MANAGER);
			pUnitManager.AllMonsterMotionStop();

			bool bContinue = false;
			// A continue is offered only on a loss where neither bEnd nor bWin is set, at least
			// one continue remains and cash is above zero. For example, with bLose true,
			// btContinue 1 and iCash 0, no popup appears and the failure presentation runs.
			if(CSingleton<CClient>.Instance.pGameMode.bEnd == false && CSingleton<CClient>.Instance.pGameMode.bWin == false && CSingleton<CClient>.Instance.pGameMode.bLose == true)
			{
				CUIManager pUIManager = (CUIManager)Manager (CManager.EManagerID.MI_UI_MANAGER);
				if(CSingleton<CClient>.Instance.pGameMode.btContinue > 0 && CSingleton<CClient>.Instance.pUser.pUserInfo.iCash > 0){
					bContinue = true;
					CSingleton<CState>.Instance.ChangeEventState(CState.E_EVENT_STATES.ESTATE_CONTINUE);
					CSingleton<CState>.Instance.AddEventStateChangeTime(0f);
					
					pUIManager.pGamePlayUI.PopupContinue();
				}
			}
			if(bContinue == false)
			{
				CSoundControl pSoundControl = (CSoundControl)CSingleton<CClient>.Instance.Control (CControl.EControlID.CI_SOUND_CONTROL);
				// On a win, the user unit plays its Win animation only if it is still alive, while
				// the success sound plays either way.
				if(CSingleton<CClient>.Instance.pGameMode.bWin == true) 
				{
					if(pUnitManager.GetUserUnit ().pUnitInfo.bDied == false) {
						pUnitManager.GetUserUnit ().SetAnimState (CAnimatorController.e_State.Win, false);
					}

					pSoundControl.Play("fx_ui_success");
				}	
				// On a loss, the Lose animation and the fail sound both play only if the user unit
				// has not died.
				if(CSingleton<CClient>.Instance.pGameMode.bLose == true) 
				{
					if(pUnitManager.GetUserUnit ().pUnitInfo.bDied == false) {
						pUnitManager.GetUserUnit ().SetAnimState (CAnimatorController.e_State.Lose, false);

						pSoundControl.Play("fx_ui_fail");
					}
				}
				// The failure screen is chosen unless the result is a clean win. For example, bWin
				// false with bLose false still shows the fail set here, and bWin true with bLose
				// true also takes this path.
				if (CSingleton<CClient>.Instance.pGameMode.bWin == false || CSingleton<CClient>.Instance.pGameMode.bLose == true) 
				{
						Object pResource = ResourceSwitcher.Load("Atlas/grayDot", typeof(Texture2D));
						CSingletonMono<CGamePlay>.Instance.textureBlack = (Texture2D)pResource;
						CSingletonMono<CGamePlay>.Instance.BackTextureColor(Color.gray, CGamePlay.e_BackColorMode.fadeOut);
						
						CUIManager pUIManager = (CUIManager)Manager (CManager.EManagerID.MI_UI_MANAGER);
						pUIManager.Add2DInGameUI("Prefabs/FX/stage_fail_set", UITweener.Style.Once, 0f, false);
				}	
				else 
				{
						// Reached only when bWin is true and bLose is false: the BGM is turned off
						// and the clear effect is added with a time argument of 3.
						pSoundControl.m_bBGMOff = true;
						pSoundControl.StopLastBGM();
						
						CUIManager pUIManager = (CUIManager)Manager (CManager.EManagerID.MI_UI_MANAGER);
						pUIManager.Add2DInGameUI("Prefabs/FX/stage_clear_set", UITweener.Style.Once, 3f, false);

						CMapManager pMapManager = (CMapManager)Manager (CManager.EManagerID.MI_MAP_MANAGER);
						// Records the current map's iCalcOrderZoneMapSubNo in the no-skill list.
						// The Exists check keeps duplicates out. When the social user is
						// authenticated and an achievement ID exists for this character and map,
						// progress is reported as 100 and both alarm flags are set. The no-hit and
						// no-dodge blocks below repeat this pattern with their own list and
						// achievement type.
						if(pUnitManager.GetUserUnit().pPlayerInfo.bNoSkill)
						{
							stMapInfo sMapInfo = pMapManager.sMapInfo;

							if(CSingleton<CClient>.Instance.pUser.pUserInfo.lstNoSkillMapIndex.Exists(delegate(int value) {return sMapInfo.iCalcOrderZoneMapSubNo == value;}) == false)
							{
								CSingleton<CClient>.Instance.pUser.pUserInfo.lstNoSkillMapIndex.Add(sMapInfo.iCalcOrderZoneMapSubNo);
							}

							if(CSingleton<CClient>.Instance.IsSociallocalUserauthenticated()) {			
								CAchieveControl pAchieveControl = (CAchieveControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_ACHIEVE_CONTROL);
								string szAchieveID = pAchieveControl.GetAchieveID(stAchieve.e_Type.noskill, (byte)CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex,
								                                                  sMapInfo.iCalcOrderZoneMapSubNo);
								if(string.IsNullOrEmpty(szAchieveID) == false) 
								{
									CSingleton<CClient>.Instance.pUser.pUserInfo.bOnAlarmGoogle = true;	
									CSingleton<CClient>.Instance.pUser.pUserInfo.bOnAlarmAchieve = true;	
									CSingleton<CClient>.Instance.SocialReportProgress(szAchieveID, 100);
								}
							}
						}

						// Same record-and-report pattern as the no-skill block, using
						// lstNoHitMapIndex and the nohit achievement type.
						if(pUnitManager.GetUserUnit().pPlayerInfo.bNoHit)
						{
							stMapInfo sMapInfo = pMapManager.sMapInfo;

							if(CSingleton<CClient>.Instance.pUser.pUserInfo.lstNoHitMapIndex.Exists(delegate(int value) {return sMapInfo.iCalcOrderZoneMapSubNo == value;}) == false)
							{
								CSingleton<CClient>.Instance.pUser.pUserInfo.lstNoHitMapIndex.Add(sMapInfo.iCalcOrderZoneMapSubNo);
							}

							if(CSingleton<CClient>.Instance.IsSociallocalUserauthenticated()) {			
								CAchieveControl pAchieveControl = (CAchieveControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_ACHIEVE_CONTROL);
								string szAchieveID = pAchieveControl.GetAchieveID(stAchieve.e_Type.nohit, (byte)CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex,
								                                                  sMapInfo.iCalcOrderZoneMapSubNo);
								if(string.IsNullOrEmpty(szAchieveID) == false) 
								{
									CSingleton<CClient>.Instance.pUser.pUserInfo.bOnAlarmGoogle = true;	
									CSingleton<CClient>.Instance.pUser.pUserInfo.bOnAlarmAchieve = true;	
									CSingleton<CClient>.Instance.SocialReportProgress(szAchieveID, 100);
								}
							}
						}

						// Same pattern again, using lstNoDotgeMapIndex and the nodotge achievement
						// type.
						if(pUnitManager.GetUserUnit().pPlayerInfo.bNoDotge)
						{
							stMapInfo sMapInfo = pMapManager.sMapInfo;
							
							if(CSingleton<CClient>.Instance.pUser.pUserInfo.lstNoDotgeMapIndex.Exists(delegate(int value) {return sMapInfo.iCalcOrderZoneMapSubNo == value;}) == false)
							{
								CSingleton<CClient>.Instance.pUser.pUserInfo.lstNoDotgeMapIndex.Add(sMapInfo.iCalcOrderZoneMapSubNo);
							}
						
							if(CSingleton<CClient>.Instance.IsSociallocalUserauthenticated()) {			
								CAchieveControl pAchieveControl = (CAchieveControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_ACHIEVE_CONTROL);
								string szAchieveID = pAchieveControl.GetAchieveID(stAchieve.e_Type.nodotge, (byte)CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex,
								                                                  sMapInfo.iCalcOrderZoneMapSubNo);
								if(string.IsNullOrEmpty(szAchieveID) == false) 
								{
									CSingleton<CClient>.Instance.pUser.pUserInfo.bOnAlarmGoogle = true;	
									CSingleton<CClient>.Instance.pUser.pUserInfo.bOnAlarmAchieve = true;	
									CSingleton<CClient>.Instance.SocialReportProgress(szAchieveID, 100);
								}
							}
						}
				}
			}
		}
			break;
		case CState.E_EVENT_STATES.ESTATE_END_GAME:
		{
			CUIManager pUIManager = (CUIManager)Manager (CManager.EManagerID.MI_UI_MANAGER);
			// The result screen is started as a coroutine on the game-play UI with 1.5 passed in,
			// and the flow parks in NONE.
			pUIManager.pGamePlayUI.StartCoroutine(pUIManager.pGamePlayUI.GoResult(1.5f));

			CSingleton<CState>.Instance.ChangeEventState(CState.E_EVENT_STATES.ESTATE_NONE);
			CSingleton<CState>.Instance.AddEventStateChangeTime(1.5f);
		}
			break;
		case CState.E_EVENT_STATES.ESTATE_CONTINUE:
			break;
		}
	}

	
	/// <summary>
	/// Tops pUnit.lstAfterEffect up to iCount copies of the unit's own visual. The loop starts at
	/// the current count, so repeated calls add only what is missing. For example, with Count 2 and
	/// iCount 5 it adds three copies, and with iCount at or below Count it adds none. Each copy
	/// shares the unit's local scale, gets a _Color alpha of 0.3 and is parked at y = -100.
	/// </summary>
	public void CreateAfterEffect(CUnit pUnit, int iCount)
	{
		CUnitManager pUnitManager = (CUnitManager)Manager (CManager.EManagerID.MI_UNIT_MANAGER);
		CVisualManager pVisualManager = (CVisualManager)Manager (CManager.EManagerID.MI_START_INIT);
		for(int i=pUnit.lstAfterEffect.Count; i<iCount; ++i) {
			CVisual pVisual = pVisualManager.AddNotUseVisual(pUnit.pVisual.strPath, true, Vector3.zero, Quaternion.identity);
			pVisual.pTransform.parent = pUnitManager.goModelPlayer.transform;
			pVisual.pTransform.localScale = pUnit.pVisual.pTransform.localScale;
			
			pUnit.lstAfterEffect.Add(new CTriggerAfterEffect.cAfterEffect(pVisual, pVisual.pAnimator));
			
			pVisualManager.SetSkinnedMeshTextureAlpha(pVisual.sVisualIndex, "_Color", 0.3f);
			
			pVisualManager.SetLocalPosition(pVisual.sVisualIndex, new Vector3(0, -100, 0));
		}
	}


	/// <summary>
	/// Builds the session once: creates units for all users, rebuilds their equipped skills, sets
	/// up the camera and resets the game mode. It then warms up caches by spawning and killing each
	/// preloaded monster with FX switched off, and finally resets the state those warm-up kills
	/// touched.
	/// </summary>
	private void CreateGame()
	{
		if(m_bCreateGame) {
			return;
		}
		//----- create -----
		m_bCreateGame = true;

		//----- event message comment -----
		CEventControl pEventControl = (CEventControl)CSingleton<CClient>.Instance.Control (CControl.EControlID.CI_EVENT_CONTROL);
		pEventControl.DestroyMessageProcessCommentList();

		CCharacterControl pCharacterControl = (CCharacterControl)CSingleton<CClient>.Instance.Control (CControl.EControlID.CI_CHARACTER_CONTROL);
		CSkillControl pSkillControl = (CSkillControl)CSingleton<CClient>.Instance.Control (CControl.EControlID.CI_SKILL_CONTROL);
		CUserControl pUserControl = (CUserControl)CSingleton<CClient>.Instance.Control (CControl.EControlID.CI_USER_CONTROL);

		CUIManager pUIManager = (CUIManager)Manager (CManager.EManagerID.MI_UI_MANAGER);
		pUIManager.pGamePlayUI.ActiveUI("team_hp_bar", false);

		CUnitManager pUnitManager = (CUnitManager)Manager (CManager.EManagerID.MI_UNIT_MANAGER);
		CUser pUser = null;
		// Every non-null user in dicUser gets a unit, a skill comment entry, cleared hit and kill
		// counters and a freshly built equipped-skill list.
		foreach(long value in pUserControl.dicUser.Keys)
		{
			pUser = pUserControl.dicUser[value];
			if(pUser == null) {
				continue;
			}

			pUnitManager.CreateUser (pUser.pUserInfo.GetMainPlayer(), pUser.lUserSeq, pUser.pUserInfo.iCharacterIndex, pUser.pUserInfo.btCharacterSkin);
			
			stCharacterInfo sCharacterInfo = pCharacterControl.GetCharacterInfo (pUser.pUserInfo.iCharacterIndex);
			CUnit pUnit = pUnitManager.GetUnit (pUser.lUserSeq);
			CCharacter pCharacter = pUnit.pUser.pUserInfo.GetCharacter (pUnit.sCharacterInfo.iIndex);
			
			pEventControl.AddSelectComment ((int)pEventControl.CommentTypeToIndex(stCommentInfo.e_Type.skill), 0, pUnit);

			pUnit.pPlayerInfo.ClearHitCount();
			pUnit.pPlayerInfo.ClearKillPoint();

			//===== skill =====
			pUnit.pPlayerInfo.lstEquipSkill.Clear ();
			// The slot number is the position in lstSkillActive. Entries whose skill info has
			// iIndex 0 are skipped, but the slot still advances, so slots can have gaps. A skill
			// level past the end of lstLevel falls back to level 0; for example, level 3 with
			// three level entries uses entry 0.
			for (byte i=0; i<sCharacterInfo.lstSkillActive.Count; ++i) {
				stSkillInfo sSkillInfo = pSkillControl.GetSkillInfo(sCharacterInfo.lstSkillActive [i]);
				if(sSkillInfo.iIndex == 0) {
					continue;
				}
				byte iSkillLevel = pCharacter.GetSkillLevel(sSkillInfo.iIndex);
				if(sSkillInfo.lstLevel.Count <= iSkillLevel) {
					iSkillLevel = 0;
				}
				CPlayerInfo.cEquipSkill pEquipSkill = new CPlayerInfo.cEquipSkill();
				pEquipSkill.iIndex = sSkillInfo.iIndex;
				pEquipSkill.btSlot = i;
				pEquipSkill.fSkillGage = 0;
				pEquipSkill.btChargeCount = 0;
				pEquipSkill.btChargeMax = sSkillInfo.lstLevel [iSkillLevel].btChargeMax;
				pEquipSkill.bChargeUseAll = sSkillInfo.bChargeUseAll;
				pEquipSkill.btActiveLevel = sSkillInfo.btActiveLevel;
				pEquipSkill.bInactiveEvade = sSkillInfo.bInactiveEvade;
				// Cooldown is shortened by the sum of the unit's and the character's reduction
				// fractions. For example, a cool time of 10 with reductions of 0.1 and 0.05 gives
				// 10 - 10 × 0.15 = 8.5.
				pEquipSkill.fMaxSkillGage = sSkillInfo.fCoolTime - (sSkillInfo.fCoolTime * (pUnit.pPlayerInfo.fSkillCoolTimeReduce + (pUser.pUserInfo.pMainCharacter.SkillCoolTimeReduce (sSkillInfo.iIndex))));
				// Dictionary.Add throws on a repeated key, so each option in lstOption must appear
				// only once.
				for (byte j=0; j<sSkillInfo.lstOption.Count; ++j) {
					pEquipSkill.dicOption.Add (sSkillInfo.lstOption[j], pUser.pUserInfo.pMainCharacter.GetOptionLevel (sSkillInfo.iIndex, sSkillInfo.lstOption[j]));
				}
				pUnit.pPlayerInfo.lstEquipSkill.Add(pEquipSkill);
			}
		}
		pEventControl.ClearMessageProcessCommentList();

		CSingleton<CClient>.Instance.pUser.pUserInfo.iRoundNow = 1;

		CCameraManager pCameraManager = (CCameraManager)Manager (CManager.EManagerID.MI_CAMERA_MANAGER);
		// The camera follows the scene object named CameraTarget and the user unit's transform, so
		// the user unit must already exist from the loop above.
		pCameraManager.pSoldierCamera.target = (Transform)GameObject.Find ("CameraTarget").GetComponent (typeof(Transform));
		pCameraManager.pSoldierCamera.soldier = pUnitManager.GetUserUnit().pVisual.pTransform;
		pCameraManager.pSoldierCamera.mainCamera = pCameraManager.GetCamera(CCameraManager.E_CAMERA.CAMERA_MAIN);
		pCameraManager.pSoldierCamera.Start ();

		CSingleton<CClient>.Instance.pGameMode.ClearMode ();

		CSoundControl pSoundControl = (CSoundControl)CSingleton<CClient>.Instance.Control (CControl.EControlID.CI_SOUND_CONTROL);
		pSoundControl.strGamePlayBGM = string.Empty;

		COptionControl pOptionControl = (COptionControl)CSingleton<CClient>.Instance.Control (CControl.EControlID.CI_OPTION_CONTROL);
		// FX are switched off for the sound warm-up and the monster warm-up, and the previous
		// setting is restored near the end.
		COptionControl.E_FX ePrevFx = pOptionControl.eFx;
		pOptionControl.eFx = COptionControl.E_FX.FX_OFF;
		pOptionControl.SetFX ();
		foreach(string szSoundKey in m_dicTotalSoundCount.Keys) {
			pSoundControl.GetAudioSource(szSoundKey);
		}
		m_dicTotalSoundCount.Clear();
		pUnitManager.lackProcess ();

		CCardControl pCardControl = (CCardControl)CSingleton<CClient>.Instance.Control (CControl.EControlID.CI_CARD_CONTROL);
		CMapManager pMapManager = (CMapManager)Manager (CManager.EManagerID.MI_MAP_MANAGER);
		CItemManager pItemManager = (CItemManager)Manager (CManager.EManagerID.MI_ITEM_MANAGER);
		CUnit pUserUnit = pUnitManager.GetUserUnit();
		string szFirstRegen = pMapManager.GetFirstRegen ();
		// Each preloaded monster is created at the first regen point with unit scale. It takes one
		// damage pass and one die pass from the user unit with its die motion disabled, and is
		// then removed, which exercises those paths before play starts.
		for (int i=0; i<m_lstPreLoadMonster.Count; ++i) {
			stCardInfo sCardInfo = pCardControl.GetCardInfo (m_lstPreLoadMonster[i]);
			// CDefine.v3Temp is a shared static vector, so it is reset to (1, 1, 1) before each
			// CreateMonster call.
			CDefine.v3Temp.x = CDefine.v3Temp.y = CDefine.v3Temp.z = 1f;
			CUnit pUnit = pUnitManager.CreateMonster (0, 0, sCardInfo.iIndex, szFirstRegen, CDefine.v3Temp, 0f);
			if(pUnit != null)
			{
				pUnitManager.DamageProcess (pUserUnit, pUnit, Vector3.zero, 1f, true, CCollisionProcess.e_CollisionPart.BODY, 0f, 0f, 0, 0, 1f, CInput.e_AutoFire.none, stMissileInfo.e_damageType.NONE);
				pUnitManager.DieProcess (pUserUnit, pUnit, false);
				if(pUnit != null)
				{
					if(pUnit.GetAnimatorMonster() != null)
						pUnit.GetAnimatorMonster().SetDoDieMotion(false);
					pUnitManager.RemoveUnit (pUnit.iIndex, true);
				}
			}
		}
		// Resets the list, map actions, reserved monsters, dropped items, boss HP bar, hunt
		// tallies, the user's hit and kill counters and map counts, so whatever the warm-up kills
		// changed does not carry into play.
		m_lstPreLoadMonster.Clear ();
		pMapManager.ClearAction ();
		pUnitManager.ClearReserveCreateMonster ();
		pItemManager.ClearDropItem ();

		pUIManager.pGamePlayUI.ActiveUI("play_bossHP(Clone)boss", false);
		CSingleton<CGlobalUI>.Instance.dicHuntMonster.Clear ();

		pUserUnit.pPlayerInfo.ClearHitCount ();
		pUserUnit.pPlayerInfo.ClearKillPoint ();
		pMapManager.ClearAllCount ();

		pOptionControl.eFx = ePrevFx;
		pOptionControl.SetFX ();

		pUnitManager.m_bPreLoadDamageProcess = false;
	}
}
