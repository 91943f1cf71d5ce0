// Stands in for the Unity engine's Advertisements.Advertisement (Unity Ads): a video is always
// ready; it plays (see AdvertisementVideo) and reports finished.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static bool isReady(string zoneId) => true;

		public static void Show(string zoneId, ShowOptions options)
		{
			GameObject go = new GameObject("UnityAdsVideo");
			Object.DontDestroyOnLoad(go);
			go.AddComponent<AdvertisementVideo>().Play(options);
		}
	}
}
