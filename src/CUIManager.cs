using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// In-battle UI and effects over the scene's CGamePlayUI: pooled FX and floating texts through
/// CVisualManager, the shadows and danger marks that follow units and missiles, and the HUD
/// widgets (HP, boss HP, skill gauges, combo, blood screen).
/// </summary>
public class CUIManager : CManager
{
	/// <summary>
	/// One floating text or bar: above a unit or at a world point, on the HUD (2D) or in the world
	/// (3D), until its end time.
	/// </summary>
	public class cGameText
	{
		public enum e_Type
		{
			damage,
			hpbar,
			text,
		}

		public e_Type	eType;
		public CVisual	pVisual;
		public CUnit	pUnit;
		public Vector3	v3Position;
		public bool		b3D;
		public float	fStartTime;
		public float	fEndTime;
	}

	private const string	STR_PARENT_UI		= "Anchor";
	private const string	STR_BOSS_HP			= "Prefabs/UI/play_bossHP";
	private const string	STR_BOSS_HP_INDEX	= "boss";
	private const string	STR_DAMAGE_TEXT		= "Prefabs/UI/play_damage";
	private const string	STR_SHADOW			= "Prefabs/FX/FX_blackshadow";
	private const string	STR_DANGER_MARK		= "Prefabs/FX/FX_DangerMark";
	private const string	STR_SHOOT_FX		= "Prefabs/FX/FX_Shoot";

	private const float		TEXT_TIME			= 1.5f;
	private const float		DAMAGE_TIME			= 1.0f;
	private const float		HPBAR_TIME			= 2.0f;
	private const float		TEXT_RISE			= 1.0f;

	private CGamePlayUI		m_pGamePlayUI = null;
	private List<cGameText>	m_lstGameText = new List<cGameText>();
	private bool			m_bComboShow = true;

	public CUIManager(CManager.EManagerID eManagerID, float fUpdatePeriod) : base(eManagerID, fUpdatePeriod)
	{
	}

	/// <summary>
	/// The scene's CGamePlayUI, found on first use (its Start may run before this manager's Init).
	/// </summary>
	public CGamePlayUI pGamePlayUI
	{
		get
		{
			if (m_pGamePlayUI == null)
			{
				m_pGamePlayUI = (CGamePlayUI)Object.FindObjectOfType(typeof(CGamePlayUI));
			}
			return m_pGamePlayUI;
		}
	}

	public override void OnDestroy()
	{
		m_lstGameText.Clear();
		m_pGamePlayUI = null;
	}

	public override void Init()
	{
		// 보스 HP는 보스 등장 때 켜진다
		GameObject goBossHP = (GameObject)Object.Instantiate(ResourceSwitcher.Load(STR_BOSS_HP));
		pGamePlayUI.AddDynamicUI(goBossHP.transform, STR_PARENT_UI, STR_BOSS_HP_INDEX);
		pGamePlayUI.ActiveUI("play_bossHP(Clone)" + STR_BOSS_HP_INDEX, false);
	}

	public override IEnumerator LoadFromFile()
	{
		yield return null;

		CGameMain pGameMain = (CGameMain)Manager(CManager.EManagerID.MI_GAME_MAIN);
		pGameMain.AddManagerLoadComplete();
	}

	public override void Update()
	{
		UpdateGameText();
		UpdateComboUI(false);
	}

	#region FX
	/// <summary>
	/// Plays a pooled effect at a point and gives it back to the pool after fDuration (0: the
	/// particles' own duration, or 1 s without particles). fScale scales the particles, 0 keeps
	/// their size. The effect faces the camera unless bNoCameraRotation.
	/// </summary>
	public CVisual AddDamageFX(string strFile, Vector3 v3Position, float fScale, float fDuration = 0, bool bReplay = false, bool bNoCameraRotation = false)
	{
		CVisualManager pVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
		CVisual pVisual = pVisualManager.AddNotUseVisual(strFile, false, v3Position, Quaternion.identity);
		if (pVisual == null)
		{
			return null;
		}

		Camera pCamera = GetMainCamera();
		if (bNoCameraRotation == false && pCamera != null)
		{
			pVisual.pTransform.rotation = pCamera.transform.rotation;
		}

		pVisualManager.SetParticleScale(pVisual.sVisualIndex, fScale);
		COptionControl pOptionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
		if (pOptionControl.eGraphic == COptionControl.E_GRAPHIC.GRAPHIC_LOW)
		{
			pVisualManager.SetLowGraphicParticle(pVisual.sVisualIndex);
		}
		pVisualManager.SetParticlePlay(pVisual.sVisualIndex);

		if (fDuration == 0)
		{
			fDuration = pVisualManager.GetParticleDurationTime(pVisual.sVisualIndex);
		}
		if (fDuration == 0)
		{
			fDuration = 1.0f;
		}
		ReleaseVisual(pVisual.sVisualIndex, fDuration);

		return pVisual;
	}

	public void AddGetItemFx(string strFile, Vector3 v3Position, float fScale)
	{
		AddDamageFX(strFile, v3Position, fScale, 0, false, false);
	}

	public void ShootEffect(Vector3 v3Position)
	{
		AddDamageFX(STR_SHOOT_FX, v3Position, 0, 0, false, false);
	}

	/// <summary>
	/// An effect on a unit's bone (over its head when the bone is missing); returns its visual
	/// index, 0 when nothing was made. The caller releases it.
	/// </summary>
	public short AddHeadFx(CUnit pUnit, string strFile, string strBip, float fScale, bool bRotationToCamera = false)
	{
		CVisualManager pVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
		CVisual pVisual = pVisualManager.AddNotUseVisual(strFile, false, pUnit.pVisual.pTransform.position, Quaternion.identity);
		if (pVisual == null)
		{
			return 0;
		}

		if (pVisualManager.Attach(pUnit.pVisual.sVisualIndex, pVisual.sVisualIndex, strBip) == false)
		{
			pVisual.pTransform.parent			= pUnit.pVisual.pTransform;
			pVisual.pTransform.localPosition	= Vector3.up * pUnit.GetHeight();
		}
		pVisualManager.SetParticleScale(pVisual.sVisualIndex, fScale);
		pVisualManager.SetParticlePlay(pVisual.sVisualIndex);

		if (bRotationToCamera == true && pVisual.pGameObject.GetComponent(typeof(CRotationToCamera)) == null)
		{
			CRotationToCamera pRotationToCamera = (CRotationToCamera)pVisual.pGameObject.AddComponent(typeof(CRotationToCamera));
			pRotationToCamera.lookingCamera = GetMainCamera();
		}

		return pVisual.sVisualIndex;
	}

	/// <summary>
	/// Stun stars over a unit (or at its bone) for fStunTime; fSpeed is their animation speed.
	/// </summary>
	public void AddStunStar(CUnit pUnit, string strFile, Vector3 v3Position, float fStunTime, string strBip, float fSpeed)
	{
		CVisualManager pVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
		CVisual pVisual = pVisualManager.AddNotUseVisual(strFile, false, v3Position, Quaternion.identity);
		if (pVisual == null)
		{
			return;
		}

		CStunStartPosition pStunStartPosition = (CStunStartPosition)pVisual.pGameObject.GetComponent(typeof(CStunStartPosition));
		if (pStunStartPosition == null)
		{
			pStunStartPosition = (CStunStartPosition)pVisual.pGameObject.AddComponent(typeof(CStunStartPosition));
		}
		pStunStartPosition.SetParentUnit(pUnit, strBip);

		if (pVisual.pAnimator != null)
		{
			pVisual.pAnimator.speed = fSpeed;
		}
		pVisualManager.SetParticlePlay(pVisual.sVisualIndex);
		ReleaseVisual(pVisual.sVisualIndex, fStunTime);
	}
	#endregion

	#region text
	/// <summary>
	/// A HUD widget in the middle of the screen; its tweens take eStyle and it is released after
	/// fDuration (0: the longest tween).
	/// </summary>
	public void Add2DInGameUI(string strUI, UITweener.Style eStyle, float fDuration = 0, bool bReplay = false)
	{
		CVisual pVisual = Add2DVisual(strUI);
		if (pVisual == null)
		{
			return;
		}
		pVisual.pTransform.localPosition = Vector3.zero;

		float fTweenTime = 0;
		UITweener[] arrTweener = pVisual.pGameObject.GetComponentsInChildren<UITweener>(true);
		for (int i = 0; i < arrTweener.Length; ++i)
		{
			arrTweener[i].style = eStyle;
			arrTweener[i].Reset(true);
			arrTweener[i].Play(true);
			if (fTweenTime < arrTweener[i].delay + arrTweener[i].duration)
			{
				fTweenTime = arrTweener[i].delay + arrTweener[i].duration;
			}
		}

		if (fDuration == 0)
		{
			fDuration = fTweenTime;
		}
		if (fDuration != 0)
		{
			ReleaseVisual(pVisual.sVisualIndex, fDuration);
		}
	}

	/// <summary>
	/// A world-space sprite text (strUISprite names the sprite) rising from a point.
	/// </summary>
	public void Add3DText(string strUI, Vector3 v3Position, string strUISprite, bool bReplay)
	{
		CVisualManager pVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
		CVisual pVisual = pVisualManager.AddNotUseVisual(strUI, false, v3Position, Quaternion.identity);
		if (pVisual == null)
		{
			return;
		}

		// NGUI 위젯을 월드에 그리기 위한 패널
		if (pVisual.pGameObject.GetComponent(typeof(UIPanel)) == null)
		{
			pVisual.pGameObject.AddComponent(typeof(UIPanel));
		}

		UISprite pSprite = pVisual.pGameObject.GetComponentInChildren<UISprite>();
		if (pSprite != null && string.IsNullOrEmpty(strUISprite) == false)
		{
			pSprite.spriteName = strUISprite;
		}

		AddGameText(pVisual, null, v3Position, cGameText.e_Type.text, true, TEXT_TIME);
	}

	/// <summary>
	/// The damage number of a hit, on the HUD over the hit point.
	/// </summary>
	public void AddDamageText(Vector3 v3Position, int iDamage)
	{
		AddDamage2DUI(STR_DAMAGE_TEXT, v3Position, iDamage, cGameText.e_Type.damage);
	}

	public void AddDamage2DUI(string strUI, Vector3 v3Position, int iDamage, CUIManager.cGameText.e_Type eType)
	{
		CVisual pVisual = Add2DVisual(strUI);
		if (pVisual == null)
		{
			return;
		}

		SetLabelText(pVisual, iDamage.ToString());
		AddGameText(pVisual, null, v3Position, eType, false, (eType == cGameText.e_Type.damage) ? DAMAGE_TIME : TEXT_TIME);
	}

	/// <summary>
	/// A HUD text (strText) or HP bar over a unit. A unit keeps one HP bar, refreshed on each call.
	/// </summary>
	public void AddText2DUI(string strUI, CUnit pUnit, CUIManager.cGameText.e_Type eType, string strText)
	{
		if (pUnit == null || pUnit.pVisual == null)
		{
			return;
		}

		if (eType == cGameText.e_Type.hpbar)
		{
			for (int i = 0; i < m_lstGameText.Count; ++i)
			{
				if (m_lstGameText[i].pUnit == pUnit && m_lstGameText[i].eType == cGameText.e_Type.hpbar)
				{
					m_lstGameText[i].fEndTime = Time.time + HPBAR_TIME;
					SetHPBar(m_lstGameText[i].pVisual, pUnit);
					return;
				}
			}
		}

		CVisual pVisual = Add2DVisual(strUI);
		if (pVisual == null)
		{
			return;
		}

		if (eType == cGameText.e_Type.hpbar)
		{
			SetHPBar(pVisual, pUnit);
		}
		else
		{
			SetLabelText(pVisual, strText);
		}

		float fTime = TEXT_TIME;
		if (eType == cGameText.e_Type.hpbar)
		{
			fTime = HPBAR_TIME;
		}
		else if (eType == cGameText.e_Type.damage)
		{
			fTime = DAMAGE_TIME;
		}
		AddGameText(pVisual, pUnit, Vector3.zero, eType, false, fTime);
	}
	#endregion

	#region shadow, danger mark
	/// <summary>
	/// A ground shadow (its child holds a UISprite) for a unit, missile or item, scaled by fScale
	/// (0 keeps the prefab size). A unit's model fades its shadow sprite with it.
	/// </summary>
	public CVisual CreateAttachShadow(CUnit pUnit, CMissile pMissile, float fScale)
	{
		CVisualManager pVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
		CVisual pShadow = pVisualManager.AddNotUseVisual(STR_SHADOW, false, Vector3.zero, Quaternion.identity);
		if (pShadow == null)
		{
			return null;
		}

		pShadow.pTransform.localScale = pShadow.v3Scale * ((fScale != 0) ? fScale : 1.0f);
		if (pShadow.uiSpriteShadow != null)
		{
			pShadow.uiSpriteShadow.alpha = 1.0f;
		}

		if (pUnit != null)
		{
			pUnit.pVisual.uiSpriteShadow = pShadow.uiSpriteShadow;
			UpdatePositionToShadow(pShadow, pUnit.pVisual);
		}
		else if (pMissile != null)
		{
			UpdatePositionToShadow(pShadow, pMissile.pVisual);
		}

		return pShadow;
	}

	/// <summary>
	/// A warning mark on the ground under an enemy missile (or unit).
	/// </summary>
	public CVisual CreateAttachDangerMark(CUnit pUnit, CMissile pMissile)
	{
		CVisualManager pVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
		CVisual pDangerMark = pVisualManager.AddNotUseVisual(STR_DANGER_MARK, false, Vector3.zero, Quaternion.identity);
		if (pDangerMark == null)
		{
			return null;
		}

		if (pMissile != null)
		{
			UpdatePositionToDangerMark(pDangerMark, pMissile.pMove, pMissile.pVisual, null, pMissile);
		}
		else if (pUnit != null)
		{
			UpdatePositionToDangerMark(pDangerMark, pUnit.pMove, pUnit.pVisual, pUnit, null);
		}

		return pDangerMark;
	}

	/// <summary>
	/// Puts the shadow on the ground under the visual.
	/// </summary>
	public void UpdatePositionToShadow(CVisual pShadow, CVisual pVisual)
	{
		if (pShadow == null || pVisual == null || pVisual.pGameObject == null)
		{
			return;
		}

		pShadow.pTransform.position = GroundPosition(pVisual.pTransform.position);
	}

	/// <summary>
	/// Puts the mark on the ground under the moving object, turned the way the object faces.
	/// </summary>
	public void UpdatePositionToDangerMark(CVisual pDangerMark, CMove pMove, CVisual pVisual, CUnit pUnit, CMissile pMissile)
	{
		if (pDangerMark == null || pMove == null)
		{
			return;
		}

		pDangerMark.pTransform.position = GroundPosition(pMove.vPosition);
		if (pVisual != null && pVisual.pGameObject != null)
		{
			pDangerMark.pTransform.rotation = Quaternion.Euler(0.0f, pVisual.pTransform.eulerAngles.y, 0.0f);
		}
	}
	#endregion

	#region HUD
	/// <summary>
	/// The user's HP bar: hp_bar_fill (UISprite) and txt_hp_num (UILabel) of play_base_set.
	/// </summary>
	public void UpdateHPBarLabel(CUnit pUnit, float fPrevHP = 0)
	{
		if (IsMyUser(pUnit) == false)
		{
			return;
		}

		float fHP = (pUnit.pUnitInfo.fHP < 0) ? 0 : pUnit.pUnitInfo.fHP;
		float fMaxHP = pUnit.pUnitInfo.fMaxHP;
		pGamePlayUI.EditUISpriteFillAmount("hp_bar_fill", (fMaxHP > 0) ? fHP / fMaxHP : 0);
		pGamePlayUI.EditUILabelText("txt_hp_num", pGamePlayUI.InsertComma(Mathf.FloorToInt(fHP).ToString()) + "/" + pGamePlayUI.InsertComma(Mathf.FloorToInt(fMaxHP).ToString()));
	}

	/// <summary>
	/// The boss bar play_bossHP(Clone)boss: bossHP_bar_fill (UISprite) and txt_bossHP_num (UILabel,
	/// counting from the HP before the change).
	/// </summary>
	public void UpdateBossHP(CUnit pUnit, float fPrevHP)
	{
		if (pUnit == null || pUnit.pUnitInfo == null)
		{
			return;
		}

		float fHP = (pUnit.pUnitInfo.fHP < 0) ? 0 : pUnit.pUnitInfo.fHP;
		float fMaxHP = pUnit.pUnitInfo.fMaxHP;
		pGamePlayUI.EditUISpriteFillAmount("bossHP_bar_fill" + STR_BOSS_HP_INDEX, (fMaxHP > 0) ? fHP / fMaxHP : 0);
		pGamePlayUI.AddEditUILabelTextNumber("txt_bossHP_num" + STR_BOSS_HP_INDEX, 0f, 0.3f, fPrevHP, fHP, 0f, string.Empty, string.Empty);
	}

	/// <summary>
	/// The skill buttons of the user: skill_bar_fill{slot} by the gauge, the charge points
	/// ui_btt_skill{slot}_point{n} by the charges, select_toggle_set{slot} while usable, and the
	/// normal attack charge attack0_bar_fill / attack0_toggle_set.
	/// </summary>
	public void UpdateSkillGageUI(CUnit pUnit)
	{
		if (IsMyUser(pUnit) == false)
		{
			return;
		}

		CPlayerInfo pPlayerInfo = pUnit.pPlayerInfo;
		for (int i = 0; i < pPlayerInfo.lstEquipSkill.Count; ++i)
		{
			CPlayerInfo.cEquipSkill pEquip = pPlayerInfo.lstEquipSkill[i];
			if (pEquip == null)
			{
				continue;
			}

			pGamePlayUI.EditUISpriteFillAmount("skill_bar_fill" + pEquip.btSlot, GagePercent(pEquip.fSkillGage, pEquip.fMaxSkillGage));
			if (0 < pEquip.btChargeMax)
			{
				for (byte j = 0; j < 4; ++j)
				{
					pGamePlayUI.ActiveUI("ui_btt_skill" + pEquip.btSlot + "_point" + (j + 1), j < pEquip.btChargeCount, true);
				}
			}
			pGamePlayUI.ActiveUI("select_toggle_set" + pEquip.btSlot, pPlayerInfo.IsPossibleActiveSkill(pEquip.btSlot), true);
		}

		if (0 < pPlayerInfo.btChargeMax)
		{
			pGamePlayUI.EditUISpriteFillAmount("attack0_bar_fill", GagePercent(pPlayerInfo.fChargeGage, pPlayerInfo.fChargeCooltime));
			pGamePlayUI.ActiveUI("attack0_toggle_set", 0 < pPlayerInfo.btChargeCount, true);
		}
	}

	/// <summary>
	/// The hit combo of the user: combo_set with txt_combo_num from 2 hits; bEnd hides it.
	/// </summary>
	public void UpdateComboUI(bool bEnd)
	{
		CUnitManager pUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		CUnit pUserUnit = (pUnitManager != null) ? pUnitManager.GetUserUnit() : null;
		if (pUserUnit == null || pUserUnit.pUnitInfo == null)
		{
			return;
		}

		byte btCombo = pUserUnit.pPlayerInfo.btComboCount;
		bool bShow = (bEnd == false && 2 <= btCombo);
		if (bShow != m_bComboShow)
		{
			m_bComboShow = bShow;
			pGamePlayUI.ActiveUI("combo_set", bShow, true);
		}
		if (bShow == true)
		{
			pGamePlayUI.EditUILabelText("txt_combo_num", btCombo.ToString());
		}
	}

	/// <summary>
	/// The blood screen fx_blood is shown while the user is at 30% HP or less.
	/// </summary>
	public void UpdateFXBlood(CUnit pUnit)
	{
		if (IsMyUser(pUnit) == false)
		{
			return;
		}

		float fMaxHP = pUnit.pUnitInfo.fMaxHP;
		bool bBlood = (fMaxHP > 0) && (pUnit.pUnitInfo.fHP / fMaxHP * 100.0f <= 30.0f);
		pGamePlayUI.ActiveUI("fx_blood", bBlood, true);
	}
	#endregion

	#region private
	/// <summary>
	/// A pooled HUD widget under the screen's Anchor; a new one is registered with its visual index
	/// as name suffix, so copies do not clash.
	/// </summary>
	private CVisual Add2DVisual(string strUI)
	{
		CVisualManager pVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
		CVisual pVisual = pVisualManager.AddNotUseVisual(strUI, false, Vector3.zero, Quaternion.identity);
		if (pVisual == null)
		{
			return null;
		}

		if (pVisual.bReCycle == false)
		{
			pGamePlayUI.AddDynamicUI(pVisual.pTransform, STR_PARENT_UI, pVisual.sVisualIndex.ToString());
		}
		return pVisual;
	}

	private void AddGameText(CVisual pVisual, CUnit pUnit, Vector3 v3Position, cGameText.e_Type eType, bool b3D, float fTime)
	{
		cGameText pGameText	= new cGameText();
		pGameText.pVisual		= pVisual;
		pGameText.pUnit			= pUnit;
		pGameText.v3Position	= v3Position;
		pGameText.eType			= eType;
		pGameText.b3D			= b3D;
		pGameText.fStartTime	= Time.time;
		pGameText.fEndTime		= Time.time + fTime;
		m_lstGameText.Add(pGameText);

		UpdateGameTextPosition(pGameText, GetMainCamera());
	}

	/// <summary>
	/// Moves every text with its unit or point (texts rise over their life) and releases the ones
	/// whose time is over or whose unit is gone.
	/// </summary>
	private void UpdateGameText()
	{
		CVisualManager pVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
		Camera pCamera = GetMainCamera();
		int i = 0;
		while (i < m_lstGameText.Count)
		{
			cGameText pGameText = m_lstGameText[i];
			bool bUnitGone = (pGameText.pUnit != null && (pGameText.pUnit.pUnitInfo == null || pGameText.pUnit.pVisual == null));
			if (pGameText.fEndTime < Time.time || bUnitGone == true || pGameText.pVisual.GetUse() == false)
			{
				if (pGameText.pVisual.GetUse() == true)
				{
					pVisualManager.SetUseVisual(pGameText.pVisual.sVisualIndex, false);
				}
				m_lstGameText.RemoveAt(i);
				continue;
			}

			UpdateGameTextPosition(pGameText, pCamera);
			++i;
		}
	}

	private void UpdateGameTextPosition(cGameText pGameText, Camera pCamera)
	{
		Vector3 v3Position = pGameText.v3Position;
		if (pGameText.pUnit != null)
		{
			v3Position = pGameText.pUnit.pVisual.pTransform.position + Vector3.up * pGameText.pUnit.GetHeight();
		}
		if (pGameText.eType != cGameText.e_Type.hpbar && pGameText.fEndTime > pGameText.fStartTime)
		{
			v3Position.y += TEXT_RISE * (Time.time - pGameText.fStartTime) / (pGameText.fEndTime - pGameText.fStartTime);
		}

		if (pGameText.b3D == true)
		{
			pGameText.pVisual.pTransform.position = v3Position;
			if (pCamera != null)
			{
				pGameText.pVisual.pTransform.rotation = pCamera.transform.rotation;
			}
		}
		else if (pCamera != null)
		{
			pGameText.pVisual.pTransform.localPosition = CDefine.ConvertPosScreenToUI(pCamera.WorldToScreenPoint(v3Position));
		}
	}

	private void SetLabelText(CVisual pVisual, string strText)
	{
		UILabel pLabel = pVisual.pGameObject.GetComponentInChildren<UILabel>();
		if (pLabel != null)
		{
			pLabel.text = strText;
		}
	}

	private void SetHPBar(CVisual pVisual, CUnit pUnit)
	{
		UISlider pSlider = pVisual.pGameObject.GetComponentInChildren<UISlider>();
		if (pSlider == null || pUnit.pUnitInfo == null)
		{
			return;
		}

		float fHP = (pUnit.pUnitInfo.fHP < 0) ? 0 : pUnit.pUnitInfo.fHP;
		pSlider.sliderValue = (pUnit.pUnitInfo.fMaxHP > 0) ? fHP / pUnit.pUnitInfo.fMaxHP : 0;
	}

	private float GagePercent(float fGage, float fMaxGage)
	{
		if (fMaxGage <= 0 || fMaxGage <= fGage)
		{
			return 1.0f;
		}
		return (fGage < 0) ? 0 : fGage / fMaxGage;
	}

	private Vector3 GroundPosition(Vector3 v3Position)
	{
		if (NavMesh.SamplePosition(v3Position, out CDefine.pNavMeshHit, 100, -1) == true)
		{
			v3Position.y = CDefine.pNavMeshHit.position.y;
		}
		return v3Position;
	}

	private void ReleaseVisual(short sVisualIndex, float fDelay)
	{
		CTriggerManager pTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
		pTriggerManager.CreateTrigger(new CTriggerSetUseVisual(Time.time + fDelay, 0f, sVisualIndex, false));
	}

	private bool IsMyUser(CUnit pUnit)
	{
		return pUnit != null && pUnit.pUnitInfo != null && pUnit.eUnitType == CUnit.e_UnitType.user &&
			pUnit.lUserSeq == CSingleton<CClient>.Instance.pUser.lUserSeq;
	}

	private Camera GetMainCamera()
	{
		CCameraManager pCameraManager = (CCameraManager)Manager(CManager.EManagerID.MI_CAMERA_MANAGER);
		return (pCameraManager != null) ? pCameraManager.GetCamera(CCameraManager.E_CAMERA.CAMERA_MAIN) : null;
	}
	#endregion
}
