/*
 * Gives screens built on CUI three services: rewiring NGUI button messages, switching objects on
 * or off now or after a delay, and timed effects (fade, scale impact, move, rotate, sprite fill,
 * counting label) that run from a start time over a duration. Lookups go through SetUI or
 * SetUIButtonMessage, which leave their result in the shared field m_pComponent or
 * m_pUIButtonMessage, so each such call must come right before that field is read. Each effect
 * kind keeps a dictionary of pending entries. Its Update method computes progress with
 * GetUIEffectRate, applies it, and queues finished or destroyed entries in a matching delete list.
 * DeleteUIEffect removes them only after the loop, because changing a Dictionary while enumerating
 * it throws.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class CUI : MonoBehaviour
{
	#region 버튼 연결

	/// <summary> 이름과 트리거로 등록된 UIButtonMessage가 메시지를 보낼 대상을 바꾼다. </summary>
	public void EditButtonLinkScript(string strUIName, MonoBehaviour pTarget, UIButtonMessage.Trigger trigger = UIButtonMessage.Trigger.OnClick, int iIndex = 0)
	{
		// When no UIButtonMessage matches the name and trigger, nothing is changed.
		if (SetUIButtonMessage(strUIName, trigger) == false) return;
		// A null target clears the link instead of failing.
		m_pUIButtonMessage.target = (pTarget != null) ? pTarget.gameObject : null;
	}

	/// <summary> 이름과 트리거로 등록된 UIButtonMessage가 부를 함수 이름을 바꾼다. </summary>
	public void EditButtonLinkFunction(string strUIName, string strFunctionName, UIButtonMessage.Trigger trigger = UIButtonMessage.Trigger.OnClick, int iIndex = 0)
	{
		if (SetUIButtonMessage(strUIName, trigger) == false) return;
		m_pUIButtonMessage.functionName = strFunctionName;
	}

	public string GetButtonLinkFunction(string strUIName, UIButtonMessage.Trigger trigger)
	{
		// Callers get an empty string, not null, when nothing is registered.
		if (SetUIButtonMessage(strUIName, trigger) == false) return string.Empty;
		return m_pUIButtonMessage.functionName;
	}

	#endregion

	#region 활성화

	/// <summary> fDelay가 있으면 그 시간 뒤에 UpdateActiveUI가 처리한다. bChild면 하위 오브젝트도 모두 바꾼다. </summary>
	public void ActiveUI(string strUIName, bool bActive = true, bool bChild = false, float fDelay = 0)
	{
		// Delayed requests are keyed by name alone, so a second delayed call for the same UI
		// replaces the first; ActiveUI("a", true, false, 1) followed by ActiveUI("a", false,
		// false, 2) leaves only the hide, due two seconds later. A delay of zero or less applies
		// at once.
		if (fDelay > 0f)
		{
			CActiveUI pActiveUI = new CActiveUI();
			pActiveUI.fStartTime = Time.time + fDelay;
			pActiveUI.bActive = bActive;
			pActiveUI.bChild = bChild;
			m_dicActiveUI[strUIName] = pActiveUI;
			return;
		}

		if (SetUI(strUIName) == false) return;

		m_pComponent.gameObject.SetActive(bActive);
		if (bChild == true)
		{
			// The true argument includes inactive objects, and the result also holds the root
			// itself, so every descendant is forced to bActive, including children that were
			// hidden on purpose.
			Transform[] pTransforms = m_pComponent.GetComponentsInChildren<Transform>(true);
			for (int i = 0; i < pTransforms.Length; ++i)
			{
				pTransforms[i].gameObject.SetActive(bActive);
			}
		}
	}

	public bool GetActiveUI(string strUIName)
	{
		if (SetUI(strUIName) == false) return false;
		// activeInHierarchy is false while any parent is inactive, even when this object is itself
		// set active.
		return m_pComponent.gameObject.activeInHierarchy;
	}

	public void UpdateActiveUI()
	{
		foreach (KeyValuePair<string, CActiveUI> pair in m_dicActiveUI)
		{
			if (pair.Value.fStartTime <= Time.time)
			{
				// Due keys are only collected here; the removal below cannot run inside this
				// foreach.
				m_lstDeleteActiveUI.Add(pair.Key);
			}
		}
		for (int i = 0; i < m_lstDeleteActiveUI.Count; ++i)
		{
			CActiveUI pActiveUI = m_dicActiveUI[m_lstDeleteActiveUI[i]];
			m_dicActiveUI.Remove(m_lstDeleteActiveUI[i]);
			// Called without a delay, so the change applies now and is never queued again.
			ActiveUI(m_lstDeleteActiveUI[i], pActiveUI.bActive, pActiveUI.bChild);
		}
		m_lstDeleteActiveUI.Clear();

		// 비워 두면 다음에 넣는 순서대로 다시 처리된다 (부모를 켠 뒤 자식을 끄는 호출 순서 유지).
		if (m_dicActiveUI.Count == 0)
		{
			m_dicActiveUI.Clear();
		}
	}

	#endregion

	#region UI 효과 (시작 시간부터 지속 시간 동안 바뀌고 끝난다)

	/// <summary>
	/// fStartTime is an offset from now, not an absolute time. bStartWithActive switches the object
	/// on at add time, whereas impact and moving effects switch it on at their first running frame.
	/// </summary>
	public void AddFadeUI(string strUIName, float fStartTime, float fDuration, bool bFadeIn = true, bool bStartWithActive = false)
	{
		if (SetUI(strUIName) == false) return;

		if (bStartWithActive == true)
		{
			m_pComponent.gameObject.SetActive(true);
		}

		CFadeUI pFadeUI = new CFadeUI();
		pFadeUI.pComponent = m_pComponent;
		pFadeUI.fStartTime = Time.time + fStartTime;
		pFadeUI.fEndTime = pFadeUI.fStartTime + fDuration;
		pFadeUI.bFadeIn = bFadeIn;
		// 같은 UI에 여러 효과가 이어질 수 있어 번호를 붙인다.
		m_dicFadeUI.Add(SbString(strUIName, "~", m_iFadeCount++), pFadeUI);
	}

	/// <summary> bScaleIn이면 모드 1, 아니면 모드 0 (크기 차이 0.5) </summary>
	public void AddImpactUI(string strUIName, float fStartTime, float fDuration, bool bStartWithActive, bool bScaleIn = false)
	{
		AddImpactUI(strUIName, fStartTime, fDuration, (byte)(bScaleIn ? 1 : 0), 0.5f, bStartWithActive);
	}

	/// <summary> btImpactMode 0: 크기가 (1 + fScaleDifference)배까지 커졌다 돌아온다. 1: fScaleDifference배에서 원래 크기로 바뀐다. </summary>
	public void AddImpactUI(string strUIName, float fStartTime, float fDuration, byte btImpactMode, float fScaleDifference)
	{
		AddImpactUI(strUIName, fStartTime, fDuration, btImpactMode, fScaleDifference, false);
	}

	private void AddImpactUI(string strUIName, float fStartTime, float fDuration, byte btImpactMode, float fScaleDifference, bool bStartWithActive)
	{
		if (SetUI(strUIName) == false) return;

		CImpactUI pImpactUI = new CImpactUI();
		pImpactUI.pComponent = m_pComponent;
		pImpactUI.fStartTime = Time.time + fStartTime;
		pImpactUI.fEndTime = pImpactUI.fStartTime + fDuration;
		pImpactUI.btImpactMode = btImpactMode;
		pImpactUI.fScaleDifference = fScaleDifference;
		pImpactUI.bStartWithActive = bStartWithActive;
		// Keys use the same name~counter scheme as fades, so several impacts on one UI run side by
		// side.
		m_dicImpactUI.Add(SbString(strUIName, "~", m_iImpactCount++), pImpactUI);
	}

	/// <summary> eDirection 쪽(3x3 격자의 위치)으로 fMovingDistance만큼 옮긴다. bIsMovingFrom이면 그 자리에서 지금 자리로 온다. </summary>
	public void AddMovingUI(string strUIName, float fStartTime, float fDuration, CUI.E_MOVING_UI_POSITION eDirection, float fMovingDistance, bool bIsMovingFrom = false, bool bStartWithActive = false)
	{
		if (SetUI(strUIName) == false) return;

		CMovingUI pMovingUI = new CMovingUI();
		pMovingUI.pComponent = m_pComponent;
		pMovingUI.fStartTime = Time.time + fStartTime;
		pMovingUI.fEndTime = pMovingUI.fStartTime + fDuration;
		pMovingUI.eMovingDirection = eDirection;
		pMovingUI.fMovingDistance = fMovingDistance;
		pMovingUI.bIsMovingFrom = bIsMovingFrom;
		pMovingUI.bStartWithActive = bStartWithActive;
		m_dicMovingUI.Add(SbString(strUIName, "~", m_iMovingCount++), pMovingUI);
	}

	/// <summary> 라벨의 숫자를 fStartValue에서 fEndValue까지 바꾸며 strAddHead + 숫자(fPointDigits 자리) + strAddTail로 쓴다. </summary>
	public void AddEditUILabelTextNumber(string strUIName, float fStartTime, float fDuration, float fStartValue, float fEndValue, float fPointDigits, string strAddHead = "", string strAddTail = "")
	{
		if (SetUI(strUIName) == false) return;

		CEditUILabelTextNumber pEdit = new CEditUILabelTextNumber();
		pEdit.pComponent = m_pComponent;
		pEdit.fStartTime = Time.time + fStartTime;
		pEdit.fEndTime = pEdit.fStartTime + fDuration;
		pEdit.fStartValue = fStartValue;
		pEdit.fEndValue = fEndValue;
		pEdit.fPointDigits = fPointDigits;
		pEdit.strAddHead = strAddHead;
		pEdit.strAddTail = strAddTail;
		// Keyed by UI name alone, so a new count on the same label replaces the running one; each
		// boss hit restarts the boss HP count from its previous value.
		m_dicEditUILabelTextNumber[strUIName] = pEdit;
	}

	/// <summary>
	/// Removes every fade on this component, pending ones included. The alpha stays at whatever the
	/// last update set.
	/// </summary>
	public void DeleteFadeUI(string strUIName)
	{
		if (SetUI(strUIName) == false) return;
		foreach (KeyValuePair<string, CFadeUI> pair in m_dicFadeUI)
		{
			if (pair.Value.pComponent == m_pComponent) m_lstDeleteFadeUI.Add(pair.Key);
		}
		// Finished keys are gathered first, then removed through the shared helper.
		DeleteUIEffect(m_dicFadeUI, m_lstDeleteFadeUI);
	}

	public void DeleteMovingUI(string strUIName)
	{
		if (SetUI(strUIName) == false) return;
		foreach (KeyValuePair<string, CMovingUI> pair in m_dicMovingUI)
		{
			if (pair.Value.pComponent == m_pComponent) m_lstDeleteMovingUI.Add(pair.Key);
		}
		DeleteUIEffect(m_dicMovingUI, m_lstDeleteMovingUI);
	}

	/// <summary>
	/// The Clear methods drop effects without putting scale, position, alpha or text back.
	/// </summary>
	public void ClearFadeUI()
	{
		m_dicFadeUI.Clear();
		m_lstDeleteFadeUI.Clear();
	}

	public void ClearImpactUI()
	{
		m_dicImpactUI.Clear();
		m_lstDeleteImpactUI.Clear();
	}

	public void ClearMovingUI()
	{
		m_dicMovingUI.Clear();
		m_lstDeleteMovingUI.Clear();
	}

	public void ClearRotatingUI()
	{
		m_dicRotatingUI.Clear();
		m_lstDeleteRotatingUI.Clear();
	}

	public void ClearUISpriteFillAmount()
	{
		m_dicUISpriteFillAmount.Clear();
		m_lstDeleteUISpriteFillAmount.Clear();
	}

	public void ClearEditUILabelTextNumber()
	{
		m_dicEditUILabelTextNumber.Clear();
		m_lstDeleteEditUILabelTextNumber.Clear();
	}

	public void UpdateFadeUI()
	{
		foreach (KeyValuePair<string, CFadeUI> pair in m_dicFadeUI)
		{
			CFadeUI pFadeUI = pair.Value;
			// A destroyed component compares equal to null in Unity, so its entry is dropped
			// instead of being updated.
			if (pFadeUI.pComponent == null)
			{
				m_lstDeleteFadeUI.Add(pair.Key);
				continue;
			}
			if (Time.time < pFadeUI.fStartTime) continue;

			pFadeUI.bStart = true;
			float fRate = GetUIEffectRate(pFadeUI.fStartTime, pFadeUI.fEndTime);
			// The alpha is set by the component's object name, not by the effect key. For example,
			// 0.5 s into a 2 s effect the rate is 0.25, giving alpha 0.25 for a fade in and 0.75
			// for a fade out.
			SetAlpha(pFadeUI.pComponent.name, (pFadeUI.bFadeIn == true) ? fRate : 1f - fRate, true);
			// The rate is clamped to 1, so the final frame sets exactly 1 or 0 before the entry is
			// removed.
			if (fRate >= 1f) m_lstDeleteFadeUI.Add(pair.Key);
		}
		DeleteUIEffect(m_dicFadeUI, m_lstDeleteFadeUI);
	}

	public void UpdateImpactUI()
	{
		foreach (KeyValuePair<string, CImpactUI> pair in m_dicImpactUI)
		{
			CImpactUI pImpactUI = pair.Value;
			if (pImpactUI.pComponent == null)
			{
				m_lstDeleteImpactUI.Add(pair.Key);
				continue;
			}
			if (Time.time < pImpactUI.fStartTime) continue;

			Transform pTransform = pImpactUI.pComponent.transform;
			if (pImpactUI.bStart == false)
			{
				pImpactUI.bStart = true;
				// The base scale is read at the first running frame, not at add time, and each
				// frame multiplies this base rather than the current scale.
				pImpactUI.v3Scale = pTransform.localScale;
				if (pImpactUI.bStartWithActive == true) pImpactUI.pComponent.gameObject.SetActive(true);
			}

			float fRate = GetUIEffectRate(pImpactUI.fStartTime, pImpactUI.fEndTime);
			float fScale = 1f;
			if (fRate >= 1f)
			{
				// fScale stays 1 here, so the last frame restores the base scale exactly.
				m_lstDeleteImpactUI.Add(pair.Key);
			}
			else if (pImpactUI.btImpactMode == 1)
			{
				// Mode 1 grows linearly from fScaleDifference times the base to the base; with 0.5
				// the scale is 0.5× at start, 0.75× at half time and 1× at the end.
				fScale = pImpactUI.fScaleDifference + (1f - pImpactUI.fScaleDifference) * fRate;
			}
			else
			{
				// Mode 0 follows half a sine wave, peaking at the midpoint; with 0.5 it is 1× at
				// start, 1.5× at half time and back to 1× at the end.
				fScale = 1f + pImpactUI.fScaleDifference * Mathf.Sin(Mathf.PI * fRate);
			}
			pTransform.localScale = pImpactUI.v3Scale * fScale;
		}
		DeleteUIEffect(m_dicImpactUI, m_lstDeleteImpactUI);
	}

	public void UpdateMovingUI()
	{
		foreach (KeyValuePair<string, CMovingUI> pair in m_dicMovingUI)
		{
			CMovingUI pMovingUI = pair.Value;
			if (pMovingUI.pComponent == null)
			{
				m_lstDeleteMovingUI.Add(pair.Key);
				continue;
			}
			if (Time.time < pMovingUI.fStartTime) continue;

			Transform pTransform = pMovingUI.pComponent.transform;
			if (pMovingUI.bStart == false)
			{
				pMovingUI.bStart = true;
				// 격자 번호 → 방향: 열 0,1,2 = 왼쪽,가운데,오른쪽 / 행 0,1,2 = 위,가운데,아래
				Vector3 v3Move = Vector3.zero;
				if (pMovingUI.eMovingDirection != E_MOVING_UI_POSITION.E_TARGET)
				{
					int iGrid = (int)pMovingUI.eMovingDirection;
					// For example, an enum value of 5 gives x = 5 % 3 - 1 = 1 and y = 1 - 5 / 3 =
					// 0, so it moves right; 0 gives (-1, 1), up and left. Diagonal offsets are not
					// normalised, so their length is fMovingDistance × √2. E_TARGET leaves the
					// offset at zero.
					v3Move = new Vector3(iGrid % 3 - 1, 1 - iGrid / 3, 0f) * pMovingUI.fMovingDistance;
				}
				// Positions are taken at the first running frame, so a move that starts later
				// begins from wherever the UI is at that moment.
				pMovingUI.v3Position = pTransform.localPosition;
				pMovingUI.v3Target = pTransform.localPosition + v3Move;
				if (pMovingUI.bIsMovingFrom == true)
				{
					// With bIsMovingFrom the ends swap: the UI first jumps to the offset point,
					// then travels back to where it was.
					pMovingUI.v3Target = pMovingUI.v3Position;
					pMovingUI.v3Position = pMovingUI.v3Position + v3Move;
				}
				if (pMovingUI.bStartWithActive == true) pMovingUI.pComponent.gameObject.SetActive(true);
			}

			float fRate = GetUIEffectRate(pMovingUI.fStartTime, pMovingUI.fEndTime);
			if (fRate >= 1f)
			{
				// The last frame snaps to the exact target instead of leaving the final lerp
				// value.
				pTransform.localPosition = pMovingUI.v3Target;
				m_lstDeleteMovingUI.Add(pair.Key);
			}
			else
			{
				pTransform.localPosition = Vector3.Lerp(pMovingUI.v3Position, pMovingUI.v3Target, fRate);
			}
		}
		DeleteUIEffect(m_dicMovingUI, m_lstDeleteMovingUI);
	}

	public void UpdateRotatingUI()
	{
		foreach (KeyValuePair<string, CRotatingUI> pair in m_dicRotatingUI)
		{
			CRotatingUI pRotatingUI = pair.Value;
			if (pRotatingUI.pComponent == null)
			{
				m_lstDeleteRotatingUI.Add(pair.Key);
				continue;
			}
			if (Time.time < pRotatingUI.fStartTime) continue;

			// 축마다 지정한 바퀴 수만큼 돌고, 끝나면 처음 각도로 멈춘다. 시계 방향은 음의 각도.
			float fAngle = 360f * GetUIEffectRate(pRotatingUI.fStartTime, pRotatingUI.fEndTime);
			Vector3 v3Euler = pRotatingUI.v3Rotation;
			// Each axis turns count × 360 degrees over the duration, negated when clockwise, so at
			// the end it is back at v3Rotation. With btRotatingCount_Z = 2 and clockwise, z goes
			// from its start to start − 720; a count of 0 leaves that axis fixed.
			v3Euler.x += fAngle * pRotatingUI.btRotatingCount_X * (pRotatingUI.bRotatingClockwise_X ? -1f : 1f);
			v3Euler.y += fAngle * pRotatingUI.btRotatingCount_Y * (pRotatingUI.bRotatingClockwise_Y ? -1f : 1f);
			v3Euler.z += fAngle * pRotatingUI.btRotatingCount_Z * (pRotatingUI.bRotatingClockwise_Z ? -1f : 1f);
			pRotatingUI.pComponent.transform.localRotation = Quaternion.Euler(v3Euler);
			// fAngle reaches 360 only when the rate reaches 1.
			if (fAngle >= 360f) m_lstDeleteRotatingUI.Add(pair.Key);
		}
		DeleteUIEffect(m_dicRotatingUI, m_lstDeleteRotatingUI);
	}

	public void UpdateUISpriteFillAmount()
	{
		foreach (KeyValuePair<string, CUISpriteFillAmount> pair in m_dicUISpriteFillAmount)
		{
			CUISpriteFillAmount pFill = pair.Value;
			// The cast yields null for a component that is not a UISprite as well as for a
			// destroyed one, and both cases are dropped.
			UISprite pSprite = pFill.pComponent as UISprite;
			if (pSprite == null)
			{
				m_lstDeleteUISpriteFillAmount.Add(pair.Key);
				continue;
			}
			if (Time.time < pFill.fStartTime) continue;

			float fRate = GetUIEffectRate(pFill.fStartTime, pFill.fEndTime);
			// The fill changes linearly; from 0 to 1 over 2 s it reads 0.5 after one second.
			pSprite.fillAmount = pFill.fStartValue + (pFill.fEndValue - pFill.fStartValue) * fRate;
			if (fRate >= 1f) m_lstDeleteUISpriteFillAmount.Add(pair.Key);
		}
		DeleteUIEffect(m_dicUISpriteFillAmount, m_lstDeleteUISpriteFillAmount);
	}

	public void UpdateEditUILabelTextNumber()
	{
		foreach (KeyValuePair<string, CEditUILabelTextNumber> pair in m_dicEditUILabelTextNumber)
		{
			CEditUILabelTextNumber pEdit = pair.Value;
			// The same drop rule as sprite fill, applied to UILabel.
			UILabel pLabel = pEdit.pComponent as UILabel;
			if (pLabel == null)
			{
				m_lstDeleteEditUILabelTextNumber.Add(pair.Key);
				continue;
			}
			if (Time.time < pEdit.fStartTime) continue;

			float fRate = GetUIEffectRate(pEdit.fStartTime, pEdit.fEndTime);
			float fValue = pEdit.fStartValue + (pEdit.fEndValue - pEdit.fStartValue) * fRate;
			pLabel.text = SbString(pEdit.strAddHead, CDefine.FloorPoint(fValue, pEdit.fPointDigits), pEdit.strAddTail);
			if (fRate >= 1f) m_lstDeleteEditUILabelTextNumber.Add(pair.Key);
		}
		DeleteUIEffect(m_dicEditUILabelTextNumber, m_lstDeleteEditUILabelTextNumber);
	}

	/// <summary> 재생 중으로 기록된 애니메이션 중 끝난 것을 목록에서 뺀다. </summary>
	public void UpdateAnimationUI()
	{
		// Walking backwards keeps RemoveAt from skipping the entry that moves into the freed slot.
		for (int i = m_lstPlayingAnimation.Count - 1; i >= 0; --i)
		{
			Animation pAnimation = GetAnimation(m_lstPlayingAnimation[i].strUIName);
			if (pAnimation == null || pAnimation.IsPlaying(m_lstPlayingAnimation[i].strAnimationName) == false)
			{
				m_lstPlayingAnimation.RemoveAt(i);
			}
		}
	}

	/// <summary> 시작 시간부터 끝 시간까지의 진행률 (0 ~ 1) </summary>
	private float GetUIEffectRate(float fStartTime, float fEndTime)
	{
		// A zero or negative duration counts as finished, so the effect jumps to its end state on
		// its first running frame and is removed.
		if (fEndTime <= fStartTime) return 1f;
		// For example, start 10, end 12 and time 11 give 0.5; before the start the value clamps to
		// 0, and after the end to 1.
		return System.Math.Min(1f, System.Math.Max(0f, (Time.time - fStartTime) / (fEndTime - fStartTime)));
	}

	private void DeleteUIEffect<T>(Dictionary<string, T> dic, List<string> lstDelete)
	{
		for (int i = 0; i < lstDelete.Count; ++i)
		{
			dic.Remove(lstDelete[i]);
		}
		// The list is emptied so the next update collects from scratch.
		lstDelete.Clear();
	}

	#endregion

	#region 위치, 크기, 회전, 색

	/// <summary> goRoot가 있으면 그 오브젝트, 없으면 이름으로 등록된 UI의 Transform </summary>
	private Transform GetUITransform(string strUIName, GameObject goRoot)
	{
		// An explicit root takes precedence over the name lookup, and m_pComponent is left
		// unchanged in that case.
		if (goRoot != null) return goRoot.transform;
		if (SetUI(strUIName) == false) return null;
		return m_pComponent.transform;
	}

	public Vector3 GetLocalPosition(string strUIName)
	{
		Transform pTransform = GetUITransform(strUIName, null);
		// An unknown name yields Vector3.zero, which looks the same as a real zero position.
		return (pTransform != null) ? pTransform.localPosition : Vector3.zero;
	}

	public void SetLocalPosition(string strUIName, Vector3 v3Position, GameObject goRoot = null)
	{
		Transform pTransform = GetUITransform(strUIName, goRoot);
		if (pTransform != null) pTransform.localPosition = v3Position;
	}

	public Vector3 GetGlobalPosition(string strUIName)
	{
		Transform pTransform = GetUITransform(strUIName, null);
		return (pTransform != null) ? pTransform.position : Vector3.zero;
	}

	public void EditScale(string strUIName, Vector3 v3Scale)
	{
		SetLocalScale(strUIName, v3Scale);
	}

	public void SetLocalScale(string strUIName, Vector3 v3Scale, GameObject goRoot = null)
	{
		Transform pTransform = GetUITransform(strUIName, goRoot);
		if (pTransform != null) pTransform.localScale = v3Scale;
	}

	public void SetLocalScale(string strUIName, float fScale, GameObject goRoot = null)
	{
		SetLocalScale(strUIName, new Vector3(fScale, fScale, fScale), goRoot);
	}

	public void SetLocalRotation(string strUIName, Vector3 v3Euler, GameObject goRoot = null)
	{
		Transform pTransform = GetUITransform(strUIName, goRoot);
		if (pTransform != null) pTransform.localRotation = Quaternion.Euler(v3Euler);
	}

	/// <summary> 등록할 때 기억한 위치로 되돌린다. bChild면 기억된 하위 UI도 되돌린다. </summary>
	public void RevertOriginalPosition(string strUIName, bool bChild)
	{
		if (SetUI(strUIName) == false) return;

		// m_dicOriginalUIInfo is keyed by object name, so objects that share a name also share one
		// stored position.
		Transform[] pTransforms = bChild ? m_pComponent.GetComponentsInChildren<Transform>(true) : new Transform[] { m_pComponent.transform };
		for (int i = 0; i < pTransforms.Length; ++i)
		{
			if (m_dicOriginalUIInfo.ContainsKey(pTransforms[i].name) == true)
			{
				pTransforms[i].localPosition = m_dicOriginalUIInfo[pTransforms[i].name].v3Position;
			}
		}
	}

	/// <summary> 등록할 때 기억한 색(패널은 알파)으로 되돌린다. bChild면 기억된 하위 UI도 되돌린다. </summary>
	public void RevertOriginalColor(string strUIName, bool bChild)
	{
		if (SetUI(strUIName) == false) return;

		// Every component is listed, Transforms included, but only panels and widgets take a
		// value: panels get only the alpha, widgets the full color.
		Component[] pComponents = bChild ? m_pComponent.GetComponentsInChildren<Component>(true) : new Component[] { m_pComponent };
		for (int i = 0; i < pComponents.Length; ++i)
		{
			if (m_dicOriginalUIInfo.ContainsKey(pComponents[i].name) == false) continue;

			Color color = m_dicOriginalUIInfo[pComponents[i].name].color;
			if (IsNGUIPanel(pComponents[i]) == true)
			{
				((UIPanel)pComponents[i]).alpha = color.a;
			}
			else if (IsNGUIWidget(pComponents[i]) == true)
			{
				((UIWidget)pComponents[i]).color = color;
			}
		}
	}

	/// <summary> goRoot(없으면 이름으로 등록된 UI)와 그 하위의 모든 Renderer를 켜거나 끈다. </summary>
	public void RendererEnableUI(string strUIName, bool bEnable, GameObject goRoot)
	{
		Transform pTransform = GetUITransform(strUIName, goRoot);
		if (pTransform == null) return;

		// The true argument also reaches renderers under inactive objects.
		Renderer[] pRenderers = pTransform.GetComponentsInChildren<Renderer>(true);
		for (int i = 0; i < pRenderers.Length; ++i)
		{
			pRenderers[i].enabled = bEnable;
		}
	}

	/// <summary> 비주얼의 모든 재질에 셰이더를 바꾸고, 속성이 있으면 색을 넣는다. </summary>
	public void ChangeShaderColor(CVisual pVisual, string strShader, string strProperty, Color color)
	{
		if (pVisual == null || pVisual.lstRenderer == null) return;

		// The shader is loaded once and put on every material of every renderer in the visual.
		Shader shader = (Shader)ResourceSwitcher.Load(strShader, typeof(Shader));
		for (int i = 0; i < pVisual.lstRenderer.Count; ++i)
		{
			Renderer renderer = pVisual.lstRenderer[i];
			if (renderer == null || renderer.materials == null) continue;

			for (int j = 0; j < renderer.materials.Length; ++j)
			{
				renderer.materials[j].shader = shader;
				// The shader is replaced even when it lacks strProperty; the color is set only
				// when the property exists.
				if (renderer.materials[j].HasProperty(strProperty))
				{
					renderer.materials[j].SetColor(strProperty, color);
				}
			}
		}
	}

	#endregion

	#region 컴포넌트 종류

	/// <summary> 이름으로 m_dicUI에 등록되는 컴포넌트: Transform(자리 표시), NGUI 위젯, 패널, 그리드, 슬라이더, 체크박스 </summary>
	public bool IsUIType(Component pComponent)
	{
		return pComponent is Transform || pComponent is UIWidget || pComponent is UIPanel
			|| pComponent is UIGrid || pComponent is UISlider || pComponent is UICheckbox;
	}

	public bool IsNGUIWidget(Component pComponent)
	{
		return pComponent is UIWidget;
	}

	public bool IsNGUIPanel(Component pComponent)
	{
		return pComponent is UIPanel;
	}

	public bool IsUITweenerType(Component pComponent)
	{
		return pComponent is UITweener;
	}

	public bool IsAnimation(Component pComponent)
	{
		return pComponent is Animation;
	}

	#endregion

	// The quit pop-up of the Patch and Title screens.
	protected void OpenQuitPopup()
	{
		// Ends the plugin session while the quit pop-up is open; CloseQuitPopup starts it again.
		IgaworksUnityPluginAOS.Common.endSession();

		// bChild is true so that every part of the pop-up is shown, including children that were
		// left hidden.
		ActiveUI("popup_quit_Panel", true, true);

		// The buttons are bound each time the pop-up opens. UIButtonMessage sends the function
		// name to this object, so EH_btn_Quit_OK and CloseQuitPopup must exist under those exact
		// names.
		EditButtonLinkScript("Btt_quit_ok", this, UIButtonMessage.Trigger.OnClick, 0);
		EditButtonLinkFunction("Btt_quit_ok", "EH_btn_Quit_OK", UIButtonMessage.Trigger.OnClick, 0);

		EditButtonLinkScript("Btt_quit_cancel", this, UIButtonMessage.Trigger.OnClick, 0);
		EditButtonLinkFunction("Btt_quit_cancel", "CloseQuitPopup", UIButtonMessage.Trigger.OnClick, 0);
	}

	protected void CloseQuitPopup()
	{
		IgaworksUnityPluginAOS.Common.startSession();

		// Hides the pop-up and all of its children.
		ActiveUI("popup_quit_Panel", false, true);
	}
}
