using UnityEngine;

/// <summary> 타이틀 화면: 테이블과 저장 파일이 읽히면 터치(클릭, 조이패드 확인) 한 번으로 메인으로 간다. </summary>
public class CTitleUI : CUI
{
	void OnDestroy()
	{
		baseOnDestroy();
	}

	void Awake()
	{
		m_strThisScene = CDefine.strSceneTitle;
		CSingleton<CState>.Instance.GameState = CState.GAME_STATE.GAME_STATS_TITLE;
		CSingleton<CClient>.Instance.Init();
		InitUI();
	}

	void Start()
	{
		// 화면 전체를 덮는 버튼: NGUI 클릭과 조이패드 선택이 이리로 온다.
		EditButtonLinkScript("Btt_title_start", this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_title_start", "EH_btn_TitleStart", UIButtonMessage.Trigger.OnClick);
	}

	void Update()
	{
		CSingleton<CClient>.Instance.Update();

		UpdateUI();

		if (CSingleton<CInput>.Instance.Touch == true)
		{
			EH_btn_TitleStart();
		}

		if (Input.GetKeyDown(KeyCode.Escape) == true)
		{
			EscProcess();
		}
	}

	/// <summary> 기본 설정, 모든 테이블, 저장 파일이 읽혔는지 (새 유저는 저장 파일 없이 LoadFile이 끝난다) </summary>
	private bool IsLoadComplete()
	{
		return CSingleton<CClient>.Instance.IsLoadDefaultSettingComplete()
			&& CSingleton<CClient>.Instance.IsControlLoadComplete()
			&& CSingleton<CClient>.Instance.IsFileLoadComplete();
	}

	private void EH_btn_TitleStart()
	{
		// 팝업이 떠 있거나 아직 읽는 중이면 무시한다.
		if (IsLoadComplete() == false || RestPopupUI() == true || GetActiveUI("popup_quit_Panel") == true)
		{
			return;
		}

		StartCoroutine(LoadScene(CDefine.strSceneMain));
	}

	public void EscProcess()
	{
		if (ExistProcessEscape() == false)
		{
			OpenQuitPopup();
		}
	}
}
