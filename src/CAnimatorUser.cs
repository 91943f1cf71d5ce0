/*
 * Drives a player character's gameplay reactions from its Animator state, building on the
 * CAnimatorController base. Each frame, Update maps the layer-0 state tag to an e_State value and
 * runs work in three stages. One-time entry actions fire when the state differs from
 * m_iOnEnterState. Exit clean-up fires when it differs from m_iPrevCurrentState. Per-frame actions
 * for the current state run last. Entry actions set playback speed, weapon trails, sounds, camera
 * views, aim UI, timed collision triggers and missile launches through the shared managers.
 * FixedUpdate separately regenerates HP and skill gauge, and helpers handle shooting skills,
 * invulnerability flashing and camera-raise effects.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[RequireComponent (typeof (Animator))]

public class CAnimatorUser  : CAnimatorController {

	/// <summary>
	/// Seconds of running accumulated since the last camera-raise effect; reset to zero on Run
	/// entry and after each raise.
	/// </summary>
	private float m_fRaiseTime = 0f;
	/// <summary>
	/// Last non-None state whose entry actions ran; AttackReady entry reads it before it is
	/// overwritten to tell whether the unit came from Run.
	/// </summary>
	private e_State m_ePrevState;
	/// <summary>
	/// Time.time at AttackReady entry; AttackShoot measures aim duration from here.
	/// </summary>
	private float m_fAttackReadyStartTime = 0f;
	/// <summary>
	/// Aim completion value written by SetAimPercent, clamped to at most 1.
	/// </summary>
	private float m_fAimPercent = 0f;
	public e_Character	eCharacter;
	
	/// <summary>
	/// Optional melee trail renderers; emission is switched off on every non-None state entry and
	/// back on only for melee, skill and dash-end states.
	/// </summary>
	[SerializeField] private MeleeWeaponTrail _trail1;
	[SerializeField] private MeleeWeaponTrail _trail2;
	
	/// <summary>
	/// Units keyed by an int whose shaders and weak points ResetOutLineMonster restores before
	/// emptying the map.
	/// </summary>
	private Dictionary< int, CUnit >	m_dicOutLineMonster = new Dictionary< int, CUnit >();
	
	/// <summary>
	/// Time.time of the last HP regeneration tick, or of the last frame spent at full HP.
	/// </summary>
	float m_fRecoverHPTime = 0f;
	
	/// <summary>
	/// Sideways animator input used every frame while rolling; captured on Roll entry and defaults
	/// to 1 when there is no horizontal direction.
	/// </summary>
	private float m_fRollMoveX = 1.0f;
	public enum e_Character : int 
	{
		woman = 0,
		man,
	}

	/// <summary>
	/// Stores the new joypad type on the unit's user info and then resets stat points, so changing
	/// the type always clears allocated points.
	/// </summary>
	public void SetJoypadType(CInput.e_JoypadType eJoypadType)
	{
		m_pUnit.pUser.pUserInfo.eJoypadType 	= eJoypadType;
		m_pUnit.pUser.pUserInfo.ResetStatsPoint();
	}
	/// <summary>
	/// Trails start off so they only appear when an attack state turns them on. Layer 1 gets full
	/// weight when the Animator has at least two layers. In the gameplay scene, a BALROG unit
	/// starts with its arrow object hidden, which attack states later show.
	/// </summary>
	void Start() 
	{
		if( _trail1 != null )
		_trail1.Emit = false;
		if( _trail2 != null )
		_trail2.Emit = false;
		
		// Base initialisation runs before pAnimator and m_pUnit are used below.
		baseStart();

		if (pAnimator.layerCount >= 2)
			SetLayerWeight(1, 1f);

		// The trail and layer set-up still applies when no unit is bound; only the
		// character-specific arrow handling needs m_pUnit.
		if( m_pUnit == null )	return;
		if( m_pUnit.sCharacterInfo.iIndex == (int)CDefine.E_CHARACTER.BALROG )
		{
			CVisualControl l_pVisualControl = (CVisualControl)CSingleton< CClient >.Instance.Control( CControl.EControlID.CI_VISUAL_CONTROL );
			if( l_pVisualControl.pUI != null && l_pVisualControl.pUI.strThisScene == CDefine.strSceneGamePlay )
			{
				CVisualManager	l_pVisualManager = (CVisualManager)Manager( CManager.EManagerID.MI_START_INIT );
				l_pVisualManager.RendererEnable( m_pUnit.sVisualIndex, CDefine.strObject_arrow, false );
			}
		}
	}
	private IEnumerator EnableLineRenderer( float fDelay, bool bValue )
	{
		yield return new WaitForSeconds( fDelay );
	}
	
	/// <summary>
	/// Only the upper bound is clamped; a negative value is stored as given.
	/// </summary>
	public void SetAimPercent( float fValue )
	{
		if( 1.0f < fValue ) fValue = 1.0f;
		m_fAimPercent = fValue;
	}
	
	public float GetAimPercent()
	{
		return m_fAimPercent;
	}
	
	/// <summary>
	/// Entry detection compares the tag-mapped state with m_iOnEnterState, so a transition between
	/// two states that share a tag produces no new entry. Only units of type user get gameplay
	/// handling; other types fall through to the empty default.
	/// </summary>
	void Update() 
	{

		if (pAnimator == null)		return;
		
		if( m_pUnit == null )	return;
		
		//VisualControl
		CVisualControl	l_pVisualControl 		= (CVisualControl)CSingleton< CClient >.Instance.Control( CControl.EControlID.CI_VISUAL_CONTROL );
		// Nothing runs, including baseUpdate, until a UI exists, because the scene check below
		// reads it.
		if( l_pVisualControl.pUI == null )	return;

		baseUpdate();
		
		AnimatorStateInfo info = pAnimator.GetCurrentAnimatorStateInfo(0);
		// States are identified by tag hash, not by name, so every Animator state must carry a tag
		// that GetStateToHash recognises.
		e_State eNextState = GetStateToHash(info.tagHash);
		
		// Outside the gameplay scene, only the motion index and the terminal Die, Win and Lose
		// states are handled; no gameplay side effects run.
		if( l_pVisualControl.pUI.strThisScene != CDefine.strSceneGamePlay )
		{
			if (m_iOnEnterState != (int)eNextState)
			{
				SetMotionIndex(eNextState);
				m_iOnEnterState = (int)eNextState;
				switch (eNextState)
				{
				case e_State.Die:
				case e_State.Win:
				case e_State.Lose:
					SetAnimState(120);
					break;
				}
			}
			return;
		}
		
		switch(m_pUnit.eUnitType)
		{
		case CUnit.e_UnitType.user:
			if (m_iOnEnterState != (int)eNextState)
			{
				SetMotionIndex(eNextState);
				m_iOnEnterState = (int)eNextState;
	
				// None is skipped so that an untagged state neither resets trails and motion
				// timing nor becomes m_ePrevState.
				if( eNextState != CAnimatorController.e_State.None )
				{
					if( _trail1 != null )
						_trail1.Emit = false;
					if( _trail2 != null )
						_trail2.Emit = false;
					m_pUnit.fDoMotionTime 	= 0;
					// fEndMotionTime takes the clip length at speed 1; the attack cases later
					// scale their collision windows from it by the speed set afterwards.
					m_pUnit.fEndMotionTime 	= info.length;
					// Speed is reset to 1 first, and each case below overrides it; states with no
					// override keep 1.
					SetSpeed( 1.0f );
				}
				
				switch (eNextState)
				{
				case e_State.Idle:
					m_pUnit.pUnitInfo.bHitted = false;
					m_pUnit.pUnitInfo.bRoll = false;
						
					//Camera
					CCameraManager	l_pIdleCameraManager;
					l_pIdleCameraManager	= (CCameraManager)Manager(CManager.EManagerID.MI_CAMERA_MANAGER);
					// The aim UI and outline reset run only for the local player using the fast
					// joypad with skill slot 0. The aim ring is hidden immediately and then
					// re-shown with a 0.5 argument, and the aim bar set is hidden.
					if( m_pUnit.lUserSeq == CSingleton< CClient >.Instance.pUser.lUserSeq &&
						m_pUnit.pUser.pUserInfo.eJoypadType == CInput.e_JoypadType.fast &&
						m_pUnit.pPlayerInfo.btUseSkillSlot == 0 )
					{
						l_pIdleCameraManager.SetPlayingCameraView( CCameraManager.e_PlayingCameraView.normal );
						l_pIdleCameraManager.fCameraViewStartTime	= 0;
						ResetOutLineMonster();
						
						//UI
						CUIManager		l_pUIAimRoundManager;
						l_pUIAimRoundManager	= (CUIManager)Manager( CManager.EManagerID.MI_UI_MANAGER );
						l_pUIAimRoundManager.pGamePlayUI.ActiveUI( CDefine.strObject_aim_round, false, true );
						l_pUIAimRoundManager.pGamePlayUI.ActiveUI( CDefine.strObject_aim_round, 	  true, false,  0.5f );
						l_pUIAimRoundManager.pGamePlayUI.ActiveUI( CDefine.strObject_aim_bar_set, false, true );
					}
					break;
				case e_State.Run:
					// fAddMoveSpeed replaces fMoveSpeed rather than scaling it: with fMoveSpeed
					// 1.2 and fAddMoveSpeed 1.5 the final speed is 1.5.
					SetSpeed( m_pUnit.pPlayerInfo.fMoveSpeed );
					if( m_pUnit.pPlayerInfo.fAddMoveSpeed != 0 )
						SetSpeed( m_pUnit.pPlayerInfo.fAddMoveSpeed );

					m_pUnit.pUnitInfo.bHitted 	= false;
					m_pUnit.pUnitInfo.bRoll  	= false;
							
					//UI
					CUIManager		l_pAnimatorUIManager;
					l_pAnimatorUIManager	= (CUIManager)Manager( CManager.EManagerID.MI_UI_MANAGER );
					if( m_pUnit.pUser.lUserSeq == CSingleton< CClient >.Instance.pUser.lUserSeq &&
						CSingleton< CInput >.Instance.eAutoFire != CInput.e_AutoFire.none	 )
					{
						l_pAnimatorUIManager.pGamePlayUI.ResetAutoFire();
					}
					
					m_fRaiseTime 	= 0.0f;
					PlayRaise();
					break;
				case e_State.AttackReady:
					//joypad (move_deerhunter)
					if( CSingleton< CInput >.Instance.eMoveControl == CInput.e_MoveControl.drag )
					{
						if( m_pUnit.lUserSeq == CSingleton< CClient >.Instance.pUser.lUserSeq )
						{
							m_pUnit.pMove.fSpeed 		= 0.0f;
							m_pUnit.pMove.v2Direction.x = 0.0f;
							m_pUnit.pMove.v2Direction.y = 0.0f;
						}
						m_pUnit.pMove.fSpeed 		= 0.0f;
						m_pUnit.pMove.v2Direction 	= Vector3.zero;
					}
					// Start of the aim period that AttackShoot turns into the aim percent.
					m_fAttackReadyStartTime = Time.time;
					if( m_pUnit.pUser.pUserInfo.eJoypadType == CInput.e_JoypadType.deerHunter ||
					   m_pUnit.pUser.pUserInfo.eJoypadType == CInput.e_JoypadType.deerHunter_Press )
					{
						// Deer-hunter joypad types clear both the horizontal move input and the
						// cached roll value.
						SetRollMoveX(0.0f);
					}
					if( m_pUnit.lUserSeq == CSingleton< CClient >.Instance.pUser.lUserSeq )
					{
						//Camera
						CCameraManager	l_pAttackReadyCameraManager;
						l_pAttackReadyCameraManager	= (CCameraManager)Manager( CManager.EManagerID.MI_CAMERA_MANAGER );
						l_pAttackReadyCameraManager.SetPlayingCameraView( CCameraManager.e_PlayingCameraView.attackReady );

						//Trigger
						CTriggerManager l_pTriggerManagerAttackReady;
						l_pTriggerManagerAttackReady	= (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
						// Pending delayed camera-view triggers are removed so an earlier one
						// cannot switch the camera away from the aim view.
						l_pTriggerManagerAttackReady.RemoveTrigger( typeof( CTriggerPlayingCameraView ) );
						if( m_pUnit.pUser.pUserInfo.eJoypadType == CInput.e_JoypadType.fast &&
							m_pUnit.pPlayerInfo.btUseSkillSlot == 0 )
						{
							l_pAttackReadyCameraManager.fCameraViewStartTime	= 0;
						}

						//UI
						CUIManager		l_pUIAimRoundManager;
						l_pUIAimRoundManager	= (CUIManager)Manager( CManager.EManagerID.MI_UI_MANAGER );
						l_pUIAimRoundManager.pGamePlayUI.ActiveUI( CDefine.strObject_aim_round, true, true );
						l_pUIAimRoundManager.pGamePlayUI.ActiveUI( CDefine.strObject_aim_bar_set, true, true );
						l_pUIAimRoundManager.pGamePlayUI.UpdateAutoFire();
					}
						
					// For movingShot, aiming out of a run plays at 40 percent of attack speed:
					// with fAttackSpeed 1.5 this gives 0.6 instead of 1.5. m_ePrevState still
					// holds the previous state here because it is updated only after this switch.
					if( CSingleton< CInput>.Instance.eJoypadType == CInput.e_JoypadType.movingShot )
					{
						if( m_ePrevState == e_State.Run )
							SetSpeed( 0.4f * m_pUnit.pPlayerInfo.fAttackSpeed );
						else
							SetSpeed( 1.0f * m_pUnit.pPlayerInfo.fAttackSpeed );
					}
					else
						SetSpeed( m_pUnit.pPlayerInfo.fAttackSpeed );
					CSoundManager	l_pSoundManager_AttackReadyStart;
					l_pSoundManager_AttackReadyStart	= (CSoundManager)Manager( CManager.EManagerID.MI_SOUND_MANAGER );
					// Starts the aim motion sound; AttackShoot stops the same key before playing
					// its fire sound.
					l_pSoundManager_AttackReadyStart.PlayMotionSound( m_pUnit.sCharacterInfo.iIndex, "조준", false, 0.0f );
					m_pUnit.pUnitInfo.bHitted 	= false;
					m_pUnit.pUnitInfo.bRoll  	= false;

					//VisualManager
					if( m_pUnit.sCharacterInfo.iIndex == (int)CDefine.E_CHARACTER.BALROG )
					{
						CVisualManager	l_pvisualManager_AttackReadyStart;
						l_pvisualManager_AttackReadyStart = (CVisualManager)Manager( CManager.EManagerID.MI_START_INIT );
						// BALROG shows its arrow object while aiming; leaving the attack family
						// hides it again.
						l_pvisualManager_AttackReadyStart.RendererEnable( m_pUnit.sVisualIndex, CDefine.strObject_arrow, true );
					}
					
					break;
				case e_State.AttackIdle:
					SetSpeed( m_pUnit.pPlayerInfo.fAttackSpeed );
					if( m_pUnit.lUserSeq == CSingleton< CClient >.Instance.pUser.lUserSeq )
					{
						//Camera
						CCameraManager	l_pAttackIdleCameraManager;
						l_pAttackIdleCameraManager	= (CCameraManager)Manager( CManager.EManagerID.MI_CAMERA_MANAGER );
						l_pAttackIdleCameraManager.SetPlayingCameraView( CCameraManager.e_PlayingCameraView.AttackIdle );

						//Trigger
						CTriggerManager l_pTriggerManagerAttackIdle;
						l_pTriggerManagerAttackIdle		= (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
						// As in AttackReady, pending camera-view triggers are removed so the
						// AttackIdle view stays.
						l_pTriggerManagerAttackIdle.RemoveTrigger( typeof( CTriggerPlayingCameraView ) );
					}
					break;
				case e_State.AttackShoot:
					SetSpeed( m_pUnit.pPlayerInfo.fAttackSpeed );
					CCameraManager	l_pAttackShootCameraManager;
					l_pAttackShootCameraManager	= (CCameraManager)Manager( CManager.EManagerID.MI_CAMERA_MANAGER );
					// Camera, aim UI, outline reset and shoot effect apply only to the local
					// player, while missiles below launch for any user unit.
					if( m_pUnit.lUserSeq == CSingleton< CClient >.Instance.pUser.lUserSeq )
					{
						CTriggerManager l_pTriggerManagerAttackShoot;
						l_pTriggerManagerAttackShoot	= (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
						// Fast joypad with skill slot 0 switches back to the normal view at once;
						// other set-ups schedule the switch 0.5 seconds later through a trigger.
						if( m_pUnit.pUser.pUserInfo.eJoypadType == CInput.e_JoypadType.fast &&
							m_pUnit.pPlayerInfo.btUseSkillSlot == 0 )
						{
							l_pAttackShootCameraManager.SetPlayingCameraView( CCameraManager.e_PlayingCameraView.normal );
						}
						else
						{
							l_pTriggerManagerAttackShoot.CreateTrigger( new CTriggerPlayingCameraView(  Time.time + 0.5f, 0.0f, CCameraManager.e_PlayingCameraView.normal, false ) );
						}
					
						//UI
						CUIManager		l_pUIAimRoundManager;
						l_pUIAimRoundManager	= (CUIManager)Manager( CManager.EManagerID.MI_UI_MANAGER );
						l_pUIAimRoundManager.pGamePlayUI.ActiveUI( CDefine.strObject_aim_round, false, true );
						l_pUIAimRoundManager.pGamePlayUI.ActiveUI( CDefine.strObject_aim_round, true, false,  0.5f );
						l_pUIAimRoundManager.pGamePlayUI.ActiveUI( CDefine.strObject_aim_bar_set, false, true );
						
						// Clears outline highlighting gathered during aiming before the shot is
						// shown.
						ResetOutLineMonster();
						
						l_pUIAimRoundManager.ShootEffect( m_pUnit.pVisual.dicBipSocket[ "ArrowSocket" ].position );
		
					}
					
					CSoundManager	l_pSoundManager_AttackShoot;
					l_pSoundManager_AttackShoot	= (CSoundManager)Manager( CManager.EManagerID.MI_SOUND_MANAGER );
					
					CUnitManager	l_pUnitManager;
					l_pUnitManager = (CUnitManager)Manager( CManager.EManagerID.MI_UNIT_MANAGER );
					
					l_pSoundManager_AttackShoot.StopMotionSound( m_pUnit.sCharacterInfo.iIndex, "조준" );
					l_pSoundManager_AttackShoot.PlayMotionSound( m_pUnit.sCharacterInfo.iIndex, "발사", false, 0.0f );
					Vector3		l_v3Origin 				= Vector3.zero;
					// Mage characters fire one missile per stored charge; every other attack type
					// fires a single missile along a ray chosen by joypad type.
					if( m_pUnit.sCharacterInfo.eAttackType == stCardInfo.e_AttackType.mage )
					{
						float	l_fAddLaunchDelay 		= 0.0f;
						// With no charges stored, a mage's shot launches nothing in this branch.
						if( 0 < m_pUnit.pPlayerInfo.btChargeCount  )
						{
							//몬스터 찾기
							CUnit						l_pUnit;
							l_pUnit						= null;
							List< Vector3 >				l_lstMonsterPostion;
							l_lstMonsterPostion			= new List< Vector3 >();
							// Collects the positions of units that AttackAble accepts and that lie
							// within fSearchRange on the 2D distance from this unit.
							for( int i = 0; i < l_pUnitManager.lstUnit.Count; ++i )
							{
								l_pUnit = l_pUnitManager.lstUnit[ i ];
								//공격 가능한 몬스터 검색해서 넣기 
								if( l_pUnitManager.AttackAble( m_pUnit, l_pUnit, true , true) == true )
								{
									float	l_fDist 		=	CDefine.GetDistance2D( m_pUnit.pMove.vPosition, l_pUnit.pMove.vPosition );
									if( l_fDist <= m_pUnit.pPlayerInfo.fSearchRange )
									{
										l_lstMonsterPostion.Add( l_pUnit.pMove.vPosition );
									}
								}
							}
							CMissileManager					l_pMissileManager;
							l_pMissileManager				= (CMissileManager)Manager( CManager.EManagerID.MI_MISSILE_MANAGER  );
			
							stMissileInfo					l_stMissileInfo;
							l_stMissileInfo					= l_pMissileManager.GetMissileInfo( m_pUnit.sCharacterInfo.iMissileIndex );
							Vector3							l_v3MissileLaunchPos 	= m_pUnit.pVisual.dicBipSocket["ArrowSocket"].position;
						 	// k holds the charge count taken at loop start, so decrementing
						 	// btChargeCount inside the loop does not shorten it. A successful
						 	// SkillShoot breaks this loop only, so the shoot counter and BALROG
						 	// arrow hiding below still run.
						 	for( byte k = m_pUnit.pPlayerInfo.btChargeCount, i = 0; i < k; ++i )
							{
								Vector3		l_v3TargetVec 				= Vector3.zero;
								byte		l_btxorValue				= 0;
								if( l_lstMonsterPostion.Count > 0 )
								{
									// Shot i targets the i-th collected position while there are
									// enough; later shots pick a random one. For 3 charges and 2
									// targets, shots 0 and 1 take targets 0 and 1, and shot 2
									// takes target 0 or 1 at random.
									if( l_lstMonsterPostion.Count <= i ) l_btxorValue	= (byte)(UnityEngine.Random.Range( 0, l_lstMonsterPostion.Count ));
									else								 l_btxorValue 			= i;
									l_v3TargetVec 				= l_lstMonsterPostion[ l_btxorValue ];
								}
								else
								{
									// With no targets in range, each shot aims 50 units ahead of
									// the visual's forward direction.
									l_v3TargetVec 				= m_pUnit.pVisual.pTransform.position + ( m_pUnit.pVisual.pTransform.forward * 50.0f );
								}
								// A missile info index of 0 means no missile is defined, so
								// nothing launches and no charge is consumed.
								if( l_stMissileInfo.iIndex != 0 )
								{
									Vector3		l_v3RayStartPos				= Vector3.zero;
									Vector3		l_v3RayDirection			= Vector3.zero;
									Ray			l_ray;
									l_v3RayStartPos		= l_v3MissileLaunchPos;
									l_v3RayDirection	= ( l_v3TargetVec - l_v3MissileLaunchPos ).normalized;
									
									l_ray						= new Ray( l_v3RayStartPos, l_v3RayDirection );
									
									float						l_fEndValue; 
									float						l_fValue; //shoot연출 체크
									l_fEndValue					= 1.0f;
									l_fValue					= CDefine.CalPercent( l_fEndValue, Time.time - m_fAttackReadyStartTime );
									SetAimPercent( l_fValue );
									// If the active skill consumes this ray, no further charges
									// fire on this shot.
									if( SkillShoot( l_ray ) == true ) break;
									
									float 		l_fShotRangeDist = 0.0f;
									float 		l_fShotRangeY = 0.0f;
									// Shots rotate through three side offsets: i % 3 == 0 gives no
									// offset, 1 gives 90 degrees and 0.5 units, 2 gives 270
									// degrees and 0.5 units. Shots 0, 1 and 2 therefore go
									// straight, then to one side, then to the other.
									int			l_iDirecitonValue = Mathf.FloorToInt( i % 3 );
									if( l_iDirecitonValue == 0 )
									{
										l_fShotRangeDist = 0.0f;
										l_fShotRangeY 	 = 0.0f;
									}
									else if( l_iDirecitonValue == 1 )
									{
										l_fShotRangeDist = 90.0f;
										l_fShotRangeY 	 = 0.5f;
									}
									else if( l_iDirecitonValue == 2 )
									{
										l_fShotRangeDist = 270.0f;
										l_fShotRangeY 	 = 0.5f;
									}
									Vector3			l_v3RayOrigin 	= Vector3.zero; 
									Vector3			l_v3RayDirTarget = Vector3.zero; 
									l_v3RayOrigin 		= l_ray.origin;
									l_v3RayDirTarget 	= l_ray.origin + ( l_ray.direction * 100.0f );
									
									if( l_fShotRangeDist != 0 || l_ray.origin != Vector3.zero )
									{
										// The angle is the ray's heading on the XZ plane, turned
										// by the shot's extra degrees. The origin then shifts by
										// l_fShotRangeY along that angle, which is zero for the
										// straight shot.
										CDefine.fTemp 		= 360.0f - CDefine.CalDegree( l_v3RayOrigin.x, l_v3RayOrigin.z, l_v3RayDirTarget.x, l_v3RayDirTarget.z ) + l_fShotRangeDist;
										l_v3RayOrigin.x		= (-l_fShotRangeY) * Mathf.Cos( CDefine.fTemp * Mathf.Deg2Rad ) + l_v3RayOrigin.x;
										l_v3RayOrigin.z		= l_fShotRangeY * Mathf.Sin( CDefine.fTemp * Mathf.Deg2Rad ) + (  ( l_v3RayOrigin.z ) );
									}
									// The spawn point is 10 units along the ray from the socket,
									// and the shifted origin is passed as a separate argument.
									// Each launch is delayed 0.1 seconds more than the previous
									// one: 0, 0.1, 0.2 and so on.
									l_pMissileManager.CreateMissile( m_pUnit, l_ray.origin + ( l_ray.direction * 10.0f ) , 
									                                 l_stMissileInfo.iIndex, l_stMissileInfo.strLaunchSound, 
								                                     0, Time.time + l_fAddLaunchDelay, 
								                                     "ArrowSocket", Vector3.zero, 
								                                     l_v3RayOrigin, CUnit.e_UnitType.user );
								                                     
									m_pUnit.pPlayerInfo.btChargeCount--;
									l_fAddLaunchDelay 	+= 0.1f;
								}
							}
						}
					}
					else
					{
						Ray		l_Ray;
						// Normal joypad aims from the arrow socket at the UI auto-target, or 50
						// units ahead of this transform's forward direction when no target is set
						// (zero vector).
						if( CSingleton< CInput >.Instance.eJoypadType == CInput.e_JoypadType.normal )
						{
							//AutoAim
							Vector3		l_v3RayStartPos		= m_pUnit.pVisual.dicBipSocket[ "ArrowSocket" ].position;
							Vector3		l_v3RayDirection	= Vector3.zero;
							Vector3 	l_v3TargetPos 		= Vector3.zero;
							CUIManager	l_pTargetCheckUI;
							l_pTargetCheckUI			= (CUIManager)Manager( CManager.EManagerID.MI_UI_MANAGER );
							l_v3TargetPos 				= l_pTargetCheckUI.pGamePlayUI.GetAutoTarget();
							if( l_v3TargetPos == Vector3.zero )
							{
								l_v3TargetPos 	= m_pUnit.pVisual.pTransform.position + ( transform.forward * 50.0f );
							}
							l_v3RayDirection	= ( l_v3TargetPos - l_v3RayStartPos  ).normalized;
							
							l_Ray						= new Ray( l_v3RayStartPos, l_v3RayDirection );
						}
						else if( ( CSingleton< CInput >.Instance.eJoypadType == CInput.e_JoypadType.movingShot ) ||
		                         ( CSingleton< CInput >.Instance.eJoypadType == CInput.e_JoypadType.warmingUp ) )
						{
							CUIManager	l_pTargetCheckUI;
							l_pTargetCheckUI			= (CUIManager)Manager( CManager.EManagerID.MI_UI_MANAGER );
							l_v3Origin 					= l_pTargetCheckUI.pGamePlayUI.GetLocalPosition( CDefine.strObject_aim_set );
													
							l_pTargetCheckUI.pGamePlayUI.SetLocalPosition( CDefine.strObject_Hit_wind_001_set, l_v3Origin, null );
							
							l_v3Origin					= CDefine.ConvertPosUItoScreen( l_v3Origin );
							l_Ray						= l_pAttackShootCameraManager.GetCamera( CCameraManager.E_CAMERA.CAMERA_MAIN ).ScreenPointToRay( l_v3Origin );
						
							Vector3											l_v3MousePos		= l_pUnitManager.GetHitPoint();
							if( l_v3MousePos != Vector3.zero )
							{
								Vector3											l_v3RayStartPos		= m_pUnit.pVisual.dicBipSocket[ "ArrowSocket" ].position;
								Vector3											l_v3RayDirection	= Vector3.zero;
								l_v3RayDirection	= ( l_v3MousePos - l_v3RayStartPos  ).normalized;
								
								l_Ray						= new Ray( l_v3RayStartPos, l_v3RayDirection );
							}
						}
						else
						{
							// Other joypad types cast the ray through the screen centre.
							l_v3Origin.x				= Screen.width * 0.5f;
							l_v3Origin.y				= Screen.height * 0.5f;
							l_v3Origin.z				= 0;
							l_Ray						= l_pAttackShootCameraManager.GetCamera( CCameraManager.E_CAMERA.CAMERA_MAIN ).ScreenPointToRay( l_v3Origin );
						}
						float						l_fEndValue; 
						float						l_fValue; //shoot연출 체크
						l_fEndValue					= 1.0f;
						l_fValue					= CDefine.CalPercent( l_fEndValue, Time.time - m_fAttackReadyStartTime );
						SetAimPercent( l_fValue );
						
						// A skill that consumes the shot replaces the normal missile, and this
						// break leaves the whole AttackShoot case, so the shoot counter and BALROG
						// arrow hiding below are skipped.
						if( SkillShoot( l_Ray ) == true ) break;
					
						CMissileManager l_pMissileManager;
						l_pMissileManager = (CMissileManager)Manager( CManager.EManagerID.MI_MISSILE_MANAGER  );

						stMissileInfo l_stMissileInfo;
						l_stMissileInfo = l_pMissileManager.GetMissileInfo( m_pUnit.sCharacterInfo.iMissileIndex );
						if( l_stMissileInfo.iIndex != 0 )
						{
							//player passive skill
							stSkillPassive	l_stSkillPassive;
							// A triggered passive starts its own timed launcher. If it names a
							// missile, that missile replaces the character's default for this
							// shot.
							l_stSkillPassive	= m_pUnit.pPlayerInfo.SkillRunPassive( e_InvokeType.rangeAttack, CSingleton<CRandomTable>.Instance.GetRandom( 48 ) );
							if( l_stSkillPassive.iIndex != 0 )
							{
								CTriggerManager	l_pTriggerManagerPassive;
								l_pTriggerManagerPassive	= (CTriggerManager)Manager( CManager.EManagerID.MI_TRIGGER_MANAGER );
								l_pTriggerManagerPassive.CreateTrigger( new CTriggerPassiveLauncher( Time.time, l_stSkillPassive.fDuration, l_stSkillPassive.iIndex ) );
								if( l_stSkillPassive.iMissileIndex != 0 )
								{
									l_stMissileInfo		= l_pMissileManager.GetMissileInfo( l_stSkillPassive.iMissileIndex );
								}
							}
							l_pMissileManager.CreateMissile( m_pUnit, l_Ray.origin + ( l_Ray.direction * 10.0f ) , 
						                                 l_stMissileInfo.iIndex, l_stMissileInfo.strLaunchSound , 
					                                     0, Time.time, 
					                                     "ArrowSocket", Vector3.zero, 
					                                     Vector3.zero, CUnit.e_UnitType.user );
						}
					}
					
					// Shots count only during active play and not once the next state is the
					// result screen.
					if( CSingleton< CState>.Instance.EventState == CState.E_EVENT_STATES.ESTATE_PLAYING &&
						CSingleton< CState>.Instance.NextEventState != CState.E_EVENT_STATES.ESTATE_RESULT )
					{
						m_pUnit.pPlayerInfo.iShootCount ++;
					}
					
					//VisualManager
					if( m_pUnit.sCharacterInfo.iIndex == (int)CDefine.E_CHARACTER.BALROG )
					{
						CVisualManager	l_pVisualManagerAttackShoot;
						l_pVisualManagerAttackShoot = (CVisualManager)Manager( CManager.EManagerID.MI_START_INIT );
						l_pVisualManagerAttackShoot.RendererEnable( m_pUnit.sVisualIndex, CDefine.strObject_arrow, false );
					}
					break;
				case e_State.AttackReload:
					// Anim state 120 is set here as in the other action states, and the camera
					// returns to the normal view 0.5 seconds after the reload starts.
					SetAnimState(120);
					CTriggerManager l_pTriggerManagerAttackReload;
					l_pTriggerManagerAttackReload	= (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
					l_pTriggerManagerAttackReload.CreateTrigger( new CTriggerPlayingCameraView(  Time.time + 0.5f, 0.0f, CCameraManager.e_PlayingCameraView.normal, false ) );
					break;
				case e_State.Roll:
					CTriggerManager l_pTriggerManagerRoll;
					l_pTriggerManagerRoll	= (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
					l_pTriggerManagerRoll.CreateTrigger( new CTriggerPlayingCameraView(  Time.time + 0.5f, 0.0f, CCameraManager.e_PlayingCameraView.normal, false ) );
					// When fAddMoveSpeed is 0 the roll keeps the speed of 1 set on entry.
					// Otherwise, for example, 1.5 × fAvoidDistance 2 gives a speed of 3.
					if( m_pUnit.pPlayerInfo.fAddMoveSpeed != 0 )
						SetSpeed( m_pUnit.pPlayerInfo.fAddMoveSpeed * m_pUnit.pPlayerInfo.fAvoidDistance );
					CSoundManager	l_pSoundManager_Roll;
					l_pSoundManager_Roll = (CSoundManager)Manager( CManager.EManagerID.MI_SOUND_MANAGER );
					l_pSoundManager_Roll.PlayMotionSound( m_pUnit.sCharacterInfo.iIndex, "회피", false, 0.0f );
					// All collision stays off for the roll. Leaving Roll re-enables body collision
					// through EnableOnOneHitCollision.
					m_pUnit.EnableAllCollision( false );
					SetAnimState(0);
					if( m_pUnit.lUserSeq == CSingleton< CClient >.Instance.pUser.lUserSeq )
					{
						CUIManager	l_pRollUIManager;
						l_pRollUIManager	= (CUIManager)Manager( CManager.EManagerID.MI_UI_MANAGER );

						bool	l_bOnMoveJoystick		= false;
						// For the local player, a roll started while exactly one touch holds the
						// move joystick follows the joystick direction at full move speed.
						if( l_pRollUIManager.pGamePlayUI.GetUIJoystickTabCount( CDefine.strObject_Joystick_move) == 1 )
							l_bOnMoveJoystick	= true;
						CDefine.v2Temp						= l_pRollUIManager.pGamePlayUI.GetUIJoystickPosition( CDefine.strObject_Joystick_move );
						//Set Follow Joystick ( PC use	: 무빙샷 구르기 움직임)
						if( l_bOnMoveJoystick )
						{
							m_pUnit.pMove.fSpeed 		= 1.0f;
							m_pUnit.pMove.v2Direction	= CDefine.v2Temp;
							m_pUnit.pMove.v2UIPosition	= CDefine.v2Temp;
						}
					}
					// Except with the deerHunter joypad, the roll direction comes from the current
					// horizontal input, falling back to 1 when it is 0. Per-frame Roll handling
					// feeds this value to the Animator.
					if( m_pUnit.pUser.pUserInfo.eJoypadType != CInput.e_JoypadType.deerHunter )
					{
						if( m_pUnit.pMove.v2Direction.x == 0.0f )
							m_fRollMoveX = 1.0f;
						else
							m_fRollMoveX				= m_pUnit.pMove.v2Direction.x;
					}
					//Visual Rotation
					CVisualManager		l_pVisualManagerRoll;
					l_pVisualManagerRoll	= (CVisualManager)Manager( CManager.EManagerID.MI_START_INIT );
					if( m_pUnit.pMove.v2UIPosition	!= Vector2.zero )
					{
						// Turns the joystick vector into a yaw on the visual so the roll faces the
						// input direction; a zero vector keeps the current facing.
						CDefine.fTemp3				= 360.0f - CDefine.CalDegree( 0, 0, -m_pUnit.pMove.v2UIPosition.y, m_pUnit.pMove.v2UIPosition.x  );
						l_pVisualManagerRoll.ResetRotation( m_pUnit.sVisualIndex );
						l_pVisualManagerRoll.SetRotation( m_pUnit.sVisualIndex, new Vector3( 0, CDefine.fTemp3, 0 ) );
					}
					
					//Camera raise
					PlayRaise();
						
					m_pUnit.pPlayerInfo.bNoDotge 			= false;
					// A slot of 255 is checked before the lookup; any other slot's skill has its
					// shoot-fail handling run because rolling interrupts it.
					if( m_pUnit.pPlayerInfo.btUseSkillSlot != 255 )
					{
						CPlayerSkill		l_pPlayerSkill;
						l_pPlayerSkill		= m_pUnit.pPlayerInfo.GetHavePlayerSkill( m_pUnit.pPlayerInfo.btUseSkillSlot );
						if( l_pPlayerSkill != null )
						{
							l_pPlayerSkill.ShootFailProcess();
						}
					}
					break;
				case e_State.Attack:
				case e_State.Attack2:
				case e_State.Attack3:
				case e_State.Attack4:
				case e_State.Attack5:
					SetSpeed( m_pUnit.pPlayerInfo.fAttackSpeed );
					if( _trail1 != null )
						_trail1.Emit = true;
					if( _trail2 != null )
						_trail2.Emit = true;
					
					CSoundManager			l_pSoundManagerAttack;
					l_pSoundManagerAttack	= (CSoundManager)Manager( CManager.EManagerID.MI_SOUND_MANAGER );
					// The sound name appends a number computed from the state's enum value minus
					// an offset: 10 for Attack, 14 for the others. Attack4 and Attack5 pass 0.1 as
					// the last argument instead of 0.0.
					if( eNextState == CAnimatorController.e_State.Attack )
						l_pSoundManagerAttack.PlayMotionSound( m_pUnit.sCharacterInfo.iIndex, "공격" + ( (int)( eNextState ) - 10 + 1 ).ToString(), false, 
					                                      	0.0f );
					else if( eNextState == CAnimatorController.e_State.Attack4 ||
							 eNextState == CAnimatorController.e_State.Attack5 )
						l_pSoundManagerAttack.PlayMotionSound( m_pUnit.sCharacterInfo.iIndex, "공격" + ( (int)( eNextState ) - 14 + 1 ).ToString(), false, 
					                                      	0.1f );
					else
						l_pSoundManagerAttack.PlayMotionSound( m_pUnit.sCharacterInfo.iIndex, "공격" + ( (int)( eNextState ) - 14 + 1 ).ToString(), false, 
					                                      	0.0f );
					SetAnimState(120);
					
					
					CTriggerManager			l_pTriggerManagerAttack;
					l_pTriggerManagerAttack	= (CTriggerManager)Manager( CManager.EManagerID.MI_TRIGGER_MANAGER );
					CUnitManager			l_pUnitManagerAttack;
					l_pUnitManagerAttack 	= (CUnitManager)Manager( CManager.EManagerID.MI_UNIT_MANAGER );
					CUnit					l_pMonster;
					// If the nearest enemy is closer than 3 units, the swing turns to face it and
					// the joystick facing is cleared so the per-frame rotation does not override
					// it.
					l_pMonster				= l_pUnitManagerAttack.SearchToNearestEnemy( m_pUnit, false, true );
					//몬스터가 앞에 있을 경우 목표방향 수정
					if( l_pMonster != null && Vector3.Distance( m_pUnit.pMove.vPosition, l_pMonster.pMove.vPosition ) < 3.0f )
					{
						m_pUnit.SetTargetRotation( m_pUnit.pVisual.pTransform.position, l_pMonster.pMove.vPosition );
						m_pUnit.pMove.v2UIPosition	= Vector2.zero;
					}
					// The weapon hit window is driven only by the two triggers below, so weapon
					// collision is switched off first.
					m_pUnit.EnableCollision( CCollisionProcess.e_CollisionPart.WEAPON, false, 0 );
					
					// The window opens at fAttackStartDecisionTime, or at 20 percent of the clip
					// length when that is 0. Both ends are divided by the current speed: for a 1.0
					// s clip at speed 2 it opens after 0.1 s and closes after 0.5 s.
					float		l_fFirstShotTime				= m_pUnit.sCharacterInfo.fAttackStartDecisionTime;
					if( l_fFirstShotTime == 0 )
					{
						l_fFirstShotTime					= m_pUnit.fEndMotionTime * 0.2f;
					}
					if( GetSpeed() != 0 )
					{
						l_fFirstShotTime					/= GetSpeed();
					}
					// Pending collision triggers from an earlier swing are removed so a combo step
					// cannot inherit an old window.
					l_pTriggerManagerAttack.RemoveTrigger( m_pUnit.iIndex, typeof( CTriggerEnableCollision ) );
					l_pTriggerManagerAttack.CreateTrigger( new CTriggerEnableCollision(  Time.time + l_fFirstShotTime, 0.0f, m_pUnit.iIndex, CCollisionProcess.e_CollisionPart.WEAPON, true, (int)eNextState ) );
				
					l_fFirstShotTime					= m_pUnit.sCharacterInfo.fAttackEndDecisionTime;
					if( l_fFirstShotTime == 0 )
					{
						l_fFirstShotTime					= m_pUnit.fEndMotionTime;
					}
					if( GetSpeed() != 0 )
					{
						l_fFirstShotTime					/= GetSpeed();
					}
					// Each swing starts with an empty hit list, so a unit can be hit once per
					// swing.
					m_pUnit.pPlayerInfo.lstHitUnitIndex.Clear();
					l_pTriggerManagerAttack.CreateTrigger( new CTriggerEnableCollision(  Time.time + l_fFirstShotTime, 0.0f, m_pUnit.iIndex, CCollisionProcess.e_CollisionPart.WEAPON, false, 0 ) );
					break;
				case e_State.Skill1:
				case e_State.Skill2:
				case e_State.Skill3:
				case e_State.Upgrade1:
				case e_State.Upgrade2:
				case e_State.Upgrade3:
					SetSpeed( m_pUnit.pPlayerInfo.fAttackSpeed );
					SetAnimState(120);
					if( _trail1 != null )
						_trail1.Emit = true;
					if( _trail2 != null )
						_trail2.Emit = true;
					// Skill and upgrade motions show BALROG's arrow object, as aiming does.
					if( m_pUnit.sCharacterInfo.iIndex == (int)CDefine.E_CHARACTER.BALROG )
					{
						CVisualManager	l_pVisualManagerAttackShoot;
						l_pVisualManagerAttackShoot = (CVisualManager)Manager( CManager.EManagerID.MI_START_INIT );
						l_pVisualManagerAttackShoot.RendererEnable( m_pUnit.sVisualIndex, CDefine.strObject_arrow, true );
					}
					break;
				case e_State.DashStart:
					SetAnimState(120);
					CUnitManager	l_pUnitManagerDash;
					l_pUnitManagerDash 	= (CUnitManager)Manager( CManager.EManagerID.MI_UNIT_MANAGER );
					CUnit 			l_pUnitDashTarget;
					// The dash runs only when the target index resolves to a unit; otherwise the
					// state is entered with no movement and no automatic change to DashEnd.
					l_pUnitDashTarget = l_pUnitManagerDash.GetUnit( m_pUnit.pPlayerInfo.iDashTargetIndex );
					if( l_pUnitDashTarget != null )
					{
						m_pUnit.SetTargetRotation( m_pUnit.pVisual.pTransform.position, l_pUnitDashTarget.pMove.vPosition );
						m_pUnit.pMove.v2UIPosition	= Vector2.zero;
						
						
						
						float				l_fMoveDistance;
						// The dash stops 1 unit short of the target (0.5 for SEN). Duration is
						// distance / 20: a target 11 units away gives 10 units over 0.5 seconds.
						l_fMoveDistance 	= Vector3.Distance( m_pUnit.pMove.vPosition, l_pUnitDashTarget.pMove.vPosition ) - 1.0f;
						if( m_pUnit.sCharacterInfo.iIndex == (int)CDefine.E_CHARACTER.SEN )
						{
							l_fMoveDistance += 0.5f;
						}
						
						float				l_fMoveSpeed;
						l_fMoveSpeed		= l_fMoveDistance / 20.0f;
						
						//이동
						CDefine.fTemp 					= 360.0f - CDefine.CalDegree( m_pUnit.pMove.vPosition.x, m_pUnit.pMove.vPosition.z, l_pUnitDashTarget.pMove.vPosition.x, l_pUnitDashTarget.pMove.vPosition.z );
						CDefine.v3Temp				= Vector3.zero;
						CDefine.v3Temp.x			= ( (-l_fMoveDistance) * Mathf.Cos( CDefine.fTemp * Mathf.Deg2Rad  ) ) + m_pUnit.pMove.vPosition.x;
						CDefine.v3Temp.z			= ( ( l_fMoveDistance )*  Mathf.Sin( CDefine.fTemp * Mathf.Deg2Rad ) ) + ( m_pUnit.pMove.vPosition.z ) ;
						CTriggerManager		l_pTriggerManagerDash;
						l_pTriggerManagerDash		=	(CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
						l_pTriggerManagerDash.CreateTrigger( new CTriggerMove( Time.time, l_fMoveSpeed, m_pUnit.iIndex, m_pUnit.pMove.vPosition, CDefine.v3Temp, true, 0.0f) );
						// 끝나면 돌진모션으로 복귀
						l_pTriggerManagerDash.CreateTrigger( new CTriggerAnimStateChange( Time.time + l_fMoveSpeed, 0.0f, m_pUnit.iIndex, (int)e_State.DashEnd, false ) );
						PlayRaise();
					}
					break;
				case e_State.DashEnd:
					SetSpeed( m_pUnit.pPlayerInfo.fAttackSpeed );
					SetAnimState(120);
					if( _trail1 != null )
						_trail1.Emit = true;
					if( _trail2 != null )
						_trail2.Emit = true;
					
					
					CSoundManager	l_pSoundManagerDash;
					l_pSoundManagerDash	= (CSoundManager)Manager( CManager.EManagerID.MI_SOUND_MANAGER );
					l_pSoundManagerDash.PlayMotionSound( m_pUnit.sCharacterInfo.iIndex, "공격" + ( 1 ).ToString(), false, 0.0f );
					m_pUnit.EnableCollision( CCollisionProcess.e_CollisionPart.WEAPON, false, 0 );
					
					// Unlike Attack, a start time of 0 is not replaced by a fraction of the clip,
					// so the window opens at once. The end time still falls back to the clip
					// length.
					float		l_fFirstShotTime1				= m_pUnit.sCharacterInfo.fAttackStartDecisionTime;
					if( GetSpeed() != 0 )
					{
						l_fFirstShotTime1					/= GetSpeed();
					}
					CTriggerManager			l_pTriggerManagerDashEnd;
					l_pTriggerManagerDashEnd	= (CTriggerManager)Manager( CManager.EManagerID.MI_TRIGGER_MANAGER );
					l_pTriggerManagerDashEnd.RemoveTrigger( m_pUnit.iIndex, typeof( CTriggerEnableCollision ) );
					// The opening trigger passes Attack as its state, so the dash-end hit is
					// handled like the first combo swing.
					l_pTriggerManagerDashEnd.CreateTrigger( new CTriggerEnableCollision(  Time.time + l_fFirstShotTime1, 0.0f, m_pUnit.iIndex, CCollisionProcess.e_CollisionPart.WEAPON, true, (int)e_State.Attack ) );
				
					l_fFirstShotTime1					= m_pUnit.sCharacterInfo.fAttackEndDecisionTime;
					if( l_fFirstShotTime1 == 0 )
					{
						l_fFirstShotTime1					= m_pUnit.fEndMotionTime;
					}
					if( GetSpeed() != 0 )
					{
						l_fFirstShotTime1					/= GetSpeed();
					}
					l_pTriggerManagerDashEnd.CreateTrigger( new CTriggerEnableCollision(  Time.time + l_fFirstShotTime1, 0.0f, m_pUnit.iIndex, CCollisionProcess.e_CollisionPart.WEAPON, false, 0 ) );
					break;
				case e_State.Hit:
				case e_State.HitByAttack:
					CSoundManager	l_pSoundManagerHit;
					l_pSoundManagerHit	= (CSoundManager)Manager( CManager.EManagerID.MI_SOUND_MANAGER );
					l_pSoundManagerHit.PlayMotionSound( m_pUnit.sCharacterInfo.iIndex, "피격", false, 0.0f);
					SetAnimState(120);
					break;
				case e_State.Die:
				case e_State.Win:
				case e_State.Lose:
					SetAnimState(120);
					break;
				}
				
				// m_ePrevState updates only after the entry switch, which lets AttackReady above
				// read the state before this one.
				if( eNextState != CAnimatorController.e_State.None )
				{
					m_ePrevState = eNextState;
				}
			}
			
				//Base Control
			
			if( m_iPrevCurrentState != (int)eNextState )
			{
				//Attack Process
				if( AttackMeleeMotion( (e_State)m_iPrevCurrentState ) == true && 
					AttackMeleeMotion( eNextState ) == false	)
				{
					m_pUnit.SetAnimSubState();
					CTriggerManager		l_pTriggerManagerOnExit;
					l_pTriggerManagerOnExit		= (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
					l_pTriggerManagerOnExit.RemoveTrigger( m_pUnit.iIndex, typeof( CTriggerEnableCollision ) );
					m_pUnit.EnableCollision( CCollisionProcess.e_CollisionPart.WEAPON, false, 0 );
				}
				
				//공격 모션에서 다른 모션으로 변경되면 활 숨기기
				if( m_pUnit.sCharacterInfo.iIndex == (int)CDefine.E_CHARACTER.BALROG &&
					AttackTotalMotion( (e_State)m_iPrevCurrentState ) == true && 
					AttackTotalMotion( eNextState ) == false	)
				{
					CVisualManager	l_pvisualManager_AttackReadyStart;
					l_pvisualManager_AttackReadyStart = (CVisualManager)Manager( CManager.EManagerID.MI_START_INIT );
					l_pvisualManager_AttackReadyStart.RendererEnable( m_pUnit.sVisualIndex, CDefine.strObject_arrow, false );
				}
				
				//Shoot =========== other	 process
				if( m_iPrevCurrentState == (int)e_State.AttackShoot &&
				   eNextState != e_State.AttackShoot 				)
				{
					// Only LYN resets its sub-state when leaving AttackShoot.
					if( m_pUnit.sCharacterInfo.iIndex == (int)CDefine.E_CHARACTER.LYN )
					{
						m_pUnit.SetAnimSubState();
					}
				}
				
				//=========== hit	 process
				if( m_iPrevCurrentState == (int)CAnimatorController.e_State.Hit &&
				   eNextState != CAnimatorController.e_State.Hit )
				{
					m_pUnit.pUnitInfo.bHitted 			= false;
					m_pUnit.pUnitInfo.bRoll  			= false;
				}
				
				//=========== roll	 process
				if( m_iPrevCurrentState == (int)CAnimatorController.e_State.Roll &&
				   eNextState != CAnimatorController.e_State.Roll  )
				{
					// This calls the unit's SetAnimState rather than this controller's. Speed is
					// then reset for Run or attack states only, because the Roll entry may have
					// changed it.
					m_pUnit.SetAnimState(0);
					
					if( eNextState == CAnimatorController.e_State.Run )
						SetSpeed( m_pUnit.pPlayerInfo.fMoveSpeed );
					else if( AttackTotalMotion( eNextState ) == true )
						SetSpeed( m_pUnit.pPlayerInfo.fAttackSpeed );
					m_pUnit.pUnitInfo.bHitted 		= false;
					m_pUnit.pUnitInfo.bRoll  		= false;
					m_pUnit.EnableOnOneHitCollision( CCollisionProcess.e_CollisionPart.BODY );
					// After a roll the unit keeps invulnerability for at least 0.03 seconds; a
					// later end time already set is kept.
					if( m_pUnit.pUnitInfo.fUnBeatableFinalShot < Time.time )
					{
						m_pUnit.pUnitInfo.fUnBeatableFinalShot = Time.time + 0.03f;
					}
				}
				// The tracker updates only after every exit check, since each check reads the old
				// value.
				m_iPrevCurrentState = (int)eNextState;
			}
			
			switch (eNextState)
			{
			case e_State.AttackReady:
			case e_State.AttackIdle:
			case e_State.AttackShoot:
				// While aiming or shooting, the unit keeps turning to the UI auto-target each
				// frame unless its motion is stopped or no target is set.
				if( m_pUnit.pUnitInfo.bMotionStop == false )
				{
					CUIManager	l_pAnimatorUIManager;
					l_pAnimatorUIManager	= (CUIManager)Manager( CManager.EManagerID.MI_UI_MANAGER );
					if( l_pAnimatorUIManager.pGamePlayUI.GetAutoTarget() != Vector3.zero )
					{
						m_pUnit.SetTargetRotation( m_pUnit.pVisual.pTransform.position, l_pAnimatorUIManager.pGamePlayUI.GetAutoTarget() );
						m_pUnit.pMove.v2UIPosition	= Vector2.zero;
					}
				}
				break;
			case e_State.Idle:
			case e_State.Run:
				if( m_pUnit.sCharacterInfo.iIndex == (int)CDefine.E_CHARACTER.NOIN &&
				    m_pUnit.pPlayerInfo.GetHavePlayerSkill( 116 ) != null )
				{
					//노인캐릭터 세팅 방법 몰라서 하드코딩.......
						
				}
				else
				{
					if( m_pUnit.pUnitInfo.bMotionStop == false )
					{
						if( m_pUnit.pMove.v2UIPosition != Vector2.zero )
						{
							CDefine.fTemp3				= 360.0f - CDefine.CalDegree( 0, 0, -m_pUnit.pMove.v2UIPosition.y, m_pUnit.pMove.v2UIPosition.x  );
							CVisualManager		l_pVisualManager;
							l_pVisualManager	= (CVisualManager)Manager( CManager.EManagerID.MI_START_INIT );
							l_pVisualManager.ResetRotation( m_pUnit.sVisualIndex );
							l_pVisualManager.SetRotation( m_pUnit.sVisualIndex, new Vector3( 0, CDefine.fTemp3, 0 ) );
						}
						
						// Copies the movement state into the Animator's move parameters every
						// frame so the blend follows the input.
						SetMoveSpeed( m_pUnit.pMove.fSpeed );
						SetMoveX( m_pUnit.pMove.v2Direction.x );
						SetMoveZ( m_pUnit.pMove.v2Direction.y );
						if( m_pUnit.pMove.fSpeed != 0 )
						{
								CSoundManager	l_pSoundManagerIdle;
								l_pSoundManagerIdle	= (CSoundManager)Manager( CManager.EManagerID.MI_SOUND_MANAGER );
								l_pSoundManagerIdle.PlayMotionSound( m_pUnit.sCharacterInfo.iIndex, "달리기", true, 0.0f );
								
								//camera raise
								m_fRaiseTime	+= Time.deltaTime;
								if( 0.3f < m_fRaiseTime )
								{
									m_fRaiseTime = 0.0f;
									
									PlayRaise();
								}
						}
						else
						{
							CSoundManager	l_pSoundManagerIdle;
							l_pSoundManagerIdle	= (CSoundManager)Manager( CManager.EManagerID.MI_SOUND_MANAGER );
							// When stopped, both the running sound and the walking sound are
							// stopped.
							l_pSoundManagerIdle.StopMotionSound( m_pUnit.sCharacterInfo.iIndex, "달리기" );
							l_pSoundManagerIdle.StopMotionSound( m_pUnit.sCharacterInfo.iIndex, "걷기");
						}
					}
				}
				break;
			case e_State.Roll:
				// During the roll, speed 1 is fed to the Animator with the sideways value captured
				// at Roll entry or set through SetRollMoveX.
				SetMoveSpeed( 1.0f );
				SetMoveX( m_fRollMoveX );
				break;
			default:
				break;
			}
			
			// Runs each frame in gameplay to flash or restore the mesh alpha according to the
			// invulnerability end time.
			UnBeatableTimeColor();

			break;
		default:

			break;	
		}  //end switch (m_pUnit.eUnitType)
	}
	
	/// <summary>
	/// Runs the regeneration steps on the fixed time step, and only in the gameplay scene once a UI
	/// exists.
	/// </summary>
	void FixedUpdate() {
		if (pAnimator == null)		return;
		
		if( m_pUnit == null )	return;
		
		CVisualControl	l_pVisualControl 		= (CVisualControl)CSingleton< CClient >.Instance.Control( CControl.EControlID.CI_VISUAL_CONTROL );
		if( l_pVisualControl.pUI == null )	return;
		if( l_pVisualControl.pUI.strThisScene != CDefine.strSceneGamePlay )
		{
			return;
		}

		AnimatorStateInfo info = pAnimator.GetCurrentAnimatorStateInfo(0);
		e_State eNextState = GetStateToHash(info.tagHash);
		
				RecoverHP();
				RecoverSkillGage();
	}
	/// <summary>
	/// Adds fRecoverHP once per 10 seconds, capped at fMaxHP. At full HP the timer keeps resetting,
	/// so the first tick comes 10 seconds after HP drops below max.
	/// </summary>
	void RecoverHP()
	{
		if( m_pUnit.pPlayerInfo.bDied == true ) return;
		if( m_pUnit.pPlayerInfo.fRecoverHP == 0 ) return;
		// Equality is exact, so HP a fraction below max still counts as not full.
		if( m_pUnit.pPlayerInfo.fMaxHP == m_pUnit.pPlayerInfo.fHP )
		{
			m_fRecoverHPTime = Time.time;
			return;
		}
		if( m_fRecoverHPTime + 10.0f < Time.time )
		{
			m_fRecoverHPTime = Time.time;
			m_pUnit.pPlayerInfo.fHP += m_pUnit.pPlayerInfo.fRecoverHP;
			if( m_pUnit.pPlayerInfo.fMaxHP < m_pUnit.pPlayerInfo.fHP )
				m_pUnit.pPlayerInfo.fHP = m_pUnit.pPlayerInfo.fMaxHP;
			
			CUIManager	l_pAnimatorUIManager;
			l_pAnimatorUIManager	= (CUIManager)Manager( CManager.EManagerID.MI_UI_MANAGER );
			l_pAnimatorUIManager.UpdateHPBarLabel( m_pUnit );
			//blood
			if( m_pUnit.lUserSeq == CSingleton<CClient>.Instance.pUser.lUserSeq &&
				(m_pUnit.pPlayerInfo.fHP - m_pUnit.pPlayerInfo.fRecoverHP )/ 
				m_pUnit.pUnitInfo.fMaxHP * 100 <= 30 &&
				m_pUnit.pPlayerInfo.fHP / 
				m_pUnit.pUnitInfo.fMaxHP * 100 > 30 )
			{
				l_pAnimatorUIManager.UpdateFXBlood( m_pUnit );
			}
		}
	}
	/// <summary>
	/// Charges the gauge by the elapsed frame time only during active play, not while a boss
	/// entrance is next, and not after death, then refreshes the gauge UI.
	/// </summary>
	void RecoverSkillGage()
	{
		if ( CSingleton<CState>.Instance.EventState != CState.E_EVENT_STATES.ESTATE_PLAYING )
			return;
		
		if ( CSingleton<CState>.Instance.NextEventState == CState.E_EVENT_STATES.ESTATE_BOSS_APPEAR )
			return;

		if( m_pUnit.pPlayerInfo.bDied == true ) return;
		
		m_pUnit.pPlayerInfo.ChargeSkillGage( Time.deltaTime );
		
		//update ui
		CUIManager	l_pAnimatorUIManager;
		l_pAnimatorUIManager	= (CUIManager)Manager( CManager.EManagerID.MI_UI_MANAGER );
		l_pAnimatorUIManager.UpdateSkillGageUI( m_pUnit );
	}
	/// <summary>
	/// Resets auto-fire in the UI for the local player when auto-fire is on and the last hit was
	/// not on a unit.
	/// </summary>
	private void NormalAttack( CUnit pUnit, CCollisionProcess pCollision, Ray ray )
	{
		CUnitManager		l_pUnitManager;
		l_pUnitManager				= (CUnitManager)Manager( CManager.EManagerID.MI_UNIT_MANAGER );
		
		
		if( pUnit.pUser.lUserSeq == CSingleton< CClient >.Instance.pUser.lUserSeq &&
			CSingleton< CInput >.Instance.eAutoFire != CInput.e_AutoFire.none 	  &&
			l_pUnitManager.GetHitType() != CCollisionProcess.cHitInfo.e_Type.unit )
		{
			CUIManager		l_pAnimatorUIManager;
			l_pAnimatorUIManager	= (CUIManager)Manager( CManager.EManagerID.MI_UI_MANAGER );
			l_pAnimatorUIManager.pGamePlayUI.ResetAutoFire();
		}
	}
	
	/// <summary>
	/// Seconds since the last alpha flip while invulnerable.
	/// </summary>
	float	fUnBeatableTimeColorTime = 0.0f;
	/// <summary>
	/// Tracks which of the two alpha values comes next in the flash.
	/// </summary>
	bool	m_bUnBeatableTimeColorA = false;
	/// <summary>
	/// Set once alpha has been restored to 1 after invulnerability, so the restore call runs once
	/// instead of every frame.
	/// </summary>
	bool	m_bUnBeatableTimeColor = false;
	/// <summary>
	/// While Time.time is before fUnBeatableTime, the skinned mesh alpha alternates between 0.55
	/// and 1.0 each time more than 0.04 seconds accumulate. Afterwards alpha returns to 1 once.
	/// Reads pUI without its own null check; Update has already returned when it is null.
	/// </summary>
	public void UnBeatableTimeColor()
	{
		CVisualControl	l_pVisualControl 		= (CVisualControl)CSingleton< CClient >.Instance.Control( CControl.EControlID.CI_VISUAL_CONTROL );
		if( l_pVisualControl.pUI.strThisScene != CDefine.strSceneGamePlay )
		{
			return;
		}
		if( Time.time < m_pUnit.pUnitInfo.fUnBeatableTime )
		{
			fUnBeatableTimeColorTime += Time.deltaTime;
			if( 0.04f < fUnBeatableTimeColorTime )
			{
				fUnBeatableTimeColorTime = 0.0f;
				if( m_bUnBeatableTimeColorA == false )
				{
					CVisualManager	l_pVisualManager;
					l_pVisualManager 	= (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
					l_pVisualManager.SetSkinnedMeshTextureAlpha( m_pUnit.sVisualIndex, "_Color", 0.55f );
				}
				else
				{
					CVisualManager	l_pVisualManager;
					l_pVisualManager 	= (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
					l_pVisualManager.SetSkinnedMeshTextureAlpha( m_pUnit.sVisualIndex, "_Color", 1.0f );
				}
				m_bUnBeatableTimeColorA = !m_bUnBeatableTimeColorA;
			}
			// Clearing the flag re-arms the single restore for when invulnerability ends.
			m_bUnBeatableTimeColor = false;
		}
		else
		{
			if( m_bUnBeatableTimeColor == false )
			{
				CVisualManager	l_pVisualManager;
				l_pVisualManager 	= (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
				l_pVisualManager.SetSkinnedMeshTextureAlpha( m_pUnit.sVisualIndex, "_Color", 1.0f );
				m_bUnBeatableTimeColor = true;
			}
		}
	}
	/// <summary>
	/// Tries the skill in the current skill slot with the given ray. Returns true only when that
	/// skill's Shoot accepts it, after post-shot processing, slot clean-up and a gauge UI refresh;
	/// callers then skip their normal missile.
	/// </summary>
	private bool SkillShoot( Ray ray )
	{
		CPlayerSkill	l_pPlayerSkill;
		l_pPlayerSkill	= m_pUnit.pPlayerInfo.GetHavePlayerSkill( m_pUnit.pPlayerInfo.btUseSkillSlot );
		if( l_pPlayerSkill != null )
		{
			if( l_pPlayerSkill.Shoot( ray ) == true )
			{
				//process skillInfo
				l_pPlayerSkill.ShootAfterProcess();
				m_pUnit.pPlayerInfo.RemoveSkillLeaveMaxSkillSlot();
				
				//update ui
				CUIManager	l_pAnimatorUIManager;
				l_pAnimatorUIManager	= (CUIManager)Manager( CManager.EManagerID.MI_UI_MANAGER );
				l_pAnimatorUIManager.UpdateSkillGageUI( m_pUnit );
				
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Restores the original shader and turns off the weak point of every unit in the outline map,
	/// empties the map, and reverts the aim ring's colour. Null entries are skipped but still
	/// cleared.
	/// </summary>
	private void ResetOutLineMonster()
	{
		CVisualManager	l_pVisualManagerorigin;
		l_pVisualManagerorigin	= (CVisualManager)Manager( CManager.EManagerID.MI_START_INIT );
		foreach( int iIndex in m_dicOutLineMonster.Keys )
		{
			CUnit	l_pUnit;
			l_pUnit	= m_dicOutLineMonster[ iIndex ];
			if( l_pUnit != null )
			{
				l_pVisualManagerorigin.RestoreShader( l_pUnit.sVisualIndex );
				l_pUnit.EnableWeekPoint( false );
			}
		}
		m_dicOutLineMonster.Clear();
		CUIManager		l_pUIAimRoundManager;
		l_pUIAimRoundManager	= (CUIManager)Manager( CManager.EManagerID.MI_UI_MANAGER );
		l_pUIAimRoundManager.pGamePlayUI.RevertOriginalColor( CDefine.strObject_aim_round, true );
	}
	
	/// <summary>
	/// Spawns the raise effect at the unit's visual position and turns it to match this object's
	/// rotation.
	/// </summary>
	public void PlayRaise()
	{
		CUIManager	l_pAnimatorUIManager;
		l_pAnimatorUIManager = (CUIManager)Manager( CManager.EManagerID.MI_UI_MANAGER );
		CVisual	l_pFX;
		l_pFX 					= l_pAnimatorUIManager.AddDamageFX( CDefine.strPrefabs_FX_Raise, m_pUnit.pVisual.pTransform.position, 0.0f, 0.0f, false, true );
		CVisualManager	l_pVisualManager;
		l_pVisualManager = (CVisualManager)Manager( CManager.EManagerID.MI_START_INIT );
		l_pVisualManager.ResetRotation( l_pFX.sVisualIndex );
		l_pVisualManager.SetRotation( l_pFX.sVisualIndex, transform.rotation );
	}
	
	/// <summary>
	/// Applies the speed rules used on state entry, either for the given state or, when None is
	/// given, for the current anim state. AttackReady here always uses plain attack speed without
	/// the movingShot factor, and Roll keeps the current speed when fAddMoveSpeed is 0.
	/// </summary>
	public void SetUserCurrentMotionSpeed( CAnimatorController.e_State eNextState = CAnimatorController.e_State.None )
	{
		CAnimatorController.e_State	l_eState;
		l_eState	= GetAnimState();
		if( eNextState != CAnimatorController.e_State.None )
			l_eState = eNextState;
		switch( l_eState )
		{
		case CAnimatorController.e_State.AttackReady:
		case CAnimatorController.e_State.AttackIdle:
		case CAnimatorController.e_State.AttackShoot:
		case CAnimatorController.e_State.Attack:
		case CAnimatorController.e_State.Attack2:
		case CAnimatorController.e_State.Attack3:
		case CAnimatorController.e_State.Attack4:
		case CAnimatorController.e_State.Attack5:
		case CAnimatorController.e_State.Skill1:
		case CAnimatorController.e_State.Skill2:
		case CAnimatorController.e_State.Skill3:
		case CAnimatorController.e_State.Upgrade1:
		case CAnimatorController.e_State.Upgrade2:
		case CAnimatorController.e_State.Upgrade3:
		case CAnimatorController.e_State.DashEnd:
			{
				SetSpeed( m_pUnit.pPlayerInfo.fAttackSpeed );
				return;
			}
		case CAnimatorController.e_State.Roll:
			{
				if( m_pUnit.pPlayerInfo.fAddMoveSpeed != 0 )
					SetSpeed( m_pUnit.pPlayerInfo.fAddMoveSpeed * m_pUnit.pPlayerInfo.fAvoidDistance );
				return;
			}
		case CAnimatorController.e_State.Run:
			{
				SetSpeed( m_pUnit.pPlayerInfo.fMoveSpeed );
				if( m_pUnit.pPlayerInfo.fAddMoveSpeed != 0 )
					SetSpeed( m_pUnit.pPlayerInfo.fAddMoveSpeed );
				return;
			}
		default:
			{
				SetSpeed( 1.0f );
				return;
			}
		}
	}
	/// <summary>
	/// Sets both the unit's horizontal move input and the value Roll feeds to the Animator, so they
	/// stay equal.
	/// </summary>
	public void SetRollMoveX( float fValue )
	{
		m_pUnit.pMove.v2Direction.x = fValue;
		m_fRollMoveX				= fValue;
	}
}
