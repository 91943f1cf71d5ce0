using UnityEngine;
using System.Collections;

public class COptionControl : CControl
{
    #region Constant

    public enum E_SOUND
    {
        SOUND_ON,
        SOUND_OFF,
        MAX_SOUND
    };

    public enum E_FX
    {
        FX_ON,
        FX_OFF,
        MAX_FX
    };


    public enum E_MESSAGE
    {
        MESSAGE_ON,
        MESSAGE_OFF,
        MAX_MESSAGE
    }

    public enum E_GRAPHIC
    {
        GRAPHIC_HIGH,
        GRAPHIC_NORMAL,
        GRAPHIC_LOW,
    }

    public enum E_CONTROL
    {
        CONTROL_FIX = 0,    // 고정
        CONTROL_FREE,       // 자율
        CONTROL_KEY,        // 키보드
    }

    public enum E_VIBRATE
    {
        VIBRATE_ON,
		VIBRATE_OFF
    }

    //게이머 추천 시스템1 - 알람 클래스 생성
    public enum E_ALARM
    {
        ALARM_ON,
        ALARM_OFF,
        MAX_ALARM
    };

    public enum E_LANG
    {
        LANG_ENG,		// 영어(값변경시 Android쪽 수정 필요)
        LANG_KOR,		// 한국어(값변경시 Android쪽 수정 필요)
        LANG_JAP,		// 일본어(값변경시 Android쪽 수정 필요)
        LANG_CHI,       // 중국어(값변경시 Android쪽 수정 필요)
        LANG_THA,       // 태국어(값변경시 Android쪽 수정 필요)
        LANG_FRA,       // 프랑스어(값변경시 Android쪽 수정 필요)
        LANG_RUS,       // 러시아어(값변경시 Android쪽 수정 필요)
        LANG_GER,       // 독일어(값변경시 Android쪽 수정 필요)
		LANG_IND,		// 인도네시아어(값변경시 Android쪽 수정 필요)
    }

    public enum e_SelectVideoAds
    {
        none,
        unityAds,
        vungle,

        total = vungle
    }
    #endregion

    #region Private Variable

    private E_SOUND m_eSound;
    private E_SOUND m_eEarphone;
    private E_SOUND m_eRingerMode;

    private E_FX m_eFx;
    private E_ALARM m_eAlarm;
    private E_MESSAGE m_eMessage;

    private bool m_bResponseEarphone;
    private bool m_bResponseRingerMode;

    private E_LANG m_eLang = E_LANG.LANG_KOR;
    private E_GRAPHIC m_eGraphic = E_GRAPHIC.GRAPHIC_NORMAL;
    private E_CONTROL m_eControl = E_CONTROL.CONTROL_FREE;
    private E_VIBRATE m_eVibrate = E_VIBRATE.VIBRATE_OFF;

    private float m_fBGMVolume = 0.5f;
    private float m_fFXVolume = 1f;
    private float m_fENVVolume = 0.5f;
    private float m_fBroadCastVolume = 0.5f;

    //계정
    private bool m_bAccountTerm;
    //언어
    private bool m_bDefaultLanguage;
    private bool m_bRefreshHunterRank;

	//Attention Panel With Initial Load
	private bool m_bShowAttentionPanel = false;
    private bool m_bCloudAutoSave = false;

    //구글 애셋번들 버전코드
    string m_strSavedGoogleAssetBundleVersionCode = "0";
    #endregion

    #region Public Function

    public COptionControl(EControlID eControlID, float fUpdateTime)
        :
        base(eControlID, fUpdateTime)
    {
    }

    #endregion

    #region Override Function

    public override void OnDestroy()
    {
    }


    /// <summary>
    /// Init
    /// </summary>
    public override void Init()
    {
    }

    public override IEnumerator LoadFromFile()
    {
        if (GetLoadFromFileComplete())
            yield break;

        TryLoadFromFile();

        LoadFromFileComplete();
    }

    /// <summary>
    /// Update
    /// </summary>
    public override void Update()
    {
    }

    #endregion

    public void InitVolume()
    {
    }

    #region Get, Set Function
    //////////////////////////////////////////////////////////////////////////

    /// <summary>
    /// 사운드
    /// </summary>
    public void SetOption()
    {
        switch (m_eSound)
        {
            case E_SOUND.SOUND_ON:
                {
                    if( null != pUI )
						pUI.EditUILabelText("txt_sound", "켜짐");
                }
                break;

            case E_SOUND.SOUND_OFF:
                {
                    if (null != pUI)
						pUI.EditUILabelText("txt_sound", "꺼짐");
                }
                break;
        }
        switch (m_eMessage)
        {
            case E_MESSAGE.MESSAGE_ON:
                {
                    if (null != pUI)
                        pUI.EditUILabelText("txt_message", "켜짐");
                }
                break;

            case E_MESSAGE.MESSAGE_OFF:
                {
                    if (null != pUI)
                        pUI.EditUILabelText("txt_message", "꺼짐");
                }
                break;
        }
    }

    /// <summary>
    /// 그래픽
    /// </summary>
    public void SetGraphic()
    {
        switch (m_eGraphic)
        {
            case E_GRAPHIC.GRAPHIC_HIGH:
                {
                    QualitySettings.SetQualityLevel((int)QualityLevel.Good);
                    QualitySettings.pixelLightCount = 1;
                    QualitySettings.masterTextureLimit = 0;                                      ///< Interface, Lobby (Texture Size)
                    QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable;    ///< Interface, Tile (텍스쳐 해상도를 유지하려는 필터)
                    QualitySettings.antiAliasing = 0;                                            ///< Game Scene(Character, Monster Head)
                    QualitySettings.softVegetation = false;
                    QualitySettings.shadowProjection = ShadowProjection.StableFit;
                    QualitySettings.shadowCascades = 0;
                    QualitySettings.shadowDistance = 0;
                    QualitySettings.blendWeights = BlendWeights.FourBones;
                    QualitySettings.vSyncCount = 0;
                    QualitySettings.lodBias = 1;
                    QualitySettings.maximumLODLevel = 0;
                    QualitySettings.particleRaycastBudget = 256;
                    RenderSettings.fog = true;
                }
                break;
            case E_GRAPHIC.GRAPHIC_NORMAL:
                {
                    QualitySettings.SetQualityLevel((int)QualityLevel.Good);
                    QualitySettings.pixelLightCount = 1;
                    QualitySettings.masterTextureLimit = 0;                                      ///< Interface, Lobby (Texture Size)
                    QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable;    ///< Interface, Tile (텍스쳐 해상도를 유지하려는 필터)
                    QualitySettings.antiAliasing = 0;                                            ///< Game Scene(Character, Monster Head)
                    QualitySettings.softVegetation = false;
                    QualitySettings.shadowProjection = ShadowProjection.StableFit;
                    QualitySettings.shadowCascades = 0;
                    QualitySettings.shadowDistance = 0;
                    QualitySettings.blendWeights = BlendWeights.FourBones;
                    QualitySettings.vSyncCount = 0;
                    QualitySettings.lodBias = 1;
                    QualitySettings.maximumLODLevel = 0;
                    QualitySettings.particleRaycastBudget = 256;
                    RenderSettings.fog = false;
                }
                break;
            case E_GRAPHIC.GRAPHIC_LOW:
                {
#if UNITY_EDITOR
                    QualitySettings.SetQualityLevel((int)QualityLevel.Fastest);
                    QualitySettings.pixelLightCount = 1;
                    QualitySettings.masterTextureLimit = 0;                                      ///< Interface, Lobby (Texture Size)
                    QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;    ///< Interface, Tile (텍스쳐 해상도를 유지하려는 필터)
                    QualitySettings.antiAliasing = 0;                                            ///< Game Scene(Character, Monster Head)
                    QualitySettings.softVegetation = false;
                    QualitySettings.shadowProjection = ShadowProjection.StableFit;
                    QualitySettings.shadowCascades = 0;
                    QualitySettings.shadowDistance = 0;
                    QualitySettings.blendWeights = BlendWeights.FourBones;
                    QualitySettings.vSyncCount = 0;
                    QualitySettings.lodBias = 1;
                    QualitySettings.maximumLODLevel = 0;
                    QualitySettings.particleRaycastBudget = 256;
                    RenderSettings.fog = false;
#else
                    QualitySettings.SetQualityLevel((int)QualityLevel.Fastest);
                    QualitySettings.pixelLightCount = 1;
                    QualitySettings.masterTextureLimit = 1;                                      ///< Interface, Lobby (Texture Size)
                    QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;    ///< Interface, Tile (텍스쳐 해상도를 유지하려는 필터)
                    QualitySettings.antiAliasing = 0;                                            ///< Game Scene(Character, Monster Head)
                    QualitySettings.softVegetation = false;
                    QualitySettings.shadowProjection = ShadowProjection.CloseFit;
                    QualitySettings.shadowCascades = 0;
                    QualitySettings.shadowDistance = 0;
                    QualitySettings.blendWeights = BlendWeights.FourBones;
                    QualitySettings.vSyncCount = 0;
                    QualitySettings.lodBias = 1;
                    QualitySettings.maximumLODLevel = 0;
                    QualitySettings.particleRaycastBudget = 128;
                    RenderSettings.fog = false;
#endif
                }
                break;
        }
    }

    /// <summary>
    /// 사운드
    /// </summary>
    public void SetSound()
    {
        CSoundControl _SoundControl = (CSoundControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SOUND_CONTROL);
        _SoundControl.BGMMute(!GetBGMSoundOn());
    }

    public void SetFX()
    {
        CSoundControl _SoundControl = (CSoundControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SOUND_CONTROL);
        _SoundControl.FXMute( !GetFXSoundOn() );
        if( null != pUI ) 
        {
            pUI.SetAllAudioSourceMute( !GetFXSoundOn() );
        }
    }

    public void SetEarphone(string strMessage)
    {
        m_bResponseEarphone = true;

        if (string.IsNullOrEmpty(strMessage))
            return;

        if (strMessage == "YES")
            m_eEarphone = COptionControl.E_SOUND.SOUND_ON;
        else
            m_eEarphone = COptionControl.E_SOUND.SOUND_OFF;

        SetSound();
        SetFX();
    }

    public void SetRingerMode(string strMessage)
    {
        m_bResponseRingerMode = true;
        if (string.IsNullOrEmpty(strMessage))
            return;

        if (strMessage == "YES")
            m_eRingerMode = COptionControl.E_SOUND.SOUND_ON;
        else
            m_eRingerMode = COptionControl.E_SOUND.SOUND_OFF;

        SetSound();
        SetFX();

    }

    /// <summary>
    /// 언어
    /// </summary>
    public void SetLang()
    {
        CLanguageControl _Language = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        _Language.SetDefaultLang(m_eLang);

        if (null != pUI)
        {
            pUI.EditLanguageText();
        }
    }

    /// <summary>
    /// 메시지 수신 온/오프 처리
    /// </summary>
    public void SetMessage()
    {
        m_eMessage = ((E_MESSAGE)((int)m_eMessage + 1));				// 스위칭
        if (m_eMessage == E_MESSAGE.MAX_MESSAGE)		// 최대 / 최소 
            m_eMessage = E_MESSAGE.MESSAGE_ON;
    }


    /// <summary>
    /// 배경음 볼륨
    /// </summary>
    public void SetBGMVolume(float fVolume)
    {
        m_fBGMVolume = fVolume;

        InitVolume();
    }

    /// <summary>
    /// 효과음 볼륨
    /// </summary>
    public void SetFXVolume(float fVolume)
    {
        m_fFXVolume = fVolume;

        InitVolume();
    }

    public void SetAlarm()
    {
        CLanguageControl languageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
       
        AndroidManager.Instance.requestAlarm("com.calmetro.demonghunter.MainActivity", languageControl.GetText(10006052), languageControl.GetText(10006054),
            eAlaram == E_ALARM.ALARM_ON ? true : false);
    }

    public void requestAd() {
        AndroidManager.Instance.requestAd();
    }
    public void requestAd2()
    {
        AndroidManager.Instance.requestAd2();
    }
    public void requestAd3()
    {
        AndroidManager.Instance.requestAd3();
    }


    public bool GetBGMSoundOn() { return (E_SOUND.SOUND_ON == m_eSound) ? true : false; }

    public bool GetFXSoundOn() { return (E_FX.FX_ON == m_eFx) ? true : false; }

    public bool GetResponseEarphoneANDRingerMode()
    {
        return m_bResponseEarphone && m_bResponseRingerMode;
    }


    #endregion

    #region Getter/Setter

    public E_SOUND eSound
    {
        get { return m_eSound; }
        set { m_eSound = value; }
    }

    public E_SOUND eEarphone
    {
        get { return m_eEarphone; }
        set { m_eEarphone = value; }
    }

    public E_SOUND eRingerMode
    {
        get { return m_eRingerMode; }
        set { m_eRingerMode = value; }
    }

    public E_FX eFx
    {
        get { return m_eFx; }
        set { m_eFx = value; }
    }

    public E_MESSAGE eMessage
    {
        get { return m_eMessage; }
        set { m_eMessage = value; }
    }

    public E_GRAPHIC eGraphic
    {
        get { return m_eGraphic; }
        set { m_eGraphic = value; }
    }

    public E_CONTROL eControl
    {
        get { return m_eControl; }
        set { m_eControl = value; }
    }

    public E_VIBRATE eVibrate
    {
        get { return m_eVibrate; }
        set { m_eVibrate = value; }
    }

    public float fBGMVolume
    {
        get { return m_fBGMVolume; }
        set { m_fBGMVolume = value; }
    }

    public float fFXVolume
    {
        get { return m_fFXVolume; }
        set { m_fFXVolume = value; }
    }

    public float fENVVolume
    {
        get { return m_fENVVolume; }
        set { m_fENVVolume = value; }
    }

    public float fBroadCastVolume
    {
        get { return m_fBroadCastVolume; }
        set { m_fBroadCastVolume = value; }
    }

    public E_ALARM eAlaram
    {
        get { return m_eAlarm; }
        set { m_eAlarm = value; }
    }

    public E_LANG eLang
    {
        get { return m_eLang; }
        set { m_eLang = value; }
    }

    public bool bAccountTerm
    {
        get { return m_bAccountTerm; }
        set { m_bAccountTerm = value; }
    }

    public bool bDefaultLanguage
    {
        get { return m_bDefaultLanguage; }
        set { m_bDefaultLanguage = value; }
    }

    public bool bRefreshHunterRank
    {
        get { return m_bRefreshHunterRank; }
        set { m_bRefreshHunterRank = value; }
    }

    public bool bShowAttentionPanel
    {
        get { return m_bShowAttentionPanel; }
        set { m_bShowAttentionPanel = value; }
    }

	public bool bCloudAutoSave
	{
		get { return m_bCloudAutoSave; }
		set { m_bCloudAutoSave = value; }
	}

    public string strSavedGoogleAssetBundleVersionCode
    {
        get { return m_strSavedGoogleAssetBundleVersionCode; }
        set { m_strSavedGoogleAssetBundleVersionCode = value; }
    }


	public bool CanSelectVideoAds() {
        if (UnityEngine.Advertisements.Advertisement.isReady("rewardedVideoZone"))
        {
            return true;
        }
        if( Vungle.isAdvertAvailable() )
        {
            return true;
        }
        return false;
	}
	e_SelectVideoAds m_eSelectVideoAds;
	public e_SelectVideoAds GetSelectVideoAds() {
		e_SelectVideoAds eCurrent = e_SelectVideoAds.none;
		bool bFound = false;
		int i = 0;
		while( i < (int)e_SelectVideoAds.total )
		{
			i++;
			eCurrent = eCurrent + 1;
			if( eCurrent == e_SelectVideoAds.none || eCurrent > e_SelectVideoAds.total )
			{
				eCurrent = e_SelectVideoAds.unityAds;
			}
			if( eCurrent == e_SelectVideoAds.unityAds )
			{
				if( UnityEngine.Advertisements.Advertisement.isReady("rewardedVideoZone") ) {
					bFound = true;
					break;
				}
			}
			else if( eCurrent == e_SelectVideoAds.vungle )
			{
				if( Vungle.isAdvertAvailable() ) {
					bFound = true;
					break;
				}
			}
		}
		if( !bFound ) {
			eCurrent = e_SelectVideoAds.none;
		}
		m_eSelectVideoAds = eCurrent;
		CSingleton<CFileControl>.Instance.SaveAccount();
		return m_eSelectVideoAds;
	}

	public e_SelectVideoAds eSelectVideoAds
    {
		get { return m_eSelectVideoAds; }
		set { m_eSelectVideoAds = value; }
    }

    #endregion
}
