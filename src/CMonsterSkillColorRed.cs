/*
 * Each Update pulses the unit's red tint up and down in steps of 2. It skips dead units, units
 * with a running CTriggerChangeShaderColor, and units drawn with the Outlined/Toon2 shader.
 */
using UnityEngine;

public class CMonsterSkillColorRed : CMonsterSkill
{
	private float fAddValue;

	private Color color;

	private float fColor = 255f;

	public CMonsterSkillColorRed()
	{
	}

	public override void Start()
	{
	}

	public override void Update()
	{
		if (m_pUnit.pUnitInfo.bDied)
		{
			return;
		}
		CTriggerManager cTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
		if (cTriggerManager.IsExistTrigger(m_pUnit.pVisual.sVisualIndex, typeof(CTriggerChangeShaderColor)))
		{
			return;
		}
		CVisualManager cVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
		if (cVisualManager.GetShaderName(m_pUnit.sVisualIndex) == "Outlined/Toon2")
		{
			return;
		}
		// fColor starts at 255, so the first step turns downward. It falls to 125, since 127 is
		// not below 127, then climbs back to 255, giving a 125 to 255 cycle.
		if (this.fColor < 127f)
		{
			this.fAddValue = 2f;
		}
		else if (this.fColor > 254f)
		{
			this.fAddValue = -2f;
		}
		this.fColor += this.fAddValue;
		this.color = new Color(this.fColor / 255f, 0f, 0f);
		cVisualManager.ChangeShaderColor(m_pUnit.sVisualIndex, "Toony Gooch/Toony Gooch RimLight", "_Color", this.color, "_RimColor", this.color, string.Empty, 0f);
	}
}
