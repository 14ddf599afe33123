// Stands in for Unity's UnityEngine.Social and UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform (Unity 4 API), written for this project.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	// Game Center as on a device nobody signed into: authentication fails, lists come back empty and
	// reports answer false. The callbacks are called at once.
	public static class Social
	{
		static readonly LocalUser user = new LocalUser();

		public static ILocalUser localUser
		{
			get { return user; }
		}

		public static void LoadScores(string leaderboardID, Action<IScore[]> callback)
		{
			if (callback != null) callback(new IScore[0]);
		}

		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			if (callback != null) callback(new IAchievement[0]);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (callback != null) callback(false);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (callback != null) callback(false);
		}

		public static ILeaderboard CreateLeaderboard()
		{
			return new Leaderboard();
		}

		public static IAchievement CreateAchievement()
		{
			return new Achievement();
		}

		class LocalUser : ILocalUser
		{
			public string userName { get { return ""; } }
			public string id { get { return "0"; } }
			public bool isFriend { get { return false; } }
			public bool authenticated { get { return false; } }

			public void Authenticate(Action<bool> callback)
			{
				if (callback != null) callback(false);
			}
		}

		class Score : IScore
		{
			public string leaderboardID { get; set; }
			public long value { get; set; }
			public string userID { get { return "0"; } }
			public DateTime date { get { return DateTime.Now; } }
			public string formattedValue { get { return value.ToString(); } }
			public int rank { get { return 0; } }

			public void ReportScore(Action<bool> callback)
			{
				if (callback != null) callback(false);
			}
		}

		class Achievement : IAchievement
		{
			public string id { get; set; }
			public double percentCompleted { get; set; }
			public bool completed { get { return percentCompleted >= 100.0; } }
			public bool hidden { get { return false; } }
			public DateTime lastReportedDate { get { return DateTime.MinValue; } }

			public void ReportProgress(Action<bool> callback)
			{
				if (callback != null) callback(false);
			}
		}

		class Leaderboard : ILeaderboard
		{
			public string id { get; set; }
			public IScore[] scores { get; private set; }
			public IScore localUserScore { get; private set; }
			public string title { get { return id; } }
			public bool loading { get { return false; } }

			public Leaderboard()
			{
				scores = new IScore[0];
				localUserScore = new Score();
			}

			public void LoadScores(Action<bool> callback)
			{
				scores = new IScore[0];
				if (callback != null) callback(false);
			}
		}
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform
	{
		public static void ShowDefaultAchievementCompletionBanner(bool value)
		{
			Debug.Log("GameCenterPlatform.ShowDefaultAchievementCompletionBanner(" + value + ")");
		}
	}
}
