/*
 * Plays MainScene runs through Play's scripted commands and checks pickups: coins and gears
 * dropped by traffic, timed powerups, nitro, repair, shield, magnet, rockets and the gas station.
 * Drive starts a run with GodMode set, dismisses the tutorial and waits until the run is under
 * way. Tests then move the player's car, or spawn objects near it, and wait for the collisions to
 * play out. Count takes the clips played on SFXPlayer's AudioSource as the record of pickups.
 * CarAhead and Place work relative to the player's current car.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PickupTests
{
    /// <summary>
    /// Looked up on every access, so after a jump onto another car it returns the boarded car,
    /// which the gold test relies on.
    /// </summary>
    static CarMovement Player { get { return Character.instance.currentCarMovement; } }

    static void Drive()
    {
        Play.Start("MainScene", () => PlayerPrefs.SetInt("GodMode", 1));
        Play.Do("click Tutorial DismissClick");
        Play.Do("wait 3.1");
    }

    /// <summary>How often a sound was played through SFXPlayer.</summary>
    static int Count(string sound)
    {
        GameObject sfx = Commands.Find("SFXPlayer");
        // Before SFXPlayer exists no sound can have played, so that case counts as 0.
        return sfx == null ? 0 : sfx.GetComponent<AudioSource>().playedClips.Count(c => c.name == sound);
    }

    /// <summary>A live traffic car ahead, driving the player's way.</summary>
    static CarMovement CarAhead()
    {
        // Skips the start car and anything within 15 units ahead, and keeps only cars whose
        // forward has a positive z, that is, cars heading the player's way. First throws if no
        // such car exists, which fails the test.
        return Object.FindObjectsOfType<AICarBase>().Select(a => a.GetComponent<CarMovement>())
            .Where(c => !c.isStartCar && c.transform.position.z > Player.transform.position.z + 15 && c.transform.forward.z > 0)
            .OrderBy(c => c.transform.position.z).First();
    }

    /// <summary>A powerup as a spawner places it, in the player's lane ahead of the car.</summary>
    static GameObject Place(string kind, float ahead = 8)
    {
        // The clone is parented under ResetObjectPositions, where the spawned powerups are found
        // in later tests.
        GameObject prefab = PrefabPool.powerups.First(p => p.name == kind);
        GameObject placed = Object.Instantiate(prefab, Player.transform.position + Vector3.forward * ahead, Quaternion.identity);
        placed.transform.parent = ResetObjectPositions.instance.transform;
        return placed;
    }

    [Fact]
    public void TrafficDropsCoinsAndGearsThatOnlyThePlayersCowCatcherCounts()
    {
        Drive();
        Assert.Null(Player.GetComponent<CoinSpawner>());
        CarMovement ai = CarAhead();
        // A gearChance of 0.5 lets the three-second wait collect both coins and gears.
        Scenes.Set(ai.GetComponent<CoinSpawner>(), "gearChance", 0.5f);
        // Placing the player 15 units behind the car puts its cow catcher in the path of what the
        // car drops.
        Player.transform.position = ai.transform.position - new Vector3(0, 0, 15);
        Play.Do("wait 3");

        int gears = Count("Gear");
        Assert.True(gears > 0 && Count("Coin") > 0);
        Assert.Equal(gears, Upgrades.instance.gears);
        // Every gear sound matches one credited gear, in the HUD and in the achievement. The coins
        // heard during the run leave Upgrades.coins at 0.
        Assert.Equal(0, Upgrades.instance.coins);
        Assert.Equal(gears.ToString(), Play.Find<UnityEngine.UI.Text>("Gears").text);
        Assert.Equal(gears, PlayerPrefs.GetInt("AchievementGearsOfCar"));
        Assert.Contains(Object.FindObjectsOfType<ParticleSystem>(), p => p.name == "GearEffect(Clone)");
    }

    [Fact]
    public void GoldDoublesGearsOtherCatchersOnlyRecycleAndBoardedOrMenuCarsDropNothing()
    {
        // The gold character collects a gear worth 2, while the achievement still counts 1.
        Play.Start("MainScene", () => SecurePlayerPrefs.SetString("Character", "Pimp_Gold"));
        Play.Do("click Tutorial DismissClick");
        Play.Do("wait 3.1");
        CoinController coins = Object.FindObjectOfType<CoinController>();
        coins.Spawn(PrefabPool.gear, Player.transform.position + new Vector3(0, 0, 4));
        Play.Do("wait 1");
        Assert.Equal(2, Upgrades.instance.gears);
        Assert.Equal(1, PlayerPrefs.GetInt("AchievementGearsOfCar"));

        // A traffic car's cow catcher: the effect is left where the gear was, which counts nothing.
        Vector3 spot = CarAhead().transform.position + new Vector3(0, 0, 4);
        coins.Spawn(PrefabPool.gear, spot);
        // The spot is converted into the local space of CoinController's parent, because it is
        // compared with the effect's localPosition.
        spot = coins.transform.parent.InverseTransformPoint(spot);
        Play.Do("wait 0.5");
        Assert.Equal(2, Upgrades.instance.gears);
        // Count is still 1, from the player's gear, so the traffic car's catch played no sound.
        Assert.Equal(1, Count("Gear"));
        Assert.Contains(Object.FindObjectsOfType<ParticleSystem>(), p => p.name == "GearEffect(Clone)" && Mathf.Abs(p.transform.localPosition.z - spot.z) < 0.1f);

        // Behind the camera a coin is recycled and handed out again.
        GameObject behind = coins.Spawn(PrefabPool.coin, Camera.main.transform.position - new Vector3(0, 0, 5));
        // One 0.02 s step is enough to deactivate a coin behind the camera. The next Spawn then
        // hands back that same object, 60 units ahead.
        Play.Do("wait 0.02");
        Assert.False(behind.activeSelf);
        Assert.Same(behind, coins.Spawn(PrefabPool.coin, Player.transform.position + new Vector3(0, 0, 60)));

        // A boarded car stops dropping, and menu traffic never carries a spawner.
        Player.transform.position = CarAhead().transform.position - new Vector3(0, 0, 8);
        // The auto jump from 8 units behind boards the traffic car, so Player now returns it, and
        // boarding must have switched off its CoinSpawner.
        Play.Do("click AutoJumpButton OnClick");
        Play.Do("wait 1");
        Assert.False(Player.GetComponent<CoinSpawner>().enabled);
        Assert.False((bool)Play.Get(Player.GetComponent<CoinSpawner>(), "spawn"));
        // A new menu has traffic after 3 s but no CoinSpawner anywhere, so menu cars are spawned
        // without one.
        Play.Start("MainMenu");
        Play.Do("wait 3");
        Assert.NotEmpty(Object.FindObjectsOfType<AICarBase>());
        Assert.Empty(Object.FindObjectsOfType<CoinSpawner>());
    }

    [Fact]
    public void SpawnersPlaceTimedPowerupsOfEveryKindAndThePlayerPicksOneUp()
    {
        Drive();
        GameObject powerup = null;
        // Waits up to 35 s for a spawner to place a powerup, recognised by its ExtendedAudioSource
        // under ResetObjectPositions.
        for (int i = 0; i < 35 && powerup == null; i++)
        {
            Play.Do("wait 1");
            powerup = ResetObjectPositions.instance.GetComponentsInChildren<ExtendedAudioSource>().Select(e => e.gameObject).FirstOrDefault();
        }
        Assert.NotNull(powerup);
        Assert.False(PowerupTimer.canSpawn);
        // Clone names are the prefab name plus "(Clone)", and a pickup plays a clip named after
        // its kind.
        string kind = powerup.name.Replace("(Clone)", "");
        Player.transform.position = powerup.transform.position - new Vector3(0, 0, 8);
        Play.Do("wait 1.5");
        // Unity's == reports a destroyed object as null, so this checks that the pickup was taken.
        Assert.True(powerup == null);
        Assert.Equal(1, Count(kind));

        // Every kind, the last one too, can be placed.
        var kinds = new System.Collections.Generic.HashSet<string>();
        // Forces extra spawns by reopening the timer: up to 30 rounds, each waiting up to 10 s in
        // 0.2 s steps for canSpawn to drop, until 5 distinct clone names have been seen.
        for (int i = 0; i < 30 && kinds.Count < 5; i++)
        {
            PowerupTimer.canSpawn = true;
            for (int j = 0; j < 50 && PowerupTimer.canSpawn; j++) Play.Do("wait 0.2");
            foreach (ExtendedAudioSource e in ResetObjectPositions.instance.GetComponentsInChildren<ExtendedAudioSource>()) kinds.Add(e.name);
        }
        Assert.Contains("RocketPickup(Clone)", kinds);
    }

    [Fact]
    public void NitroBoostsForFourSecondsIsRefreshedByASecondPickupAndWaitsForTheCarToStraighten()
    {
        Drive();
        // Chasing is set first so that the nitro pickup can be seen calling the police off.
        AICarPolice.chasing = true;
        Place("Nitro", 5);
        Play.Do("wait 1");
        Assert.Equal(4f, (float)Play.Get(Player, "nitro"));
        Assert.Equal(float.PositiveInfinity, Player.GetComponent<CarHealth>().carHealth);
        Assert.False(AICarPolice.chasing);
        Assert.True(Camera.main.fieldOfView > 65);
        // 3.5 s after the first pickup, a second one reads 4 again. Without a refresh the first
        // boost would be nearly spent, so the timer is reset, not extended.
        Play.Do("wait 2.5");
        Place("Nitro", 8);
        Play.Do("wait 1.5");
        Assert.Equal(4f, (float)Play.Get(Player, "nitro"));
        // Four more seconds end the boost: health is back to 100 and the field of view back to 60,
        // within one decimal place.
        Play.Do("wait 4");
        Assert.Equal(0f, (float)Play.Get(Player, "nitro"));
        Assert.Equal(100f, Player.GetComponent<CarHealth>().carHealth);
        Assert.Equal(60f, Camera.main.fieldOfView, 1);
        Assert.Equal(2, Count("Nitro"));

        // While the car is rotating, a nitro pickup does not start a boost; the boost begins
        // within a second of rotating clearing.
        Player.rotating = true;
        Place("Nitro", 8);
        Play.Do("wait 1.5");
        Assert.Equal(0f, (float)Play.Get(Player, "nitro"));
        Player.rotating = false;
        Play.Do("wait 1");
        Assert.Equal(4f, (float)Play.Get(Player, "nitro"));
    }

    [Fact]
    public void RepairShieldAndMagnetServeOnlyThePlayersCar()
    {
        Drive();
        CarHealth health = Player.GetComponent<CarHealth>();
        // Repair lifts 30 to 100. Shield then gives infinite health that has run out less than 6 s
        // later.
        health.carHealth = 30;
        Place("Repair", 5);
        Play.Do("wait 1");
        Assert.Equal(100f, health.carHealth);
        Place("Shield", 8);
        Play.Do("wait 1");
        Assert.Equal(float.PositiveInfinity, health.carHealth);
        Play.Do("wait 5");
        Assert.Equal(100f, health.carHealth);

        Place("Magnet", 8);
        Play.Do("wait 1");
        int coins = Count("Coin");
        // A coin 6 units to the side, off the car's path, is still collected while the magnet is
        // active.
        Object.FindObjectOfType<CoinController>().Spawn(PrefabPool.coin, Player.transform.position + new Vector3(6, 0, 8));
        Play.Do("wait 0.5");
        Assert.True(Count("Coin") > coins);

        // A powerup left in front of a traffic car survives, and each kind's sound played exactly
        // once, all from the player.
        GameObject left = Object.Instantiate(PrefabPool.powerups[0], CarAhead().transform.position + new Vector3(0, 0, 6), Quaternion.identity);
        Play.Do("wait 1");
        Assert.True(left != null);
        Assert.Equal(new[] { 1, 1, 1 }, new[] { Count("Repair"), Count("Shield"), Count("Magnet") });
    }

    [Fact]
    public void ARocketPickupArmsOneMissileThatExplodesTheCarItHitsOrPushesWhatIsNear()
    {
        Drive();
        Place("RocketPickup", 5);
        Play.Do("wait 1");
        // A pickup shows the missile button, and firing hides it again, so one pickup arms one
        // missile.
        Assert.True(MissileButton.instance.gameObject.activeSelf);
        CarMovement target = CarAhead();
        Player.transform.position = target.transform.position - new Vector3(0, 0, 12);
        Play.Do("click MissileButton OnClick");
        Assert.False(MissileButton.instance.gameObject.activeSelf);
        Missile missile = Object.FindObjectOfType<Missile>();
        Assert.True(missile.transform.position.z > Player.transform.position.z + 4);
        Play.Do("wait 2");
        Assert.True(missile == null);
        // A missile hit leaves the target with health -1 and isDead set.
        Assert.Equal(-1f, target.GetComponent<CarHealth>().carHealth);
        Assert.True(target.isDead);

        // Into the gas station: no car to blow up, so the blast pushes the car beside it.
        Transform root = ResetObjectPositions.instance.transform;
        Place("RocketPickup", 5);
        Play.Do("wait 1");
        CarMovement near = CarAhead();
        // Positions are given in ResetObjectPositions' local space, so they are fixed relative to
        // the gas station whatever the root's offset.
        Player.transform.position = root.TransformPoint(new Vector3(11.5f, 0, 214));
        near.transform.position = root.TransformPoint(new Vector3(5.25f, 0, 236));
        Play.Do("click MissileButton OnClick");
        // Polls every 0.05 s, for up to 1.5 s, until the explosion appears.
        for (int i = 0; i < 30 && Commands.Find("Explosion(Clone)") == null; i++) Play.Do("wait 0.05");
        GameObject blast = Commands.Find("Explosion(Clone)");
        // The pushed car is tagged NoDamage with mass 10, the camera shakes, and the pickup sound
        // has played twice, once for each rocket.
        Assert.Equal("NoDamage", near.tag);
        Assert.Equal(10f, near.GetComponent<Rigidbody>().mass);
        Assert.True((float)Play.Get(Camera.main.GetComponent<CameraShake>(), "intensity") > 0);
        Assert.Equal(2, Count("RocketPickup"));
        // The blast object lasts between 9.8 and 10.1 s after it was first found.
        Play.Do("wait 9.8");
        Assert.True(blast != null);
        Play.Do("wait 0.3");
        Assert.True(blast == null);
    }

    [Fact]
    public void SteeringIntoTheGasStationTakesTheFuelThenExplodesItAndKillsThePlayer()
    {
        Play.Start("MainScene");
        // The wreck is found before the run starts, under ResetObjectPositions; the station's
        // explosion must destroy it.
        RigidbodyDespawner wreck = Object.FindObjectOfType<RigidbodyDespawner>();
        Assert.Same(ResetObjectPositions.instance.transform, wreck.transform.parent);
        Play.Do("click Tutorial DismissClick");
        Play.Do("wait 3.1");
        Transform car = Player.transform;
        // Local z 200 puts the car before the station. Tilting 0.5 steers into it, polled for up
        // to 6 s until the station explodes.
        car.localPosition = new Vector3(0, 0, 200);
        GasStation station = Play.Find<GasStation>("GasStation");
        Play.Do("tilt 0.5");
        for (int i = 0; i < 60 && !station.exploded; i++) Play.Do("wait 0.1");
        Assert.True(wreck == null);
        // The FuelAdder is gone, so the fuel was taken on the way in.
        Assert.Null(Commands.Find("FuelAdder"));
        Assert.Equal("Burnt", station.GetComponent<MeshRenderer>().sharedMaterial.name);
        Assert.Equal(-1f, car.GetComponent<CarHealth>().carHealth);
        Assert.True(Character.instance.isDead);
        Assert.True((float)Play.Get(Camera.main.GetComponent<CameraShake>(), "intensity") > 0);
        Assert.NotNull(car.Find("Smoke(Clone)"));
        Assert.NotNull(car.Find("Fire(Clone)"));

        GameObject blast = Commands.Find("GasExplosion(Clone)");
        // 10 units behind the camera, the dead car still exists 2.8 s later, and the blast goes
        // between 2.8 and 3.2 s.
        car.position = Camera.main.transform.position - new Vector3(0, 0, 10);
        Play.Do("wait 2.8");
        Assert.True(blast != null && car != null);
        Play.Do("wait 0.4");
        Assert.True(blast == null);
    }

    [Fact]
    public void KillZoneRestrictionAndACowCatcherHitOnTheStationThenSmokeDriftsAndTheWreckGoes()
    {
        Drive();
        Transform root = ResetObjectPositions.instance.transform;
        Player.transform.localPosition = new Vector3(0, 0, 190);
        Play.Do("wait 1");
        // Needs at least three traffic cars past the player; the indexing throws otherwise.
        CarMovement[] cars = Object.FindObjectsOfType<AICarBase>().Select(x => x.GetComponent<CarMovement>()).Where(x => x.transform.position.z > Player.transform.position.z).ToArray();
        CarMovement a = cars[0], b = cars[1], c = cars[2];
        CarHealth health = a.GetComponent<CarHealth>();
        // At local x -12, z 260 the CarMovement is destroyed within 0.1 s. Its CarHealth stays
        // with health 1 and gains a DestroyWhenOffscreen.
        a.transform.position = root.TransformPoint(new Vector3(-12, 0, 260));
        Play.Do("wait 0.1");
        Assert.True(a == null);
        Assert.Equal(1f, health.carHealth);
        Assert.NotNull(health.GetComponent<DestroyWhenOffscreen>());

        // At x -10, z 220 the car is pulled back to x 0, to the nearest whole unit, within 0.05 s.
        b.transform.position = root.TransformPoint(new Vector3(-10, 0, 220));
        Play.Do("wait 0.05");
        Assert.Equal(0f, b.transform.position.x, 0);

        // c is stopped and its cow catcher made solid, so that placing it at x 13, z 229.5 is a
        // collision with the station, which sets its health to -1.
        c.enabled = false;
        c.transform.rotation = Quaternion.identity;
        c.GetComponent<Rigidbody>().velocity = Vector3.zero;
        c.transform.Find("CowCatcher").GetComponent<BoxCollider>().isTrigger = false;
        c.transform.position = root.TransformPoint(new Vector3(13, 0, 229.5f));
        health = c.GetComponent<CarHealth>();
        Play.Do("wait 0.1");
        Assert.Equal(-1f, health.carHealth);

        ParticleSystem smoke = health.transform.Find("Smoke(Clone)").GetComponent<ParticleSystem>();
        // Three blank particles are injected. After 2 s the last one's velocity follows
        // ParticleManager's worldVelocity: x kept, y plus 3, z times -0.2. For example, (0, 0,
        // -20) gives (0, 3, 4).
        smoke.SetParticles(new ParticleSystem.Particle[3], 3);
        Play.Do("wait 2");
        Vector3 world = ParticleManager.instance.worldVelocity;
        var particles = new ParticleSystem.Particle[3];
        smoke.GetParticles(particles);
        Assert.NotEqual(Vector3.zero, world);
        Assert.Equal(new Vector3(world.x, world.y + 3, -world.z * 0.2f), particles[2].velocity);
        // By now the smoke still renders while the fire's renderer is off.
        Assert.True(smoke.GetComponent<ParticleSystemRenderer>().enabled);
        Assert.False(health.transform.Find("Fire(Clone)").GetComponent<ParticleSystemRenderer>().enabled);
        // Moved 5 units behind the camera, the wreck is destroyed within 0.05 s.
        health.transform.position = Camera.main.transform.position - new Vector3(0, 0, 5);
        Play.Do("wait 0.05");
        Assert.True(health == null);
    }
}
