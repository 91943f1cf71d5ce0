/*
 * Starts a HostRun in Main, clicks through the character and shop screens, and asserts on the
 * labels, pop-up texts and host messages the run prints. Give and Paid return steps that run in
 * order with the clicks: Give writes a CUserInfo member by name to grant money partway through,
 * and Paid calls BillingManager.CompletePurchaseForTest as a store answer. J7, J8 and J12 open
 * run.strData in a fresh HostRun to check what was saved, and J9 compares the save file's bytes
 * before and after a cancelled purchase.
 */
using System;
using System.IO;
using Xunit;

// J7-J12: the character screen, the shops, purchase fulfilment and the nickname change, from Main as a
// new player. Money a test gives is its own setup (the CUserInfo setter), as is the paid store answer.
public class ShopTests
{
	static object User(HostRun run) => HostRun.Get(run.Singleton("CClient"), "pUser.pUserInfo");

	/// <summary>
	/// The value is written when the run reaches this step, not when the step list is built, so
	/// clicks placed before it still see the old amount.
	/// </summary>
	static Action<HostRun> Give(string strMember, int iValue) =>
		run => HostRun.Set(User(run), strMember, iValue);

	/// <summary>
	/// J11 sends the same payment id twice to check that the second answer grants nothing.
	/// </summary>
	static Action<HostRun> Paid(string strPaymentSeq, string strSku) =>
		run => HostRun.Call(HostRun.Get(run.Type("BillingManager"), "Instance"), "CompletePurchaseForTest", strPaymentSeq, strSku);

	[Fact]
	public void J7_CharacterScreenBrowsesBuysAndSelects()
	{
		HostRun run = new HostRun();
		// The first "next" click on a locked character prints the no-gold label and is refused
		// while disabled. After Give 3000 the buy leaves 0 gold, and after Give 30 rubies the skin
		// buy leaves 0 rubies, so the prices here are exactly 3000 gold and 30 rubies.
		string strOut = HostRun.AfterStart(run.Start("Main", "frames 100", "scene", "click Btt_main_character", "frames 30", "labels txt_character",
			"click Btt_prev", "frames 30", "labels label_message",
			"click Btt_next", "frames 30", "click Btt_next", "frames 30", "labels label_nogold", "click Btt_gold",
			Give("iGold", 3000), "click Btt_skin1", "frames 2", "click Btt_gold", "frames 2", "labels txt_popup_set_ok_no_contents",
			"click Btt_popup_set_ok_no_ok9999", "frames 2", "labels txt_popup_set_ok_contents", "click Btt_popup_set_ok9999", "frames 30",
			"scene", "labels gold_count", "labels txt_player_ATT_num",
			"click Btt_main_character", "frames 30", "click Btt_skin2", "frames 2", "labels label_nogold",
			Give("iCash", 30), "click Btt_skin2", "frames 2", "click Btt_gold", "frames 2", "labels txt_popup_set_ok_no_contents",
			"click Btt_popup_set_ok_no_ok9999", "frames 2", "click Btt_popup_set_ok9999", "frames 30", "labels ruby_count",
			"click Btt_main_character", "frames 30", "click Btt_prev", "frames 30", "click Btt_select", "frames 30",
			"scene", "labels txt_player_ATT_num", "quit")).Replace("\r", "");
		Assert.Contains("txt_character=헌터", strOut);
		Assert.Contains("label_message=오우거의 동굴을 클리어하면 열립니다.", strOut);
		// This line comes from clicking the gold button before any gold is given.
		Assert.Contains("label_nogold=골드가 부족합니다.\nhost: Btt_gold is disabled", strOut);
		Assert.Contains("txt_popup_set_ok_no_contents9999=골드로 발록을 고용하시겠습니까?", strOut);
		// Right after the gold purchase the lobby shows 0 gold and an attack of 24.
		Assert.Contains("txt_popup_set_ok_contents9999=구매가 완료되었습니다.\\n\\n발록\nscene=Main\ngold_count=0\ntxt_player_ATT_num=24", strOut);
		Assert.Contains("label_nogold=루비가 부족합니다.", strOut);
		Assert.Contains("txt_popup_set_ok_no_contents9999=발록 스킨을 구매하시겠습니까?", strOut);
		Assert.Contains("ruby_count=0", strOut);
		// Choosing the previous character brings the attack back to 20, and the fresh run on the
		// same data shows that choice was saved.
		Assert.EndsWith("scene=Main\ntxt_player_ATT_num=20\n", strOut);
		string strAgain = new HostRun(run.strData).Start("Main", "frames 100", "labels txt_player_ATT_num", "quit");
		Assert.Contains("txt_player_ATT_num=20", strAgain);
	}

	[Fact]
	public void J8_UpgradeTakesTheEquipGoldAndRaisesTheLevel()
	{
		HostRun run = new HostRun();
		// With 0 gold, the upgrade opens the need-gold pop-up, which is cancelled. After Give 1000
		// the upgrade costs 100, which leaves 900 gold, and the next cost shown is 200.
		string strOut = HostRun.AfterStart(run.Start("Main", "frames 100", "scene", "click Btt_main_shop", "frames 10",
			"labels 101", "click Btt_shop_gacha101", "frames 2", "click Btt_need_gold_cancel1", "frames 2",
			Give("iGold", 1000), "click Btt_shop_gacha101", "frames 2", "labels popup_txt_cost_num",
			"click Btt_shop_buy_item_upgrade", "frames 2", "labels", "quit"));
		Assert.Contains("gacha_Lv101=Lv.1\ngacha_Lv_aft101=Lv.2", strOut.Replace("\r", ""));
		Assert.Contains("cash101=100", strOut);
		Assert.Contains("popup_txt_cost_num_upgrade=100", strOut);
		Assert.Contains("gold_count=900", strOut);
		Assert.Contains("gacha_Lv101=Lv.2", strOut);
		Assert.Contains("cash101=200", strOut);
		Assert.Contains("txt_Equipment_up=공격력 3", strOut);
		// Then from level 10, past the first ten rows of the cost table.
		string strAgain = new HostRun(run.strData).Start("Main", "frames 100", "click Btt_main_shop", "frames 10", "labels",
			(Action<HostRun>)(r => HostRun.Call(User(r), "SetUpgradeItem", 0, 101, (byte)10)), Give("iGold", 1100),
			"click Btt_shop_gacha101", "frames 2", "labels popup_txt_cost_num", "click Btt_shop_buy_item_upgrade", "frames 2",
			"labels count", "labels 101", "quit");
		Assert.Contains("gold_count=900", strAgain);
		Assert.Contains("gacha_Lv101=Lv.2", strAgain);
		// At level 10 the cost is 1,100, printed with a thousands separator, so the 1100 gold
		// given runs out exactly to 0.
		Assert.Contains("popup_txt_cost_num_upgrade=1,100", strAgain);
		Assert.Contains("gold_count=0", strAgain);
		Assert.Contains("gacha_Lv101=Lv.12", strAgain);
		Assert.Contains("cash101=1,200", strAgain);
	}

	[Fact]
	public void J9_GoldPackIsAnsweredUnpaid()
	{
		HostRun run = new HostRun();
		string strSave = Path.Combine(run.strData, "save.lkt");
		byte[] arrBefore = null;
		// The save bytes are read after the gold shop opens and before the pack is clicked, so any
		// write caused by the cancelled purchase would change them.
		string strOut = HostRun.AfterStart(run.Start("Main", "frames 100", "scene", "click Btt_main_shop_gold", "frames 10",
			(Action<HostRun>)(r => arrBefore = File.ReadAllBytes(strSave)),
			"click Btt_shop_cash301", "frames 30", "labels count", "quit"));
		Assert.Contains("BillingManager: purchase gold_01 cancelled", strOut);
		Assert.Contains("gold_count=0", strOut);
		// Byte-for-byte equality shows the cancelled purchase changed nothing in the save file.
		Assert.Equal(arrBefore, File.ReadAllBytes(strSave));
	}

	[Fact]
	public void J10_EtcItemsTakeRubiesAndSetTheirFlags()
	{
		HostRun run = new HostRun();
		// With no rubies, the first 502 click opens the need-cash pop-up, which is cancelled.
		// After Give 100, buying 502, 503 and 504 spends exactly 100, and the 501 pop-up is
		// declined with its "no" button.
		string strOut = HostRun.AfterStart(run.Start("Main", "frames 100", "scene", "click Btt_main_shop_ring", "frames 10",
			"click Btt_buy_ruby502", "frames 2", "click Btt_need_cash_cancel1", "frames 2",
			Give("iCash", 100),
			"click Btt_buy_ruby502", "frames 2", "click Btt_buy_item_Q_ok_upgrade", "frames 2", "click Btt_popup_set_ok9999", "frames 2",
			"click Btt_buy_ruby503", "frames 2", "click Btt_buy_item_Q_ok_upgrade", "frames 2", "click Btt_popup_set_ok9999", "frames 2",
			"click Btt_buy_ruby504", "frames 2", "click Btt_buy_item_Q_ok_upgrade", "frames 2", "click Btt_popup_set_ok9999", "frames 2",
			"labels count", "labels txt_exist",
			"click Btt_buy_cash501", "frames 2", "labels txt_popup_set_ok_no_contents", "click Btt_popup_set_ok_no_no9999", "frames 2", "quit"));
		// 50 + 30 + 504's sale price 20, the price its row shows.
		Assert.Contains("ruby_count=0", strOut);
		Assert.DoesNotContain("Tapjoy: purchase", strOut);
		Assert.Contains("txt_exist502=", strOut);
		Assert.Contains("txt_exist504=", strOut);
		Assert.Contains("txt_popup_set_ok_no_contents9999=이미 보유한 상품이 포함되어 있습니다. 구매하시겠습니까?", strOut);
		// The flags are read on the user info still held by this run after it quit, not from a
		// reload.
		object pUser = User(run);
		Assert.True((bool)HostRun.Get(pUser, "bFlagAdmob") && (bool)HostRun.Get(pUser, "bGoldUp") && (bool)HostRun.Get(pUser, "bExpUp"));
	}

	[Fact]
	public void J11_PaidPurchaseGrantsOncePerPaymentId()
	{
		HostRun run = new HostRun();
		// The first answer for GPA.0001 grants 1,000 gold; the repeat shows a different pop-up and
		// leaves gold at 1,000.
		string strOut = HostRun.AfterStart(run.Start("Main", "frames 100", "scene", "click Btt_main_shop_gold", "frames 10",
			Paid("GPA.0001", "gold_01"), "frames 2", "labels txt_popup_set_ok_contents", "labels gold_count",
			"click Btt_popup_set_ok9999", "frames 2",
			Paid("GPA.0001", "gold_01"), "frames 2", "labels txt_popup_set_ok_contents", "labels gold_count", "quit"));
		Assert.Contains("txt_popup_set_ok_contents9999=구매가 완료되었습니다.\\n\\n골드 1000\ngold_count=1,000", strOut.Replace("\r", ""));
		Assert.Contains("txt_popup_set_ok_contents9999=결제를 확인할 수 없습니다.\ngold_count=1,000", strOut.Replace("\r", ""));
	}

	[Fact]
	public void J12_NicknameIsCheckedSetAndSaved()
	{
		HostRun run = new HostRun();
		// After the need-gold cancel and Give 1000, the nickname item costs all 1000 gold. Four
		// names are typed and each rejection pop-up is closed before the last name is confirmed.
		string strOut = HostRun.AfterStart(run.Start("Main", "frames 100", "scene", "click Btt_main_shop_ring", "frames 10",
			"click Btt_buy_cash601", "frames 2", "click Btt_need_gold_cancel1", "frames 2",
			Give("iGold", 1000), "click Btt_buy_cash601", "frames 2", "click Btt_buy_item_Q_ok_upgrade", "frames 2",
			"labels gold_count", "click Btt_popup_set_ok9999", "frames 2",
			"type UILabelNick a", "click Btt_nickname_ok", "frames 2", "labels txt_popup_set_ok_contents", "click Btt_popup_set_ok9999", "frames 2",
			"type UILabelNick abcdefghi", "click Btt_nickname_ok", "frames 2", "labels txt_popup_set_ok_contents", "click Btt_popup_set_ok9999", "frames 2",
			"type UILabelNick admin", "click Btt_nickname_ok", "frames 2", "labels txt_popup_set_ok_contents", "click Btt_popup_set_ok9999", "frames 2",
			"type UILabelNick ab!c", "click Btt_nickname_ok", "frames 2", "labels txt_popup_set_ok_contents", "click Btt_popup_set_ok9999", "frames 2",
			"type UILabelNick 헌터킴", "click Btt_nickname_ok", "frames 2", "click Btt_popup_set_ok_no_ok9999", "frames 2",
			"labels txt_popup_set_ok_contents", "labels txt_player_name", "quit"));
		Assert.Contains("gold_count=0", strOut);
		// Contains only shows that each message appears somewhere in the output, not which name
		// produced it.
		foreach (string strMessage in new[] { "2자 이상", "8자 이하", "사용할 수 없는 단어", "사용할 수 없는 문자" })
			Assert.Contains(strMessage, strOut);
		Assert.Contains("txt_player_name=헌터킴", strOut);
		// A fresh run on the same data shows the new name, so it was saved.
		string strAgain = new HostRun(run.strData).Start("Main", "frames 100", "labels txt_player_name", "quit");
		Assert.Contains("txt_player_name=헌터킴", strAgain);
	}
}
