/*
 * Shows a warning effect at a fixed position when the trigger starts, but only while the missile
 * it belongs to still exists. If the spawned effect has a TweenScale among its children, that
 * tween is reset and replayed with the same duration passed to AddDamageFX.
 */
using UnityEngine;

public class CTriggerWarningTime : CTrigger
{
	private string m_strFX;

	private Vector3 m_v3Position;

	private float m_fScale;

	private float m_fDurationTime;

	private int m_iMissile;

	private bool m_bReplay;

	private bool m_bNoCameraRotation;

	/// <summary>
	/// Two durations are taken: fDurationTime goes to the base trigger, while _fDurationTime is
	/// stored for the effect and its tween.
	/// </summary>
	public CTriggerWarningTime(int iIndex, int iMissile, float fStartTime, float fDurationTime, string strFX, Vector3 v3Position, float fScale = 0f, float _fDurationTime = 0f, bool bReplay = false, bool bNoCameraRotation = false) : base(fStartTime, fDurationTime, iIndex)
	{
		this.m_iMissile = iMissile;
		this.m_strFX = strFX;
		this.m_v3Position = v3Position;
		this.m_fScale = fScale;
		this.m_fDurationTime = _fDurationTime;
		this.m_bReplay = bReplay;
		this.m_bNoCameraRotation = bNoCameraRotation;
	}

	public override void Start()
	{
		CMissileManager cMissileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
		if (cMissileManager.GetMissile(this.m_iMissile) == null)
		{
			return;
		}
		CUIManager cUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
		CVisual cVisual = cUIManager.AddDamageFX(this.m_strFX, this.m_v3Position, this.m_fScale, this.m_fDurationTime, this.m_bReplay, this.m_bNoCameraRotation);
		if (cVisual != null)
		{
			TweenScale tweenScale = (TweenScale)cVisual.pGameObject.GetComponentInChildren(typeof(TweenScale));
			if (tweenScale != null)
			{
				tweenScale.duration = this.m_fDurationTime;
				UITweener tweener = tweenScale;
				tweener.Reset(true);
				tweener.Play(true);
			}
		}
	}

	public override void OnDestroy()
	{
	}

	public override void Update()
	{
	}
}
