// The tutorial scene (Checkmark's otherScene), the progress parts of the menu (settings, gear
// counter) and of the run (the unlock screens before the score screen).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// A straight road: the tips popup shows a frame late; steering past the first checkpoint opens
    /// the jump stage (a slow car to jump on, time slowing as it nears the roadblock in the left
    /// lanes); the last checkpoint shows the checkmark that gives gears and moves on to the menu.
    /// </summary>
    static void TutorialScene()
    {
        GameObject playable = Car("Hippie_Brown");
        playable.GetComponent<CarMovement>().isStartCar = true;
        Engine.RegisterResource("PlayableCars/Hippie_Brown", playable);
        Progress();
        Add<CarBucket>(Obj("CarBucket"));

        GameObject canvasObj = Obj("Canvas");
        canvasObj.AddComponent<RectTransform>();
        Canvas canvas = Add<Canvas>(canvasObj);
        GameObject gameUI = Obj("GameUI", canvasObj);
        Add<ScoreSystem>(Label("Score", gameUI.transform, "0.0").gameObject);
        Button jump = ButtonObj("AutoJumpButton", gameUI.transform);
        Add<AutoJumpButton>(jump.gameObject, "text", Label("Cooldown", jump.transform));
        GearCounter(gameUI.transform);
        Text countDown = Label("CountDown", canvasObj.transform);
        GameObject greyOut = Obj("GreyOut", canvasObj);
        Add<TransitionFade>(Obj("Fade", canvasObj), "mat", new Material((Shader)null));

        GameObject tips = Tips(canvasObj, Blank("steer"), Blank("jump"));
        tips.SetActive(false);
        Add<TriggerTips>(canvasObj, "tips", tips);

        GameObject world = Obj("World");
        Add<NewPauseManager>(world, "countDownText", countDown, "greyOut", greyOut);
        GameObject generator = Obj("Generator", world);
        GameObject chunk = Prefab("TutorialRoad", "Road");
        Box(chunk, new Vector3(0, -0.55f, 15), new Vector3(16, 1, 30));
        Add<Generator>(generator, "chunkLength", 30f, "biomes", new[] { new Generator.BiomeChunks { type = BiomeType.CITY, chunks = new[] { chunk } } });

        GameObject player = Obj("PlayerCharacter");
        Add<Animator>(Obj("Model", player));
        Add<ComboController>(player);
        Add<SphereCollider>(player, "radius", 0.5f, "isTrigger", true);
        GameObject end = Obj("TutorialEnd", canvasObj);
        end.SetActive(false);
        Add<Character>(player, "canvas", canvas, "jumpTimerSpeed", 2f, "gameCanvas", gameUI, "livesDialog", LivesDialog(), "calculateScoreMenu", end);

        // Checkpoints across the road; each sends the car back to the one before until its step is done.
        TutorialCheckpoint start = Checkpoint("Checkpoint0", world, 0, false);
        TutorialCheckpoint steered = Checkpoint("Checkpoint1", world, 100, true, "lastCheckpoint", start);
        GameObject check = Obj("SteeringCheck", canvasObj);
        check.SetActive(false);
        Add<Checkmark>(check, "material", new Material((Shader)null));
        Add<ExplainSteering>(Obj("SteeringHint", canvasObj), "car", player.transform, "checkmark", check, "checkpoint", steered);

        GameObject stage = Obj("JumpStage", generator);
        stage.SetActive(false);
        Set(steered, "objectToActivate", stage);
        GameObject block = Obj("Roadblock", stage);
        block.transform.localPosition = new Vector3(-3.75f, 0, 170);
        Box(block, new Vector3(0, 1, 0), new Vector3(8.5f, 2, 4.5f));
        Add<ResetTrigger>(block);
        GameObject car = Object.Instantiate(Car("Taxi"), new Vector3(Lanes[2], 0, 130), Quaternion.identity);
        car.name = "TutorialCar";
        // It drives straight ahead with its AI off, so nothing culls it; ExplainJumping takes the
        // AI's removal for the player's landing.
        car.GetComponent<AICarBase>().enabled = false;
        car.GetComponent<CarMovement>().isStartCar = true;
        car.GetComponent<CarMovement>().power = 0.3f;
        car.transform.SetParent(stage.transform, true);
        GameObject done = Obj("Done", canvasObj);
        done.SetActive(false);
        Add<Checkmark>(done, "material", new Material((Shader)null), "goToOtherScene", true, "otherScene", "MainMenu");
        Add<GiveGears>(done);
        Add<ExplainJumping>(car, "otherCar", block.transform, "checkpoint",
            Checkpoint("Checkpoint2", world, 360, true, "lastCheckpoint", steered, "otherObjectToReset", car.transform, "objectToActivate", done));

        GameObject cam = Obj("Main Camera", (Transform)null, "MainCamera");
        Add<Camera>(cam, "fieldOfView", 60f);
        Add<CameraFollower>(cam);
        Add<CameraShake>(cam);
        Add<CreateCharacter>(cam, "cars", new GameObject[0], "playerCharacter", player.GetComponent<Character>(), "generator", generator.transform);
        Wake();
    }

    static TutorialCheckpoint Checkpoint(string name, GameObject parent, float z, bool reset, params object[] fields)
    {
        GameObject go = Obj(name, parent);
        go.transform.localPosition = new Vector3(0, 0, z);
        Box(go, new Vector3(0, 1, 0), new Vector3(400, 2, 2), true);
        TutorialCheckpoint c = Add<TutorialCheckpoint>(go, fields);
        c.reset = reset;
        return c;
    }

    static GameObject AnimatedGear()
    {
        GameObject gear = Prefab("AnimatedGear");
        gear.AddComponent<RectTransform>();
        Add<Image>(gear);
        Add<AnimatedGear>(gear);
        return gear;
    }

    /// <summary>The gear counter gifts fly to: it pulses, its child counts them in.</summary>
    static void GearCounter(Transform parent)
    {
        GameObject counter = Obj("GearCounter", parent);
        counter.AddComponent<RectTransform>();
        Add<GearCounterAnimator>(counter);
        Text gears = Label("GearCount", counter.transform);
        Add<CurrencyCounter>(gears.gameObject, "textField", gears, "type", global::Currency.gears);
    }

    /// <summary>
    /// The screens a finished run passes through before the score screen (the one returned first):
    /// RewardScreen for the rewards table, then CharacterUnlock for its distances; both save the
    /// same unlock flags as the character selection, by PrefabPool.characters index.
    /// </summary>
    static GameObject UnlockScreens(Transform canvas, GameObject scoreScreen)
    {
        GameObject[] characters = new GameObject[CharacterNames.Length];
        for (int i = 0; i < characters.Length; i++)
        {
            characters[i] = Prefab(CharacterNames[i]);
            Add<Animator>(characters[i]);
            Add<Rotator>(characters[i]);
            foreach (string kind in new[] { "PlayableCars/", "NonPlayableCars/" })
                if (Resources.Load(kind + CharacterNames[i]) == null) Engine.RegisterResource(kind + CharacterNames[i], Car(CharacterNames[i]));
        }
        PrefabPool pool = roots.Find(g => g.GetComponent<PrefabPool>() != null).GetComponent<PrefabPool>();
        Set(pool, "Characters", characters);
        Set(pool, "Rewards", new[] { Reward("Clown_White", 2000), Reward("Prisoner_Brown", 5000), Reward("Pimp_Gold", 0) });
        GameObject unlock = UnlockScreen<CharacterUnlock>("CharacterUnlock", canvas, "unlockDistances", new[] { 0, 0, 5000, 8000 }, "calculateScoreMenu", scoreScreen);
        return UnlockScreen<RewardScreen>("RewardScreen", canvas, "nextScreen", unlock);
    }

    static RewardInfo Reward(string name, int distance)
    {
        return new RewardInfo { name = name, unlockDistance = distance, isCharacter = true };
    }

    static GameObject UnlockScreen<T>(string name, Transform canvas, params object[] fields) where T : Component
    {
        GameObject screen = Obj(name, canvas);
        screen.SetActive(false);
        Label("Hint", screen.transform);
        Add<RawImage>(Obj("Preview", screen));
        Add<ShareButton>(ButtonObj("ShareButton", screen.transform).gameObject);
        Add<T>(screen, "laurels", Obj("Laurels", screen));
        Add<T>(screen, fields);
        return screen;
    }

    /// <summary>
    /// The menu's part: time back to normal after a slowed tutorial, the gear counter gifts fly to,
    /// and the settings panel with its toggles and the reset popup.
    /// </summary>
    static partial void MainMenuProgress(Transform canvas)
    {
        Add<ResetStuff>(Obj("ResetStuff"));
        GearCounter(canvas);
        // Idle life: a citizen and a character playing idle animations, a bobbing hint, a sliding logo.
        Add<CitizenAnimation>(Add<Animator>(Obj("IdleCitizen")).gameObject);
        GameObject idler = Obj("IdleCharacter");
        Add<Animator>(Obj("Model", idler));
        Add<RandomCharacterAnimation>(idler);
        Add<MoveUpAndDown>(Obj("PlayHint", canvas));
        Add<LerpToPos>(Obj("Logo", canvas), "targetPosition", new Vector3(0, 600, 0), "timeInSeconds", 1f, "reset", true, "resetTime", 8f);
        GameObject settings = Obj("Settings", canvas);
        GameObject popup = Obj("ResetPopup", settings);
        popup.SetActive(false);
        foreach (Settings type in new[] { Settings.OnScreenControls, Settings.GodMode, Settings.ResetPlayerPrefs })
        {
            GameObject item = Obj(type.ToString(), settings);
            SettingsMenuBooleans setting = Add<SettingsMenuBooleans>(item, "type", type, "popup", popup);
            if (type == Settings.OnScreenControls) Add<Toggle>(item).onValueChanged.AddListener(on => setting.SetSetting());
            if (type == Settings.GodMode) Add<Toggle>(item).onValueChanged.AddListener(on => setting.SetGodMode());
        }
    }
}
