// Stands in for the Unity engine's Advertisements.ShowResult (Unity Ads).
namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed = 0,
		Skipped = 1,
		Finished = 2,
	}
}
