/*
 * Loads the main menu in the background but holds back its activation until sign-in is settled. If
 * the user is already signed in, the menu opens at once. Otherwise it sets up Play Games with
 * saved games and authenticates. On failure the menu opens. On success this class starts loading
 * saved games and does not release the menu itself.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class SocialAuthentication : MonoBehaviour {

    private AsyncOperation async;

	// Use this for initialization
	void Start () {
        async = Application.LoadLevelAsync("MainMenu");
        async.allowSceneActivation = false;
        if (Social.localUser.authenticated)
        {
            async.allowSceneActivation = true;
            return;
        }
        InitAndroid();
	}

    void InitAndroid()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();
        Social.localUser.Authenticate(ProcessAuthentication);
    }

    void ProcessAuthentication(bool success)
    {
        if (success)
        {
            // Continue with Play Games Services
            Debug.Log("Authenticated");

            SaveGameUploader.instance.Load();
        }
        else
        {
            Debug.Log("Failed to authenticate");

            async.allowSceneActivation = true;
        }
    }
}
