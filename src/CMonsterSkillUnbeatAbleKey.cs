/*
 * Shows the FX_UnbeatAbleKey effect over the unit's head and makes its transparency follow the
 * unit's skinned-mesh alpha.
 */
using UnityEngine;

public class CMonsterSkillUnbeatAbleKey : CMonsterSkill
{
	public short sVisualIndexEffect;

	private Color m_color = Color.white;

	public CMonsterSkillUnbeatAbleKey()
	{
	}

	public override void Start()
	{
		CUIManager cUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
		string bipPoint = string.Empty;
		// Bip01 HeadNub is the attach point only when the model has that socket; otherwise an
		// empty name is passed.
		if (m_pUnit.pVisual.dicBipSocket.ContainsKey("Bip01 HeadNub"))
		{
			bipPoint = "Bip01 HeadNub";
		}
		float fScale = 1f;
		// Units taller than 3 get a larger effect, e.g. height 4.5 gives scale 1.5; shorter units
		// keep 1.
		if (m_pUnit.GetHeight() / 3f > 1f)
		{
			fScale = m_pUnit.GetHeight() / 3f;
		}
		sVisualIndexEffect = cUIManager.AddHeadFx(m_pUnit, "Prefabs/FX/FX_UnbeatAbleKey", bipPoint, fScale, true);
		CVisualManager cVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
		m_color = cVisualManager.GetShaderColor(sVisualIndexEffect, "_TintColor");
	}

	public override void Update()
	{
		CVisualManager cVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
		float skinnedMeshTextureAlpha = cVisualManager.GetSkinnedMeshTextureAlpha(m_pUnit.sVisualIndex);
		m_color.a = skinnedMeshTextureAlpha;
		// At full alpha the effect's own shader is restored. Below it, the effect uses
		// Mobile/Unlit Culled with the unit's alpha, so it fades with the unit.
		if (skinnedMeshTextureAlpha == 1f)
		{
			cVisualManager.RestoreShader(sVisualIndexEffect);
		}
		else
		{
			cVisualManager.ChangeShaderColor(sVisualIndexEffect, "Mobile/Unlit Culled", "_Color", m_color, string.Empty, default(Color), string.Empty, 0f);
		}
	}
}
