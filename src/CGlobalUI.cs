/*
 * Holds plain UI state fields (previous scene, selected zone and map, difficulty, loading
 * settings, shop tab, login flags) and offers helpers that build UI through a CUI instance. The
 * popup helpers instantiate a prefab from ResourceSwitcher, attach it under "Anchor" with a fixed
 * 9999 suffix, and wire its labels and buttons by name, so each popup kind exists at most once per
 * CUI. The static unit builders create or reuse character models and wrap them in a CUnit with a
 * CVisual, shadow, animator and NavMeshAgent. They name user models "<lUserSeq>c<index>", the
 * pattern DeleteMakeUserUnit later searches for. TryPopupFailYesOrNo reads the main player's shot
 * statistics and the selected map from the CClient singleton to pick one of four failure popups.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;


/// <summary>
/// The public fields are plain state with no validation; the only state the methods themselves
/// advance is the effect counter m_iAddSelectCardEffect.
/// </summary>
public class CGlobalUI
{
	#region variable
	#region property
	public string strPrevScene
	{
		get
		{
			return m_strPrevScene;
		}
		set
		{
			m_strPrevScene = value;
		}
	}
	public ushort usSelectZone
	{
		get
		{
			return m_usSelectZone;
		}
		set
		{
			m_usSelectZone = value;
		}
	}
	public int iSelectMap
	{
		get
		{
			return m_iSelectMap;
		}
		set
		{
			m_iSelectMap = value;
		}
	}
	#endregion
	/// <summary>
	/// Starts as an empty string, so reads return a non-null value until a caller assigns null.
	/// </summary>
	string m_strPrevScene = string.Empty;

	/// <summary>
	/// Passed as the AddDynamicUI suffix and incremented after each created effect, so successive
	/// effects get suffixes 0, 1, 2 and so on; it is never reset.
	/// </summary>
	private int m_iAddSelectCardEffect;
	private ushort m_usSelectZone;
	private int m_iSelectMap;

	public enum E_DIFFICULT
	{
		normal,
		hard,
		hell,
	}
	public E_DIFFICULT eDifficult;
	public bool bStartedMapSelect;
	public bool bLoginComment;
	public bool bLoginWeekComment = true;
	public bool bLoginDayRefreshAchieve;
	public float fRotationComment;

	public bool bShowAttentionPanelToday;			// 패킷패 경고 튜토리얼은 한번만 보여주기
	public bool bShowCloudMigratePanelToday;		// 클라우드 마이그레이션 된 사람은 한번만 보여주기

	public bool bSelectMissionLoad;
	public int iSelectMissionLoadNextCharacterPositionMapIndex;

	public string strLoadingBG = string.Empty;
	public string strLoadingText = string.Empty;
	public int iLoadingCode;
	public bool bReDrawCharacter = true;
	public bool bReDrawCharacterPosition;
	public float fLoadingStartTime;

	public enum e_ShopTab
	{
		none,
		gacha,
		bow,
		armor,
		cash,
		gold,
		life,
		ring,
		etc,
	}
	public e_ShopTab eShopTab;
	#region temp
	public string m_strThisScene = string.Empty;
	/// <summary>
	/// The property below exposes this same dictionary without a setter, so callers can change its
	/// entries but cannot replace the instance.
	/// </summary>
	private Dictionary<int, int> m_dicHuntMonster = new Dictionary<int, int>();
	public Dictionary<int, int> dicHuntMonster
	{ get { return m_dicHuntMonster; } }
	public List<string> lstAlarmMessage = new List<string>();
	public bool bDissconnectionApp;

	public double dPlayTime;

	public bool bKitkat_ArtRuntime;
	#endregion
	#endregion

	#region method
	#region UI
	/// <summary>
	/// Shows a message-only popup. If a UI named popup_set_empty(Clone)9999 is already registered,
	/// the call does nothing and strMessage is dropped.
	/// </summary>
	public void NGUIPopupSetEmpty(string strMessage, CUI pUI)
	{
		// The name checked below and the child names used after AddDynamicUI all end in this
		// suffix, e.g. txt_popup_set_empty_contents9999.
		int iIndex = 9999;

		string strName = "popup_set_empty(Clone)" + iIndex;
		if (pUI.GetUI(strName) == null)
		{
			GameObject goPopup = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_set_empty"));
			pUI.AddDynamicUI(goPopup.transform, "Anchor", iIndex.ToString());
			pUI.EditUILabelText("txt_popup_set_empty_contents"+iIndex, strMessage);
			// Registering under strName is what lets the GetUI check find this popup on the next
			// call.
			pUI.AddPopupUI(strName);
		}
	}
	/// <summary>
	/// Single-button variant: the OK button carries ob as its data and calls strFunc on pUI itself.
	/// The name is returned whether or not a new popup was made, so the caller can refer to an
	/// already open one.
	/// </summary>
	public string NGUIPopupSetOk(string strMessage, object ob, string strFunc, CUI pUI)
	{
		int iIndex = 9999;

		string strName = "popup_set_ok(Clone)" + iIndex;
		if (pUI.GetUI(strName) == null)
		{
			GameObject goPopup = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_set_ok"));
			pUI.AddDynamicUI(goPopup.transform, "Anchor", iIndex.ToString());
			pUI.EditUILabelText("txt_popup_set_ok_contents"+iIndex, strMessage);
			// Data, target script and function name are set separately for the OnClick trigger,
			// all on the same 9999-suffixed button name.
			pUI.SetUIData("Btt_popup_set_ok"+iIndex, ob, UIButtonMessage.Trigger.OnClick);
			pUI.EditButtonLinkScript("Btt_popup_set_ok"+iIndex, pUI, UIButtonMessage.Trigger.OnClick);
			pUI.EditButtonLinkFunction("Btt_popup_set_ok" + iIndex, strFunc, UIButtonMessage.Trigger.OnClick);
			pUI.AddPopupUI(strName);
		}
		return strName;
	}
	/// <summary>
	/// Two-button variant: both buttons receive the same ob, but OK calls strFunc on linkOK and No
	/// calls strFuncCancel on linkNO, so the handlers can live on MonoBehaviours other than pUI.
	/// </summary>
	public string NGUIPopupSetOkNo(string strMessage, object ob, string strFunc, string strFuncCancel, MonoBehaviour linkOK, MonoBehaviour linkNO, CUI pUI)
	{
		int iIndex = 9999;

		string strName = "popup_set_ok_no(Clone)" + iIndex;
		if (pUI.GetUI(strName) == null)
		{
			GameObject goPopup = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_set_ok_no"));
			pUI.AddDynamicUI(goPopup.transform, "Anchor", iIndex.ToString());
			pUI.EditUILabelText("txt_popup_set_ok_no_contents" + iIndex, strMessage);

			pUI.SetUIData("Btt_popup_set_ok_no_ok" + iIndex, ob, UIButtonMessage.Trigger.OnClick);
			pUI.EditButtonLinkScript("Btt_popup_set_ok_no_ok" + iIndex, linkOK, UIButtonMessage.Trigger.OnClick);
			pUI.EditButtonLinkFunction("Btt_popup_set_ok_no_ok" + iIndex, strFunc, UIButtonMessage.Trigger.OnClick);

			pUI.SetUIData("Btt_popup_set_ok_no_no" + iIndex, ob, UIButtonMessage.Trigger.OnClick);
			pUI.EditButtonLinkScript("Btt_popup_set_ok_no_no" + iIndex, linkNO, UIButtonMessage.Trigger.OnClick);
			pUI.EditButtonLinkFunction("Btt_popup_set_ok_no_no" + iIndex, strFuncCancel, UIButtonMessage.Trigger.OnClick);

			pUI.AddPopupUI(strName);
		}
		return strName;
	}
	#endregion

	#region start
	public void LoadingNumber(CUI pUI)
	{
	}
	/// <summary>
	/// Fills the main screen header from the CClient singleton user: gold and cash go through
	/// InsertComma, the name is shown as is, then come the main player's HP, attack and defence.
	/// </summary>
	public void SetMainUI(CUI pUI)
	{
		pUI.EditUILabelText("gold_count", pUI.InsertComma(CSingleton<CClient>.Instance.pUser.pUserInfo.iGold.ToString()));
		pUI.EditUILabelText("ruby_count", pUI.InsertComma(CSingleton<CClient>.Instance.pUser.pUserInfo.iCash.ToString()));
		pUI.EditUILabelText("txt_player_name", CSingleton<CClient>.Instance.pUser.pUserInfo.strName);

		// Runs before the three stat labels, so they read the main player's values after
		// ResetStatsPoint.
		CSingleton<CClient>.Instance.pUser.pUserInfo.ResetStatsPoint();

		// Each stat is passed through CDefine.FloorPoint before it is turned into text and given
		// commas.
		pUI.EditUILabelText("txt_player_HP_num", pUI.InsertComma(CDefine.FloorPoint(CSingleton<CClient>.Instance.pUser.pUserInfo.GetMainPlayer().fMaxHP).ToString()));
		pUI.EditUILabelText("txt_player_ATT_num", pUI.InsertComma(CDefine.FloorPoint(CSingleton<CClient>.Instance.pUser.pUserInfo.GetMainPlayer().fAttack).ToString()));
		pUI.EditUILabelText("txt_player_DEF_num", pUI.InsertComma(CDefine.FloorPoint(CSingleton<CClient>.Instance.pUser.pUserInfo.GetMainPlayer().fDeffence).ToString()));
	}
	/// <summary>
	/// Spawns the card-select effect either at the UI element named strName or, when strName is
	/// null, at data's position; in that case data must be a GameObject or the cast throws
	/// InvalidCastException. A null data returns before anything is created, even when strName is
	/// given.
	/// </summary>
	public void AddSelectCardEffect(CUI pUI, object data, string strName = null)
	{
		if (data == null)
			return;

		GameObject goEffect = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/FX/Fx_card_select", typeof(GameObject)));

		// When FX sound is off, every AudioSource in the effect, including those on inactive
		// children, is muted before the effect is attached.
		COptionControl co = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
		if (false == co.GetFXSoundOn())
		{
			Component[] MuteComponenet = goEffect.GetComponentsInChildren(typeof(AudioSource), true);
			if (MuteComponenet.Length > 0)
			{
				for (int i = 0; i < MuteComponenet.Length; i++)
				{
					AudioSource UIAudio = (AudioSource)MuteComponenet[i];
					UIAudio.mute = true;
				}
			}
		}

		// The effect is attached first so it has its UI parent; then the world position is copied
		// and only the local z is forced to -400, which keeps x and y on the target.
		pUI.AddDynamicUI(goEffect.transform, "Anchor", m_iAddSelectCardEffect.ToString());
		if (strName != null)
		{
			Vector3 position = pUI.GetGlobalPosition(strName);
			goEffect.transform.position = position;
			position = goEffect.transform.localPosition;
			position.z = -400f;
			goEffect.transform.localPosition = position;
		}
		else
		{
			Vector3 position = ((GameObject)data).transform.position;
			goEffect.transform.position = position;
			position = goEffect.transform.localPosition;
			position.z = -400f;
			goEffect.transform.localPosition = position;
		}
		// A CDelayDestroy component is added to every effect, and the counter is advanced only
		// after the effect is fully set up.
		goEffect.AddComponent(typeof(CDelayDestroy));
		m_iAddSelectCardEffect++;
	}
	/// <summary>
	/// Builds a display monster CUnit from card data. It instantiates strModelFile at the origin,
	/// fills a new CMonsterInfo through CCardControl.FillCard, wires a CVisual, applies texture
	/// overrides, adds a shadow child and starts the animator.
	/// </summary>
	public static CUnit MakeNpcUnit(CUI pUI, stCardInfo sCardInfo, Vector3 v3Position, float fScale = 1f, bool bLayer = true, bool bForce = false)
	{
		GameObject goMonster = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load(sCardInfo.strModelFile, typeof(GameObject)), Vector3.zero, Quaternion.identity);
		// A Y rotation of -170 degrees; user units use -180.
		pUI.SetLocalRotation(goMonster.name, new Vector3(0f, -170f, 0f), goMonster);

		CCardControl cardControl = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);
		CMonsterInfo monInfo = new CMonsterInfo();
		cardControl.FillCard(0, sCardInfo, monInfo);
				
		GameObject goMonShadow = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/FX/FX_blackshadow"));

		CUnit unitMon = new CUnit();
		unitMon.iIndex = sCardInfo.iIndex;
		// lUserSeq is set to the card index, because NPC units have no user sequence of their own.
		unitMon.lUserSeq = unitMon.iIndex;
		unitMon.eUnitType = CUnit.e_UnitType.monster;
		unitMon.pUnitInfo = monInfo;
		unitMon.InitUnit(true);
		unitMon.pVisual = new CVisual();
		unitMon.pVisual.pGameObject = goMonster;
		unitMon.pVisual.Init(sCardInfo.strModelFile, true, false);

		// First texture pass: textures that Init left in pVisual.dicTexturePart are applied per
		// renderer by material index, then the dictionary is cleared whether or not any renderer
		// matched.
		if (unitMon.pVisual.dicTexturePart != null)
		{
			if (unitMon.pVisual.lstRenderer != null)
			{
				Renderer r = null;
				for (int k = 0; k < unitMon.pVisual.lstRenderer.Count; k++)
				{
					r = unitMon.pVisual.lstRenderer[k];
					if (r == null)
						continue;

					if (unitMon.pVisual.dicTexturePart.ContainsKey(r.name))
					{
						string strRendererName = r.name;
						if (r.materials != null)
						{
							Texture texture = null;
							for (int i = 0; i < r.materials.Length; i++)
							{
								// Material i takes entry i of the renderer's list, and null
								// textures are skipped.
								if (i < unitMon.pVisual.dicTexturePart[strRendererName].Count)
									texture = unitMon.pVisual.dicTexturePart[strRendererName][i];

								if (texture == null)
									continue;

								r.materials[i].SetTexture("_MainTex", texture);
							}
						}
					}
				}
			}
			unitMon.pVisual.dicTexturePart.Clear();
		}

		// Second pass: texture paths from the unit's sCardInfo are loaded and set as _MainTex, and
		// each replaced material's previous texture is saved in a new pVisual.dicTexturePart under
		// the renderer name.
		if (unitMon.pVisual.lstRenderer != null)
		{
			stCardInfo sCardInfoNpc = unitMon.sCardInfo;
			if (sCardInfoNpc.dicTexturePart != null)
			{
				unitMon.pVisual.dicTexturePart = new Dictionary<string, List<Texture>>();

				Renderer r = null;
				for (int k = 0; k < unitMon.pVisual.lstRenderer.Count; k++)
				{
					r = unitMon.pVisual.lstRenderer[k];
					if (r == null)
						continue;

					// The shadow and goldcoin renderers keep their own textures.
					if (r.name == "FX_blackshadow")
						continue;

					if (r.name == "goldcoin")
						continue;


					stCardInfo sCardInfoRenderer = unitMon.sCardInfo;
					if (sCardInfoRenderer.dicTexturePart.ContainsKey(r.name))
					{
						string strRendererName = r.name;
						for (int i = 0; i < r.materials.Length; i++)
						{
							string strTexPath = string.Empty;
							if (i < (unitMon.sCardInfo.dicTexturePart[strRendererName]).Count)
								strTexPath = unitMon.sCardInfo.dicTexturePart[strRendererName][i];

							// An index past the path list, or an empty path, leaves that material
							// unchanged; e.g. a renderer with 3 materials and 2 paths changes only
							// materials 0 and 1.
							if (strTexPath == string.Empty)
								continue;

							Texture2D texture2DNew = (Texture2D)ResourceSwitcher.Load(strTexPath, typeof(Texture2D));
							if (texture2DNew != null)
							{
								if (!unitMon.pVisual.dicTexturePart.ContainsKey(strRendererName))
									unitMon.pVisual.dicTexturePart.Add(strRendererName, new List<Texture>());

								// The original is saved only while the list is shorter than i + 1,
								// and Add appends it at the end. With paths for materials 0 and 2
								// only, material 2's original therefore lands at position 1.
								if (unitMon.pVisual.dicTexturePart[strRendererName].Count <= i)
									unitMon.pVisual.dicTexturePart[strRendererName].Add(r.materials[i].GetTexture("_MainTex"));

								r.materials[i].SetTexture("_MainTex", texture2DNew);
							}
						}
					}
				}
			}
		}

		// The shadow becomes a child of the model at local offset (0, -1.05, 0). CDefine.v3Temp is
		// a shared static scratch vector, so all three components are set right before each use.
		unitMon.pObjectShadowVisual = new CVisual();
		unitMon.pObjectShadowVisual.pGameObject = goMonShadow;
		unitMon.pObjectShadowVisual.pTransform = goMonShadow.transform;
		goMonShadow.transform.parent = goMonster.transform;
		CDefine.v3Temp.x = CDefine.v3Temp.z = 0f;
		CDefine.v3Temp.y = -1.05f;
		pUI.SetLocalPosition(goMonShadow.name, CDefine.v3Temp, goMonShadow);

		pUI.SetLocalScale(goMonster.name, new Vector3(fScale, fScale, fScale), goMonster);

		unitMon.pAnimatorController = goMonster.GetComponentInChildren<CAnimatorMonster>();
		unitMon.GetAnimatorMonster().SetUnit(unitMon);
		Quaternion qRotation = Quaternion.identity;

		// v3Position is not applied to the transform here; it is recorded on pMonsterInfo, with
		// bCreatePosition and an identity rotation, before AnimatorMonsterStart runs.
		unitMon.pMonsterInfo.bCreatePosition = true;
		unitMon.pMonsterInfo.v3CreatePosition = v3Position;
		unitMon.pMonsterInfo.v3CreateRotation = qRotation.eulerAngles;

		unitMon.AnimatorMonsterStart();
		// Unlike user units, the NPC's NavMeshAgent is left enabled.
		unitMon.pNavMeshAgent = goMonster.GetComponentInChildren<NavMeshAgent>();
		unitMon.pNavMeshAgent.enabled = true;
		unitMon.bAnimatorLoaded = true;

		return unitMon;
	}
	#endregion
	#region npc
	/// <summary>
	/// Builds a user unit for a given character index and model path. The GameObject is named
	/// lUserSeq + "c" + iCharacter + strModel, e.g. user 12, character 3 and model M give "12c3M".
	/// An existing object with that name is reused instead of instantiating a new one.
	/// </summary>
	public static CUnit MakeUserUnit(CUI pUI, CUser pUser, Vector3 v3Position, string strModel, int iCharacter, float fScale = 1f)
    {
		string objectName = strModel;
		GameObject goPlayer = null;
		goPlayer = GameObject.Find(pUser.lUserSeq + "c" + iCharacter + objectName);
		if (goPlayer == null)
		{
			goPlayer = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load(objectName, typeof(GameObject)), Vector3.zero, Quaternion.identity);
		}
		goPlayer.name = pUser.lUserSeq + "c" + iCharacter + objectName;
		pUI.SetLocalPosition(goPlayer.name, v3Position, goPlayer);
		// The name contains the model path here, so models whose path contains "slime" are scaled
		// to 85 percent, e.g. fScale 1 becomes 0.85.
		if (goPlayer.name.Contains("slime"))
		{
			pUI.SetLocalScale(goPlayer.name, fScale * 0.85f, goPlayer);
		}
		else
		{
			pUI.SetLocalScale(goPlayer.name, fScale, goPlayer);
		}
		pUI.SetLocalRotation(goPlayer.name, new Vector3(0f, -180f, 0f), goPlayer);
		// All renderers are enabled first. Then the first child renderer named arrow, inactive
		// ones included, is disabled, and the loop stops there.
		pUI.RendererEnableUI(string.Empty, true, goPlayer);

		Renderer[] lstRenderers = goPlayer.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < lstRenderers.Length; ++i)
        {
            if (lstRenderers[i] == null) continue;
            if (lstRenderers[i].name == "arrow")
            {
                pUI.RendererEnableUI("arrow", false, lstRenderers[i].gameObject);
                break;
            }
        }

		CUnit unitPlayer = new CUnit();
		unitPlayer.eUnitType = CUnit.e_UnitType.user;
		// Stats come from the chosen character's main player, or from the user's main player when
		// GetCharacter returns null.
		CCharacter character = pUser.pUserInfo.GetCharacter(iCharacter);
		if (character != null)
		{
			unitPlayer.pUnitInfo = character.GetMainPlayer();
		}
		else
		{
			unitPlayer.pUnitInfo = pUser.pUserInfo.GetMainPlayer();
		}
		unitPlayer.lUserSeq = pUser.lUserSeq;
		unitPlayer.InitUnit(true);
		unitPlayer.pVisual = new CVisual();
		unitPlayer.pVisual.pGameObject = goPlayer;
		unitPlayer.pVisual.Init(objectName, true, false);

		unitPlayer.pAnimatorController = goPlayer.GetComponentInChildren<CAnimatorUser>();
		unitPlayer.GetAnimatorUser().SetUnit(unitPlayer);
		// Collision is initialised and then fully disabled, and the NavMeshAgent is turned off, so
		// this unit neither collides nor path-finds; bAnimatorLoaded is set true on every path.
		unitPlayer.InitCollision();
		unitPlayer.EnableAllCollision(false);

		NavMeshAgent navMesh = goPlayer.GetComponentInChildren<NavMeshAgent>();
		navMesh.enabled = false;

		unitPlayer.bAnimatorLoaded = true;

		return unitPlayer;
    }

    /// <summary>
    /// Builds the unit for the user's current character. It first looks for an object named
    /// lUserSeq + "c" + iCharacterIndex, otherwise the first CAnimatorUser under the UI root,
    /// inactive ones included. A new model is instantiated only when neither exists or bForce is
    /// true.
    /// </summary>
    public static CUnit MakeUserUnit(CUI pUI, CUser pUser, Vector3 v3Position, float fScale = 1f, bool bForce = false)
	{
		if (pUser.lUserSeq.ToString().Length < 1)
			return null;
		GameObject goPlayer = null;
		bool bFind = false;
		CAnimatorUser[] components = null;
		goPlayer = GameObject.Find(pUser.lUserSeq + "c" + pUser.pUserInfo.iCharacterIndex);
		if (goPlayer != null)//1.自己的prefabs有在用了，
		{
			bFind = true;
		}
		else
		{
			//傳送門回來
			components = pUI.m_goUIRoot.transform.GetComponentsInChildren<CAnimatorUser>(true);
			if (components != null && components.Length > 0)
			{
				goPlayer = components[0].gameObject;
				bFind = true;
			}
		}
		// The default model path, kept when btCharacterSkin is not a valid index into the
		// character's lstModel; e.g. skin 2 with two models falls back to it.
		string objectName = "Prefabs/Player/van";
		float fShadowScale = 1f;
		// bForce creates a new model even when one was found; the found object is not touched
		// afterwards.
		if (bFind == false || bForce == true)//1.自己的prefabs沒有在用了，
		{
			CCharacterControl cc = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
			stCharacterInfo cdvv = cc.GetCharacterInfo(pUser.pUserInfo.iCharacterIndex);
			if (pUser.pUserInfo.btCharacterSkin < cdvv.lstModel.Count)
				objectName = cdvv.lstModel[pUser.pUserInfo.btCharacterSkin];
			fShadowScale = cdvv.fShadowScale;
			goPlayer = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load(objectName, typeof(GameObject)), Vector3.zero, Quaternion.identity);
			// The new model survives scene loads, so later calls can still find it by name.
			UnityEngine.Object.DontDestroyOnLoad(goPlayer);
			GameObject goMonShadow = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/FX/FX_blackshadow", typeof(GameObject)), Vector3.zero, Quaternion.identity);
			// The shadow goes under the object named dynamicUIShadow, not under the player, with
			// scale (fShadowScale, 1, fShadowScale) and local offset (0, -1, 0); it is created
			// only on this branch.
			GameObject goShadow = GameObject.Find("dynamicUIShadow");
			goMonShadow.transform.parent = goShadow.transform;
			CDefine.v3Temp.x = CDefine.v3Temp.z = fShadowScale;
			CDefine.v3Temp.y = 1;
			pUI.SetLocalScale(goMonShadow.name, CDefine.v3Temp, goMonShadow);
			CDefine.v3Temp.x = CDefine.v3Temp.z = 0f;
			CDefine.v3Temp.y = -1f;
			pUI.SetLocalPosition(goMonShadow.name, CDefine.v3Temp, goMonShadow);
		}
		goPlayer.name = pUser.lUserSeq + "c" + pUser.pUserInfo.iCharacterIndex;
		pUI.SetLocalPosition(goPlayer.name, v3Position, goPlayer);
		if (goPlayer.name.Contains("slime"))
		{
			pUI.SetLocalScale(goPlayer.name, fScale * 0.85f, goPlayer);
		}
		else
		{
			pUI.SetLocalScale(goPlayer.name, fScale, goPlayer);
		}
		pUI.SetLocalRotation(goPlayer.name, new Vector3(0f, -180f, 0f), goPlayer);
		pUI.RendererEnableUI(string.Empty, true, goPlayer);
		// Here the arrow is looked up scene-wide with GameObject.Find, so this acts on the first
		// active object named arrow.
		pUI.RendererEnableUI("arrow", false, GameObject.Find("arrow"));

		CUnit unitPlayer = new CUnit();
		unitPlayer.eUnitType = CUnit.e_UnitType.user;
		// Unlike the other overload, stats always come from the user's main player.
		unitPlayer.pUnitInfo = pUser.pUserInfo.GetMainPlayer();
		unitPlayer.lUserSeq = pUser.lUserSeq;
		unitPlayer.InitUnit(true);
		unitPlayer.pVisual = new CVisual();
		unitPlayer.pVisual.pGameObject = goPlayer;
		unitPlayer.pVisual.Init(objectName, true, false);

		unitPlayer.pAnimatorController = goPlayer.GetComponentInChildren<CAnimatorUser>();
		// GetComponentInChildren without arguments skips inactive objects, so the fallback also
		// searches inactive children and takes the first CAnimatorUser; it and its Animator are
		// then enabled.
		if (unitPlayer.pAnimatorController == null)
		{
			CAnimatorUser[] Allanimatorcon = goPlayer.GetComponentsInChildren<CAnimatorUser>(true);
			if (Allanimatorcon != null && Allanimatorcon.Length > 0)
			{
				unitPlayer.pAnimatorController = Allanimatorcon[0];
			}
		}
		unitPlayer.GetAnimatorUser().enabled = true;
		if (unitPlayer.GetAnimatorUser().GetAnimator() != null)
			unitPlayer.GetAnimatorUser().GetAnimator().enabled = true;


		unitPlayer.GetAnimatorUser().SetUnit(unitPlayer);
		NavMeshAgent navMesh = goPlayer.GetComponentInChildren<NavMeshAgent>();
		if (navMesh == null)
		{
			NavMeshAgent[] AllNavmesh = goPlayer.GetComponentsInChildren<NavMeshAgent>(true);
			navMesh = AllNavmesh[0];
		}
		navMesh.enabled = false;

		unitPlayer.InitCollision();
		unitPlayer.EnableAllCollision(false);

		// bAnimatorLoaded is set only when an existing model was reused without bForce; a freshly
		// instantiated model leaves it unchanged.
		if (bFind && bForce == false)
			unitPlayer.bAnimatorLoaded = true;

		return unitPlayer;
	}

	/// <summary>
	/// Destroys objects named lUserSeq + "c" + v for v from 0 to GetCharacterCount() - 1, the
	/// naming used by the current-character overload of MakeUserUnit. Names made by the model-path
	/// overload have the path appended after the index and do not match. Unity's Destroy takes
	/// effect at the end of the frame.
	/// </summary>
	public static void DeleteMakeUserUnit(CUI pUI)
	{
		CCharacterControl cc = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
		for (int v = 0; v < cc.GetCharacterCount(); v++)
		{
			GameObject goPlayer = null;
			goPlayer = GameObject.Find(CSingleton<CClient>.Instance.pUser.lUserSeq + "c" + v);
			if (goPlayer != null)
			{
				UnityEngine.Object.Destroy(goPlayer);
			}
		}
	}

	/// <summary>
	/// Picks a failure popup type from the main player's shot statistics and the selected map, and
	/// shows that popup if it is not already open. Returns true whenever a type was chosen, and
	/// false when none applies or there is no main player.
	/// </summary>
	public bool TryPopupFailYesOrNo(CUI pUI, string strLaterSceneFunc)
	{
		CPlayerInfo playerInfoAfter = CSingleton<CClient>.Instance.pUser.pUserInfo.GetMainPlayer();
		if (playerInfoAfter == null)
			return false;

		CMapControl mapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
		stMapInfo sMapInfo = mapControl.GetMapInfo(CSingleton<CClient>.Instance.pGameMode.iSelectMap);
		byte btPopupType = 0;

		// Both rates are percentages of shots; e.g. 30 hits and 6 criticals out of 50 shots give
		// 60 and 12.
		float fAccuracy = (float)playerInfoAfter.iHitCount / (float)playerInfoAfter.iShootCount * 100f;//명중률
		float fCritical = (float)playerInfoAfter.iHitCriticalCount / (float)playerInfoAfter.iShootCount * 100f;//치명타율

		//명중률 50~80%
		if (playerInfoAfter.bDied && fAccuracy >= 50 && fAccuracy < 80)
		{
			btPopupType = 1;
		}
		//명중률 50% 미만
		else if (playerInfoAfter.bDied && fAccuracy < 50 || sMapInfo.iIndex == 10015 || sMapInfo.iIndex == 20015
			|| sMapInfo.iIndex == 30015 || sMapInfo.iIndex == 30002 || !CSingleton<CClient>.Instance.pGameMode.bTimeOver && sMapInfo.iIndex == 30006)
		{
			btPopupType = 2;
		}
		//명중률 80 이상이고, 치명타율 50% 미만
		else if (playerInfoAfter.bDied && fAccuracy >= 80 && fCritical < 50)
		{
			btPopupType = 3;
		}
		//적에게 클리어 타임을 빼았긴 경우
		else if (CSingleton<CClient>.Instance.pGameMode.bTimeOver)
		{
			btPopupType = 4;
		}

		if (btPopupType != 0)
		{
			string strName = "popup_Fail_yes_no(Clone)";
			if (pUI.GetUI(strName) == null)
			{
				GameObject goPopup = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_Fail_yes_no"));
				// An empty suffix, so the fixed child names such as Btt_popup_fail_ok are used
				// without an index.
				pUI.AddDynamicUI(goPopup.transform, "Anchor", string.Empty);
				// Each type points the OK button at a different handler on pUI and sets its
				// caption; the No button always calls strLaterSceneFunc on pUI.
				switch (btPopupType)
				{
					case 1:
						pUI.EditButtonLinkScript("Btt_popup_fail_ok", pUI, UIButtonMessage.Trigger.OnClick);
						pUI.EditButtonLinkFunction("Btt_popup_fail_ok", "EH_btn_GoInvenBow", UIButtonMessage.Trigger.OnClick);
						pUI.EditUILabelText("txt_ok_popup_ok", "상점으로 가기");
						pUI.EditButtonLinkScript("Btt_popup_fail_no", pUI, UIButtonMessage.Trigger.OnClick);
						pUI.EditButtonLinkFunction("Btt_popup_fail_no", strLaterSceneFunc, UIButtonMessage.Trigger.OnClick);
						break;
					case 2:
						pUI.EditButtonLinkScript("Btt_popup_fail_ok", pUI, UIButtonMessage.Trigger.OnClick);
						pUI.EditButtonLinkFunction("Btt_popup_fail_ok", "EH_btn_GoInvenArmor", UIButtonMessage.Trigger.OnClick);
						pUI.EditUILabelText("txt_ok_popup_ok", "상점으로 가기");
						pUI.EditButtonLinkScript("Btt_popup_fail_no", pUI, UIButtonMessage.Trigger.OnClick);
						pUI.EditButtonLinkFunction("Btt_popup_fail_no", strLaterSceneFunc, UIButtonMessage.Trigger.OnClick);
						break;
					case 3:
						pUI.EditButtonLinkScript("Btt_popup_fail_ok", pUI, UIButtonMessage.Trigger.OnClick);
						pUI.EditButtonLinkFunction("Btt_popup_fail_ok", "EH_btn_GoShopGacha", UIButtonMessage.Trigger.OnClick);
						pUI.EditUILabelText("txt_ok_popup_ok", "장비 구입");
						pUI.EditButtonLinkScript("Btt_popup_fail_no", pUI, UIButtonMessage.Trigger.OnClick);
						pUI.EditButtonLinkFunction("Btt_popup_fail_no", strLaterSceneFunc, UIButtonMessage.Trigger.OnClick);
						break;
					case 4:
						pUI.EditButtonLinkScript("Btt_popup_fail_ok", pUI, UIButtonMessage.Trigger.OnClick);
						pUI.EditButtonLinkFunction("Btt_popup_fail_ok", "EH_btn_GoShopRing", UIButtonMessage.Trigger.OnClick);
						pUI.EditUILabelText("txt_ok_popup_ok", "장신구 구입");
						pUI.EditButtonLinkScript("Btt_popup_fail_no", pUI, UIButtonMessage.Trigger.OnClick);
						pUI.EditButtonLinkFunction("Btt_popup_fail_no", strLaterSceneFunc, UIButtonMessage.Trigger.OnClick);
						break;
				}
				// Exactly one of the four content labels is shown, the one matching btPopupType.
				pUI.ActiveUI("txt_popup_fail_contents01", btPopupType == 1 ? true : false, true);
				pUI.ActiveUI("txt_popup_fail_contents02", btPopupType == 2 ? true : false, true);
				pUI.ActiveUI("txt_popup_fail_contents03", btPopupType == 3 ? true : false, true);
				pUI.ActiveUI("txt_popup_fail_contents04", btPopupType == 4 ? true : false, true);
			}
			// True is returned even when an existing popup was left as it was.
			return true;
		}
		return false;
	}
	#endregion
	#endregion
}
