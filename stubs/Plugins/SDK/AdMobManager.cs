// Stands in for AdMobManager, the game's Google AdMob wrapper: the banner and the interstitial keep their shown/hidden state.
using UnityEngine;

public class AdMobManager : PluginSingleton<AdMobManager>
{
	public bool bBanner1Shown;
	public bool bInterstitialShown;

	public void ShowBanner1()
	{
		bBanner1Shown = true;
	}

	public void HideBanner1()
	{
		bBanner1Shown = false;
	}

	public void HideInterstitial()
	{
		bInterstitialShown = false;
	}
}
