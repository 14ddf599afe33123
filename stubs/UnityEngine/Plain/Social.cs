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
			public void Authenticate(Action<bool> callback)
			{
				if (callback != null) callback(false);
			}
		}

		class Score : IScore
		{
		}

		class Achievement : IAchievement
		{
			public string id { get; set; }
			/// <summary>
			/// Unlike Unity's IAchievement, percentCompleted has no setter here, so it stays 0 and
			/// completed stays false.
			/// </summary>
			public double percentCompleted { get; }
			public bool completed { get { return percentCompleted >= 100.0; } }
			public DateTime lastReportedDate { get { return DateTime.MinValue; } }
		}

		class Leaderboard : ILeaderboard
		{
			public string id { get; set; }
			public IScore[] scores { get; private set; }
			public IScore localUserScore { get; private set; }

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
			// Only logs the call; Unity would set whether iOS shows its own banner when an
			// achievement completes.
			Debug.Log("GameCenterPlatform.ShowDefaultAchievementCompletionBanner(" + value + ")");
		}
	}
}
