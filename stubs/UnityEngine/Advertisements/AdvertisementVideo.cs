// Stands in for the video the Unity Ads SDK plays: 15 s of game time, its frames paced to the wall clock
// as on a device (no report before 15 wall-clock seconds since it started); then the result is Finished
// and the player object goes.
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
			float fStart = Time.time;
			DateTime dtStart = DateTime.Now;
			while (Time.time - fStart < LENGTH)
			{
				yield return null;
				System.Threading.Thread.Sleep(TimeSpan.FromSeconds(Math.Max(0, Time.time - fStart - (DateTime.Now - dtStart).TotalSeconds)));
			}
			options.resultCallback?.Invoke(ShowResult.Finished);
			Destroy(gameObject);
		}
	}
}
