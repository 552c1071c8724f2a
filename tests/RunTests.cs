/*
 * Drives whole runs of the game through Play and then checks the live singletons, the saved prefs
 * and the UI. Play starts a scene, then sends text commands such as click, wait, touch, tilt and
 * load. Run starts MainScene with an optional prefs callback, dismisses the tutorial and waits out
 * the countdown, so each test begins with the car moving. Hit pushes an AI car into the player's
 * car and leaves the relative speed in the shared static impact. Crash repeats Hit until the
 * character dies and the lives dialog is due. GiveUp goes from that dialog to the score screen.
 */
using System.Linq;
using GoogleMobileAds.Api;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RunTests
{
    [Fact]
    public void StartingARunSeatsTheCharacterOnTheSavedCarWithTheUpgradedJump()
    {
        // The callback sets the saved jump upgrade to 2, and the test expects that level to give a
        // jumpDistance of 21.
        Play.Start("MainScene", () => SecurePlayerPrefs.SetInt("Jumpdistance", 2));

        Character character = Character.instance;
        Assert.Equal("Hippie_Brown(Clone)", character.transform.parent.name);
        Assert.Equal(character.transform.parent, ResetObjectPositions.car);
        Assert.Equal(21f, (float)Play.Get(character, "jumpDistance"));
        Assert.NotNull(character.currentCarMovement.GetComponent<CarInput>());
        // A run opens paused behind the tutorial, and only the dismiss click starts it.
        Assert.True(NewPauseManager.instance.pause);

        Play.Do("click Tutorial DismissClick");
        // The countdown shows 3, 2 and 1 for one second each, so 3.1 s is just past "Go".
        Play.Do("wait 3.1");
        Assert.False(NewPauseManager.instance.pause);
        Assert.Equal("Go", Play.Find<UnityEngine.UI.Text>("CountDown").text);
    }

    static Character Me { get { return Character.instance; } }

    static void Do(params string[] commands) { foreach (string c in commands) Play.Do(c); }

    static bool On(string name) { return Commands.Find(name) != null; }

    static string Text(string name) { return Play.Find<Text>(name).text; }

    static void Run(System.Action prefs = null)
    {
        Play.Start("MainScene", prefs);
        // The 4 s wait covers the countdown's three seconds, so the car is already driving when
        // the test takes over.
        Do("click Tutorial DismissClick", "wait 4");
    }

    /// <summary>
    /// Hit sets this before each collision, and the collision test reads it to check that damage
    /// equals impact speed within 1.
    /// </summary>
    static float impact;

    // A live AI car (tagged as given) runs into the player's car; returns the health lost.
    static float Hit(string tag = "Car")
    {
        // Captured before any car moves, so the health and velocity readings below belong to the
        // car the player is in now.
        CarMovement me = Me.currentCarMovement;
        // Only cars still tagged "Car" are picked, so a car retagged "NoDamage" by an earlier call
        // is never reused. When no car qualifies, half a second still passes, so the loops in
        // Crash keep advancing time.
        CarMovement other = CarBucket.instance.allCars.FirstOrDefault(c => c != me && c.enabled && c.tag == "Car" && c.GetComponent<AICarBase>() != null);
        if (other == null) { Do("wait 0.5"); return 0; }
        impact = (me.GetComponent<Rigidbody>().velocity - other.GetComponent<Rigidbody>().velocity).magnitude;
        float health = Me.currentCarHealth.carHealth;
        // The tag is set before the teleport so that the collision already sees it.
        other.tag = tag;
        other.transform.position = me.transform.position + Vector3.forward * 4;
        // One short step is enough for the overlap to register as a collision and reduce health.
        Do("wait 0.05");
        return health - Me.currentCarHealth.carHealth;
    }

    static void Crash()
    {
        // The cap of 100 hits ends the loop if the car never dies. The lives dialog appears
        // between 1.9 and 2.1 s after death, so 2.1 s lands on it.
        for (int i = 0; i < 100 && !Me.isDead; i++) Hit();
        Do("wait 2.1");
    }

    // Declines the continue and goes on through the unlock screens to the score.
    static void GiveUp()
    {
        Do("click DeclineButton");
        // The reward and unlock screens do not always appear, so each is closed only when found.
        if (On("RewardScreen")) Play.Do("click RewardScreen Dismiss");
        Do("wait 0.1");
        if (On("CharacterUnlock")) Play.Do("click CharacterUnlock Close");
    }

    [Fact]
    public void TouchSteersAsSpeedCameraAndDistanceFollow()
    {
        Run(() => PlayerPrefs.SetInt("OnScreenControls", 1));
        CarMovement car = Me.currentCarMovement;
        // Power and the start time are recorded so that its growth over the drive can be checked.
        float x = car.transform.position.x, power = (float)Play.Get(Me, "power"), start = Time.time;
        // With on-screen controls, a touch at x 200 steers fully left (inputX -1) and one at x 900
        // steers fully right.
        Do("touch 200 900");
        Assert.Equal(-1f, car.inputX);
        Do("wait 0.5");
        Assert.True(car.transform.position.x < x - 1);
        Do("touch 900 900");
        Assert.Equal(1f, car.inputX);
        // Tilt is ignored in touch mode, so releasing the touch brings inputX back to 0 even while
        // tilted.
        Do("wait 0.5", "tilt 1", "release");
        Assert.Equal(0f, car.inputX);

        Do("wait 9");
        // Power grows 0.009 per second of play. After about 10 s that is roughly 0.09, checked to
        // four decimals.
        Assert.Equal(power + (Time.time - start) * 0.009f, (float)Play.Get(Me, "power"), 4);
        // The camera must sit 6 m above and 10 m behind the car.
        Assert.True(car.velocity > 8 && Vector3.Distance(car.transform.position + new Vector3(0, 6, -10), Camera.main.transform.position) < 0.5f);
        // The Score label shows the distance score with one decimal.
        Assert.True(ScoreSystem.GetDistanceScore() >= 0.1 && Text("Score") == ScoreSystem.GetDistanceScore().ToString("0.0"));
    }

    [Fact]
    public void TiltSteersUpToFullLockAndSpeedStopsAtMaximum()
    {
        Run();
        CarMovement car = Me.currentCarMovement;
        // inputX is twice the tilt: 0.25 gives 0.5, and -0.8 gives -1.6, clamped to -1. The touch
        // at x 900 does not override tilt in this mode.
        Do("tilt 0.25");
        Assert.Equal(0.5f, car.inputX);
        Do("touch 900 900", "tilt -0.8");
        Assert.Equal(-1f, car.inputX);
        Do("tilt 0", "release");

        // An acceleration of 1 per second takes power to its 1.5 cap within the 2 s wait, and the
        // car's own power matches.
        Scenes.Set(Me, "carAccelerationSpeed", 1f);
        Do("wait 2");
        Assert.True((float)Play.Get(Me, "power") == 1.5f && car.power == 1.5f);
    }

    [Fact]
    public void AutoJumpLandsOnNearestCarAheadAndTakesItOver()
    {
        Run();
        CarMovement old = Me.currentCarMovement;
        Vector3 from = old.transform.position;
        // The expected jump target is the nearest car ahead of the player, which must be within 15
        // m.
        CarMovement target = CarBucket.instance.allCars.Where(c => c != old && c.transform.position.z > from.z)
            .OrderBy(c => Vector3.Distance(c.transform.position, from)).First();
        Assert.True(Vector3.Distance(target.transform.position, from) < 15);

        Do("click AutoJumpButton OnClick", "wait 1");
        Assert.True(Me.currentCarMovement == target && Me.transform.parent == target.transform);
        // The jump sets a slow-motion time of 3 on the ComboController.
        Assert.Equal(3f, Me.GetComponent<ComboController>().slomoTime, 3);
        // While the character is in the air, the old car is disabled and stripped of input. The
        // target is still AI-driven.
        Assert.True(old.GetComponent<CarInput>() == null && !old.enabled);
        Assert.True(target.GetComponent<AICarBase>() != null && target.GetComponent<CarInput>() == null);

        // The takeover completes within 3 s: the AI is removed, player input is added and the car
        // is marked usedByPlayer.
        Do("wait 3");
        Assert.True(target.GetComponent<AICarBase>() == null && target.GetComponent<CarInput>() != null && target.usedByPlayer);
        Assert.Equal(0.5f, target.throttle); // not what its AI left, which is 0 or less while braking
        // The target's driver is thrown out as a ragdoll named after the car.
        Assert.True(On(target.name.Replace("(Clone)", "_Ragdoll(Clone)")));
    }

    [Fact]
    public void AutoJumpIdleWithNoCarInRangeAndAMissKills()
    {
        Run();
        CarMovement car = Me.currentCarMovement;
        // The list is copied first because Explode may change allCars. Every car within 20 m is
        // destroyed so the jump finds no target and the character stays put.
        foreach (CarMovement c in CarBucket.instance.allCars.ToArray())
            if (c != car && Vector3.Distance(c.transform.position, car.transform.position) < 20) c.GetComponent<CarHealth>().Explode();
        Do("wait 0.05", "click AutoJumpButton OnClick", "wait 1");
        Assert.True(Me.currentCarMovement == car && Me.transform.parent == car.transform && car.enabled);

        // In a fresh run, the car chosen mid-jump (altTargetCar) is blown up, so the landing
        // misses and kills the character.
        Run();
        Do("click AutoJumpButton OnClick");
        ((CarMovement)Play.Get(Me, "altTargetCar")).GetComponent<CarHealth>().Explode();
        Do("wait 0.1");
        Assert.True(Me.isDead);
    }

    [Fact]
    public void CollisionsCostImpactSpeedUntilTheCarIsKilled()
    {
        Run();
        CarMovement car = Me.currentCarMovement;
        CarHealth health = Me.currentCarHealth;
        // The first hit's health loss matches the impact speed within ±1.
        Assert.InRange(Hit(), impact - 1, impact + 1);
        for (int i = 0; i < 100 && !Me.isDead; i++) Hit();

        // The destroyed CarMovement compares equal to null. The health object remains, marked to
        // be removed off screen.
        Assert.True(Me.isDead && health.carHealth <= 0 && car == null && health.GetComponent<DestroyWhenOffscreen>());
        // The wreck's rigidbody is freed and it carries a fire effect.
        Assert.True(health.GetComponent<Rigidbody>().constraints == RigidbodyConstraints.None && health.transform.Find("Fire(Clone)"));
        // The lives dialog is not there at 1.9 s but is there by 2.1 s, when it replaces the
        // GameUI.
        Do("wait 1.9");
        Assert.False(On("LivesDialog(Clone)"));
        Do("wait 0.2");
        Assert.True(On("LivesDialog(Clone)") && !On("GameUI"));
    }

    [Fact]
    public void NoDamageInGodModeIgnoringOrFromNoDamage()
    {
        // God mode absorbs the first hit. IgnoreCollision(1) then absorbs another until the 1 s
        // wait passes, and a "NoDamage" car never hurts. Only the last ordinary hit costs health.
        Run(() => PlayerPrefs.SetInt("GodMode", 1));
        Assert.Equal(0, Hit());
        PlayerPrefs.SetInt("GodMode", 0);
        Me.currentCarHealth.IgnoreCollision(1);
        Assert.Equal(0, Hit());
        Do("wait 1");
        Assert.Equal(0, Hit("NoDamage"));
        Assert.True(Hit() > 0);
    }

    [Fact]
    public void ContinueForGearsReloadsTheRunOnTheSameCar()
    {
        // 45 gears cover one continue, which costs 20 (the dialog reads "20 gears").
        Run(() => SecurePlayerPrefs.SetInt("Gears", 45));
        // The jump and 10 s of driving put the player in a taken-over car with a non-zero
        // distance.
        Do("click AutoJumpButton OnClick", "wait 10");
        string name = Me.currentCarMovement.name;
        Crash();
        double km = ScoreSystem.GetDistanceScore();
        float power = ResetContainer.power;
        int gears = Upgrades.instance.gears;

        // A continue reloads the run on the same car at a fixed position, with the power and
        // distance kept from before the crash.
        Do("click Panel Continue");
        // The gear cost is taken from both the in-game count and the saved pref.
        Assert.True(Upgrades.instance.gears == gears - 20 && SecurePlayerPrefs.GetInt("Gears") == gears - 20);
        Assert.True(ResetContainer.hasReset && ResetContainer.continueCount == 1);
        Assert.True(Me.currentCarMovement.name == name && Me.currentCarMovement.transform.position == new Vector3(5.26f, 0, 50));
        Assert.Equal(power, (float)Play.Get(Me, "power"));
        Assert.True(km > 0 && km == ScoreSystem.GetDistanceScore());
    }

    [Fact]
    public void FewGearsOpenTheShopAdsContinueDeclineClears()
    {
        Run(() => SecurePlayerPrefs.SetInt("Gears", 5));
        Crash();
        Do("click Panel Continue", "wait 1");
        // With 5 gears, fewer than the 20 needed, the continue opens the shop instead.
        Assert.True(On("Shop(Clone)") && Text("PackPrice0") == "$0.99");
        Do("click InApp Purchase 0"); // unpaid
        Assert.True(On("Shop(Clone)") && Upgrades.instance.gears == 5);
        Do("click CloseShop");
        // Closing the shop returns to the panel, and nothing is queued in livesOnDeath.
        Assert.True(!On("Shop(Clone)") && On("Panel") && Upgrades.instance.livesOnDeath == null);

        // Shows are summed over every interstitial created, so a newly created ad also counts.
        int ads = InterstitialAd.Created.Sum(a => a.ShowCount);
        Do("click Panel ContinueWithAd");
        Assert.Equal(ads + 1, InterstitialAd.Created.Sum(a => a.ShowCount));
        // The ad continue counts as a continue but costs no gears.
        Assert.True(ResetContainer.continueCount == 1 && Upgrades.instance.gears == 5);

        // The reloaded run shows the tutorial again and needs the same dismiss and countdown.
        Do("click Tutorial DismissClick", "wait 4");
        Crash();
        GiveUp();
        // Declining after a continue clears the continue state and reaches the score screen.
        Assert.True(!ResetContainer.hasReset && ResetContainer.continueCount == 0 && On("ScoreScreen"));
    }

    [Fact]
    public void LookShowsTheScreensTextsAndButtons()
    {
        Run();
        // A run that dies at once has a distance of 0, which the score screen's look output shows
        // below.
        Do("click PlayerCharacter Die", "wait 2.1");
        string dialog = Commands.Run("look");
        // look lists titles and texts as "Name: text" lines and buttons in brackets.
        Assert.Contains("Title: Continue?\n[ContinueButton]\nText: 20 gears\n[AdButton]", dialog);
        Assert.DoesNotContain("Score:", dialog);
        GiveUp();
        Do("wait 2");
        Assert.Contains("Distance: 0\nBest: Best\n[ShareScore]", Commands.Run("look"));

        Play.Start("CharacterSelectionScreen");
        // In a fresh state, 1 of 5 characters is unlocked.
        Assert.Contains("Counter: 1/5 Characters unlocked", Commands.Run("look"));
    }

    [Fact]
    public void ScoreScreenRevealsPostsAndFlagsTheRecord()
    {
        // The run starts from SocialAuth so the score gets posted. The rating counter starts at 2
        // so a record raises it to 3 and shows the rating screen.
        Play.Start("SocialAuth", () => PlayerPrefs.SetInt("ratingscreencounter", 2));
        Do("wait 1", "load MainScene", "click Tutorial DismissClick", "wait 12");
        Crash();
        double km = ScoreSystem.GetDistanceScore();
        Assert.True(km > 0);

        GiveUp();
        // The score screen reveals in steps: Distance at once, Best after 0.5 s, then HighScore
        // and the rating screen by 2 s.
        Assert.True(On("Distance") && !On("Best") && !On("HighScore"));
        Assert.Equal(km.ToString(), Text("Distance"));
        Do("wait 0.5");
        Assert.True(On("Best") && !On("HighScore") && !On("RatingScreen"));
        Do("wait 1.5");
        Assert.True(On("HighScore") && On("RatingScreen"));
        Assert.True(PlayerPrefs.GetFloat("PersonalDistanceRecord") == (float)km && PlayerPrefs.GetInt("ratingscreencounter") == 3);
        // The leaderboard receives the distance times ten as a long, for example 1.2 km posts 12.
        Assert.Equal(new[] { (long)(km * 10) }, PlayGamesPlatform.ReportedScores["YOUR_ANDROID_LEADERBOARD_ID"]);
    }

    [Fact]
    public void OnlyRecordsFlaggedFifthAsksRatingIfNoneGiven()
    {
        // 99: no record; 0: a record with a rating given; -1: a record, none given.
        foreach (int record in new[] { 99, 0, -1 })
        {
            // Each record value is saved with the counter at 5. A record of 0 or below is beaten
            // by the run, and ratingGiven is set only for 99 and 0.
            Run(() => { PlayerPrefs.SetFloat("PersonalDistanceRecord", record); PlayerPrefs.SetInt("ratingscreencounter", 5); if (record >= 0) PlayerPrefs.SetInt("ratingGiven", 1); });
            Do("wait 8");
            Crash();
            GiveUp();
            Do("wait 2");
            // A beaten record shows HighScore, raises the counter from 5 to 6 and saves the new
            // distance. The rating screen also needs no rating given, so only -1 shows it.
            Assert.Equal(record <= 0, On("HighScore"));
            Assert.Equal(record < 0, On("RatingScreen"));
            Assert.Equal(record <= 0 ? 6 : 5, PlayerPrefs.GetInt("ratingscreencounter"));
            Assert.Equal(record <= 0 ? (float)ScoreSystem.GetDistanceScore() : 99, PlayerPrefs.GetFloat("PersonalDistanceRecord"));
        }
    }

    [Fact]
    public void PauseFreezesTheWorldResumesAfterCountdown()
    {
        Run();
        Transform world = NewPauseManager.instance.transform;
        CarMovement car = Me.currentCarMovement;
        // The explosion leaves playing particle effects, so the pause is checked against at least
        // one.
        CarBucket.instance.allCars.Last().GetComponent<CarHealth>().Explode();
        Do("wait 0.1");
        // The animators and particles active before pausing are captured, so resume can be checked
        // to restore exactly these.
        Animator[] animators = world.GetComponentsInChildren<Animator>().Where(a => a.enabled).ToArray();
        ParticleSystem[] particles = world.GetComponentsInChildren<ParticleSystem>().Where(p => p.isPlaying).ToArray();
        Do("click PauseButton Pause");
        Assert.True(On("PauseCanvas") && !On("PlayCanvas"));
        // Pausing disables the car and makes its body kinematic, yet the Generator stays enabled.
        Assert.True(!car.enabled && car.GetComponent<Rigidbody>().isKinematic && world.GetComponentInChildren<Generator>().enabled);
        Assert.True(particles.Length > 0 && animators.All(a => !a.enabled) && particles.All(p => !p.isPlaying));
        Vector3 at = car.transform.localPosition;
        Do("wait 2");
        Assert.Equal(at, car.transform.localPosition);

        Do("click ResumeButton UnPause");
        Assert.True(On("PlayCanvas") && !On("PauseCanvas"));
        // After resume, the countdown shows 3, 2 and 1, one second each, and the car stays
        // disabled until "Go".
        foreach (string count in new[] { "3", "2", "1" })
        {
            Assert.True(Text("CountDown") == count && !car.enabled);
            Do("wait 1");
        }
        Assert.Equal("Go", Text("CountDown"));
        Assert.True(car.enabled && !car.GetComponent<Rigidbody>().isKinematic && animators.All(a => a.enabled) && particles.All(p => p.isPlaying));
        Do("wait 0.5");
        Assert.True(car.transform.localPosition.z > at.z);

        // A pause during an auto jump is refused.
        Do("click AutoJumpButton OnClick", "click PauseButton Pause");
        Assert.False(NewPauseManager.instance.pause || On("PauseCanvas"));
    }

    [Fact]
    public void WorldShiftsBackEveryTwoSecondsNotFromMenu()
    {
        Play.Start("MainMenu");
        Do("wait 1");
        // The world recentring is off in the menu and turns on only when MainScene loads.
        Assert.False(ResetObjectPositions.isEnabled);
        Do("load MainScene");
        Assert.True(ResetObjectPositions.isEnabled);
        Do("click Tutorial DismissClick", "wait 4");

        Transform world = ResetObjectPositions.instance.transform, car = ResetObjectPositions.car;
        float[] times = new float[2];
        for (int i = 0; i < 2; i++)
        {
            // The test polls in 0.01 s steps, up to 2 s, until the world moves. Each shift moves
            // it back more than 5 m and puts the car at z 0, and shifts come 2 s apart within
            // 0.005 s.
            float z = world.position.z;
            for (int n = 0; n < 200 && world.position.z == z; n++) Play.Do("wait 0.01");
            Assert.True(world.position.z < z - 5);
            Assert.InRange(car.position.z, -0.01f, 0.01f);
            times[i] = Time.time;
        }
        Assert.Equal(2, times[1] - times[0], 2);
    }

    // Steps to the next recentre of the world; no AI car that was less than 45 m behind the camera is culled by it.
    static float Recentre()
    {
        // The loop below polls in 0.01 s steps, up to 2 s, for the world's z to change.
        Transform world = ResetObjectPositions.instance.transform;
        float z = world.position.z;
        AICarBase[] near = null;
        for (int n = 0; n < 200 && world.position.z == z; n++)
        {
            // Refreshed every step, so after the loop it holds the cars in range just before the
            // shift.
            near = Object.FindObjectsOfType<AICarBase>().Where(c => c.transform.position.z > Camera.main.transform.position.z - 45).ToArray();
            Play.Do("wait 0.01");
        }
        // A destroyed Unity object compares equal to null, so this fails if any of those cars was
        // culled.
        Assert.All(near, c => Assert.True(c != null));
        // Returns how far the world moved back.
        return z - world.position.z;
    }

    [Fact]
    public void ARecentreAtSpeedKeepsTheBoardedCarAndTheCarsBehindTheCamera()
    {
        Run(() => PlayerPrefs.SetInt("GodMode", 1)); // no crash ends the run at speed
        // Power is set to its 1.5 cap so the next shift is a long one.
        Scenes.Set(Me, "power", 1.5f);
        Do("wait 3");
        Recentre();
        Do("wait 1.2");
        CarMovement mine = Me.currentCarMovement;
        // An AI car is moved 8 m ahead to become the jump target.
        CarBucket.instance.allCars.First(c => c != mine && c.enabled && c.GetComponent<AICarBase>() != null).transform.position = mine.transform.position + Vector3.forward * 8;
        Do("click AutoJumpButton OnClick");
        // Polls until currentCarMovement switches, which marks the start of the jump.
        for (int n = 0; n < 100 && Me.currentCarMovement == mine; n++) Play.Do("wait 0.01");
        CarMovement target = Me.currentCarMovement;

        // The player stands on the car, not yet in it, when the world is moved back by more than 60 m.
        Assert.True(target != mine && target.GetComponent<AICarBase>() != null && Recentre() > 60 && target != null);
        Do("wait 3");
        Assert.True(Me.currentCarMovement == target && target.GetComponent<CarInput>() != null);
    }
}
