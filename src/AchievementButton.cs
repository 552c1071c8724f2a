/*
 * UI click handlers that open the platform achievements screen or one specific Google Play Games
 * leaderboard. Each handler does nothing unless the local social user is signed in.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public class AchievementButton : MonoBehaviour {

	public void Click () {
		if (Social.localUser.authenticated)
		{
			Social.ShowAchievementsUI();
		}
	}

	public void ClickHitNRun () {
		if (Social.localUser.authenticated) {
			// Each leaderboard handler passes a fixed ID string to the Play Games platform rather
			// than going through Social, so it opens that one board directly.
			PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_HIT_N_RUN");
		}
	}

	public void ClickOncoming () {
		if (Social.localUser.authenticated) {
			PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_ONCOMING");
		}
	}

	public void ClickDistance () {
		if (Social.localUser.authenticated) {
			PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_DISTANCE");
		}
	}

	public void ClickCarJump () {
		if (Social.localUser.authenticated) {
			PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_CAR_JUMP");
		}
	}

	public void ClickWrecked () {
		if (Social.localUser.authenticated) {
			PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_WRECKED");
		}
	}
}
