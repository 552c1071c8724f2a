/*
 * Checks the game's platform integrations by driving scenes through Play's Start and Do command
 * strings. It then asserts on what the platform classes record: created ads and their show counts,
 * reported scores, saved game slots, shared text and images, analytics events and scheduled
 * notifications, plus saved prefs and the gear total. Serve writes files under Play.Web so that a
 * web request finds them. Crash walks the death flow to the score screen. OnAnotherPhone wipes
 * local state so that only the cloud save can restore progress. Counts of ads and events are read
 * before a scene runs, so each assertion covers only what that scene added.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.Unity;
using GoogleMobileAds.Api;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static Play;

public class PlatformTests
{
    // A web answer: a text, or a PNG of the given size.
    static void Serve(string path, string text = null, int w = 0, int h = 0)
    {
        string file = Path.Combine(Play.Web, path);
        // Paths such as "2002/picture" hold a folder, which must exist before the write.
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        // A text, when given, takes precedence over the size.
        File.WriteAllBytes(file, text != null ? System.Text.Encoding.UTF8.GetBytes(text) : new Texture2D(w, h).EncodeToPNG());
    }

    static int Gears() { return Upgrades.instance.gears; }
    /// <summary>
    /// True when Commands.Find locates an object by that name, which is how every test checks that
    /// a dialog or screen is up.
    /// </summary>
    static bool Shown(string name) { return Commands.Find(name) != null; }

    // The crash, the lives dialog two seconds later, then a continue or (past the unlock screens) the score screen.
    static void Crash(string answer)
    {
        Do("click PlayerCharacter Die");
        Do("wait 2.1");
        Do("click Panel " + answer);
        // Each unlock screen is only dismissed if it appeared, so Crash works both for runs that
        // reach an unlock and for runs that do not.
        if (Shown("RewardScreen")) Do("click RewardScreen Dismiss");
        Do("wait 0.5");
        if (Shown("CharacterUnlock")) Do("click CharacterUnlock Close");
    }

    // The same account on a phone without local progress.
    static string OnAnotherPhone(System.Action prefs = null)
    {
        // The engine, the prefs and the Play Games state are cleared in this order before the
        // callback runs. Whatever the callback sets is therefore the only local progress the cloud
        // load can keep or overwrite.
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        PlayGamesPlatform.Reset(true);
        if (prefs != null) prefs();
        // Returns the status text of the load, which the tests match against "[MainMenu] ...
        // gears=N" to see which progress won.
        return Do("load SocialAuth");
    }

    [Fact]
    public void StoresShowPricesAndOnlyPaidPacksGrantGears()
    {
        Start("MainMenu");
        Do("wait 1");
        // The label shows the price the store reported once the menu has waited a second.
        Assert.Equal("$7.99", Find<Text>("PackPrice2").text);
        Do("click InApp Purchase 2");
        // No payment was armed, so the purchase fails and the failure dialog is the last one
        // shown.
        Assert.Equal("Product Purchase Failed", AndroidMessage.Shown.Last().title);
        AndroidInAppPurchaseManager.PayNextPurchase();
        Do("click InApp Purchase 2"); // a second tap within the timeout is ignored
        // The armed payment is still unused, so nothing is granted yet.
        Assert.Equal(0, Gears());
        Do("wait 5");
        Do("click InApp Purchase 2");
        // Once the timeout has passed the same tap goes through: 0 becomes 4000 gears for pack 2.
        Assert.Equal(4000, Gears());
    }

    [Fact]
    public void UnityIAPSellsPacksAndRemoveAdsWhichTheInterstitialRespects()
    {
        Start("MainMenu");
        Do("wait 0.1");
        Assert.Equal("$1.99", Find<Text>("RemoveAdsPrice").text);
        Do("click UnityIAP BuyGears 0");
        Do("click UnityIAP RemoveAds");
        // Both unpaid attempts grant nothing and leave removeads false.
        Assert.Equal(0, Gears());
        Assert.False(SecurePlayerPrefs.GetBool("removeads"));
        foreach (string buy in new[] { "BuyGears 0", "RemoveAds", "BuyPimp" })
        {
            // Each purchase needs its own armed payment. Of the three, only BuyGears 0 adds gears
            // (400).
            UnityPurchasing.PayNextPurchase();
            Do("click UnityIAP " + buy);
        }
        Assert.Equal(400, Gears());
        Assert.True(SecurePlayerPrefs.GetBool("removeads") && SecurePlayerPrefs.GetBool("CharacterUnlockedPimp"));
        // On a phone that lost them, a restore delivers both again, but not on Android.
        SecurePlayerPrefs.SetBool("removeads", false);
        SecurePlayerPrefs.SetBool("CharacterUnlockedPimp", false);
        Do("click UnityIAP RestorePurchases");
        // The platform is still Android here, so the restore changes nothing.
        Assert.False(SecurePlayerPrefs.GetBool("removeads"));
        try
        {
            Application.platform = RuntimePlatform.IPhonePlayer;
            Do("click UnityIAP RestorePurchases");
            Assert.True(SecurePlayerPrefs.GetBool("removeads") && SecurePlayerPrefs.GetBool("CharacterUnlockedPimp"));
        }
        finally { Application.platform = RuntimePlatform.Android; }

        // Ads created by earlier tests are skipped. With removeads set, none of the interstitials
        // made by this run is shown.
        int ads = InterstitialAd.Created.Count;
        Do("load MainScene");
        Crash("Decline");
        Assert.True(Shown("ScoreScreen"));
        Assert.Equal(0, InterstitialAd.Created.Skip(ads).Sum(a => a.ShowCount));
    }

    [Fact]
    public void FacebookListsFriendsInKmPostsScoresAndInvites()
    {
        // The callback runs before the menu loads, so the friends and Bob's picture exist when the
        // login fetches them.
        Start("MainMenu", () => { FB.AddFriend("2001", "Ann", 12345); FB.AddFriend("2002", "Bob", 3); Serve("2002/picture", null, 6, 4); });
        Do("click FacebookButton Click");
        Assert.Equal(new[] { "Ann", "Bob" }, FacebookClass.instance.friendList.Select(f => f.name));
        // The first click logs in and lists friends, and the second opens their scores.
        Do("click FacebookButton Click");
        Do("wait 0.1");
        var rows = Object.FindObjectsOfType<FriendScorePanel>().ToDictionary(p => p.name);
        // Scores are metres shown in kilometres with one decimal: 12345 gives "12.3km" and 3 gives
        // "0.0km".
        Assert.Equal("12.3km 0.0km", ((Text)Get(rows["Ann"], "scoreText")).text + " " + ((Text)Get(rows["Bob"], "scoreText")).text);
        Assert.Equal(4, ((RawImage)Get(rows["Bob"], "img")).texture.width);
        Transform content = Commands.Find("FriendScores").transform.Find("Content");
        Vector3 listed = content.position;
        Commands.Find("FriendScores").SetActive(false);
        Do("click FacebookButton Click");
        Assert.Equal(listed, content.position); // opened again, the list stays in view

        // Without publish permission the report opens the PublishDialog instead of posting.
        Do("click LeaderBoards ReportScore 4200");
        Assert.True(Shown("PublishDialog"));
        Do("click Facebook PublishLogin");
        Do("click LeaderBoards ReportScore 3000");
        // After the publish login, the stored score still holds 4200 once 3000 is reported, so a
        // lower score does not replace it. A higher one, 5000, does.
        FB.API("/me/scores", HttpMethod.GET, r => Assert.Contains(":4200,", r.RawResult));
        Do("click LeaderBoards ReportScore 5000");
        FB.API("/me/scores", HttpMethod.GET, r => Assert.Contains(":5000,", r.RawResult));

        Do("click InviteAFriend Click");
        Assert.True(Shown("InviteSent"));
        Do("click ShareWithFriends Click");
        // Sharing with friends pays 10 gears and logs the invite as the latest analytics event.
        Assert.Equal(10, Gears());
        Assert.Equal("Friend invited", Analytics.events.Last().Key);

        Do("load MainScene");
        Do("wait 0.1");
        Assert.False(Shown("FriendFlag3"));
        Assert.Equal(4, Find<MeshRenderer>("FriendFlag5").material.mainTexture.width);

        Start("MainMenu", () => FB.Declined.Add("user_friends"));
        Do("click FacebookButton Click");
        // A declined user_friends permission leads to the permissions dialog rather than the
        // friend list.
        Assert.True(Shown("PermissionsDialog"));

        // With no network every Graph request fails: the lists stay empty, and at the next start
        // the login check still runs.
        Start("MainMenu", () => FB.Failure = "Network unreachable");
        Do("click FacebookButton Click");
        Do("click FacebookButton Click");
        Assert.True(Shown("FriendScores") && FacebookClass.instance.friendList.Count == 0);
        Engine.Reset();
        FB.Reset(true);
        // The scene is loaded without Start, right after the Facebook reset, to stand for a fresh
        // launch.
        Do("load MainMenu");
        Assert.True(Shown("PermissionsDialog"));
    }

    [Fact]
    public void SignInLoadsTheCloudSaveAndOpensTheMenu()
    {
        Assert.StartsWith("[MainMenu]", Start("SocialAuth", () =>
        {
            SecurePlayerPrefs.SetInt("Gears", 777);
            SecurePlayerPrefs.SetInt("Jumpdistance", 2);
            SecurePlayerPrefs.SetBool("CharacterUnlocked3", true);
            PlayerPrefs.SetInt("WelcomeGift", 1);
        }));
        // Signing in with local progress uploads it to the "progress" slot.
        Assert.NotEmpty(PlayGamesPlatform.SavedGameData["progress"]);
        // With local prefs wiped, gears=777 and the values below can only have come from the cloud
        // save.
        Assert.StartsWith("[MainMenu] t=0.03 distance=0.0 gears=777", OnAnotherPhone());
        Assert.Equal(2, SecurePlayerPrefs.GetInt("Jumpdistance"));
        Assert.True(SecurePlayerPrefs.GetBool("CharacterUnlocked3"));
        Assert.Equal(1, PlayerPrefs.GetInt("WelcomeGift"));

        // A save made before the last two characters were added still loads.
        GameObject[] characters = PrefabPool.characters;
        // Cutting the list to three characters produces a bundle as a build with fewer characters
        // would write it. The full list is put back before parsing.
        PrefabPool.characters = characters.Take(3).ToArray();
        byte[] older = SaveDataBundle.ToByteArray(new SaveDataBundle());
        PrefabPool.characters = characters;
        Assert.NotNull(SaveDataBundle.FromByteArray(older));
        Assert.True(SecurePlayerPrefs.GetBool("CharacterUnlocked3"));
    }

    [Fact]
    public void AnEmptyOrCorruptCloudSaveIsRefused()
    {
        Assert.Contains("gears=5", Start("SocialAuth", () => SecurePlayerPrefs.SetInt("Gears", 5)));
        // Six bytes that do not form a bundle replace the cloud save.
        PlayGamesPlatform.SavedGameData["progress"] = new byte[] { 0, 1, 2, 3, 4, 5 };
        // The corrupt save is refused, so the local 9 gears set on the new phone survive.
        Assert.StartsWith("[MainMenu] t=0.03 distance=0.0 gears=9", OnAnotherPhone(() => SecurePlayerPrefs.SetInt("Gears", 9)));
        OnAnotherPhone(() => PlayGamesPlatform.SignInRefused = true);
        // A refused sign-in still leads to the menu, unauthenticated.
        Assert.StartsWith("[MainMenu]", Do("wait 0.1"));
        Assert.False(Social.localUser.authenticated);
    }

    [Fact]
    public void LeaderboardsAchievementsAndButtonsNeedSignIn()
    {
        Start("MainMenu");
        foreach (string c in new[] { "AchievementButton Click", "HiScoresButton Click", "LeaderBoards ReportScore 800" }) Do("click " + c);
        // Signed out, none of the three buttons opens a UI or reports a score.
        Assert.True(PlayGamesPlatform.AchievementsUIShown == 0 && PlayGamesPlatform.LeaderboardUIShown == null && PlayGamesPlatform.ReportedScores.Count == 0);

        Start("SocialAuth");
        Do("click LeaderBoards ReportScore 5000");
        Do("click LeaderBoards ReportScore 3000");
        // Both reports go out in order, although 3000 is lower than 5000.
        Assert.Equal(new long[] { 5000, 3000 }, PlayGamesPlatform.ReportedScores["YOUR_LEADERBOARD_ID"]);
        // The local best keeps the higher of the two.
        Assert.Equal(5000, PlayerPrefs.GetInt("BestScore"));
        Do("click AchievementButton ClickDistance");
        Assert.Equal("LEADERBOARD_ID_DISTANCE", PlayGamesPlatform.LeaderboardUIShown);
        Do("click HiScoresButton Click");
        Assert.Equal("", PlayGamesPlatform.LeaderboardUIShown);
        Do("click AchievementButton Click");
        Assert.Equal(1, PlayGamesPlatform.AchievementsUIShown);

        // A fresh run clears per-run counts; a pedestrian hit reaches the goals of HitNRun (1) and ManiacDriver (10).
        PlayerPrefs.SetInt("AchievementLucky", 400);
        PlayerPrefs.SetInt("AchievementManiacDriver", 9);
        Do("load MainScene");
        // Loading a run zeroes the per-run count that was preset to 400.
        Assert.Equal(0, PlayerPrefs.GetInt("AchievementLucky"));
        ScoreSystem.AddPedestriansScore(1);
        Assert.Equal(100, PlayGamesPlatform.AchievementProgress["HitNRun"]);
        // ManiacDriver was preset to 9, so one hit makes 10 and reaches its goal. Genocide
        // receives no progress.
        Assert.Equal(100, PlayGamesPlatform.AchievementProgress["ManiacDriver"]);
        Assert.False(PlayGamesPlatform.AchievementProgress.ContainsKey("Genocide"));

        // The score screen uploads the save; loading the run did not.
        PlayGamesPlatform.SavedGameData["progress"] = new byte[0];
        Crash("Decline");
        Assert.NotEmpty(PlayGamesPlatform.SavedGameData["progress"]);
    }

    [Fact]
    public void BannerLoadsHiddenAndTheScoreScreenShowsAnInterstitial()
    {
        int ads = InterstitialAd.Created.Count;
        Start("MainScene");
        BannerView banner = BannerView.Created.Last();
        // During the run the banner is loaded but kept hidden.
        Assert.True(banner.IsLoaded && !banner.IsShown);
        int events = Analytics.events.Count;
        Crash("Decline");
        Assert.DoesNotContain(Analytics.events.Skip(events), e => e.Key == "characterUnlock"); // the next character was only previewed
        Do("wait 0.1");
        // Exactly one of the interstitials created by this scene is shown, once.
        Assert.Equal(1, InterstitialAd.Created.Skip(ads).Sum(a => a.ShowCount));
        Find<ShareScore>("ShareScore").Clicked();
        Assert.True(!banner.IsShown && UberPlugin.instance.LastText == null); // the screen is read once the frame is drawn
        Do("wait 0.02");
        // After the capture the banner is visible again, and the shared text and image have been
        // passed on.
        Assert.True(banner.IsShown);
        Assert.StartsWith("Try to beat my score of 0", UberPlugin.instance.LastText);
        Assert.Equal(1920, UberPlugin.instance.LastImage.height);
    }

    [Fact]
    public void NewGameAdShowsOnceAfterAPlayedGame()
    {
        Start("MainMenu", () => SecurePlayerPrefs.SetBool("HasChooseControls", true));
        // The disabled entry names another package, so this ad is not blocked.
        Serve("newgamead.xml", "<ad><enabled>true</enabled><disabled>com.other.game</disabled>" +
            "<androidurl>https://play.example/new</androidurl><androidimg>http://games.example/ad.png</androidimg></ad>");
        Serve("ad.png", null, 16, 8);
        Assert.False(Shown("NewGameAd"));
        Do("click Menu Clicked");
        // Playing the game once makes the next menu eligible for the ad.
        Do("wait 2");
        Do("load MainMenu");
        Do("wait 0.1");
        RawImage img = Find<RawImage>("AdImage");
        Assert.True(img.enabled && Find<Image>("AdClose").enabled);
        Assert.Equal(16, img.texture.width);
        Do("click NewGameAd Click");
        // Tapping the ad opens its androidurl.
        Assert.Equal("https://play.example/new", Application.lastOpenedURL);
        Do("load MainMenu");
        // The ad is not shown again on a later menu.
        Assert.False(Shown("NewGameAd"));

        foreach (string off in new[] { "<enabled>false</enabled>", "<disabled>com.example.game</disabled>" })
        {
            // PlayedGame is preset, so only the served XML decides. Either a false enabled flag or
            // a disabled entry naming the other package keeps the ad away.
            Start("MainMenu", () => { PlayerPrefs.SetInt("PlayedGame", 1); Serve("newgamead.xml", "<ad>" + off + "<androidurl>x</androidurl></ad>"); });
            Do("wait 0.1");
            Assert.False(Shown("NewGameAd"));
        }
    }

    [Fact]
    public void ShareButtonUsesFetchedTextAndRewardsFromTheFifthStart()
    {
        // With the counter at 3 this start gets no reward. The reload below is the one that does.
        Start("MainMenu", () => PlayerPrefs.SetInt("shareCounter", 3));
        Do("wait 0.1");
        // Until the fetched text is served, the button keeps its built-in text.
        Assert.StartsWith("Check out ", Find<ShareButton>("ShareButton").text);
        Assert.False(Shown("ShareReward"));

        // The file is named after the last URL requested from that host, so the next menu load
        // fetches this text.
        Serve(Path.GetFileName(WWW.Requested.Last(u => u.StartsWith("http://studio.example/"))), "Jump cars with me");
        Do("load MainMenu");
        Do("wait 0.1");
        Assert.True(Shown("ShareReward"));
        Do("click ShareButton Clicked");
        Assert.Equal("Jump cars with me", UberPlugin.instance.LastText);
        Assert.Equal(4, UberPlugin.instance.LastImage.width);
        // Sharing uses the fetched text and hides the reward prompt.
        Assert.False(Shown("ShareReward"));
        Do("wait 1.6");
        // The 50 gears arrive only after a short delay, here 1.6 seconds.
        Assert.Equal(50, Gears());
        Do("load MainMenu");
        // The reward prompt does not come back on the next start.
        Assert.False(Shown("ShareReward"));
    }

    [Fact]
    public void RecordingPausesAtTheEndAndResumesAfterAContinue()
    {
        Start("MainScene", () => SecurePlayerPrefs.SetInt("Gears", 20));
        Assert.False(Everyplay.IsRecording()); // the tips pause the run
        Do("click Tutorial DismissClick");
        Do("wait 4");
        Assert.True(Everyplay.IsRecording());
        Do("click PlayerCharacter Die");
        Do("wait 2.1");
        Assert.True(Everyplay.IsPaused());
        // A marker is set while the recording is paused. Finding it after the continue shows the
        // same recording went on.
        Everyplay.SetMetadata("take", 1);
        Do("click Panel Continue");
        Do("click Tutorial DismissClick");
        Do("wait 4");
        Assert.True(Everyplay.IsRecording() && !Everyplay.IsPaused());
        Assert.True(Everyplay.Metadata.ContainsKey("take")); // resumed, not restarted
        ResetContainer.currentRoad = Object.FindObjectOfType<Road>().gameObject; // as a landing marks it
        Crash("Decline");
        Assert.False(Everyplay.IsRecording());
        // The recorded distance and the gameOver analytics event both carry the run's final
        // distance score.
        Assert.Equal(ScoreSystem.GetDistanceScore(), Everyplay.Metadata["distance"]);
        Assert.Equal(ScoreSystem.GetDistanceScore(), Analytics.events.Last(e => e.Key == "gameOver").Value["distance"]);
        Do("click EveryplayButton Clicked");
        Assert.Equal(1, Everyplay.SharingModalShown);
    }

    [Fact]
    public void NotificationsRemindOncePayTheLaunchBonusOnceAndLoggerNeedsLogErrors()
    {
        Start("MainMenu", () =>
        {
            // The launch notification and a gift of 25 gears are both in place before the menu
            // loads.
            AndroidNotificationManager.SetLaunchNotificationId(7);
            OneSignal.DeliverNotification("Gift", new Dictionary<string, object> { { "gears", 25 } }, false);
        });
        // 125 is the 25 gifted gears plus 100 paid for launching from the notification.
        Assert.Equal(125, Gears());
        Assert.True(InitNotifications.getFreeCharacter);
        var scheduled = AndroidNotificationManager.Instance.scheduled;
        // One reminder is scheduled, 172800 seconds (two days) ahead.
        Assert.Equal(172800, scheduled.Single().seconds);
        Do("load MainMenu");
        // Reloading pays no second bonus. The reminder is replaced by id 2, which is saved in
        // prefs.
        Assert.Equal(125, Gears());
        Assert.Equal(2, scheduled.Single().id);
        Assert.Equal(2, PlayerPrefs.GetInt("FreeCharacterNotification"));

        Start("MainMenu");
        // A plain start pays no bonus and offers no free character.
        Assert.Equal(0, Gears());
        Assert.False(InitNotifications.getFreeCharacter);
        OneSignal.DeliverNotification("Gift", new Dictionary<string, object> { { "gears", 25L } }, false); // as parsed from JSON
        Assert.Equal(25, Gears());
        Logger.Log("hidden");
        Do("wait 0.1");
        Assert.False(Shown("Logger"));
        PlayerprefsHelper.SetBool("LogErrors", true);
        Logger.Log("shown");
        Do("wait 0.1");
        // Only messages logged after LogErrors is turned on reach the logger, each followed by a
        // newline.
        Assert.Equal("shown\n", Get(Find<Logger>("Logger"), "text"));
    }
}
