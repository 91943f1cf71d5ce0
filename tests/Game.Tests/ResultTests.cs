using System;
using System.Collections;
using System.Collections.Generic;
using Xunit;

// J24 (end) losing, continue and give-up; J25 result; J26 ending; J28 review: each run from the host as a player would.
public class ResultTests
{
	static object UserInfo(HostRun r) { return HostRun.Get(r.Singleton("CClient"), "pUser.pUserInfo"); }
	static object GameMode(HostRun r) { return HostRun.Get(r.Singleton("CClient"), "pGameMode"); }
	static object Player(HostRun r) { return HostRun.Call(UserInfo(r), "GetMainPlayer"); }
	static string State(HostRun r) { return HostRun.Get(r.Singleton("CState"), "EventState").ToString(); }
	static string Scene(HostRun r) { return (string)HostRun.Get(r.Type("UnityEngine.EngineLoop"), "SceneName"); }
	static float Now(HostRun r) { return (float)HostRun.Get(r.Type("UnityEngine.Time"), "time"); }
	static float TimeScale(HostRun r) { return (float)HostRun.Get(r.Type("UnityEngine.Time"), "timeScale"); }

	static object UnitManager(HostRun r)
	{
		object pPlay = HostRun.Get(r.Type("CSingletonMono`1").MakeGenericType(r.Type("CGamePlay")), "Instance");
		return HostRun.Call(pPlay, "Manager", Enum.Parse(r.Type("CManager+EManagerID"), "MI_UNIT_MANAGER"));
	}

	static object UserUnit(HostRun r) { return HostRun.Call(UnitManager(r), "GetUserUnit"); }

	// A live monster with a weapon zone.
	static object Monster(HostRun r)
	{
		foreach (object pUnit in (IEnumerable)HostRun.Get(UnitManager(r), "lstUnit"))
			if (pUnit != null && HostRun.Get(pUnit, "eUnitType").ToString() == "monster" && !(bool)HostRun.Get(pUnit, "pUnitInfo.bDied") && Zone(pUnit, "WEAPON") != null)
				return pUnit;
		return null;
	}

	// The zone of that part (BODY, WEAPON, ...) of a unit.
	static object Zone(object pUnit, string strPart)
	{
		foreach (object pZone in (IEnumerable)HostRun.Get(pUnit, "lstCollisionProcess"))
			if (HostRun.Get(pZone, "COLLISION_PART").ToString() == strPart)
				return pZone;
		return null;
	}

	static object Collider(HostRun r, object pZone) { return pZone.GetType().GetMethod("GetComponent", new[] { typeof(Type) }).Invoke(pZone, new object[] { r.Type("UnityEngine.Collider") }); }

	static object ClearInfo(HostRun r, int iMap)
	{
		object pMapControl = HostRun.Call(r.Singleton("CClient"), "Control", Enum.Parse(r.Type("CControl+EControlID"), "CI_START_INIT"));
		return ((IDictionary)HostRun.Get(pMapControl, "dicClearMapInfo"))[iMap];
	}

	// The player has been through the tutorials (the test's own call).
	static void TutorialsDone(HostRun r)
	{
		((List<int>)HostRun.Get(UserInfo(r), "lstTutorial")).AddRange(new[] { 1, 2, 3, 4, 5, 6 });
	}

	// The test's own call standing for what a won battle leaves to the result screen: the stage, the win, its start
	// time, the hunt's exp and gold and the user's HP logged at the end (CCharacter.SetHpLog); and for the way there
	// (the session went through Main, whose notice the player saw).
	static Action<HostRun> Won(int iMap, float fSeconds, int iExp, int iGold, float fHp)
	{
		return r =>
		{
			TutorialsDone(r);
			HostRun.Set(r.Singleton("CGlobalUI"), "bShowAttentionPanelToday", true);
			HostRun.Set(GameMode(r), "iSelectMap", iMap);
			HostRun.Set(GameMode(r), "bWin", true);
			HostRun.Set(GameMode(r), "fStartTime", Now(r) - fSeconds);
			HostRun.Set(Player(r), "iRewardExp", iExp);
			HostRun.Set(Player(r), "iRewardGold", iGold);
			object pCharacter = HostRun.Get(UserInfo(r), "pMainCharacter");
			HostRun.Set(pCharacter, "fLogHpNow", fHp);
			HostRun.Set(pCharacter, "fLogHpMax", 300f);
		};
	}

	// Frames run (as "frames" runs them) until the condition holds; fails after iSeconds of game time.
	static Action<HostRun> Until(Func<HostRun, bool> pUntil, int iSeconds = 200)
	{
		return r =>
		{
			for (int i = 0; i < iSeconds * 30 && !pUntil(r); ++i)
				HostRun.Call(r.Type("UnityEngine.EngineLoop"), "Frame");
			Assert.True(pUntil(r), "not reached at " + Now(r) + " in " + Scene(r));
		};
	}

	[Fact]
	public void J24_DeathOffersAContinueForARubyOrAnAdAndGiveUpReturnsToMainWithTheHuntReset()
	{
		string strOut = new HostRun().Play("Loading",
			// the stage button of 10101 (the test's own call) for a player with 2 rubies
			(Action<HostRun>)(r => { TutorialsDone(r); HostRun.Set(GameMode(r), "iSelectMap", 10101); HostRun.Set(UserInfo(r), "iCash", 2); }),
			// standing still, the user dies to the monsters: the continue pop-up
			Until(r => State(r) == "ESTATE_CONTINUE"),
			// a heal still running (a heart, a blood orb) does not raise the dead user's HP
			(Action<HostRun>)(r => HostRun.Call(HostRun.Call(HostRun.Get(r.Type("CSingletonMono`1").MakeGenericType(r.Type("CGamePlay")), "Instance"), "Manager",
				Enum.Parse(r.Type("CManager+EManagerID"), "MI_TRIGGER_MANAGER")), "CreateTrigger",
				Activator.CreateInstance(r.Type("CTriggerRecoverHp"), Now(r), 1f, (int)HostRun.Get(UserUnit(r), "iIndex"), 30))), "frames 40",
			// a swing under way lands on the dead user: a monster's weapon zone touches the user's body
			(Action<HostRun>)(r => HostRun.Call(Zone(Monster(r), "WEAPON"), "OnTriggerEnter", Collider(r, Zone(UserUnit(r), "BODY")))),
			(Action<HostRun>)(r => Assert.Equal(0f, HostRun.Get(UserUnit(r), "pPlayerInfo.fHP"))),
			"labels txt_ruby_pay_num", "click Btt_popup_set_continue_reload", "frames 1",
			(Action<HostRun>)(r =>
			{
				Assert.Equal(1, HostRun.Get(UserInfo(r), "iCash"));
				Assert.Equal(HostRun.Get(UserUnit(r), "pPlayerInfo.fMaxHP"), HostRun.Get(UserUnit(r), "pPlayerInfo.fHP"));
				Assert.Equal(3.5f, (float)HostRun.Get(UserUnit(r), "pPlayerInfo.fUnBeatableTime") - Now(r), 1);
				Assert.Equal("ESTATE_PLAYING", State(r));
			}),
			// the monsters hit the revived user again; the one continue of the stage is spent: the next death loses the stage
			Until(r => (float)HostRun.Get(UserUnit(r), "pPlayerInfo.fHP") < 300f, 30), Until(r => Scene(r) == "result"), "wait 4", "labels txt_result04",
			(Action<HostRun>)(r =>
			{
				Assert.False((bool)HostRun.Get(ClearInfo(r, 10101), "bMapClear"));
				Assert.Equal("F", HostRun.Get(ClearInfo(r, 10101), "eMapResult").ToString());
			}),
			"click Btt_next", "click Btt_reward_onemore", Until(r => Scene(r) == "GamePlay"),
			Until(r => State(r) == "ESTATE_CONTINUE"), "labels txt_ruby_pay_num",
			// the video: the player watches it for 16 s of the wall clock (the app paused behind it), then it closes
			"click Btt_popup_set_ads_reload", "frames 1", "sleep 16", "frames 2",
			(Action<HostRun>)(r =>
			{
				Assert.Equal("ESTATE_PLAYING", State(r));
				Assert.Equal(1f, TimeScale(r));
				Assert.False((bool)HostRun.Get(r.Singleton("CGlobalUI"), "bDissconnectionApp"));
				Assert.Equal(1, HostRun.Get(UserInfo(r), "iCash"));
				Assert.Equal(HostRun.Get(UserUnit(r), "pPlayerInfo.fMaxHP"), HostRun.Get(UserUnit(r), "pPlayerInfo.fHP"));
			}),
			// a kill, then the option pop-up's give-up
			"press Joystick_attack0", Until(r => (int)HostRun.Get(Player(r), "iRewardExp") > 0), "release Joystick_attack0",
			"click Btt_option", "frames 1", "click Btt_giveup_okOpenGiveUp", Until(r => Scene(r) == "Main"),
			(Action<HostRun>)(r =>
			{
				Assert.Equal(0, HostRun.Get(Player(r), "iRewardExp"));
				Assert.Equal(0, HostRun.Get(Player(r), "iRewardGold"));
				Assert.Empty((IDictionary)HostRun.Get(r.Singleton("CGlobalUI"), "dicHuntMonster"));
				Assert.Equal(1f, TimeScale(r));
			}));

		Assert.Matches("txt_ruby_pay_num=\\(2\\)\n(.*\n)*txt_result04=\\+ 0\nhost: no active object Btt_next\n(.*\n)*txt_ruby_pay_num=\\(1\\)\n", strOut);
		Assert.Contains("Adbrix: retention gameReload_0", strOut);
	}

	[Fact]
	public void J25_AWinAddsTheHuntGradesAndRecordsTheClearGrantsARelicSavesAndNextOpensTheStageSelect()
	{
		HostRun run = new HostRun();
		// 10102 won in 100 s with 280 of 300 HP left, a hunt of 406 exp and 50 gold
		string strOut = run.Play("result", Won(10102, 100f, 406, 50, 280f), "frames 1", "key A", "frames 1",
			(Action<HostRun>)(r => Assert.Equal(5f, TimeScale(r))),
			Until(r => HostRun.Call(r.Type("UnityEngine.GameObject"), "Find", "txt_get_relic") != null, 10), "labels relic",
			Until(r => TimeScale(r) == 1f, 10), "labels txt_",
			(Action<HostRun>)(r =>
			{
				Assert.Equal(50, HostRun.Get(UserInfo(r), "iGold"));
				Assert.Equal(3, Convert.ToInt32(HostRun.Get(UserInfo(r), "pMainCharacter.btLevel")));
				object pClear = ClearInfo(r, 10102);
				Assert.Equal("SS", HostRun.Get(pClear, "eMapResult").ToString());
				Assert.Equal(1, HostRun.Get(pClear, "iClearCount"));
				Assert.Equal(1, HostRun.Get(pClear, "iMaxRound"));
				Assert.Equal(100000L, HostRun.Get(pClear, "lClearTime"));
			}),
			"wait 5", "click Btt_next", Until(r => Scene(r) == "Main"),
			Until(r => HostRun.Call(HostRun.Get(r.Type("CSingletonMono`1").MakeGenericType(r.Type("CMainUI")), "Instance"),
				"GetChildUI", Enum.Parse(r.Type("CChildUI+EChildID"), "selectMission")) != null, 30));

		Assert.Contains("txt_result01=+ 50\n", strOut);
		Assert.Contains("txt_result04=+ 406\n", strOut);
		Assert.Contains("txt_result06=3\n", strOut);
		Assert.Contains("txt_exp_num=35.3%\n", strOut);
		Assert.Contains("txt_get_relic=피의 반지 ★★★\n", strOut);
		// saved: the next start reads the clear and the gold back
		new HostRun(run.strData).Play("Main", (Action<HostRun>)(r =>
		{
			Assert.Equal(50, HostRun.Get(UserInfo(r), "iGold"));
			Assert.Equal(100000L, HostRun.Get(ClearInfo(r, 10102), "lClearTime"));
		}));
		// a tap once the exp bar has filled speeds nothing up
		new HostRun().Play("result", Won(10102, 100f, 406, 50, 280f),
			Until(r => HostRun.Call(r.Type("UnityEngine.GameObject"), "Find", "Btt_reward_back_home") != null, 20), "key A", "frames 2",
			(Action<HostRun>)(r => Assert.Equal(1f, TimeScale(r))));
	}

	[Fact]
	public void J26_WinningTheEndingStageRollsTheEndingATapSpeedsItUpAndSkipOrTheEndGoesToTitle()
	{
		HostRun run = new HostRun();
		int iStart = 0;
		Func<HostRun, int> pFrame = r => (int)HostRun.Get(r.Type("UnityEngine.EngineLoop"), "s_iFrame");
		string strOut = run.Play("result", Won(10117, 200f, 50, 30, 100f), "frames 1", "labels First_clear",
			Until(r => Scene(r) == "Ending", 30), "frames 1", "labels txt_ending", (Action<HostRun>)(r => iStart = pFrame(r)),
			"frames 30", "key A", "frames 1", (Action<HostRun>)(r => Assert.Equal(4f, TimeScale(r))),
			Until(r => Scene(r) == "Title", 30),
			// the credits take 16.6 s of game time (500 frames at ×1, 150 at ×4), then Title comes in 5 s
			(Action<HostRun>)(r => Assert.InRange(pFrame(r) - iStart, 250, 400)));
		Assert.Contains("First_clear_txt=+10\n", strOut);
		Assert.Contains("txt_ending=노멀 난이도를 모두 클리어했습니다!\n", strOut);

		// cleared before: the result offers the ending; skip leaves it
		new HostRun(run.strData).Play("result", Won(10117, 200f, 50, 30, 100f), "frames 1",
			(Action<HostRun>)(r => Assert.Equal(10, HostRun.Get(UserInfo(r), "iCash"))),
			"wait 8", "click Btt_view_ending", Until(r => Scene(r) == "Ending", 5), "frames 2", "click Btt_skip",
			Until(r => Scene(r) == "Title", 3));
	}

	[Fact]
	public void J28_ReviewOpensTheMarketAndTheRewardIsGivenOnceOnReturn()
	{
		HostRun run = new HostRun();
		// the player has cleared stage 10110 before (the test's own call): the result screen offers the review
		Action<HostRun> pCleared = r => HostRun.Call(HostRun.Call(r.Singleton("CClient"), "Control", Enum.Parse(r.Type("CControl+EControlID"), "CI_START_INIT")),
			"SetClearCharacterMap", HostRun.Get(UserInfo(r), "iCharacterIndex"), 10110);
		string strOut = run.Play("result", pCleared, "wait 5", "click Btt_review", "frames 1", "away", "frames 1",
			(Action<HostRun>)(r => Assert.True((bool)HostRun.Get(UserInfo(r), "bFlagReview"))),
			"click Btt_review", "away", "click Btt_reward_back_home", Until(r => Scene(r) == "Main", 5));
		Assert.Contains("Application.OpenURL market://details?id=com.example.game\n", strOut);
		Assert.Contains("host: no active object Btt_review\n", strOut);

		// saved: the next result screen offers no review
		strOut = new HostRun(run.strData).Play("result", pCleared, "wait 5", "click Btt_review", "click Btt_reward_back_home", "frames 1");
		Assert.EndsWith("host: no active object Btt_review\n", strOut);
	}
}
