/*
 * Makes a visual grow and fade out over the trigger's duration, then puts it back. Start reads the
 * base scale and tint colour and sets the size of each step. Update applies one step every 0.1
 * seconds, and OnDestroy restores the base scale, turns the visual off and restores its shader.
 */
using UnityEngine;

public class CTriggerScaleFade : CTrigger
{
	private Color m_color = Color.white;

	private short m_sVisualIndex;

	private float m_fDurationTime;

	private float m_fUpdateScale;

	private float m_fBaseScale = 1f;

	private float m_fSetScale;

	private float m_fWaitTime;

	private float m_fTimeAlpha;

	private float m_fSetAlpha;

	public CTriggerScaleFade(float fStartTime, float fDurationTime, short sVisualIndex) : base(fStartTime, fDurationTime)
	{
		this.m_sVisualIndex = sVisualIndex;
		this.m_fDurationTime = fDurationTime;
	}

	public override void Start()
	{
		CVisualManager cVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
		CVisual visual = cVisualManager.GetVisual(this.m_sVisualIndex);
		// If the visual is missing, m_fBaseScale keeps its default of 1 and OnDestroy still resets
		// the scale to that.
		if (visual == null)
		{
			return;
		}
		this.m_fBaseScale = visual.pTransform.localScale.x;
		// The steps are sized so that, whatever the duration, the visual ends at about 1.5 times
		// its base scale and alpha falls from 0.5 to about 0. Example: base scale 1 and duration 2
		// give 20 steps of +0.025 scale and -0.025 alpha.
		this.m_fUpdateScale = this.m_fBaseScale / this.m_fDurationTime * 0.05f;
		this.m_fSetAlpha = 0.5f;
		this.m_fTimeAlpha = 0.5f / this.m_fDurationTime * 0.1f;
		this.m_fSetScale = this.m_fBaseScale;
		this.m_fWaitTime = Time.time;
		this.m_color = cVisualManager.GetShaderColor(this.m_sVisualIndex, "_TintColor");
	}

	public override void OnDestroy()
	{
		CVisualManager cVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
		if (cVisualManager != null)
		{
			cVisualManager.SetScale(this.m_sVisualIndex, this.m_fBaseScale);
			cVisualManager.SetUseVisual(this.m_sVisualIndex, false);
			cVisualManager.RestoreShader(this.m_sVisualIndex);
		}
	}

	public override void Update()
	{
		if (Time.time - this.m_fWaitTime > 0.1f)
		{
			this.m_fWaitTime = Time.time;
			this.m_fSetScale += this.m_fUpdateScale;
			this.m_fSetAlpha -= this.m_fTimeAlpha;
			CVisualManager cVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
			cVisualManager.SetScale(this.m_sVisualIndex, this.m_fSetScale);
			this.m_color.a = this.m_fSetAlpha;
			cVisualManager.ChangeShaderColor(this.m_sVisualIndex, "Mobile/Particles/Additive Culled", "_TintColor", this.m_color, string.Empty, default(Color), string.Empty, 0f);
		}
	}
}
