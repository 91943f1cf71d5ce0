// Stands in for GooglePlayGames.PlayGamesLocalUser: the local player, who signs in whenever asked.
using System;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesLocalUser : ILocalUser
	{
		private bool m_bAuthenticated;

		public bool authenticated
		{
			get { return m_bAuthenticated; }
		}

		public string id
		{
			get { return "local"; }
		}

		public void SignOut()
		{
			m_bAuthenticated = false;
		}

		public void Authenticate(Action<bool> callback)
		{
			PluginRunner.Run(PluginRunner.NextFrame(() =>
			{
				m_bAuthenticated = true;
				if (callback != null)
				{
					callback(true);
				}
			}));
		}
	}
}
