// Stands in for Unity's UnityEngine.SocialPlatforms interfaces (Unity 4 API), written for this project.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
		bool isFriend { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}

	public interface IScore
	{
		string leaderboardID { get; set; }
		long value { get; set; }
		string userID { get; }
		DateTime date { get; }
		string formattedValue { get; }
		int rank { get; }
		void ReportScore(Action<bool> callback);
	}

	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
		bool completed { get; }
		bool hidden { get; }
		DateTime lastReportedDate { get; }
		void ReportProgress(Action<bool> callback);
	}

	public interface ILeaderboard
	{
		string id { get; set; }
		IScore[] scores { get; }
		IScore localUserScore { get; }
		string title { get; }
		bool loading { get; }
		void LoadScores(Action<bool> callback);
	}
}
