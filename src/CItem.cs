/*
 * A dropped pickup that may glide briefly over the nav mesh, blinks as its lifetime runs out, and
 * gives its reward when a user unit's body collider touches it. Reset starts a new lifetime by
 * stamping fTime. SetTargetRay starts the short glide. Update drives the expiry and blink timer
 * and the glide on each frame while bActive is set. fTime is shared by all of these: it holds the
 * spawn time, then the glide start, then the moment of pickup, and after pickup UpdateActive
 * releases the visuals on a later frame.
 */
using UnityEngine;

public class CItem : MonoBehaviour {
	public enum e_ItemSection {
		dropitem
	} //e_ItemSection

	public enum e_ItemType {
		none,
		upgrade,
		gold,
		fever,
		recoverHp,
		ruby,
		pit = 99
	} //e_ItemType

	public enum e_RelicType {
		none,
		RangeDamageReduce,
		AvoidCoolDown,
		BloodHp,
		HpMaxUp,
		MeleeDamageReduce,
		CriticalUp,
		SkillDamageUp,
		CriticalDamageUp,
        DamageReflect,
        AttackUp
    } //e_RelicType

	public enum e_DropCondition {
		none,
		die,
		damage
	} //e_DropCondition

	public enum e_PotionType {
		recovery,
		speed,
		fever,
		coolreset,
		cooldown,
		critical,
		defenceup,
		attackup
	} //e_PotionType

	/// <summary>
	/// fDistance is how far the glide has gone along rayPoint. fActiveTime is the time since the
	/// last blink toggle. fAccel grows on every blinking frame and shortens both blink phases.
	/// fWaitTime is how long after fTime a touch is ignored.
	/// </summary>
	float fDistance = 0f;
	float fActiveTime = 0f;
	float fAccel = 0f;
	float fWaitTime = 0.5f;
	bool bTriggerEnter = false;
	bool bMoveObject = false;
	Ray rayPoint = new Ray();
	bool bActiveVisual = false;
	CVisual m_pVisual = null;
	CVisual m_pObjectShadowVisual = null;

	public Vector3 v3MovePosition = Vector3.zero;
	public float fTime = 0f;
	public float fFeverTime = 0f;
	public float fRecoverTime = 0f;
	public int iRecoverHp = 0;
	public int iDropGold = 0;
	public int iItemIndex = 0;
	public bool bActive = false;
	public e_ItemSection eSection = e_ItemSection.dropitem;
	public e_ItemType eItemType = e_ItemType.none;
	public CVisual pVisual {
		get { return m_pVisual; }
		set { m_pVisual = value; }
	} //pVisual

	public CVisual pObjectShadowVisual {
		get { return m_pObjectShadowVisual; }
		set { m_pObjectShadowVisual = value; }
	} //pObjectShadowVisual

	public void OnDestroy() {
	} //OnDestroy

	public void Update() {
		UpdateActive();
		UpdateMovePosition();
	} //Update

	void UpdateActive() {
		if(bActive == false) {
			return;
		}

		// The item expires once it has been picked up (OnTriggerEnter stamps fTime, so any later
		// frame passes the test) or once 8 seconds have passed since fTime.
		if(((bTriggerEnter == true && Time.time - fTime > 0f)) || (Time.time - fTime > 8f)) {
			bActive = false;
			CVisualManager pVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
			pVisualManager.SetUseVisual(pVisual.sVisualIndex, false);
			pVisualManager.SetUseVisual(pObjectShadowVisual.sVisualIndex, false);
		} else if(Time.time - fTime > 3f) {
			fActiveTime += Time.deltaTime;

			// fAccel rises by 0.003 per frame. A shown phase lasts 0.5 − fAccel and a hidden phase
			// lasts 0.1 − fAccel, both clamped at zero. After 100 blinking frames fAccel is 0.3,
			// so shown phases last 0.2 s and hidden phases end on the next frame.
			fAccel += 0.003f;
			float fReduceValue = 0.1f - fAccel;
			float fReduceValue2 = 0.5f - fAccel;
			if(fReduceValue < 0f) {
				fReduceValue = 0f;
			} //if

			if(fReduceValue2 < 0f) {
				fReduceValue2 = 0f;
			} //if

			if((fActiveTime < fReduceValue && bActiveVisual == false) ||
				(fActiveTime < fReduceValue2 && bActiveVisual == true)) {
				return;
			} //if

			fActiveTime = 0f;
			bActiveVisual = !bActiveVisual;
			CVisualManager pVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
			pVisualManager.RendererEnable(pVisual.sVisualIndex, bActiveVisual);
		} //if
	} //UpdateActive

	void UpdateMovePosition() {
		if(bActive == false) {
			return;
		}

		if(bMoveObject == false) {
			return;
		}

		// The glide moves along the ray at 5 units per second. Height rises 6 units per second for
		// the first 0.2 s, then falls at the same rate and never drops below 1.
		fDistance += 5f * Time.deltaTime;
		Vector3 v3NavPos = rayPoint.GetPoint(fDistance);
		if(Time.time - fTime > 0.2) {
			v3NavPos.y = transform.position.y - (6f  * Time.deltaTime);
			if(v3NavPos.y < 1f) {
				v3NavPos.y = 1f;
			}
		} else {
			v3NavPos.y = transform.position.y + (6f * Time.deltaTime);
		} //if

		// Only x and z are snapped to the nearest nav mesh point within 100 units, so the arc
		// height is kept. If no point is found, the glide stops for good.
		if(NavMesh.SamplePosition(v3NavPos, out CDefine.pNavMeshHit, 100, -1) == true) {
			v3NavPos.x = CDefine.pNavMeshHit.position.x;
			v3NavPos.z = CDefine.pNavMeshHit.position.z;
			transform.position = v3NavPos;

			CUIManager pUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
			pUIManager.UpdatePositionToShadow(pObjectShadowVisual, pVisual);
		} else {
			bMoveObject = false;
		} //if

		// The glide always ends 0.4 s after fTime. At 5 units per second that is about 2 units of
		// travel.
		if(Time.time - fTime > 0.4) {
			bMoveObject = false;
		} //if
	} //UpdateMovePosition

	void OnTriggerEnter(Collider other) {
		if(other == null) {
			return;
		}

		// Touches are ignored for fWaitTime after spawn or glide start, so a freshly dropped item
		// is not picked up at once.
		if((Time.time - fTime) < fWaitTime) {
			return;
		}

		// Each filter below returns early. The reward is given at most once, and only to the body
		// part of a user unit, never to a missile.
		if(bTriggerEnter == true) {
			return;
		} //if

		CCollisionProcess pCollisionProcess = (CCollisionProcess)other.GetComponent(typeof(CCollisionProcess));
		if(pCollisionProcess == null) {
			return;
		} //if

		if(pCollisionProcess.COLLISION_PART != CCollisionProcess.e_CollisionPart.BODY) {
			return;
		} //if

		if(pCollisionProcess.GetMissile() != null) {
			return;
		} //if

		CUnit pUnit = pCollisionProcess.GetUnit();
		if(pUnit == null) {
			return;
		} //if

		if(pUnit.eUnitType != CUnit.e_UnitType.user) {
			return;
		}

		CUIManager pUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
		if(pUIManager == null) {
			return;
		} //if

		string sShowText = string.Empty;
		switch(eItemType) {
		case e_ItemType.upgrade:
			CLanguageControl pLanguageControl1 = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
			CShopControl pShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
			stShopPrice sShopPrice = pShopControl.GetShopGacha(iItemIndex);

			if(sShopPrice.iIndex == 0) {
				return;
			} //if

			// The last two digits of the gacha index give the part, and the shop index is rebuilt
			// for the client's character. For example, index 203 with character index 1 gives part
			// 3 and shop index 2*100+3 = 203.
			int iPart = sShopPrice.iIndex % 100;
			int iShopIndex = (CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex + 1) * 100 + iPart;
			pUnit.pUser.pUserInfo.SetUpgradeItem(iShopIndex, false);
			e_ItemPart ePart = e_ItemPart.weapon;

			// Parts 1 to 5 map to equipment slots. Any other value keeps weapon.
			switch(iPart) {
			case 1: ePart = e_ItemPart.weapon; break;
			case 2: ePart = e_ItemPart.armor; break;
			case 3: ePart = e_ItemPart.glove; break;
			case 4: ePart = e_ItemPart.shoes; break;
			case 5: ePart = e_ItemPart.necklace; break;
			} //switch

			sShowText = "+1 " + pLanguageControl1.GetText((iItemIndex - 100) + 10000045); 
			if(CSingleton<CClient>.Instance.IsSociallocalUserauthenticated() == true) {
				CAchieveControl pAchieveControl = (CAchieveControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_ACHIEVE_CONTROL);
				// The achievement is looked up for the stored upgrade level plus one. It is
				// reported only when an id exists.
				byte btIndex = CSingleton<CClient>.Instance.pUser.pUserInfo.GetUpgradeLevel(iShopIndex);
				string sAchieveId = pAchieveControl.GetAchieveID(pAchieveControl.ItemPartToAchieveType(ePart), (byte)CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex, (byte)(btIndex + 1));
				if(string.IsNullOrEmpty(sAchieveId) == false) {
					CSingleton<CClient>.Instance.pUser.pUserInfo.bOnAlarmGoogle = true;
					CSingleton<CClient>.Instance.pUser.pUserInfo.bOnAlarmAchieve = true;
					CSingleton<CClient>.Instance.SocialReportProgress(sAchieveId, 100f);
				} //if
			} //if

			CSingleton<CFileControl>.Instance.SaveFile(false, true);
			break;
		case e_ItemType.gold:
			pUIManager.AddDamageFX("Prefabs/FX/obj_Coin_02", transform.localPosition, 3f, 2f, false, false);
			pUnit.pUser.pUserInfo.AddHunterGold(iDropGold);
			// The gold label animates from the previous total to the new total.
			pUIManager.pGamePlayUI.AddEditUILabelTextNumber("txt_gold", 0f, 1f, pUnit.pUser.pUserInfo.GetPrevHunterGold(), pUnit.pUser.pUserInfo.GetHunterGold(), 0f, "x", string.Empty);
			sShowText = "+" + iDropGold + " " + "GOLD";
			break;

		case e_ItemType.fever:
			CTriggerManager pTriggerManagerFever = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
			// Fever and HP recovery are not applied here. They become timed triggers bound to the
			// picking unit's index.
			pTriggerManagerFever.CreateTrigger(new CTriggerFever(Time.time, fFeverTime, pUnit.iIndex));
			sShowText = "FEVER TIME";
			break;

		case e_ItemType.recoverHp:
			CTriggerManager pTriggerManagerRecoverHp = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
			pTriggerManagerRecoverHp.CreateTrigger(new CTriggerRecoverHp(Time.time, fRecoverTime, pUnit.iIndex, iRecoverHp));
			sShowText = "+" + iRecoverHp + " HP";
			break;
		case e_ItemType.ruby:
			pUnit.pUser.pUserInfo.iCash = pUnit.pUser.pUserInfo.iCash + 1;
			sShowText = "+" + 1 + " Ruby";
			CSingleton<CFileControl>.Instance.SaveFile(false, true);
			break;
		} //switch

		// The pickup effect, text and sound play for every type. For types without a case the text
		// stays empty.
		pUIManager.AddGetItemFx("Prefabs/FX/Get_item", pUnit.pVisual.pTransform.position, 1f);
		pUIManager.AddText2DUI("Prefabs/UI/txt_object", pUnit, CUIManager.cGameText.e_Type.text, sShowText);
        CSoundManager pSoundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
        pSoundManager.Play("fx_Get_item", false);
		// Stamping fTime together with bTriggerEnter makes UpdateActive release both visuals on
		// its next pass.
		bTriggerEnter = true;
		fTime = Time.time;
	} //OnTriggerEnter

	/// <summary>
	/// Returns null when no CGamePlay instance exists.
	/// </summary>
	CManager Manager(CManager.EManagerID eManagerID) {
		if(CSingletonMono<CGamePlay>.Instance == null) {
			return null;
		} //if

		return CSingletonMono<CGamePlay>.Instance.Manager(eManagerID);
	} //Manager
	
	/// <summary>
	/// Releases the item and its shadow visuals at once, without waiting for expiry.
	/// </summary>
	public void Clear() {
		bActive = false;
		CVisualManager pVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
		pVisualManager.SetUseVisual(pVisual.sVisualIndex, false);
		pVisualManager.SetUseVisual(pObjectShadowVisual.sVisualIndex, false);
	} //Clear

	/// <summary>
	/// Restarts every timer from now. bActive stays false, so the caller must set it for Update to
	/// run.
	/// </summary>
	public void Reset() {
		fTime = Time.time;
		fActiveTime = 0f;
		fDistance = 0f;
		fAccel = 0f;
		bActive = false;
		bTriggerEnter = false;
		bMoveObject = false;
		bActiveVisual = false;
	} //Reset

	/// <summary>
	/// The direction points from v3MovePosition toward the item, so the glide carries it away from
	/// that point. Restamping fTime also restarts the pickup wait and the blink and expiry clock.
	/// </summary>
	public void SetTargetRay() {
		Vector3 v3Target = (transform.position - v3MovePosition).normalized;
		rayPoint = new Ray(transform.position, v3Target);
		bMoveObject = true;
		fTime = Time.time;
	} //SetTargetRay
} //CItem
