/*
 * Drives a unit's Animator and every Animator beneath it as one. baseStart copies the root
 * Animator's controller, avatar, culling mode and root-motion setting onto all child Animators,
 * builds the shared static hash tables and selects the Idle motion index. After that, the
 * parameter setters write the same value or speed to all Animators, and the getters read back from
 * the root or first Animator. SetAnimState filters each request against the current state before
 * writing iState, and baseUpdate keeps pushing Die while a death is pending. SetUnit should run
 * before baseStart, so that monster and mercenary motion data is already loaded when the Idle
 * index is chosen.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

[ RequireComponent( typeof( Animator ) ) ]
public class CAnimatorController : MonoBehaviour
{
	/// <summary>
	/// Numeric values double as animator tag prefixes: AnimStateTagHash hashes "value.Name", so
	/// Walk = 1 gives "1.Walk". Renumbering or renaming an entry breaks the match with the
	/// animator's state tags. The gaps, such as 18-20, are still looped over and hash as "18.18"
	/// and so on, because ToString of an undefined value is its number.
	/// </summary>
	public enum e_State
	{
		None = -1,
		Idle,
		Walk,
		Run,
		Jump,
		AttackReady,
		AttackIdle,
		AttackShoot,
		AttackReload,
		Roll,
		Hit,
		Attack,
		HitByAttack,
		Swim,
		Fly,
		Attack2,
		Attack3,
		Attack4,
		Attack5,
		HideSit = 21,
		HideIdle,
		HideUp,
		Casting,
		Spawn,
		Die = 31,
		Win,
		Lose,
		Select,
		AttackPress = 40,
		Skill1,
		Skill2,
		Skill3,
		DashStart = 51,
		DashMid,
		DashEnd,
		Upgrade1 = 61,
		Upgrade2,
		Upgrade3,
		mon_attackready = 101,
		mon_bounce_108,
		mon_crying,
		mon_headbanging_108,
		mon_liehit_108,
		mon_standing_108,
		mon_groggy,
		mon_teleport_start,
		mon_teleport_end,
		mon_fall_start,
		mon_fall_mid,
		mon_fall_end,
		mon_fall_hit,
		mon_defence_start,
		mon_defence_mid,
		mon_defence_end,
		mon_jump_start,
		mon_jump_mid,
		mon_jump_end,
		Max
	};
	
    protected Animator 								pAnimator = null;
	/// <summary>
	/// The root Animator plus all child Animators, inactive ones included; GetComponentsInChildren
	/// also returns this object's own Animator. It is filled in baseStart, and every parameter
	/// write goes to all of its entries.
	/// </summary>
	private Animator[]                              pAnimators = null;
	protected Rigidbody								pRigidbody = null;
	
	protected bool									m_bActiveIK = false;
	protected CUnit									m_pUnit;
	/// <summary>
	/// Last state accepted by SetAnimState, mirrored into the animator's iState parameter; a new
	/// request equal to it is dropped.
	/// </summary>
	protected int									m_iState = 0;
	protected int									m_iPrevState = 0;
	/// <summary>
	/// Time.time of the last accepted state change.
	/// </summary>
	protected float									m_fStateEnterTime = 0.0f;
	/// <summary>
	/// Set when Die is accepted; baseUpdate clears it once the animator's current tag resolves to
	/// Die.
	/// </summary>
	private bool                                    m_bDoDieMotion = false;
	/// <summary>
	/// Assigned only in SetUnit for monster and mercenary units; while it is null, SetMotionIndex
	/// and SetMotionSpeed do nothing.
	/// </summary>
	protected CAnimInfo								m_pAnimInfo	= null;

	
	protected AvatarIKGoal 							m_eTargetIK = AvatarIKGoal.RightHand;
	protected Vector3 								m_vIKTargetPos = Vector3.zero;

	protected int									m_iOnEnterState = -1;
	protected int									m_iPrevCurrentState = -1;
	/// <summary>
	/// Last accepted request, exposed by GetInputState; -1 reads as None until the first one.
	/// </summary>
	protected int									m_iInputOnEnterState = -1;

	/// <summary>
	/// Static, so every controller shares it: the first baseStart builds the table, and
	/// GetStateToHash uses it to turn a tag hash into an e_State.
	/// </summary>
	public static bool								m_bInitStateTagHash = false;
	public static Dictionary<int, e_State> 			m_dicStateTagHash = new Dictionary<int, e_State>();

	public static bool 								m_bInitSubStateNameHash = false;
	/// <summary>
	/// Static set of hashed motion names that carry a number above 1, built once from the visual
	/// control's motion table.
	/// </summary>
	public static Dictionary<int, string>			m_dicSubStateNameHash = new Dictionary<int, string>();

	protected float									fWeight = 10.0f;
	protected float									fBodyWeight = 0.3f;
	protected float									fHeadWeight = 0.6f;
	protected float									fEyeWeight = 1.0f;
	protected float									fClampWeight = 0.5f;
	
	public void SetDoDieMotion( bool bValue )
	{
		this.m_bDoDieMotion = bValue;
	}

	public e_State GetInputState()
	{
		return( (e_State)this.m_iInputOnEnterState );
	}

	
	public Animator GetAnimator()
	{
		return this.pAnimator;
	}
	

	/// <summary>
	/// Resets the IK and state bookkeeping before the null check, so SetUnit(null) also clears the
	/// controller.
	/// </summary>
	public void SetUnit( CUnit pUnit )
	{
		this.m_pUnit = pUnit;
		
		this.m_bActiveIK		= false;
		this.m_eTargetIK		= AvatarIKGoal.RightHand;
		this.m_vIKTargetPos		= Vector3.zero;

		this.m_iOnEnterState	= -1;
		this.m_iInputOnEnterState = -1;
		
		this.m_iState			= 0;
		this.m_iPrevState		= 0;
		this.m_fStateEnterTime	= 0.0f;

		if( pUnit == null ) {
			return;
		}

		CVisualControl pVisControl = (CVisualControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_VISUAL_CONTROL );

		switch( m_pUnit.eUnitType )
		{
		case CUnit.e_UnitType.user:
			
			CInputManager pInputMgr = (CInputManager)( this.Manager( CManager.EManagerID.MI_INPUT_MANAGER ) );
			
			// The input manager is only checked for presence; the agent is disabled for normal
			// move control and enabled for drag.
			if( pInputMgr != null ) {
				switch( CSingleton<CInput>.Instance.eMoveControl )
				{
				case CInput.e_MoveControl.normal:
					NavMeshAgent agent_dis = m_pUnit.pVisual.pGameObject.GetComponentInChildren<NavMeshAgent>();
					agent_dis.enabled = false;
					break;
				case CInput.e_MoveControl.drag:
					NavMeshAgent agent_en = m_pUnit.pVisual.pGameObject.GetComponentInChildren<NavMeshAgent>();
					agent_en.enabled = true;
					break;
				}
			}
			
			break;
		case CUnit.e_UnitType.monster:
		case CUnit.e_UnitType.mercenary:
			// Animation data is chosen by the card's iAniNo; m_pAnimInfo is not touched for the
			// other unit types.
			this.m_pAnimInfo = pVisControl.GetAnimInfo( this.m_pUnit.sCardInfo.iAniNo );
			break;

		case CUnit.e_UnitType.Object:
			break;
		}
	}
	
	protected void baseStart ()
	{
		// Until this runs, pAnimator is null, so the guarded setters do nothing.
		this.pAnimator = this.GetComponent<Animator>();		

		this.pRigidbody = this.GetComponent<Rigidbody>();

		// Animator를 GameObject의 자식들까지 모든 Animator들에 대입한다.
		this.pAnimators = this.gameObject.GetComponentsInChildren<Animator>( true );
		for( int i = 0; i < this.pAnimators.Length; i++ )
		{
			this.pAnimators[ i ].runtimeAnimatorController	= this.pAnimator.runtimeAnimatorController;
			this.pAnimators[ i ].avatar						= this.pAnimator.avatar;
			this.pAnimators[ i ].cullingMode				= this.pAnimator.cullingMode;
			this.pAnimators[ i ].applyRootMotion			= this.pAnimator.applyRootMotion;
		}

		// Animator에서 사용되는 Tag 값들을 CRC값으로 만들어 두기
		this.AnimStateTagHash();

		// strName값으로 숫자값이 있으면 그걸 sub name으로 사용하다는거임으로, sub name들이 존재하는지 확인
		this.AnimSubStateNameHash();

		// This takes effect only when SetUnit has already loaded m_pAnimInfo.
		this.SetMotionIndex( e_State.Idle );

		if( this.m_pUnit != null ) {
			// Tells the unit that animator parameters can now be driven.
			this.m_pUnit.bAnimatorLoaded = true;
		}
	}

	protected void baseUpdate()
	{
		// While a death is pending, keeps requesting Die until layer 0's current state carries the
		// Die tag. SetAnimState ignores a request equal to m_iState, so the repeat only takes
		// effect if m_iState has meanwhile moved away from Die.
		if( this.m_bDoDieMotion == true )
		{
			e_State eState = this.GetAnimState();
			if( eState == CAnimatorController.e_State.Die )
			{
				this.m_bDoDieMotion = false;
			}
			else
			{
				this.SetAnimState( (int)e_State.Die, false );
			}
		}
	}

	public e_State GetAnimState()
	{
		e_State eAnimState = CAnimatorController.e_State.None;

		if( this.pAnimator != null )
		{
			// Only layer 0 is read; a tag not built by AnimStateTagHash maps to None.
			eAnimState = CAnimatorController.GetStateToHash( pAnimator.GetCurrentAnimatorStateInfo( 0 ).tagHash );
		}

		return( eAnimState );
	}

	public e_State GetNextAnimState()
	{
		e_State eAnimState = CAnimatorController.e_State.None;

		if( this.pAnimator != null )
		{
			// Outside a transition, Unity's next-state info is empty, so this normally gives None
			// there.
			eAnimState = CAnimatorController.GetStateToHash( pAnimator.GetNextAnimatorStateInfo( 0 ).tagHash );
		}
		
		return( eAnimState );
	}

	public float GetAnimSubState()
	{
		if( this.pAnimator != null && this.pAnimators.Length > 0 )
		{
			// Read from the first Animator only; the setters keep all of them at the same value.
			return( this.pAnimators[ 0 ].GetFloat( "fSubState" ) );
		}
		
		return( 0.0f );
	}

	public void SetAnimState( int iState, bool bSkillMotion = false )
	{
		if( this.pAnimator != null )
		{
			// Unless the call is a skill motion or passes Max, a request that is neither a hit nor
			// Die is dropped for a non-user unit whose monster info reports ExistsDontMoveSkill.
			// Hits and Die always get past this check.
			if( bSkillMotion == false )
			{
				if( iState != (int)e_State.Max )
				{
					if( HitDieMotion( (e_State)iState ) == false )
					{
						if( this.m_pUnit != null && this.m_pUnit.eUnitType != CUnit.e_UnitType.user )
						{
							if( this.m_pUnit.pMonsterInfo != null && this.m_pUnit.pMonsterInfo.ExistsDontMoveSkill() == true )
							{
								return;
							}
						}
					}
				}
			}
			
			if( this.m_iState == iState )
			{// 카툰엔진 기본 동작
				return;
			}

			// Also dropped when the unit itself already reports this state.
			if( this.m_pUnit != null &&
			    (int)this.m_pUnit.GetAnimState() == iState )
			{// 클라이언트 동작
				return;
			}

			// Roll can only be left for Idle: Walk requested during Roll is ignored, while Idle is
			// accepted.
			if( this.m_iState == (int)e_State.Roll &&
			    iState != (int)e_State.Idle )
			{
				return;
			}
			
			// Once accepted, the previous state is kept and the entry time is stamped before
			// iState goes to every Animator.
			this.m_iPrevState		= this.m_iState;
			this.m_iState			= this.m_iInputOnEnterState		= iState;
			this.m_fStateEnterTime	= Time.time;

			if( iState == (int)e_State.Die )
			{
				// Arms the baseUpdate loop that keeps pushing Die.
				this.m_bDoDieMotion = true;
			}

			for( int i = 0; i < this.pAnimators.Length; i++ )
			{
				this.pAnimators[ i ].SetInteger( "iState", iState );
			}
		}
	}

	public void SetAnimSubState( float fSubState )
	{
		if( this.pAnimator != null )
		{
			for( int i = 0; i < this.pAnimators.Length; i++ )
			{
				this.pAnimators[ i ].SetFloat( "fSubState", fSubState );
			}
		}
	}

	/// <summary>
	/// Speed comes from the first name/speed entry that the enumeration yields for the state,
	/// scaled by fAddSpeed. A stored 1.2 with fAddSpeed 1.5 sets speed 1.8 on every Animator.
	/// Missing anim info or no entry for the state leaves the speeds unchanged.
	/// </summary>
	protected void SetMotionSpeed( e_State	eNextState, float fAddSpeed )
	{
		if( this.pAnimator == null ) {
			return;
		}

		if( this.m_pAnimInfo == null ) {
			return;
		}

		Dictionary< string, float >	dicMotion = this.m_pAnimInfo.GetAnimSpeed( eNextState );
		// 추가적인 동작이상
		if( dicMotion == null ) {
			return;
		}

		// 딕셔너리의 인덱스가 0이 올수도 있으니 foreach를 통해 첫번째 값을 가져옴.
		foreach( string strAnimName in dicMotion.Keys )
		{
			for( int i = 0; i < this.pAnimators.Length; i++ )
			{
				this.pAnimators[ i ].speed = dicMotion[ strAnimName ] * fAddSpeed;
			}
			break;
		}
	}

	/// <summary>
	/// Uses the same first-entry lookup as SetMotionSpeed but writes the integer index as the float
	/// fMotionIndex, so index 2 becomes 2.0 on every Animator.
	/// </summary>
	protected void SetMotionIndex( e_State	eNextState )
	{
		if( this.pAnimator == null ) {
			return;
		}

		if( this.m_pAnimInfo == null ) {
			return;
		}

		Dictionary< string, int >	dicMotion = this.m_pAnimInfo.GetAnimIndex( eNextState );

		// 추가적인 동작이상
		if( dicMotion == null ) {
			return;
		}

		// 딕셔너리의 인덱스가 0이 올수도 있으니 foreach를 통해 첫번째 값을 가져옴.
		foreach( string strAnimName in dicMotion.Keys )
		{
			for( int i = 0; i < this.pAnimators.Length; i++ )
			{
				this.pAnimators[ i ].SetFloat( "fMotionIndex", (float)dicMotion[ strAnimName ] );
			}
			break;
		}
	}

	public void SetMoveSpeed( float fValue )
	{
		if( this.pAnimator != null )
		{
			for( int i = 0; i < this.pAnimators.Length; i++ )
			{
				this.pAnimators[ i ].SetFloat( "fMoveSpeed", fValue );
			}
		}
	}
	
	public void SetMoveX( float fValue )
	{
		if( this.pAnimator != null )
		{
			for( int i = 0; i < this.pAnimators.Length; i++ )
			{
				this.pAnimators[ i ].SetFloat( "fMoveX", fValue );
			}
		}
	}
	
	public void SetMoveZ( float fValue )
	{
		if( this.pAnimator != null )
		{
			for( int i = 0; i < this.pAnimators.Length; i++ )
			{
				this.pAnimators[ i ].SetFloat( "fMoveZ", fValue );
			}
		}
	}

	public void SetSpeed( float fValue )
	{
		if( this.pAnimator != null )
		{
			for( int i = 0; i < this.pAnimators.Length; i++ )
			{
				// Overwrites any speed that SetMotionSpeed applied.
				this.pAnimators[ i ].speed = fValue;
			}
		}
	}

	public float GetSpeed()
	{
		if( this.pAnimator != null &&
		    this.pAnimators.Length > 0 ) {
			return( this.pAnimators[ 0 ].speed );
		}
		// Falls back to 1, normal playback speed, when there are no Animators.
		return( 1.0f );
	}

	/// <summary>
	/// These IK helpers have no pAnimator guard, so baseStart must have filled pAnimators first.
	/// Unity applies look-at values set during the IK pass (OnAnimatorIK).
	/// </summary>
	public void SetLookAtWeight( float fWeight )
	{
		for( int i = 0; i < this.pAnimators.Length; i++ )
		{
			this.pAnimators[ i ].SetLookAtWeight( fWeight );
		}
	}

	public void SetLookAtWeight( float fWeight, float fBodyWeight, float fHeadWeight, float fEyeWeight, float fClampWeight )
	{
		for( int i = 0; i < this.pAnimators.Length; i++ )
		{
			this.pAnimators[ i ].SetLookAtWeight( fWeight, fBodyWeight, fHeadWeight, fEyeWeight, fClampWeight );
		}
	}

	public void SetLookAtPosition( Vector3 v3Position )
	{
		for( int i = 0; i < this.pAnimators.Length; i++ )
		{
			this.pAnimators[ i ].SetLookAtPosition( v3Position );
		}
	}

	/// <summary>
	/// iValue is the animator layer index, applied to every Animator.
	/// </summary>
	public void SetLayerWeight( int iValue, float fValue )
	{
		for( int i = 0; i < this.pAnimators.Length; i++ )
		{
			this.pAnimators[ i ].SetLayerWeight( iValue, fValue );
		}
	}

	/// <summary>
	/// Runs once per process because of the static flag. It hashes "value.Name" for each value from
	/// 0 to Max-1 with Animator.StringToHash, the same hash Unity reports as tagHash. None is
	/// skipped because the loop starts at 0, and a byte counter is enough because Max is 120.
	/// </summary>
	private void AnimStateTagHash()
	{
		if( m_bInitStateTagHash == true ) {
			return;
		}

		for( byte i = 0; i < (byte)e_State.Max; i++ )
		{
			int iHash = UnityEngine.Animator.StringToHash( i + "." + ((e_State)i).ToString() );
			if( m_dicStateTagHash.ContainsKey( iHash ) == false ) {
				m_dicStateTagHash.Add( iHash, (e_State)i );
			}
		}

		m_bInitStateTagHash = true;
	}

	/// <summary>
	/// Collects motion names whose digits form a number above 1. Non-digits are stripped, so
	/// "attack02" gives 2 and is stored under its name hash, while "attack01" (1) and names without
	/// digits are skipped. If the visual control or its motion table is missing, the flag stays
	/// false and the next baseStart tries again.
	/// </summary>
	private void AnimSubStateNameHash()
	{
		if( m_bInitSubStateNameHash == true ) {
			return;
		}

		CVisualControl pVisControl = (CVisualControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_VISUAL_CONTROL );
		if( pVisControl == null ) {
			return;
		}

		Dictionary< e_State, CAnimInfo.stAnimMotion > dicAnimMotion = pVisControl.GetDicAnimMotion();
		if( dicAnimMotion == null ) {
			return;
		}

		foreach( e_State eState in dicAnimMotion.Keys )
		{
			if( dicAnimMotion[ eState ].lstMotion == null ) {
				continue;
			}

			for( int i = 0; i < dicAnimMotion[ eState ].lstMotion.Count; i++ )
			{
				string strName = dicAnimMotion[ eState ].lstMotion[ i ];

				string strNumber = Regex.Replace( strName, @"\D", string.Empty );
				if( strNumber == null || strNumber == string.Empty ) {
					continue;
				}

				int iMotionNum = int.Parse( strNumber );
				if( iMotionNum <= 1 ) {
					continue;
				}

				int iHash = Animator.StringToHash( strName );
				if( m_dicSubStateNameHash.ContainsKey( iHash ) == false ) {
					m_dicSubStateNameHash.Add( Animator.StringToHash( strName ), strName );
				}
			}
		}

		m_bInitSubStateNameHash = true;
	}
	
	public static bool AttackMeleeMotion( e_State eState )
	{
		if( eState == e_State.Attack ||
			eState == e_State.Attack2 ||
			eState == e_State.Attack3 ||
			eState == e_State.Attack4 ||
			eState == e_State.Attack5 ||
			eState == e_State.DashEnd ||
			eState == e_State.Skill1 ||
			eState == e_State.Skill2 ||
			eState == e_State.Skill3 ||
			eState == e_State.Upgrade1 ||
			eState == e_State.Upgrade2 ||
			eState == e_State.Upgrade3 ) {
			return( true );
		}
		
		return( false );
	}

	/// <summary>
	/// The AttackMeleeMotion set plus AttackReady, AttackIdle and AttackShoot.
	/// </summary>
	public static bool AttackTotalMotion( e_State eState )
	{
		if( eState == e_State.Attack ||
		   eState == e_State.Attack2 ||
		   eState == e_State.Attack3 ||
		   eState == e_State.Attack4 ||
		   eState == e_State.Attack5 ||
		   eState == e_State.DashEnd ||
		   eState == e_State.Skill1 ||
		   eState == e_State.Skill2 ||
		   eState == e_State.Skill3 ||
		   eState == e_State.Upgrade1 ||
		   eState == e_State.Upgrade2 ||
		   eState == e_State.Upgrade3 ||
		   eState == e_State.AttackReady ||
		   eState == e_State.AttackIdle ||
		   eState == e_State.AttackShoot ) {
			return( true );
		}
		
		return( false );
	}

	/// <summary>
	/// Subset of AttackMeleeMotion: only the skill and upgrade states.
	/// </summary>
	public static bool SkillMotion( e_State eState )
	{
		if( eState == e_State.Skill1 ||
		   eState == e_State.Skill2 ||
		   eState == e_State.Skill3 ||
		   eState == e_State.Upgrade1 ||
		   eState == e_State.Upgrade2 ||
		   eState == e_State.Upgrade3 ) {
			return( true );
		}

		return( false );
	}
	
	public static bool HitMotion( e_State eState )
	{
		if( eState == e_State.HitByAttack ||
			eState == e_State.mon_liehit_108 ||
			eState == e_State.HitByAttack ||
			eState == e_State.mon_fall_hit ||
			eState == e_State.Hit ) {
			return( true );
		}
		
		return( false );
	}

	/// <summary>
	/// HitMotion's states plus Die; SetAnimState uses this to let hits and death bypass the
	/// don't-move-skill block.
	/// </summary>
	public static bool HitDieMotion( e_State eState )
	{
		if( eState == e_State.HitByAttack ||
		   eState == e_State.mon_liehit_108 ||
		   eState == e_State.HitByAttack ||
		   eState == e_State.mon_fall_hit ||
		   eState == e_State.Hit ||
		   eState == e_State.Die ) {
			return( true );
		}
		
		return( false );
	}

	/// <summary>
	/// Unknown hashes, including any tag looked up before AnimStateTagHash has run, give None.
	/// </summary>
	public static e_State GetStateToHash( int iHash )
	{
		if( m_dicStateTagHash.ContainsKey( iHash ) == false ) {
			return( e_State.None );
		}
		return( m_dicStateTagHash[ iHash ] );
	}
	
	/// <summary>
	/// True only for name hashes of the numbered motions registered by AnimSubStateNameHash.
	/// </summary>
	public static bool GetSubStateToHash( int iHash )
	{
		return( m_dicSubStateNameHash.ContainsKey( iHash ) );
	}

	protected CManager Manager( CManager.EManagerID eManagerID )
	{
		// Returns null when no CGamePlay instance exists.
		if( CSingletonMono<CGamePlay>.Instance == null ) {
			return null;
		}
		return CSingletonMono<CGamePlay>.Instance.Manager( eManagerID );
	}
}
