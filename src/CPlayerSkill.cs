using UnityEngine;

/// <summary>
/// Base of the active player skills. CAIManager.CreatePlayerSkill fills the owner, the equipped
/// slot, the skill row and its level; the skill stays in CPlayerInfo.lstPlayerSkill, where hits
/// find it, until OnDestroy. A shot ends it, as does a roll.
/// </summary>
public class CPlayerSkill
{
	public CUnit						m_pUnit;			// 스킬을 쓴 유닛
	public CPlayerInfo.cEquipSkill		m_pEquipSkill;		// 장착 슬롯
	public stSkillInfo					m_sSkillInfo;		// 스킬 정보
	public stSkillLevel					sSkillLevel;		// 스킬 레벨 정보
	public CUnit						pOtherUnit;			// 마지막으로 맞은 유닛
	public float						fBustDamage;		// 충전을 모두 쓴 수 (차징 폭발)

	public CPlayerSkill()
	{
	}

	public CPlayerInfo.cEquipSkill pEquipSkill
	{
		get { return m_pEquipSkill; }
	}

	public stSkillInfo sSkillInfo
	{
		get { return m_sSkillInfo; }
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		if( m_pUnit.pUnitInfo.bRoll == true )
		{
			OnDestroy();
		}
	}

	/// <summary>
	/// True when the skill fired instead of the normal shot.
	/// </summary>
	public virtual bool Shoot( Ray ray )
	{
		return false;
	}

	public virtual void ShootAfterProcess()
	{
		OnDestroy();
	}

	public virtual void ShootFailProcess()
	{
		OnDestroy();
	}

	public virtual void DamageAfterProcess()
	{
	}

	public virtual void HitAfterProcess( Vector3 v3Point, float SLOW_PERCENT = 0 )
	{
	}

	public CManager Manager( CManager.EManagerID eManagerID )
	{
		if( CSingletonMono<CGamePlay>.Instance == null )
		{
			return null;
		}

		return CSingletonMono<CGamePlay>.Instance.Manager( eManagerID );
	}

	/// <summary>
	/// Ends the skill: it leaves the player's list, so another skill may start.
	/// </summary>
	public void OnDestroy()
	{
		m_pUnit.pPlayerInfo.RemoveSkill( this );
	}
}
