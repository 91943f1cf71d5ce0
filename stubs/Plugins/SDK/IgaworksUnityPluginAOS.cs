// Stands in for IgaworksUnityPluginAOS, the IGAWorks Android plug-in: analytics print one line, the offerwall and the coupon dialog wait for the host's entry, the plug-in's server keeps the pending offer rewards.
using UnityEngine;

public class IgaworksUnityPluginAOS
{
	public delegate void onGetRewardInfo(string campaignkey, string campaignname, string quantity, string cv, string rewardkey);
	public delegate void onDidGiveRewardItemRequestResult(bool isSuccess, string rewardkey);
	public delegate void onClosedOfferwallPage();
	public delegate void onSendCouponSucceed(string msg);

	public static onGetRewardInfo OnGetRewardInfo;
	public static onDidGiveRewardItemRequestResult OnDidGiveRewardItemRequestResult;
	public static onClosedOfferwallPage OnClosedOfferwallPage;
	public static onSendCouponSucceed OnSendCouponSucceed;

	public static void InitPlugin()
	{
		Debug.Log("IGAWorks: init");
	}

	public static class Common
	{
		public static void startApplication()
		{
			Debug.Log("IGAWorks: start application");
		}

		public static void startSession()
		{
			Debug.Log("IGAWorks: start session");
		}

		public static void endSession()
		{
			Debug.Log("IGAWorks: end session");
		}

		public static void setUserId(string userId)
		{
			Debug.Log("IGAWorks: user " + userId);
		}

		public static void setClientRewardEventListener()
		{
		}

		// The server's rewards for completed offers, not yet given: campaign key, name, quantity, cv, reward key.
		public static System.Collections.Generic.List<string[]> lstPending = new System.Collections.Generic.List<string[]>();

		public static void getClientPendingRewardItems()
		{
			foreach (string[] arrReward in lstPending.ToArray())
			{
				if (OnGetRewardInfo != null)
					OnGetRewardInfo(arrReward[0], arrReward[1], arrReward[2], arrReward[3], arrReward[4]);
			}
		}

		// The server's answer comes on a later frame: success if that reward was pending; it is no longer.
		public static void didGiveRewardItem(string cv, string rewardkey)
		{
			Debug.Log("IGAWorks: reward given " + rewardkey);
			bool bPending = lstPending.RemoveAll(arrReward => arrReward[4] == rewardkey) > 0;
			PluginRunner.Run(PluginRunner.NextFrame(() => { if (OnDidGiveRewardItemRequestResult != null) OnDidGiveRewardItemRequestResult(bPending, rewardkey); }));
		}
	}

	public static class Adbrix
	{
		public static void firstTimeExperience(string name)
		{
			Debug.Log("Adbrix: firstTimeExperience " + name);
		}

		public static void retention(string name)
		{
			Debug.Log("Adbrix: retention " + name);
		}

		public static void retention(string name, string param)
		{
			Debug.Log("Adbrix: retention " + name + " " + param);
		}

		public static void buy(string name)
		{
			Debug.Log("Adbrix: buy " + name);
		}
	}

	public static class Adpopcorn
	{
		public static void setAdpopcornOfferwallEventListener()
		{
		}

		public static void setSensorLandscapeEnable(bool enable)
		{
		}

		public static bool bOfferwallOpen;

		public static void openOfferwall()
		{
			bOfferwallOpen = true;
			Debug.Log("Adpopcorn: open offerwall");
		}

		// The player in the open offerwall (the host's `offer`): completes that offer (a pending reward with a
		// new reward key) and returns, or with no campaign just closes the page; the close is told on the next frame.
		public static void CompleteOffer(string strCampaign, string strQuantity)
		{
			if (bOfferwallOpen == false)
			{
				Debug.Log("Adpopcorn: no offerwall open");
				return;
			}
			bOfferwallOpen = false;
			if (strCampaign.Length > 0)
				Common.lstPending.Add(new[] { strCampaign, "Offer " + strCampaign, strQuantity, System.Guid.NewGuid().ToString("N"), System.Guid.NewGuid().ToString("N") });
			PluginRunner.Run(PluginRunner.NextFrame(() => { if (OnClosedOfferwallPage != null) OnClosedOfferwallPage(); }));
		}
	}

	public static class Coupon
	{
		public static bool bDialogOpen;

		public static void showCouponDialog(bool isActivityDialog)
		{
			bDialogOpen = true;
			Debug.Log("IGAWorks: coupon dialog open");
		}

		// The player's entry in the open dialog (the host's `coupon` command): the coupon is accepted.
		public static void EnterCoupon(string strCode)
		{
			if (bDialogOpen == false)
			{
				Debug.Log("IGAWorks: no coupon dialog open");
				return;
			}
			bDialogOpen = false;
			if (OnSendCouponSucceed != null)
			{
				OnSendCouponSucceed(strCode);
			}
		}
	}
}
