// Stands in for the Unity engine's SocialPlatforms.ISocialPlatform.
namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, System.Action<bool> callback);
		void ReportScore(long score, string board, System.Action<bool> callback);
	}
}
