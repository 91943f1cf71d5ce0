// Stands in for the Unity engine's SocialPlatforms.ILocalUser.
namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser : IUserProfile
	{
		void Authenticate(System.Action<bool> callback);
		bool authenticated { get; }
	}
}
