/*
 * Base for the game's managers: each keeps its ID and a shared list of all managers, and Manager
 * finds a peer by using an ID's integer value as the list index.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public abstract class CManager : CPeriodUpdate {
	public enum EManagerID {
		MI_GAME_MAIN,
		MI_START_INIT,
		/// <summary>
		/// Shares value 1 with MI_START_INIT, so the IDs after it start at 2 and MI_MAX equals 14.
		/// </summary>
		MI_VISUAL_MANAGER = MI_START_INIT,
		MI_MAP_MANAGER,
		MI_INPUT_MANAGER,
		MI_TRIGGER_MANAGER,
		MI_AI_MANAGER,
		MI_UNIT_MANAGER,
		MI_MISSILE_MANAGER,
		MI_UI_MANAGER,
		MI_CAMERA_MANAGER,
		MI_SOUND_MANAGER,
		MI_SIMULATION_MANAGER,
		MI_ITEM_MANAGER,
		MI_EVENT_STATE_MANAGER,
		MI_MAX,
	};
	
	private	EManagerID			m_eManagerID;
	private	List< CManager >	m_lstManager;

	public abstract void OnDestroy();
	public abstract void Init();
	public abstract void Update();
	
	public abstract IEnumerator LoadFromFile();
	
	public CManager( EManagerID eManagerID, float fUpdatePeriod ) : base( fUpdatePeriod ) {
		m_eManagerID		=	eManagerID;
	}
	
	public List< CManager > lstManager {
		set { m_lstManager	=	value;	}
		get { return m_lstManager; }
	}
	public EManagerID ManagerID {
		set { m_eManagerID	=	value;	}
		get { return m_eManagerID; }
	}
	
	public CManager Manager( EManagerID eManagerID ) {
		if( m_lstManager == null ) {
			return null;
		}

		// Returns null when the list is unset or shorter than the ID, and the list must be ordered
		// by enum value for a lookup to reach the right manager.
		if( (int)eManagerID < m_lstManager.Count ) {
			return m_lstManager[ (int)eManagerID ];
		}

		return null;
	}
}
