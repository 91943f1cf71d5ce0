// Stands in for GooglePlayGames.PlayGamesPlatform (Google Play Games): a local player; achievements, best scores and saved games kept in a file under persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		private static PlayGamesPlatform m_pInstance;

		private PlayGamesLocalUser m_pLocalUser = new PlayGamesLocalUser();
		private Dictionary<string, double> m_dicAchievement = new Dictionary<string, double>();
		private Dictionary<string, long> m_dicScore = new Dictionary<string, long>();
		private Dictionary<string, byte[]> m_dicSavedGame = new Dictionary<string, byte[]>();

		public static PlayGamesPlatform Activate()
		{
			if (m_pInstance == null)
			{
				m_pInstance = new PlayGamesPlatform();
				m_pInstance.Load();
			}
			Social.Active = m_pInstance;
			return m_pInstance;
		}

		public ILocalUser localUser
		{
			get { return m_pLocalUser; }
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (m_pLocalUser.authenticated == false)
			{
				Answer(callback, false);
				return;
			}
			double dOld;
			// Progress stays in this object and a local file (see Save), not on Google's servers;
			// a report is stored only when it is higher than the stored one.
			if (m_dicAchievement.TryGetValue(achievementID, out dOld) == false || dOld < progress)
			{
				m_dicAchievement[achievementID] = progress;
				Save();
			}
			Answer(callback, true);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (m_pLocalUser.authenticated == false)
			{
				Answer(callback, false);
				return;
			}
			long lOld;
			// The best score per board is kept locally instead of on the leaderboard servers.
			if (m_dicScore.TryGetValue(board, out lOld) == false || lOld < score)
			{
				m_dicScore[board] = score;
				Save();
			}
			Answer(callback, true);
		}

		public void SignOut()
		{
			m_pLocalUser.SignOut();
		}

		// Saved games of the signed-in player; a missing one reads as null.
		public bool WriteSavedGame(string strName, byte[] arrData)
		{
			if (m_pLocalUser.authenticated == false)
			{
				return false;
			}
			m_dicSavedGame[strName] = arrData;
			Save();
			return true;
		}

		public byte[] ReadSavedGame(string strName)
		{
			byte[] arrData;
			if (m_pLocalUser.authenticated == false || m_dicSavedGame.TryGetValue(strName, out arrData) == false)
			{
				return null;
			}
			return arrData;
		}

		public void ShowAchievementsUI()
		{
			// Only logs a line; the real plug-in opens the achievements screen.
			Debug.Log("PlayGames: achievements UI (" + m_dicAchievement.Count + " achievements)");
		}

		public void ShowLeaderboardUI()
		{
			// Only logs a line; the real plug-in opens the leaderboard screen.
			Debug.Log("PlayGames: leaderboard UI (" + m_dicScore.Count + " boards)");
		}

		private static void Answer(Action<bool> callback, bool bResult)
		{
			if (callback != null)
			{
				PluginRunner.Run(PluginRunner.NextFrame(() => callback(bResult)));
			}
		}

		private static string FilePath()
		{
			return Path.Combine(Application.persistentDataPath, "PlayGames.txt");
		}

		// One line an entry: "achievement<TAB>id<TAB>progress", "score<TAB>board<TAB>score" or "saved<TAB>name<TAB>base64 data".
		private void Load()
		{
			if (File.Exists(FilePath()) == false)
			{
				return;
			}
			foreach (string strLine in File.ReadAllLines(FilePath()))
			{
				string[] strPart = strLine.Split('\t');
				if (strPart.Length != 3)
				{
					continue;
				}
				if (strPart[0] == "achievement")
				{
					m_dicAchievement[strPart[1]] = double.Parse(strPart[2], CultureInfo.InvariantCulture);
				}
				else if (strPart[0] == "score")
				{
					m_dicScore[strPart[1]] = long.Parse(strPart[2], CultureInfo.InvariantCulture);
				}
				else if (strPart[0] == "saved")
				{
					m_dicSavedGame[strPart[1]] = Convert.FromBase64String(strPart[2]);
				}
			}
		}

		private void Save()
		{
			List<string> lstLine = new List<string>();
			foreach (KeyValuePair<string, double> pair in m_dicAchievement)
			{
				lstLine.Add("achievement\t" + pair.Key + "\t" + pair.Value.ToString(CultureInfo.InvariantCulture));
			}
			foreach (KeyValuePair<string, long> pair in m_dicScore)
			{
				lstLine.Add("score\t" + pair.Key + "\t" + pair.Value.ToString(CultureInfo.InvariantCulture));
			}
			foreach (KeyValuePair<string, byte[]> pair in m_dicSavedGame)
			{
				lstLine.Add("saved\t" + pair.Key + "\t" + Convert.ToBase64String(pair.Value));
			}
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath(), lstLine);
		}
	}
}
