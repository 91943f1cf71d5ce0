// Stands in for IgaworksUnityPluginAOS, the IGAWorks Android plug-in: analytics print one line, the offerwall has no offers, the coupon dialog waits for the host's entry.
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

		// No reward is pending here.
		public static void getClientPendingRewardItems()
		{
		}

		public static void didGiveRewardItem(string cv, string rewardkey)
		{
			Debug.Log("IGAWorks: reward given " + rewardkey);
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

		// The offerwall page has no offers here and is closed on the next frame.
		public static void openOfferwall()
		{
			Debug.Log("Adpopcorn: open offerwall");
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
