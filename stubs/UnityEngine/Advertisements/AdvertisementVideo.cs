// Stands in for the video the Unity Ads SDK plays: 15 s, its frames paced to the wall clock as on a device
// (no report before 15 wall-clock seconds since it started), while the app is paused behind it (the game's
// time stands still, Time.s_iHeld); then the result is Finished and the player object goes.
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
			DateTime dtStart = DateTime.Now;
			Time.s_iHeld++;
			for (int i = 1; i * EngineLoop.FIXED_STEP < LENGTH + 1e-4f; ++i)
			{
				yield return null;
				System.Threading.Thread.Sleep(TimeSpan.FromSeconds(Math.Max(0, i * EngineLoop.FIXED_STEP - (DateTime.Now - dtStart).TotalSeconds)));
			}
			Time.s_iHeld--;
			options.resultCallback?.Invoke(ShowResult.Finished);
			Destroy(gameObject);
		}
	}
}
