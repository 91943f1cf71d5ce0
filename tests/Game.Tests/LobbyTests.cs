using System;
using System.Linq;
using System.Reflection;
using Xunit;

// J4, J13, J21, J23, J30: the lobby, options, mission mark, speech bubbles and gamepad navigation, from
// Main as a new player. Values a test gives the player (money, experience, stage grades) are its own setup,
// saved as the game saves; the rest is the player's clicks, keys and stick.
public class LobbyTests
{
	static object User(HostRun run) => HostRun.Get(run.Singleton("CClient"), "pUser.pUserInfo");

	static object Control(HostRun run, string strId) =>
		HostRun.Call(run.Singleton("CClient"), "Control", Enum.Parse(run.Type("CControl+EControlID"), strId));

	static Action<HostRun> Save => run => HostRun.Call(run.Singleton("CFileControl"), "SaveFile", false, false);

	// The live active object of that name, or null.
	static object Find(HostRun run, string strName) => HostRun.Call(run.Type("UnityEngine.GameObject"), "Find", strName);

	static object Component(HostRun run, object go, string strType) =>
		go.GetType().GetMethod("GetComponent", new[] { typeof(Type) }).Invoke(go, new object[] { run.Type(strType) });

	static bool Checked(HostRun run, string strBox) => (bool)HostRun.Get(Component(run, Find(run, strBox), "UICheckbox"), "isChecked");

	static object Option(HostRun run, string strMember) => HostRun.Get(Control(run, "CI_OPTION_CONTROL"), strMember).ToString();

	[Fact]
	public void J4_LobbyShowsTheSavedPlayerBuildsTheCharacterAndOpensTheMenus()
	{
		HostRun run = new HostRun();
		run.Start("Main", "frames 30", (Action<HostRun>)(r =>
		{
			object pUser = User(r);
			HostRun.Set(pUser, "iGold", 12345);
			HostRun.Set(pUser, "iCash", 67);
			HostRun.Set(pUser, "strName", "헌터킴");
			HostRun.Set(HostRun.Get(pUser, "pMainCharacter"), "iExperience", 150);
		}), Save, "quit");

		HostRun again = new HostRun(run.strData);
		bool bCharacter = false, bHidden = false;
		string strOpened = "";
		Action<HostRun> Opened = r =>
		{
			foreach (string strPanel in new[] { "demong_option_set", "popup_hunter_mark_Panel", "demong_inven_set", "popup_notice", "demong_map_select_set" })
				strOpened += Find(r, strPanel + "(Clone)") != null ? strPanel + " " : "";
			strOpened += "| ";
		};
		string strOut = HostRun.AfterStart(again.Start("Main", "frames 30", "scene", "labels",
			(Action<HostRun>)(r =>
			{
				object go = Find(r, HostRun.Get(HostRun.Get(r.Singleton("CClient"), "pUser"), "lUserSeq") + "c0");
				bCharacter = go != null && (string)HostRun.Get(go, "transform.parent.name") == "Mapset" && Component(r, go, "CAnimatorUser") != null;
			}),
			// the status panel slides out; a second press while it slides is ignored
			"click Btt_main_status", "click Btt_main_status", "frames 20",
			(Action<HostRun>)(r => bHidden = Find(r, "txt_group") == null),
			"click Btt_main_status", "frames 20", "labels playHP",
			"click Btt_main_option", "frames 5", Opened, "click Btt_close", "frames 5",
			"click Btt_main_mission_mark", "frames 5", Opened, "click Btt_close", "frames 5",
			"click Btt_main_shop", "frames 5", Opened, "key Escape", "frames 5",
			"click Btt_main_notice", "frames 5", Opened, "click Btt_notice_close", "frames 5",
			"click Btt_select_mission", "frames 10", Opened, "key Escape", "frames 5", Opened,
			"click Btt_main_character", "frames 30", "scene", "quit"));
		Assert.Contains("gold_count=12,345", strOut);
		Assert.Contains("ruby_count=67", strOut);
		Assert.Contains("txt_player_name=헌터킴", strOut);
		Assert.Contains("Lv_count=2", strOut);
		Assert.Contains("exp_count=25%", strOut);
		// level 2 of the player table
		Assert.Contains("txt_player_HP_num=330\ntxt_player_ATT_num=23\ntxt_player_DEF_num=4", strOut);
		Assert.Contains("playHP=330\nplayAtt=23\nplayDef=4", strOut);
		Assert.True(bCharacter);
		Assert.True(bHidden);
		Assert.Equal("demong_option_set | popup_hunter_mark_Panel | demong_inven_set | popup_notice | demong_map_select_set | | ", strOpened);
		Assert.EndsWith("scene=Character\n", strOut);
	}

	// Each option group: its check boxes are <group>1, <group>2 (and 3 for graphics).
	static readonly string[] s_arrGroups = { "BGM_Checkbox0", "FXS_Checkbox0", "event_Checkbox0", "graphic_Checkbox0", "control_Checkbox0", "Vibration_Checkbox0" };

	// The checked box(es) of each group, e.g. "1 1 1 2 2 2".
	static string Marks(HostRun run)
	{
		string s = "";
		foreach (string strGroup in s_arrGroups)
		{
			s += " ";
			for (int i = 1; i <= (strGroup.StartsWith("graphic") ? 3 : 2); ++i)
				s += Checked(run, strGroup + i) ? i.ToString() : "";
		}
		return s.Trim();
	}

	static string Options(HostRun run)
	{
		string s = "";
		foreach (string strMember in new[] { "eSound", "eFx", "eAlaram", "eGraphic", "eControl", "eVibrate", "eLang" })
			s += Option(run, strMember) + " ";
		return s.Trim();
	}

	[Fact]
	public void J13_EachOptionSwitchIsShownSavedAndBackAfterARestart()
	{
		HostRun run = new HostRun();
		string strBefore = null, strMarks = null, strAfter = null;
		var lstSteps = new System.Collections.Generic.List<object> { "frames 30", "scene", "click Btt_main_option", "frames 10",
			(Action<HostRun>)(r => strBefore = Marks(r)) };
		// each switch to the other value than a new player's
		foreach (string strBox in new[] { "BGM_Checkbox02", "FXS_Checkbox02", "event_Checkbox02", "graphic_Checkbox03", "control_Checkbox01", "Vibration_Checkbox01" })
			lstSteps.Add("click " + strBox);
		// pressing the low-graphics mark again does not leave the group without a choice
		lstSteps.AddRange(new object[] { "frames 10", "click graphic_Checkbox03", "frames 10",
			(Action<HostRun>)(r => { strMarks = Marks(r); strAfter = Options(r); }),
			// the language already set changes nothing; English, then Japanese re-text the labels
			"click Btt_langage", "frames 2", "click Btt_langage_kor_lang", "frames 2", "labels caption",
			"click Btt_langage", "frames 2", "click Btt_langage_USA_lang", "frames 2", "labels caption",
			"click Btt_langage", "frames 2", "click Btt_langage_JPN_lang", "frames 2", "labels caption", "quit" });
		string strOut = HostRun.AfterStart(run.Start("Main", lstSteps.ToArray()));
		Assert.Equal("1 1 1 2 2 2", strBefore);
		Assert.Equal("2 2 2 3 1 1", strMarks);
		Assert.Equal("SOUND_OFF FX_OFF ALARM_OFF GRAPHIC_LOW CONTROL_FIX VIBRATE_ON LANG_KOR", strAfter);
		Assert.Contains("txt_caption_HP=체력\ntxt_caption_Att=공격력\ntxt_caption_Def=방어력\ntxt_caption_HP=HP\ntxt_caption_Att=Attack\ntxt_caption_Def=Defence\ntxt_caption_HP=体 力", strOut);

		HostRun again = new HostRun(run.strData);
		string strOut2 = HostRun.AfterStart(again.Start("Main", "frames 30", "scene", "labels caption", "click Btt_main_option", "frames 10",
			(Action<HostRun>)(r => { strMarks = Marks(r); strAfter = Options(r); }), "quit"));
		Assert.Equal("2 2 2 3 1 1", strMarks);
		Assert.Equal("SOUND_OFF FX_OFF ALARM_OFF GRAPHIC_LOW CONTROL_FIX VIBRATE_ON LANG_JAP", strAfter);
		// the table reader puts a space after each ideograph
		Assert.Contains("txt_caption_HP=体 力\ntxt_caption_Att=攻 撃 力", strOut2);
	}

	// A stage cleared with a grade, as the result screen records it.
	static void Clear(HostRun run, int iMap, string strGrade)
	{
		object pClear = Activator.CreateInstance(run.Type("stClearMapInfo"));
		HostRun.Set(pClear, "iMapIndex", iMap);
		HostRun.Set(pClear, "bMapClear", true);
		HostRun.Set(pClear, "iClearCount", 1);
		HostRun.Set(pClear, "eMapResult", Enum.Parse(run.Type("CUserInfo+e_MapResult"), strGrade));
		HostRun.Call(Control(run, "CI_START_INIT"), "SetClearMap", pClear);
	}

	// Slot N: its badge sprite and the stars shown, e.g. "relic_10102_5 **".
	static string Slot(HostRun run, int iSlot)
	{
		if (Find(run, "Rank_badge_" + iSlot) == null)
			return Find(run, "Rank_lock_" + iSlot) != null ? "locked" : "?";
		string s = (string)HostRun.Get(Component(run, Find(run, "Rank_badge_" + iSlot), "UISprite"), "spriteName") + " ";
		for (int i = 1; i <= 3; ++i)
			s += Find(run, "relic0" + iSlot + "_star0" + i) != null ? "*" : "";
		return s;
	}

	[Fact]
	public void J21_MissionMarkShowsTheRelicsOfEachGradeAndClearsItsAlarm()
	{
		HostRun run = new HostRun();
		run.Start("Main", "frames 30", (Action<HostRun>)(r =>
		{
			Clear(r, 10102, "S");
			Clear(r, 10103, "B");
			Clear(r, 20102, "SS");
			HostRun.Set(HostRun.Get(User(r), "pMainCharacter"), "bOnAlarmMissionMark", true);
		}), Save, "quit");

		HostRun again = new HostRun(run.strData);
		bool bAlarm = false;
		string strNormal = null, strHard = null, strHardAgain = null;
		string strOut = HostRun.AfterStart(again.Start("Main", "frames 30", "scene",
			(Action<HostRun>)(r => bAlarm = Find(r, "new_mark_mission") != null),
			"click Btt_main_mission_mark", "frames 5", "labels item_",
			(Action<HostRun>)(r => strNormal = Slot(r, 1) + "|" + Slot(r, 2)),
			"click Btt_relic_hard", "frames 5", "labels item_",
			(Action<HostRun>)(r => strHard = Slot(r, 1)),
			// the tab already open stays as it is
			"click Btt_relic_hard", "frames 5",
			(Action<HostRun>)(r => strHardAgain = Slot(r, 1) + (Find(r, "new_mark_mission") == null ? " off" : " on")), "quit"));
		Assert.True(bAlarm);
		// S: two stars and the S effect; B: below A, no relic
		Assert.Equal("relic_10102_5 **|locked", strNormal);
		Assert.Contains("item_name_1=피의 반지 ★\nitem_option_1=효과 +10%", strOut);
		Assert.Equal("relic_20102_6 ***", strHard);
		Assert.Contains("item_option_1=효과 +15%", strOut);
		Assert.Equal("relic_20102_6 *** off", strHardAgain);
		// opening it saved the cleared alarm
		bool bSaved = true;
		new HostRun(run.strData).Start("Main", "frames 5", (Action<HostRun>)(r => bSaved = Find(r, "new_mark_mission") != null), "quit");
		Assert.False(bSaved);
	}

	[Fact]
	public void J23_TheLobbyCharacterSaysTheCommentOfEachTypeInTurn()
	{
		HostRun run = new HostRun();
		var lstSaid = new System.Collections.Generic.List<string>();
		Action<HostRun> Said = r =>
		{
			object go = Find(r, "event_txt0");
			lstSaid.Add(go == null ? "-" : (string)HostRun.Get(Component(r, go, "UILabel"), "text"));
		};
		HostRun.AfterStart(run.Start("Main", "frames 20", "scene", Said, "wait 5", Said,
			// every 20 s a rotation line; a pop-up opened over it takes the bubble away
			"wait 16", Said, "click Btt_main_option", "frames 2", Said, "click Btt_close",
			// no touch for 3, 5 and 10 minutes
			"wait 159", Said, "wait 120", Said, "wait 300", Said, "quit"));
		Assert.Equal(new[] { "다시 왔군요!", "-", "어지러워요~", "-", "사냥하러 가요.", "심심해요.", "자는 거예요?" }, lstSaid);
	}

	[Fact]
	public void J30_TheStickMovesTheHighlightConfirmClicksItAndEscapeAsksToGoBack()
	{
		// a returning player (no tutorial page, which a pad button would turn once it has been up a wall-clock second),
		// with gold for an upgrade, who closes the start-up pop-ups
		HostRun run = new HostRun();
		run.Play("Main", "frames 5", (Action<HostRun>)(r => ((System.Collections.Generic.List<int>)HostRun.Get(User(r), "lstTutorial")).AddRange(new[] { 1, 2 })),
			(Action<HostRun>)(r => HostRun.Set(User(r), "iGold", 1000)), Save, "quit");
		run = new HostRun(run.strData);
		var lstSeen = new System.Collections.Generic.List<string>();
		Action<HostRun> Seen = r =>
		{
			object pMarker = Find(r, "evlaro_joypad_point(Clone)");
			lstSeen.Add(pMarker == null ? "-" : (string)HostRun.Get(pMarker, "transform.parent.name"));
		};
		Action<HostRun> Open = r => lstSeen.Add(Find(r, "demong_option_set(Clone)") != null ? "option" : Find(r, "popup_set_go_title(Clone)") != null ? "go title" : "lobby");
		string strOut = HostRun.AfterStart(run.Start("Main", "frames 30", "click Btt_attention_ok", "frames 2", "click Btt_CloudMigrate_cancel", "frames 2", "scene", Seen,
			"joystick Gamepad", "frames 10", Seen,
			"axis Y axis -1", "frames 1", "axis Y axis 0", "frames 1", Seen,
			"axis Y axis 1", "frames 1", "axis Y axis 0", "frames 1", Seen,
			// up again: no button above, the highlight stays
			"axis Y axis 1", "frames 1", "axis Y axis 0", "frames 1", Seen,
			"key JoystickButton0", "frames 2", Open,
			"key Escape", "frames 2", Open, "key Escape", "frames 2", Open, "labels go_title",
			"key JoystickButton1", "frames 2", Open, "key JoystickButton1", "frames 2", Open,
			// the pop-up's own buttons take the highlight and the confirm; the lobby's behind it drop out
			"frames 5", Seen, "axis X axis -1", "frames 1", "axis X axis 0", "frames 1", Seen,
			"axis X axis 1", "frames 1", "axis X axis 0", "frames 1", "key JoystickButton0", "frames 2", Open, "frames 10",
			// down, down, confirm: the gold shop; three packs left, then confirm twice with the stick untouched
			"axis Y axis -1", "frames 1", "axis Y axis 0", "frames 1", "axis Y axis -1", "frames 1", "axis Y axis 0", "frames 1",
			"key JoystickButton0", "frames 30", "axis X axis -1", "frames 1", "axis X axis 0", "frames 1",
			"axis X axis -1", "frames 1", "axis X axis 0", "frames 1", "axis X axis -1", "frames 1", "axis X axis 0", "frames 1",
			"key JoystickButton0", "frames 30", "key JoystickButton0", "frames 30", Seen,
			// back, up, confirm: the upgrade shop; two rows left, confirm (its pop-up), back, confirm again: the same row's pop-up
			"key JoystickButton1", "frames 10", "axis Y axis 1", "frames 1", "axis Y axis 0", "frames 1", "key JoystickButton0", "frames 30",
			"axis X axis -1", "frames 1", "axis X axis 0", "frames 1", "axis X axis -1", "frames 1", "axis X axis 0", "frames 1",
			"key JoystickButton0", "frames 30", "key JoystickButton1", "frames 10", Seen, "key JoystickButton0", "frames 30", "labels popup_item_name_upgrade", "quit"));
		Assert.Equal(new[] { "-", "Btt_main_option", "Btt_main_shop", "Btt_main_option", "Btt_main_option",
			"option", "lobby", "go title", "lobby", "go title",
			"Btt_popup_set_go_title_no", "Btt_popup_set_go_title_ok", "lobby", "Btt_shop_cash303", "Btt_shop_gacha103" }, lstSeen);
		Assert.Contains("txt_popup_set_go_title_contents=타이틀로 돌아가시겠습니까?", strOut);
		Assert.Contains("popup_item_name_upgrade=장갑", strOut);
		Assert.Equal(new[] { "gold_03", "gold_03" }, System.Text.RegularExpressions.Regex.Matches(strOut, @"BillingManager: purchase (\S+)").Select(m => m.Groups[1].Value));
	}
}
