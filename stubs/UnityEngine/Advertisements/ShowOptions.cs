// Stands in for the Unity engine's Advertisements.ShowOptions (Unity Ads).
namespace UnityEngine.Advertisements
{
	public class ShowOptions
	{
		public bool pause { get; set; }
		public System.Action<ShowResult> resultCallback { get; set; }
	}
}
