/*
 * Drives the score screen shown when a run ends. On start it saves upgrades, uploads the save if
 * the player is signed in, disables pausing and hides every score entry. It then reports the
 * distance to the leaderboard and analytics and reveals the entries as a chain: SelectNextScore
 * starts AnimateScoreObject for entry i, and that coroutine calls SelectNextScore back with i + 1
 * when it finishes, so entries appear strictly one after another. After the last entry, EndGame
 * runs after waitTime and stores a new personal distance record.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SocialPlatforms;

public class CalculateScoreMenu : MonoBehaviour
{
    [SerializeField]
    List<RectTransform> scores;
    [SerializeField]
    GameObject highScore;
    GameObject gameUI;
    [SerializeField]
    GameObject ratingScreen;
    [SerializeField]
    GameObject characterCamera;

    private delegate void Callback(int i);

    [SerializeField] float animationTime = 0.3f;

    [SerializeField] float delay = 0.1f;

    [SerializeField] float waitTime = 1;

    // Use this for initialization
    void Start()
    {
        Upgrades.instance.SaveUpgrades();//if we changed a setting in the game, save that setting

        if (Social.localUser.authenticated)
        {
            SaveGameUploader.instance.UploadSavedGame();
        }
        if (NewPauseManager.instance != null)
        {
            NewPauseManager.instance.DisablePause();
        }
        foreach (RectTransform score in scores)
        {
            score.gameObject.SetActive(false);
        }
        PostScore();
        StartScoreDisplay();
        characterCamera.SetActive(true);
    }
    void StartScoreDisplay()
    {
        // On a run that matches or beats the stored record, a counter (default 1) decides whether
        // the rating prompt appears one second later. A stored 2 always shows it, and a stored 5
        // shows it only when "ratingGiven" was never set. The counter grows by one either way, so
        // the second record run reads 2 and prompts.
        if (ScoreSystem.GetDistanceScore() >= PlayerPrefs.GetFloat("PersonalDistanceRecord") && ScoreSystem.GetDistanceScore() > 0)
        {
            int ratingScreenCounter = PlayerPrefs.GetInt("ratingscreencounter", 1);
            if (ratingScreenCounter == 2)
            {
                Invoke("ActivateRatingScreen", 1);
            }
            else
            {
                if (ratingScreenCounter == 5 && !PlayerPrefs.HasKey("ratingGiven"))
                {
                    Invoke("ActivateRatingScreen", 1);
                }
            }

            PlayerPrefs.SetInt("ratingscreencounter", ratingScreenCounter + 1);
        }
        SelectNextScore(0);
    }
    void PostScore()
    {
        PostAndroid();
        if (ResetContainer.currentRoad != null)
        {
            string eventName = "gameOver";

            Dictionary<string, object> eventData = new Dictionary<string, object>();
            eventData.Add("distance", ScoreSystem.GetDistanceScore());
            eventData.Add("biome", ResetContainer.currentRoad.name);
            Analytics.CustomEvent(eventName, eventData);
        }
    }
    void PostIOS()
    {
        if (Debug.isDebugBuild)
            return;
        //later converted to km because leaderboard can't take doubles
        double score = ScoreSystem.GetDistanceScore() * 10;
        Social.ReportScore((long)score, "YOUR_IOS_LEADERBOARD_ID", CheckScoreSubmissionSuccessful);
    }
    void CheckScoreSubmissionSuccessful(bool result)
    {
        if (result)
        {
            print("Score submission successful.");
        }
        else
        {
            print("Score submission failed");
        }
    }
    void PostAndroid()
    {
        if (Debug.isDebugBuild)
            return;
        // Debug builds never report. The distance is multiplied by 10 and truncated to a whole
        // number because the leaderboard takes integers, which keeps one decimal: 12.34 becomes
        // 123.
        Social.ReportScore((long)(ScoreSystem.GetDistanceScore() * 10), "YOUR_ANDROID_LEADERBOARD_ID", CheckScoreSubmissionSuccessful);
        Debug.Log("Posted score: " + (long)(ScoreSystem.GetDistanceScore() * 10));
    }
    void SelectNextScore(int i)
    {
        // With an empty list this ends the chain at once, so EndGame still runs after waitTime.
        if (i >= scores.Count)
        {
            Invoke("EndGame", waitTime);
            return;
        }
        StartCoroutine(AnimateScoreObject(scores[i], SelectNextScore, i));
    }
    void ActivateRatingScreen()//make the rating screen active
    {
        ratingScreen.SetActive(true);
    }
    void EndGame()
    {
        if (ScoreSystem.GetDistanceScore() >= PlayerPrefs.GetFloat("PersonalDistanceRecord") && ScoreSystem.GetDistanceScore() > 0)
        {
            PlayerPrefs.SetFloat("PersonalDistanceRecord", (float)ScoreSystem.GetDistanceScore());
            highScore.SetActive(true);
        }
        else
        {
            highScore.SetActive(false);
        }
    }
    IEnumerator AnimateScoreObject(RectTransform score, Callback callback, int i)
    {
        score.gameObject.SetActive(true);

        score.transform.localScale = Vector3.one * 2;

        float timer = 0;

        // Eases the entry from double size down to normal size over animationTime. The loop can
        // stop a frame short of the end, so the scale is set to exactly one afterwards.
        while (timer <= animationTime)
        {
            score.transform.localScale = Vector3.Lerp(Vector3.one * 2, Vector3.one, Mathf.SmoothStep(0, 1, timer / animationTime));
            timer += Time.deltaTime;
            yield return null;
        }
        score.transform.localScale = Vector3.one;
        yield return new WaitForSeconds(delay);
        callback(i + 1);
    }
}
