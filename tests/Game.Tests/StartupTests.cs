/*
 * Drives the game through HostRun, which plays a named scene through a list of steps and returns
 * the text it printed. The steps are strings such as "frames N", "click X", "key", "labels",
 * "scene" and "quit", plus Action<HostRun> callbacks that read or set game state by reflection. A
 * new HostRun built from run.strData starts again on the data the earlier run left, so a second
 * run shows what was saved.
 */
using System;
using System.Collections.Generic;
using Xunit;

// J1 start-up checks, J2 login and logout, J3 Title, J29 the save file: each run from the host as a player would.
public class StartupTests
{
	/// <summary>
	/// Looks up the option control by parsing the enum member name and passing it to CClient's
	/// Control. J29 reads its eSound through this.
	/// </summary>
	static object Option(HostRun r)
	{
		return HostRun.Call(r.Singleton("CClient"), "Control", Enum.Parse(r.Type("CControl+EControlID"), "CI_OPTION_CONTROL"));
	}

	// The scenes the run's "scene" lines printed, in order.
	static string Scenes(string strOut)
	{
		List<string> lst = new List<string>();
		// Output lines may end in "\r". Trim removes it before Substring(6) drops "scene=", so
		// "scene=Main\r" gives "Main". Output with no scene lines gives "".
		foreach (string strLine in strOut.Split('\n'))
			if (strLine.StartsWith("scene="))
				lst.Add(strLine.Trim().Substring(6));
		return string.Join(" ", lst);
	}

	[Fact]
	public void J1_PatchChecksTheDeviceInOrderThenTheSignatureCheckRefusesForGood()
	{
		HostRun run = new HostRun();
		List<string> lstChecks = new List<string>();
		List<object> lstSteps = new List<object>();
		// Each of the 30 single-frame steps records the device check only when it differs from the
		// last one recorded. Checks of A, A, B over three frames therefore give A, B, so the list
		// holds the order of checks, not one entry per frame.
		for (int i = 0; i < 30; ++i)
		{
			// a mistake on the way: Esc opens the quit pop-up, Cancel closes it
			if (i == 2)
				lstSteps.AddRange(new object[] { "key Escape", "frames 1", "click Btt_quit_cancel" });
			lstSteps.Add("frames 1");
			lstSteps.Add((Action<HostRun>)(r =>
			{
				string strCheck = HostRun.Call(r.Singleton("CState"), "GetDeviceCheck").ToString();
				if (lstChecks.Count == 0 || lstChecks[lstChecks.Count - 1] != strCheck)
					lstChecks.Add(strCheck);
			}));
		}
		// After 300 more frames the app must be frozen for good: the disconnection flag is set and
		// timeScale is 0.
		lstSteps.AddRange(new object[] { "frames 300", "scene", "labels" });
		lstSteps.Add((Action<HostRun>)(r =>
		{
			Assert.True((bool)HostRun.Get(r.Singleton("CGlobalUI"), "bDissconnectionApp"));
			Assert.Equal(0f, (float)HostRun.Get(r.Type("UnityEngine.Time"), "timeScale"));
		}));
		// The popup's OK is the step expected to produce the Application.Quit line asserted below.
		lstSteps.AddRange(new object[] { "click Btt_popup_set_ok9999", "frames 1" });
		string strOut = run.Play("Patch", lstSteps.ToArray());

		Assert.Equal(new[] { "defaultLanguage", "checkNetworkState", "checkVersion", "initPaymentSystem", "checkSign" }, lstChecks);
		Assert.Contains("txt_Version=Ver. 1.0", strOut);
		Assert.Contains("txt_popup_set_ok_contents9999=", strOut);
		Assert.Contains("scene=Patch", strOut);
		Assert.DoesNotContain("host: no active", strOut);
		Assert.Contains("Application.Quit", strOut);
	}

	[Fact]
	public void J2_GuestLoginIsShutBehindTheChecksAndGooglePlaySignsInFromTheOptions()
	{
		HostRun run = new HostRun();
		// The guest button is clicked before and after 60-frame waits. The host reports it as not
		// active both times, and the scene is still Patch.
		string strOut = run.Play("Patch", "frames 1", "click Btt_login_guest", "frames 60", "click Btt_login_guest", "frames 60", "scene", "quit");
		// no code shows the guest login: the way to Title stays shut, before and after the signature check
		Assert.Contains("host: no active object Btt_login_guest", strOut);
		Assert.Contains("scene=Patch", strOut);

		string strLogin = "";
		// Each call appends eLoginType and a space. With two calls, one before and one after the
		// logout click, the expected string holds both values in order.
		Action<HostRun> pLogin = r => strLogin += HostRun.Get(r.Singleton("CFileControl"), "eLoginType") + " ";
		strOut = new HostRun(run.strData).Play("Title", "frames 60", pLogin, "click Btt_title_start", "frames 100",
			"click Btt_main_option", "frames 5", "labels login_google", "click Btt_google_logout", "frames 5", "labels login_google", pLogin, "quit");
		string[] arrLabel = strOut.Replace("\r", "").Split('\n');
		// The first and last printed Label_login_google lines must differ, so the label changed
		// across the logout click.
		Assert.NotEqual(Array.Find(arrLabel, s => s.StartsWith("Label_login_google")), Array.FindLast(arrLabel, s => s.StartsWith("Label_login_google")));
		Assert.Equal("none goole ", strLogin);
		Assert.DoesNotContain("host: no active", strOut);
	}

	// The guest logout resets the user and restarts at Patch's version check; the restarted game must
	// play as a new player again (with the characters the code gives) and save so.
	[Fact]
	public void J2_GuestLogoutResetsTheUserAndTheRestartedGamePlaysAndSavesANewPlayer()
	{
		HostRun run = new HostRun();
		Action<HostRun> pProgress = r =>
		{
			// Sets gold to 500 and saves it, so the later reset has to undo a change that was
			// already written.
			object pUser = HostRun.Get(r.Singleton("CClient"), "pUser.pUserInfo");
			pUser.GetType().GetProperty("iGold").SetValue(pUser, 500);
			HostRun.Call(r.Singleton("CFileControl"), "SaveFile", false, false);
		};
		// The logout is first declined with the no button, then pressed again and confirmed. The
		// final OK restarts the game, and the three "scene" steps print Patch, Title and Main.
		string strOut = run.Play("Title", "frames 60", "click Btt_title_start", "frames 100", pProgress,
			"click Btt_main_option", "frames 5", "click Btt_guest_logout", "frames 1", "click Btt_popup_set_ok_no_no9999",
			"frames 1", "click Btt_guest_logout", "frames 1", "click Btt_popup_set_ok_no_ok9999", "frames 1",
			"labels popup", "click Btt_popup_set_ok9999", "frames 2", "scene", "frames 60", "scene",
			"click Btt_title_start", "frames 100", "scene", "labels player", "labels _count", "quit");
		Assert.Contains("txt_popup_set_ok_contents9999=로그아웃 되었습니다. 게임을 다시 시작합니다.", strOut);
		// Only the output from the restart at Patch on is checked, so the labels come from the
		// restarted game.
		string strAfter = strOut.Substring(strOut.IndexOf("scene=Patch"));
		Assert.Equal("Patch Title Main", Scenes(strOut));
		Assert.Contains("txt_player_name=이름 없음", strAfter);
		Assert.Contains("txt_player_HP_num=300", strAfter);
		Assert.Contains("gold_count=0", strAfter);

		// A fresh start from the saved data still shows the new player, so the reset player was
		// saved.
		strOut = new HostRun(run.strData).Play("Title", "frames 60", "click Btt_title_start", "frames 100", "labels player", "labels _count", "quit");
		Assert.Contains("txt_player_name=이름 없음", strOut);
		Assert.Contains("txt_player_HP_num=300", strOut);
		Assert.Contains("gold_count=0", strOut);
	}

	[Fact]
	public void J3_TitleGoesToMainOnAClickOnceLoadedAndItsQuitPopupQuits()
	{
		HostRun run = new HostRun();
		// The click at frame 1 is before Title has loaded and does nothing, so the first "scene"
		// prints Title. The click after Escape and Cancel reaches Main.
		string strOut = run.Play("Title", "frames 1", "click Btt_title_start", "frames 5", "scene",
			"frames 60", "key Escape", "frames 1", "click Btt_quit_cancel", "frames 1", "click Btt_title_start", "frames 5", "scene", "quit");
		Assert.Equal("Title Main", Scenes(strOut));

		strOut = new HostRun(run.strData).Play("Title", "frames 60", "key Escape", "frames 1", "click Btt_quit_ok", "frames 1", "scene");
		Assert.Contains("Application.Quit", strOut);
		Assert.DoesNotContain("host: no active", strOut);

		// on a device set to a comma decimal separator the tables' decimals read as written (Balrog's shadow 1.2,
		// passive 1001's damage 0.2)
		System.Globalization.CultureInfo pCulture = System.Globalization.CultureInfo.CurrentCulture;
		// de-DE uses a comma decimal separator. The finally block restores the culture so later
		// tests are not affected.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		Func<HostRun, string, object> Control = (r, strID) => HostRun.Call(r.Singleton("CClient"), "Control", Enum.Parse(r.Type("CControl+EControlID"), strID));
		try
		{
			new HostRun(run.strData).Play("Title", "frames 60", (Action<HostRun>)(r =>
			{
				Assert.Equal(1.2f, HostRun.Get(HostRun.Call(Control(r, "CI_CHARACTER_CONTROL"), "GetCharacterInfo", 1), "fShadowScale"));
				Assert.Equal(0.2f, HostRun.Get(HostRun.Call(Control(r, "CI_SKILL_CONTROL"), "GetSkillPassive", 1001), "fDamagePercent"));
			}), "quit");
		}
		finally
		{
			System.Globalization.CultureInfo.CurrentCulture = pCulture;
		}
	}

	[Fact]
	public void J29_ANewPlayerStartsEmptyAndWhatTheyChangeIsThereAtTheNextStart()
	{
		HostRun run = new HostRun();
		// Sets gold to 1000 without saving. After the buy the lobby must show 900, and the next
		// start must show 900 again.
		Action<HostRun> pGold = r =>
		{
			object pUser = HostRun.Get(r.Singleton("CClient"), "pUser.pUserInfo");
			pUser.GetType().GetProperty("iGold").SetValue(pUser, 1000);
		};
		// Clicking BGM_Checkbox02 is what the second run reads back as SOUND_OFF.
		string strOut = run.Play("Title", "frames 60", "click Btt_title_start", "frames 100", "labels player_name", "labels _count",
			"click Btt_main_option", "frames 5", "click BGM_Checkbox02", "frames 5", "click Btt_close", "frames 1",
			pGold, "click Btt_main_shop", "frames 10", "click Btt_shop_gacha101", "frames 2", "click Btt_shop_buy_item_upgrade", "frames 2",
			"labels gold_count", "quit");
		// Removing "\r" lets the name, gold and ruby labels match as consecutive lines.
		Assert.Contains("txt_player_name=이름없음\ngold_count=0\nruby_count=0\n", strOut.Replace("\r", ""));
		Assert.Contains("gold_count=900", strOut);

		string strSound = "";
		strOut = new HostRun(run.strData).Play("Title", "frames 60", "click Btt_title_start", "frames 100", "labels player_name", "labels _count",
			(Action<HostRun>)(r => strSound = HostRun.Get(Option(r), "eSound").ToString()), "quit");
		Assert.Contains("txt_player_name=이름없음\ngold_count=900\nruby_count=0\n", strOut.Replace("\r", ""));
		Assert.Equal("SOUND_OFF", strSound);
	}
}
