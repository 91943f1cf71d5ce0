/*
 * Holds helpers for the partial CUI class: NGUI widget getters and setters looked up by UI name,
 * localized label refresh, item-part lookups, Google Play sign-in, purchase granting, nickname
 * change and the screenshot share popup. The widget helpers call a lookup (SetUI, SetUIButton and
 * the like) that fills a shared field such as m_pComponent or m_pUIButton, then read or write that
 * field, so the field must be used before the next lookup replaces it. A store payment enters at
 * onPaymentCompleted, which rejects repeats and unknown products and passes the shop entry to
 * BuySuccess to grant, save and refresh open shop screens. The sign-in and nickname flows keep
 * state between popup steps in m_eGoogleLogin, button data and CDefine.strTemp3.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public partial class CUI : MonoBehaviour {

	/// <summary>
	/// Snapshot of a widget's position, scale and color, taken together so all three can be put
	/// back as a set.
	/// </summary>
	private class COriginalUIInfo
	{
		public Vector3 v3Position;
		public Vector3 v3Scale;
		public Color color;
		
		public COriginalUIInfo(Vector3 position, Vector3 scale, Color col)
		{
			v3Position = position;
			v3Scale = scale;
			color = col;
		}
	}

	/// <summary>
	/// Pairs a UI name with the name of an animation to play on it.
	/// </summary>
	private class CAnimationUI
	{
		public string strUIName;
		public string strAnimationName;
		
		public CAnimationUI(string strUI, string strAnimation)
		{
			strUIName = strUI;
			strAnimationName = strAnimation;
		}
	}
	
	/// <summary>
	/// State for one fade of a component between fStartTime and fEndTime; bFadeIn picks the
	/// direction and bStart marks whether the fade has begun.
	/// </summary>
	private class CFadeUI
	{
		public Component	pComponent;
		public float		fStartTime;
		public float		fEndTime;
		public bool			bFadeIn;
		public bool			bStart;
		
		public Color		color = new Color();
		
		public CFadeUI()
		{
			
		}
	}

	/// <summary>
	/// State for one impact effect on a component over a time window; btImpactMode selects the
	/// effect and v3Scale with fScaleDifference hold the scale values it works from.
	/// </summary>
	private class CImpactUI
	{
		public Component	pComponent;
		public float		fStartTime;
		public float		fEndTime;
		public byte			btImpactMode;
		public bool			bStartWithActive;
		
		public bool			bStart;       

		public float		fScaleDifference;
        public Vector3		v3Scale = Vector3.zero;
		
		public CImpactUI()
		{
			
		}
	}

    /// <summary>
    /// Returns 0 when the name is not found; otherwise m_pComponent must be a UIGrid, or the cast
    /// throws InvalidCastException.
    /// </summary>
    public float GetUIGridCellHeight(string strUIName)
	{
		if( SetUI(strUIName) == false )
		{
			return 0.0f;
		}
		
		UIGrid pGrid = (UIGrid)m_pComponent;
		return pGrid.cellHeight;
	}

	/// <summary>
	/// Returns false both when the panel is not found and when it has no SpringPanel, so false does
	/// not tell the caller which case occurred.
	/// </summary>
	public bool GetSpringPanelEnable(string strUIName)
	{
		if( SetUI(strUIName) == false )
		{
			return false;
		}

		UIPanel pPanel = (UIPanel)m_pComponent;
		// The SpringPanel is looked up on the panel's own GameObject, not on its children.
		SpringPanel pSpringPanel = (SpringPanel)pPanel.GetComponent(typeof(SpringPanel));
		if(pSpringPanel == null)
		{
			return false;
		}

		return pSpringPanel.enabled;
	}

	/// <summary>
	/// A null texture is ignored, so the current texture stays in place.
	/// </summary>
	public void EditUITexture(string strUIName, Texture2D texture2d)
	{
		if(texture2d == null)
		{
			return;
		}

		if( SetUI(strUIName) == false )
		{
			return;
		}

		UITexture pTexture = (UITexture)m_pComponent;		
		pTexture.mainTexture = texture2d;
	}

	/// <summary>
	/// Loads the texture by resource path through ResourceSwitcher; a failed load assigns null.
	/// </summary>
	public void EditUITexture(string strUIName, string texture2d)
	{
		if( SetUI(strUIName) == false )
		{
			return;
		}
		
		UITexture pTexture = (UITexture)m_pComponent;	
		
		pTexture.mainTexture = (Texture2D) ResourceSwitcher.Load(texture2d, typeof(Texture2D));
		
	}

	

	#region UIJoystick
	
	/// <summary>
	/// Returns (0, 0) when the joystick name is not found, which looks the same as a centred stick.
	/// </summary>
	public Vector2 GetUIJoystickPosition(string strUIName)
	{
		if( SetUIJoystick(strUIName) == false )
		{
			return new Vector2(0.0f, 0.0f);
		}
		
		return m_pUIJoystick.position;
	}
	
	/// <summary>
	/// Returns 0 when the joystick is not found, the same value as no taps.
	/// </summary>
	public int GetUIJoystickTabCount(string strUIName)
	{
		if( SetUIJoystick(strUIName) == false )
		{
			return 0;
		}
		
		return m_pUIJoystick.tapCount;
	}
	
	#endregion
	
	
	
	#region UIButton
	
	public bool GetUIButtonPressed(string strUIName)
	{
		if( SetUIButton(strUIName) == false )
		{
			return false;
		}
		
		// Reads the button's bPressed field directly, so the result is its current pressed state.
		if(m_pUIButton.bPressed)
		{
			return true;
		}
		
		return false;
	}
	
	public bool GetUIButtonEnabled(string strUIName)
	{
		if( SetUIButton(strUIName) == false )
		{
			return false;
		}
		
		return m_pUIButton.isEnabled;
	}
	
	/// <summary>
	/// With bChild set, every UIButton under this button is switched as well, and the color change
	/// also spreads to the children.
	/// </summary>
	public void SetUIButtonEnabled(string strUIName, bool bValue, bool bChild = true)
	{
		if( SetUIButton(strUIName) == false )
		{
			return;
		}
				
		m_pUIButton.isEnabled = bValue;

		if(bChild)
		{
			Component[] components;
			// Passing true includes inactive children. The result also holds the button's own
			// components, so the button itself is set again in the loop.
			components = m_pUIButton.GetComponentsInChildren<Component>(true);
			for(int i = 0; i < components.Length; ++i)
			{
				// The type test is exact, so components of classes derived from UIButton are
				// skipped.
				if(components[i].GetType() == typeof(UIButton))
				{
					((UIButton)components[i]).isEnabled = bValue;
				}
			}
		}
		
		// Disabled buttons are tinted gray. Enabling restores the saved original colors instead of
		// a fixed color.
		if(bValue == true)
		{
			RevertOriginalColor(strUIName, bChild);
		}
		else
		{			
			SetColor(strUIName, Color.gray, bChild);
		}
	}

	public void SetUIButtonUpdateColor(string strUIName)
	{
		if( SetUIButton(strUIName) == false )
		{
			return;
		}

		// The button is switched off before UpdateColor(false, true) runs, so the redraw uses the
		// disabled state.
		m_pUIButton.isEnabled = false;
		m_pUIButton.UpdateColor(false, true);
	}
	
	#endregion
	
	
	
	#region UIDraggablePanel
	
	public void SetUIDraggablePanelLastPos(string strUIName, Vector3 v3Value)
	{
        // A zero vector is treated as having no saved position. This matches
        // GetUIDraggablePanelLastPos, which returns zero when the panel is missing.
        if(v3Value == Vector3.zero)
        {
            return;
        }
	
		if( SetUIDraggablePanel(strUIName) == false )
		{
			return;
		}

        m_pUIDraggablePanel.MoveAbsoluteUser(v3Value);
	}
	
	public Vector3 GetUIDraggablePanelLastPos(string strUIName)
	{
		if( SetUIDraggablePanel(strUIName) == false )
		{
			return Vector3.zero;
		}
		return m_pUIDraggablePanel.lastPos;
	}
	
	/// <summary>
	/// Runs as a coroutine, so it only takes effect when started with StartCoroutine.
	/// </summary>
	public IEnumerator UIDraggablePanelRestrictWithinBoundsForce(string strUIName, float fDelay = 0f)
	{
		// The panel is looked up only after the delay, so a panel created during the wait is still
		// found.
		yield return new WaitForSeconds(fDelay);

		if( SetUIDraggablePanel(strUIName) == false )
		{
			yield break;
		}
		
		m_pUIDraggablePanel.RestrictWithinBoundsForce();
	}
	
	#endregion
	
	
	#region UISlider
	
	/// <summary>
	/// Sets sliderValue on the found component; the component must be a UISlider, or the cast
	/// throws.
	/// </summary>
	public void EditUISliderValue(string strUIName, float fValue)
	{
		if( SetUI(strUIName) == false )
		{
			return;
		}

		UISlider pUIslider = (UISlider)m_pComponent;	
		pUIslider.sliderValue = fValue;
	}
	
	/// <summary>
	/// Returns 0 when the slider is not found, the same value as an empty slider.
	/// </summary>
	public float GetUISliderValue(string strUIName)
	{
		if( SetUI(strUIName) == false )
		{
			return 0.0f;
		}
		
		UISlider pUIslider = (UISlider)m_pComponent;	
		return pUIslider.sliderValue;
	}
	
	#endregion

	/// <summary>
	/// The three item-part switches below list the same cases, and their defaults match the weapon
	/// entry. A new part must be added to all three. For necklace, ring and earring this one
	/// returns an empty string, so callers can show no stat label.
	/// </summary>
	public string StringItemPartStat(e_ItemPart ePart)
	{
		string strTemp;
		switch(ePart)
		{
		case e_ItemPart.weapon:			strTemp = "공격력";		break;
		case e_ItemPart.armor:			strTemp = "방어력";		break;
		case e_ItemPart.helm:			strTemp = "방어력";		break;		
		case e_ItemPart.glove:			strTemp = "방어력";		break;		
		case e_ItemPart.shoes:			strTemp = "방어력";		break;

		case e_ItemPart.necklace:		strTemp = string.Empty;		break;		
		case e_ItemPart.ring:			strTemp = string.Empty;		break;		
		case e_ItemPart.earring:		strTemp = string.Empty;		break;

		default:						strTemp = "공격력";		break;
		}

		return strTemp;
	}

	/// <summary>
	/// Returns the atlas resource path for the part: the weapon set for weapons, the armor set for
	/// the four armor slots and the rune set for accessories.
	/// </summary>
	public string StringItemPartAtlas(e_ItemPart ePart)
	{
		string strTemp;
		switch(ePart)
		{
		case e_ItemPart.weapon:			strTemp = "Atlas/weapon_set";	break;
		case e_ItemPart.armor:			strTemp = "Atlas/armor_set";	break;
		case e_ItemPart.helm:			strTemp = "Atlas/armor_set";	break;		
		case e_ItemPart.glove:			strTemp = "Atlas/armor_set";	break;		
		case e_ItemPart.shoes:			strTemp = "Atlas/armor_set";	break;
			
		case e_ItemPart.necklace:		strTemp = "Atlas/Rune_set";		break;		
		case e_ItemPart.ring:			strTemp = "Atlas/Rune_set";		break;		
		case e_ItemPart.earring:		strTemp = "Atlas/Rune_set";		break;
			
		default:						strTemp = "Atlas/weapon_set";	break;
		}
		
		return strTemp;
	}

	/// <summary>
	/// Returns the display name for the part; unlisted values fall back to the weapon name.
	/// </summary>
	public string StringItemPartName(e_ItemPart ePart)
	{
		string strTemp;
		switch(ePart)
		{
		case e_ItemPart.weapon:			strTemp = "무기";		break;
		case e_ItemPart.armor:			strTemp = "갑옷";		break;
		case e_ItemPart.helm:			strTemp = "모자";		break;		
		case e_ItemPart.glove:			strTemp = "장갑";		break;		
		case e_ItemPart.shoes:			strTemp = "신발";		break;
			
		case e_ItemPart.necklace:		strTemp = "목걸이";		break;		
		case e_ItemPart.ring:			strTemp = "반지";		break;		
		case e_ItemPart.earring:		strTemp = "귀걸이";		break;
			
		default:						strTemp = "무기";		break;
		}
		
		return strTemp;
	}

	/// <summary>
	/// Relocalizes every UILabel under m_goUIRoot, including inactive ones, using each label's
	/// languageCode.
	/// </summary>
	public void EditLanguageText()
	{
		CLanguageControl pLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);

		UILabel[] labels = m_goUIRoot.GetComponentsInChildren<UILabel>(true);

		for (int iCnt = 0; iCnt < labels.Length; iCnt++)
		{
			string strText = pLanguageControl.GetText(labels[iCnt].languageCode);
			// An empty lookup result leaves the label unchanged, so codes with no text keep their
			// authored text.
			if (string.IsNullOrEmpty(strText))
			{
				continue;
			}

			// The font replacement and text are written only when the text changes, so a repeat
			// call on already-localized labels changes nothing.
			if(labels[iCnt].text != strText)
			{
				// Thai as the default language selects a different dynamic font from every other
				// language; a label with no font keeps its text change but gets no font swap.
				if(pLanguageControl.GetDefaultLang() == COptionControl.E_LANG.LANG_THA)
				{
					if(labels[iCnt].font != null)
					{
						labels[iCnt].font.replacement = ResourceSwitcher.Load("font/GarudaBoldDynamic", typeof(UIFont)) as UIFont;
					}
				}
				else
				{
					if(labels[iCnt].font != null)
					{
						labels[iCnt].font.replacement = ResourceSwitcher.Load("font/NanumGothicBoldDynamic", typeof(UIFont)) as UIFont;
					}
				}

				labels[iCnt].text = strText;
			}
		}
	}

	/// <summary>
	/// Single-label form of the method above. Anything whose exact type is not UILabel is ignored.
	/// </summary>
	public void EditLanguageText(Component component)
	{
		if(component.GetType() != typeof(UILabel))
		{
			return;
		}

		UILabel label = (UILabel)component;

		CLanguageControl pLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		string strText = pLanguageControl.GetText(label.languageCode);
		if (string.IsNullOrEmpty(strText))
		{
			return;
		}
		
		if(label.text != strText)
		{
			if(pLanguageControl.GetDefaultLang() == COptionControl.E_LANG.LANG_THA)
			{
				if(label.font != null)
				{
					label.font.replacement = ResourceSwitcher.Load("font/GarudaBoldDynamic", typeof(UIFont)) as UIFont;
				}
			}
			else
			{
				if(label.font != null)
				{
					label.font.replacement = ResourceSwitcher.Load("font/NanumGothicBoldDynamic", typeof(UIFont)) as UIFont;
				}
			}
			
			label.text = strText;
		}
	}


	/// <summary>
	/// Joins the arguments in order through the shared StringBuilder sb, which is cleared first.
	/// The returned string is a copy, so nested calls are fine as long as each finishes before the
	/// next starts. For example, ("(", "abc", ") ", text) becomes "(abc) " followed by the text.
	/// </summary>
	public string SbString(params object[] args)
	{
		sb.Remove(0, sb.Length);
		if (args == null)
		{
			return string.Empty;
		}
		if (args.Length == 0)
		{
			return string.Empty;
		}
		
		int iArg;
		for (iArg = 0; iArg < args.Length; iArg++)
		{
			sb.Append(args[iArg]);
		}

		return sb.ToString();
	}

	/// <summary>
	/// Saves the caller's intent in m_eGoogleLogin for onInitGooglePlayComplete to act on. Returns
	/// the sign-in status at return time; on a fresh sign-in the real result arrives later through
	/// the callback.
	/// </summary>
	public bool EH_btn_Login_GooglePlay(e_GoogleLogin eGoogleLogin)
	{
		m_eGoogleLogin = eGoogleLogin;
		
		if(CSingleton<CClient>.Instance.IsSociallocalUserauthenticated() == false)
		{
			CLanguageControl pLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);

			// When bKitkat_ArtRuntime is set, sign-in is refused with a popup and false is
			// returned without calling Authenticate.
			if(CSingleton<CGlobalUI>.Instance.bKitkat_ArtRuntime)
			{
				CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(pLanguageControl.GetText(10008591), null, "RemovePopupUI", this);
				return false;
			}

			GooglePlayGames.PlayGamesPlatform.Activate();

			// Shows the empty waiting popup before authentication starts; the callback closes it.
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(pLanguageControl.GetText(10006045), this);
		
			IgaworksUnityPluginAOS.Adbrix.firstTimeExperience( "EH_btn_Login_GooglePlay" );
			CSingletonMono<IgaworksADPluginIOS>.newInstance.AdbrixFirstTimeExperience( "EH_btn_Login_GooglePlay" );

			// Authenticate reports back asynchronously through onInitGooglePlayComplete.
			Social.localUser.Authenticate(onInitGooglePlayComplete);
		}

		return CSingleton<CClient>.Instance.IsSociallocalUserauthenticated();
	}

	public void onInitGooglePlayComplete(bool bResult)
	{

		// The waiting popup is closed first, so it is closed on failure as well as success.
		EH_btn_popup_empty();

		// A false result returns with no analytics event; the failure event below fires only when
		// the result is true but the user still reports as not signed in.
		if(bResult == false)
		{
			return;
		}
		
		if (CSingleton<CClient>.Instance.IsSociallocalUserauthenticated() == true)
		{
			IgaworksUnityPluginAOS.Adbrix.firstTimeExperience( "onInitGooglePlayComplete" );
			CSingletonMono<IgaworksADPluginIOS>.newInstance.AdbrixFirstTimeExperience( "onInitGooglePlayComplete" );

			
			// saveFile 에서 플랫폼을 체크해서 계정을 남겨야 한다.
			// 아직 플랫폼 체크를 하지 않았다면 구글
			CSingleton<CFileControl>.Instance.eLoginType = CFileControl.e_LoginType.goole;

			CSingleton<CFileControl>.Instance.SaveAccount();

			// Continues the action that started the sign-in. The patch case does nothing more, and
			// each other case runs only if its target UI singleton exists.
			switch(m_eGoogleLogin)
			{
			case e_GoogleLogin.patch:
				break;

			case e_GoogleLogin.showGoogleMenu:
				if(CSingletonMono<CMainUI>.Instance != null)
				{
					CSingletonMono<CMainUI>.Instance.EH_btn_ShowGoogleMenu();
				}
				break;

			case e_GoogleLogin.showAchievement:
				if(CSingletonMono<CMainUI>.Instance != null)
				{
					CSingletonMono<CMainUI>.Instance.EH_btn_ShowAchievementsUI();
				}
				break;
				
			case e_GoogleLogin.showLeaderboard:
				if(CSingletonMono<CMainUI>.Instance != null)
				{
					CSingletonMono<CMainUI>.Instance.EH_btn_ShowLeaderboardUI();
				}
				break;

			case e_GoogleLogin.showCloudMenu:
				if(CSingletonMono<CMainUI>.Instance != null)
				{
					CSingletonMono<CMainUI>.Instance.EH_btn_Cloud(true);
				}
				break;

			case e_GoogleLogin.showCloudSave:
				if(CSingletonMono<CMainUI>.Instance != null)
				{
					CSingletonMono<CMainUI>.Instance.EH_btn_cloud_save_ui();
				}
				break;

			case e_GoogleLogin.showCloudLoad:
				if(CSingletonMono<CMainUI>.Instance != null)
				{
					CSingletonMono<CMainUI>.Instance.EH_btn_cloud_load_ui();
				}
				break;

			case e_GoogleLogin.option:
				if(CSingletonMono<CChildOptionUI>.Instance != null)
				{
					CSingletonMono<CChildOptionUI>.Instance.SetTextGoogleLogin();
				}
				break;


			case e_GoogleLogin.cloudMigrate:
				if(CSingletonMono<CMainUI>.Instance != null)
				{
					CSingletonMono<CMainUI>.Instance.EH_btn_CloudMigrate_OK();
				}
				break;
			}
		}
		else
		{
			IgaworksUnityPluginAOS.Adbrix.firstTimeExperience( "onInitGooglePlayFailed" );
			CSingletonMono<IgaworksADPluginIOS>.newInstance.AdbrixFirstTimeExperience( "onInitGooglePlayFailed" );
		}
	}

	/// <summary>
	/// Grants a purchased shop entry. Then it saves, refreshes any open shop and character screens,
	/// and shows a confirmation popup if the option screen is open. With bUseMoney false the
	/// payment tracking is skipped, but the item is still granted.
	/// </summary>
	public void BuySuccess(stShopPrice sShopPrice, bool bUseMoney = true)
	{
		if(bUseMoney == true)
		{
			IgaworksUnityPluginAOS.Adbrix.buy(sShopPrice.strSkuCode);
			CSingletonMono<IgaworksADPluginIOS>.newInstance.AdbrixBuy( sShopPrice.strSkuCode );

			string temp = string.Empty;
			if(string.IsNullOrEmpty(sShopPrice.strPriceMoney) == false)
			{
				// Keeps only digits and '.' from the display price. For example "$1,299.00"
				// becomes "1299.00" and then 1299.0. If nothing is left, or parsing fails, the
				// tracked amount stays 0.
				for(int i = 0; i < sShopPrice.strPriceMoney.Length; ++i)
				{
					if(sShopPrice.strPriceMoney[i] == '1' || sShopPrice.strPriceMoney[i] == '2' ||
					   sShopPrice.strPriceMoney[i] == '3' || sShopPrice.strPriceMoney[i] == '4' ||
					   sShopPrice.strPriceMoney[i] == '5' || sShopPrice.strPriceMoney[i] == '6' ||
					   sShopPrice.strPriceMoney[i] == '7' || sShopPrice.strPriceMoney[i] == '8' ||
					   sShopPrice.strPriceMoney[i] == '9' || sShopPrice.strPriceMoney[i] == '0' ||
					   sShopPrice.strPriceMoney[i] == '.')
					{
						temp += sShopPrice.strPriceMoney[i];
					}
				}
			}
			float fPriceMoney = 0.0f;

			if(string.IsNullOrEmpty(temp) == false)
			{
				float.TryParse(temp, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out fPriceMoney);	
			}
			
			CSingletonMono<TapjoyManager>.newInstance.TrackPurchase(sShopPrice.strSkuCode, sShopPrice.strPriceCode, fPriceMoney, null );

			Partytrack.sendPayment( sShopPrice.strSkuCode, 1, sShopPrice.strPriceCode, (double)fPriceMoney );
		}

		// Indices 301 to 306 add iCount gold. All other indices are handled by eEtcType.
		switch(sShopPrice.iIndex)
		{
		case 301:
		case 302:
		case 303:
		case 304:
		case 305:
		case 306:
			{
			CSingleton<CClient>.Instance.pUser.pUserInfo.iGold += sShopPrice.iCount;
			}
			break;

		default:
			switch(sShopPrice.eEtcType)
			{
			case stShopPrice.e_EtcType.system:
				switch(sShopPrice.iIndex)
				{
				// Entry 501 hides the banner and sets all four user flags. It then grants every
				// shop entry whose type is character.
				case 501:
					if(CSingletonMono<AdMobManager>.Instance != null)
					{
						CSingletonMono<AdMobManager>.Instance.HideBanner1();
					}
					
					CSingleton<CClient>.Instance.pUser.pUserInfo.bExpUp = true;
					CSingleton<CClient>.Instance.pUser.pUserInfo.bGoldUp = true;
					CSingleton<CClient>.Instance.pUser.pUserInfo.bFlagAdmob = true;
					CSingleton<CClient>.Instance.pUser.pUserInfo.bFlagSpecial = true;


					CCharacterControl _pCharacterControl = (CCharacterControl) CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
					CShopControl _pShopControl = (CShopControl) CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
					
					foreach(int iIndex in _pShopControl.dicShopEtc.Keys)
					{
						if(_pShopControl.dicShopEtc[iIndex].eEtcType == stShopPrice.e_EtcType.character)
						{							
							stCharacterInfo sCharInfo =_pCharacterControl.GetCharacterInfoByShopCharacter(iIndex);


							// 캐릭터 선택 창에서 구매할 경우 관련한 버튼까지 interactable 처리를 해주어야 한다. 
							if(m_strThisScene == CDefine.strSceneCharacter)
							{
								CSingleton<CClient>.Instance.pUser.pUserInfo.NewCharacter(sCharInfo.iIndex,  (sCharInfo.iIndex == CSingletonMono<CCharacterUI>.Instance.iCharacter ) );
							}
							else
							{
								CSingleton<CClient>.Instance.pUser.pUserInfo.NewCharacter(sCharInfo.iIndex, false);
							}
						}
					}
					break;

				case 502:
					if(CSingletonMono<AdMobManager>.Instance != null)
					{
						CSingletonMono<AdMobManager>.Instance.HideBanner1();
					}
					CSingleton<CClient>.Instance.pUser.pUserInfo.bFlagAdmob = true;
					break;

				case 503:
					CSingleton<CClient>.Instance.pUser.pUserInfo.bGoldUp = true;
					break;

				case 504:
					CSingleton<CClient>.Instance.pUser.pUserInfo.bExpUp = true;
					break;

				case 601:
					// Entry 601 grants nothing itself. It opens the nickname popup, whose
					// confirmation runs NicknameChangeResult.
					Nickname_Change("NicknameChangeResult");
					break;
				}
				break;

			case stShopPrice.e_EtcType.character:
				CCharacterControl pCharacterControl = (CCharacterControl) CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
				
				stCharacterInfo pnfo =pCharacterControl.GetCharacterInfoByShopCharacter(sShopPrice.iIndex);
				// The second argument is true only when the purchase was made on the character
				// scene.
				CSingleton<CClient>.Instance.pUser.pUserInfo.NewCharacter(pnfo.iIndex, m_strThisScene == CDefine.strSceneCharacter);
				break;
	
			case stShopPrice.e_EtcType.skin:
				CCharacterControl pCharControl = (CCharacterControl) CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
				int iPrevCharIndex = 0;
				byte btPrevSkinIndex = 0;

				// Resolves the shop index into a character index and a skin index through ref
				// out-values that start at 0.
				pCharControl.GetCharacterIndexAndSkinIndexByShopCharacter(sShopPrice.iIndex, ref iPrevCharIndex, ref btPrevSkinIndex);
				// The character is switched to the bought skin only on the character scene; the
				// skin purchase is recorded on every scene.
				if(m_strThisScene == CDefine.strSceneCharacter)
				{
					CSingleton<CClient>.Instance.pUser.pUserInfo.ChangeCharacter(iPrevCharIndex, btPrevSkinIndex);
				}
				CSingleton<CClient>.Instance.pUser.pUserInfo.AddPurchaseSkinIndex(sShopPrice.iIndex);
				break;
			}
			break;
		}	//switch(sShopPrice.iIndex)

		// The save runs after all grants and before the screens are refreshed, so the saved file
		// already holds the purchase.
		CSingleton<CFileControl>.Instance.SaveFile(false, false);

		if(CSingletonMono<CCharacterUI>.Instance != null)
		{
			CSingletonMono<CCharacterUI>.Instance.BuyAfterProcess(sShopPrice);
		}

		if(CSingletonMono<CChildShopRingUI>.Instance != null)
		{
			CSingletonMono<CChildShopRingUI>.Instance.BuyAfterProcess(sShopPrice);
		}

		if(CSingletonMono<CChildShopGoldUI>.Instance != null)
		{
			CSingletonMono<CChildShopGoldUI>.Instance.BuyAfterProcess(sShopPrice);
		}

		if(CSingletonMono<CChildOptionUI>.Instance != null)
		{
			CSingleton<CGlobalUI>.Instance.SetMainUI(this);
			
			CLanguageControl pLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(SbString( pLanguageControl.GetText(10006043), "\n\n",  pLanguageControl.GetText(sShopPrice.iCodeName) ), 0, "RemovePopupUI", this);
		}
	}

	/// <summary>
	/// Entry point after a store payment. The payment sequence is checked against the stored list
	/// first, so a payment that is delivered again grants nothing and only shows message 10006029.
	/// </summary>
	public void onPaymentCompleted(string paymentSeq, string productCode )
	{
		bool isNewPurchase = true;

		if(CSingleton<CClient>.Instance.pUser.pUserInfo.ExistPurchaseInfo( paymentSeq ))
		{
			isNewPurchase = false;
		}

		CLanguageControl pLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);

		if(isNewPurchase == true)
		{
			bool bNoneConsume = false;
			CShopControl pShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
			// The gold table is tried first and the other shop table second; iIndex 0 means no
			// match. A match found only in the second table is marked non-consumable.
			stShopPrice sShopPrice = pShopControl.GetShopGold(productCode);
			if(sShopPrice.iIndex == 0)
			{
				bNoneConsume = true;
				sShopPrice = pShopControl.GetShopEtc(productCode);
			}

			if(sShopPrice.iIndex == 0)
			{
				// An unknown product code shows the same message as a repeated payment and returns
				// before the payment is recorded.
				CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(pLanguageControl.GetText(10006029), 0, "RemovePopupUI", this);
				return;
			}	

			
			// The payment sequence is recorded before BuySuccess, and BuySuccess saves the file,
			// so a later redelivery of the same sequence is rejected.
			CSingleton<CClient>.Instance.pUser.pUserInfo.AddPurchaseInfo(paymentSeq);
			
			if(bNoneConsume == true)
			{
				CSingleton<CClient>.Instance.pUser.pUserInfo.AddNoneConsumePurchaseInfo(sShopPrice.strSkuCode);
			}

			BuySuccess(sShopPrice);
		}
		else
		{
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(pLanguageControl.GetText(10006029), 0, "RemovePopupUI", this);
		}

	}

	/// <summary>
	/// Opens the nickname popup unless one is already active. strFunc is stored as the OK button's
	/// data, and EH_btn_Nickname later uses it as the name of the confirmation callback.
	/// </summary>
	public void Nickname_Change(string strFunc)
	{
	    EH_btn_popup_empty();

		if(GetActiveUI("popup_nickname_Panel(Clone)") == true)
		{
			return;
		}
	
		
		GameObject goUI = (GameObject)GameObject.Instantiate( ResourceSwitcher.Load("Prefabs/UI/popup_nickname_Panel") );
		AddDynamicUI( goUI.transform, "Anchor", string.Empty);
		EditUILabelText("UILabelNick", string.Empty);
		
		EditButtonLinkScript("Btt_nickname_ok", this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_nickname_ok", "EH_btn_Nickname", UIButtonMessage.Trigger.OnClick);
		SetUIData("Btt_nickname_ok", strFunc, UIButtonMessage.Trigger.OnClick);

		// Only the paid rename sets the title and help texts; other callers keep the prefab's
		// texts.
		if(strFunc == "NicknameChangeResult")
		{
			EditUILabelText("popup_txt_nick_Title", 10008539);
			EditUILabelText("popup_txt_help", 10008542);
		}
	}



	/// <summary>
	/// Checks the typed name in a fixed order and shows the first failing rule. On success it
	/// stores the name in CDefine.strTemp3 and asks for confirmation; OK calls the stored strFunc
	/// by name.
	/// </summary>
	void EH_btn_Nickname()
	{
		string strNick = GetUILabelText("UILabelNick").Trim();
		// The character class strips '!' through '+', the double quote, the apostrophe, backslash
		// and '|'. For example "ab#c" becomes "abc".
		string strName = Regex.Replace(strNick, @"[\!-\+|""|'|\\]", "", RegexOptions.Singleline);
		string strFunc = (string)GetUIData("Btt_nickname_ok", UIButtonMessage.Trigger.OnClick);
		string strFindName = string.Empty;

		if(string.IsNullOrEmpty(strName) == true)
		{
			PopupError(10000154);
		}
		else if(strNick != strName)
		{
			PopupError(10000155);
		}
		else if(strName.Length < 2)
		{
			PopupError(10000156);
		}
		else if(8 < strName.Length)
		{
			PopupError(10000157);
		}
		else if(CSingleton<Table.CTableForbiddenNames>.Instance.CheckForibbdenNames(strNick, out strFindName) != 0)
		{
			PopupError(10000158);
		}
		else
		{
			CDefine.strTemp3 = strName;
			
			CLanguageControl pLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo(SbString("(", strName, ") ", pLanguageControl.GetText(10006027)), null, strFunc, "RemovePopupUI", this, this, this);
	    }
	}

	/// <summary>
	/// Runs on confirmation. It closes the dialogs, applies the pending name from CDefine.strTemp3,
	/// refreshes the main UI, saves and then clears the pending name.
	/// </summary>
	void NicknameChangeResult()
	{
		EH_btn_popup_set_ok_no_OK();
		RemoveDynamicUI("popup_nickname_Panel(Clone)");

		CSingleton<CClient>.Instance.pUser.pUserInfo.strName = CDefine.strTemp3;
		
		CSingleton<CGlobalUI>.Instance.SetMainUI(this);
		CSingleton<CFileControl>.Instance.SaveFile(false, false);
		
		// The pending name is cleared only after it has been applied and saved.
		CDefine.strTemp3 = string.Empty;

		CLanguageControl pLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(SbString("\"",CSingleton<CClient>.Instance.pUser.pUserInfo.strName, "\"\n\n", pLanguageControl.GetText(10008543)), null, "RemovePopupUI", this);
	}


	/// <summary>
	/// Shows a localized error in an OK popup that stays open until dismissed, leaving the nickname
	/// panel open for another try.
	/// </summary>
	void PopupError(int iMessage)
	{
		CLanguageControl pLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		string strMessage = pLanguageControl.GetText(iMessage);
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(strMessage, this, "RemovePopupUI", this);
	}


	#region ScreenShot

	/// <summary>
	/// A capture is taken only when none of the four listed popups exists, so pause, give-up,
	/// reload and an open screenshot popup block it.
	/// </summary>
	public void EH_btn_ScreenShot()
	{
		if (GetUI("popup_giveup_Panel(Clone)OpenGiveUp") == null && GetUI("popup_stop_Panel(Clone)stop") == null && GetUI("popup_ScreenShot(Clone)") == null && GetUI("popup_set_reload02(Clone)") == null)
		{
			CVisualControl pVisualControl = (CVisualControl) CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_VISUAL_CONTROL);
			pVisualControl.Screenshot (0.0f);

			CSoundControl pSoundControl = (CSoundControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SOUND_CONTROL);   
			pSoundControl.Play ("fx_camera");
		}
	}

	public void EH_btn_Close_ScreenShotPanel()
	{
		// Resumes time, which PopupScreenShot may have stopped during gameplay.
		Time.timeScale = 1.0f;
		
		RemovePopupUI("popup_ScreenShot");
		
		if(CSingletonMono<AdMobManager>.Instance != null)
		{
			CSingletonMono<AdMobManager>.Instance.HideBanner1();
		}
	}

	/// <summary>
	/// Shows the captured screenshot with share buttons. During gameplay it hides the comment UI
	/// and pauses time unless joypad input mode is on; on the main, result and gameplay scenes it
	/// shows a banner unless ads are turned off.
	/// </summary>
	public void PopupScreenShot()
	{
		EH_btn_popup_empty();

		m_bPopupScreenShot = true;
		
		if(m_strThisScene == CDefine.strSceneMain || m_strThisScene == CDefine.strSceneResult)
		{
			if(CSingleton<CClient>.Instance.pUser.pUserInfo.bFlagAdmob == false)
			{
				CSingletonMono<AdMobManager>.newInstance.ShowBanner1();
			}
		}
		else if(m_strThisScene == CDefine.strSceneGamePlay)
		{
			// 카메라 촬영 중 관전 카운트 UI는 표시하지 않도록 한다.
			ActiveUI("comment_set(Clone)", false, true);

			if(CSingleton<CClient>.Instance.pUser.pUserInfo.bFlagAdmob == false)
			{
				CSingletonMono<AdMobManager>.newInstance.ShowBanner1();
			}
			if( !CSingletonMono<JoypadManager>.newInstance.GetUseInputJoypadMode() )
			{
				Time.timeScale = 0.0f;
			}

		}

		// The popup is created only once, but the buttons are rewired on every call, so an
		// existing popup is hooked up again too.
		if(GetUI("popup_ScreenShot(Clone)") == null)
		{
			GameObject goUI = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_ScreenShot") );
			AddDynamicUI( goUI.transform, "Anchor", string.Empty);		


			AddPopupUI(goUI.name, CChildUI.EChildID.none);
		}

		EditButtonLinkScript("Btt_close_ScreenShot", this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_close_ScreenShot", "EH_btn_Close_ScreenShotPanel", UIButtonMessage.Trigger.OnClick);
		
		EditButtonLinkScript("Btt_popup_ScreenShot_facebook", this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_popup_ScreenShot_facebook", "EH_btn_request_facebook", UIButtonMessage.Trigger.OnClick);
		
		EditButtonLinkScript("Btt_popup_ScreenShot_twitter", this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_popup_ScreenShot_twitter", "EH_btn_request_twitter", UIButtonMessage.Trigger.OnClick);
		
		EditButtonLinkScript("Btt_popup_ScreenShot_etc", this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_popup_ScreenShot_etc", "EH_btn_request_etc", UIButtonMessage.Trigger.OnClick);

		IgaworksUnityPluginAOS.Adbrix.firstTimeExperience( "take_screenshot" );
		IgaworksUnityPluginAOS.Adbrix.retention( "take_screenshot" );
		CSingletonMono<IgaworksADPluginIOS>.newInstance.AdbrixFirstTimeExperience( "take_screenshot" );
		CSingletonMono<IgaworksADPluginIOS>.newInstance.AdbrixRetention( "take_screenshot" );

		Partytrack.sendEvent( "take_screenshot" );


		CVisualControl pVisualControl = (CVisualControl) CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_VISUAL_CONTROL);

		// Loads the latest capture from the visual control into the popup's texture.
		EditUITexture("Texture2D_ScreenShot", pVisualControl.GetScreenshot());
	}

	
	/// <summary>
	/// The three share handlers pass the same localized title and message with the screenshot path.
	/// This one and the next differ only in the target package.
	/// </summary>
	void EH_btn_request_facebook()
	{
		CLanguageControl pLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		CVisualControl pVisualControl = (CVisualControl) CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_VISUAL_CONTROL);		
		AndroidManager.Instance.requestScreenShot(pLanguageControl.GetText(10006052), pLanguageControl.GetText(10006052), pLanguageControl.GetText(10006047)+"\n\nhttps://play.google.com/store/apps/details?id=com.calmetro.demonghunter", pVisualControl.GetScreenshotPath(), "com.facebook.katana");
	}
	
	void EH_btn_request_twitter()
	{
		CLanguageControl pLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		CVisualControl pVisualControl = (CVisualControl) CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_VISUAL_CONTROL);		
		AndroidManager.Instance.requestScreenShot(pLanguageControl.GetText(10006052), pLanguageControl.GetText(10006052), pLanguageControl.GetText(10006047)+"\n\nhttps://play.google.com/store/apps/details?id=com.calmetro.demonghunter", pVisualControl.GetScreenshotPath(), "com.twitter.android");
	}
	
	/// <summary>
	/// Opens a general share through requestShare instead of a fixed app, with an extra localized
	/// text as the last argument.
	/// </summary>
	void EH_btn_request_etc()
	{
		CLanguageControl pLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		CVisualControl pVisualControl = (CVisualControl) CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_VISUAL_CONTROL);		
		AndroidManager.Instance.requestShare(pLanguageControl.GetText(10006052), pLanguageControl.GetText(10006052), pLanguageControl.GetText(10006047)+"\n\nhttps://play.google.com/store/apps/details?id=com.calmetro.demonghunter", pVisualControl.GetScreenshotPath(), pLanguageControl.GetText(10006046));
	}
	
	#endregion
}
