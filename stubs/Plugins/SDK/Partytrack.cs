// Stands in for the Partytrack tracking SDK: each call prints one line.
using UnityEngine;

public class Partytrack
{
	public static void start(int appId, string appKey)
	{
		Debug.Log("Partytrack: start " + appId);
	}

	public static void sendEvent(string eventName)
	{
		Debug.Log("Partytrack: event " + eventName);
	}

	public static void sendPayment(string itemName, int itemNum, string currency, double price)
	{
		Debug.Log(string.Format("Partytrack: payment {0} x{1} {2} {3}", itemName, itemNum, currency, price));
	}
}
