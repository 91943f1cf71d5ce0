using System;
using System.Linq;
using System.Threading;
using Xunit;

// J22 the tutorial and J31 the integrity checks, from the host as a player would.
public class TutorialIntegrityTests
{
	// Runs the host; an exception in game code is a fault.
	static string Play(HostRun run, string strScene, params object[] arrSteps)
	{
		string strOut = run.Start(strScene, arrSteps);
		Assert.DoesNotContain("Exception:", strOut);
		return strOut;
	}

	// The tutorial closes only after its page has shown for over a second of the wall clock (CClock).
	static readonly Action<HostRun> s_pReadTime = r => Thread.Sleep(2100);

	[Fact]
	public void J22_TheLobbyTutorialStepsShowGoOnByATouchAndAreNotShownAgain()
	{
		HostRun run = new HostRun();
		string strSaved = "";
		Action<HostRun> pSaved = r => strSaved += string.Join(",", (System.Collections.Generic.List<int>)HostRun.Get(r.Singleton("CClient"), "pUser.pUserInfo.lstTutorial")) + ";";
		// a touch at once is too early and keeps the page
		string strOut = Play(run, "Title", "frames 60", "click Btt_title_start", "frames 100", pSaved, "labels txt_tutorial",
			"click Btt_tutorial", "frames 2", "labels txt_tutorial", s_pReadTime, "click Btt_tutorial", "frames 2", "labels txt_tutorial",
			pSaved, s_pReadTime, "click Btt_tutorial", "frames 2", "labels txt_tutorial", "quit");
		string strMain = "txt_tutorial=This is the lobby: your hunter, gold and ruby. Touch to go on.\n";
		Assert.Contains(strMain + strMain + "txt_tutorial=Press Start to go to your first stage.\n", strOut.Replace("\r", ""));
		Assert.Single(strOut.Split("Press Start").Skip(1));
		Assert.Equal(";1,2;", strSaved);

		strOut = Play(new HostRun(run.strData), "Title", "frames 60", "click Btt_title_start", "frames 100", "scene", "labels txt_tutorial", "quit");
		Assert.EndsWith("scene=Main", strOut.Trim());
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
		string strOut = Play(run, "Title", "frames 60", "click Btt_title_start", "frames 360", s_pReadTime, "frames 5", pState,
			Device("dClockRateForTest", 20.0), (Action<HostRun>)(r => Thread.Sleep(1000)), "frames 5", pState, "labels popup",
			"click Btt_main_character", "frames 30", "scene", "quit");
		Assert.Equal("False 1;True 0;", strState);
		Assert.Contains("txt_popup_set_ok_contents9999=게임을 실행할 수 없습니다. 게임을 종료합니다.", strOut);
		Assert.EndsWith("scene=Main", strOut.Trim());

		run = new HostRun();
		strState = "";
		strOut = Play(run, "Title", "frames 60", Device("strSuspiciousAppForTest", "com.example.cheat|Cheat|ko"),
			"click Btt_title_start", "frames 30", "scene", pState, "labels popup", "click Btt_main_play", "frames 30", "scene", "quit");
		Assert.Equal("True 0;", strState);
		Assert.Contains("txt_popup_set_ok_contents9999=게임을 실행할 수 없습니다. 게임을 종료합니다.", strOut);
		Assert.EndsWith("scene=Main", strOut.Trim());
	}
}
