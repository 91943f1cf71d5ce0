// Stands in for the Unity engine's Social: forwards to the active platform.
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public class Social
	{
		private static ISocialPlatform s_active;

		public static ISocialPlatform Active
		{
			// Always falls back to Local here; Unity picks Game Center on iOS.
			get => s_active ??= new Local();
			set => s_active = value;
		}

		public static ILocalUser localUser => Active.localUser;

		public static void ReportProgress(string achievementID, double progress, System.Action<bool> callback)
		{
			Active.ReportProgress(achievementID, progress, callback);
		}

		public static void ReportScore(long score, string board, System.Action<bool> callback)
		{
			Active.ReportScore(score, board, callback);
		}
	}
}
