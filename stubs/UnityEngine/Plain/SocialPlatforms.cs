// Stands in for Unity's UnityEngine.SocialPlatforms interfaces (Unity 4 API), written for this project.
using System;

namespace UnityEngine.SocialPlatforms
{
	/// <summary>
	/// Empty, unlike Unity's IUserProfile, which declares userName, id and more.
	/// </summary>
	public interface IUserProfile
	{
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
	}

	public interface IScore
	{
	}

	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; }
		bool completed { get; }
		DateTime lastReportedDate { get; }
	}

	public interface ILeaderboard
	{
		string id { get; set; }
		IScore[] scores { get; }
		void LoadScores(Action<bool> callback);
	}
}
