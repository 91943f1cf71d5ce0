/*
 * Keeps the account options and the user's progress as LitJson text, encrypted by CEncryptor, in
 * the app's persistent data directory, and mirrors the progress to a Google Play Games saved-game
 * slot. Saving runs MakeSaveData, which copies CUserInfo, its characters and CMapControl's cleared
 * maps into the plain cSaveData and cCharacterData classes; WriteFile then writes them, and its
 * encrypted bytes are reused unchanged as the cloud blob. Loading runs ReadFile or ReadCloud, then
 * FromBytes, then ApplySaveData, which resets the user and rebuilds it. The flags m_bLoadAccount
 * and m_bLoadFile record which loads have run, so LoadFile can load the account first and
 * LoadAccount can recreate a user reset by a guest logout.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using LitJson;
using GooglePlayGames;

/// <summary>
/// 파일 컨트롤
/// The account (login type and option settings) and the user's progress are kept in two files
/// under GetAndroidFilePath(): LitJson text, encrypted with CEncryptor and the prefix + file name
/// key, as the tables are. The progress is copied to the Google Play Games saved games by slot.
/// Offset-kept values (gold, cash, level...) are written as their real value and read back through
/// the same properties.
/// </summary>
public class CFileControl
{
	/// <summary>
	/// Kept in the account file through eLoginType; onLogoutGoogle sets it back to none and saves
	/// that.
	/// </summary>
	public enum e_LoginType
	{
		none,
		guest,
		goole,
	}

	/// <summary>
	/// Chooses which UI NetworkStateCheckOK opens after the cloud slots are read; the only case,
	/// save, calls the main UI's cloud button handler.
	/// </summary>
	public enum e_PreShowDataUI
	{
		save,
	}

	/// <summary>
	/// One entry per cloud slot that held data, with that save's time; SetCloudData keeps at most
	/// one entry per slot.
	/// </summary>
	public class cCloudData
	{
		public int iSlot;
		/// <summary>
		/// Taken from cSaveData.dtSaveTime, which MakeSaveData sets from the local DateTime.Now.
		/// </summary>
		public DateTime dateTime;
	}

	// 계정 파일
	public class cAccountData
	{
		public e_LoginType eLoginType;
		public COptionControl.E_SOUND eSound;
		public COptionControl.E_FX eFx;
		public COptionControl.E_ALARM eAlaram;
		public COptionControl.E_GRAPHIC eGraphic;
		public COptionControl.E_CONTROL eControl;
		public COptionControl.E_VIBRATE eVibrate;
		public COptionControl.E_LANG eLang;
		public bool bAccountTerm;
		public bool bDefaultLanguage;
		public bool bShowAttentionPanel;
		public bool bCloudAutoSave;
		public string strSavedGoogleAssetBundleVersionCode;
		public COptionControl.e_SelectVideoAds eSelectVideoAds;
	}

	// 캐릭터 저장 정보
	public class cCharacterData
	{
		public int iCharacterIndex;
		public bool bSelected;
		public byte btSkin;
		public bool bOnAlarmMissionMark;
		public int iMapIndex;
		public ushort usStatue;
		public int iExperience;
		public byte btSkillPoint;
		public byte btUseSkillPoint;
		public short sMaxInvenSize;
		public byte btSkillSlot;
		public byte[] arrSkillOptionLevel;
		public List<int> lstConsume;
		/// <summary>
		/// Holds only passive indices; MakeCharacter turns each back into a passive through
		/// CSkillControl.GetSkillPassive, so the skill table must be loaded before a save is
		/// applied.
		/// </summary>
		public List<int> lstPassive = new List<int>();									// 패시브 인덱스
		/// <summary>
		/// The keys are strings because LitJson object keys are strings; for example, item 305 at
		/// upgrade 3 is written as {"305": 3} and read back with int.Parse.
		/// </summary>
		public Dictionary<string, byte> dicItemUpgrade = new Dictionary<string, byte>();	// 아이템 인덱스, 업그레이드 단계
		/// <summary>
		/// Filled by KeyToString from CCharacter.dicSkillLevel; KeyFromString converts the keys
		/// back to that dictionary's key type.
		/// </summary>
		public Dictionary<string, byte> dicSkillLevel;
		public CInput.e_JoypadType eJoypadType;
	}

	// 유저 저장 정보 (CUserInfo, CMapControl)
	public class cSaveData
	{
		/// <summary>
		/// Reset to DateTime.Now by every MakeSaveData and written in the round-trip "o" format. It
		/// is the time shown for a cloud slot and in the main UI date label.
		/// </summary>
		public DateTime dtSaveTime;
		public bool bExpUp;
		public bool bGoldUp;
		public bool bFlagReview;
		public bool bFlagRename;
		public bool bFlagAdmob;
		public bool bFlagSpecial;
		public bool bOnAlarmGoogle;
		public bool bOnAlarmAchieve;
		public bool bOnAlarmLeaderBoard;
		public byte btBounsExp;
		public bool bResetRelic;
		public bool bResetShareMap;
		/// <summary>
		/// CloudMigrate sets this on the user before its save, so the migrated save records that
		/// the migration happened.
		/// </summary>
		public bool bCloudMigrate;
		public int iRewardExp;
		public int iCharacterIndex;
		public byte btCharacterSkin;
		public int iCharacterList;
		public byte btCharacterCount;
		public bool bEventSkinUpdateComplete;
		public int iGold;
		public int iCash;
		public byte btLevel;
		public int iPrevExp;
		public int iPrevGold;
		public int iRoundNow;
		public int iKillBoxCount;
		public int iKillMonsterCount;
		public string strName;
		public DateTime dtExpUpDate;
		public CInput.e_JoypadType eJoypadType;
		public Dictionary<string, int> dicLastSelect;
		/// <summary>
		/// Two levels of stringified keys: the outer one is the int key of
		/// CUserInfo.dicLastSelectChar and the inner one the ushort zone key. For example,
		/// character 5 with zone 12 is written as {"5": {"12": ...}}; ApplySaveData reverses this
		/// with int.Parse and KeyFromString.
		/// </summary>
		public Dictionary<string, Dictionary<string, CUserInfo.stLastClearMap>> dicLastSelectChar = new Dictionary<string, Dictionary<string, CUserInfo.stLastClearMap>>();
		/// <summary>
		/// Built in the user's character order, and ApplySaveData adds the characters back in the
		/// same order.
		/// </summary>
		public List<cCharacterData> lstCharacter = new List<cCharacterData>();
		/// <summary>
		/// MakeSaveData and ApplySaveData assign this list object itself in both directions, so the
		/// save object and CUserInfo share one list. The purchase lists are different: SetList
		/// copies them into CUserInfo's own lists.
		/// </summary>
		public List<int> lstTutorial;
		public Dictionary<string, int> dicHavePotion;
		public List<int> lstNoSkillMapIndex;
		public List<int> lstNoHitMapIndex;
		public List<int> lstNoDotgeMapIndex;
		public List<cAdpopcornInfo> lstAdpopcornInfo;
		public List<string> lstPurchaseInfo;
		public List<int> lstPurchaseSkinIndex;
		public List<string> lstInstallAppReward;
		public List<string> lstiOSPurchaseInfo;
		public List<string> lstNoneConsumePurchaseInfo;
		public DateTime dtReceivedGoldTime;
		public bool bRemineReceivedGoldTime;
		public int iRemineReceivedGoldTime;
		public DateTime dtAdPossibleOnTime;
		public bool bAdPossibleOnTime;
		public int iAdPossibleOnTime;
		public DateTime dtAd2PossibleOnTime;
		public bool bAd2PossibleOnTime;
		public int iAd2PossibleOnTime;
		public DateTime dtAd3PossibleOnTime;
		public bool bAd3PossibleOnTime;
		public int iAd3PossibleOnTime;
		/// <summary>
		/// Comes from CMapControl.GetListClearMap; ApplySaveData re-adds each entry only after
		/// replaying dicCharacterMap.
		/// </summary>
		public List<stClearMapInfo> lstClearMapInfo = new List<stClearMapInfo>();			// 클리어(오픈) 맵 정보
		/// <summary>
		/// Keys are character indices as strings; each list is replayed in order through
		/// SetClearCharacterMap.
		/// </summary>
		public Dictionary<string, List<int>> dicCharacterMap;								// 캐릭터별 클리어 맵 (추가 순서)
	}

	/// <summary>
	/// The file name is part of the encryption key (KEY_PREFIX + file name), so the two files use
	/// different keys, and the cloud blob uses the save file's key.
	/// </summary>
	const string	ACCOUNT_FILE		= "account.lkt";
	const string	SAVE_FILE			= "save.lkt";
	const string	KEY_PREFIX			= "SAVE_KEY_PREFIX";
	/// <summary>
	/// NetworkStateCheckOK reads slots 0 to CLOUD_SLOT_COUNT - 1; with 1, only "save_slot0" is
	/// read.
	/// </summary>
	const int		CLOUD_SLOT_COUNT	= 1;

	/// <summary>
	/// Set true by every ApplySaveData and every SaveFile that reaches the write. LoadAccount
	/// treats m_bLoadFile true with this false as a user that was reset after loading.
	/// </summary>
	public bool							bExistSaveData;						// 지금 유저가 파일로 읽히거나 쓰였는가
	/// <summary>
	/// Set true by NetworkStateCheckOK even when no slot had data; cleared by the Google logout.
	/// </summary>
	public bool							bLoadCompleteCloud;					// 클라우드 정보를 읽었는가
	public e_LoginType					eLoginType = e_LoginType.none;
	/// <summary>
	/// The slot used by LoadFile(true) and by the cloud copy in SaveFile. It starts at 0, and
	/// CloudMigrate sets it to 0.
	/// </summary>
	private int							m_iCloudSelectSlot;
	/// <summary>
	/// Remembered between StartPreShowCloudData and the later NetworkStateCheckOK, because the
	/// network check answers asynchronously.
	/// </summary>
	private e_PreShowDataUI				m_ePreShowDataUI;
	/// <summary>
	/// Holds at most one entry per slot, ordered by last update rather than by slot number, since
	/// SetCloudData removes and then appends.
	/// </summary>
	private List<cCloudData>			m_lstCloudData = new List<cCloudData>();
	private bool						m_bLoadAccount;						// 계정을 읽었는가 (패치 씬을 거치지 않은 시작은 아직)
	private bool						m_bLoadFile;						// 이 클라이언트에서 유저 파일을 읽었는가

	/// <summary>
	/// The exporter and importer are registered on LitJson's static JsonMapper, so they cover every
	/// DateTime it maps. The "o" format keeps full ticks and the DateTimeKind, and RoundtripKind
	/// parses it back with the same Kind, so a local save time stays local.
	/// </summary>
	static CFileControl()
	{
		// 시간은 손실 없이 (round-trip)
		JsonMapper.RegisterExporter<DateTime>((dt, writer) => writer.Write(dt.ToString("o")));
		JsonMapper.RegisterImporter<string, DateTime>(str => DateTime.Parse(str, null, DateTimeStyles.RoundtripKind));
	}

	/// <summary>
	/// Every file path is built from this. It returns Unity's persistentDataPath on every platform,
	/// despite the method's name.
	/// </summary>
	public string GetAndroidFilePath()
	{
		return Application.persistentDataPath;
	}

	#region 계정
	/// <summary>
	/// Reads the account file into eLoginType and the COptionControl fields, then applies the
	/// stored language. Before that, it rebuilds and saves a user that a guest logout reset, if the
	/// user file had already been loaded.
	/// </summary>
	public void LoadAccount()
	{
		// Set first so that a later LoadFile does not call this again, even when the account file
		// is missing.
		m_bLoadAccount = true;
		// 게스트 로그아웃 (CChildOptionUI.onLogoutGuest: 유저 리셋, bExistSaveData=false) 뒤 패치 씬부터 재시작:
		// CClient 는 LoadFile 을 다시 하지 않으므로 리셋된 유저를 여기서 새 유저로 만들어 저장한다
		if (m_bLoadFile == true && bExistSaveData == false)
		{
			CreateNewUser(CSingleton<CClient>.Instance.pUser.pUserInfo);
			// SaveFile also rewrites the account file from the current option values before it is
			// read back below, and it writes the new user's progress.
			SaveFile();
		}

		// Null only when FromBytes gets null bytes; the options then keep their current values and
		// eLoginType is left unchanged.
		cAccountData pData = ReadFile<cAccountData>(ACCOUNT_FILE);
		// 파일이 없으면 기본값
		if (pData == null)
			return;

		eLoginType = pData.eLoginType;

		// Copies the same fields that SaveAccount writes; a new account field has to be added to
		// both methods and to cAccountData.
		COptionControl pOptionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
		pOptionControl.eSound = pData.eSound;
		pOptionControl.eFx = pData.eFx;
		pOptionControl.eAlaram = pData.eAlaram;
		pOptionControl.eGraphic = pData.eGraphic;
		pOptionControl.eControl = pData.eControl;
		pOptionControl.eVibrate = pData.eVibrate;
		pOptionControl.eLang = pData.eLang;
		pOptionControl.bAccountTerm = pData.bAccountTerm;
		pOptionControl.bDefaultLanguage = pData.bDefaultLanguage;
		pOptionControl.bShowAttentionPanel = pData.bShowAttentionPanel;
		pOptionControl.bCloudAutoSave = pData.bCloudAutoSave;
		pOptionControl.strSavedGoogleAssetBundleVersionCode = pData.strSavedGoogleAssetBundleVersionCode;
		pOptionControl.eSelectVideoAds = pData.eSelectVideoAds;

		// 저장된 언어 적용 (bDefaultLanguage 이면 기기 언어를 다시 묻지 않는다)
		CLanguageControl pLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		pLangControl.SetDefaultLang(pData.eLang);
	}

	/// <summary>
	/// Runs at the start of every SaveFile, so any save also rewrites the options.
	/// </summary>
	public void SaveAccount()
	{
		COptionControl pOptionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);

		cAccountData pData = new cAccountData();
		pData.eLoginType = eLoginType;
		pData.eSound = pOptionControl.eSound;
		pData.eFx = pOptionControl.eFx;
		pData.eAlaram = pOptionControl.eAlaram;
		pData.eGraphic = pOptionControl.eGraphic;
		pData.eControl = pOptionControl.eControl;
		pData.eVibrate = pOptionControl.eVibrate;
		pData.eLang = pOptionControl.eLang;
		pData.bAccountTerm = pOptionControl.bAccountTerm;
		pData.bDefaultLanguage = pOptionControl.bDefaultLanguage;
		pData.bShowAttentionPanel = pOptionControl.bShowAttentionPanel;
		pData.bCloudAutoSave = pOptionControl.bCloudAutoSave;
		pData.strSavedGoogleAssetBundleVersionCode = pOptionControl.strSavedGoogleAssetBundleVersionCode;
		pData.eSelectVideoAds = pOptionControl.eSelectVideoAds;

		// The returned bytes are ignored; the account file never goes to the cloud.
		WriteFile(ACCOUNT_FILE, pData);
	}

	/// <summary>
	/// Social.Active must be the PlayGamesPlatform here, or the cast below throws. The steps close
	/// the confirm popup, sign out, clear the cloud state and persist eLoginType none before the
	/// restart popup is shown.
	/// </summary>
	public void onLogoutGoogle()
	{
		CUI pUI = (CUI)UnityEngine.Object.FindObjectOfType(typeof(CUI));
		pUI.RemovePopupUI("popup_set_ok_no(Clone)");

		((PlayGamesPlatform)Social.Active).SignOut();

		eLoginType = e_LoginType.none;
		// Clearing these makes the next cloud UI read the slots again after a new sign-in.
		bLoadCompleteCloud = false;
		m_lstCloudData.Clear();
		SaveAccount();

		// 게스트 로그아웃과 같이 재시작 (로컬 진행은 남는다)
		CLanguageControl pLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(pLangControl.GetText(10006024), "kakaoLogout", "ReStartGame", pUI);
	}
	#endregion

	#region 유저 파일
	/// <summary>
	/// bCloud: the progress comes from the selected cloud slot, then is kept as the local file.
	/// Otherwise from the local file; with no file the user is a new player: the free characters
	/// are given and the new user's save is written, so CClient shows the main UI as for a loaded
	/// one. CClient passes null for the two objects; nothing reads them.
	/// </summary>
	public void LoadFile(bool bCloud, object pData1 = null, object pData2 = null)
	{
		// The cloud path neither reads the local file nor sets m_bLoadFile; if the slot has no
		// data or the user is not signed in, nothing changes.
		if (bCloud == true)
		{
			cSaveData pCloudData = ReadCloud(m_iCloudSelectSlot);
			if (pCloudData == null)
				return;

			ApplySaveData(pCloudData);
			// The cloud object itself is written, so the local file keeps the cloud's dtSaveTime;
			// SaveFile would stamp a new time.
			WriteFile(SAVE_FILE, pCloudData);

			// 로비 다시 그리기 (씬 진입과 같이)
			CSingleton<CClient>.Instance.Init();
			CSingleton<CGlobalUI>.Instance.bReDrawCharacter = true;
			return;
		}

		// 패치 씬을 거치지 않은 시작 (타이틀, 메인부터) 은 계정을 아직 읽지 않았다
		if (m_bLoadAccount == false)
			LoadAccount();
		// Set before reading, so a later LoadAccount can tell that a missing bExistSaveData means
		// a reset user.
		m_bLoadFile = true;

		cSaveData pData = ReadFile<cSaveData>(SAVE_FILE);
		if (pData == null)
		{
			CreateNewUser(CSingleton<CClient>.Instance.pUser.pUserInfo);
			// SaveFile sets bExistSaveData. With bCloud false, the new user goes to the cloud only
			// when auto save is on.
			SaveFile();
			return;
		}

		ApplySaveData(pData);
	}

	/// <summary>
	/// Writes the account and the user's progress. bCloud also copies the progress to the selected
	/// cloud slot; with the cloud auto save option every save does, except those flagged as account
	/// setting saves (alarm marks, in-battle pick-ups).
	/// </summary>
	public void SaveFile(bool bCloud = false, bool bAccountSetting = false)
	{
		// The account is written even in the patch scene, where there is no user yet.
		SaveAccount();

		// 패치 씬에서는 아직 유저가 없다
		CUser pUser = CSingleton<CClient>.Instance.pUser;
		if (pUser == null)
			return;

		cSaveData pData = MakeSaveData(pUser.pUserInfo);
		// These same encrypted bytes are sent to the cloud, so ReadCloud decrypts them with the
		// save file's key.
		byte[] arrData = WriteFile(SAVE_FILE, pData);
		bExistSaveData = true;

		COptionControl pOptionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
		// Examples: with bCloud false, auto save on and bAccountSetting false, the save continues
		// to the cloud. With bCloud true, it always continues. With bCloud false and auto save
		// off, only the local file is written.
		if (bCloud == false && (pOptionControl.bCloudAutoSave == false || bAccountSetting == true))
			return;

		PlayGamesPlatform pPlayGames = GetPlayGames();
		// If the user is not signed in or the write fails, the method returns quietly; the local
		// file is already written and the slot list stays unchanged.
		if (pPlayGames == null || pPlayGames.WriteSavedGame(GetCloudName(m_iCloudSelectSlot), arrData) == false)
			return;

		SetCloudData(m_iCloudSelectSlot, pData.dtSaveTime);
		if (bCloud == true && CSingletonMono<CMainUI>.Instance != null)
		{
			// The date label is updated only for explicit cloud saves, in the current culture's
			// DateTime format.
			CSingletonMono<CMainUI>.Instance.EditUILabelText("txt_date01", pData.dtSaveTime.ToString());
		}
	}

	/// <summary>
	/// Sets the starting level, round and an empty name, then grants every character whose eGetType
	/// is none and whose iCondition is 0, in table order. The second argument is true only while
	/// the list is empty. For example, if characters 0 and 2 qualify, 0 gets true and 2 gets false.
	/// </summary>
	private void CreateNewUser(CUserInfo pUserInfo)
	{
		// 최초 생성 기본 값
		pUserInfo.btLevel = 1;
		pUserInfo.iRoundNow = 1;
		// 리셋된 (AdminReset) 유저의 빈 이름은 CClient.CreateMyUser 와 같이
		if (pUserInfo.strName == string.Empty)
			pUserInfo.strName = "이름 없음";

		// 조건 없는 기본 캐릭터 지급, 처음 것을 선택
		CCharacterControl pCharacterControl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
		for (int i = 0; i < pCharacterControl.GetCharacterCount(); i++)
		{
			stCharacterInfo sCharacterInfo = pCharacterControl.GetCharacterInfo(i);
			if (sCharacterInfo.eGetType == stCardInfo.e_GetType.none && sCharacterInfo.iCondition == 0)
			{
				pUserInfo.NewCharacter(sCharacterInfo.iIndex, pUserInfo.lstCharacter.Count == 0);
			}
		}
	}

	/// <summary>
	/// Copies the scalar fields, stringifies the dictionary keys, converts each character and takes
	/// the map data from CMapControl. Several lists are assigned rather than copied; WriteFile
	/// serializes them right away.
	/// </summary>
	private cSaveData MakeSaveData(CUserInfo pUserInfo)
	{
		cSaveData pData = new cSaveData();
		pData.dtSaveTime = DateTime.Now;
		pData.bExpUp = pUserInfo.bExpUp;
		pData.bGoldUp = pUserInfo.bGoldUp;
		pData.bFlagReview = pUserInfo.bFlagReview;
		pData.bFlagRename = pUserInfo.bFlagRename;
		pData.bFlagAdmob = pUserInfo.bFlagAdmob;
		pData.bFlagSpecial = pUserInfo.bFlagSpecial;
		pData.bOnAlarmGoogle = pUserInfo.bOnAlarmGoogle;
		pData.bOnAlarmAchieve = pUserInfo.bOnAlarmAchieve;
		pData.bOnAlarmLeaderBoard = pUserInfo.bOnAlarmLeaderBoard;
		pData.btBounsExp = pUserInfo.btBounsExp;
		pData.bResetRelic = pUserInfo.bResetRelic;
		pData.bResetShareMap = pUserInfo.bResetShareMap;
		pData.bCloudMigrate = pUserInfo.bCloudMigrate;
		pData.iRewardExp = pUserInfo.iRewardExp;
		pData.iCharacterIndex = pUserInfo.iCharacterIndex;
		pData.btCharacterSkin = pUserInfo.btCharacterSkin;
		pData.iCharacterList = pUserInfo.iCharacterList;
		pData.btCharacterCount = pUserInfo.btCharacterCount;
		pData.bEventSkinUpdateComplete = pUserInfo.bEventSkinUpdateComplete;
		pData.iGold = pUserInfo.iGold;
		pData.iCash = pUserInfo.iCash;
		pData.btLevel = pUserInfo.btLevel;
		pData.iPrevExp = pUserInfo.iPrevExp;
		pData.iPrevGold = pUserInfo.iPrevGold;
		pData.iRoundNow = pUserInfo.iRoundNow;
		pData.iKillBoxCount = pUserInfo.iKillBoxCount;
		pData.iKillMonsterCount = pUserInfo.iKillMonsterCount;
		pData.strName = pUserInfo.strName;
		pData.dtExpUpDate = pUserInfo.dtExpUpDate;
		pData.eJoypadType = pUserInfo.eJoypadType;
		pData.dicLastSelect = KeyToString(pUserInfo.dicLastSelect);
		foreach (KeyValuePair<int, Dictionary<ushort, CUserInfo.stLastClearMap>> kv in pUserInfo.dicLastSelectChar)
		{
			pData.dicLastSelectChar.Add(kv.Key.ToString(), KeyToString(kv.Value));
		}
		foreach (CCharacter pCharacter in pUserInfo.lstCharacter)
		{
			pData.lstCharacter.Add(MakeCharacterData(pCharacter));
		}
		pData.lstTutorial = pUserInfo.lstTutorial;
		pData.dicHavePotion = KeyToString(pUserInfo.dicHavePotion);
		pData.lstNoSkillMapIndex = pUserInfo.lstNoSkillMapIndex;
		pData.lstNoHitMapIndex = pUserInfo.lstNoHitMapIndex;
		pData.lstNoDotgeMapIndex = pUserInfo.lstNoDotgeMapIndex;
		pData.lstAdpopcornInfo = pUserInfo.lstAdpopcornInfo;
		pData.lstPurchaseInfo = pUserInfo.lstPurchaseInfo;
		pData.lstPurchaseSkinIndex = pUserInfo.lstPurchaseSkinIndex;
		pData.lstInstallAppReward = pUserInfo.lstInstallAppReward;
		pData.lstiOSPurchaseInfo = pUserInfo.lstiOSPurchaseInfo;
		pData.lstNoneConsumePurchaseInfo = pUserInfo.lstNoneConsumePurchaseInfo;
		pData.dtReceivedGoldTime = pUserInfo.dtReceivedGoldTime;
		pData.bRemineReceivedGoldTime = pUserInfo.bRemineReceivedGoldTime;
		pData.iRemineReceivedGoldTime = pUserInfo.iRemineReceivedGoldTime;
		pData.dtAdPossibleOnTime = pUserInfo.dtAdPossibleOnTime;
		pData.bAdPossibleOnTime = pUserInfo.bAdPossibleOnTime;
		pData.iAdPossibleOnTime = pUserInfo.iAdPossibleOnTime;
		pData.dtAd2PossibleOnTime = pUserInfo.dtAd2PossibleOnTime;
		pData.bAd2PossibleOnTime = pUserInfo.bAd2PossibleOnTime;
		pData.iAd2PossibleOnTime = pUserInfo.iAd2PossibleOnTime;
		pData.dtAd3PossibleOnTime = pUserInfo.dtAd3PossibleOnTime;
		pData.bAd3PossibleOnTime = pUserInfo.bAd3PossibleOnTime;
		pData.iAd3PossibleOnTime = pUserInfo.iAd3PossibleOnTime;

		// CMapControl is fetched with the CI_START_INIT id, here and in ApplySaveData alike.
		CMapControl pMapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
		pData.lstClearMapInfo = pMapControl.GetListClearMap();
		pData.dicCharacterMap = KeyToString(pMapControl.dicCharacterMap);
		return pData;
	}

	/// <summary>
	/// Passives are stored by index and item upgrades are turned from a list into a dictionary
	/// keyed by the item index as a string.
	/// </summary>
	private cCharacterData MakeCharacterData(CCharacter pCharacter)
	{
		cCharacterData pData = new cCharacterData();
		pData.iCharacterIndex = pCharacter.iCharacterIndex;
		pData.bSelected = pCharacter.bSelected;
		pData.btSkin = pCharacter.btSkin;
		pData.bOnAlarmMissionMark = pCharacter.bOnAlarmMissionMark;
		pData.iMapIndex = pCharacter.iMapIndex;
		pData.usStatue = pCharacter.usStatue;
		pData.iExperience = pCharacter.iExperience;
		pData.btSkillPoint = pCharacter.btSkillPoint;
		pData.btUseSkillPoint = pCharacter.btUseSkillPoint;
		pData.sMaxInvenSize = pCharacter.sMaxInvenSize;
		pData.btSkillSlot = pCharacter.btSkillSlot;
		pData.arrSkillOptionLevel = pCharacter.arrSkillOptionLevel;
		pData.lstConsume = pCharacter.lstConsume;
		foreach (stSkillPassive sPassive in pCharacter.lstPassive)
		{
			pData.lstPassive.Add(sPassive.iIndex);
		}
		foreach (CCharacter.stItemUpgrade pUpgrade in pCharacter.lstItemUpgrade)
		{
			// The indexer is used, so if an item index repeats, the last upgrade is kept instead
			// of throwing.
			pData.dicItemUpgrade[pUpgrade.iIndex.ToString()] = pUpgrade.btUpgrade;
		}
		pData.dicSkillLevel = KeyToString(pCharacter.dicSkillLevel);
		pData.eJoypadType = pCharacter.eJoypadType;
		return pData;
	}

	/// <summary>
	/// AdminReset clears the user first, then the fields, maps and characters are refilled in that
	/// order. The character is selected only after every character exists, and the stats are
	/// recomputed last.
	/// </summary>
	private void ApplySaveData(cSaveData pData)
	{
		CUserInfo pUserInfo = CSingleton<CClient>.Instance.pUser.pUserInfo;
		// 유저, 캐릭터, 클리어 맵 비우기
		pUserInfo.AdminReset();

		pUserInfo.bExpUp = pData.bExpUp;
		pUserInfo.bGoldUp = pData.bGoldUp;
		pUserInfo.bFlagReview = pData.bFlagReview;
		pUserInfo.bFlagRename = pData.bFlagRename;
		pUserInfo.bFlagAdmob = pData.bFlagAdmob;
		pUserInfo.bFlagSpecial = pData.bFlagSpecial;
		pUserInfo.bOnAlarmGoogle = pData.bOnAlarmGoogle;
		pUserInfo.bOnAlarmAchieve = pData.bOnAlarmAchieve;
		pUserInfo.bOnAlarmLeaderBoard = pData.bOnAlarmLeaderBoard;
		pUserInfo.btBounsExp = pData.btBounsExp;
		pUserInfo.bResetRelic = pData.bResetRelic;
		pUserInfo.bResetShareMap = pData.bResetShareMap;
		pUserInfo.bCloudMigrate = pData.bCloudMigrate;
		pUserInfo.iRewardExp = pData.iRewardExp;
		pUserInfo.bEventSkinUpdateComplete = pData.bEventSkinUpdateComplete;
		pUserInfo.iGold = pData.iGold;
		pUserInfo.iCash = pData.iCash;
		pUserInfo.btLevel = pData.btLevel;
		pUserInfo.iPrevExp = pData.iPrevExp;
		pUserInfo.iPrevGold = pData.iPrevGold;
		pUserInfo.iRoundNow = pData.iRoundNow;
		pUserInfo.iKillBoxCount = pData.iKillBoxCount;
		pUserInfo.iKillMonsterCount = pData.iKillMonsterCount;
		pUserInfo.strName = pData.strName;
		pUserInfo.dtExpUpDate = pData.dtExpUpDate;
		pUserInfo.eJoypadType = pData.eJoypadType;
		// Cleared because Add in KeyFromString throws on a key that is already present.
		pUserInfo.dicLastSelect.Clear();
		KeyFromString(pData.dicLastSelect, pUserInfo.dicLastSelect);
		foreach (KeyValuePair<string, Dictionary<string, CUserInfo.stLastClearMap>> kv in pData.dicLastSelectChar)
		{
			Dictionary<ushort, CUserInfo.stLastClearMap> dicZone = new Dictionary<ushort, CUserInfo.stLastClearMap>();
			KeyFromString(kv.Value, dicZone);
			// The keys come from int.ToString in MakeSaveData, so int.Parse reads them back; a
			// non-numeric key throws FormatException.
			pUserInfo.dicLastSelectChar.Add(int.Parse(kv.Key), dicZone);
		}
		pUserInfo.lstTutorial = pData.lstTutorial;
		KeyFromString(pData.dicHavePotion, pUserInfo.dicHavePotion);
		pUserInfo.lstNoSkillMapIndex = pData.lstNoSkillMapIndex;
		pUserInfo.lstNoHitMapIndex = pData.lstNoHitMapIndex;
		pUserInfo.lstNoDotgeMapIndex = pData.lstNoDotgeMapIndex;
		pUserInfo.lstAdpopcornInfo = pData.lstAdpopcornInfo;
		// SetList refills CUserInfo's existing list objects, so other holders of those lists see
		// the loaded contents.
		SetList(pUserInfo.lstPurchaseInfo, pData.lstPurchaseInfo);
		SetList(pUserInfo.lstPurchaseSkinIndex, pData.lstPurchaseSkinIndex);
		SetList(pUserInfo.lstInstallAppReward, pData.lstInstallAppReward);
		SetList(pUserInfo.lstiOSPurchaseInfo, pData.lstiOSPurchaseInfo);
		SetList(pUserInfo.lstNoneConsumePurchaseInfo, pData.lstNoneConsumePurchaseInfo);
		pUserInfo.dtReceivedGoldTime = pData.dtReceivedGoldTime;
		pUserInfo.bRemineReceivedGoldTime = pData.bRemineReceivedGoldTime;
		pUserInfo.iRemineReceivedGoldTime = pData.iRemineReceivedGoldTime;
		pUserInfo.dtAdPossibleOnTime = pData.dtAdPossibleOnTime;
		pUserInfo.bAdPossibleOnTime = pData.bAdPossibleOnTime;
		pUserInfo.iAdPossibleOnTime = pData.iAdPossibleOnTime;
		pUserInfo.dtAd2PossibleOnTime = pData.dtAd2PossibleOnTime;
		pUserInfo.bAd2PossibleOnTime = pData.bAd2PossibleOnTime;
		pUserInfo.iAd2PossibleOnTime = pData.iAd2PossibleOnTime;
		pUserInfo.dtAd3PossibleOnTime = pData.dtAd3PossibleOnTime;
		pUserInfo.bAd3PossibleOnTime = pData.bAd3PossibleOnTime;
		pUserInfo.iAd3PossibleOnTime = pData.iAd3PossibleOnTime;

		// 클리어 맵: 캐릭터별 목록을 먼저 (저장된 순서 유지)
		CMapControl pMapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
		foreach (KeyValuePair<string, List<int>> kv in pData.dicCharacterMap)
		{
			foreach (int iMapIndex in kv.Value)
			{
				pMapControl.SetClearCharacterMap(int.Parse(kv.Key), iMapIndex);
			}
		}
		foreach (stClearMapInfo sClearMapInfo in pData.lstClearMapInfo)
		{
			pMapControl.AddClearMapInfo(sClearMapInfo);
		}

		// 캐릭터
		foreach (cCharacterData pCharacterData in pData.lstCharacter)
		{
			pUserInfo.AddCharacter(MakeCharacter(pCharacterData));
		}
		// Runs after every character has been added; the four fields below are then set straight
		// from the save, so they end as saved whatever ChangeCharacter set.
		pUserInfo.ChangeCharacter(pData.iCharacterIndex, pData.btCharacterSkin);
		pUserInfo.iCharacterIndex = pData.iCharacterIndex;
		pUserInfo.btCharacterSkin = pData.btCharacterSkin;
		pUserInfo.iCharacterList = pData.iCharacterList;
		pUserInfo.btCharacterCount = pData.btCharacterCount;
		// 레벨, 헌터랭크, 능력치는 경험치와 테이블로 다시 계산
		foreach (CCharacter pCharacter in pUserInfo.lstCharacter)
		{
			pCharacter.ResetStatsPoint();
		}

		// Marks the user as loaded, which LoadAccount checks on a patch-scene restart.
		bExistSaveData = true;
	}

	/// <summary>
	/// Builds a new CCharacter from the stored fields. Passives come from the skill table by index,
	/// upgrades go through SetUpgradeItem, and skill levels go through KeyFromString.
	/// </summary>
	private CCharacter MakeCharacter(cCharacterData pData)
	{
		CSkillControl pSkillControl = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);

		CCharacter pCharacter = new CCharacter();
		pCharacter.iCharacterIndex = pData.iCharacterIndex;
		pCharacter.bSelected = pData.bSelected;
		pCharacter.btSkin = pData.btSkin;
		pCharacter.bOnAlarmMissionMark = pData.bOnAlarmMissionMark;
		pCharacter.iMapIndex = pData.iMapIndex;
		pCharacter.usStatue = pData.usStatue;
		pCharacter.iExperience = pData.iExperience;
		pCharacter.btSkillPoint = pData.btSkillPoint;
		pCharacter.btUseSkillPoint = pData.btUseSkillPoint;
		pCharacter.sMaxInvenSize = pData.sMaxInvenSize;
		pCharacter.btSkillSlot = pData.btSkillSlot;
		pCharacter.arrSkillOptionLevel = pData.arrSkillOptionLevel;
		pCharacter.lstConsume = pData.lstConsume;
		foreach (int iPassive in pData.lstPassive)
		{
			pCharacter.lstPassive.Add(pSkillControl.GetSkillPassive(iPassive));
		}
		foreach (KeyValuePair<string, byte> kv in pData.dicItemUpgrade)
		{
			pCharacter.SetUpgradeItem(int.Parse(kv.Key), kv.Value);
		}
		KeyFromString(pData.dicSkillLevel, pCharacter.dicSkillLevel);
		pCharacter.eJoypadType = pData.eJoypadType;
		return pCharacter;
	}
	#endregion

	#region 클라우드
	public void SetCloudSelectSlot(int iSlot)
	{
		m_iCloudSelectSlot = iSlot;
	}

	/// <summary>
	/// Returns the live list, not a copy; NetworkStateCheckOK and SetCloudData change it in place.
	/// </summary>
	public List<cCloudData> GetCloudData()
	{
		return m_lstCloudData;
	}

	/// <summary>
	/// Reads the cloud slots once the device reports a network (onCheckNetworkStateFile calls
	/// NetworkStateCheckOK), then shows the UI that asked.
	/// </summary>
	public void StartPreShowCloudData(e_PreShowDataUI ePreShowDataUI)
	{
		m_ePreShowDataUI = ePreShowDataUI;
		NetworkStateCheckTry();
	}

	public void NetworkStateCheckTry()
	{
		// The "File" tag identifies this class as the one asking, so the answer comes back to
		// NetworkStateCheckOK.
		AndroidManager.Instance.requestCheckNetworkState("File");
	}

	public void NetworkStateCheckOK()
	{
		// The list is rebuilt from scratch. A slot without data is left out, so the list is empty
		// when the user is not signed in or has no cloud saves.
		m_lstCloudData.Clear();
		for (int i = 0; i < CLOUD_SLOT_COUNT; i++)
		{
			cSaveData pData = ReadCloud(i);
			if (pData != null)
			{
				SetCloudData(i, pData.dtSaveTime);
			}
		}
		bLoadCompleteCloud = true;

		switch (m_ePreShowDataUI)
		{
			case e_PreShowDataUI.save:
				if (CSingletonMono<CMainUI>.Instance != null)
				{
					CSingletonMono<CMainUI>.Instance.EH_btn_Cloud(null);
				}
				break;
		}
	}

	/// <summary>
	/// 클라우드 1회 이전: the local progress goes to the first slot once.
	/// </summary>
	public void CloudMigrate()
	{
		// Set before SaveFile so that the migrated save carries the flag.
		CSingleton<CClient>.Instance.pUser.pUserInfo.bCloudMigrate = true;
		SetCloudSelectSlot(0);
		// bCloud true forces the cloud write whatever the auto save option is.
		SaveFile(true, false);
	}

	/// <summary>
	/// Returns null when the user is not signed in; every caller treats null as no cloud.
	/// </summary>
	private PlayGamesPlatform GetPlayGames()
	{
		if (CSingleton<CClient>.Instance.IsSociallocalUserauthenticated() == false)
			return null;
		return (PlayGamesPlatform)Social.Active;
	}

	private void SetCloudData(int iSlot, DateTime dtSaveTime)
	{
		cCloudData pCloudData = new cCloudData();
		pCloudData.iSlot = iSlot;
		pCloudData.dateTime = dtSaveTime;
		// Replaces any existing entry for the slot. For example, [slot 0 at t1] followed by
		// SetCloudData(0, t2) gives [slot 0 at t2].
		m_lstCloudData.RemoveAll(p => p.iSlot == iSlot);
		m_lstCloudData.Add(pCloudData);
	}

	/// <summary>
	/// Slot 0 gives "save_slot0".
	/// </summary>
	private string GetCloudName(int iSlot)
	{
		return "save_slot" + iSlot;
	}

	private cSaveData ReadCloud(int iSlot)
	{
		PlayGamesPlatform pPlayGames = GetPlayGames();
		if (pPlayGames == null)
			return null;
		// 클라우드에는 로컬 파일과 같은 암호화된 내용
		return FromBytes<cSaveData>(CEncryptor.DecryptByteToByte(pPlayGames.ReadSavedGame(GetCloudName(iSlot)), KEY_PREFIX + SAVE_FILE));
	}
	#endregion

	#region 파일
	private string GetFilePath(string strFile)
	{
		return GetAndroidFilePath() + "/" + strFile;
	}

	/// <summary>
	/// Returns the encrypted bytes written.
	/// </summary>
	private byte[] WriteFile(string strFile, object pData)
	{
		// The data is serialized to JSON, encoded as UTF-8, then encrypted with the file name and
		// the key KEY_PREFIX + file name.
		byte[] arrData = CEncryptor.EncryptByteToByte(Encoding.UTF8.GetBytes(JsonMapper.ToJson(pData)), strFile, KEY_PREFIX + strFile);
		// CreateDirectory does nothing when the folder already exists; WriteAllBytes then replaces
		// the whole file.
		Directory.CreateDirectory(GetAndroidFilePath());
		File.WriteAllBytes(GetFilePath(strFile), arrData);
		return arrData;
	}

	private T ReadFile<T>(string strFile) where T : class
	{
		// Uses the same per-file key as WriteFile, so the two must be changed together.
		return FromBytes<T>(CEncryptor.DecryptFileToByte(GetFilePath(strFile), KEY_PREFIX + strFile));
	}

	private T FromBytes<T>(byte[] arrData) where T : class
	{
		// Null passes through as "no data"; any other bytes go to LitJson, which throws on text it
		// cannot map to T.
		if (arrData == null)
			return null;
		return JsonMapper.ToObject<T>(Encoding.UTF8.GetString(arrData));
	}

	// LitJson 의 객체 키는 문자열
	private static Dictionary<string, V> KeyToString<K, V>(Dictionary<K, V> dicSource)
	{
		Dictionary<string, V> dicTarget = new Dictionary<string, V>();
		foreach (KeyValuePair<K, V> kv in dicSource)
		{
			dicTarget.Add(kv.Key.ToString(), kv.Value);
		}
		return dicTarget;
	}

	/// <summary>
	/// Each key is converted with Convert.ChangeType in the invariant culture; for example, "12"
	/// becomes (ushort)12 for a ushort target. The target is not cleared here, and Add throws on a
	/// key that is already present.
	/// </summary>
	private static void KeyFromString<K, V>(Dictionary<string, V> dicSource, Dictionary<K, V> dicTarget)
	{
		foreach (KeyValuePair<string, V> kv in dicSource)
		{
			dicTarget.Add((K)Convert.ChangeType(kv.Key, typeof(K), CultureInfo.InvariantCulture), kv.Value);
		}
	}

	/// <summary>
	/// Clears and refills the target in place, so the list object stays the same while its contents
	/// become a copy of the source.
	/// </summary>
	private static void SetList<T>(List<T> lstTarget, List<T> lstSource)
	{
		lstTarget.Clear();
		lstTarget.AddRange(lstSource);
	}
	#endregion
}
