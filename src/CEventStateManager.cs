/*
 * Drives the event-state machine held in the CState singleton. While the current state equals the
 * requested one it runs the per-state hook. Otherwise it commits NextEventState once
 * fEventStateChangeTime has passed, and a separately timed DelayEventState can later override
 * both.
 */
using UnityEngine;
using System.Collections;

public class CEventStateManager : CManager
{
	public CEventStateManager( EManagerID eManagerID, float fUpdateTime ) : base( eManagerID, fUpdateTime ) { }

	public override void OnDestroy()
	{ }
	public override void Init()
	{ }

	/// <summary>
	/// Waits one frame, then reports completion to the manager stored in the MI_GAME_MAIN slot of
	/// the shared manager list.
	/// </summary>
	public override IEnumerator LoadFromFile()
	{
		yield return null;
		CGameMain pGameMain = (CGameMain)Manager( EManagerID.MI_GAME_MAIN );
		pGameMain.AddManagerLoadComplete();
	}

	public override void Update()
	{
		if( CSingleton< CState >.Instance.EventState == CSingleton< CState >.Instance.NextEventState )
			UpdateEventState();

		if( CSingleton< CState >.Instance.EventState != CSingleton<CState>.Instance.NextEventState )
		{
			if( CSingleton< CState >.Instance.fEventStateChangeTime <= Time.time )
			{
				// Committing also sets DelayEventState to the same value, so the delay block below
				// sees no difference in the same update.
				CSingleton< CState >.Instance.EventState = CSingleton< CState >.Instance.NextEventState;
				CSingleton< CState >.Instance.DelayEventState = CSingleton< CState >.Instance.NextEventState;
				CSingleton<CState>.Instance.fEventStateEnterTime = Time.time;
			}
		}

		if( CSingleton< CState >.Instance.EventState != CSingleton<CState>.Instance.DelayEventState )
		{
			// A delay time of zero means nothing is pending, so resetting it to zero after firing
			// stops the override from repeating.
			if( Time.time >= CSingleton< CState >.Instance.fEventStateDelayTime && CSingleton< CState >.Instance.fEventStateDelayTime > 0 )
			{
				CSingleton< CState >.Instance.fEventStateDelayTime = 0;
				CSingleton< CState >.Instance.EventState = CSingleton< CState >.Instance.DelayEventState;
				CSingleton< CState >.Instance.NextEventState = CSingleton< CState >.Instance.DelayEventState;
			}
		}
	}

	public void UpdateEventState()
	{
		switch( CSingleton< CState >.Instance.EventState )
		{
		case CState.E_EVENT_STATES.ESTATE_INIT :	break;
		case CState.E_EVENT_STATES.ESTATE_INTRO :	break;
		case CState.E_EVENT_STATES.ESTATE_END_GAME :	break;
		}
	}
}
