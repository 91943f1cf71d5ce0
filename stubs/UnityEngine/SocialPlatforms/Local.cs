// Stands in for the Unity engine's SocialPlatforms.Local, the platform Social starts with: a local
// player who signs in when asked; reports succeed once signed in. Nothing is kept.
namespace UnityEngine.SocialPlatforms
{
	public class Local : ISocialPlatform, ILocalUser
	{
		public ILocalUser localUser => this;

		public bool authenticated { get; private set; }

		public void Authenticate(System.Action<bool> callback)
		{
			authenticated = true;
			callback?.Invoke(true);
		}

		public void ReportProgress(string achievementID, double progress, System.Action<bool> callback)
		{
			callback?.Invoke(authenticated);
		}

		public void ReportScore(long score, string board, System.Action<bool> callback)
		{
			callback?.Invoke(authenticated);
		}
	}
}
