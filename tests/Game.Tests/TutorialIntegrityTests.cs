using System;
using System.Threading;
using Xunit;

// J22 the tutorial and J31 the integrity checks, from the host as a player would.
public class TutorialIntegrityTests
{
	// Runs the host; an exception in game code is a fault.
	// The tutorial closes only after its page has shown for over a second of the wall clock (CClock).
	static readonly Action<HostRun> s_pReadTime = r => Thread.Sleep(2100);

	// The stage the player picked (the test's own call stands for the stage button).
	static Action<HostRun> Select(int iMap) => r =>
	{
		object pGameMode = HostRun.Get(r.Singleton("CClient"), "pGameMode");
		pGameMode.GetType().GetField("iSelectMap").SetValue(pGameMode, iMap);
	};

	[Fact]
	public void J22_TheTutorialPagesOfTheLobbyAndTheFirstStageGoOnByATouchAndAreNotShownAgain()
	{
		HostRun run = new HostRun();
		string strSteps = "";
		Action<HostRun> pStep = r => strSteps += HostRun.Get(r.Type("UnityEngine.Time"), "timeScale") + ":"
			+ string.Join(",", (System.Collections.Generic.List<int>)HostRun.Get(r.Singleton("CClient"), "pUser.pUserInfo.lstTutorial")) + ";";
		// the lobby: a touch at once is too early and keeps the page
		string strOut = run.Play("Main", "frames 100", "labels txt_tutorial", "click Btt_tutorial", "frames 2", "labels txt_tutorial",
			s_pReadTime, "click Btt_tutorial", "frames 2", "labels txt_tutorial", pStep, s_pReadTime, "click Btt_tutorial", "frames 2",
			"labels txt_tutorial", "quit");
		string strMain = "txt_tutorial=This is the lobby: your hunter, gold and ruby. Touch to go on.\n";
		Assert.EndsWith(strMain + strMain + "txt_tutorial=Press Start to go to your first stage.\n", strOut.Replace("\r", ""));

		// the first stage: each page stops the battle until it is touched
		strOut = new HostRun(run.strData).Play("Loading", Select(10010), "frames 150", "labels txt_tutorial", pStep, s_pReadTime,
			"click Btt_tutorial", "frames 1", pStep, "frames 300", "labels txt_tutorial", s_pReadTime, "click Btt_tutorial", "frames 300",
			"labels txt_tutorial", s_pReadTime, "click Btt_tutorial", "frames 1", pStep, "quit");
		Assert.Contains("txt_tutorial=Move with the left stick.\ntxt_tutorial=Your skill is charged: press the skill button.\n"
			+ "txt_tutorial=You were hit: evade with the evade button.\n", strOut.Replace("\r", ""));
		Assert.Equal("1:1,2;0:1,2;1:1,2,4;1:1,2,4,5,6;", strSteps);

		// the next start shows none of them again
		strOut = new HostRun(run.strData).Play("Main", "frames 100", "labels txt_tutorial", "quit")
			+ new HostRun(run.strData).Play("Loading", Select(10010), "frames 300", "labels txt_tutorial", "quit");
		Assert.DoesNotContain("txt_tutorial", strOut);
	}

	static Action<HostRun> Device(string strField, object pValue) =>
		r => r.Type("AndroidManager").GetField(strField).SetValue(null, pValue);

	static string Frozen(HostRun r) =>
		HostRun.Get(r.Singleton("CGlobalUI"), "bDissconnectionApp") + " " + HostRun.Get(r.Type("UnityEngine.Time"), "timeScale");

	[Fact]
	public void J31_HonestDeviceAnswersLetPlayGoOnAClockDriftOrASuspiciousAppStopsIt()
	{
		// the clock check starts 10 s of game time after the lobby's start; then one report a wall second
		HostRun run = new HostRun();
		string strState = "";
		Action<HostRun> pState = r => strState += Frozen(r) + ";";
		string strOut = run.Play("Title", "frames 60", "click Btt_title_start", "frames 360", (Action<HostRun>)(r => Thread.Sleep(2100)), "frames 5", pState,
			Device("dClockRateForTest", 20.0), (Action<HostRun>)(r => Thread.Sleep(1000)), "frames 5", pState, "labels popup",
			"click Btt_main_character", "frames 30", "scene", "quit");
		Assert.Equal("False 1;True 0;", strState);
		Assert.Contains("txt_popup_set_ok_contents9999=게임을 실행할 수 없습니다. 게임을 종료합니다.", strOut);
		Assert.EndsWith("scene=Main", strOut.Trim());

		// a cheat tool installed on the device
		strState = "";
		strOut = new HostRun().Play("Title", "frames 60", "click Btt_title_start", "frames 30", "scene", pState,
			"install com.cih.game_cih", "away", "frames 5", pState, "labels popup", "click Btt_main_character", "frames 30", "scene", "quit");
		Assert.Equal("False 1;True 0;", strState);
		Assert.Contains("txt_popup_set_ok_contents9999=게임을 실행할 수 없습니다. 게임을 종료합니다.", strOut);
		Assert.EndsWith("scene=Main", strOut.Trim());
	}
}
