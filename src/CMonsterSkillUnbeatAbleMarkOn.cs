/*
 * Attaches the FX_UnbeatAbleOn effect at the unit's Bip01 bone with additive shading at alpha 0.6.
 * Each frame it then matches the effect's alpha to the unit's skinned-mesh alpha, capped at 0.6.
 */
using UnityEngine;

public class CMonsterSkillUnbeatAbleMarkOn : CMonsterSkill
{
	public short sVisualIndexEffect;

	private Color m_color = Color.white;

	public CMonsterSkillUnbeatAbleMarkOn()
	{
	}

	public override void Start()
	{
		CUIManager cUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
		// Scale is the unit's x scale plus 0.2, e.g. 1.0 gives 1.2.
		float fScale = m_pUnit.pVisual.pTransform.localScale.x + 0.2f;
		sVisualIndexEffect = cUIManager.AddHeadFx(m_pUnit, "Prefabs/FX/FX_UnbeatAbleOn", "Bip01", fScale, false);
		CVisualManager cVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
		cVisualManager.ChangeShaderColor(sVisualIndexEffect, "Mobile/Particles/Additive Culled", "_TintColor", new Color(1f, 1f, 1f, 0.6f), string.Empty, default(Color), string.Empty, 0f);
		m_color = cVisualManager.GetShaderColor(sVisualIndexEffect, "_Color");
	}

	public override void Update()
	{
		CVisualManager cVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
		float skinnedMeshTextureAlpha = cVisualManager.GetSkinnedMeshTextureAlpha(m_pUnit.sVisualIndex);
		// The cap keeps the mark at its starting 0.6 opacity even when the unit is fully visible.
		if (skinnedMeshTextureAlpha > 0.6f)
		{
			skinnedMeshTextureAlpha = 0.6f;
		}
		// The shader is rewritten only when the capped alpha differs from the last value sent, so
		// a steady alpha causes no change.
		if (skinnedMeshTextureAlpha != m_color.a)
		{
			m_color.a = skinnedMeshTextureAlpha;
			cVisualManager.ChangeShaderColor(sVisualIndexEffect, "Mobile/Particles/Additive Culled", "_TintColor", m_color, string.Empty, default(Color), string.Empty, 0f);
		}
	}
}
