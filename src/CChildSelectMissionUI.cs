/*
 * Builds a stage-selection popup with one panel per difficulty set, keeps it in step with the
 * chosen difficulty tab, and starts the chosen stage. Start calls InitScroll, which builds the
 * popup the first time it opens. It loads numbered stage-set prefabs until one fails to load,
 * decides per stage whether its button opens, and wires each open button to EH_btn_GoPlayReady
 * with its map key. The tab buttons pass 1, 2 or 3 to EH_btn_MapSelectZone, which sets the global
 * difficulty to that value minus one, moves the player character onto a stage button, shows only
 * the matching panel, reveals a newly unlocked hidden stage and highlights the tab. The same
 * number is used as set index, zone number and difficulty plus one throughout.
 */
using System;
using UnityEngine;

public class CChildSelectMissionUI : CChildUI
{
	/// <summary>
	/// Fallback zone number that InitScroll may overwrite while no zone is selected globally.
	/// </summary>
	private ushort m_usLastClearZone = 1;

	/// <summary>
	/// Taken from CheckOpenStage when the popup is built. CheckHiddenStage reads it once before its
	/// loop and clears it after a reveal, so only its first revealing call does anything.
	/// </summary>
	private bool m_bOpenStage;

	/// <summary>
	/// Counts stage-set prefabs that loaded, including sets already present in the UI.
	/// </summary>
	private int m_iZoneCount;

	private int m_iSelectIndex;

	/// <summary>
	/// Player character object, found by name in Start; it may be null if no object matches.
	/// </summary>
	private GameObject goPlayer;

	public CChildSelectMissionUI()
	{
	}

	/// <summary>
	/// The character is detached from the UI hierarchy before this component goes away. If Start
	/// did not find it by name, the first CAnimatorUser under the UI root is used instead, and
	/// inactive objects are searched too.
	/// </summary>
	private void OnDestroy()
	{
		if (CSingleton<CClient>.Instance.pUser == null || CSingleton<CClient>.Instance.pUser.pUserInfo == null)
		{
			return;
		}
		if (this.goPlayer != null)
		{
			this.goPlayer.transform.parent = null;
		}
		else if (this.m_CUI != null && this.m_CUI.m_goUIRoot != null)
		{
			CAnimatorUser[] componentsInChildren = this.m_CUI.m_goUIRoot.transform.GetComponentsInChildren<CAnimatorUser>(true);
			if (componentsInChildren != null && componentsInChildren.Length > 0)
			{
				this.goPlayer = componentsInChildren[0].gameObject;
				this.goPlayer.transform.parent = null;
			}
		}
		CSingleton<CGlobalUI>.Instance.bReDrawCharacterPosition = true;
	}

	private void Awake()
	{
	}

	/// <summary>
	/// The popup is built before the character lookup. The name is composed from the user sequence,
	/// "c" and the character index, so a rename on either side leaves goPlayer null and stops
	/// ProcMapSelectZone from moving it.
	/// </summary>
	private void Start()
	{
		this.InitClearMapList();
		CSingleton<CGlobalUI>.Instance.bReDrawCharacterPosition = true;
		this.goPlayer = GameObject.Find(this.m_CUI.SbString(new object[]
		{
			CSingleton<CClient>.Instance.pUser.lUserSeq,
			"c",
			CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex
		}));
	}

	public override bool Escape()
	{
		return false;
	}

	private void Update()
	{
	}

	private void InitClearMapList()
	{
		this.InitScroll(0f);
	}

	/// <summary>
	/// data is the clicked button object and its stored OnClick value is a map key. The method
	/// returns without effect when no value is stored or GetMapInfo gives iIndex 0. Otherwise it
	/// records the start time and the target scene, resets experience, remembers the map, sets the
	/// map type and clears the hunt tally before loading.
	/// </summary>
	private void EH_btn_GoPlayReady(object data)
	{
		if (this.m_CUI.GetUIData(((GameObject)data).name, UIButtonMessage.Trigger.OnClick) == null)
		{
			return;
		}
		int iSelectMap = (int)this.m_CUI.GetUIData(((GameObject)data).name, UIButtonMessage.Trigger.OnClick);
		this.m_iSelectIndex = iSelectMap;
		CMapControl cMapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
		stMapInfo mapInfo = cMapControl.GetMapInfo(iSelectMap);
		if (mapInfo.iIndex == 0)
		{
			return;
		}
		CSingleton<CClient>.Instance.pGameMode.fStartTime = Time.time;
		CDefine.strSceneGamePlay = mapInfo.strScene;
		CSingleton<CClient>.Instance.pUser.pUserInfo.ResetExperience();
		CSingleton<CClient>.Instance.pUser.pUserInfo.SetLastSelectMap(mapInfo);
		CSingleton<CGlobalUI>.Instance.iSelectMap = CSingleton<CClient>.Instance.pGameMode.iSelectMap = this.m_iSelectIndex;
		CSingleton<CClient>.Instance.pGameMode.SetMapType(mapInfo.eType, false);
		CSingleton<CGlobalUI>.Instance.dicHuntMonster.Clear();
		CSingleton<CGlobalUI>.Instance.SetMainUI(this.m_CUI);
		// Analytics events carry the selected map key, so key 99 yields "try_game_99".
		IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("try_game_" + CSingleton<CClient>.Instance.pGameMode.iSelectMap);
		IgaworksUnityPluginAOS.Adbrix.retention("try_game_" + CSingleton<CClient>.Instance.pGameMode.iSelectMap);
		CSingletonMono<IgaworksADPluginIOS>.newInstance.AdbrixFirstTimeExperience("try_game_" + CSingleton<CClient>.Instance.pGameMode.iSelectMap);
		CSingletonMono<IgaworksADPluginIOS>.newInstance.AdbrixRetention("try_game_" + CSingleton<CClient>.Instance.pGameMode.iSelectMap);
		Partytrack.sendEvent("try_game");
		// The loading scene is loaded here, not the stage's own scene, which was stored in
		// CDefine.strSceneGamePlay above.
		base.StartCoroutine(this.m_CUI.LoadScene(CDefine.strSceneLoading, 0f));
	}

	private void InitScroll(float fDelay)
	{
		CMapControl cMapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
		foreach (int current in cMapControl.dicMapInfo.Keys)
		{
			// A zone is picked only when none is selected. The last stage in dictionary order
			// cleared at S or better sets the zone, and it stays 1 when nothing qualifies.
			if (CSingleton<CGlobalUI>.Instance.usSelectZone == 0)
			{
				if (cMapControl.dicClearMapInfo.ContainsKey(current))
				{
					CUserInfo.e_MapResult eMapResult = cMapControl.dicClearMapInfo[current].eMapResult;
					if (eMapResult >= CUserInfo.e_MapResult.S)
					{
						this.m_usLastClearZone = cMapControl.dicMapInfo[current].usZoneNo;
					}
				}
				CSingleton<CGlobalUI>.Instance.usSelectZone = this.m_usLastClearZone;
			}
		}
		// Both values are computed once, before building, and shared by every stage decision
		// below.
		stMapInfo lastClearMapInfo = cMapControl.GetLastClearMapInfo();
		bool bHardZoneClear = cMapControl.CheckClearZone(CGlobalUI.E_DIFFICULT.hard);
		// The popup is built only when it is absent. Later calls, such as the one from
		// EH_btn_SetMapArea, skip straight to the tab wiring at the end.
		if (this.m_CUI.GetUI("demong_map_select_set(Clone)") == null)
		{
			GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/demong_ui/demong_map_select_set"));
			GameObject goSet = null;
			this.m_CUI.AddDynamicUI(gameObject.transform, "Anchor", string.Empty);
			this.m_CUI.AddPopupUI(gameObject.name, CChildUI.EChildID.selectMission);
			if (this.m_CUI.GetUI("demong_map_select_tab_set(Clone)") == null)
			{
				gameObject = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/demong_ui/demong_map_select_tab_set"));
				this.m_CUI.AddDynamicUI(gameObject.transform, "demong_map_select_set(Clone)", string.Empty);
			}
			this.m_bOpenStage = cMapControl.CheckOpenStage();
			int iLastClearOrder = lastClearMapInfo.iCalcOrderZoneMapSubNo;
			// Start stage of zone 2, the first stage of the second tier, which a hard-zone clear
			// also unlocks below.
			stMapInfo zoneStartStage = cMapControl.GetZoneStartStage(2);
			int iSet = 0;
			// gameObject is non-null after the instantiation above, so the loop starts. It tries
			// set 1, 2, 3 and so on, and breaks at the first missing prefab; with three prefabs it
			// stops when set 4 fails.
			while (gameObject != null)
			{
				iSet++;
				gameObject = (GameObject)ResourceSwitcher.Load(this.m_CUI.SbString(new object[]
				{
					"Prefabs/demong_ui/demong_stage",
					iSet,
					"_set"
				}));
				if (gameObject == null)
				{
					break;
				}
				if (this.m_CUI.GetUI(this.m_CUI.SbString(new object[]
				{
					"demong_stage",
					iSet,
					"_set",
					iSet
				})) == null)
				{
					goSet = (GameObject)UnityEngine.Object.Instantiate(gameObject);
					this.m_CUI.AddDynamicUI(goSet.transform, "map_select_list_Panel", iSet.ToString());
					this.m_CUI.SetLocalPosition(this.m_CUI.SbString(new object[]
					{
						"demong_stage",
						iSet,
						"_set",
						iSet
					}), Vector3.zero, null);
					foreach (int current2 in cMapControl.dicMapInfo.Keys)
					{
						stMapInfo stMapInfo = cMapControl.dicMapInfo[current2];
						if (stMapInfo.iIndex != 0)
						{
							// A set holds only stages whose difficulty value equals the set number
							// minus one, so set 1 holds value 0.
							if ((int)stMapInfo.eDifficult == iSet - 1)
							{
								ushort usZoneNo = stMapInfo.usZoneNo;
								// Stages at or before the last cleared stage in calculated order
								// count as reached.
								bool bByOrder = iLastClearOrder >= stMapInfo.iCalcOrderZoneMapSubNo;
								bool bConditionClear = false;
								// A stage with a condition only has its button shown when the
								// condition stage is cleared, when it is reached by order, or when
								// its whole difficulty zone is cleared.
								if (stMapInfo.iCondition > 0)
								{
									bConditionClear = cMapControl.CheckStageClear(stMapInfo.iCondition);
									this.m_CUI.ActiveUI(this.m_CUI.SbString(new object[]
									{
										"Btt_mission",
										stMapInfo.usMapNo,
										"_",
										stMapInfo.usSubNo,
										usZoneNo
									}), bConditionClear || bByOrder || cMapControl.CheckClearZone(stMapInfo.eDifficult), true);
								}
								bool bOpen = false;
								bool bOpenMapClear = false;
								if (stMapInfo.iOpenMap > 0)
								{
									bOpenMapClear = cMapControl.CheckStageClear(stMapInfo.iOpenMap);
								}
								// Rules are tried in order. Order, condition or open-map clears
								// open the stage. Otherwise a hard-zone clear opens every normal
								// stage and the first hard stage. Failing that, only the stage
								// directly after the last cleared one opens, and only if that
								// stage counts as cleared.
								if (bByOrder || bConditionClear || bOpenMapClear)
								{
									bOpen = true;
								}
								else
								{
									bool bByHardZone = bHardZoneClear && ((stMapInfo.eDifficult == CGlobalUI.E_DIFFICULT.normal) || (stMapInfo.eDifficult == CGlobalUI.E_DIFFICULT.hard && stMapInfo.iIndex == zoneStartStage.iIndex));
									if (bByHardZone)
									{
										bOpen = true;
									}
									else if (cMapControl.CheckStageClear(lastClearMapInfo.iIndex))
									{
										int nextStageIndex = cMapControl.GetNextStageIndex(lastClearMapInfo.iIndex);
										if (stMapInfo.iIndex == nextStageIndex)
										{
											bOpen = true;
										}
									}
								}
								this.m_CUI.ActiveUI(this.m_CUI.SbString(new object[]
								{
									"txt_clear",
									stMapInfo.usMapNo,
									"_",
									stMapInfo.usSubNo,
									usZoneNo
								}), cMapControl.CheckStageClear(stMapInfo.iIndex), true);
								string strButton = this.m_CUI.SbString(new object[]
								{
									"Btt_mission",
									stMapInfo.usMapNo,
									"_",
									stMapInfo.usSubNo,
									usZoneNo
								});
								// Closed buttons are disabled and get no handler or map key, so
								// EH_btn_GoPlayReady never sees them.
								this.m_CUI.SetUIButtonEnabled(strButton, bOpen, true);
								if (bOpen)
								{
									this.m_CUI.EditButtonLinkScript(strButton, this, UIButtonMessage.Trigger.OnClick);
									this.m_CUI.EditButtonLinkFunction(strButton, "EH_btn_GoPlayReady", UIButtonMessage.Trigger.OnClick);
									this.m_CUI.SetUIData(strButton, current2, UIButtonMessage.Trigger.OnClick);
								}
							}
						}
					}
					// Set 3 has an extra button carrying the fixed key 99, which starts play only
					// if GetMapInfo(99) has a nonzero iIndex.
					if (iSet == 3)
					{
						this.m_CUI.EditButtonLinkScript("Btt_mission0_03", this, UIButtonMessage.Trigger.OnClick);
						this.m_CUI.EditButtonLinkFunction("Btt_mission0_03", "EH_btn_GoPlayReady", UIButtonMessage.Trigger.OnClick);
						this.m_CUI.SetUIData("Btt_mission0_03", 99, UIButtonMessage.Trigger.OnClick);
					}
					// Only the set whose number equals the current difficulty plus one stays
					// active.
					this.m_CUI.ActiveUI(this.m_CUI.SbString(new object[]
					{
						"demong_stage",
						iSet,
						"_set(Clone)",
						iSet
					}), iSet == (int)(CSingleton<CGlobalUI>.Instance.eDifficult + 1), false);
				}
				this.m_iZoneCount++;
			}
		}
		// Tab wiring reruns on every call. Hard is enabled once this character has cleared the
		// normal zone or the hard zone is already cleared, and hell once this character has
		// cleared the hard zone.
		int iCharacterIndex = CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex;
		this.m_CUI.EditButtonLinkScript("Btt_map_select_close", this.m_CUI, UIButtonMessage.Trigger.OnClick);
		this.m_CUI.EditButtonLinkFunction("Btt_map_select_close", "RemovePopupUI", UIButtonMessage.Trigger.OnClick);
		this.m_CUI.EditButtonLinkScript("Btt_normal", this, UIButtonMessage.Trigger.OnClick);
		this.m_CUI.EditButtonLinkFunction("Btt_normal", "EH_btn_MapSelectZone", UIButtonMessage.Trigger.OnClick);
		this.m_CUI.SetUIData("Btt_normal", (ushort)1, UIButtonMessage.Trigger.OnClick);
		this.m_CUI.EditButtonLinkScript("Btt_hard", this, UIButtonMessage.Trigger.OnClick);
		this.m_CUI.EditButtonLinkFunction("Btt_hard", "EH_btn_MapSelectZone", UIButtonMessage.Trigger.OnClick);
		this.m_CUI.SetUIData("Btt_hard", (ushort)2, UIButtonMessage.Trigger.OnClick);
		this.m_CUI.SetUIButtonEnabled("Btt_hard", cMapControl.CheckClearZoneCharacter(CGlobalUI.E_DIFFICULT.normal, iCharacterIndex) || bHardZoneClear, true);
		this.m_CUI.EditButtonLinkScript("Btt_hell", this, UIButtonMessage.Trigger.OnClick);
		this.m_CUI.EditButtonLinkFunction("Btt_hell", "EH_btn_MapSelectZone", UIButtonMessage.Trigger.OnClick);
		this.m_CUI.SetUIData("Btt_hell", (ushort)3, UIButtonMessage.Trigger.OnClick);
		this.m_CUI.SetUIButtonEnabled("Btt_hell", cMapControl.CheckClearZoneCharacter(CGlobalUI.E_DIFFICULT.hard, iCharacterIndex), true);
		// ProcMapSelectZone is not called here, so the character is not placed until a tab is
		// clicked.
		ushort usDifficultSet = (ushort)(CSingleton<CGlobalUI>.Instance.eDifficult + 1);
		this.CheckHiddenStage(usDifficultSet);
		this.SetSelectedButton(usDifficultSet);
	}

	/// <summary>
	/// The zone is the part of the button name after "Btt_stage", so "Btt_stage2" gives 2;
	/// ushort.Parse throws on a non-numeric suffix. With the popup already built and a zone already
	/// set, InitScroll only rewires the tabs.
	/// </summary>
	private void EH_btn_SetMapArea(object data)
	{
		string strZone = ((GameObject)data).name.Substring("Btt_stage".Length, ((GameObject)data).name.Length - "Btt_stage".Length);
		if (CSingleton<CGlobalUI>.Instance.usSelectZone != ushort.Parse(strZone))
		{
			CSingleton<CGlobalUI>.Instance.usSelectZone = ushort.Parse(strZone);
			this.InitScroll(0f);
		}
	}

	/// <summary>
	/// The stored value is the ushort 1, 2 or 3 set in InitScroll. ProcMapSelectZone runs first so
	/// the global difficulty is updated before the hidden-stage check and highlight.
	/// </summary>
	private void EH_btn_MapSelectZone(object data)
	{
		if (this.m_CUI.GetUIData(((GameObject)data).name, UIButtonMessage.Trigger.OnClick) != null)
		{
			ushort usZone = (ushort)this.m_CUI.GetUIData(((GameObject)data).name, UIButtonMessage.Trigger.OnClick);
			this.ProcMapSelectZone(usZone);
			this.CheckHiddenStage(usZone);
			this.SetSelectedButton(usZone);
		}
	}

	/// <summary>
	/// Hidden stages are ones with a condition. A stage in the given zone is revealed when it is
	/// not yet cleared but its condition stage is, with an effect shown, its background, mark and
	/// text faded, and its opening saved to file. Because the flag is only checked before the loop,
	/// every match in that one call is revealed.
	/// </summary>
	private void CheckHiddenStage(ushort usZone)
	{
		CMapControl cMapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
		if (this.m_bOpenStage)
		{
			foreach (int current in cMapControl.dicMapInfo.Keys)
			{
				if (cMapControl.dicMapInfo[current].iCondition > 0)
				{
					if (cMapControl.dicMapInfo[current].usZoneNo == usZone)
					{
						if (!cMapControl.dicClearMapInfo.ContainsKey(current))
						{
							if (cMapControl.dicClearMapInfo.ContainsKey(cMapControl.dicMapInfo[current].iCondition))
							{
								stMapInfo stMapInfo = cMapControl.dicMapInfo[current];
								this.m_CUI.ActiveUI(this.m_CUI.SbString(new object[]
								{
									"eff_mission",
									stMapInfo.usMapNo,
									"_",
									stMapInfo.usSubNo,
									usZone
								}), true, true);
								this.m_CUI.AddFadeUI(this.m_CUI.SbString(new object[]
								{
									"mission_bg",
									stMapInfo.usMapNo,
									"_",
									stMapInfo.usSubNo,
									usZone
								}), 0.5f, 1f, true);
								this.m_CUI.AddFadeUI(this.m_CUI.SbString(new object[]
								{
									"mission_mark",
									stMapInfo.usMapNo,
									"_",
									stMapInfo.usSubNo,
									usZone
								}), 0.5f, 1f, true);
								this.m_CUI.AddFadeUI(this.m_CUI.SbString(new object[]
								{
									"txt_mission",
									stMapInfo.usMapNo,
									"_",
									stMapInfo.usSubNo,
									usZone
								}), 0.5f, 1f, true);
								cMapControl.SaveOpenStage(stMapInfo.iIndex);
								CSingleton<CFileControl>.Instance.SaveFile(false, false);
								this.m_bOpenStage = false;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// usZone 2 sets the difficulty value to 1. The target button is the zone's start stage unless
	/// the user has a remembered map for that zone, and the chosen stage is recorded for the
	/// current character either way.
	/// </summary>
	private void ProcMapSelectZone(ushort usZone)
	{
		CMapControl cMapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
		CSingleton<CGlobalUI>.Instance.eDifficult = (CGlobalUI.E_DIFFICULT)(usZone - 1);
		stMapInfo zoneStartStage = cMapControl.GetZoneStartStage(usZone);
		string strButton = this.m_CUI.SbString(new object[]
		{
			"Btt_mission",
			zoneStartStage.usMapNo,
			"_",
			zoneStartStage.usSubNo,
			zoneStartStage.usZoneNo
		});
		int lastSelectMap = CSingleton<CClient>.Instance.pUser.pUserInfo.GetLastSelectMap(usZone);
		if (lastSelectMap != 0)
		{
			stMapInfo mapInfo = cMapControl.GetMapInfo(lastSelectMap);
			strButton = this.m_CUI.SbString(new object[]
			{
				"Btt_mission",
				mapInfo.usMapNo,
				"_",
				mapInfo.usSubNo,
				mapInfo.usZoneNo
			});
			CSingleton<CClient>.Instance.pUser.pUserInfo.SetLastSelectMapChar(CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex, mapInfo.usZoneNo, mapInfo.iIndex, string.Empty);
		}
		else
		{
			CSingleton<CClient>.Instance.pUser.pUserInfo.SetLastSelectMapChar(CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex, zoneStartStage.usZoneNo, zoneStartStage.iIndex, string.Empty);
		}
		// When goPlayer was found in Start, parenting it to the stage button moves
		// the character with that button, at its origin with z set to -100.
		if (this.goPlayer != null)
		{
			this.goPlayer.transform.parent = this.m_CUI.GetUI(strButton).transform;
			CDefine.v3Temp.x = (CDefine.v3Temp.y = 0f);
			CDefine.v3Temp.z = -100f;
			this.goPlayer.transform.localPosition = CDefine.v3Temp;
		}
		// Sets 1 to 3 are toggled so that only the set equal to usZone is active.
		for (ushort usSet = 1; usSet < 4; usSet += 1)
		{
			this.m_CUI.ActiveUI(this.m_CUI.SbString(new object[]
			{
				"demong_stage",
				usSet,
				"_set(Clone)",
				usSet
			}), usSet == usZone, false);
		}
	}

	/// <summary>
	/// Exactly one of the three tab highlights is shown for 1, 2 or 3; any other value leaves them
	/// as they were.
	/// </summary>
	private void SetSelectedButton(ushort usZone)
	{
		if (usZone != 1)
		{
			if (usZone != 2)
			{
				if (usZone == 3)
				{
					this.m_CUI.ActiveUI("seleted_tab_normal", false, true);
					this.m_CUI.ActiveUI("seleted_tab_hard", false, true);
					this.m_CUI.ActiveUI("seleted_tab_hell", true, true);
				}
			}
			else
			{
				this.m_CUI.ActiveUI("seleted_tab_normal", false, true);
				this.m_CUI.ActiveUI("seleted_tab_hard", true, true);
				this.m_CUI.ActiveUI("seleted_tab_hell", false, true);
			}
		}
		else
		{
			this.m_CUI.ActiveUI("seleted_tab_normal", true, true);
			this.m_CUI.ActiveUI("seleted_tab_hard", false, true);
			this.m_CUI.ActiveUI("seleted_tab_hell", false, true);
		}
	}
}
