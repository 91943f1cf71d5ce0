// Stands in for the Vungle video ads plug-in: an ad is always cached, and a video plays 15 s of game time, its frames paced to the wall clock as on a device, then reports viewed and ended.
using System.Collections;
using UnityEngine;

public class Vungle
{
	private const float VIDEO_SECONDS = 15f;

	public static event System.Action onAdStartedEvent;
	public static event System.Action onAdEndedEvent;
	public static event System.Action<double, double> onAdViewedEvent;
	public static event System.Action onCachedAdAvailableEvent;

	public static bool isAdvertAvailable()
	{
		return true;
	}

	public static void playAd()
	{
		PluginRunner.Run(PlayVideo());
	}

	public static void playAd(bool incentivized, string user, int orientation)
	{
		PluginRunner.Run(PlayVideo());
	}

	private static IEnumerator PlayVideo()
	{
		yield return null;
		float fStart = Time.time;
		System.DateTime dtStart = System.DateTime.Now;
		Debug.Log("Vungle: video started");
		if (onAdStartedEvent != null) onAdStartedEvent();
		while (Time.time - fStart < VIDEO_SECONDS)
		{
			yield return null;
			System.Threading.Thread.Sleep(System.TimeSpan.FromSeconds(System.Math.Max(0, Time.time - fStart - (System.DateTime.Now - dtStart).TotalSeconds)));
		}
		Debug.Log("Vungle: video finished");
		if (onAdViewedEvent != null) onAdViewedEvent(VIDEO_SECONDS, VIDEO_SECONDS);
		if (onAdEndedEvent != null) onAdEndedEvent();
	}
}
