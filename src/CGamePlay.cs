/*
 * Owns the CGameMain instance and forwards Unity callbacks to it. Awake creates it. Start sets fog
 * from the graphics option, initialises play state, rebinds background shaders, calls Init and
 * then starts every manager's LoadFromFile as a coroutine. Update runs the managers only in the
 * play game state, and FixedUpdate drives the camera manager's LateUpdate. OnGUI draws a
 * full-screen overlay from textureBlack once loading is complete, lowering its alpha in fadeIn
 * mode and raising it in fadeOut mode. The first fadeIn pass also swaps the loading panel for the
 * play UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
//데이터 로딩
public class CGamePlay : MonoBehaviour
{	
	CGameMain m_pGameMain;

	public Texture2D textureBlack;

	/// <summary>
	/// Starting at 1.3, alpha needs about 0.3 s of decrease before it drops under 1; CGameMain
	/// waits for it to fall below zero before starting its clock.
	/// </summary>
	public float m_fAlpha = 1.3f;
	public enum e_BackColorMode
	{
		fadeIn = 0,
		fadeOut,
		end,
	}

	/// <summary>
	/// Stays fadeIn, value 0, until BackTextureColor sets another mode.
	/// </summary>
	e_BackColorMode m_eBackColorMode;
	
	/// <summary>
	/// Set at the start of OnDestroy, before the managers are torn down.
	/// </summary>
	bool m_bOnDestroyManager;

	public float fAlpha
	{
		get{ return m_fAlpha;}
	}
	
	public CManager Manager( CManager.EManagerID eManagerID )
	{
		// Returns null until Awake creates the game main, and again after OnDestroy.
		if ( !IsInit() ) 
		{
			return null;
		}
		return m_pGameMain.Manager( eManagerID );
	}
	
	public bool IsInit()
	{
		if ( m_pGameMain == null )
		{
			return false;
		}
		
		return true;
	}

	public bool GetOnDestroyManager()
	{
		return m_bOnDestroyManager;
	}
	
	void OnDestroy()
	{
		m_bOnDestroyManager = true;
		if ( m_pGameMain != null )
		{
			m_pGameMain.OnDestroy();
			m_pGameMain = null;
		}
	}
	
	void Awake()
	{
		m_pGameMain = new CGameMain( CManager.EManagerID.MI_GAME_MAIN, 0.000f );		
	}
	
	void Start()
	{
		COptionControl pOptionControl = (COptionControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_OPTION_CONTROL );
		switch ( pOptionControl.eGraphic )
		{
			case COptionControl.E_GRAPHIC.GRAPHIC_HIGH:
				RenderSettings.fog = true;
				break;
			case COptionControl.E_GRAPHIC.GRAPHIC_NORMAL:
			case COptionControl.E_GRAPHIC.GRAPHIC_LOW:
				RenderSettings.fog = false;
				break;
		}
				
		CSingleton<CState>.Instance.InitGamePlayState();
		
		SetBackGroundShader();
        // Init runs before the coroutines start, so every manager is initialised before any
        // LoadFromFile begins.
        m_pGameMain.Init();
		LoadFromFileManager();
	}
	
	public float TEST_VALUE1 = 0.000f;
	public float TEST_VALUE2 = 0;
	public float TEST_VALUE3 = 0;
	public float TEST_VALUE4 = 0;
	public float TEST_VALUE5 = 0;
	public float TEST_VALUE6 = 0;
	public float TEST_VALUE7 = 0;
	public float TEST_VALUE8 = 0;
	public float TEST_VALUE9 = 0;

	public float TEST_VALUE10 = 0;
	public float TEST_VALUE11 = 0;
	public float TEST_VALUE12 = 0;
	public float TEST_VALUE13 = 0;
	public float TEST_VALUE14 = 0;
	public float TEST_VALUE15 = 0;
	public float TEST_VALUE16 = 0;
	public float TEST_VALUE17 = 0;
	public float TEST_VALUE18 = 0;
	public float TEST_VALUE19 = 0;

	public float TEST_VALUE20 = 0;
	public float TEST_VALUE21 = 0;
	public float TEST_VALUE22 = 0;
	public float TEST_VALUE23 = 0;
	public float TEST_VALUE24 = 0;
	public float TEST_VALUE25 = 0;
	public float TEST_VALUE26 = 0;
	public float TEST_VALUE27 = 0;
	public float TEST_VALUE28 = 0;
	public float TEST_VALUE29 = 0;
	public float TEST_VALUE30 = 0;

	void SetBackGroundShader()
	{
		GameObject BackGround = GameObject.Find("BackGround");
		// The true argument includes inactive children.
		Renderer[] rendererArray = BackGround.GetComponentsInChildren<Renderer>(true);
		foreach (Renderer renderer in rendererArray)
		{
			foreach (Material m in renderer.materials)
			{
				string shaderName = m.shader.name;
				// Each material's shader is looked up again by its own name and reassigned; a name
				// that cannot be resolved keeps the old shader and only logs a warning.
				Shader newShader = Shader.Find(shaderName);
				if (newShader != null)
				{
					m.shader = newShader;
				}
				else
				{
					Debug.LogWarning("unable to refresh shader: " + shaderName + " in material " + m.name);
				}
			}
		}
	}

	
	void LoadFromFileManager()
	{
		CGameMain pGameMain = (CGameMain)Manager( CManager.EManagerID.MI_GAME_MAIN );
		// The loop starts at 0, so CGameMain's own LoadFromFile also runs and supplies one of the
		// completion reports.
		for ( int i = 0; i < pGameMain.lstManager.Count; i++ )
		{		
			StartCoroutine( pGameMain.lstManager[i].LoadFromFile() );
		}
	}
	
	void Update()
	{		       
        if (CSingleton<CState>.Instance.GameState == CState.GAME_STATE.GAME_STATE_PLAY &&m_pGameMain != null)
		{
			m_pGameMain.Update();
        }
	}

	void FixedUpdate()
	{
		// FixedUpdate runs on the fixed timestep, so the camera steps at that rate and not once
		// per rendered frame.
		CCameraManager pCameraManager = (CCameraManager)Manager( CManager.EManagerID.MI_CAMERA_MANAGER );
		pCameraManager.LateUpdate();
	}

	void LateUpdate()
	{				
	
	}
	
	void OnBecameVisible()
	{
	}
	
	void OnBecameInvisible()
	{
	}
	
	public bool bLoadingPanel = false;
	void OnGUI()
	{
		if ( m_pGameMain == null )
		{
			return;
		}
		
		// Nothing is drawn until every manager has reported, and not until 3 s after the loading
		// start time held by CGlobalUI.
		if ( m_pGameMain.IsManagerLoadComplete() )
		{
			if (Time.time < ((CGlobalUI)CSingleton<CGlobalUI>.Instance).fLoadingStartTime + 3)
			{
				return;
			}
			
			CUIManager pUIManager = ( CUIManager )Manager( CManager.EManagerID.MI_UI_MANAGER );
			
			if ( m_eBackColorMode == e_BackColorMode.fadeIn )
			{
				// Alpha keeps falling past zero; only values above zero are drawn, and CGameMain
				// treats the negative value as the end of the fade.
				m_fAlpha -= Time.deltaTime;
				
				// Because of bLoadingPanel, this swap runs only once: the loading panel is
				// removed, two play UI sets are activated, and the tutorial check is scheduled for
				// 0.5 s later.
				if ( !bLoadingPanel)
				{
					pUIManager.pGamePlayUI.RemoveDynamicUI("Loading_Panel(Clone)");
					pUIManager.pGamePlayUI.ActiveUI("play_base_set(Clone)", true, false);
					pUIManager.pGamePlayUI.ActiveUI("play_stick_set(Clone)", true, false);
					StartCoroutine(CheckTutorialEvent( 0.5f ));
					bLoadingPanel = true;
				}
			}
			else if ( m_eBackColorMode == e_BackColorMode.fadeOut )
			{
				// Black or white rises to full opacity, and any other color stops rising at 0.6
				// for a partial tint.
				if ( m_colorBack == Color.black || m_colorBack == Color.white )
				{
					if ( m_fAlpha < 1 )
					{
						m_fAlpha += Time.deltaTime;
					}
				}
				else
				{
					if ( m_fAlpha < 0.6f )
					{
						m_fAlpha += Time.deltaTime;
					}
				}
					
			}
						

			if ( m_fAlpha > 0 )
			{	
				// The GUI color is saved and restored, so only this texture is drawn with the fade
				// alpha.
				Color temp = GUI.color;
				
				Color color = temp;				
				color.a = m_fAlpha;	
				
				GUI.color = color;
				GUI.DrawTexture( new Rect( 0, 0, Screen.width, Screen.height ), textureBlack );
				GUI.color = temp;
			}
		}		
	}
	
	Color m_colorBack;
	
	public void BackTextureColor( Color color, e_BackColorMode eBackColorMode )
	{	
		m_colorBack = color;
		// Fills the whole texture with one color and applies the change with Apply here.
		Color[] temp = new Color[textureBlack.width * textureBlack.height];
	
		// The overlay texture itself holds the color, so OnGUI only needs to vary its alpha.
		for ( int i = 0; i < temp.Length; i++ )
		{
			temp[i] = color;
		}			
		
		textureBlack.SetPixels( 0, 0, textureBlack.width, textureBlack.height, temp );
		textureBlack.Apply();
		
		m_eBackColorMode = eBackColorMode;
		
		// fadeIn restarts from 1.3 and fadeOut from 0, while end leaves alpha unchanged.
		switch ( eBackColorMode )
		{
		case e_BackColorMode.fadeIn: 
			m_fAlpha = 1.3f;
			break;
		case e_BackColorMode.fadeOut:
			m_fAlpha = 0;
			break;
		}
	}

	IEnumerator CheckTutorialEvent(float fDelay)
	{
		// Waits fDelay seconds, 0.5 when called from OnGUI, before asking the tutorial control to
		// check its events.
		yield return new WaitForSeconds(fDelay);
		
		CTutorialControl pTutorialControl = (CTutorialControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_TUTORIAL_CONTROL );
		pTutorialControl.CheckTutorialEvent();
	}
}
