/*
 * Start clones the unit's first map regen entry into a new regen point at the unit's position,
 * using the skill's move AI and roaming range and no regen effect. It registers the point with the
 * map manager, sends the unit along a path to it, then destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class CMonsterSkillChangeMoveAI : CMonsterSkill
{
	public static int g_iChangeMoveAI;

	public CMonsterSkillChangeMoveAI()
	{
	}

	public override void Start()
	{
		stMapRegen item = new stMapRegen();
		// lstMapRegen must hold at least one entry, or indexing [0] throws.
		item.Copy(m_pUnit.pMonsterInfo.lstMapRegen[0]);
		// The static counter is shared by all units, so names stay unique, e.g. the third use
		// overall on unit 12 gives "ChangeMoveAI12:3".
		item.strIndex = "ChangeMoveAI" + m_pUnit.iIndex + ":" + (++CMonsterSkillChangeMoveAI.g_iChangeMoveAI);
		item.v3Position = m_pUnit.pMove.vPosition;
		item.strRegenEffect = string.Empty;
		item.eMoveAI = m_sMonsterSkill.eMoveAI;
		item.fRoamingRange = m_sMonsterSkill.fRoamingRange;
		List<stMapRegen> list = new List<stMapRegen>();
		list.Add(item);
		CMapManager cMapManager = (CMapManager)Manager(CManager.EManagerID.MI_MAP_MANAGER);
		cMapManager.AddMapRegenList(list);
		CAIManager cAIManager = (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);
		cAIManager.PathActionMoveRegenPoint(m_pUnit, item.strIndex);
		OnDestroy();
	}

	public override void Update()
	{
	}
}
