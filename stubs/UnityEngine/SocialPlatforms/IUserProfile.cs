// Stands in for UnityEngine.SocialPlatforms.IUserProfile: a player's profile (the base of ILocalUser).
namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
	}
}
