/*
 * Keeps a particle effect circling a target at 180 degrees per second during play. It shows the
 * effect only while the user unit is not rolling and has at least btIndex charges. FixedUpdate
 * drives Orbit, which looks up the user unit lazily; Update does nothing until that lookup has
 * succeeded.
 */
using UnityEngine;

public class CCharge : MonoBehaviour
{
	public Transform target;
	public Vector3 v3Around;

	private CUnit m_pUserUnit;

	public byte btIndex;

	/// <summary>
	/// Offset from the target that is carried between frames so the orbit radius persists. It is
	/// captured once in Start.
	/// </summary>
	private Vector3 relativeDistance = Vector3.zero;
	void Start ()
	{
		if( target != null )
		{
			relativeDistance = transform.position - target.position;
			// Emission starts off, so nothing shows until Update has a user unit and decides.
			GetComponent<ParticleSystem>().enableEmission = false;
		}
	}
	void Orbit()
	{
		if( this.GetComponent<ParticleSystem>() == null )
			return;
		if( CSingleton<CState>.Instance.GameState != CState.GAME_STATE.GAME_STATE_PLAY )
			return;
		if( m_pUserUnit == null )
		{
			//애니매이션 변해서 갱신안됐을까봐
			CUnitManager pUnitMgr = (CUnitManager)Manager( CManager.EManagerID.MI_UNIT_MANAGER );
			if( pUnitMgr != null )
			{
				m_pUserUnit = pUnitMgr.GetUserUnit();
			}
			return;
		}

		// The stored offset is reapplied first so the charge follows the target's movement before
		// it is rotated.
		transform.position = target.position + relativeDistance;

		
		transform.RotateAround( target.position , v3Around , 180.0f * Time.deltaTime );
		// The offset is re-read after rotating, so each step continues from the new angle.
		relativeDistance = transform.position - target.position;
	}

	void Update()
	{
		if( m_pUserUnit == null )
			return;
		// For example, with btIndex 2 the effect shows once btChargeCount reaches 2 or more,
		// unless the unit is rolling.
		bool enable = m_pUserUnit.GetAnimState() != CAnimatorController.e_State.Roll && m_pUserUnit.pPlayerInfo.btChargeCount >= btIndex;
		GetComponent<ParticleSystem>().GetComponent<Renderer>().enabled = enable;
		GetComponent<ParticleSystem>().enableEmission = enable;
	}

	
	void FixedUpdate ()
	{
		Orbit();
	}

	CManager Manager( CManager.EManagerID eManagerID )
	{
		if( CSingletonMono<CGamePlay>.Instance == null )
			return null;
		return CSingletonMono<CGamePlay>.Instance.Manager( eManagerID );
	}
}
