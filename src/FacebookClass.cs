/*
 * Wraps the Facebook SDK as a scene-wide singleton that logs in, checks permissions, posts scores
 * and loads friend scores. Awake initializes the SDK. When it is ready and a session exists, the
 * granted permissions are fetched into userPermissions, and the same check as after a fresh login
 * runs, which loads friend scores into friendList. Score posting shares the PlayerPrefs keys
 * BestScore, PostedScore and HasPublishActions with the leaderboard code. Other scripts call in
 * through instance, so it must be set before they do.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using Facebook.MiniJSON;
using System.Linq;
using System;
using UnityEngine.Events;

public class FacebookClass : MonoBehaviour
{
	public static FacebookClass instance;

	public List<Friend> friendList;

	[SerializeField]
	private GameObject permissionsFailedDialogue;

	[SerializeField]
	private GameObject publishPermissionsFailedDialogue;

	[SerializeField]
	private GameObject publishDialogue;

	private Dictionary<string, PermissionStatus> userPermissions = new Dictionary<string, PermissionStatus>();

	void Awake()
	{
		// Other scripts reach this object only through this static field, so the last one to
		// awaken wins.
		instance = this;
		friendList = new List<Friend>();

		if (!FB.IsInitialized)
		{
			FB.Init("YOUR_FACEBOOK_APP_ID", cookie: true, logging: true, status: true, xfbml: false, frictionlessRequests: true, authResponse: null, hideUnityDelegate: OnHideUnity, onInitComplete: InitCallback);
		}
		else
		{
			// When the SDK was already set up, as when this object is created again, Init is
			// skipped and only the app activation is logged.
			FB.ActivateApp();
		}
	}

	public void Login()
	{
		var perms = new List<string> { "public_profile", "user_friends"};
		FB.LogInWithReadPermissions(perms, OnLoginCallback);
	}

	public void PublishLogin()
	{
		var perms = new List<string> { "publish_actions" };
		FB.LogInWithPublishPermissions(perms, AuthCallbackPublish);
	}

	void AuthCallbackPublish(ILoginResult result)
	{
		if (FB.IsLoggedIn)
		{
			Debug.Log("FB AuthCallbackPublish");

			IDictionary<string, object> dictionary = result.ResultDictionary;
			// Reads the comma-separated permissions of this login result rather than the stored
			// map.
			if (HasPermission(result, "publish_actions"))
			{
				PlayerprefsHelper.SetBool("HasPublishActions", true);

				// force skips the best-score check, so the stored best is sent as soon as
				// publishing is granted.
				instance.PostScore(PlayerPrefs.GetInt("BestScore"), true);
			}
			else
			{
				Logger.Log(result.Error);
				Logger.Log("\n");
				// Without a "permissions" entry an empty string is logged. The commas become line
				// breaks, so each permission shows on its own line.
				string response = dictionary != null && dictionary.ContainsKey("permissions") ? dictionary["permissions"].ToString() : string.Empty;
				response = response.Replace(',', '\n');
				Logger.Log(response);
				Debug.LogWarning("FB Missing 'publish_actions' permission!");
				if (publishPermissionsFailedDialogue != null)
				{
					publishPermissionsFailedDialogue.SetActive(true);
				}
			}
		}
	}

	void OnPermissionsReceived(IResult result)
	{
		// A failed request has no data; the permissions stay as they were.
		if (result != null && string.IsNullOrEmpty(result.Error))
		{
			List<object> permsResult = result.ResultDictionary["data"] as List<object>;

			foreach (object perm in permsResult)
			{
				Dictionary<string, object> permDict = perm as Dictionary<string, object>;
				if (permDict == null)
				{
					continue;
				}

				if (permDict.ContainsKey("permission") && permDict.ContainsKey("status"))
				{
					string permissionName = permDict["permission"].ToString();
					// Parsing ignores case, so "granted" maps to PermissionStatus.Granted. A later
					// entry for the same permission replaces an earlier one.
					PermissionStatus permissionStatus = (PermissionStatus)Enum.Parse(typeof(PermissionStatus), permDict["status"].ToString(), true);
					userPermissions[permissionName] = permissionStatus;
				}
			}
		}
	}

	void OnInitCallback()
	{
		// At startup there is no login result, so permissions come from the Graph API. Passing
		// null to the login callback makes HasPermission fall back on the map just filled.
		FB.API("/me/permissions", HttpMethod.GET, delegate (IGraphResult response)
		{
			OnPermissionsReceived(response);
			OnLoginCallback(null);
		});
	}

	void OnLoginCallback(ILoginResult result)
	{
		if (FB.IsLoggedIn)
		{
			if (HasPermission(result, "user_friends"))
			{
				FetchFriendScores();
      }
      else
			{
				Debug.LogWarning("FB Missing 'user_friends' permission!");
				if (permissionsFailedDialogue != null) {
					permissionsFailedDialogue.SetActive(true);
				}
			}
		}
		else
		{
      		Debug.Log("User cancelled login");
		}
	}

	/// <summary>
	/// Answers from the login result when one is given, and otherwise from the stored map. For
	/// example, "public_profile,user_friends" holds user_friends, since entries must match exactly.
	/// </summary>
	bool HasPermission(IResult fbResult, string permission)
	{
		bool hasPermission = false;

		// if given login result
		if (fbResult != null) {
			IDictionary<string, object> dictionary = fbResult.ResultDictionary;
			if (dictionary.ContainsKey("permissions")) {
				string[] permissions = ((string) dictionary["permissions"]).Split(','); 
				if (permissions.Contains(permission)) {
					hasPermission = true;
				}
			}
		}
		// else check state
		else {
			if (userPermissions.ContainsKey(permission))
			{
				hasPermission = (userPermissions[permission] == PermissionStatus.Granted);
			}
		}

		return hasPermission;
	}

	public void PostScore(int score, bool force = false)
	{
		Debug.Log("Calling PostScore");

		// Returns early only when all three hold: not forced, no better than the stored best, and
		// already posted once. With a best of 500 and a prior post, 400 is dropped but 600 goes
		// on.
		if (!force && score <= PlayerPrefs.GetInt("BestScore") && PlayerprefsHelper.GetBool("PostedScore", false))
		{
			return;
		}

		if (FB.IsLoggedIn)
		{
			// The score is marked as posted before publish rights are checked, so showing the
			// dialogue counts as a post too.
			PlayerprefsHelper.SetBool("PostedScore", true);

			// Without known publish rights the dialogue is shown instead, and nothing is sent.
			if (force || PlayerprefsHelper.GetBool("HasPublishActions", false))
			{
				Debug.Log("POSTING SCORE TO FACEBOOK: " + score);
				var scoreData = new Dictionary<string, string>();
				scoreData.Add("score", score.ToString());
				FB.API("/me/scores", HttpMethod.POST, null, scoreData);
			}
			else
			{
				if (publishDialogue != null)
				{
					publishDialogue.SetActive(true);
				}
			}
		}
	}

	public void FetchFriendScores(Action<IGraphResult> onComplete = null)
	{
		FB.API(FriendScoresURL(30), HttpMethod.GET, delegate (IGraphResult response)
		{
			ScoreHandler(response, onComplete);
    });
  }

	private string FriendScoresURL(int limit)
	{
		// Asks for at most limit entries of the app's scores, each with its score and user fields;
		// 30 gives up to 30 friends.
		return string.Format("/{0}/scores?fields=score,user.limit({1})", FB.AppId, limit);
	}

	void ScoreHandler(IGraphResult result, Action<IGraphResult> onComplete)
	{
		Debug.LogFormat("FB Scores: {0}", result.RawResult);

		List<object> scoresList = DeserializeScores(result.RawResult);

		for (int i = 0; i < scoresList.Count; i++)
		{
			// Each entry is read as a map that holds "score" and a "user" map with "name" and
			// "id".
			var score = (Dictionary<string, object>)scoresList[i];
			var user = (Dictionary<string,object>)score["user"];

			Friend friend = new Friend();
			friend.name = user["name"].ToString();
			friend.userid = user["id"].ToString();
			friend.score = Int32.Parse(score["score"].ToString());
			// Marks the logged-in player's own entry, whose id matches the current access token.
			if (friend.userid == AccessToken.CurrentAccessToken.UserId)
			{
				friend.isMe = true;
			}

			friendList.Add(friend);
		}

		// The callback gets the raw result, so callers can parse the same response themselves.
		if (onComplete != null)
		{
			onComplete(result);
		}
	}

	private List<object> DeserializeScores(string response)
	{
		// MiniJSON returns maps and lists of plain objects, so the "data" array comes back as a
		// List<object>.
		var dict = Json.Deserialize(response) as Dictionary<string, object>;
		object data;

		var list = new List<object>();

		// An empty or non-JSON body, as from a failed request, gives no scores.
		if (dict != null && dict.TryGetValue("data", out data))
		{
			list = (List<object>)data;
		}

		return list;
	}

	void InitCallback()
	{
		if (FB.IsInitialized)
		{
			// ActivateApp runs on every successful init. The permission check runs only when a
			// session was restored.
			FB.ActivateApp();

			if (FB.IsLoggedIn)
			{
				OnInitCallback();
			}
		}
		else
		{
      		Debug.Log("Failed to Initialize the Facebook SDK");
		}
	}

	void OnHideUnity(bool isGameShown)
	{
		// Pauses game time while the SDK's own UI hides the game, and resumes it once the game is
		// shown again.
		if (!isGameShown)
		{
			Time.timeScale = 0;
		}
		else
		{
			Time.timeScale = 1;
		}
	}

	public void InviteFriends(Action<bool> onComplete = null)
	{
		Debug.Log("FB InviteFriends");

		Uri uri = new Uri("https://fb.me/YOUR_APP_LINK_ID");
		Uri img_uri = new Uri("http://images.example/invite.png");

		FB.Mobile.AppInvite(uri, img_uri, delegate (IAppInviteResult result)
		{
			OnAppInviteResult(result, onComplete);
		});
	}

	void OnAppInviteResult(IAppInviteResult result, Action<bool> onComplete)
	{
		Debug.LogFormat("FB Invite Response: {0}", result.RawResult);
		
		IDictionary<string, object> data = result.ResultDictionary;

		bool isSuccess = false;

		// A cancelled dialog or any error counts as a failure.
		if (!result.Cancelled && string.IsNullOrEmpty(result.Error)) {
			isSuccess = true;
		}

		if (isSuccess)
		{
			// The analytics event is sent before the didComplete check, so it fires even when that
			// flag then turns the result to false.
			UnityEngine.Analytics.Analytics.CustomEvent("Friend invited");
			
			if (data.ContainsKey("didComplete")) {
				// When present, didComplete must also be true; when it is missing, success stands.
				isSuccess &= (bool)data["didComplete"];
			}
		}

		if (onComplete != null)
		{
			onComplete(isSuccess);
		}
	}
}
