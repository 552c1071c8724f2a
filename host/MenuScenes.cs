// The menu scenes: MainMenu and CharacterSelectionScreen.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // What the progress and platform parts add to the menu and the run (TutorialScene.cs, PlatformScenes.cs).
    static partial void MainMenuProgress(Transform canvas);
    static partial void MainMenuPlatform(Transform canvas);
    static partial void MainScenePlatform(Transform canvas);

    /// <summary>
    /// The order is shared by index. MenuBase builds the previews in it, CharacterRandomizer takes
    /// the first four (leaving out Pimp_Gold), and CharacterSelectionScreen's names, prices and
    /// distances follow it, with Pimp at index 4 priced 1.
    /// </summary>
    public static readonly string[] CharacterNames = { "Hippie_Brown", "Clown_White", "Prisoner_Brown", "Granny_Pink", "Pimp_Gold" };

    static void MainMenu()
    {
        // MenuBase also builds progress, the pool, the camera and the fade, and registers each
        // character's car prefabs.
        GameObject[] characters = MenuBase();
        GameObject traffic = Obj("Traffic");
        Add<DisableReset>(traffic);
        // Builds two endless spawners, each tied to one lane: i 0 in Lanes[1] (-1.75) at z -20,
        // and i 1 in Lanes[2] (1.75) at z 100. Their trigger is 4 wide and 8 long, double a car
        // body's footprint.
        for (int i = 0; i < 2; i++)
        {
            GameObject spawner = Obj("MenuSpawner", traffic);
            spawner.transform.localPosition = new Vector3(Lanes[i + 1], 0, i == 0 ? -20 : 100);
            Box(spawner, new Vector3(0, 0.75f, 0), new Vector3(4, 1.5f, 8), true);
            Add<CarSpawner>(spawner, "lanes", new[] { Lanes[i + 1] }, "spawnContinuously", true, "isMainMenu", true);
        }

        GameObject menu = Obj("Menu");
        GameObject canvas = Obj("Canvas", menu);
        canvas.AddComponent<RectTransform>();
        GameObject choose = Obj("ChooseCanvas", menu);
        choose.SetActive(false);
        // The choose canvas starts hidden. TapToPlay receives both Canvas components, added
        // inline.
        Add<TapToPlay>(menu, "canvas", Add<Canvas>(canvas), "canvasChoose", Add<Canvas>(choose));
        Add<GraphicRaycaster>(canvas);
        CurrencyUpdater currency = CurrencyTexts(canvas.transform);
        Add<ResetButton>(ButtonObj("ResetButton", canvas.transform).gameObject);
        // One funds dialog prefab is shared by the jump upgrade and the randomizer.
        GameObject funds = FundsPrefab();

        // The garage: a scroll view of upgrades, a popup that the back key closes.
        GameObject garage = Obj("Garage", canvas);
        garage.AddComponent<RectTransform>();
        Add<ScrollRect>(garage);
        Add<ButtonPop>(garage);
        Add<CloseWithBackButton>(garage);
        // The garage button calls the garage's ButtonPop.ToggleActive.
        Wired("GarageButton", canvas.transform, garage.GetComponent<ButtonPop>().ToggleActive, "Garage");
        // Garage, Viewport, Content and JumpUpgrade nest in that order, with each inner Obj call
        // returning the parent for the next.
        GameObject item = Obj("JumpUpgrade", Obj("Content", Obj("Viewport", garage)));
        item.AddComponent<RectTransform>();
        Add<AudioSource>(item);
        GameObject bar = Obj("ProgressBar", item);
        Add<RectTransform>(bar, "sizeDelta", new Vector2(300, 20));
        Text cost = Label("Cost", item.transform);
        Add<Image>(Obj("CoinIcon", cost.transform));
        // There are four costs for maxValue 3, covering levels 0 to 3, and the last cost is 0. The
        // Jumpdistance entry in Progress likewise has four values, from 15 to 24.
        Add<Menus.Upgrade>(item, "progressBar", bar.GetComponent<RectTransform>(), "fundsDialog", funds, "upgradeCosts", new[] { 100, 250, 500, 0 },
            "maxValue", 3, "upgrade", UpgradeType.Jumpdistance, "costText", cost, "currencyUpdater", currency, "garageUpgradeSound", Clip("upgrade"));

        // The random character.
        GameObject previewCamera = Obj("RandomCharacterCamera");
        Add<Camera>(previewCamera);
        GameObject random = Obj("Randomizer", canvas);
        Add<AudioSource>(random);
        Text name = Label("Name", random.transform);
        name.gameObject.SetActive(false);
        Button unlock = ButtonObj("UnlockButton", random.transform);
        Button use = ButtonObj("UseButton", random.transform);
        use.gameObject.SetActive(false);
        GameObject stamp = Obj("NewStamp", random);
        stamp.AddComponent<RectTransform>();
        stamp.SetActive(false);
        // GetRange(0, 4) copies the first four previews into a new list. selectSpeed rises from
        // 0.05 at time 0 to 0.3 at time 1.
        Add<CharacterRandomizer>(random, "_cost", 500, "characters", new List<GameObject>(characters).GetRange(0, 4), "updater", currency,
            "selectSpeed", new AnimationCurve(new Keyframe(0, 0.05f), new Keyframe(1, 0.3f)), "nameText", name, "unlockButton", unlock,
            "unlockText", Label("Cost", unlock.transform), "useButton", use, "newStamp", stamp.GetComponent<RectTransform>(),
            "whoIsThatPokémon", Obj("WhoIsThat", random), "insufficientFundsPrefab", funds, "randomCharacterCamera", previewCamera,
            "characterUnlockSound", Clip("unlock"), "characterBuySound", Clip("buy"), "characterTickSound", Clip("tick"));

        // Gears to coins: the opener and its dialog.
        GameObject exchange = Obj("GearsToCoins", canvas);
        exchange.SetActive(false);
        // The opener and the dialog reference each other: CreateDialog gets the exchange object,
        // and GearsToCoinsDialog gets the opener back as dialog.
        CreateDialog opener = Add<CreateDialog>(ButtonObj("GearsToCoinsButton", canvas.transform).gameObject, "gObject", exchange);
        Add<GearsToCoinsDialog>(exchange, "amountPerStep", 10, "rate", 0.75f, "gearTextField", Label("Gears", exchange.transform),
            "coinTextField", Label("Coins", exchange.transform), "currencyUpdater", currency, "dialog", opener);

        // The progress and platform hooks add to the finished canvas before Wake, so their objects
        // wake with the rest.
        MainMenuProgress(canvas.transform);
        MainMenuPlatform(canvas.transform);
        Wake();
    }

    static void CharacterSelectionScreen()
    {
        GameObject[] characters = MenuBase();
        GameObject canvas = Obj("Canvas");
        canvas.AddComponent<RectTransform>();
        Add<Canvas>(canvas);
        CurrencyUpdater currency = CurrencyTexts(canvas.transform);
        GameObject carousel = Obj("Characters");
        Add<AudioSource>(carousel);
        Button select = ButtonObj("SelectButton", canvas.transform);
        // Here the funds dialog is a hidden object under this scene's canvas rather than the
        // FundsPrefab prefab used by the main menu. It still gets its own shop prefab.
        GameObject funds = Obj("FundsDialog", canvas);
        funds.SetActive(false);
        GameObject gold = Obj("GoldDescription", canvas);
        // names, prices and distances line up with CharacterNames by index.
        Add<CharacterSelection>(carousel, "inApp", Add<InApp>(Obj("InApp", canvas), "isCharacterSelect", true, "returnObject", carousel),
            "prices", new[] { 0, 300, 600, 900, 1 }, "names", new[] { "Hippie", "Clown", "Prisoner", "Granny", "Pimp" },
            "grayscaleMaterial", new Material(Shader.Find("Grayscale")) { name = "Grayscale" }, "nameText", Label("Name", canvas.transform),
            "buttonText", Label("Text", select.transform), "currencyUpdater", currency, "unlockParticle", Prefab("UnlockParticle"),
            "characterCounter", Label("Counter", canvas.transform), "fundsDialog", Add<FundsDialog>(funds, "shop", ShopPrefab()),
            "goldenCharacterDescription", gold, "distanceText", Label("Distance", canvas.transform), "distances", new[] { 0, 2, 5, 8, 0 },
            "characterSelectSound", Clip("select"));
        Wake();
    }

    /// <summary>What both menus hold: progress, car bucket, prefab pool, camera and fade; returns the character previews.</summary>
    static GameObject[] MenuBase()
    {
        GameObject[] characters = new GameObject[CharacterNames.Length];
        for (int i = 0; i < characters.Length; i++)
        {
            string name = CharacterNames[i];
            // Each name yields three prefabs: a preview with a Body renderer whose material is
            // named after the character, a model registered under NonPlayableCars, and a car
            // registered under PlayableCars.
            characters[i] = Prefab(name);
            Add<Rotator>(characters[i]);
            Add<Animator>(characters[i]);
            Add<SkinnedMeshRenderer>(Obj("Body", characters[i]), "sharedMaterial", new Material((Shader)null) { name = name, mainTexture = new Texture2D(4, 4) });
            GameObject model = Prefab(name);
            Add<MeshRenderer>(Obj("Mesh", model));
            Engine.RegisterResource("NonPlayableCars/" + name, model);
            Engine.RegisterResource("PlayableCars/" + name, Car(name));
        }

        Progress();

        Add<CarBucket>(Obj("CarBucket"));
        // The menu pool has only Taxi and Van as traffic and a police car as SwatCar, with no
        // powerups or rewards.
        Add<PrefabPool>(Obj("PrefabPool"), "Cars", new[] { Car("Taxi"), Car("Van") }, "SwatCar", Car("Police", true),
            "Powerups", new GameObject[0], "Characters", characters, "Rewards", new RewardInfo[0]);
        // The cast picks the Transform overload, since a bare null would also fit the GameObject
        // one. The camera is a root, so the position set here holds when Wake turns it on.
        GameObject cam = Obj("Main Camera", (Transform)null, "MainCamera");
        cam.transform.position = new Vector3(0, 1, -6);
        Add<Camera>(cam, "fieldOfView", 60f);
        Add<NoSleep>(cam);
        Add<MasterVolume>(cam);
        Fade();
        return characters;
    }

    /// <summary>The fade overlay TransitionFade plays over a scene change; it must start active.</summary>
    static void Fade()
    {
        // The FadeCanvas root stays inactive until Wake, while the Fade child is active from
        // creation.
        GameObject fade = Obj("Fade", Add<Canvas>(Obj("FadeCanvas")).transform);
        Add<Image>(fade);
        Add<TransitionFade>(fade, "mat", new Material((Shader)null) { name = "Fade" });
    }

    static CurrencyUpdater CurrencyTexts(Transform canvas)
    {
        GameObject counter = Obj("Currency", canvas);
        // Returns the updater so callers can hand it to the components that change currency.
        return Add<CurrencyUpdater>(counter, "gearText", Label("Gears", counter.transform), "coinText", Label("Coins", counter.transform));
    }

    static GameObject FundsPrefab()
    {
        GameObject funds = Prefab("FundsDialog");
        funds.AddComponent<RectTransform>();
        // A prefab, so it stays out of roots; each call builds a new shop as well.
        Add<FundsDialog>(funds, "shop", ShopPrefab());
        return funds;
    }
}
