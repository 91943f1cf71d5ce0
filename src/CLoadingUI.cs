/*
 * Runs the loading screen. Awake sets the game state to loading, initializes the client and
 * records the start time. Start builds the loading panel and fills in the background and tip text;
 * outside asset-bundle mode it also starts the gameplay scene load at once. In asset-bundle mode,
 * Update starts a patch download for stage scenes and restarts it after a reported failure or a
 * stall. It starts the scene load once ResourceSwitcher.bDownLoadAssetBundleOnceOnce becomes true.
 */
using UnityEngine;
using ResourceLib;

public class CLoadingUI : CUI
{
	UISlider m_LoadingBar;
	/// <summary>
	/// Keeps asset-bundle mode from calling SetSceneLoad more than once.
	/// </summary>
	bool m_bAssetBundleLoad = false;

	/// <summary>
	/// Download progress from the previous 10-second check. If it matches on the next check, the
	/// download counts as stalled.
	/// </summary>
	float m_fPrevChekProgress = 0f;

	/// <summary>
	/// False means Update starts a patch download on the next frame.
	/// </summary>
	bool m_bPatch = false;

	/// <summary>
	/// Starting at -10 lets the first stall check run as soon as Time.time passes zero.
	/// </summary>
	float m_fPatchFailCheckTime = -10f;
	string m_strPrevChekFileName = string.Empty;
		
	void OnDestroy()
	{
		baseOnDestroy();
	}

	void Awake()
	{
		m_strThisScene = CDefine.strSceneLoading;
		
		CSingleton<CState>.Instance.GameState = CState.GAME_STATE.GAME_STATE_LOADING;
		CSingleton<CClient>.Instance.Init ();
		InitUI ();
		
		CSingleton<CGlobalUI>.Instance.fLoadingStartTime = Time.time;
	}

	// Use this for initialization
	void Start ()
	{
		CSingleton<CGlobalUI>.Instance.LoadingNumber (this);

		GameObject objLoadingUI = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/Loading_Panel"));
		AddDynamicUI( objLoadingUI.transform, "Anchor", string.Empty );

		m_LoadingBar = (UISlider)GetUI ("Loading_set_Progress_Bar");
		m_LoadingBar.sliderValue = 0.0f;

		CLoadingControl loadingControler = (CLoadingControl)CSingleton<CClient>.Instance.Control (CControl.EControlID.CI_LOADING_CONTROL);
		
		CSingleton<CGlobalUI>.Instance.strLoadingText = loadingControler.GetLoadingText();
		int nLoadingCode = loadingControler.GetLoadingCode();
		CSingleton<CGlobalUI>.Instance.strLoadingBG = loadingControler.GetLoadingBG();

		Texture2D backGroung = ResourceSwitcher.Load(CSingleton<CGlobalUI>.Instance.strLoadingBG, typeof(Texture2D)) as Texture2D;
		EditUITexture("Loading_set_bg", backGroung);

		CLanguageControl languageControler = (CLanguageControl)CSingleton<CClient>.Instance.Control (CControl.EControlID.CI_LANG_CONTROL);
				
		string strLoadingText = languageControler.GetText(nLoadingCode);
		
		// The language-table tip replaces the control's text only when it is non-empty.
		if( strLoadingText != string.Empty )
		{
			CSingleton<CGlobalUI>.Instance.strLoadingText = strLoadingText;
		}
		EditUILabelText("Loading_set_txt_hint", "[Tip] " + CSingleton<CGlobalUI>.Instance.strLoadingText);		
		
		CSingleton<CClient>.Instance.pUser.pUserInfo.GetMainPlayer().ClearHitCount();

		// In asset-bundle mode Update starts the scene load once the downloaded content is in place.
		if(ResourceSwitcher.eResourceMode != ResourceSwitcher.eMode.eAssetbundle)
		{
			SetSceneLoad();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		CSingleton<CClient>.Instance.Update ();

		UpdateUI();

		if(ResourceSwitcher.eResourceMode == ResourceSwitcher.eMode.eAssetbundle)
		{
			if( !m_bAssetBundleLoad && ResourceSwitcher.bDownLoadAssetBundleOnceOnce == true )
			{
				SetSceneLoad();
				m_bAssetBundleLoad = true;
			}
			
			if( m_bPatch == false )
			{
				m_bPatch = true;

				// Only scene names containing "stage_" start a download. For other scenes m_bPatch
				// stays true and no coroutine runs.
				if( CDefine.strSceneGamePlay.Contains("stage_") == true )
				{
					StartCoroutine( ResourceSwitcher.DownLoadAssetBundleOnce( ResourceSwitcher.GetSceneUpdateInfo(CDefine.strSceneGamePlay) ) );
				}
			}

			if( ResourceSwitcher.bDownLoadAssetBundleOnceOnce == false )
			{
				if( ResourceSwitcher.bPatchFailed == true )
				{
					// A reported failure clears all stall-check state and m_bPatch, so the next
					// frame starts a fresh download.
					ResourceSwitcher.bPatchFailed = false;
					StopAllCoroutines();
					m_bPatch = false;

					ResourceSwitcher.bDownLoadAssetBundleOnceOnce = false;
					m_fPatchFailCheckTime = -10f;
					m_fPrevChekProgress = 0f;
					m_strPrevChekFileName = string.Empty;
				}

				// Example: a check at t=20 records progress 0.4 on file X. If the check at t=30
				// still sees 0.4 on X, the download is stopped and restarted.
				if( m_fPatchFailCheckTime + 10.0f < Time.time )
				{
					m_fPatchFailCheckTime =Time.time ;

				 	// The empty-name test keeps the first snapshot from counting as a stall.
				 	if( m_strPrevChekFileName != string.Empty && m_fPrevChekProgress == ResourceSwitcher.fChekProgress 
						&& m_strPrevChekFileName == ResourceSwitcher.strChekFileName )
					{
						
						StopAllCoroutines();
						m_bPatch = false;
						
						ResourceSwitcher.bDownLoadAssetBundleOnceOnce = false;
						m_fPrevChekProgress = 0f;
						m_strPrevChekFileName = string.Empty;
					}
					else
					{
						m_fPrevChekProgress = ResourceSwitcher.fChekProgress ;
						m_strPrevChekFileName = ResourceSwitcher.strChekFileName;
					}	
				}
				
			}
		}
		

		if( async != null )
		{

			// From 0.8 upward the bar jumps to 1.0. Lower progress values are shown as they are.
			if( async.progress >= 0.8f )
			{
				m_LoadingBar.sliderValue = 1.0f;
			}
			else
			{
				m_LoadingBar.sliderValue = async.progress;
			}
			
			EditUILabelText("Loading_set_txt_loading", "Loading..." +  CDefine.FloorPoint(m_LoadingBar.sliderValue * 100.0f, 0f).ToString() );
		}
	}
	
	void SetSceneLoad()
	{
		// Passes the gameplay scene name and 0 to the LoadScene coroutine.
		StartCoroutine( LoadScene( CDefine.strSceneGamePlay, 0f ));
	}
}
