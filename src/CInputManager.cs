/*
 * Turns touch-joystick, keyboard-axis and gamepad input into movement of the user unit while play
 * runs, and sends gamepad buttons to the gameplay UI's attack, skill and potion handlers. Each
 * update reads the event state from CState and fetches the unit and UI managers through the shared
 * manager list. It takes the move vector from the first non-zero source, then eases the unit's
 * speed and direction in 0.2 steps according to the move-control mode in the CInput singleton. In
 * drag mode it then freezes movement while an attack or skill is active, and movement is also
 * zeroed once the result state is requested.
 */
using UnityEngine;
using System;
using System.Collections;

public class CInputManager : CManager
{
	private bool m_bEndGameRecord;
	private bool m_bPossibleSkip;

	/// <summary>
	/// Set on each playing update when any input source produced movement, and later steps use it
	/// to choose between accelerating and decelerating.
	/// </summary>
	private bool	m_bMoveClick;
	private bool	m_bUpMoveClick;
	private bool	m_bDownMoveClick;
	private bool	m_bLeftMoveClick;
	private bool	m_bRightMoveClick;

	public CInputManager( EManagerID eManagerID, float fUpdateTime ) : base( eManagerID, fUpdateTime ) { }

	public override void OnDestroy()
	{ }
	public override void Init()
	{ }

	public override IEnumerator LoadFromFile()
	{
		yield return null;
		CGameMain pGameMain = (CGameMain)Manager( EManagerID.MI_GAME_MAIN );
		pGameMain.AddManagerLoadComplete();
	}

	public override void Update()
	{
		UpdateEventState();
	}

	private void UpdateEventState()
	{
		CUnitManager	pUnitManager	=	(CUnitManager)Manager( EManagerID.MI_UNIT_MANAGER );
		CUIManager		pUIManager		=	(CUIManager)Manager( EManagerID.MI_UI_MANAGER );
		switch( CSingleton< CState >.Instance.EventState )
		{
		case CState.E_EVENT_STATES.ESTATE_INIT :
			if( CSingleton< CInput >.Instance.Touch == true )
			{
			}
			break;
		case CState.E_EVENT_STATES.ESTATE_INTRO :	break;
		case CState.E_EVENT_STATES.ESTATE_PLAYING :
			// The touch joystick counts as moving if it is tapped or its position is off-centre,
			// and its position becomes the candidate move vector in the shared CDefine.v2Temp.
			m_bMoveClick	=	pUIManager.pGamePlayUI.GetUIJoystickTabCount( "Joystick_move" ) >= 1;
       		CDefine.v2Temp = pUIManager.pGamePlayUI.GetUIJoystickPosition( "Joystick_move" );
			if( CDefine.v2Temp != Vector2.zero )
				m_bMoveClick	=	true;

			// Controller process
			if( Input.GetKeyDown( "joystick button 0" ) == true ) pUIManager.pGamePlayUI.EH_btn_OnPress_Attack0();
			if( Input.GetKeyUp( "joystick button 0" ) == true )   pUIManager.pGamePlayUI.EH_btn_OnRelease_Attack0();
			if( Input.GetKeyDown( "joystick button 5" ) == true ) pUIManager.pGamePlayUI.EH_btn_OnPressAttack1();
			if( Input.GetKeyDown( "joystick button 2" ) == true ) pUIManager.pGamePlayUI.EH_btn_OnPressSkill0(null);
			if( Input.GetKeyDown( "joystick button 3" ) == true ) pUIManager.pGamePlayUI.EH_btn_OnPressSkill1(null);
			if( Input.GetKeyDown( "joystick button 1" ) == true ) pUIManager.pGamePlayUI.EH_btn_OnPressSkill2(null);
			if( Input.GetKeyDown( "joystick button 4" ) == true ) pUIManager.pGamePlayUI.EH_btn_OnPressPotion();

			// PC 용
			if( m_bMoveClick == false )
			{
				// Keyboard or stick axes are read only when the on-screen joystick is idle, and
				// each value is floored to a 0.1 step, so 0.37 becomes 0.3 and -0.37 becomes -0.4.
				CDefine.v2Temp.x		= Mathf.Floor( (Input.GetAxis( "X axis" ) * 10) ) / 10;
				CDefine.v2Temp.y		= Mathf.Floor( (Input.GetAxis( "Y axis" ) * 10) ) / 10;
				if( CDefine.v2Temp != Vector2.zero )
					m_bMoveClick	=	true;
			}
			// 컨트롤러
			if( m_bMoveClick == false )
			{
				// Gamepad axes are the last fallback and are negated, and if every source is zero,
				// v2Temp ends as zero and movement stays off.
				CDefine.v2Temp.x		=	Mathf.Floor( (Input.GetAxis( "5th axis" ) * 10) ) / 10 * -1;
				CDefine.v2Temp.y		=	Mathf.Floor( (Input.GetAxis( "6th axis" ) * 10) ) / 10 * -1;
				if( CDefine.v2Temp != Vector2.zero )
					m_bMoveClick	=	true;
			}
			if( m_bMoveClick == true )
			{
				// Only non-zero input overwrites v2UIPosition, so it keeps its last value while
				// input is idle, except where drag mode clears it below.
				pUnitManager.GetUserUnit().pMove.v2UIPosition	=	CDefine.v2Temp;
			}

			CDefine.fTemp3			=	360 - CDefine.CalDegree( 0, 0, -CDefine.v2Temp.y, CDefine.v2Temp.x );

			// Both modes change the unit's pMove fields in place, and the values carry over
			// between updates, so the 0.2 steps work as acceleration and deceleration.
			switch( CSingleton< CInput >.Instance.eMoveControl )
			{
				// 보통 타입
			case CInput.e_MoveControl.normal :
				// Normal mode reads only the horizontal axis, with a ±0.1 dead zone, and speed
				// rises 0.2 per update to a cap of 1, so full speed takes five updates from rest.
				if( m_bMoveClick == true && CDefine.v2Temp.x < -0.1f )
				{
					pUnitManager.GetUserUnit().pMove.fSpeed	+=	0.2f;
					if( pUnitManager.GetUserUnit().pMove.fSpeed > 1 )
						pUnitManager.GetUserUnit().pMove.fSpeed	=	1;

					// During the three attack animations the direction turns gradually, 0.2 per
					// update, instead of snapping straight to full left as it does otherwise.
					if( pUnitManager.GetUserUnit().GetAnimState() == CAnimatorController.e_State.AttackReady ||
						pUnitManager.GetUserUnit().GetAnimState() == CAnimatorController.e_State.AttackIdle ||
						pUnitManager.GetUserUnit().GetAnimState() == CAnimatorController.e_State.AttackShoot )
					{
						pUnitManager.GetUserUnit().pMove.v2Direction.x	-=	0.2f;
						if( pUnitManager.GetUserUnit().pMove.v2Direction.x < -1 )
							pUnitManager.GetUserUnit().pMove.v2Direction.x	=	-1;
					}
					else
					{
						pUnitManager.GetUserUnit().pMove.v2Direction.x	=	-1;
					}
				}
				else if( m_bMoveClick == true && CDefine.v2Temp.x > 0.1f )
				{
					pUnitManager.GetUserUnit().pMove.fSpeed	+=	0.2f;
					if( pUnitManager.GetUserUnit().pMove.fSpeed > 1 )
						pUnitManager.GetUserUnit().pMove.fSpeed	=	1;

					if( pUnitManager.GetUserUnit().GetAnimState() == CAnimatorController.e_State.AttackReady ||
						pUnitManager.GetUserUnit().GetAnimState() == CAnimatorController.e_State.AttackIdle ||
						pUnitManager.GetUserUnit().GetAnimState() == CAnimatorController.e_State.AttackShoot )
					{
						pUnitManager.GetUserUnit().pMove.v2Direction.x	+=	0.2f;
						if( pUnitManager.GetUserUnit().pMove.v2Direction.x > 1 )
							pUnitManager.GetUserUnit().pMove.v2Direction.x	=	1;
					}
					else
					{
						pUnitManager.GetUserUnit().pMove.v2Direction.x	=	1;
					}
				}
				else
				{
					// With no horizontal input, speed falls by 0.2 to a floor of 0 and direction
					// steps 0.2 toward zero.
					pUnitManager.GetUserUnit().pMove.fSpeed	-=	0.2f;
					if( pUnitManager.GetUserUnit().pMove.fSpeed < 0 )
						pUnitManager.GetUserUnit().pMove.fSpeed	=	0;

					if( pUnitManager.GetUserUnit().pMove.v2Direction.x > 0 )
						pUnitManager.GetUserUnit().pMove.v2Direction.x	-=	0.2f;
					else if( pUnitManager.GetUserUnit().pMove.v2Direction.x < 0 )
						pUnitManager.GetUserUnit().pMove.v2Direction.x	+=	0.2f;

					// The ±0.25 window ends the decay, since stepping by 0.2 from a value like 0.1
					// would otherwise swing between 0.1 and -0.1; from 0.5 the steps go 0.3, 0.1,
					// then snap to 0.
					if( (-0.25f < pUnitManager.GetUserUnit().pMove.v2Direction.x) && (pUnitManager.GetUserUnit().pMove.v2Direction.x < 0.25f) )
						pUnitManager.GetUserUnit().pMove.v2Direction.x	=	0;
				}
				break;

				// 드래그 타입
			case CInput.e_MoveControl.drag :
				if( m_bMoveClick == true )
				{
					// Drag mode handles one axis per update, horizontal first, so a vertical
					// component applies only when horizontal input is inside the ±0.1 dead zone,
					// and both axes ease by 0.2 whatever the animation.
					if( CDefine.v2Temp.x < -0.1f )
					{
						pUnitManager.GetUserUnit().pMove.fSpeed	+=	0.2f;
						if( pUnitManager.GetUserUnit().pMove.fSpeed > 1 )
							pUnitManager.GetUserUnit().pMove.fSpeed	=	1;

						pUnitManager.GetUserUnit().pMove.v2Direction.x	-=	0.2f;
						if( pUnitManager.GetUserUnit().pMove.v2Direction.x < -1 )
							pUnitManager.GetUserUnit().pMove.v2Direction.x	=	-1;
					}
					else if( CDefine.v2Temp.x > 0.1f )
					{
						pUnitManager.GetUserUnit().pMove.fSpeed	+=	0.2f;
						if( pUnitManager.GetUserUnit().pMove.fSpeed > 1 )
							pUnitManager.GetUserUnit().pMove.fSpeed	=	1;

						pUnitManager.GetUserUnit().pMove.v2Direction.x	+=	0.2f;
						if( pUnitManager.GetUserUnit().pMove.v2Direction.x > 1 )
							pUnitManager.GetUserUnit().pMove.v2Direction.x	=	1;
					}
					else if( CDefine.v2Temp.y < -0.1f )
					{
						pUnitManager.GetUserUnit().pMove.fSpeed	+=	0.2f;
						if( pUnitManager.GetUserUnit().pMove.fSpeed > 1 )
							pUnitManager.GetUserUnit().pMove.fSpeed	=	1;

						pUnitManager.GetUserUnit().pMove.v2Direction.y	-=	0.2f;
						if( pUnitManager.GetUserUnit().pMove.v2Direction.y < -1 )
							pUnitManager.GetUserUnit().pMove.v2Direction.y	=	-1;
					}
					else if( CDefine.v2Temp.y > 0.1f )
					{
						pUnitManager.GetUserUnit().pMove.fSpeed	+=	0.2f;
						if( pUnitManager.GetUserUnit().pMove.fSpeed > 1 )
							pUnitManager.GetUserUnit().pMove.fSpeed	=	1;

						pUnitManager.GetUserUnit().pMove.v2Direction.y	+=	0.2f;
						if( pUnitManager.GetUserUnit().pMove.v2Direction.y > 1 )
							pUnitManager.GetUserUnit().pMove.v2Direction.y	=	1;
					}
				}
				else
				{
					// On release both axes decay toward zero the same way as the horizontal axis
					// does in normal mode.
					pUnitManager.GetUserUnit().pMove.fSpeed	-=	0.2f;
					if( pUnitManager.GetUserUnit().pMove.fSpeed < 0 )
						pUnitManager.GetUserUnit().pMove.fSpeed	=	0;

					if( pUnitManager.GetUserUnit().pMove.v2Direction.x > 0 )
						pUnitManager.GetUserUnit().pMove.v2Direction.x	-=	0.2f;
					else if( pUnitManager.GetUserUnit().pMove.v2Direction.x < 0 )
						pUnitManager.GetUserUnit().pMove.v2Direction.x	+=	0.2f;

					if( (-0.25f < pUnitManager.GetUserUnit().pMove.v2Direction.x) && (pUnitManager.GetUserUnit().pMove.v2Direction.x < 0.25f) )
						pUnitManager.GetUserUnit().pMove.v2Direction.x	=	0;

					if( pUnitManager.GetUserUnit().pMove.v2Direction.y > 0 )
						pUnitManager.GetUserUnit().pMove.v2Direction.y	-=	0.2f;
					else if( pUnitManager.GetUserUnit().pMove.v2Direction.y < 0 )
						pUnitManager.GetUserUnit().pMove.v2Direction.y	+=	0.2f;

					if( (-0.25f < pUnitManager.GetUserUnit().pMove.v2Direction.y) && (pUnitManager.GetUserUnit().pMove.v2Direction.y < 0.25f) )
						pUnitManager.GetUserUnit().pMove.v2Direction.y	=	0;
				}
				break;
			}

			if( CSingleton< CInput >.Instance.eMoveControl == CInput.e_MoveControl.drag )
			{
				// Scans equipped skills for one that is usable, meaning its gauge is full or it
				// has charges with a non-zero charge maximum, while its slot key 1 to 3 or
				// matching UI button is held; slots other than 0 to 2 are ignored.
				bool	bSkillPress = false;
				Byte	i;
				CPlayerInfo.cEquipSkill	pEquipSkill;
				for( i = 0; i < pUnitManager.GetUserUnit().pPlayerInfo.lstEquipSkill.Count; i++ )
				{
					pEquipSkill	=	pUnitManager.GetUserUnit().pPlayerInfo.lstEquipSkill[i];
					if( pEquipSkill != null )
					{
						switch( pEquipSkill.btSlot )
						{
						case 0 :
							if( bSkillPress == false )
								if( (pEquipSkill.fMaxSkillGage <= pEquipSkill.fSkillGage) || ((pEquipSkill.btChargeCount > 0) && (pEquipSkill.btChargeMax > 0)) )
									if( Input.GetKey( KeyCode.Alpha1 ) == true || pUIManager.pGamePlayUI.GetUIButtonPressed( "btt_skill_set0" ) == true )
										bSkillPress = true;
							break;
						case 1 :
							if( bSkillPress == false )
								if( (pEquipSkill.fMaxSkillGage <= pEquipSkill.fSkillGage) || ((pEquipSkill.btChargeCount > 0) && (pEquipSkill.btChargeMax > 0)) )
									if( Input.GetKey( KeyCode.Alpha2 ) == true || pUIManager.pGamePlayUI.GetUIButtonPressed( "btt_skill_set1" ) == true )
										bSkillPress = true;
							break;
						case 2 :
							if( bSkillPress == false )
								if( (pEquipSkill.fMaxSkillGage <= pEquipSkill.fSkillGage) || ((pEquipSkill.btChargeCount > 0) && (pEquipSkill.btChargeMax > 0)) )
									if( Input.GetKey( KeyCode.Alpha3 ) == true || pUIManager.pGamePlayUI.GetUIButtonPressed( "btt_skill_set2" ) == true  )
										bSkillPress = true;
							break;
						}
					}
				}

				// 화살스킬 차지중일 때
				CPlayerSkill	pSkill	=	pUnitManager.GetUserUnit().pPlayerInfo.GetHavePlayerSkill( 105 );
				if( pSkill != null )
				{
					CPlayerSkillStreakArrow	pArrow = (CPlayerSkillStreakArrow)pSkill;
					if( pArrow != null )
						if( pArrow.GetMissileCount() > 0 )
							bSkillPress			=	true;
				}

				Boolean bAniAttack	=	false;
				if( pUnitManager.GetUserUnit().GetNextAnimState() == CAnimatorController.e_State.AttackReady )
					bAniAttack		=	true;

				// An upcoming AttackReady animation, a held skill or a reserved combo zeroes
				// speed, direction and v2UIPosition, so the unit stands still for that update.
				if( (bAniAttack == true) || (bSkillPress == true) || (pUnitManager.GetUserUnit().pPlayerInfo.bReserveCombo1 == true) )
				{
					pUnitManager.GetUserUnit().pMove.fSpeed					=	0;
					pUnitManager.GetUserUnit().pMove.v2Direction.x			=	0;
					pUnitManager.GetUserUnit().pMove.v2Direction.y			=	0;
					pUnitManager.GetUserUnit().pMove.v2UIPosition			=	Vector2.zero;
				}
			}

			// 게임종료
			if( CSingleton< CState >.Instance.NextEventState == CState.E_EVENT_STATES.ESTATE_RESULT )
			{
				// Once the result state is requested, movement is cleared on every playing update
				// until the state change is committed.
				pUnitManager.GetUserUnit().pMove.fSpeed	=	0;
				pUnitManager.GetUserUnit().pMove.v2Direction	=	Vector3.zero;
			}
			break;

		case CState.E_EVENT_STATES.ESTATE_END_GAME :
			if( m_bEndGameRecord == true && CSingleton< CInput >.Instance.Touch == true )
			{
			}

			if( pUIManager.pGamePlayUI.GetActiveUI( "Game_end_board_set" ) == true && CSingleton< CInput >.Instance.Touch == true )
			{
			}
			break;
		}
	}

	public void ConvertTouchto2D( ref Vector3 v3Result, ref Vector3 v3PrevResult )
	{
	}

	public Boolean bPossibleSkip
	{
		set { m_bPossibleSkip		=	value; }
		get { return m_bPossibleSkip; }
	}
}
