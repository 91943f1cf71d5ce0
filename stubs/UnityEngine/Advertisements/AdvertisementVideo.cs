// Stands in for the video the Unity Ads SDK plays: 15 s of game time and of wall-clock time (as on
// a device, where the game runs on behind it and the game's own checks read the clock), then the
// result Finished; then the player object goes.
using System;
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
			DateTime dtEnd = DateTime.Now.AddSeconds(LENGTH);
			yield return new WaitForSeconds(LENGTH);
			while (DateTime.Now < dtEnd)
			{
				yield return null;
			}
			options.resultCallback?.Invoke(ShowResult.Finished);
			Destroy(gameObject);
		}
	}
}
