/*
 * Puts the game into a slowed replay for the trigger's duration. Every unit's animation runs at
 * 0.2 speed, player units stay unbeatable until one second past the trigger's end, other triggers
 * are delayed, and the camera's replay mode stays on from Start until OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CTriggerFinalShoot : CTrigger
{
	private float m_fDurationTime;

	public CTriggerFinalShoot(float fStartTime, float fDurationTime) : base(fStartTime, fDurationTime)
	{
		this.m_fDurationTime = fDurationTime;
	}

	public override void Start()
	{
		CCameraManager cCameraManager = (CCameraManager)Manager(CManager.EManagerID.MI_CAMERA_MANAGER);
		CTriggerManager cTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
		CUnitManager cUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		for (int i = 0; i < cUnitManager.lstUnit.Count; i++)
		{
			cTriggerManager.CreateTrigger(new CTriggerUnitSlow(Time.time, this.m_fDurationTime, cUnitManager.lstUnit[i].iIndex, 0.2f));
			// The unbeatable time is only ever raised: with fEndTime 10 it becomes 11 unless it is
			// already higher.
			if (cUnitManager.lstUnit[i].eUnitType == CUnit.e_UnitType.user && cUnitManager.lstUnit[i].pUnitInfo.fUnBeatableFinalShot < this.fEndTime + 1f)
			{
				cUnitManager.lstUnit[i].pUnitInfo.fUnBeatableFinalShot = this.fEndTime + 1f;
			}
		}
		List<Type> list = new List<Type>();
		list.Add(typeof(CTriggerFinalShoot));
		list.Add(typeof(CTriggerUnitSlow));
		cTriggerManager.DelayTriggerAll(this.m_fDurationTime, list);
		cCameraManager.SetReplay(true);
	}

	public override void OnDestroy()
	{
		CCameraManager cCameraManager = (CCameraManager)Manager(CManager.EManagerID.MI_CAMERA_MANAGER);
		cCameraManager.SetReplay(false);
	}

	public override void Update()
	{
	}
}
