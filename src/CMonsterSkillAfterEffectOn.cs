/*
 * Start creates an after-effect of value 5 for the unit and a CTriggerAfterEffect starting now
 * with float.MaxValue as its second argument; the skill never destroys itself and Update is empty.
 */
using UnityEngine;

public class CMonsterSkillAfterEffectOn : CMonsterSkill
{
	public CMonsterSkillAfterEffectOn()
	{
	}

	public override void Start()
	{
		CSimulationManager cSimulationManager = (CSimulationManager)Manager(CManager.EManagerID.MI_SIMULATION_MANAGER);
		cSimulationManager.CreateAfterEffect(m_pUnit, 5);
		CTriggerManager cTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
		cTriggerManager.CreateTrigger(new CTriggerAfterEffect(Time.time, 3.40282347E+38f, m_pUnit.iIndex, 0.1f, 0.5f));
	}

	public override void Update()
	{
	}
}
