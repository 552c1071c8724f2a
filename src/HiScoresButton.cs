/*
 * Opens the generic leaderboard UI on click, but only when the user is authenticated.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class HiScoresButton : MonoBehaviour {

	public void Click () {
		if (Social.localUser.authenticated)
		{
			Social.ShowLeaderboardUI();

		}
	}
}
