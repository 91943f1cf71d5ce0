// Stands in for the video the Unity Ads SDK plays: its screen covers the game, so the app is paused while it
// plays (EngineLoop.FullScreenVideo: OnApplicationPause(true) as it opens, the game's time standing still);
// its frames are paced to the wall clock as on a device and it closes at the first frame 15 wall-clock seconds
// after it opened. As on a device, the game gets OnApplicationPause(false) as it closes, then the result
// (Finished); then the player object goes.
using System.Collections;

namespace UnityEngine.Advertisements
{
	internal class AdvertisementVideo : MonoBehaviour
	{
		private const float LENGTH = 15f;

		internal void Play(ShowOptions options)
		{
			StartCoroutine(Run(options));
		}

		private IEnumerator Run(ShowOptions options)
		{
			yield return EngineLoop.FullScreenVideo(LENGTH, null);
			options.resultCallback?.Invoke(ShowResult.Finished);
			Destroy(gameObject);
		}
	}
}
