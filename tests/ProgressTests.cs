/*
 * Checks what happens after a run ends and checks the tutorial, the tips pages, the settings
 * toggles and the gear counter, all through Play's scene commands. EndRun plays a run of an exact
 * length and declines to continue, which leads to the reward screens for newly reached characters,
 * then the CharacterUnlock preview, then the score screen. The tests trace unlock distances from
 * the hint texts and SecurePlayerPrefs flags. The tutorial tests step time in short waits with a
 * capped loop, stopping as soon as the awaited state appears.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Unlocks after a run, settings, the tutorial and the currency display.</summary>
public class ProgressTests
{
    static string Text(string name)
    {
        return Play.Find<Text>(name).text;
    }

    static bool Active(string name)
    {
        return Commands.Find(name) != null;
    }

    static string Shared()
    {
        // The share button's text names the latest unlock, so it tells which reward screen is up.
        return Play.Find<ShareButton>("ShareButton").text;
    }

    /// <summary>A run of the given metres ends: the player dies and declines to continue.</summary>
    static void EndRun(int metres, System.Action prefs = null)
    {
        // The prefs callback runs before the scene loads, so preset unlocks and distances apply to
        // this run.
        Play.Start("MainScene", prefs);
        Play.Do("click Tutorial DismissClick");
        Play.Do("wait 3.2");
        // Adding the distance directly makes the run length exact, whatever the car did.
        ScoreSystem.AddDistanceScore(metres);
        Play.Do("click PlayerCharacter Die");
        Play.Do("wait 2.1");
        Play.Do("click Panel Decline");
        Play.Do("wait 0.05");
    }

    [Fact]
    public void AfterARunTheReachedCharactersAreUnlockedAndShownThenTheNextOneBeforeTheScore()
    {
        EndRun(5200);
        Assert.Contains("reached 5.2km and unlocked Clown", Shared());
        Assert.True(Active("Laurels"));
        Transform cam = Commands.Find("Reward Unlock Camera").transform;
        Assert.All(cam.GetComponentsInChildren<Transform>(true), t => Assert.True(t == cam || t.gameObject.layer == 9)); // the camera draws every part
        Assert.True(SecurePlayerPrefs.GetBool("CharacterUnlocked1") && SecurePlayerPrefs.GetBool("CharacterUnlocked2"));
        // A 5200 m run stores a start distance of 5000, and the last unlocked character becomes
        // the selected one.
        Assert.Equal(5000, SecurePlayerPrefs.GetInt("StartDistance"));
        Assert.Equal("Prisoner_Brown", SecurePlayerPrefs.GetString("Character"));

        Play.Do("click RewardScreen Dismiss");
        Play.Do("wait 0.05");
        // The second reward screen names the second unlock.
        Assert.Contains("unlocked Prisoner", Shared());
        Play.Do("click RewardScreen Dismiss");
        Play.Do("wait 0.05");
        Assert.False(Active("RewardScreen"));
        // The preview is of the next character: 5.2 km run plus 2.8 km left puts it at 8.0 km.
        Assert.Equal("Only 2.8 more kilometers to unlock me", Text("Hint"));
        // The score screen waits until the preview is closed.
        Assert.False(Active("ScoreScreen"));
        Play.Do("click CharacterUnlock Close");
        Assert.True(Active("ScoreScreen"));
    }

    [Fact]
    public void UnlockScreensPreviewWhatIsLeftNeverLowerTheStartDistanceAndSkipNeverUnlockedOnes()
    {
        EndRun(2500, () => SecurePlayerPrefs.SetInt("StartDistance", 6000));
        Assert.True(SecurePlayerPrefs.GetBool("CharacterUnlocked1"));
        // The preset 6000 is kept although the run only reached 2500.
        Assert.Equal(6000, SecurePlayerPrefs.GetInt("StartDistance"));
        Play.Do("click RewardScreen Dismiss");
        Play.Do("wait 0.05");
        // With no second unlock, that screen previews the next character at 5.0 km, without
        // laurels or a share button.
        Assert.Equal("Next character at 5.0 kilometers", Text("Hint"));
        Assert.False(Active("Laurels") || Active("ShareButton"));
        Play.Do("click RewardScreen Dismiss");
        Play.Do("wait 0.05");
        // 5.0 km minus the 2.5 km run leaves 2.5 km, and character 2 stays locked.
        Assert.Equal("Only 2.5 more kilometers to unlock me", Text("Hint"));
        Assert.False(SecurePlayerPrefs.GetBool("CharacterUnlocked2"));

        // Nothing left for the rewards: straight on to CharacterUnlock, which unlocks by its own distances.
        EndRun(8500, () => { SecurePlayerPrefs.SetBool("CharacterUnlocked1", true); SecurePlayerPrefs.SetBool("CharacterUnlocked2", true); });
        Assert.False(Active("RewardScreen"));
        Assert.Contains("I just unlocked Granny", Shared());
        // 8500 m reaches character 3 but not character 4.
        Assert.True(SecurePlayerPrefs.GetBool("CharacterUnlocked3"));
        Assert.False(SecurePlayerPrefs.GetBool("CharacterUnlocked4"));
        Assert.Equal(0, SecurePlayerPrefs.GetInt("StartDistance"));
        Play.Do("click CharacterUnlock Close");
        Assert.True(Active("ScoreScreen"));
    }

    [Fact]
    public void SettingsTogglesShowAndSaveTheirValuesButGodModeOnlyInADebugBuild()
    {
        Play.Start("MainMenu", () => { PlayerPrefs.SetInt("GodMode", 1); PlayerPrefs.SetInt("OnScreenControls", 2); });
        Assert.True(Play.Find<Toggle>("GodMode").isOn);
        // A stored 2 does not show as on.
        Assert.False(Play.Find<Toggle>("OnScreenControls").isOn);
        Play.Do("click OnScreenControls set_isOn True");
        Assert.Equal(1, PlayerPrefs.GetInt("OnScreenControls"));
        Play.Do("click GodMode set_isOn False");
        // Switching God mode off here leaves the saved 1 unchanged.
        Assert.Equal(1, PlayerPrefs.GetInt("GodMode"));
        Play.Do("click ResetPlayerPrefs ResetPlayerPrefs");
        // Resetting prefs first asks through a popup.
        Assert.True(Active("ResetPopup"));
    }

    [Fact]
    public void TheTutorialTeachesSteeringAndJumpingWithRetriesThenGivesGearsAndMovesOn()
    {
        Play.Start("Tutorial");
        // The tips appear only after the first frames, and they pause the game.
        Assert.False(Active("Tutorial"));
        Play.Do("wait 0.02");
        Assert.True(NewPauseManager.instance.pause);
        Play.Do("click Tutorial DismissClick");
        Play.Do("wait 13"); // no steering: the first checkpoint sends the car back
        Assert.True(Character.instance.transform.position.z < 50);
        Assert.False(Active("JumpStage"));

        Play.Do("tilt 1");
        Play.Do("wait 2");
        Assert.True(Active("SteeringCheck"));
        Play.Do("tilt 0");
        // No jump: the last checkpoint sends the car back, with the car to jump on ahead again.
        float farthest = 0;
        // Records the farthest z until the car falls 100 behind it (the rewind) or 30 seconds
        // pass.
        for (int i = 0; i < 120 && Character.instance.transform.position.z > farthest - 100; i++, Play.Do("wait 0.25"))
            farthest = System.Math.Max(farthest, Character.instance.transform.position.z);
        Assert.True(Commands.Find("TutorialCar").transform.position.z > Character.instance.transform.position.z && Time.timeScale == 1);
        float slowest = 1;
        // Taps jump every quarter second, for at most 20 seconds, until the character rides on
        // TutorialCar.
        for (int i = 0; i < 80 && Character.instance.transform.parent.name != "TutorialCar"; i++)
        {
            Play.Do("click AutoJumpButton OnClick");
            Play.Do("wait 0.25");
        }
        Assert.Equal("TutorialCar", Character.instance.transform.parent.name);
        // Time slows while the car nears the roadblock; past the last checkpoint the checkmark gives gears.
        for (int i = 0; i < 80 && !Active("Done"); i++, slowest = Mathf.Min(slowest, Time.timeScale)) Play.Do("wait 0.25");
        Assert.True(slowest < 0.5f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(50, Upgrades.instance.gears);
        // The gear total is already 50 while the counter still shows 0. The counter catches up
        // about a second later.
        Assert.Equal("0", Text("GearCount"));
        Play.Do("wait 1.1");
        Assert.Equal("50", Text("GearCount"));
        Play.Do("wait 2");
        Assert.Equal(1, SecurePlayerPrefs.GetInt("DoneTutorial"));
        Play.Do("wait 0.5");
        // Two seconds later the tutorial is marked done, and half a second after that the menu
        // loads.
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void CrashingIntoTheRoadblockRewindsTheCarAlongItsPathAndClearsTheScoreOnEveryVisit()
    {
        Play.Start("Tutorial");
        for (int visit = 0; visit < 2; visit++)
        {
            // The second visit reloads the scene, so the score must be cleared again on a fresh
            // load.
            if (visit == 1) Play.Do("load Tutorial");
            Play.Do("wait 0.02");
            Play.Do("click Tutorial DismissClick");
            Play.Do("wait 3.2");
            Play.Do("tilt -1");
            Play.Do("wait 2.5");
            Play.Do("tilt 0");
            for (int i = 0; i < 80 && !Active("JumpStage"); i++) Play.Do("wait 0.25");
        }
        Rigidbody car = Character.instance.currentCarMovement.GetComponent<Rigidbody>();
        // The car turns kinematic when it hits the roadblock, past z 160 with a score above zero.
        for (int i = 0; i < 120 && !car.isKinematic; i++) Play.Do("wait 0.25");
        float hit = car.transform.position.z;
        Assert.True(hit > 160 && ScoreSystem.GetDistanceScore() > 0);
        for (int i = 0; i < 120 && car.isKinematic; i++) Play.Do("wait 0.25");
        // When the rewind ends the car is at least 40 back along its path and the score is zero.
        Assert.True(car.transform.position.z < hit - 40);
        Assert.Equal(0, ScoreSystem.GetDistanceScore());
    }

    [Fact]
    public void TheTipsPageBothWaysEndOnTheLastAndCanBeClosedForGood()
    {
        Play.Start("MainScene");
        Play.Do("click Tutorial ClickLeft");
        // Going left from the first page wraps to page 2, and going right from page 2 wraps to 0.
        Assert.Equal(2, PlayerPrefs.GetInt("Tutorial"));
        Play.Do("click Tutorial ClickRight");
        Assert.Equal(0, PlayerPrefs.GetInt("Tutorial"));
        // Paging to the last page makes the tips dismissable.
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialIsDismissable"));
        Play.Do("click Tutorial ClickRight");
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));

        Play.Do("click Tutorial Disable");
        Assert.False(Active("Tutorial"));
        Play.Do("load MainScene");
        Assert.False(Active("Tutorial"));
        Play.Do("wait 3.1");
        // With the tips disabled, the run is not paused three seconds in.
        Assert.False(NewPauseManager.instance.pause);
    }

    [Fact]
    public void CountersShowGearsAndCoinsAndGiftedGearsFlyIntoThePulsingCounter()
    {
        // The counter is preset to 4, so this start already offers the share reward.
        Play.Start("MainMenu", () => { SecurePlayerPrefs.SetInt("Gears", 30); SecurePlayerPrefs.SetInt("Coins", 70); PlayerPrefs.SetInt("shareCounter", 4); });
        Assert.Equal("30", Text("GearCount"));
        Assert.Equal("70", Text("Coins"));
        Play.Do("click ShareButton Clicked");
        Play.Do("wait 1.6");
        // 30 plus the 50 reward makes 80 at once, while ten gears animate toward the counter.
        Assert.Equal(80, Upgrades.instance.gears);
        Assert.True(Upgrades.instance.animating);
        Assert.Equal(10, Object.FindObjectsOfType<AnimatedGear>().Length);
        // The counter keeps the old 30 until the flying gears arrive.
        Assert.Equal("30", Text("GearCount"));
        for (int i = 0; i < 60 && Text("GearCount") == "30"; i++) Play.Do("wait 0.016");
        Assert.Equal("80", Text("GearCount"));
        Play.Do("wait 0.03");
        // On arrival the counter pulses above scale 1, then settles back to 1 when the animation
        // ends.
        Assert.True(Commands.Find("GearCounter").transform.localScale.x > 1);
        Play.Do("wait 0.5");
        Assert.False(Upgrades.instance.animating);
        Assert.Equal(1, Commands.Find("GearCounter").transform.localScale.x);
    }
}
