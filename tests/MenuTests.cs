/*
 * Drives the menu scenes (main menu, garage, character carousel, randomizer, gears dialog) through
 * Play's scripted clicks, touches, keys and waits, then checks scene objects, saved prefs, audio
 * and the loaded level. Each test starts a scene with Play.Start, and the optional action seeds
 * prefs or settings that the scene then reads. The test then advances time with "wait" commands,
 * so each wait length sets when a fade, load or animation is expected to be done. Shown and TextOf
 * are the shared probes: one checks whether a named object can be found, the other reads a named
 * label.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// True when Commands.Find returns an object for the name. The tests use false to mean the
    /// object is hidden or gone.
    /// </summary>
    static bool Shown(string name) { return Commands.Find(name) != null; }

    static string TextOf(Component parent, string name)
    {
        // Passing true includes inactive children, so a label under a hidden panel is still read.
        // First throws when no Text has that name, which fails the test.
        return parent.GetComponentsInChildren<Text>(true).First(t => t.name == name).text;
    }

    /// <summary>
    /// A horizontal swipe at y 900: touch at the start x, touch at the end x, release, then half a
    /// second for the carousel to settle. For example, Drag(800, 300) swipes 500 pixels to the
    /// left.
    /// </summary>
    static void Drag(int from, int to)
    {
        Play.Do("touch " + from + " 900");
        Play.Do("touch " + to + " 900");
        Play.Do("release");
        Play.Do("wait 0.5");
    }

    [Fact]
    public void TapToPlayAsksForTheControlsOnceThenFadesIntoTheRun()
    {
        Play.Start("MainMenu");
        Play.Do("click Menu Clicked");
        Assert.True(Shown("ChooseCanvas"));
        // Play.Get fetches TapToPlay's canvas field by name; the cast fails the test if the field
        // is not a Canvas.
        Assert.False(((Canvas)Play.Get(Play.Find<TapToPlay>("Menu"), "canvas")).gameObject.activeSelf);
        Assert.Equal("MainMenu", Application.loadedLevelName);

        // Choosing on-screen steering stores it in PlayerPrefs and records the choice in
        // SecurePlayerPrefs, which is what lets the second half skip ChooseCanvas.
        Play.Do("click Menu ClickSteeringChoice true");
        Assert.Equal(1, PlayerPrefs.GetInt("OnScreenControls"));
        Assert.True(SecurePlayerPrefs.GetBool("HasChooseControls"));
        // A timing check: 0.3 s in, the level has not changed yet but the volume is already
        // fading. One more second later, MainScene is loaded and the volume is back to full.
        Play.Do("wait 0.3");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.True(AudioListener.volume < 0.5f);
        Play.Do("wait 1");
        Assert.Equal("MainScene", Application.loadedLevelName);
        Assert.Equal(1f, AudioListener.volume);
        // In a run ResetObjectPositions is enabled; the menu-traffic test expects it off in
        // MainMenu.
        Assert.True(ResetObjectPositions.isEnabled);

        // Once chosen, a tap plays at once.
        Play.Start("MainMenu", () => SecurePlayerPrefs.SetBool("HasChooseControls", true));
        Play.Do("click Menu Clicked");
        Assert.False(Shown("ChooseCanvas"));
        Play.Do("wait 1");
        Assert.Equal("MainScene", Application.loadedLevelName);
    }

    [Fact]
    public void MenuTrafficRunsWithoutCoinsInsideTheWindowAndTheMenuKeepsTheScreenOn()
    {
        // The setup undoes the screen-on setting and stores a volume of 0.25. The asserts that
        // follow therefore prove that the menu itself sets NeverSleep and applies the saved
        // volume.
        Play.Start("MainMenu", () => { Screen.sleepTimeout = SleepTimeout.SystemSetting; PlayerPrefs.SetFloat("MasterVolume", 0.25f); });
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Assert.Equal(0.25f, AudioListener.volume);
        var seen = new System.Collections.Generic.HashSet<AICarBase>();
        // Thirty one-second samples: never more than 8 cars at a time, yet more than 12 distinct
        // cars overall. The set compares by reference, so this shows that cars are replaced over
        // time.
        for (int i = 0; i < 30; i++)
        {
            Play.Do("wait 1");
            AICarBase[] cars = Object.FindObjectsOfType<AICarBase>();
            seen.UnionWith(cars);
            Assert.InRange(cars.Length, 0, 8);
            // Off the road only on DestroyAfterTime's last frame; otherwise inside the menu's window.
            Assert.All(cars, c => Assert.True(!c.cull && c.GetComponent<CoinSpawner>() == null
                && (c.transform.position.y > 999 || c.transform.position.z > -101 && c.transform.position.z < 151)));
        }
        Assert.True(seen.Count > 12);
        Assert.False(ResetObjectPositions.isEnabled);
    }

    [Fact]
    public void BackKeyPopsTheGarageOutItsButtonBringsItBackAndResetReloadsWithoutAContinue()
    {
        Play.Start("MainMenu");
        // MainMenu opens with the garage up, which counts as a back-closable menu.
        Assert.True(CloseWithBackButton.isMenuOpen);
        // Half a second after Escape lets the garage finish closing before it is checked.
        Play.Do("key Escape");
        Play.Do("wait 0.5");
        Assert.False(Shown("Garage"));
        Assert.False(CloseWithBackButton.isMenuOpen);
        Play.Do("click GarageButton");
        Assert.True(Shown("Garage") && CloseWithBackButton.isMenuOpen);
        Play.Do("key Escape");
        Play.Do("wait 0.5");

        // Seeds state the reset must handle: a hasReset flag it has to clear, and 77 gears held
        // only in memory that must end up in SecurePlayerPrefs.
        ResetContainer.hasReset = true;
        Upgrades.instance.gears = 77;
        TapToPlay before = Play.Find<TapToPlay>("Menu");
        Play.Do("click ResetButton ResetApplication");
        Play.Do("wait 0.1");
        Assert.False(ResetContainer.hasReset);
        Assert.Equal(77, SecurePlayerPrefs.GetInt("Gears"));
        // A different TapToPlay instance shows that the scene was reloaded, not reset in place.
        Assert.NotSame(before, Play.Find<TapToPlay>("Menu"));
        Assert.True(Shown("Garage"));
    }

    [Fact]
    public void CarouselStartsOnTheSavedCharacterSnapsToTheNearestAndSelectSavesIt()
    {
        // With only unlock 1 saved the counter reads 2/5, so the first character counts as
        // unlocked without a saved flag.
        Play.Start("CharacterSelectionScreen", () => { SecurePlayerPrefs.SetString("Character", "Clown_White"); SecurePlayerPrefs.SetBool("CharacterUnlocked1", true); });
        CharacterSelection carousel = Play.Find<CharacterSelection>("Characters");
        Canvas canvas = Play.Find<Canvas>("Canvas");
        // Starting x -3 puts the second character, Clown, in front. After one swipe the carousel
        // is at -6 with the third character, so slots are 3 units apart.
        Assert.Equal(-3f, carousel.transform.position.x);
        Assert.Equal("Clown", TextOf(canvas, "Name"));
        Assert.Equal("2/5 Characters unlocked", TextOf(canvas, "Counter"));
        // Locked characters render with the Grayscale material; unlocked ones keep their own.
        Assert.Equal(new[] { "Hippie_Brown", "Clown_White", "Grayscale", "Grayscale", "Grayscale" },
            carousel.GetComponentsInChildren<SkinnedMeshRenderer>().Select(r => r.sharedMaterial.name).ToArray());

        Drag(800, 300);
        // The trailing 1 is the decimal precision, so the snap only has to land near -6.
        Assert.Equal(-6f, carousel.transform.position.x, 1);
        Assert.Equal("Prisoner", TextOf(canvas, "Name"));
        Assert.Equal("Get 5km to unlock me", TextOf(canvas, "Distance"));
        Assert.False(Shown("SelectButton"));
        // Exactly one MeshRenderer is in the carousel, under the Prisoner's spawned clone. Single
        // fails if there are none or several.
        Assert.Equal("Prisoner_Brown(Clone)", carousel.GetComponentsInChildren<MeshRenderer>().Single().transform.parent.name);

        // Twice the first swipe's distance, to the right, moves two slots back from -6 to 0, on
        // the first character, Hippie.
        Drag(0, 1000);
        Assert.Equal("Hippie", TextOf(canvas, "Name"));
        Assert.False(Shown("Distance"));
        Assert.Equal("Select", TextOf(canvas, "Text"));
        // Saving an unlocked character stores its material name, and a second later the game is
        // back in MainMenu.
        Play.Do("click Characters SaveCharacter");
        Assert.Equal("Hippie_Brown", SecurePlayerPrefs.GetString("Character"));
        Play.Do("wait 1");
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void GoldCharacterShowsTheStorePriceAndUnlocksOnlyWhenPaid()
    {
        // Starting on Granny_Pink, one swipe left reaches the gold character, whose unlock is kept
        // under the CharacterUnlockedPimp key.
        Play.Start("CharacterSelectionScreen", () => SecurePlayerPrefs.SetString("Character", "Granny_Pink"));
        // The popups already shown are counted so that only those from this purchase are checked.
        int popups = AndroidMessage.Shown.Count;
        Drag(800, 300);
        Assert.True(Shown("GoldDescription"));
        // For the gold character, the select button's label shows the store's localized price.
        Assert.Equal("$1.99", TextOf(Play.Find<Canvas>("Canvas"), "Text"));
        Play.Do("wait 0.5");
        Play.Do("click Characters SaveCharacter");
        // The unpaid purchase fails as cancelled by the user. That gives exactly one "Product
        // Purchase Failed" popup and no unlock.
        Assert.Equal("Product Purchase Failed", AndroidMessage.Shown.Skip(popups).Single().title);
        Assert.False(SecurePlayerPrefs.GetBool("CharacterUnlockedPimp"));

        // Only the next purchase is paid, because the store clears the flag after one success.
        AndroidInAppPurchaseManager.PayNextPurchase();
        Play.Do("wait 5");
        Play.Do("click Characters SaveCharacter");
        Assert.True(SecurePlayerPrefs.GetBool("CharacterUnlockedPimp"));
        // Once the character is unlocked, the label returns to Select a little over a second
        // later.
        Play.Do("wait 1.1");
        Assert.Equal("Select", TextOf(Play.Find<Canvas>("Canvas"), "Text"));
    }

    [Fact]
    public void RandomCharacterSpendsCoinsRollsStampsANewOneAndUseStartsARun()
    {
        Play.Start("MainMenu", () => { SecurePlayerPrefs.SetInt("Coins", 5000); SecurePlayerPrefs.SetBool("CharacterUnlocked3", true); });
        CharacterRandomizer randomizer = Play.Find<CharacterRandomizer>("Randomizer");
        AudioSource audio = randomizer.GetComponent<AudioSource>();
        int selected = 0;
        // Each roll costs 500 coins and plays 10 tick clips, so after roll n the coins are 5000 -
        // 500n and the ticks 10n. For example, roll 3 leaves 3500 coins and 30 ticks. The loop
        // stops at the first roll that selects character 2, after ten rolls at most.
        for (int roll = 1; roll <= 10 && selected != 2; roll++)
        {
            Play.Do("click Randomizer Unlock");
            // 4.5 s covers a whole roll before its result is read through Play.Get.
            Play.Do("wait 4.5");
            selected = (int)Play.Get(randomizer, "selected");
            Assert.Equal(5000 - 500 * roll, SecurePlayerPrefs.GetInt("Coins"));
            Assert.Equal(10 * roll, audio.playedClips.Count(c => c.name == "tick"));
            Assert.Equal(selected == 2, Shown("NewStamp"));
        }
        Assert.Equal(2, selected);
        Assert.True(SecurePlayerPrefs.GetBool("CharacterUnlocked2"));
        Assert.False(SecurePlayerPrefs.GetBool("CharacterUnlocked0") || SecurePlayerPrefs.GetBool("CharacterUnlocked1"));
        Assert.Equal("Prisoner", TextOf(randomizer, "Name"));

        // "Use" starts a run with the rolled character as the player's car.
        Play.Do("click Randomizer Use");
        Play.Do("wait 1");
        Assert.Equal("MainScene", Application.loadedLevelName);
        Assert.Equal("Prisoner_Brown(Clone)", Character.instance.currentCarMovement.name);
    }

    [Fact]
    public void FreeRollAfterTheNotificationBonusAndTooFewCoinsOpenTheFundsDialog()
    {
        Play.Start("MainMenu", () => SecurePlayerPrefs.SetInt("Coins", 300));
        // The notification bonus makes the next roll free: the flag is consumed, and the 300
        // coins, below the 500 a roll costs, stay untouched.
        InitNotifications.getFreeCharacter = true;
        Play.Do("click Randomizer Unlock");
        Assert.False(InitNotifications.getFreeCharacter);
        Assert.Equal(300, Upgrades.instance.coins);
        Play.Do("wait 4");
        Assert.True(Shown("UseButton"));

        // Without the bonus and with too few coins, a funds dialog opens in place of the roll
        // camera. Cancelling it brings the camera back and removes the dialog.
        Play.Do("click Randomizer Unlock");
        Assert.False(Shown("RandomCharacterCamera"));
        Assert.Equal(300, Upgrades.instance.coins);
        Play.Do("click FundsDialog(Clone) OnClick cancel");
        Assert.True(Shown("RandomCharacterCamera"));
        Assert.False(Shown("FundsDialog(Clone)"));
    }

    [Fact]
    public void GarageBuysJumpLevelsUntilFullyUpgradedAndTheRunJumpsFarther()
    {
        // Jump level 1 with 800 coins: the next level costs 250, and the bar is 100 wide, a third
        // of the 300 it reaches at full level.
        Play.Start("MainMenu", () => { SecurePlayerPrefs.SetInt("Jumpdistance", 1); SecurePlayerPrefs.SetInt("Coins", 800); });
        Menus.Upgrade upgrade = Play.Find<Menus.Upgrade>("JumpUpgrade");
        RectTransform bar = Play.Find<RectTransform>("ProgressBar");
        Assert.Equal("250", TextOf(upgrade, "Cost"));
        Assert.Equal(100f, bar.sizeDelta.x);
        Play.Do("click JumpUpgrade OnClick");
        Play.Do("click JumpUpgrade OnClick");
        Assert.Equal("Fully upgraded!", TextOf(upgrade, "Cost"));
        Assert.Equal(300f, bar.sizeDelta.x);
        Assert.False(Shown("CoinIcon"));
        // The two buys cost 250 and then 500, leaving 800 - 750 = 50 coins. The third click, at
        // level 3, buys nothing.
        Play.Do("click JumpUpgrade OnClick");
        Assert.Equal(50, SecurePlayerPrefs.GetInt("Coins"));
        Assert.Equal(3, SecurePlayerPrefs.GetInt("Jumpdistance"));

        Play.Do("load MainScene");
        // A level-3 jump upgrade reaches the run as a jumpDistance of 24.
        Assert.Equal(24f, (float)Play.Get(Character.instance, "jumpDistance"));
    }

    [Fact]
    public void GarageWithTooFewCoinsHoldsScrollingUntilTheFundsDialogCloses()
    {
        Play.Start("MainMenu", () => SecurePlayerPrefs.SetInt("Coins", 99));
        // 99 coins cannot pay for a level, so the click opens the funds dialog under the Garage
        // and disables its ScrollRect. The ScrollRect stays disabled until the dialog's cancel.
        Play.Do("click JumpUpgrade OnClick");
        Assert.False(Play.Find<ScrollRect>("Garage").enabled);
        Assert.Equal(99, Upgrades.instance.coins);
        Assert.Equal("Garage", Commands.Find("FundsDialog(Clone)").transform.parent.name);
        Play.Do("click FundsDialog(Clone) OnClick cancel");
        Assert.True(Play.Find<ScrollRect>("Garage").enabled);
        Assert.False(Shown("FundsDialog(Clone)"));
        Assert.Equal(0, SecurePlayerPrefs.GetInt("Jumpdistance"));
    }

    [Fact]
    public void GearsToCoinsStepsWithinTheGearsAndConvertsTruncated()
    {
        // The asserted pairs, 20 to 15 and 10 to 7, fit three coins per four gears with the
        // fraction dropped: 10 gears give 7.5, shown as 7.
        Play.Start("MainMenu", () => SecurePlayerPrefs.SetInt("Gears", 30));
        Play.Do("click GearsToCoinsButton OnClick");
        GearsToCoinsDialog dialog = Play.Find<GearsToCoinsDialog>("GearsToCoins");
        for (int i = 0; i < 3; i++) Play.Do("click GearsToCoins OnClickModifyButton true");
        Assert.Equal("20", TextOf(dialog, "Gears"));
        Assert.Equal("15", TextOf(dialog, "Coins"));
        for (int i = 0; i < 3; i++) Play.Do("click GearsToCoins OnClickModifyButton false");
        Assert.Equal("10", TextOf(dialog, "Gears"));
        Assert.Equal("7", TextOf(dialog, "Coins"));
        // Confirming converts the 10 chosen gears: 30 - 10 leaves 20 gears, 7 coins are added, and
        // the currency display updates at once.
        Play.Do("click GearsToCoins OnClickResultButton true");
        Assert.False(Shown("GearsToCoins"));
        Assert.Equal(20, SecurePlayerPrefs.GetInt("Gears"));
        Assert.Equal(7, SecurePlayerPrefs.GetInt("Coins"));
        Assert.Equal("7", TextOf(Play.Find<CurrencyUpdater>("Currency"), "Coins"));
        Assert.True(Shown("GearsToCoinsButton"));

        // Gears spent elsewhere while it is open: confirming converts nothing and hides the opener below one step.
        Play.Do("click GearsToCoinsButton OnClick");
        Upgrades.instance.gears = 5;
        Play.Do("click GearsToCoins OnClickResultButton true");
        Assert.Equal(7, Upgrades.instance.coins);
        Assert.Equal(5, SecurePlayerPrefs.GetInt("Gears"));
        Assert.False(Shown("GearsToCoinsButton"));

        // A fresh menu with 9 gears also hides the opener, so 9 gears are below one step.
        Play.Start("MainMenu", () => SecurePlayerPrefs.SetInt("Gears", 9));
        Assert.False(Shown("GearsToCoinsButton"));
    }
}
