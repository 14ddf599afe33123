/*
 * Connects the menu to the platform social service through Unity's Social API. Awake publishes the
 * component as Instance, and Start asks to authenticate the local user. Only when
 * ProcessAuthentication gets success does it create ten leaderboard objects, request scores for
 * the same ten ids and load achievements, all through asynchronous callbacks that only write to
 * the log. ReportScore and ReportAchievement let other code send results through Instance, each
 * logging whether the report succeeded.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class Social_GameCenter : MonoBehaviour {
	
	public static Social_GameCenter Instance;
	
	
	void Awake()
	{
		Instance = this;
	}
	
	// Use this for initialization
	void Start () {
		// Authentication is asynchronous; the leaderboard and achievement loads in this file start
		// only after ProcessAuthentication receives success.
		Social.localUser.Authenticate (ProcessAuthentication);

	}
	
	void ProcessAuthentication (bool success) {
		if (success) {
			//Dev note: This prints that it is authenticated
			Debug.Log ("Authenticated, checking leaderboard");

			// This runs before the LoadScores calls below, so each id is queried twice: once
			// through a leaderboard object and once through Social.LoadScores.
			CreateTestLeaderboards();

			//This is the call for the whole leaberboard
			Social.LoadScores ("KillLeaderboard", ProcessLoadedLeaderboard);
			Social.LoadScores ("KDLeaderboard", ProcessLoadedLeaderboard);

			// The time leaderboard ids step by two from 4 to 18; every load reports through
			// ProcessLoadedLeaderboard, which receives only the score array and cannot tell which
			// id it came from.
			Social.LoadScores ("TimeLeaderboard4", ProcessLoadedLeaderboard);
			Social.LoadScores ("TimeLeaderboard6", ProcessLoadedLeaderboard);
			Social.LoadScores ("TimeLeaderboard8", ProcessLoadedLeaderboard);
			Social.LoadScores ("TimeLeaderboard10", ProcessLoadedLeaderboard);
			Social.LoadScores ("TimeLeaderboard12", ProcessLoadedLeaderboard);
			Social.LoadScores ("TimeLeaderboard14", ProcessLoadedLeaderboard);
			Social.LoadScores ("TimeLeaderboard16", ProcessLoadedLeaderboard);
			Social.LoadScores ("TimeLeaderboard18", ProcessLoadedLeaderboard);

			//Dev note: This is where it loads all of you previous achievements
			Social.LoadAchievements (achievements => {
				// The lambda runs when the achievement list arrives and builds one log string with
				// a tab-indented line per achievement giving id, percent, completed flag and last
				// reported date.
				if (achievements.Length > 0) {
					Debug.Log ("Got " + achievements.Length + " achievement instances");
					string myAchievements = "My achievements:\n";
					foreach (IAchievement achievement in achievements)
						myAchievements += "\t" + achievement.id + " " +
							achievement.percentCompleted + " " + achievement.completed + " " + achievement.lastReportedDate + "\n";
					
					Debug.Log(myAchievements);
				} else {
					Debug.Log ("No achievements returned");
				}
			});
		} else {
			Debug.Log ("Failed to authenticate");
		}
	}
	
	void ProcessLoadedLeaderboard (IScore[] scores)
	{
		// Only the array length is inspected: zero scores is logged as an error, and any other
		// count is logged as a plain count.
		if (scores.Length == 0) {
			Debug.Log ("Error: no scores found");
		} else {
			Debug.Log ("Got " + scores.Length + " scores");
		}
	}
	
	public void ReportScore (long score, string leaderboardID) {
		Debug.Log ("Reporting score " + score + " on leaderboard " + leaderboardID);
		// The callback gets a bool back and only logs it; a failed report is neither retried nor
		// stored.
		Social.ReportScore (score, leaderboardID, success => {
			Debug.Log(success ? "Reported score successfully" : "Failed to report score");
		});
	}
	//score values are stored in here 0-100 for percent completed
	public void ReportAchievement (long percent, string achievementID)
	{
		// percent is a long and widens to the double ReportProgress takes, so a call with 40
		// reports 40.0 for achievementID.
		Social.ReportProgress (achievementID, percent, (bool result) => {
			if (result)
			{
				Debug.Log ("Successfully reported progress");
			} else {
				Debug.Log ("Failed to report progress");
			}
			});
	}
	
	/// <summary>
	/// Each block creates an ILeaderboard, sets its id and starts LoadScores; the callback does not
	/// read its bool, and logs the count and every entry of that board's scores property.
	/// </summary>
	void CreateTestLeaderboards () {

		//Game Center leaderboards can be made in construction
		//report score loads scores automatically in the background.
		//Region START
		ILeaderboard KillLeaderboard = Social.CreateLeaderboard();
		KillLeaderboard.id = "KillLeaderboard";
		// Each lambda captures its own local leaderboard variable, so each callback logs the board
		// it was created for.
		KillLeaderboard.LoadScores (result => {
			Debug.Log ("Received " + KillLeaderboard.scores.Length + " scores");
			foreach (IScore score in KillLeaderboard.scores) {
				Debug.Log (score);
			}
		});

		ILeaderboard KDLeaderboard = Social.CreateLeaderboard();
		KDLeaderboard.id = "KDLeaderboard";
		KDLeaderboard.LoadScores (result => {
			Debug.Log ("Received " + KDLeaderboard.scores.Length + " scores");
			foreach (IScore score in KDLeaderboard.scores) {
				Debug.Log (score);
			}
		});

		ILeaderboard TimeLeaderboard4 = Social.CreateLeaderboard();
		TimeLeaderboard4.id = "TimeLeaderboard4";
		TimeLeaderboard4.LoadScores (result => {
			Debug.Log ("Received " + TimeLeaderboard4.scores.Length + " scores");
			foreach (IScore score in TimeLeaderboard4.scores) {
				Debug.Log (score);
			}
		});
		ILeaderboard TimeLeaderboard6 = Social.CreateLeaderboard();
		TimeLeaderboard6.id = "TimeLeaderboard6";
		TimeLeaderboard6.LoadScores (result => {
			Debug.Log ("Received " + TimeLeaderboard6.scores.Length + " scores");
			foreach (IScore score in TimeLeaderboard6.scores) {
				Debug.Log (score);
			}
		});
		ILeaderboard TimeLeaderboard8 = Social.CreateLeaderboard();
		TimeLeaderboard8.id = "TimeLeaderboard8";
		TimeLeaderboard8.LoadScores (result => {
			Debug.Log ("Received " + TimeLeaderboard8.scores.Length + " scores");
			foreach (IScore score in TimeLeaderboard8.scores) {
				Debug.Log (score);
			}
		});
		ILeaderboard TimeLeaderboard10 = Social.CreateLeaderboard();
		TimeLeaderboard10.id = "TimeLeaderboard10";
		TimeLeaderboard10.LoadScores (result => {
			Debug.Log ("Received " + TimeLeaderboard10.scores.Length + " scores");
			foreach (IScore score in TimeLeaderboard10.scores) {
				Debug.Log (score);
			}
		});
		ILeaderboard TimeLeaderboard12 = Social.CreateLeaderboard();
		TimeLeaderboard12.id = "TimeLeaderboard12";
		TimeLeaderboard12.LoadScores (result => {
			Debug.Log ("Received " + TimeLeaderboard12.scores.Length + " scores");
			foreach (IScore score in TimeLeaderboard12.scores) {
				Debug.Log (score);
			}
		});
		ILeaderboard TimeLeaderboard14 = Social.CreateLeaderboard();
		TimeLeaderboard14.id = "TimeLeaderboard14";
		TimeLeaderboard14.LoadScores (result => {
			Debug.Log ("Received " + TimeLeaderboard14.scores.Length + " scores");
			foreach (IScore score in TimeLeaderboard14.scores) {
				Debug.Log (score);
			}
		});
		ILeaderboard TimeLeaderboard16 = Social.CreateLeaderboard();
		TimeLeaderboard16.id = "TimeLeaderboard16";
		TimeLeaderboard16.LoadScores (result => {
			Debug.Log ("Received " + TimeLeaderboard16.scores.Length + " scores");
			foreach (IScore score in TimeLeaderboard16.scores) {
				Debug.Log (score);
			}
		});
		ILeaderboard TimeLeaderboard18 = Social.CreateLeaderboard();
		TimeLeaderboard18.id = "TimeLeaderboard18";
		TimeLeaderboard18.LoadScores (result => {
			Debug.Log ("Received " + TimeLeaderboard18.scores.Length + " scores");
			foreach (IScore score in TimeLeaderboard18.scores) {
				Debug.Log (score);
			}
		});
		//REGION END
	}

	/// <summary>
	/// Creates five achievement objects and sets only their ids; they stay local to this method,
	/// and nothing here reports or keeps them.
	/// </summary>
	void CreateAchievments()
	{
		//The achievments are seperated into persircutive categories and
		//the consistent scoring value adds onto one of itself. all achievements are unlockable at the start
		//the achieve value*100f will dictates the amount of times that needs to happen for the set.
		//100 will equal out to 1.0 percent completion.

		IAchievement BlowAchieveI = Social.CreateAchievement();
		BlowAchieveI.id = "Blow_I"; //The COUNTER BASED on Kills
		IAchievement BlowAchieveII = Social.CreateAchievement();
		BlowAchieveII.id = "Blow_II";
		IAchievement BlowAchieveIII = Social.CreateAchievement();
		BlowAchieveIII.id = "Blow_III";
		IAchievement BlowAchieveIV = Social.CreateAchievement();
		BlowAchieveIV.id = "Blow_IV";
		IAchievement BlowAchieveV = Social.CreateAchievement();
		BlowAchieveV.id = "Blow_V";
	}

}
