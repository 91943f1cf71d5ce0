using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Keeps the dropped pickups of the stage (each CItem runs its own lifetime and pickup) and uses
/// the potion of the character's skin once a stage.
/// </summary>
public class CItemManager : CManager
{
	List<CItem> m_lstItem;												//필드에 떨어진 아이템
	bool m_bPotionReady;												//포션 버튼을 켰는지

	public CItemManager( EManagerID eManagerID, float fUpdateTime ) : base( eManagerID, fUpdateTime )
	{
		m_lstItem = new List<CItem>();
	}

	public override void OnDestroy()
	{
		m_lstItem.Clear();
	}

	public override void Init()
	{
	}

	public override IEnumerator LoadFromFile()
	{
		yield return null;

		CGameMain pGameMain = (CGameMain)Manager( EManagerID.MI_GAME_MAIN );
		pGameMain.AddManagerLoadComplete();
	}

	public override void Update()
	{
		// 주워졌거나 사라진 아이템은 목록에서 뺀다
		m_lstItem.RemoveAll( delegate( CItem pItem ) { return pItem == null || pItem.bActive == false; } );

		// 포션 버튼은 꺼진 채로 나온다. 플레이가 시작되면 스킨일 때 켠다
		if ( m_bPotionReady == false && CSingleton<CState>.Instance.EventState == CState.E_EVENT_STATES.ESTATE_PLAYING )
		{
			m_bPotionReady = true;
			if ( 0 < CSingleton<CClient>.Instance.pUser.pUserInfo.pMainCharacter.btSkin )
			{
				CUIManager pUIManager = (CUIManager)Manager( EManagerID.MI_UI_MANAGER );
				pUIManager.pGamePlayUI.SetUIButtonEnabled( "btt_potion", true, true );
			}
		}
	}

	public void AddItem( CItem pItem )
	{
		m_lstItem.Add( pItem );
	}

	public void ClearDropItem()
	{
		for ( int i = 0; i < m_lstItem.Count; i++ )
		{
			if ( m_lstItem[i] != null && m_lstItem[i].bActive )
			{
				m_lstItem[i].Clear();
			}
		}
		m_lstItem.Clear();
	}

	/// <summary>
	/// The potion is the one of the character's skin (potion index = skin). fValue is a fraction:
	/// of max HP for recovery, added to the move speed for speed, the multiplier for the buffs;
	/// fTime is the duration.
	/// </summary>
	public void UsePotion()
	{
		CUnitManager pUnitManager = (CUnitManager)Manager( EManagerID.MI_UNIT_MANAGER );
		CUnit pUserUnit = pUnitManager.GetUserUnit();
		CUserInfo pUserInfo = CSingleton<CClient>.Instance.pUser.pUserInfo;
		int iPotionIndex = pUserInfo.pMainCharacter.btSkin;
		if ( pUserUnit == null )
		{
			return;
		}

		CItemControl pItemControl = (CItemControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_ITEM_CONTROL );
		stPotion sPotion = pItemControl.GetPotionInfo( iPotionIndex );
		if ( sPotion.iIndex == 0 )
		{
			return;
		}
		pUserUnit.pPlayerInfo.btUsePotionCount++;

		CTriggerManager pTriggerManager = (CTriggerManager)Manager( EManagerID.MI_TRIGGER_MANAGER );
		switch ( sPotion.eType )
		{
		case CItem.e_PotionType.recovery:
			pTriggerManager.CreateTrigger( new CTriggerRecoverHp( Time.time, sPotion.fTime, pUserUnit.iIndex, Mathf.FloorToInt( pUserUnit.pPlayerInfo.fMaxHP * sPotion.fValue ) ) );
			break;
		case CItem.e_PotionType.speed:
			pTriggerManager.CreateTrigger( new CTriggerUserSlow( Time.time, sPotion.fTime, pUserUnit.iIndex, pUserUnit.pPlayerInfo.fMoveSpeed + sPotion.fValue ) );
			break;
		case CItem.e_PotionType.fever:
			pTriggerManager.CreateTrigger( new CTriggerFever( Time.time, sPotion.fTime, pUserUnit.iIndex ) );
			break;
		case CItem.e_PotionType.coolreset:
			pUserUnit.pPlayerInfo.ChargeSkillGageMax();
			CUIManager pUIManager = (CUIManager)Manager( EManagerID.MI_UI_MANAGER );
			pUIManager.UpdateSkillGageUI( pUserUnit );
			break;
		case CItem.e_PotionType.cooldown:
			pTriggerManager.CreateTrigger( new CTriggerSkillCoolDown( Time.time, sPotion.fTime, sPotion.fValue ) );
			break;
		case CItem.e_PotionType.critical:
			pTriggerManager.CreateTrigger( new CTriggerCriticalUp( Time.time, sPotion.fTime, sPotion.fValue ) );
			break;
		case CItem.e_PotionType.defenceup:
			pTriggerManager.CreateTrigger( new CTriggerDefenceUp( Time.time, sPotion.fTime, sPotion.fValue ) );
			break;
		case CItem.e_PotionType.attackup:
			pTriggerManager.CreateTrigger( new CTriggerAttackUp( Time.time, sPotion.fTime, sPotion.fValue ) );
			break;
		}
	}
}
