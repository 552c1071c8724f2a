// The run's scene (MainScene) and the placeholder prefabs it plays with.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Lane centres on the x axis, 3.5 apart and symmetric about 0. Chunk pairs them as {Lanes[0],
    /// Lanes[1]} and {Lanes[2], Lanes[3]}, and MainScene puts the start car in Lanes[3].
    /// </summary>
    public static readonly float[] Lanes = { -5.25f, -1.75f, 1.75f, 5.25f };

    /// <summary>A car: box body, rigidbody on the road plane, mesh with its NOS child, cow catcher.</summary>
    public static GameObject Car(string name, bool police = false)
    {
        // Police cars get the CarPolice tag and the AICarPolice brain below. Every other car is
        // tagged Car and gets AICarBase.
        GameObject car = Prefab(name, police ? "CarPolice" : "Car");
        // The body box is 1.5 tall and centred at 0.75, so its bottom sits at y 0. With Y position
        // frozen the car stays on the road plane, and frozen rotation keeps it from tipping.
        Box(car, new Vector3(0, 0.75f, 0), new Vector3(2, 1.5f, 4.5f));
        Add<Rigidbody>(car, "mass", 1000f, "constraints", RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY);
        GameObject mesh = Obj("Mesh", car);
        Add<MeshFilter>(mesh);
        Add<MeshRenderer>(mesh);
        Obj("NOS", mesh);
        GameObject catcher = Obj("CowCatcher", car, "CowCatcher");
        // The catcher trigger spans z 2.25 to 2.75, so it starts exactly at the front face of the
        // 4.5-long body (half length 2.25) and sits just ahead of it.
        Box(catcher, new Vector3(0, 0.5f, 2.5f), new Vector3(2, 1, 0.5f), true);
        // Each Car call creates its own PhysicMaterial, so no two cars share one.
        Add<CarMovement>(car, "carMesh", mesh.transform, "bouncyMaterial", new PhysicMaterial { name = "Bouncy" });
        Add<CarHealth>(car, "isPolice", police);
        // Clips wraps a single named clip in an array, so each sound list holds one clip.
        Add<CarCollisionSounds>(car, "guardrailSounds", Clips("guardrail"), "genericCollisionSounds", Clips("generic"), "carCollisionSounds", Clips("crash"));
        Add<Animator>(car);
        Add<AudioSource>(car);
        if (police)
        {
            // The probes pair by index. names[i] is both the child's name and the AICarPolice
            // field it is written to, and at[i] is its local position. The side probes at x ±1.2
            // sit 0.2 outside the body's half-width of 1, and the front and rear probes at z ±2.4
            // sit 0.15 beyond its half-length of 2.25.
            Transform[] rays = new Transform[6];
            string[] names = { "leftRaycastPos", "frontRaycastPos", "rightRaycastPos", "rearRaycastPos", "leftRaycastPos2", "rightRaycastPos2" };
            Vector3[] at = { new Vector3(-1.2f, 0.5f, 0), new Vector3(0, 0.5f, 2.4f), new Vector3(1.2f, 0.5f, 0), new Vector3(0, 0.5f, -2.4f), new Vector3(-1.2f, 0.5f, 1.5f), new Vector3(1.2f, 0.5f, 1.5f) };
            AICarPolice ai = Add<AICarPolice>(car, "honkSounds", Clips("honk"), "matSirens", new Material((Shader)null) { name = "Sirens" }, "matNoSirens", new Material((Shader)null) { name = "NoSirens" });
            for (int i = 0; i < rays.Length; i++)
            {
                GameObject ray = Obj(names[i], car);
                ray.transform.localPosition = at[i];
                // Set finds the field by name, so a name here that AICarPolice and its bases lack
                // throws MissingFieldException while the scene is built.
                Set(ai, names[i], ray.transform);
            }
        }
        else
        {
            Add<AICarBase>(car, "honkSounds", Clips("honk"));
        }
        Add<CoinSpawner>(car);
        // The wreck is its own prefab, named after the car with a _Ragdoll suffix and given the
        // same box. The car reaches it only through its PrefabContainer.
        GameObject wreck = Prefab(name + "_Ragdoll");
        Box(wreck, new Vector3(0, 0.75f, 0), new Vector3(2, 1.5f, 4.5f));
        Add<Rigidbody>(wreck);
        Add<RigidbodyDespawner>(wreck);
        Add<PrefabContainer>(car, "prefabs", new[] { wreck });
        return car;
    }

    /// <summary>A road chunk: the road's body below the driving plane and two one-shot spawners.</summary>
    static GameObject Chunk(string name, bool citizens)
    {
        GameObject chunk = Prefab(name, "Road");
        // The box is 16 wide and spans z 0 to 30, matching the generator's chunkLength of 30. It
        // is centred at y -0.55 with height 1, so its top is at -0.05, just below the plane the
        // cars drive on.
        Box(chunk, new Vector3(0, -0.55f, 15), new Vector3(16, 1, 30));
        Add<Road>(chunk);
        // Builds one spawner per side of the road. For i 0 the spawner stands in Lanes[1] (-1.75)
        // at z 8 and may use {-5.25, -1.75}; for i 1 it stands in Lanes[3] (5.25) at z 22 with
        // {1.75, 5.25}. currentLane 1 picks the second entry, which is the lane the spawner stands
        // in.
        for (int i = 0; i < 2; i++)
        {
            GameObject spawner = Obj("CarSpawner", chunk);
            spawner.transform.localPosition = new Vector3(Lanes[i * 2 + 1], 0, 8 + 14 * i);
            // The trigger has the same size and centre as a car body.
            Box(spawner, new Vector3(0, 0.75f, 0), new Vector3(2, 1.5f, 4.5f), true);
            Add<CarSpawner>(spawner, "lanes", new[] { Lanes[i * 2], Lanes[i * 2 + 1] }, "currentLane", 1);
        }
        if (citizens)
        {
            GameObject waypoint = Obj("Waypoint", chunk);
            // The waypoint stands at x 7.5, beyond the outer lane at 5.25 but inside the road's
            // half-width of 8, halfway along the chunk.
            waypoint.transform.localPosition = new Vector3(7.5f, 0, 15);
            Box(waypoint, Vector3.zero, new Vector3(1, 2, 1), true);
            Add<CitizenWaypoint>(waypoint, "allowedDirections", new[] { CitizenWaypoint.Directions.FORWARD, CitizenWaypoint.Directions.LEFT });
        }
        return chunk;
    }

    static GameObject Effect(string name)
    {
        // A one-shot particle prefab. Callers that need other settings call Add<ParticleSystem> on
        // it again, and Add returns this same component rather than adding a second one.
        GameObject effect = Prefab(name);
        Add<ParticleSystem>(effect);
        Add<ParticleSystemRenderer>(effect);
        Add<AutoDestructParticleSystem>(effect);
        return effect;
    }

    static GameObject Pickup<T>(string name) where T : Component
    {
        GameObject pickup = Prefab(name);
        Add<SphereCollider>(pickup, "radius", 1f, "isTrigger", true);
        Add<AudioSource>(pickup);
        // The clip and the prefab share the given name. T, the pickup behaviour, is added last.
        Add<ExtendedAudioSource>(pickup, "clip", Clip(name));
        Add<T>(pickup);
        return pickup;
    }

    static GameObject CoinPrefab(string name, bool gear)
    {
        GameObject coin = Prefab(name);
        Add<SphereCollider>(coin, "radius", 0.5f, "isTrigger", true);
        // Coins and gears differ only in isGear and their names. Each builds its own effect prefab
        // with an Effect suffix.
        Add<Coin>(coin, "isGear", gear, "particleEffect", Effect(name + "Effect"), "pickupSound", Clip(name));
        return coin;
    }

    static void MainScene()
    {
        // Every Car call makes a new prefab, so Hippie_Brown is built twice. playable is kept for
        // CreateCharacter's list and registered as PlayableCars, and the second copy becomes
        // NonPlayableCars.
        GameObject[] traffic = { Car("Taxi"), Car("Van"), Car("Sedan") };
        GameObject police = Car("Police", true);
        GameObject swat = Car("Swat", true);
        GameObject playable = Car("Hippie_Brown");
        Engine.RegisterResource("PlayableCars/Hippie_Brown", playable);
        Engine.RegisterResource("NonPlayableCars/Hippie_Brown", Car("Hippie_Brown"));
        Engine.RegisterResource("PlayableCars/Pimp_Gold", Car("Pimp_Gold"));
        GameObject character = Prefab("Hippie_Brown");

        // Progress builds the upgrades and achievements object before the pool and HUD.
        Progress();

        Add<CarBucket>(Obj("CarBucket"));
        // Cars holds the three traffic cars plus police, while swat goes only to SwatCar. Many
        // returns its arguments as a GameObject[], and Rewards is left empty.
        Add<PrefabPool>(Obj("PrefabPool"), "Coin", CoinPrefab("Coin", false), "Gear", CoinPrefab("Gear", true),
            "Cars", Many(traffic[0], traffic[1], traffic[2], police), "SwatCar", swat, "Powerups", new[] { Pickup<Nitro>("Nitro"), Pickup<Repair>("Repair"), Pickup<Shield>("Shield"), Pickup<Magnet>("Magnet"), Pickup<RocketPickup>("RocketPickup") },
            "Characters", new[] { character }, "Siren", Clip("siren"), "Rewards", new RewardInfo[0]);
        // Effect already put a ParticleSystem on each prefab, so these Add calls return that one
        // and only set simulationSpace to World.
        Add<ParticleManager>(Obj("ParticleManager"), "smokeEffect", Add<ParticleSystem>(Effect("Smoke"), "simulationSpace", ParticleSystemSimulationSpace.World), "fireEffect", Add<ParticleSystem>(Effect("Fire"), "simulationSpace", ParticleSystemSimulationSpace.World));

        // HUD
        GameObject canvasObj = Obj("Canvas");
        // Adding a RectTransform replaces the plain Transform that Obj gave the object, so it must
        // come before the Canvas and any UI child.
        canvasObj.AddComponent<RectTransform>();
        Canvas canvas = Add<Canvas>(canvasObj);
        Add<GraphicRaycaster>(canvasObj);
        GameObject gameUI = Obj("GameUI", canvasObj);
        Text score = Label("Score", gameUI.transform, "0.0");
        Add<ScoreSystem>(score.gameObject, "firstColor", Color.white, "secondColor", Color.yellow);
        Button jump = ButtonObj("AutoJumpButton", gameUI.transform);
        Add<AutoJumpButton>(jump.gameObject, "text", Label("Cooldown", jump.transform));
        GameObject playCanvas = Obj("PlayCanvas", gameUI);
        GameObject pauseCanvas = Obj("PauseCanvas", canvasObj);
        // The pause canvas starts hidden. The pause and resume buttons get the same pauseCanvas
        // and playCanvas pair.
        pauseCanvas.SetActive(false);
        Add<PauseButton>(ButtonObj("PauseButton", playCanvas.transform).gameObject, "pauseCanvas", pauseCanvas, "playCanvas", playCanvas);
        Add<PauseButton>(ButtonObj("ResumeButton", pauseCanvas.transform).gameObject, "pauseCanvas", pauseCanvas, "playCanvas", playCanvas);
        GameObject badge = Obj("Badge", gameUI);
        GameObject star = Obj("Star", badge);
        Add<Badge>(badge, "obj", star);
        GameObject gears = Obj("GearCounter", gameUI);
        Add<CurrencyUpdater>(gears, "gearText", Label("Gears", gears.transform), "coinText", Label("Coins", gears.transform));
        Button missile = ButtonObj("MissileButton", gameUI.transform);
        Add<MissileButton>(missile.gameObject, "missile", MissilePrefab());
        Text countDown = Label("CountDown", canvasObj.transform);
        GameObject greyOut = Obj("GreyOut", canvasObj);

        // Three blank sprites, one per tip, in the order left, right, jump.
        Tips(canvasObj, Blank("left"), Blank("right"), Blank("jump"));

        GameObject scoreScreen = Obj("ScoreScreen", canvasObj);
        // The score screen, high score, rating screen and character camera all start inactive, and
        // CalculateScoreMenu holds references to each.
        scoreScreen.SetActive(false);
        Text distance = Label("Distance", scoreScreen.transform);
        Add<CalculateScore>(distance.gameObject);
        GameObject highScore = Obj("HighScore", scoreScreen);
        highScore.SetActive(false);
        GameObject rating = Obj("RatingScreen", canvasObj);
        rating.SetActive(false);
        GameObject characterCamera = Obj("CharacterCamera", scoreScreen);
        characterCamera.SetActive(false);
        Add<CalculateScoreMenu>(scoreScreen, "scores", new[] { distance.rectTransform, Label("Best", scoreScreen.transform, "Best").rectTransform },
            "highScore", highScore, "ratingScreen", rating, "characterCamera", characterCamera);

        // The world: everything that moves with the road lives under the generator.
        GameObject world = Obj("World");
        // NewPauseManager sits on the world root and takes the countdown text and grey-out made
        // with the HUD, so the HUD has to be built first.
        Add<NewPauseManager>(world, "countDownText", countDown, "greyOut", greyOut);
        GameObject generator = Obj("Generator", world);
        // chunkLength 30 equals the length of the road box built in Chunk.
        Add<Generator>(generator, "chunkLength", 30f, "biomes", RoadChunks());
        Add<ResetObjectPositions>(generator);
        Add<PowerupTimer>(generator);
        Roadside(generator.transform);
        GameObject coins = Obj("Coins", generator);
        // The coin controller shares the CurrencyUpdater that the HUD's gear counter carries.
        Add<CoinController>(coins, "currencyUpdater", gears.GetComponent<CurrencyUpdater>());
        Add<CitizenController>(Obj("Citizens", generator), "citizenPrefabs", new[] { CitizenPrefab() }, "population", 3);
        // A Taxi copy is placed in the rightmost lane (x 5.25) at z 12. It is reparented under the
        // generator with worldPositionStays true, so it keeps that world position and moves with
        // the world when it is recentred. isStartCar marks it apart from spawned traffic.
        GameObject startCar = Object.Instantiate(traffic[0], new Vector3(Lanes[3], 0, 12), Quaternion.identity);
        startCar.transform.SetParent(generator.transform, true);
        startCar.GetComponent<CarMovement>().isStartCar = true;

        GameObject player = Obj("PlayerCharacter");
        GameObject model = Obj("Model", player);
        Add<Animator>(model);
        Add<ComboController>(player);
        Add<SphereCollider>(player, "radius", 0.5f, "isTrigger", true);
        // The score screen passed as calculateScoreMenu is whatever UnlockScreens returns for it.
        // jumpTimerSpeed is 2.
        Add<Character>(player, "canvas", canvas, "jumpTimerSpeed", 2f, "gameCanvas", gameUI, "livesDialog", LivesDialog(),
            "calculateScoreMenu", UnlockScreens(canvasObj.transform, scoreScreen), "impactDead", Clips("dead"), "impactRoof", Clips("roof"), "jumpingSound", Clips("jump"));

        // The camera moves with the world when it is recentred; CameraFollower sets its world position.
        GameObject cam = Obj("Main Camera", generator, "MainCamera");
        Add<Camera>(cam, "fieldOfView", 60f);
        Add<CameraFollower>(cam);
        Add<CameraShake>(cam);
        // The platform hook and Fade run before CreateCharacter and Wake, so their roots wake
        // together with the rest.
        MainScenePlatform(canvasObj.transform);
        Fade();
        // cars lists six prefabs in this order: taxi, van, sedan, police, swat and the playable
        // Hippie_Brown.
        Add<CreateCharacter>(cam, "cars", new[] { traffic[0], traffic[1], traffic[2], police, swat, playable }, "playerCharacter", player.GetComponent<Character>(), "generator", generator.transform);
        // Wake turns on every root built above at once, so it stays the last step.
        Wake();
    }

    /// <summary>The tips popup: the tip pops in as it opens; the dismiss button shows once the tips may be closed.</summary>
    static GameObject Tips(GameObject canvas, params Sprite[] sprites)
    {
        GameObject tips = Obj("Tutorial", canvas);
        GameObject dismiss = ButtonObj("DismissButton", tips.transform).gameObject;
        // The dismiss button starts hidden.
        dismiss.SetActive(false);
        GameObject tip = Obj("Tip", tips);
        // The tip needs its RectTransform before the Image is added.
        tip.AddComponent<RectTransform>();
        // Add returns the component, so the Image and AnimationPopin are created inline and passed
        // straight to Tutorial. AnimationPopin is given only the tip's RectTransform.
        Add<Tutorial>(tips, "img", Add<Image>(tip), "tips", sprites, "DismissButton", dismiss, "regular", Obj("Regular", tips),
            "animationPopin", Add<AnimationPopin>(tips, "objects", new[] { tip.GetComponent<RectTransform>() }));
        return tips;
    }

    static GameObject LivesDialog()
    {
        // Built as a prefab, so it never enters roots and Wake does not activate it. Its children
        // are parented to it and stay out of roots as well.
        GameObject dialog = Prefab("LivesDialog");
        dialog.AddComponent<RectTransform>();
        GameObject panel = Obj("Panel", dialog);
        // Each LivesDialog call gets its own shop prefab.
        LivesOnDeath lives = Add<LivesOnDeath>(panel, "shop", ShopPrefab());
        Add<ScalingHeart>(Obj("Heart", panel), "ScaleAdditive", 0.5f, "livesOnDeath", lives);
        Label("Title", panel.transform, "Continue?");
        // The three buttons call LivesOnDeath's Continue, ContinueWithAd and Decline. The continue
        // label shows Character.baseContinueCost followed by "gears".
        Wired("ContinueButton", panel.transform, lives.Continue, Character.baseContinueCost + " gears");
        Wired("AdButton", panel.transform, lives.ContinueWithAd, "Watch an ad");
        Wired("DeclineButton", panel.transform, lives.Decline, "No thanks");
        return dialog;
    }

    /// <summary>The shop that the lives dialog and the funds dialogs open: the gear packs and a close button.</summary>
    static GameObject ShopPrefab()
    {
        GameObject shop = Prefab("Shop");
        Add<ShopCallbacker>(shop);
        GearPacks(shop.transform);
        Button close = ButtonObj("CloseShop", shop.transform);
        // OnClickDestroy gets the shop as objectToDestroy, and its Onclick becomes the close
        // button's listener, so a click destroys this shop.
        close.onClick.AddListener(Add<OnClickDestroy>(close.gameObject, "objectToDestroy", shop).Onclick);
        return shop;
    }

    /// <summary>A button wired as the editor wires it: a click calls the method; its text says what it does.</summary>
    static void Wired(string name, Transform parent, UnityEngine.Events.UnityAction call, string text)
    {
        Button button = ButtonObj(name, parent);
        button.onClick.AddListener(call);
        // The label becomes the button's child, added after the listener.
        Label("Text", button.transform, text);
    }

    static GameObject MissilePrefab()
    {
        GameObject missile = Prefab("Missile");
        Add<SphereCollider>(missile, "radius", 0.5f);
        // The missile has no gravity. The explosion is an Effect prefab with ShakeScreenOnSpawn,
        // and Add's return value is turned back into its GameObject.
        Add<Rigidbody>(missile, "useGravity", false);
        Add<Missile>(missile, "acceleration", 40f, "explosionPrefab", Add<ShakeScreenOnSpawn>(Effect("Explosion")).gameObject);
        return missile;
    }

    static GameObject CitizenPrefab()
    {
        GameObject citizen = Prefab("Citizen");
        // The trigger is 1.8 tall and centred at 0.9, so it stands on y 0. Both the citizen and
        // its Bones child get kinematic rigidbodies, so physics forces do not move them.
        Box(citizen, new Vector3(0, 0.9f, 0), new Vector3(0.6f, 1.8f, 0.6f), true);
        Add<Animator>(citizen);
        Add<Rigidbody>(citizen, "isKinematic", true);
        Add<WalkRootMotion>(citizen);
        GameObject bones = Obj("Bones", citizen);
        Add<Rigidbody>(bones, "isKinematic", true);
        Add<Citizen>(citizen, "bones", bones, "hitSounds", Clips("hit"));
        return citizen;
    }
}
