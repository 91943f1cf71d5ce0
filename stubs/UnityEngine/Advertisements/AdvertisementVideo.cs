// Stands in for the video the Unity Ads SDK plays. On a device the video covers the app, which
// stays paused meanwhile: 15 s of wall-clock time pass and no frame runs. So here the frame after
// Show blocks for 15 s, then the result is Finished and the player object goes.
using System.Collections;

namespace UnityEngine.Advertisements
{
	internal class AdvertisementVideo : MonoBehaviour
	{
		private const int LENGTH_MS = 15000;

		internal void Play(ShowOptions options)
		{
			StartCoroutine(Run(options));
		}

		private IEnumerator Run(ShowOptions options)
		{
			yield return null;
			System.Threading.Thread.Sleep(LENGTH_MS);
			options.resultCallback?.Invoke(ShowResult.Finished);
			Destroy(gameObject);
		}
	}
}
