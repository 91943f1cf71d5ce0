// Stands in for BillingManager, the game's Google Play billing wrapper: the store is ready, but nothing is ever paid here.
using System;
using UnityEngine;

public class BillingManager : PluginSingleton<BillingManager>
{
	// What the store answers: ready after Initialize; a purchase or restore cancelled (the SKU, empty for a
	// restore); a purchase paid (payment id, product code), which only CompletePurchaseForTest gives.
	public Action<bool> onInitializeEvent;
	public Action<string> onPurchaseCancelEvent;
	public Action<string, string> onPaymentCompletedEvent;

	private void Awake()
	{
		KeepAcrossScenes();
	}

	public void Initialize()
	{
		StartCoroutine(PluginRunner.NextFrame(() => { if (onInitializeEvent != null) onInitializeEvent(true); }));
	}

	public void Purchase(int iIndex, string strSku, Guid guid, bool b = true)
	{
		Debug.Log("BillingManager: purchase " + strSku + " cancelled");
		StartCoroutine(PluginRunner.NextFrame(() => { if (onPurchaseCancelEvent != null) onPurchaseCancelEvent(strSku); }));
	}

	public void CheckPurchase(Guid guid)
	{
		Debug.Log("BillingManager: nothing to restore");
		StartCoroutine(PluginRunner.NextFrame(() => { if (onPurchaseCancelEvent != null) onPurchaseCancelEvent(string.Empty); }));
	}

	// For tests only: the store reports the purchase paid, as a real store would after payment.
	public void CompletePurchaseForTest(string strPaymentSeq, string strSku)
	{
		if (onPaymentCompletedEvent != null)
		{
			onPaymentCompletedEvent(strPaymentSeq, strSku);
		}
	}
}
