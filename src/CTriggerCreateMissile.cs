/*
 * Launches one missile when the trigger fires by passing every stored constructor argument to the
 * missile manager, with the unit at the base index as the launcher. Start does all the work;
 * Update and OnDestroy are empty. Two start times are kept: the base one decides when the trigger
 * fires, while _fStartTime is stored separately and passed on to CreateMissile.
 */
using UnityEngine;

public class CTriggerCreateMissile : CTrigger
{
	private string m_strStartPosition = string.Empty;

	private Vector3 m_v3RelativePosition = Vector3.zero;

	private Vector3 m_v3AbsolutePosition = Vector3.zero;

	private Vector3 m_v3Target;

	private int m_iMissileIndex;

	private string m_strLaunchSound;

	private int m_iSkillIndex;

	private float m_fStartTime;

	private CUnit.e_UnitType m_eTargetUnitType;

	private Vector3 m_v3Interval = default(Vector3);

	private bool m_bPVPSynk;

	/// <summary>
	/// The optional arguments default to an empty start position name, zero offsets, a user target
	/// type, zero interval and PVP sync off, so a caller can give only the target, missile, sound
	/// and skill.
	/// </summary>
	public CTriggerCreateMissile(float fStartTime, float fDurationTime, int iIndex, Vector3 v3Target, int iMissileIndex, string strLaunchSound, int iSkillIndex, float _fStartTime, string strStartPosition = "", Vector3 v3RelativePosition = default(Vector3), Vector3 v3AbsolutePosition = default(Vector3), CUnit.e_UnitType eTargetUnitType = CUnit.e_UnitType.user, Vector3 v3Interval = default(Vector3), bool bPVPSynk = false) : base(fStartTime, fDurationTime, iIndex)
	{
		this.m_v3Target = v3Target;
		this.m_iMissileIndex = iMissileIndex;
		this.m_strLaunchSound = strLaunchSound;
		this.m_iSkillIndex = iSkillIndex;
		this.m_fStartTime = _fStartTime;
		this.m_strStartPosition = strStartPosition;
		this.m_v3RelativePosition = v3RelativePosition;
		this.m_v3AbsolutePosition = v3AbsolutePosition;
		this.m_eTargetUnitType = eTargetUnitType;
		this.m_v3Interval = v3Interval;
		this.m_bPVPSynk = bPVPSynk;
	}

	public override void Start()
	{
		CMissileManager cMissileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
		CUnitManager cUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		cMissileManager.CreateMissile(cUnitManager.GetUnit(iIndex), this.m_v3Target, this.m_iMissileIndex, this.m_strLaunchSound, this.m_iSkillIndex, this.m_fStartTime, this.m_strStartPosition, this.m_v3RelativePosition, this.m_v3AbsolutePosition, this.m_eTargetUnitType, this.m_v3Interval, this.m_bPVPSynk, 0);
	}

	public override void OnDestroy()
	{
	}

	public override void Update()
	{
	}
}
