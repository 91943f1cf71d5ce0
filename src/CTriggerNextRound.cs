/*
 * Advances the map to the given round as soon as the trigger starts; the trigger is built with
 * zero duration and has no per-frame or teardown work.
 */
using UnityEngine;

public class CTriggerNextRound : CTrigger
{
	private int m_iNextRound;

	public CTriggerNextRound(float fStartTime, int iNextRound) : base(fStartTime, 0f)
	{
		this.m_iNextRound = iNextRound;
	}

	public override void Start()
	{
		CMapManager cMapManager = (CMapManager)Manager(CManager.EManagerID.MI_MAP_MANAGER);
		cMapManager.NextRound(this.m_iNextRound);
	}

	public override void OnDestroy()
	{
	}

	public override void Update()
	{
	}
}
