/*
 * Plays the ending roll for the chosen difficulty. Start picks the ending text, schedules the text
 * and staff labels to move up with a fade, and records where the staff label stops. Update watches
 * that position so it loads the title scene once, and a touch either toggles fast-forward or,
 * after the roll ends, goes to the title.
 */
using UnityEngine;

public class CEndingUI : CUI {
	
	float m_fStaffEndPos;
	/// <summary>
	/// Set once the staff roll reaches its end, so the title load starts only once.
	/// </summary>
	bool bRewardNext = false;
	void OnDestroy ()
	{
		baseOnDestroy ();
	}
	
	void Awake ()
	{
		m_strThisScene = CDefine.strSceneEnding;
		CSingleton<CClient>.Instance.Init ();
		
		InitUI();
		Init3DUI();
	}
	
	void Start ()
	{
		CLanguageControl pLang = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		
		
		if(CSingleton<CGlobalUI>.Instance.eDifficult == CGlobalUI.E_DIFFICULT.normal)
		{
			EditUILabelText("txt_ending",pLang.GetText(10000136));
		}
		else if(CSingleton<CGlobalUI>.Instance.eDifficult == CGlobalUI.E_DIFFICULT.hard)
		{
			ActiveUI ("main_bg_prejya",false,true);
			EditUILabelText("txt_ending",pLang.GetText(10000137));			
		}
		else if(CSingleton<CGlobalUI>.Instance.eDifficult == CGlobalUI.E_DIFFICULT.hell)
		{
			ActiveUI ("main_bg_prejya",false,true);
			EditUILabelText("txt_ending",pLang.GetText(10000211));			
		}
		
		UILabel pLabelMain = (UILabel)GetUI ("txt_ending");
		UILabel pLabelStaff = (UILabel)GetUI ("txt_staff");
		
		// Each label travels its own height plus the screen height. Timing values scale at 0.04
		// per unit of main label height, so a 1000-tall main label gives 40, and the staff label's
		// first timing value is that plus 1.
		float fMainEndLine = pLabelMain.height + CDefine.v2Resolution.y;
		float fStaffEndLine = pLabelStaff.height + CDefine.v2Resolution.y;
		
		AddMovingUI("txt_ending",0.5f,pLabelMain.height*0.04f,CUI.E_MOVING_UI_POSITION.E_TOP_CENTER,fMainEndLine);
		AddFadeUI("txt_ending",pLabelMain.height*0.04f,1.0f);			
		AddMovingUI("txt_staff",pLabelMain.height*0.04f + 1.0f,pLabelStaff.height*0.04f,CUI.E_MOVING_UI_POSITION.E_TOP_CENTER,fStaffEndLine);			
		
		m_fStaffEndPos = GetLocalPosition ("txt_staff").y + fStaffEndLine;		
	}
	
	// Update is called once per frame
	void Update ()
	{
		CSingleton<CClient>.Instance.Update();
		
		UpdateUI ();
		if(GetUI ("txt_staff") != null && bRewardNext == false)
		{
			if(GetUI ("txt_staff").transform.localPosition.y >= m_fStaffEndPos)
			{
				bRewardNext = true;
				Time.timeScale = 1.0f;
				StartCoroutine(LoadScene(CDefine.strSceneTitle,5.0f));
			}
		}
		
		if(CSingleton<CInput>.Instance.Touch)
		{
			if(GetUI ("txt_staff") != null)
			{
				if(GetUI ("txt_staff").transform.localPosition.y < m_fStaffEndPos)
				{
					// Any speed below 4 jumps to 4, and 4 or more drops back to 1, so each touch
					// toggles the speed.
					if(Time.timeScale < 4.0f)
					{
						Time.timeScale = 4.0f;
					}
					else
					{
						Time.timeScale = 1.0f;
					}
				}
				else
				{
					Time.timeScale = 1.0f;
					EH_btn_GoTitle();
				}
			}
		}
	}

	void EH_btn_skip ()
	{
		Time.timeScale = 1.0f;
		EH_btn_GoTitle();
	}
	
}
