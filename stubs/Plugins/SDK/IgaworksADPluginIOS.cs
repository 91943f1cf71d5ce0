// Stands in for IgaworksADPluginIOS, the IGAWorks iOS plug-in (Adbrix, Adpopcorn, DA ads): each call prints one line.
using UnityEngine;

public class IgaworksADPluginIOS : PluginSingleton<IgaworksADPluginIOS>
{
	/// <summary>
	/// The IGAWorks plug-in calls native iOS code; these only log.
	/// </summary>
	public void AdbrixFirstTimeExperience(string name)
	{
		Debug.Log("Adbrix iOS: firstTimeExperience " + name);
	}

	public void AdbrixRetention(string name)
	{
		Debug.Log("Adbrix iOS: retention " + name);
	}

	public void AdbrixRetentionWithParam(string name, string param)
	{
		Debug.Log("Adbrix iOS: retention " + name + " " + param);
	}

	public void AdbrixBuy(string name)
	{
		Debug.Log("Adbrix iOS: buy " + name);
	}

	public void AdPopcornOpenOfferWallWithViewController(bool b)
	{
		Debug.Log("Adpopcorn iOS: open offerwall");
	}

	public void DAInterstitialAdPresentFromViewController()
	{
		Debug.Log("IGAWorks DA iOS: interstitial");
	}

	public void DAPopupAdPresentFromViewController()
	{
		Debug.Log("IGAWorks DA iOS: popup");
	}

	public void DidGiveRewardItemWithRewardKey(string rewardKey)
	{
		Debug.Log("Adpopcorn iOS: reward given " + rewardKey);
	}
}
