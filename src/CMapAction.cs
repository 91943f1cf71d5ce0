/*
 * Scripted map actions. Each subclass performs one step of a map scenario when Action is called
 * with the game main, and Clear returns it to its starting state so it can be reused. Action is
 * built to be called repeatedly: the first call sets bProcess and records m_fActionTime. Monster
 * creation and waves also set bKeepAction and keep spawning on later calls, checking once per
 * second. Win and lose flag the game mode and request the result state. Destroying fades out and
 * removes matching live monsters. Creation and waves reserve spawns through the unit manager,
 * drawing cards and regen points from the shared random table, and later receive the created unit
 * indices through SetSaveUnit.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class CMapAction {
	public enum e_Action {
		none,
		win,
		lose,
		createMonster,
		destroyMonster,
		waveInvoke,
		waveStop,
		skillMonster,
		pvpResult,
		changeStats,
		bgmOn,
		bgmOff,
		infinityWaveInvoke,
		nextRound = 999
	} //e_Action

	public enum e_AndOr {
		and,
		or
	} //e_AndOr
	
	/// <summary>
	/// m_iIndex is passed to ReserveCreateMonster as the owning action id. m_bComplete is set by a
	/// wave once its limited count is spent.
	/// </summary>
	protected e_Action m_eAction = e_Action.win;
	public int m_iIndex = 0;
	protected bool m_bProcess = false;
	protected bool m_bKeepAction = false;
	public bool bKeepRound = false;
	public List<int> lstCheckCondition = new List<int>();
	protected bool m_bAndOr = false;
	protected float m_fActionTime = 0f;
	protected bool m_bComplete = false;

	public e_Action eAction {
		get { return m_eAction; }
		set { m_eAction = value; }
	} //eAction

	public bool bProcess {
		get { return  m_bProcess; }
	} //bProcess

	public bool bKeepAction {
		get { return m_bKeepAction; }
	} //bKeepAction

	public e_AndOr eAndOr = e_AndOr.and;
	public bool bAndOr {
		get { return m_bAndOr; }
	} //bAndOr

	public bool bComplete {
		get { return m_bComplete; }
		set { m_bComplete = value; }
	} //bComplete

	public abstract void Clear();

	public abstract void Action(CGameMain pGameMain);
} //CMapAction

public class CMapActWin : CMapAction {
	public CMapActWin() {
		m_eAction = e_Action.win;
	} //CMapActWin

	public override void Clear() {
		m_bProcess = false;
		m_fActionTime = 0f;
		m_bComplete = false;
		m_bKeepAction = false;
	} //Clear

	/// <summary>
	/// Only the first call records the start time. Every call sets the end and win flags again and
	/// asks CState to move to the result state with a 1 second change time.
	/// </summary>
	public override void Action(CGameMain pGameMain) {
		if(m_bProcess == false) {
			m_bProcess = true;
			m_fActionTime = pGameMain.GameTime();
		} //if

        CSingleton<CClient>.Instance.pGameMode.bEnd = true;
        CSingleton<CClient>.Instance.pGameMode.bWin = true;

        CSingleton<CState>.Instance.ChangeEventState(CState.E_EVENT_STATES.ESTATE_RESULT);
        CSingleton<CState>.Instance.AddEventStateChangeTime(1f, true);
    } //Action
} //CMapActWin

public class CMapActLose : CMapAction {
	public CMapActLose() {
		m_eAction = e_Action.lose;
	} //CMapActLose

	public override void Clear() {
		m_bProcess = false;
		m_fActionTime = 0f;
		m_bComplete = false;
		m_bKeepAction = false;
	} //Clear

	/// <summary>
	/// This mirrors the win action but sets bLose instead of bWin.
	/// </summary>
	public override void Action(CGameMain pGameMain) {
		if(m_bProcess == false) {
			m_bProcess = true;
			m_fActionTime = pGameMain.GameTime();
		} //if

        CSingleton<CClient>.Instance.pGameMode.bEnd = true;
        CSingleton<CClient>.Instance.pGameMode.bLose = true;

        CSingleton<CState>.Instance.ChangeEventState(CState.E_EVENT_STATES.ESTATE_RESULT);
        CSingleton<CState>.Instance.AddEventStateChangeTime(1f, true);
    } //Action
} //CMapActLose

public class CMapActCreateMonster : CMapAction {
	/// <summary>
	/// m_fSaveRegenTime is the game time that the next spawn is measured from. In once mode,
	/// m_bSaveRegenTime means the saved unit is gone and the respawn delay is running. m_iSaveUnit
	/// is the spawned unit's index, and 0 means none is known.
	/// </summary>
	List<int> m_lstMonsterIndex = null;
	List<string> m_lstRegenPoint = null;
	stMapRegen.e_RegenType m_eRegenType = stMapRegen.e_RegenType.once;
	float m_fRegenFirstDelay = 0f;
	float m_fRegenTime = 0f;
	float m_fSaveRegenTime = 0f;
	bool m_bSaveRegenTime = false;

	bool m_bFirstRegen = false;
	int m_iSaveUnit = 0;
	float m_fCheckTime = 0f;
	
	public CMapActCreateMonster(List<int> lstMonsterIndex, List<string> lstRegenPoint, List<int> lstItemIndex, float fItemPercent, stMapRegen.e_RegenType eRegenType, float fRegenFirstDelay, float fRegenTime) {
		m_eAction = e_Action.createMonster;
		m_lstMonsterIndex = lstMonsterIndex;
		m_lstRegenPoint = lstRegenPoint;
		m_eRegenType = eRegenType;
		m_fRegenFirstDelay = fRegenFirstDelay;
		m_fRegenTime = fRegenTime;
	} //CMapActCreateMonster

	public List<int> lstMonsterIndex {
		get { return m_lstMonsterIndex; }
	} //lstMonsterIndex

	public List<string> lstRegenPoint {
		get { return m_lstRegenPoint; }
	} //lstRegenPoint

	public void SetSaveUnit(int iIndex) {
		m_iSaveUnit = iIndex;
	} //SetSaveUnit

	public override void Clear() {
		m_bProcess = false;
		m_fActionTime = 0f;
		m_bComplete = false;
		m_bKeepAction = false;
		m_fSaveRegenTime = 0f;
		m_bSaveRegenTime = false;
		m_bFirstRegen = false;
		m_iSaveUnit = 0;
		m_fCheckTime = 0f;
	} //Clear

	public override void Action(CGameMain pGameMain) {
		if(m_bProcess == false) {
			m_bProcess = true;
			m_fActionTime = pGameMain.GameTime();
			m_bKeepAction = true;
		} //if

		// The throttle uses Time.time, while the spawn delays below use pGameMain.GameTime().
		if((Time.time - m_fCheckTime) < 1f) { //1초에 한 번씩 검사
			return;
		} //if

		m_fCheckTime = Time.time;
		bool bCreateMonster = false;
		// The first spawn comes m_fRegenFirstDelay after the first call. Started at game time 10
		// with a delay of 5, it fires on the first check after 15.
		if(m_bFirstRegen == false) {
			if((m_fActionTime + m_fRegenFirstDelay) < pGameMain.GameTime()) {
				m_bFirstRegen = true;
				bCreateMonster = true;
				m_fSaveRegenTime = pGameMain.GameTime();
			} //if
		} //if

		// Once mode spawns again only after the saved unit is missing or dead, and then waits
		// m_fRegenTime more. A death noticed at 40 with a regen time of 10 spawns on the first
		// check after 50.
		if(m_eRegenType == stMapRegen.e_RegenType.once) {
			if(m_iSaveUnit != 0 && m_bSaveRegenTime == false) {
				CUnitManager pUnitManager = (CUnitManager)pGameMain.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
				CUnit pUnit = pUnitManager.GetUnit(m_iSaveUnit);
				if(pUnit == null || (pUnit != null && pUnit.pUnitInfo != null && pUnit.pUnitInfo.bDied == true)) {
					m_bSaveRegenTime = true;
					m_fSaveRegenTime = pGameMain.GameTime();
				} //if
			} //if

			if(m_bSaveRegenTime == true && (m_fSaveRegenTime + m_fRegenTime) < pGameMain.GameTime()) {
				m_bSaveRegenTime = false;
				bCreateMonster = true;
			} //if
		} //if

		// Spawn mode spawns every m_fRegenTime since the last spawn, whether or not earlier
		// monsters are alive.
		if(m_eRegenType == stMapRegen.e_RegenType.spawn && (m_fSaveRegenTime + m_fRegenTime) < pGameMain.GameTime()) {
			m_fSaveRegenTime = pGameMain.GameTime();
			bCreateMonster = true;
		} //if

		if(bCreateMonster == true) {
			 CCardControl pCardControl = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);
			// One monster card is drawn from the list and then one regen point, each from its own
			// random table slot. An unknown card (index 0) skips this spawn.
			int iResultIndex = CSingleton<CRandomTable>.Instance.GetRandom(CRandomTable.eTableIndex.other_time_lose_check, 0, m_lstMonsterIndex.Count);
			stCardInfo sCardInfo = pCardControl.GetCardInfo(m_lstMonsterIndex[iResultIndex]);
			if(sCardInfo.iIndex == 0) {
				return;
			} //if

			CUnitManager pUnitManager = (CUnitManager)pGameMain.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
			CMapManager m_pMapManager = (CMapManager)pGameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);
			iResultIndex = CSingleton<CRandomTable>.Instance.GetRandom(CRandomTable.eTableIndex.other_time_lose_check_add_1, 0, m_lstRegenPoint.Count);
			List<stMapRegen> lstRegen = m_pMapManager.GetlstMapRegen(m_lstRegenPoint[iResultIndex]);
			// Section 0 and the first regen entry of the chosen point are always used.
			pUnitManager.ReserveCreateMonster(m_iIndex, (byte)0, sCardInfo.iIndex, lstRegen[0].strIndex);
			// A "once" action forgets its saved unit after a spawn and stays kept alive, so the
			// respawn check waits for the new unit from SetSaveUnit.
			if(m_eRegenType == stMapRegen.e_RegenType.once) {
				m_iSaveUnit = 0;
			} //if
		} //if
	} //Action
} //CMapActCreateMonster

public class CMapActDestroyMonster : CMapAction {
	List<int> m_lstMonsterIndex = null;

	public CMapActDestroyMonster(List<int> lstMonsterIndex) {
		m_eAction = e_Action.destroyMonster;
		m_lstMonsterIndex = lstMonsterIndex;
	} //CMapActDestroyMonster

	public override void Clear() {
		m_bProcess = false;
		m_fActionTime = 0f;
		m_bComplete = false;
		m_bKeepAction = false;
	} //Clear

	public override void Action(CGameMain pGameMain) {
		if(m_bProcess == false) {
			m_bProcess = true;
			m_fActionTime = pGameMain.GameTime();
		} //if


		// Every live non-user monster whose card index is in the list is frozen, set to idle, and
		// scheduled for removal 1.3 s from now. Its alpha fade starts 0.3 s from now and lasts 1
		// s, so it ends at the moment of removal.
		CUnitManager pUnitManager = (CUnitManager)pGameMain.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		CUnit pUnit = null;
		for(int i = 0; i < pUnitManager.lstUnit.Count; i++) {
			pUnit = pUnitManager.lstUnit[i];
			if(pUnit == null) {
				continue;
			} //if

			if(pUnit.eUnitType == CUnit.e_UnitType.user) {
				continue;
			} //if

			if(pUnit.pMonsterInfo == null) {
				continue;
			} //if

			if(pUnit.pMonsterInfo.bDied == true) {
				continue;
			} //if

			for(int j = 0; j < m_lstMonsterIndex.Count; j++) {
				if(pUnit.pMonsterInfo.sCardInfo.iIndex == m_lstMonsterIndex[j]) {
					pUnit.pMonsterInfo.bMotionStop = true;
					pUnit.Idle();
					float fDestroyTime = 1.3f;
					if(pUnit.eUnitType == CUnit.e_UnitType.Object) {
						fDestroyTime = 1.3f;
					} //if

					CTriggerManager pTriggerManager = (CTriggerManager)pGameMain.Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
					pTriggerManager.CreateTrigger(new CTriggerRemoveUnitAddRemoveCount(Time.time + fDestroyTime, 0f, pUnit.iIndex));
					pTriggerManager.CreateTrigger(new CTriggerSetSkinnedMeshTextureAlphaFadeOut(Time.time + fDestroyTime - 1f, 1f, pUnit.sVisualIndex, "_Color"));
				} //if
			} //for

		} //for
	} //Action
} //CMapActDestroyMonster

public class CMapActWaveInvoke : CMapAction {
	/// <summary>
	/// m_iWaveIndex keys dicWaveInfo. m_lstWaveIndex lists other map actions that are started
	/// together with this one on its first call. m_usWaveCount counts the waves spawned so far.
	/// </summary>
	int m_iWaveIndex = 0;
	public List<int> m_lstWaveIndex = new List<int>();

	ushort m_usWaveCount = 0;

    //lost 웨이브유닛인 경우에만 사용하는 속성
    public string strDivideRegenIndex = string.Empty;

	public CMapActWaveInvoke(int iWaveIndex) {
		m_eAction = e_Action.waveInvoke;
		m_iWaveIndex = iWaveIndex;
	} //CMapActWaveInvoke

	bool m_bFirstRegen = false;
	/// <summary>
	/// These arrays are sized at the first regen. m_bUseMonsterIndex marks monster entries already
	/// drawn, m_iMonsterIndex holds the unit index for each section, and m_bUseRegenPoint marks
	/// regen points already taken in this wave. m_bRegen means a spawn is pending until
	/// m_fSaveRegenTime passes.
	/// </summary>
	bool[] m_bUseMonsterIndex = null;
	int[] m_iMonsterIndex = null;
	bool[] m_bUseRegenPoint = null;
	float m_fSaveRegenTime = 0f;
	bool m_bRegen = false;
	float m_fCheckTime = 0f;
	/// <summary>
	/// The arrays are zeroed and not dropped, so their sizes survive a reset.
	/// </summary>
	public override void Clear() {
		m_bProcess = false;
		m_fActionTime = 0f;
		m_bComplete = false;
		m_bKeepAction = false;
		m_usWaveCount = 0;
		m_bFirstRegen = false;
		if(m_bUseMonsterIndex != null) {
			for(int i = 0; i < m_bUseMonsterIndex.Length; i++) {
				m_bUseMonsterIndex[i] = false;
			} //for
		} //if

		if(m_iMonsterIndex != null) {
			for(int i = 0; i < m_iMonsterIndex.Length; i++) {
				m_iMonsterIndex[i] = 0;
			} //for
		} //if

		if(m_bUseRegenPoint != null) {
			for(int i = 0; i < m_bUseRegenPoint.Length; i++) {
				m_bUseRegenPoint[i] = false;
			} //for
		} //if

		m_fSaveRegenTime = 0f;
		m_bRegen = false;
		m_fCheckTime = 0f;
	} //Clear

	public override void Action(CGameMain pGameMain) {
		// If the wave info is unknown, nothing happens and bProcess stays unset.
		CMapManager pMapManager = (CMapManager)pGameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);
		if(pMapManager.dicWaveInfo.ContainsKey(m_iWaveIndex) == false) {
			return;
		} //if

		stWaveInfo sWaveInfo = pMapManager.dicWaveInfo[m_iWaveIndex];
		if(m_bProcess == false) {
			m_bProcess = true;
			m_fActionTime = pGameMain.GameTime();
			m_bKeepAction = true;

			// Only chained actions of the waveInvoke type are started, and each receives its own
			// first call here.
			for(int i = 0; i < m_lstWaveIndex.Count; i++) {
				CMapAction pMapAction = pMapManager.GetMapAction(m_lstWaveIndex[i]);
				if(pMapAction.eAction == e_Action.waveInvoke) {
					pMapAction.Action(pGameMain);
				} //if
			} //for
		} //if

		// A wave with strDivideRegenIndex skips the one-second throttle and checks on every call.
		if((Time.time - m_fCheckTime) < 1f && string.IsNullOrEmpty(strDivideRegenIndex) == true) { //lost 웨이브의 인터벌은 1초보다 작아야 한다.
			return;
		} //if

		m_fCheckTime = Time.time;

		if(m_bRegen == false) {
			if(m_bFirstRegen == false) {
				// m_fSaveRegenTime is set to now, and the spawn check below needs it to be
				// strictly earlier than now, so the first wave spawns on the next check.
				if((m_fActionTime + sWaveInfo.fFirstDelay) < pGameMain.GameTime()) {
					m_bFirstRegen = true;
					m_bRegen = true;
					m_bUseMonsterIndex = new bool[sWaveInfo.btMonsterCount];
					m_iMonsterIndex = new int[sWaveInfo.btMonsterCount];
					m_bUseRegenPoint = new bool[sWaveInfo.lstRegenPoint.Count];
					m_fSaveRegenTime = pGameMain.GameTime();
				} //if
			} else {
				// The spawn is scheduled fRegenDelay after the check that finds no recorded unit
				// still alive. If the last death is seen at 30 with a delay of 4, the wave spawns
				// on the first check after 34.
				if(sWaveInfo.eRemoveMonster == stWaveInfo.e_RemoveMonster.dieAll) { //몬스터가 모두 죽어야 남은 시간을 계산하고 그 시간이 리젠 시간이 된다.
					m_bRegen = true;
					CUnitManager pUnitManager = (CUnitManager)pGameMain.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
					CUnit pUnit = null;
					for(int i = 0; i < sWaveInfo.btMonsterCount; i++) {
						pUnit = pUnitManager.GetUnit(m_iMonsterIndex[i]);
						if(pUnit != null && pUnit.pUnitInfo.bDied == false) {
							m_bRegen = false;
							break;
						} //if
					} //for

					if(m_bRegen == true) {
						m_fSaveRegenTime = pGameMain.GameTime() + sWaveInfo.fRegenDelay;
					} //if
				} else {
					// Otherwise a wave spawns every fRegenDelay. In remove mode the previous units
					// are faded out and removed first, and the spawn is pushed 1.5 s of game time
					// later, past their 1.3 s removal.
					if((m_fSaveRegenTime + sWaveInfo.fRegenDelay) < pGameMain.GameTime()) {
						m_fSaveRegenTime = pGameMain.GameTime();
						m_bRegen = true;

						CUnitManager pUnitManager = (CUnitManager)pGameMain.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
						if(sWaveInfo.eRemoveMonster == stWaveInfo.e_RemoveMonster.remove) {
							//이전 유닛을 삭제
							for(int i = 0; i < m_iMonsterIndex.Length; i++) {
								CUnit pUnit = pUnitManager.GetUnit(m_iMonsterIndex[i]);
								if(pUnit == null) {
									continue;
								} //if

								if(pUnit.eUnitType == CUnit.e_UnitType.user) {
									continue;
								} //if

								if(pUnit.pMonsterInfo == null) {
									continue;
								} //if

								pUnit.pMonsterInfo.bMotionStop = true;
								pUnit.Idle();
								float fDestroyTime = 1.3f;
								if(pUnit.eUnitType == CUnit.e_UnitType.Object) {
									fDestroyTime = 1.3f;
								} //if

								CTriggerManager pTriggerManager = (CTriggerManager)pGameMain.Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
								pTriggerManager.CreateTrigger(new CTriggerRemoveUnitAddRemoveCount(Time.time + fDestroyTime, 0f, pUnit.iIndex));
								pTriggerManager.CreateTrigger(new CTriggerSetSkinnedMeshTextureAlphaFadeOut(Time.time + fDestroyTime - 1f, 1f, pUnit.sVisualIndex, "_Color"));
							} //for

							m_fSaveRegenTime = pGameMain.GameTime() + 1.5f;
						} //if
					} //if
				} //if
			} //if
		} //if

		// A pending spawn clears the used flags. While the limit is not reached, it creates
		// btMonsterCount monsters. A usWaveCount of 0 means no limit.
		if(m_bRegen == true && m_fSaveRegenTime < pGameMain.GameTime()) {
			m_bRegen = false;
			for(int i = 0; i < sWaveInfo.btMonsterCount; i++) {
				m_bUseMonsterIndex[i] = false;
			} //for

			for(int i = 0; i < sWaveInfo.lstRegenPoint.Count; i++) {
				m_bUseRegenPoint[i] = false;
			} //for

			if(m_usWaveCount < sWaveInfo.usWaveCount || sWaveInfo.usWaveCount == CDefine.I_ZERO) {
				m_usWaveCount++;
				CCardControl pCardControl = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);
				List<stMapRegen> lstMapRegen = null;
				int iMonsterIndex = 0;
				int iRegenIndex = 0;
				for(byte i = 0; i < sWaveInfo.btMonsterCount; i++) {
					switch(sWaveInfo.eRandomPlace) {
					// In locked mode monster i is taken by position, and positions past the list's
					// end reuse the first entry: list [A,B] with 3 monsters gives A, B, A. Regen
					// index 0 takes the first unused point.
					case stWaveInfo.e_RandomPlace.locked:
						if(sWaveInfo.lstMonsterIndex.Count <= i) {
							iMonsterIndex = sWaveInfo.lstMonsterIndex[CDefine.I_ZERO];
						} else {
							iMonsterIndex = sWaveInfo.lstMonsterIndex[i];
						} //if
						iRegenIndex = CDefine.I_ZERO;
						break;
					// In random mode any monster may repeat. The regen draw shrinks by i because i
					// points are already taken.
					case stWaveInfo.e_RandomPlace.random:
						iMonsterIndex = sWaveInfo.lstMonsterIndex[CSingleton<CRandomTable>.Instance.GetRandom(CRandomTable.eTableIndex.other_time_lose_check_add_2 + i, 0, sWaveInfo.lstMonsterIndex.Count)];
						iRegenIndex = CSingleton<CRandomTable>.Instance.GetRandom(CRandomTable.eTableIndex.other_time_lose_check_add_3 + i, 0, sWaveInfo.lstRegenPoint.Count - i);
						break;
					case stWaveInfo.e_RandomPlace.random_place:
						// With spin, monsters are drawn without replacement: iIndex counts only
						// unused entries. With used flags [true,false,false] and iIndex 1, entry 2
						// is picked.
						if(sWaveInfo.btSpin == 1) {
							int iIndex = CSingleton<CRandomTable>.Instance.GetRandom(CRandomTable.eTableIndex.other_time_lose_check_add_2 + i, 0, sWaveInfo.lstMonsterIndex.Count - i);
							int iTempIndex = 0;
							for(int j = 0; j < sWaveInfo.btMonsterCount; j++) {
								if(m_bUseMonsterIndex[j] == false) {
									iTempIndex++;
								} //if

								if((iIndex == iTempIndex - 1)) {
									m_bUseMonsterIndex[j] = true;
									iMonsterIndex = sWaveInfo.lstMonsterIndex[j];
									break;
								} //if
							} //for

							// A count of zero means every entry was used, so the flags are reset
							// and the draw is retried.
							if(iTempIndex == CDefine.I_ZERO) {
								for(int j = 0; j < sWaveInfo.btMonsterCount; j++) {
									m_bUseMonsterIndex[j] = false;
								} //for

								for(int j = 0; j < sWaveInfo.btMonsterCount; j++) {
									if(m_bUseMonsterIndex[j] == false) {
										iTempIndex++;
									} //if

									if((iIndex == iTempIndex - 1)) {
										m_bUseMonsterIndex[j] = true;
										iMonsterIndex = sWaveInfo.lstMonsterIndex[j];
										break;
									} //if
								} //for
							} //if

						} else {
							if(sWaveInfo.lstMonsterIndex.Count <= i) {
								iMonsterIndex = sWaveInfo.lstMonsterIndex[CDefine.I_ZERO];
							} else {
								iMonsterIndex = sWaveInfo.lstMonsterIndex[i];
							} //if
						} //if

						iRegenIndex = CSingleton<CRandomTable>.Instance.GetRandom(CRandomTable.eTableIndex.other_time_lose_check_add_4 + i, 0, sWaveInfo.lstRegenPoint.Count - i);
						break;
					} //switch

					stCardInfo sCardInfo = pCardControl.GetCardInfo(iMonsterIndex);
					// An unknown card logs an error and stops the rest of this wave. The wave is
					// still counted.
					if(sCardInfo.iIndex == CDefine.I_ZERO) {
						CDefine.DebugLogError("sCardInfo null: " + iMonsterIndex);
						break;
					} //if

					// The regen point is chosen the same way, as the iRegenIndex-th unused point.
					// When strDivideRegenIndex is set, every monster uses that fixed point, while
					// the slot flags are still tracked.
					int iTempIndex2 = 0;
					for(int j = 0; j < sWaveInfo.lstRegenPoint.Count; j++) {
						if(m_bUseRegenPoint[j] == false) {
							iTempIndex2++;
						} //if
						
						if((iRegenIndex == iTempIndex2 - 1)) {
							m_bUseRegenPoint[j] = true;

                            //lost 웨이브인 경우 특별하게 지정된 하나의 regenPoint만 사용하게됨.
                            if(string.IsNullOrEmpty(strDivideRegenIndex) == false) {
                                lstMapRegen = pMapManager.GetlstMapRegen(strDivideRegenIndex);
                            } else {
                                lstMapRegen = pMapManager.GetlstMapRegen(sWaveInfo.lstRegenPoint[j]);
                            } //if
							break;
						} //if
					} //for

					if(iTempIndex2 == CDefine.I_ZERO) {
						for(int j = 0; j < sWaveInfo.lstRegenPoint.Count; j++) {
							m_bUseRegenPoint[j] = false;
						} //for
						
						for(int j = 0; j < sWaveInfo.lstRegenPoint.Count; j++) {
							if(m_bUseRegenPoint[j] == false) {
								iTempIndex2++;
							} //if
							
							if((iRegenIndex == iTempIndex2 - 1)) {
								m_bUseRegenPoint[j] = true;

                                if (string.IsNullOrEmpty(strDivideRegenIndex) == false) {
                                    lstMapRegen = pMapManager.GetlstMapRegen(strDivideRegenIndex);
                                } else {
                                    lstMapRegen = pMapManager.GetlstMapRegen(sWaveInfo.lstRegenPoint[j]);
                                } //if
                                break;
							} //if
						} //for
					} //if

					if(lstMapRegen == null) {
						CDefine.DebugLogError("lstMapRegen null: " + iRegenIndex);
						break;
					} //if

					CUnitManager pUnitManager = (CUnitManager)pGameMain.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
					float fStartAngle = 0f;
					// Spin start angles are spread evenly plus 1 degree, so 4 monsters start at 1,
					// 91, 181 and 271.
					if(sWaveInfo.btSpin == 1) {
						fStartAngle = 360 * ((float)i / (float)sWaveInfo.btMonsterCount) + 1f;
					} //if

					// The section i tells SetSaveUnit which slot of m_iMonsterIndex receives the
					// created unit.
					pUnitManager.ReserveCreateMonster(m_iIndex, i, sCardInfo.iIndex, lstMapRegen[0].strIndex, fStartAngle);
				} //for
			} else {
				if(CDefine.I_ZERO < sWaveInfo.usWaveCount) {
					m_bComplete = true;
				} //if
			} //if
		} //if
	} //Action

	/// <summary>
	/// The array exists only after the first regen. Sections outside its range are ignored.
	/// </summary>
	public void SetSaveUnit(int iIndex, byte btSection) {
		if(btSection < m_iMonsterIndex.Length) {
			m_iMonsterIndex[btSection] = iIndex;
		} //if
	} //SetSaveUnit

	/// <summary>
	/// Returns false until slot 0 holds a unit, or when the wave is unknown or empty. Missing or
	/// dead units are added to iNowCount, which is never reset here. bAllDie is set when any
	/// recorded unit is still alive. With 3 slots and one unit alive, iNowCount grows by 2 and the
	/// result is false.
	/// </summary>
	public bool CheckMonsterAllDead(CGameMain pGameMain, ref int iNowCount) {
		if(m_iMonsterIndex == null || m_iMonsterIndex.Length == CDefine.I_ZERO) {
			return false;
		} //if

		if(m_iMonsterIndex[CDefine.I_ZERO] == CDefine.I_ZERO) {
			return false;
		} //if

		CMapManager pMapManager = (CMapManager)pGameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);
		if(pMapManager.dicWaveInfo.ContainsKey(m_iWaveIndex) == false) {
			return false;
		} //if

		stWaveInfo sWaveInfo = pMapManager.dicWaveInfo[m_iWaveIndex];
		if(sWaveInfo.btMonsterCount == CDefine.I_ZERO) {
			return false;
		} //if

		CUnitManager pUnitManager = (CUnitManager)pGameMain.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		CUnit pUnit = null;
		bool bAllDie = false;
		for(int i = 0; i < sWaveInfo.btMonsterCount; i++) {
			pUnit = pUnitManager.GetUnit(m_iMonsterIndex[i]);
			if(pUnit == null) {
				iNowCount++;
			} else {
				if(pUnit.pUnitInfo.bDied == true) {
					iNowCount++;
				} else {
					bAllDie = true;
				} //if
			} //if
		} //for

		if(bAllDie == true) {
			return false;
		} //if

		return true;
	} //CheckMonsterAllDead

	public int iWaveIndex {
		get { return m_iWaveIndex; }
	} //iWaveIndex
} //CMapActWaveInvoke
