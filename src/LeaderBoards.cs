/*
 * Creates a Google Play Games leaderboard with referenceID on Awake. For each finished run, it
 * reports the score to that leaderboard and to Facebook, and keeps the best score in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LeaderBoards : MonoBehaviour
{
	private ILeaderboard leaderboard;

	static System.Action<bool> hf = null;

	[SerializeField]
	string referenceID = "YOUR_LEADERBOARD_ID";

	void Awake()
	{
		LoadLeaderboards ();
	}

	void LoadLeaderboards ()
	{
		leaderboard = GooglePlayGames.PlayGamesPlatform.Instance.CreateLeaderboard ();
		leaderboard.id = referenceID;

		leaderboard.LoadScores (OnLoadLeaderboards);
	}

	public void ReportScore(int score)
	{
		// Runs before BestScore is updated, so PostScore compares against the previous best.
		FacebookClass.instance.PostScore(score);

		if (score > PlayerPrefs.GetInt("BestScore"))
		{
			Debug.Log("Posting score " + score);
			PlayerPrefs.SetInt("BestScore", score);
		}
		
		// The score is reported on every call, not only for new bests.
		Social.ReportScore(score, leaderboard.id, success => {
			Debug.Log(success ? "Reported score!" : "Failed to report score");
		});
	}

	void OnLoadLeaderboards(bool result)
	{
		if (result) {
			print ("Leaderboards loaded");
		}
	}
}
