/*
 * Drives the game through a HostRun from the Title scene into the Main lobby, feeds it scripted
 * steps (string commands and Action<HostRun> callbacks) and checks the text the run prints and the
 * data directory it leaves behind. Lobby adds the shared opening steps and the closing quit, then
 * cuts the output at the first "scene=Main" so assertions see only lines from the lobby on. J15,
 * J16 and J19 then start a second HostRun on run.strData to check that the first run's gains were
 * saved. J14 also starts a separate server process on a free loopback port and points the game at
 * it through the GAME_SERVER environment variable.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

// J14-J20, J27: coupons, free lobby rewards, offerwalls, Google Play, cloud, notices and screenshots, from the
// title into the lobby as a new player, each through its stand-in. Gold a test gives is its own setup.
public class ServicesTests
{
	// Title -> lobby, then the steps, then quit; what the run printed from the lobby on.
	static string Lobby(HostRun run, params object[] arrSteps)
	{
		// The opening waits 60 frames on the title, presses start, waits 300 frames and prints the
		// scene, so the "scene=Main" marker that the cut below relies on comes before any caller
		// step.
		List<object> lstSteps = new List<object> { "frames 60", "click Btt_title_start", "frames 300", "scene" };
		lstSteps.AddRange(arrSteps);
		lstSteps.Add("quit");
		// Carriage returns are stripped so the expected strings can use bare "\n" on any platform.
		string strOut = run.Start("Title", lstSteps.ToArray()).Replace("\r", "");
		// This check covers the whole output, title part included, before anything is cut away.
		Assert.DoesNotContain("Exception:", strOut);
		// If the lobby was never reached, IndexOf returns -1 and Substring throws
		// ArgumentOutOfRangeException, which fails the test.
		return strOut.Substring(strOut.IndexOf("scene=Main"));
	}

	/// <summary>
	/// Returning the lambda unchanged gives it the type Action&lt;HostRun&gt;, so it can sit among
	/// string steps in a params object[], where a bare lambda has no type to convert to.
	/// </summary>
	static Action<HostRun> Check(Action<HostRun> pCheck) => pCheck;

	/// <summary>
	/// The runtime Type from run.Type is passed as the target of HostRun.Get, which is how the run
	/// reads a static member such as WebMediator.bShown or Time.timeScale.
	/// </summary>
	static object Static(HostRun run, string strType, string strMember) => HostRun.Get(run.Type(strType), strMember);

	[Fact]
	public void J14_CouponPostsToTheServerAndGrantsItsGoodsOnce()
	{
		// Binding port 0 lets the OS pick a free loopback port; the listener is stopped straight
		// away so the server process can bind that same port.
		TcpListener pFree = new TcpListener(IPAddress.Loopback, 0);
		pFree.Start();
		int iPort = ((IPEndPoint)pFree.LocalEndpoint).Port;
		pFree.Stop();
		string strCoupons = Path.GetTempFileName();
		File.WriteAllLines(strCoupons, new[] { "* 60", "* 30" });
		// Standard output is redirected so the test can wait for the server's first line;
		// ArgumentList passes each argument on its own, so paths that contain spaces need no
		// quoting.
		ProcessStartInfo pInfo = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
		foreach (string strArg in new[] { Path.Combine(AppContext.BaseDirectory, "GameServer.dll"), "--port", iPort.ToString(), "--coupons", strCoupons })
			pInfo.ArgumentList.Add(strArg);
		using Process pServer = Process.Start(pInfo);
		try
		{
			// ReadLine blocks until the server prints its first line, so the game never sends a
			// request before the server is listening.
			Assert.StartsWith("GameServer listening", pServer.StandardOutput.ReadLine());
			// The variable is set for the whole test process, which is why the finally block
			// clears it again.
			Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + iPort);
			// quantity 60 -> coupon row 2 (10 ruby), 30 -> row 1 (shop row 301, 1000 gold), then none is left.
			string strOut = Lobby(new HostRun(), "click Btt_main_option", "frames 5",
				"click Btt_coupon", "frames 2", "coupon A", "wait 2", "labels y_count", "labels ld_count",
				"click Btt_coupon", "frames 2", "coupon B", "wait 2", "labels y_count", "labels ld_count",
				"click Btt_coupon", "frames 2", "coupon C", "wait 2", "labels y_count", "labels ld_count");
			Assert.Contains("IGAWorks: coupon dialog open", strOut);
			Assert.Contains("ruby_count=10\ngold_count=0\n", strOut);
			// After coupon B the counts are 10 rubies and 1,000 gold, and coupon C leaves both
			// counts the same once the dialog opens again, because no coupon line is left.
			Assert.EndsWith("ruby_count=10\ngold_count=1,000\nIGAWorks: coupon dialog open\nruby_count=10\ngold_count=1,000\n", strOut);
			Assert.Empty(File.ReadAllLines(strCoupons));
		}
		finally
		{
			// These run even when an assertion fails: the variable is reset, the server is killed
			// and the temp file is deleted; the using declaration then disposes the Process.
			Environment.SetEnvironmentVariable("GAME_SERVER", null);
			pServer.Kill();
			File.Delete(strCoupons);
		}
	}

	[Fact]
	public void J15_ExpiredTimersShowTheMemItemsAndEachGivesItsRewardOnce()
	{
		HostRun run = new HostRun();
		// The test's own setup: the player has won the tutorial stage (J24 plays it) and read its pages, and comes back
		// 13 hours after the last rewards (the game's own timers count the wall clock).
		Action<HostRun> pSetup = r =>
		{
			object pUser = HostRun.Get(r.Singleton("CClient"), "pUser.pUserInfo");
			HostRun.Call(HostRun.Call(r.Singleton("CClient"), "Control", Enum.Parse(r.Type("CControl+EControlID"), "CI_START_INIT")),
				"SetClearCharacterMap", HostRun.Get(pUser, "iCharacterIndex"), 10010);
			((List<int>)HostRun.Get(pUser, "lstTutorial")).AddRange(new[] { 1, 2, 3, 4, 5, 6 });
			// Reflection sets the three public timer fields 13 hours back on the local clock, so
			// the game reads each timer as expired when the lobby checks it.
			foreach (string strTime in new[] { "dtReceivedGoldTime", "dtAdPossibleOnTime", "dtAd3PossibleOnTime" })
				pUser.GetType().GetField(strTime).SetValue(pUser, DateTime.Now.AddHours(-13));
		};
		// Map 100, which opens after the tutorial, brings the lobby mems with its clear (CMainUI.MakeNpcCharacer):
		// its goblin is shot until the result comes.
		Action<HostRun> pWon = r =>
		{
			// Steps one frame at a time and stops as soon as SceneName is "result", or after 9000
			// frames; this loop asserts nothing itself.
			for (int i = 0; i < 9000 && (string)HostRun.Get(r.Type("UnityEngine.EngineLoop"), "SceneName") != "result"; i++)
				HostRun.Call(r.Type("UnityEngine.EngineLoop"), "Frame");
		};
		// The device reports its timers once a wall-clock second.
		Action<HostRun> pSecond = r => Thread.Sleep(1100);
		// The mem buttons are each clicked once after a wall-clock second has passed, and clicked
		// again at the end, after another second, to show that each reward is given only once.
		string strOut = run.Start("Title", "frames 60", pSetup, "click Btt_title_start", "frames 300", "click Btt_select_mission", "frames 5",
			"click Btt_mission1_01", "frames 150", "press Joystick_attack0", pWon, "wait 8", "click Btt_reward_back_home", "frames 300", pSecond, "frames 2",
			"labels txt_hunter_rank_num", "labels ld_count", "click Btt_mem_clickGold", "frames 2", "labels ld_count",
			"click Btt_mem_clickRuby", "frames 2", "labels y_count", "click Btt_mem_clickTV", "frames 2", "wait 16", "labels y_count",
			pSecond, "frames 2", "click Btt_mem_clickGold", "click Btt_mem_clickRuby", "click Btt_mem_clickTV", "quit").Replace("\r", "");
		Assert.DoesNotContain("Exception:", strOut);
		// The hunter rank printed in the lobby sets the expected gold gain.
		int iRank = int.Parse(Regex.Match(strOut, "txt_hunter_rank_num=(\\d+)").Groups[1].Value);
		MatchCollection arrGold = Regex.Matches(strOut, "gold_count=(\\d+)\n");
		Match pGold = arrGold[1];
		// arrGold[0] is the gold count before the gold mem is clicked and arrGold[1] is the count
		// after it. The gain must be rank × 50 or rank × 50 + 100; for example, rank 3 allows 150
		// or 250.
		Assert.Contains(int.Parse(pGold.Groups[1].Value) - int.Parse(arrGold[0].Groups[1].Value), new[] { iRank * 50, iRank * 50 + 100 });
		// Rubies start at 5 and end at 8, 9 or 10 after the ruby mem and the 16-second video.
		Assert.Matches("ruby_count=5\n(.*\n)*ruby_count=(8|9|10)\n", strOut);
		// In the second round none of the three mem buttons is active any more.
		Assert.EndsWith("host: no active object Btt_mem_clickGold\nhost: no active object Btt_mem_clickRuby\nhost: no active object Btt_mem_clickTV\n", strOut);
		string strRuby = Regex.Match(strOut, "ruby_count=(8|9|10)\n").Value;
		// A fresh run on the same data prints gold and rubies, which must match the last counts of
		// the first run, so both rewards were saved.
		string strAgain = Lobby(new HostRun(run.strData), "labels ld_count", "labels y_count");
		Assert.EndsWith(pGold.Value + strRuby, strAgain);
	}

	[Fact]
	public void J16_OfferwallsOpenAndTheInstallRewardComesOncePerPackage()
	{
		HostRun run = new HostRun();
		// The same package install is reported twice; rubies go to 10 after the first install and
		// stay at 10 after the second.
		string strOut = Lobby(run, "click Btt_main_freegold", "frames 2", "click Btt_adpop", "frames 2", "offer c1 500", "wait 1",
			"click Btt_adpop", "frames 2", "offer", "wait 1", "click Btt_Tapjoy", "frames 2", "labels ruby_count",
			"click Btt_ddungpang", "frames 2", "install com.ziopops.ddungpang", "frames 2", "labels ruby_count",
			"install com.ziopops.ddungpang", "frames 2", "labels ruby_count");
		Assert.Contains("Adpopcorn: open offerwall\n", strOut);
		Assert.Contains("Tapjoy: show content\nruby_count=0\n", strOut);
		Assert.Contains("Application.OpenURL https://play.google.com/store/apps/details?id=com.ziopops.ddungpang", strOut);
		// The session lines between the two installs come from the app leaving and coming back;
		// the count after them is still 10.
		Assert.EndsWith("ruby_count=10\nIGAWorks: end session\nIGAWorks: start session\nruby_count=10\n", strOut);
		// The completed offer's gold was given once and saved.
		Assert.EndsWith("gold_count=500\n", Lobby(new HostRun(run.strData), "labels ld_count"));
	}

	[Fact]
	public void J18_GooglePlayMenuSignsInShowsBothListsAndUpgradesReportProgress()
	{
		HostRun run = new HostRun();
		// Reflection sets 10000 gold through the iGold property so the five upgrades of item 101
		// can be paid for.
		List<object> lstSteps = new List<object> { "click Btt_show_googleplay_menu", "frames 2", "click Btt_google_ShowAchievementsUI", "frames 2",
			"click Btt_google_ShowLeaderboardUI", "frames 2", "click Btt_googleplay_close", "frames 2",
			Check(r => { object pUser = HostRun.Get(r.Singleton("CClient"), "pUser.pUserInfo"); pUser.GetType().GetProperty("iGold").SetValue(pUser, 10000); }),
			"click Btt_main_shop", "frames 10" };
		for (int i = 0; i < 5; ++i)
			lstSteps.AddRange(new object[] { "click Btt_shop_gacha101", "frames 2", "click Btt_shop_buy_item_upgrade", "frames 2" });
		string strOut = Lobby(run, lstSteps.ToArray());
		Assert.Contains("PlayGames: achievements UI (0 achievements)\n", strOut);
		Assert.Contains("PlayGames: leaderboard UI (0 boards)\n", strOut);
		// The progress report is read from PlayGames.txt in the data directory, not from the
		// printed output.
		Assert.Contains("achievement\tACH_weapon_5\t100", File.ReadAllText(Path.Combine(run.strData, "PlayGames.txt")));
	}

	[Fact]
	public void J19_CloudLoadBringsBackTheSavedProgressAndAutoSaveIsKept()
	{
		HostRun run = new HostRun();
		string strOut = Lobby(run, "click Btt_main_cloud", "frames 2", "labels txt_date01", "click Btt_cloud_save", "frames 2",
			"click Btt_popup_set_ok_no_ok9999", "frames 2", "click Btt_cloud_close", "frames 2",
			"click Btt_main_freegold", "frames 2", "click Btt_ddungpang", "frames 2", "install com.ziopops.ddungpang", "frames 2",
			"click Btt_freegold_close", "frames 2", "labels ruby_count",
			"click Btt_main_cloud", "frames 2", "click Btt_cloud_load", "frames 2", "click Btt_popup_set_ok_no_ok9999", "frames 5",
			"labels ruby_count", "click auto_Checkbox01", "frames 2");
		Assert.Contains("ruby_count=10\n", strOut);
		Assert.EndsWith("ruby_count=0\n", strOut);
		// The first Check stores the option control in pOption and the second reads it, so these
		// two steps must stay in this order.
		object pOption = null;
		Lobby(new HostRun(run.strData), Check(r => pOption = HostRun.Call(r.Singleton("CClient"), "Control", Enum.Parse(r.Type("CControl+EControlID"), "CI_OPTION_CONTROL"))),
			Check(r => Assert.True((bool)HostRun.Get(pOption, "bCloudAutoSave"))));
	}

	[Fact]
	public void J20_NoticeOpensTheWebViewAndItsCloseButtonClosesIt()
	{
		// The static bShown is true while the notice web view is open and false after close; the
		// second close click finds no active button.
		string strOut = Lobby(new HostRun(), "click Btt_main_notice", "frames 2", Check(r => Assert.True((bool)Static(r, "WebMediator", "bShown"))),
			"click Btt_notice_close", "frames 2", Check(r => Assert.False((bool)Static(r, "WebMediator", "bShown"))), "click Btt_notice_close");
		Assert.Matches("WebMediator: load https://game\\.nanoo\\.so/\\w+\n", strOut);
		Assert.EndsWith("host: no active object Btt_notice_close\n", strOut);
	}

	[Fact]
	public void J27_ScreenshotWritesAPngAndItsPopupSharesAndCloses()
	{
		HostRun run = new HostRun();
		string strOut = Lobby(run, "click Btt_main_screenshot", "frames 2", "click Btt_popup_ScreenShot_facebook", "frames 2",
			"labels txt_popup_set_ok_contents", "click Btt_popup_set_ok9999", "frames 2", "install com.facebook.katana",
			"click Btt_popup_ScreenShot_facebook", "frames 2", "labels txt_popup_set_ok_contents", "click Btt_popup_ScreenShot_etc", "frames 2",
			"click Btt_close_ScreenShot", "frames 2", Check(r => Assert.Equal(1f, (float)Static(r, "UnityEngine.Time", "timeScale"))),
			"click Btt_close_ScreenShot");
		// Exactly one .png must exist in the data directory, and its path is reused in the share
		// lines checked below.
		string strPng = Assert.Single(Directory.GetFiles(run.strData, "*.png"));
		// The first four bytes must be the PNG file signature's start; the [..4] range copies them
		// into a new array for the element-wise comparison.
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(strPng)[..4]);
		// Sharing before the package is installed shows this failure pop-up.
		Assert.Contains("txt_popup_set_ok_contents9999=페이스북 공유에 실패했습니다.\n", strOut);
		// installed, the app shares as the chooser does, with no failure pop-up
		Assert.Contains("start session\nAndroidManager: share " + strPng + "\nAndroidManager: share " + strPng + "\n", strOut);
		// The second close click finds the screenshot pop-up already gone.
		Assert.EndsWith("host: no active object Btt_close_ScreenShot\n", strOut);
	}
}
