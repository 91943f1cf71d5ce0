// Stands in for TapjoyManager, the game's Tapjoy offerwall and purchase-tracking wrapper: each call prints one line.
using UnityEngine;

public class TapjoyManager : MonoBehaviour
{
	public MonoBehaviour pUI;

	public void SetUI(MonoBehaviour pUI)
	{
		this.pUI = pUI;
	}

	public void ShowContent()
	{
		Debug.Log("Tapjoy: show content");
	}

	public void TrackPurchase(string productId, string currencyCode, double price, string campaignId)
	{
		Debug.Log(string.Format("Tapjoy: purchase {0} {1} {2}", productId, currencyCode, price));
	}
}
