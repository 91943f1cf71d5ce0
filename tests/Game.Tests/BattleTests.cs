using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

// J5 stage select, J6 loading and J24 the battle (kills, exp, HP bar and skill gauge), from Main through the host as a player
// would. Spawn places, gold and criticals are random per run (the game's own unseeded random), so the
// battles are checked by their outcome. A returning player's clears and tutorials are the test's setup.
public class BattleTests
{
	static object Mgr(HostRun r, string strId) =>
		HostRun.Call(HostRun.Get(r.Type("CSingletonMono`1").MakeGenericType(r.Type("CGamePlay")), "Instance"), "Manager", Enum.Parse(r.Type("CManager+EManagerID"), strId));

	static object User(HostRun r) => HostRun.Call(Mgr(r, "MI_UNIT_MANAGER"), "GetUserUnit");

	static void Cmd(HostRun r, string strLine) => HostRun.Call(r.Type("Host"), "Run", new StringReader(strLine));

	static bool Live(HostRun r, string strName) => HostRun.Call(r.Type("UnityEngine.GameObject"), "Find", strName) != null;

	static string Scene(HostRun r) => (string)HostRun.Get(r.Type("UnityEngine.EngineLoop"), "SceneName");

	static string State(HostRun r) => HostRun.Get(r.Singleton("CState"), "EventState").ToString();

	// A returning player: these stages cleared (grade S) and the tutorial done.
	static Action<HostRun> Cleared(params int[] arrMap) => r =>
	{
		object pMapControl = HostRun.Call(r.Singleton("CClient"), "Control", Enum.Parse(r.Type("CControl+EControlID"), "CI_START_INIT"));
		foreach (int iMap in arrMap)
		{
			object pClear = Activator.CreateInstance(r.Type("stClearMapInfo"));
			foreach (var (strField, pValue) in new (string, object)[] { ("iMapIndex", iMap), ("iCharacter", HostRun.Get(r.Singleton("CClient"), "pUser.pUserInfo.iCharacterIndex")), ("bMapClear", true), ("iClearCount", 1), ("eMapResult", Enum.Parse(r.Type("CUserInfo+e_MapResult"), "S")) })
				pClear.GetType().GetField(strField).SetValue(pClear, pValue);
			HostRun.Call(pMapControl, "SetClearMap", pClear);
		}
		List<int> lstTutorial = (List<int>)HostRun.Get(r.Singleton("CClient"), "pUser.pUserInfo.lstTutorial");
		for (int i = 1; i <= 6 && arrMap.Length > 0; i++)
			if (!lstTutorial.Contains(i))
				lstTutorial.Add(i);
	};

	// The player: taps a tutorial page once it has been read (a page closes after two wall-clock seconds), walks to a dropped item, else holds the
	// attack button and presses each skill button whose gauge is full. What it saw goes to dicSeen.
	static Action<HostRun> Player(Dictionary<string, object> dicSeen) => r =>
	{
		if (Scene(r) != "GamePlay" || State(r) != "ESTATE_PLAYING" || User(r) == null)
			return;
		if (Live(r, "Btt_tutorial"))
		{
			bool bEvade = ((string)HostRun.Get(HostRun.Call(HostRun.Call(r.Type("UnityEngine.GameObject"), "Find", "txt_tutorial"), "GetComponent", r.Type("UILabel")), "text")).Contains("evade");
			Cmd(r, "sleep 2.1\nclick Btt_tutorial" + (bEvade ? "\nframes 1\npress btt_attack1_set\nrelease btt_attack1_set" : ""));
			dicSeen["tutorial"] = (int)(dicSeen.GetValueOrDefault("tutorial") ?? 0) + 1;
			return;
		}
		object pUser = User(r);
		Ground v3User = Pos(HostRun.Get(pUser, "pMove.vPosition"));
		dicSeen["state:" + HostRun.Call(pUser, "GetAnimState")] = true;
		foreach (object pItem in (IList)HostRun.Get(Mgr(r, "MI_ITEM_MANAGER"), "m_lstItem"))
		{
			if ((bool)HostRun.Get(pItem, "bTriggerEnter"))
				dicSeen["picked:" + HostRun.Get(pItem, "eItemType")] = true;
			if (!(bool)HostRun.Get(pItem, "bActive") || (bool)HostRun.Get(pItem, "bTriggerEnter"))
				continue;
			Ground v3Item = Pos(HostRun.Get(pItem, "pVisual.pTransform.position"));
			float fX = v3Item.x - v3User.x, fZ = v3Item.z - v3User.z, fLength = (float)Math.Sqrt(fX * fX + fZ * fZ) + 1e-4f;
			Cmd(r, "release Joystick_attack0\naxis X axis " + (fX / fLength).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture)
				+ "\naxis Y axis " + (fZ / fLength).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
			return;
		}
		// a skill when one is full and a monster in its reach (the arrow shower falls where the hero stands):
		// let go of the attack, press it once the hero stands
		float fNearest = 99f;
		foreach (object pUnit in (IList)HostRun.Get(Mgr(r, "MI_UNIT_MANAGER"), "lstUnit"))
		{
			Ground v3Unit = Pos(HostRun.Get(pUnit, "pMove.vPosition"));
			if (HostRun.Get(pUnit, "eUnitType").ToString() == "monster" && !(bool)HostRun.Get(pUnit, "pUnitInfo.bDied"))
				fNearest = Math.Min(fNearest, Math.Abs(v3Unit.x - v3User.x) + Math.Abs(v3Unit.z - v3User.z));
		}
		// (a skill started and waiting for its shot takes no other: the attack goes on until it shoots)
		foreach (object pEquip in (IList)HostRun.Get(pUser, "pPlayerInfo.lstEquipSkill"))
			if (fNearest < ((int)HostRun.Get(pEquip, "iIndex") == 102 ? 4f : 9f) && (float)HostRun.Get(pEquip, "fMaxSkillGage") <= (float)HostRun.Get(pEquip, "fSkillGage")
				&& ((IList)HostRun.Get(pUser, "pPlayerInfo.lstPlayerSkill")).Count == 0)
			{
				string strButton = "btt_skill_set" + HostRun.Get(pEquip, "btSlot");
				Cmd(r, "axis X axis 0\naxis Y axis 0\nrelease Joystick_attack0");
				if (HostRun.Call(pUser, "GetAnimState").ToString() != "Idle")
					return;
				IList lstSkill = (IList)HostRun.Get(pUser, "pPlayerInfo.lstPlayerSkill");
				int iCount = lstSkill.Count;
				Cmd(r, "press " + strButton + "\nrelease " + strButton);
				if (lstSkill.Count > iCount)
					dicSeen["skill:" + lstSkill[lstSkill.Count - 1].GetType().Name] = HostRun.Get(pEquip, "fSkillGage");
				return;
			}
		Cmd(r, "axis X axis 0\naxis Y axis 0\npress Joystick_attack0");
	};

	// Each skill button started its player skill, and the gauge then charged again from 0 (its cool-down).
	static void SkillsCast(Dictionary<string, object> dicSeen, params string[] arrSkill)
	{
		foreach (string strSkill in arrSkill)
			Assert.True(dicSeen.ContainsKey("skill:" + strSkill) && (float)dicSeen["skill:" + strSkill] == 0f, strSkill + " " + string.Join(",", dicSeen.Keys));
	}

	struct Ground { public float x, z; }

	static Ground Pos(object v3) => new Ground { x = (float)HostRun.Get(v3, "x"), z = (float)HostRun.Get(v3, "z") };

	// Repeats "frames N" and the player's turn iCount times.
	static IEnumerable<object> Playing(int iCount, int iFrames, Action<HostRun> pPlayer)
	{
		for (int i = 0; i < iCount; i++)
		{
			yield return "frames " + iFrames;
			yield return pPlayer;
		}
	}

	[Fact]
	public void J5_StageSelectOpensStagesAndTabsAsTheClearsAllowAndAStageLoadsLoading()
	{
		string strOpen = "", strOut = "";
		Action<HostRun> pOpen = r =>
		{
			foreach (string strButton in new[] { "Btt_mission0_101", "Btt_mission1_11", "Btt_mission1_21", "Btt_mission1_31", "Btt_hard", "Btt_hell" })
				strOpen += (bool)HostRun.Get(HostRun.Call(HostRun.Call(r.Type("UnityEngine.GameObject"), "Find", strButton), "GetComponent", r.Type("UIButton")), "isEnabled") ? "1" : "0";
			strOpen += ";";
		};
		// a new player, one with two clears, one with the whole normal zone cleared who takes the first hard stage
		foreach (int[] arrClear in new[] { new int[0], new[] { 10010, 10101 }, new[] { 10010, 10101, 10102, 10103, 10117 } })
			strOut += new HostRun().Start("Main", "frames 100", Cleared(arrClear), "click Btt_select_mission", "frames 5", pOpen, "labels txt_clear",
				"click Btt_hard", "frames 2", "click Btt_mission1_12", "frames 1", "scene",
				(Action<HostRun>)(r => strOpen += HostRun.Get(r.Singleton("CGlobalUI"), "iSelectMap") + ";"), "quit").Replace("\r", "");
		Assert.DoesNotContain("Exception:", strOut);
		// open: tutorial, 10101, 10102, 10103, the hard tab, the hell tab; then the selected map
		Assert.Equal("100000;0;111000;0;111110;20101;", strOpen);
		Assert.Contains("scene=Main\ntxt_clear0_101=\ntxt_clear1_11=\nhost: Btt_hard is disabled", strOut);
		Assert.Contains("txt_clear1_31=\ntxt_clear1_171=\n", strOut);
		Assert.EndsWith("scene=Loading\n", strOut);
	}

	[Fact]
	public void J6_LoadingShowsATipAndBackgroundFromTheLoadingTableThenTheStage()
	{
		HostRun run = new HostRun();
		string strBG = null;
		object pTexture = null;
		string strOut = run.Start("Main", "frames 100", "click Btt_select_mission", "frames 5", "click Btt_mission0_101", "frames 2",
			"scene", "labels Loading_set_txt_hint", (Action<HostRun>)(r =>
			{
				strBG = (string)HostRun.Get(r.Singleton("CGlobalUI"), "strLoadingBG");
				pTexture = HostRun.Get(HostRun.Call(HostRun.Call(r.Type("UnityEngine.GameObject"), "Find", "Loading_set_bg"), "GetComponent", r.Type("UITexture")), "mainTexture");
			}), "frames 5", "scene", "quit").Replace("\r", "");
		Assert.DoesNotContain("Exception:", strOut);
		Assert.Matches("scene=Loading\nLoading_set_txt_hint=\\[Tip\\] (구르기로 공격을 피할 수 있습니다.|스킬 게이지가 차면 스킬을 쓸 수 있습니다.|상점에서 장비를 강화하세요.)\n", strOut);
		Assert.Contains(strBG, new[] { "Texture/loading_bg_01", "Texture/loading_bg_02" });
		Assert.NotNull(pTexture);
		Assert.EndsWith("scene=GamePlay\n", strOut);
	}

	[Fact]
	public void J24_ANewUserWinsTheTutorialStageWithStickAttackAndSkillsAndTheResultLoads()
	{
		HostRun run = new HostRun();
		var dicSeen = new Dictionary<string, object>();
		float fStartZ = 0, fMovedZ = 0, fCamStartZ = 0, fCamMovedZ = 0;
		Func<HostRun, float> pCamZ = r => (float)HostRun.Get(HostRun.Get(r.Type("UnityEngine.Camera"), "main"), "transform.position.z");
		Func<HostRun, float> pUserZ = r => (float)HostRun.Get(User(r), "pMove.vPosition.z");
		Action<HostRun> pBattle = r =>
		{
			// what a stage counts and shows, as long as it runs
			if (Scene(r) != "GamePlay")
				return;
			object pMap = Mgr(r, "MI_MAP_MANAGER"), pUser = User(r);
			dicSeen["kills"] = HostRun.Call(pMap, "GetKillCount", 1001);
			dicSeen["exp"] = HostRun.Get(pUser, "pPlayerInfo.iRewardExp");
			dicSeen["hp"] = HostRun.Get(pUser, "pUnitInfo.fHP");
			Func<string, float> pFill = strName => (float)HostRun.Get(HostRun.Call(HostRun.Call(r.Type("UnityEngine.GameObject"), "Find", strName), "GetComponent", r.Type("UISprite")), "fillAmount");
			dicSeen["hpbar"] = pFill("hp_bar_fill");
			object pEquip = ((IList)HostRun.Get(pUser, "pPlayerInfo.lstEquipSkill"))[0];
			float fGauge = (float)HostRun.Get(pEquip, "fSkillGage") / (float)HostRun.Get(pEquip, "fMaxSkillGage");
			if (fGauge > 0f && Math.Abs(pFill("skill_bar_fill0") - fGauge) > 0.01f)
				dicSeen["gauge off"] = pFill("skill_bar_fill0") + " " + fGauge;
			foreach (object pUnit in (IList)HostRun.Get(Mgr(r, "MI_UNIT_MANAGER"), "lstUnit"))
				if (HostRun.Get(pUnit, "eUnitType").ToString() == "monster")
				{
					dicSeen["monster:" + HostRun.Call(pUnit, "GetAnimState")] = true;
					dicSeen["spawn:" + HostRun.Get(pUnit, "pMonsterInfo.v3CreatePosition")] = true;
				}
			if (Live(r, "FX_hit_arrow(Clone)"))
				dicSeen["fx:hit"] = true;
			Cmd(r, "labels txt_damage");
		};
		var lstSteps = new List<object> { "frames 100", "click Btt_select_mission", "frames 5", "click Btt_mission0_101", "frames 150",
			"labels txt_tutorial", "sleep 2.1", "click Btt_tutorial", "frames 40", "labels txt_hp_num",
			(Action<HostRun>)(r => { fStartZ = pUserZ(r); fCamStartZ = pCamZ(r); dicSeen["autofire"] = Live(r, "btt_auto_fire0_set"); }), "stick Joystick_move 0 1", "frames 20", "release Joystick_move", "frames 5",
			(Action<HostRun>)(r => { fMovedZ = pUserZ(r); fCamMovedZ = pCamZ(r); }) };
		foreach (object pStep in Playing(250, 10, r => { Player(dicSeen)(r); pBattle(r); }))
			lstSteps.Add(pStep);
		lstSteps.AddRange(new object[] { "scene", (Action<HostRun>)(r => dicSeen["noskill"] = ((IList)HostRun.Get(r.Singleton("CClient"), "pUser.pUserInfo.lstNoSkillMapIndex")).Count), "quit" });
		string strOut = run.Start("Main", lstSteps.ToArray()).Replace("\r", "");

		Assert.DoesNotContain("Exception:", strOut);
		Assert.Contains("txt_tutorial=Move with the left stick.\ntxt_hp_num=300/300\n", strOut);
		// a new player has not unlocked auto fire: its button stays hidden
		Assert.False((bool)dicSeen["autofire"]);
		// the on-screen stick ran the hero and the camera ahead
		Assert.True(fMovedZ - fStartZ > 2f && fCamMovedZ - fCamStartZ > 2f, fStartZ + "->" + fMovedZ + " camera " + fCamStartZ + "->" + fCamMovedZ);
		// the tutorial pages read; the skill the skill page asks for started, its gauge charging again from 0
		Assert.True((int)dicSeen["tutorial"] >= 1, string.Join(",", dicSeen.Keys));
		SkillsCast(dicSeen, "CPlayerSkillPenetrateArrow");
		// monsters walked up and attacked, were hit (hit FX; numbers: an arrow 20 - 1 defence, the penetrate arrow 20 x 1.5 x 150% - 1)
		// and died;
		// a drop was picked up; four goblins killed, 20 exp each; the HP bar and the skill gauge show their values
		foreach (string strKey in new[] { "state:AttackShoot", "monster:Walk", "monster:Attack", "monster:Hit", "monster:Die", "fx:hit" })
			Assert.True(dicSeen.ContainsKey(strKey), strKey + " " + string.Join(",", dicSeen.Keys));
		Assert.Matches("txt_damage[0-9]*=19\n", strOut);
		Assert.Matches("txt_damage[0-9]*=44\n", strOut);
		Assert.Contains(dicSeen.Keys, strKey => strKey.StartsWith("picked:"));
		// the waves came at the regen points of the script (wave 1 at r_mid, wave 2 at r_left, r_mid or r_right)
		Assert.Contains("spawn:(0.0, 0.0, 14.0)", dicSeen.Keys);
		Assert.All(dicSeen.Keys.Where(strKey => strKey.StartsWith("spawn:")), strKey => Assert.Contains(strKey, new[] { "spawn:(0.0, 0.0, 14.0)", "spawn:(-6.0, 0.0, 12.0)", "spawn:(6.0, 0.0, 12.0)" }));
		Assert.Equal(4, dicSeen["kills"]);
		Assert.Equal(80, dicSeen["exp"]);
		Assert.Equal((float)dicSeen["hp"] / 300f, (float)dicSeen["hpbar"], 3);
		Assert.False(dicSeen.ContainsKey("gauge off"), dicSeen.GetValueOrDefault("gauge off") as string);
		// a clear with a skill cast is no clear without skills
		Assert.Equal(0, dicSeen["noskill"]);
		Assert.EndsWith("scene=result\n", strOut);
	}

	[Fact]
	public void J24_OnTheBossStagePauseHoldsAutoFireTogglesThePotionWorksOnceAndTheBossEntersWithItsCamera()
	{
		HostRun run = new HostRun();
		var dicSeen = new Dictionary<string, object>();
		string strLog = "";
		Func<HostRun, object> pTime = r => HostRun.Get(r.Type("UnityEngine.Time"), "time");
		Action<HostRun> Log(Func<HostRun, object> pValue) => r => strLog += pValue(r) + ";";
		Func<HostRun, object> pAutoFire = r => HostRun.Get(r.Singleton("CInput"), "eAutoFire");
		Action<HostRun> pSkin = r =>
		{
			// a returning player in a skin (skin 1), whose potion comes with it
			object pUserInfo = HostRun.Get(r.Singleton("CClient"), "pUser.pUserInfo");
			object pCharacter = HostRun.Get(pUserInfo, "pMainCharacter");
			pCharacter.GetType().GetField("btSkin").SetValue(pCharacter, (byte)1);
		};
		Action<HostRun> pBattle = r =>
		{
			if (Scene(r) != "GamePlay")
				return;
			object pUser = User(r);
			dicSeen["state:" + State(r)] = true;
			if (State(r) == "ESTATE_BOSS_APPEAR")
				dicSeen["bossbar"] = Live(r, "play_bossHP(Clone)boss");
			foreach (object pUnit in (IList)HostRun.Get(Mgr(r, "MI_UNIT_MANAGER"), "lstUnit"))
				if (HostRun.Get(pUnit, "eUnitType").ToString() == "monster")
				{
					foreach (object pSkill in (IList)HostRun.Get(pUnit, "pMonsterInfo.lstMonsterSkill"))
						dicSeen["monsterskill:" + pSkill.GetType().Name] = true;
					dicSeen["hitby:" + HostRun.Get(pUnit, "pUnitInfo.iAttackedSkillIndex")] = true;
				}
			foreach (object pMissile in (IList)HostRun.Get(Mgr(r, "MI_MISSILE_MANAGER"), "m_lstMissile"))
				dicSeen["missile:" + HostRun.Get(pMissile, "pUnit.sCardInfo.iIndex")] = true;
			// a hit the hero takes, so the potion is wanted whatever the monsters' rolls were
			if (!dicSeen.ContainsKey("hit") && Live(r, "btt_potion"))
			{
				dicSeen["hit"] = true;
				HostRun.Set(HostRun.Get(pUser, "pUnitInfo"), "fHP", Math.Min((float)HostRun.Get(pUser, "pUnitInfo.fHP"), 200f));
			}
			float fHP = (float)HostRun.Get(pUser, "pUnitInfo.fHP");
			if (fHP < 250f && Live(r, "btt_potion"))
			{
				Cmd(r, "press btt_potion\nframes 1");
				Log(q => "potion " + fHP + "->" + HostRun.Get(pUser, "pUnitInfo.fHP") + " shown " + Live(q, "btt_potion"))(r);
			}
		};
		var lstSteps = new List<object> { "frames 100", Cleared(10010, 10101, 10102, 10103, 10110, 10117), pSkin, "click Btt_select_mission", "frames 5",
			"click Btt_mission1_171", "frames 150", "click Btt_chat", "frames 2", Log(r => pTime(r) + " " + Live(r, "popup_stop_Panel(Clone)stop")),
			"frames 30", Log(r => pTime(r)), "click Btt_stop_closestop", "frames 30", Log(r => pTime(r) + " " + Live(r, "popup_stop_Panel(Clone)stop")),
			"click btt_auto_fire0_set", Log(pAutoFire), "click btt_auto_fire0_set", Log(pAutoFire) };
		foreach (object pStep in Playing(220, 10, r => { Player(dicSeen)(r); pBattle(r); }))
			lstSteps.Add(pStep);
		string strOut = run.Start("Main", lstSteps.ToArray()).Replace("\r", "");

		Assert.DoesNotContain("Exception:", strOut);
		// the pause popup stops the game clock, its close starts it again
		string[] arrLog = strLog.Split(';');
		Assert.EndsWith(" True", arrLog[0]);
		Assert.StartsWith(arrLog[0].Split(' ')[0], arrLog[1]);
		Assert.True(float.Parse(arrLog[2].Split(' ')[0]) > float.Parse(arrLog[1]) + 0.9f && arrLog[2].EndsWith(" False"), strLog);
		// the auto-fire button, unlocked by the stage's S clear, toggles auto fire and back to auto target
		Assert.Equal("autoFire;autoTarget", arrLog[3] + ";" + arrLog[4]);
		// the potion (30% of the HP back) once; it is then gone
		Assert.Matches("^potion [0-9.]+->[0-9.]+ shown False$", arrLog[5]);
		Assert.Equal(Math.Min(float.Parse(arrLog[5].Split(' ')[1].Split("->")[0]) + 90f, 300f), float.Parse(arrLog[5].Split("->")[1].Split(' ')[0]), 0);
		Assert.Equal(7, arrLog.Length);
		// a monster with a missile shot it at the hero (the ogre's rock; the goblin archer's arrows when it came)
		Assert.Contains("missile:1003", dicSeen.Keys);
		// the ogre's entrance: the boss camera state with the boss HP bar; the monsters' skills of their skill sets
		// started (goblin: attack the player, ogre: super armour, both on creation)
		Assert.True(dicSeen.ContainsKey("state:ESTATE_BOSS_APPEAR") && (bool)dicSeen["bossbar"], string.Join(",", dicSeen.Keys));
		Assert.True(dicSeen.ContainsKey("monsterskill:CMonsterSkillSuperArmor") && dicSeen.ContainsKey("monsterskill:CMonsterSkillAttackPlayer"), string.Join(",", dicSeen.Keys));
		// each skill button started its skill, its gauge charging again from 0; the penetrate arrow (101) and the arrow
		// shower (102) hit a monster
		SkillsCast(dicSeen, "CPlayerSkillPenetrateArrow", "CPlayerSkillArrowShower", "CPlayerSkillMultiShot");
		Assert.True(dicSeen.ContainsKey("hitby:101") && dicSeen.ContainsKey("hitby:102"), string.Join(",", dicSeen.Keys));
	}

	[Fact]
	public void J24_AnInfinityStageGoesToItsNextRoundAndAStageIsLostWhenItsTimeRunsOut()
	{
		var dicSeen = new Dictionary<string, object>();
		var lstSteps = new List<object> { "frames 100", Cleared(10010, 10101, 10102, 10103, 10117, 20101, 20102), "click Btt_select_mission", "frames 5",
			"click Btt_hell", "frames 2", "click Btt_mission0_03", "frames 150" };
		foreach (object pStep in Playing(200, 10, r =>
		{
			Player(dicSeen)(r);
			if (Scene(r) == "GamePlay")
				dicSeen["round " + HostRun.Call(Mgr(r, "MI_MAP_MANAGER"), "GetRound")] = true;
		}))
			lstSteps.Add(pStep);
		string strOut = new HostRun().Start("Main", lstSteps.ToArray());
		Assert.DoesNotContain("Exception:", strOut);
		// round 1 (its wave killed) gives way to round 2
		Assert.True(dicSeen.ContainsKey("round 1") && dicSeen.ContainsKey("round 2"), string.Join(",", dicSeen.Keys));

		// 10101 allows 180 s: a player who only runs away from the goblins loses when the time is up
		string strEnd = "";
		lstSteps = new List<object> { "frames 100", Cleared(10010), "click Btt_select_mission", "frames 5", "click Btt_mission1_11", "frames 150",
			"axis Y axis -1" };
		foreach (object pStep in Playing(60, 100, r =>
		{
			if (Scene(r) == "GamePlay" && strEnd == "")
			{
				object pGameMode = HostRun.Get(r.Singleton("CClient"), "pGameMode");
				if ((bool)HostRun.Get(pGameMode, "bEnd"))
					strEnd = State(r) + " lose " + HostRun.Get(pGameMode, "bLose") + " time " + HostRun.Get(pGameMode, "bTimeOver") + " at " + HostRun.Get(r.Type("UnityEngine.Time"), "time")
						+ " hp " + HostRun.Get(User(r), "pUnitInfo.fHP");
			}
		}))
			lstSteps.Add(pStep);
		strOut = new HostRun().Start("Main", lstSteps.Concat(new object[] { "scene" }).ToArray()).Replace("\r", "");
		Assert.DoesNotContain("Exception:", strOut);
		Assert.StartsWith("ESTATE_PLAYING lose True time True at 1", strEnd);
		Assert.EndsWith(" hp 300", strEnd);
		Assert.EndsWith("scene=result\n", strOut);
	}

	[Fact]
	public void J24_TheMeleeSenRollsThenDashesToAMonsterAndCutsIt()
	{
		var dicSeen = new Dictionary<string, object>();
		float fRollX = 0;
		Action<HostRun> pSen = r =>
		{
			// a player who owns Sen (character 2) and plays her
			object pUserInfo = HostRun.Get(r.Singleton("CClient"), "pUser.pUserInfo");
			HostRun.Call(pUserInfo, "NewCharacter", 2, true);
			pUserInfo.GetType().GetField("iCharacterIndex").SetValue(pUserInfo, 2);
		};
		var lstSteps = new List<object> { "frames 100", pSen, Cleared(10010), "click Btt_select_mission", "frames 5", "click Btt_mission0_101", "frames 150",
			"wait 3", (Action<HostRun>)(r => fRollX = Pos(HostRun.Get(User(r), "pMove.vPosition")).x), "press btt_attack1_set", "frames 30",
			(Action<HostRun>)(r => fRollX = Pos(HostRun.Get(User(r), "pMove.vPosition")).x - fRollX), "press Joystick_attack0" };
		foreach (object pStep in Playing(60, 10, r => { dicSeen["state:" + HostRun.Call(User(r), "GetAnimState")] = true; Cmd(r, "labels txt_damage"); }))
			lstSteps.Add(pStep);
		string strOut = new HostRun().Start("Main", lstSteps.ToArray()).Replace("\r", "");
		Assert.DoesNotContain("Exception:", strOut);
		// her roll (its gauge full) carried her sideways, to her right; then the dash to the goblin, and her cuts: 28 attack - 1 defence
		Assert.True(fRollX > 2f, "roll " + fRollX);
		foreach (string strKey in new[] { "state:DashStart", "state:DashEnd", "state:Attack" })
			Assert.True(dicSeen.ContainsKey(strKey), strKey + " " + string.Join(",", dicSeen.Keys));
		Assert.Matches("txt_damage[0-9]*=27\n", strOut);
	}

	[Fact]
	public void J24_AMonstersOwnDropRowDropsAtItsTableRateNotOnTopOfTheOtherRows()
	{
		int iOgreCoins = 0, iPits = 0;
		new HostRun().Play("Main", "frames 100", (Action<HostRun>)(r =>
		{
			object pItemControl = HostRun.Call(r.Singleton("CClient"), "Control", Enum.Parse(r.Type("CControl+EControlID"), "CI_ITEM_CONTROL"));
			for (int i = 0; i < 2000; i++)
			{
				// the ogre's own coin row on a hit: 10 %; the pit row of monster 3001 after the 62 % of the rows for all monsters: 1 %
				iOgreCoins += (int)HostRun.Get(HostRun.Call(pItemControl, "GetRandDropItem", 1003, Enum.Parse(r.Type("CItem+e_DropCondition"), "damage")), "iIndex") == 6 ? 1 : 0;
				iPits += (int)HostRun.Get(HostRun.Call(pItemControl, "GetRandDropItem", 3001, Enum.Parse(r.Type("CItem+e_DropCondition"), "die")), "iIndex") == 7 ? 1 : 0;
			}
		}), "quit");
		Assert.InRange(iOgreCoins, 120, 280);
		Assert.InRange(iPits, 5, 45);
	}
}
