// Stands in for the Vungle video ads plug-in: an ad is always cached. A video opens on the next frame and covers
// the game, so the app is paused while it plays (EngineLoop.FullScreenVideo: OnApplicationPause(true), then
// started; the game's time stands still); its frames are paced to the wall clock as on a device and it closes
// at the first frame 15 wall-clock seconds after it opened: OnApplicationPause(false), then viewed and ended.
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
		yield return EngineLoop.FullScreenVideo(VIDEO_SECONDS, () =>
		{
			Debug.Log("Vungle: video started");
			if (onAdStartedEvent != null) onAdStartedEvent();
		});
		Debug.Log("Vungle: video finished");
		if (onAdViewedEvent != null) onAdViewedEvent(VIDEO_SECONDS, VIDEO_SECONDS);
		if (onAdEndedEvent != null) onAdEndedEvent();
	}
}
