/*
 * Builds a fixed list of game managers with itself first, then drives them: Init and each frame's
 * Update go over every entry after index 0. Loading is complete when the calls to
 * AddManagerLoadComplete equal the list size. It also keeps the play clock. The start time is
 * taken once, when play begins after the fade overlay has ended, and elapsed time is now minus
 * that start. While the main player is dead, the start is pushed forward so elapsed time stays
 * frozen, and a zero start means the clock has not started.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CGameMain : CManager
{
	//-------------------------------------------------------------------------------------------------------
	int m_iManagerLoadCount;											//로딩이 끝난 메니저의 수 (로딩이 끝나면 증가)
	float m_fStartGameTime;												//게임이 시작된 시간
	float m_fResetGameTime;												//처음 게임이 시작된 시간 (정지 시간 보정 기준)
	float m_fGameTime;													//게임이 시작되고 지금까지 흐른 시간
	List<CManager> m_lstManager;										//모든 메니저 리스트화
	float m_fStopTime;													//게임이 일시정지된 시간
	//-------------------------------------------------------------------------------------------------------
		
	public CGameMain( EManagerID eManagerID, float fUpdateTime ) : base( eManagerID, fUpdateTime )
	{
		m_lstManager = new List<CManager>();
		
		// Index 0 is this object, so Init, Update and ClearManager start at 1 to avoid calling
		// back into themselves.
		m_lstManager.Add( this );		
		m_lstManager.Add( new CVisualManager( EManagerID.MI_START_INIT, 0.0f ) );
		m_lstManager.Add( new CMapManager( EManagerID.MI_MAP_MANAGER, 0.0f ) );
		m_lstManager.Add( new CInputManager( EManagerID.MI_INPUT_MANAGER, 0.0f ) );
		m_lstManager.Add( new CTriggerManager( EManagerID.MI_TRIGGER_MANAGER, 0.0f ) );
		m_lstManager.Add( new CAIManager( EManagerID.MI_AI_MANAGER, 0.0f ) );
		m_lstManager.Add( new CUnitManager( EManagerID.MI_UNIT_MANAGER, 0.0f ) );
		m_lstManager.Add( new CMissileManager( EManagerID.MI_MISSILE_MANAGER, 0.0f ) );
		m_lstManager.Add( new CUIManager( EManagerID.MI_UI_MANAGER, 0.0f ) );
		m_lstManager.Add( new CCameraManager( EManagerID.MI_CAMERA_MANAGER, 0.0f ) );
		m_lstManager.Add( new CSoundManager( EManagerID.MI_SOUND_MANAGER, 0.0f ) );
		m_lstManager.Add( new CSimulationManager( EManagerID.MI_SIMULATION_MANAGER, 0.0f ) );
		m_lstManager.Add( new CItemManager( EManagerID.MI_ITEM_MANAGER, 0.0f ) );
		m_lstManager.Add( new CEventStateManager( EManagerID.MI_EVENT_STATE_MANAGER, 0.0f ) );
		// The same list instance is shared through lstManager, which CGamePlay walks to start each
		// manager's loading.
		lstManager = m_lstManager;
	}
	
	public override void OnDestroy()
	{
		ClearManager();
		m_lstManager = null;
	}
	
	void ClearManager()
	{
		
		for ( int i = 1; i < m_lstManager.Count; i++ )
		{
			m_lstManager[i].OnDestroy();
			m_lstManager[i] = null;
		}
		// Clearing also removes this object's own entry at index 0.
		m_lstManager.Clear();
	}
	
	public override void Init()
	{
		for ( int i = 1; i < m_lstManager.Count; i++ )
		{	
			// Each manager is handed the shared list before its own Init is called.
			m_lstManager[i].lstManager = m_lstManager;
			m_lstManager[i].Init();
		}
	}
	
	public override IEnumerator LoadFromFile()
	{		
		// Waiting one frame means the report is counted on a later frame, not during the
		// StartCoroutine call that starts this coroutine.
		yield return null;
		
		CGameMain pGameMain = (CGameMain)Manager( EManagerID.MI_GAME_MAIN );
		pGameMain.AddManagerLoadComplete();		
	}
		
	public override void Update()
	{	
		// The start may be set first, elapsed time is then computed from it, and StopTime then
		// shifts the start for the next frame while the player is dead.
		InitGameTime();
		UpdateGameTime();
		StopTime();
		
		CSingleton<CRandomTable>.Instance.Update();
		
		for ( int i = 1; i < m_lstManager.Count; i++ )
		{
            // Each manager decides through IsNowUpdateTime whether it runs this frame; all are
            // constructed here with an update time of 0.
            if (m_lstManager[i].IsNowUpdateTime(Time.time))
            {
                m_lstManager[i].Update();
            }
		}	
	}
	
	void InitGameTime()
	{
		// The start is taken only when playing, when the next state is not the result state, when
		// the overlay's alpha is below zero, and when the start is still zero.
		if ( CSingleton<CState>.Instance.EventState == CState.E_EVENT_STATES.ESTATE_PLAYING &&
			 CSingleton<CState>.Instance.NextEventState != CState.E_EVENT_STATES.ESTATE_RESULT &&
			 ( (CGamePlay)CSingletonMono<CGamePlay>.Instance ).fAlpha < 0.000f && m_fStartGameTime == 0.000f )
		{
			m_fStartGameTime = Time.time;
			m_fResetGameTime = m_fStartGameTime;
		}
	}
	
	void UpdateGameTime()
	{
		if ( CSingleton<CState>.Instance.EventState == CState.E_EVENT_STATES.ESTATE_PLAYING &&
			 CSingleton<CState>.Instance.NextEventState != CState.E_EVENT_STATES.ESTATE_RESULT )
		{			
			// Example: a start at 10 s and Time.time at 25 s give a game time of 15 s.
			m_fGameTime = Time.time - m_fStartGameTime;
		}
	}
	
	void StopTime()
	{
		//일시정지 된 게임 시간만큼 리셋타임을 빼주어 시간을 멈춘다
		if ( CSingleton<CClient>.Instance.pUser.pUserInfo.GetMainPlayer().bDied )
		{
			// The first dead frame records when the stop began and the base to shift from;
			// ResetStopTime clears m_fStopTime so that a later death records anew.
			if ( m_fStopTime == 0.000f )
			{
				m_fStopTime = Time.time;
				m_fResetGameTime = m_fStartGameTime;
			}
			// Example: start 10, death at 40; at 45 the start becomes 15, and 45 - 15 is still 30.
			m_fStartGameTime = m_fResetGameTime + ( Time.time - m_fStopTime );
		}
	}
		
	public float GameTime()
	{
		// Zero doubles as "not started", so this returns 0 even if m_fGameTime holds an older
		// value.
		if ( m_fStartGameTime == 0.000f )
		{
			return 0.000f;
		}
		return m_fGameTime;	
	}
	
	/// <summary>
	/// UpdateGameTime overwrites this again on the next playing frame.
	/// </summary>
	public void GameTime( float fTime )
	{
		m_fGameTime = fTime;
	}
	
	
	
	public void ResetStopTime()
	{
		m_fStopTime = 0.000f;
	}
	
	public bool IsManagerLoadComplete()
	{ 
		// The list holds this object plus 13 managers, so 14 reports are needed.
		return (m_lstManager.Count == m_iManagerLoadCount);
	}
	
	public void AddManagerLoadComplete()
	{
		m_iManagerLoadCount++;		
	}
	
	void ResetStartGameTime()
	{
		m_fStartGameTime = 0;
	}
	
	public int iControlLoadCount
	{
		get{ return m_iManagerLoadCount;}
		set{ m_iManagerLoadCount = value;}
	}
}
