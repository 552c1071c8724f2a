/*
 * Tests the world of a run: laid road chunks and biomes, car spawners, AI traffic, police chases
 * and pedestrians. Drive starts MainScene, dismisses the tutorial and drives for a given time.
 * Place instantiates a prefab at an absolute x and a z relative to the player's car, under the
 * Generator, so world recentring carries it along. Put places a traffic or police car and
 * optionally sets its lanes. Continued builds a prefs callback that fills ResetContainer as a
 * continue would. Private state is read through Play.Get and reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Obj = UnityEngine.Object;

/// <summary>The world of a run: the endless road, traffic, the police and pedestrians.</summary>
public class WorldTests
{
    /// <summary>
    /// Looked up on every use, so each freshly loaded scene gets its own Generator.
    /// </summary>
    static Generator Gen => Obj.FindObjectOfType<Generator>();
    static Transform Car => Character.instance.currentCarMovement.transform;

    static void Drive(float seconds = 3.2f, Action prefs = null)
    {
        Play.Start("MainScene", prefs);
        Play.Do("click Tutorial DismissClick");
        Play.Do("wait " + seconds);
    }

    /// <summary>A biome's chunk prefab, laid dz ahead of the player's car.</summary>
    static GameObject Chunk(BiomeType type) => ((Generator.BiomeChunks[])Play.Get(Gen, "biomes")).First(b => b.type == type).chunks[0];
    /// <summary>
    /// Lays the first chunk prefab of the given biome dz metres ahead of the player's car, at x 0.
    /// </summary>
    static GameObject Lay(BiomeType type, float dz) => Place(Chunk(type), 0, dz);

    static GameObject Place(GameObject prefab, float x, float dz, float yaw = 0)
    {
        // Only z follows the player's car, while x stays absolute, so lane positions like 1.75 are
        // exact.
        GameObject go = Obj.Instantiate(prefab, new Vector3(x, 0, Car.position.z + dz), Quaternion.Euler(0, yaw, 0));
        go.transform.parent = Gen.transform;
        return go;
    }

    /// <summary>A traffic car (or police car) with its lanes, the first one taken.</summary>
    static T Put<T>(float x, float dz, float yaw, params float[] lanes) where T : AICarBase
    {
        // Picks the first pooled car whose police component matches whether T is AICarPolice.
        GameObject prefab = PrefabPool.cars.First(c => (c.GetComponent<AICarPolice>() != null) == (typeof(T) == typeof(AICarPolice)));
        T ai = Place(prefab, x, dz, yaw).GetComponent<T>();
        // Index 0 makes the first listed lane the current one.
        if (lanes.Length > 0) ai.SetLanes(lanes.ToList(), 0);
        return ai;
    }

    static AICarBase[] AI => Obj.FindObjectsOfType<AICarBase>();
    static List<float> Lanes(AICarBase ai) => (List<float>)Play.Get(ai, "lanes");
    /// <summary>
    /// Counts plays of the named clip on the SFXPlayer, or gives 0 when the player is absent.
    /// </summary>
    static int Played(string clip) => Commands.Find("SFXPlayer")?.GetComponent<AudioSource>().playedClips.Count(c => c.name == clip) ?? 0;
    /// <summary>
    /// Ordering by instance ID lets two collections compare as sets regardless of their order.
    /// </summary>
    static IEnumerable<T> ById<T>(IEnumerable<T> items) where T : Obj => items.OrderBy(i => i.GetInstanceID());
    static int Progress(AchievementType type) => PlayerPrefs.GetInt("Achievement" + type);
    static Road[] Roads() => Gen.GetComponentsInChildren<Road>().OrderBy(r => r.transform.localPosition.z).ToArray();
    /// <summary>
    /// The spawn multiplier is private and static, so reflection reads it.
    /// </summary>
    static float Multiplier() => (float)typeof(CarSpawner).GetField("carSpawnMultiplier", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);

    [Fact]
    public void TheRoadIsLaidAheadAndEachPassedChunkAddsItsLengthToTheDistance()
    {
        Drive(12);
        Road[] roads = Roads();
        // The car's z in the Generator's frame, which recentring does not change.
        float carZ = Car.position.z - Gen.transform.position.z;
        Assert.Equal(BiomeType.CITY, roads[0].id);
        // The first chunk still present starts no more than 60 m, two 30 m chunk lengths, behind
        // the car.
        Assert.True(roads[0].transform.localPosition.z + 60 >= carZ, "chunks two lengths behind are removed");
        // The end of the road is the last chunk's start plus its 30 m length.
        Assert.Equal(Gen.transform.position.z + roads.Last().transform.localPosition.z + 30, Generator.getEndOfChunk(), 3);
        Assert.True(Generator.getEndOfChunk() >= Car.position.z + 120);
        // Distance counts only completed 30 m chunks, in km rounded to 0.1. For example, carZ 250
        // gives 8 chunks, 240 m, so 0.2.
        double km = Math.Round((int)(carZ / 30) * 30 / 1000d, 1);
        Assert.True(km > 0);
        Assert.Contains("distance=" + km.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture), Play.Do("wait 0.02"));
    }

    [Fact]
    public void BiomesLastTheirSizesAndLeadToTheirSuccessors()
    {
        Play.Start("MainScene");
        // Forty chunks ahead lay a stretch long enough to cross several biomes.
        Scenes.Set(Gen, "chunksAhead", 40);
        Play.Do("wait 0.02");
        BiomeType[] ids = Roads().Select(r => r.id).ToArray();
        Assert.Equal(BiomeType.CITY, ids[0]);
        // The loop walks runs of equal ids, with j the start of the next run. It stops when
        // FindIndex returns -1, so the last, possibly cut, run is never checked.
        for (int i = 0, j; (j = Array.FindIndex(ids, i, t => t != ids[i])) > 0; i = j)
        {
            // The Biome subclass is found by matching its upper-cased type name to the id.
            Biome biome = (Biome)Activator.CreateInstance(typeof(Biome).Assembly.GetTypes().First(t => t.Name.ToUpper() == ids[i].ToString()));
            // A run's length must fall within the biome's min and max sizes, each raised to at
            // least 1.
            Assert.InRange(j - i, Math.Max(1, biome.minBiomeSize), Math.Max(1, biome.maxBiomeSize));
            // The next run must be a biome the current one allows, with names parsed
            // case-insensitively.
            Assert.Contains(ids[j], biome.allowedBiomes.Select(n => Enum.Parse<BiomeType>(n, true)));
        }
        Assert.True(ids.Distinct().Count() >= 6);
    }

    /// <summary>What the lives dialog's continue leaves for the reloaded run: its car, speed, road and count.</summary>
    static Action Continued(BiomeType road) => () =>
    {
        // These statics are set in the prefs callback, before the run starts.
        ResetContainer.hasReset = true;
        ResetContainer.car = "Taxi";
        ResetContainer.power = 0.5f;
        ResetContainer.continueCount = 1;
        ResetContainer.roadID = road;
    };

    [Fact]
    public void AContinueResumesItsBiomeUnderTheCarAndCountsOnlyTheRoadDrivenFromThere()
    {
        Drive(0, Continued(BiomeType.PORT2SEA));
        float start = Car.position.z - Gen.transform.position.z;
        // A continue puts the car 50 m into the Generator's frame.
        Assert.Equal(50, start);
        // Chunks that end at or before the start point are skipped, leaving the chunk under the
        // car first.
        Road[] roads = Roads().SkipWhile(r => r.transform.localPosition.z + 30 <= start).ToArray();
        Assert.True(roads[0].transform.localPosition.z <= start);
        Assert.Equal(new[] { BiomeType.PORT2SEA, BiomeType.SEA }, roads.Take(2).Select(r => r.id));
        Assert.Equal(0, Progress(AchievementType.Lucky));
        // The loop drives until 31 m past the start. Only the 30 m chunk finished after the
        // continue counts toward Lucky, not the road before it.
        for (int i = 0; i < 100 && Car.position.z - Gen.transform.position.z < start + 31; i++) Play.Do("wait 0.1");
        Assert.Equal(30, Progress(AchievementType.Lucky));
    }

    [Fact]
    public void OneShotSpawnersPutCarsInTheirLanesOnceAndTheBucketHoldsTheLiveCars()
    {
        Drive();
        // Each spawner removes itself after spawning once.
        Assert.Empty(Obj.FindObjectsOfType<CarSpawner>());
        CarMovement[] cars = Obj.FindObjectsOfType<CarMovement>();
        Assert.Equal(ById(cars), ById(CarBucket.instance.allCars));
        foreach (AICarBase ai in AI.Where(a => !a.GetComponent<CarMovement>().isStartCar))
        {
            bool oncoming = ai.transform.position.x < 0;
            // Cars left of centre get the oncoming lanes -5.25 and -1.75 and face -z. Those on the
            // right get 1.75 and 5.25.
            Assert.Equal(oncoming ? new[] { -5.25f, -1.75f } : new[] { 1.75f, 5.25f }, Lanes(ai));
            Assert.Equal(oncoming, ai.transform.forward.z < 0);
        }
    }

    [Fact]
    public void BurstsAreThrottledACarInTheTriggerHoldsASpawnerAndAfterAContinueCarsComeBeyondTheFog()
    {
        Play.Start("MainScene");
        // Spawns are compared against twice the number of chunks, and the player's own start car
        // is excluded from the count.
        int tried = 2 * Roads().Length, spawned = AI.Length - 1;
        Assert.InRange(spawned, 1, tried - 1);
        // Each spawn adds 0.1 to the multiplier, so 7 spawns give 1.7. It is back at 1 within 1.1
        // s.
        Assert.Equal(1 + 0.1f * spawned, Multiplier(), 3);
        Play.Do("wait 1.1");
        Assert.Equal(1f, Multiplier(), 3);

        Play.Do("click Tutorial DismissClick");
        Play.Do("wait 3.2");
        // A COUNTRY chunk is laid 40 m ahead, giving two spawners to test.
        CarSpawner[] spawners = Lay(BiomeType.COUNTRY, 40).GetComponentsInChildren<CarSpawner>();
        // A disabled car parked on the first spawner keeps it from firing, while the second spawns
        // and goes away. Moving the car 10 m aside lets the first one fire too.
        AICarBase parked = Place(PrefabPool.cars[0], spawners[0].transform.position.x, spawners[0].transform.position.z - Car.position.z).GetComponent<AICarBase>();
        parked.GetComponent<CarMovement>().enabled = false;
        Play.Do("wait 1");
        Assert.True(spawners[0] != null && spawners[1] == null);
        parked.transform.position += Vector3.right * 10;
        Play.Do("wait 0.1");
        Assert.True(spawners[0] == null);

        Drive(0.1f, Continued(BiomeType.CITY));
        AICarBase[] traffic = AI.Where(a => !a.GetComponent<CarMovement>().isStartCar).ToArray();
        Assert.NotEmpty(traffic);
        // After a continue, the spawned traffic starts no closer than 5 m short of the fog end.
        Assert.All(traffic, a => Assert.True(a.transform.position.z > Camera.main.transform.position.z + RenderSettings.fogEndDistance - 5));
        Assert.Empty(Obj.FindObjectsOfType<CarSpawner>());
    }

    [Fact]
    public void TheSwatCarReplacesASpawnInARunButNeverInTheMenuWhereSpawnersKeepSpawning()
    {
        Drive(4.5f);
        // The probability is forced so the new chunk's spawn becomes the SWAT car. After that
        // spawn, the probability is 50.
        PrefabPool.swatCarProbability = 99.99f;
        Lay(BiomeType.COUNTRY, 40);
        Play.Do("wait 0.1");
        Assert.NotNull(Commands.Find(PrefabPool.swatCar.name + "(Clone)"));
        Assert.Equal(50, PrefabPool.swatCarProbability);

        Play.Start("MainMenu");
        PrefabPool.swatCarProbability = 99.99f;
        var seen = new HashSet<AICarBase>();
        // Cars are gathered over eight seconds. There are more than twice as many as there are
        // spawners, so spawners keep firing in the menu, and none of them is the SWAT car.
        for (int i = 0; i < 8; i++, Play.Do("wait 1")) seen.UnionWith(AI);
        Assert.True(seen.Count > Obj.FindObjectsOfType<CarSpawner>().Length * 2);
        Assert.DoesNotContain(seen, a => a.name == PrefabPool.swatCar.name + "(Clone)");
    }

    [Fact]
    public void AICarsHonkOnceChangeLaneOrBrakeTakeWaypointLanesAndAreCulled()
    {
        Drive();
        // All traffic is cleared so only the placed cars can honk or block.
        foreach (AICarBase ai in AI) Obj.Destroy(ai.gameObject);
        // A car 40 m behind with lanes 0 and 3.5 closes in, honks once and moves to lane index 1.
        AICarBase changer = Put<AICarBase>(0, -40, 0, 0, 3.5f);
        Play.Do("wait 3");
        Assert.Equal(1, Played("honk"));
        Assert.Equal(1, Play.Get(changer, "currentLane"));
        Obj.Destroy(changer.gameObject);
        // A car 20 m behind with no lanes to change into must brake (throttle 0 or below) and keep
        // more than 4.5 m back. It honks a second time.
        AICarBase braker = Put<AICarBase>(0, -20, 0);
        float least = 1;
        for (int i = 0; i < 30; i++, Play.Do("wait 0.1"))
        {
            least = Math.Min(least, braker.GetComponent<CarMovement>().throttle);
            Assert.True(Car.position.z - braker.transform.position.z > 4.5f);
        }
        Assert.True(least <= 0);
        Assert.Equal(2, Played("honk"));

        // Entering the CITY2SEA chunk cuts the merger's lanes down to the waypoint's single lane
        // at 1.75.
        Lay(BiomeType.CITY2SEA, 40);
        AICarBase merger = Put<AICarBase>(5.25f, 53, 0);
        merger.SetLanes(new List<float> { 1.75f, 5.25f }, 1);
        // Cars 70 m behind or 10 m past the end of the road are culled and removed from the
        // bucket.
        AICarBase behind = Put<AICarBase>(0, -70, 0), beyond = Put<AICarBase>(0, Generator.getEndOfChunk() - Car.position.z + 10, 0);
        Play.Do("wait 1");
        Assert.Equal(new[] { 1.75f }, Lanes(merger));
        Assert.True(behind == null && beyond == null);
        Assert.DoesNotContain(CarBucket.instance.allCars, c => c == null);
    }

    [Fact]
    public void TouchingAPoliceCarStartsTheChaseWithSirensMorePowerAndTheBadge()
    {
        Drive();
        Assert.Null(Commands.Find("Star"));
        // A police car placed 4.4 m ahead in the player's lane is touched almost at once.
        AICarPolice police = Put<AICarPolice>(0, 4.4f, 0, 0f);
        Assert.Contains("chasing=True", Play.Do("wait 0.3"));
        // The chasing police car gets the player's power plus 0.6.
        Assert.Equal(Character.instance.currentCarMovement.power + 0.6f, police.GetComponent<CarMovement>().power, 2);
        Assert.Equal("Sirens", police.GetComponentInChildren<MeshRenderer>().sharedMaterial.name);
        Assert.True(police.GetComponent<AudioSource>().isPlaying);
        Assert.NotNull(Commands.Find("Star"));
        // Once a chase starts, the SWAT car can appear.
        Assert.True(PrefabPool.swatCarProbability > 0);
    }

    [Fact]
    public void ThePortGateStartsTheChasePoliceTurnToRamDropOutFarAwayAndBoardingEndsThePursuit()
    {
        Drive();
        // Tilting right carries the car past x 7 into the port gate of the CITY2PORT chunk, which
        // starts the chase.
        Lay(BiomeType.CITY2PORT, 10);
        Play.Do("tilt 0.6");
        for (int i = 0; i < 40 && !AICarPolice.chasing; i++) Play.Do("wait 0.1");
        Assert.True(Car.position.x > 7);
        Assert.True(AICarPolice.chasing);
        Play.Do("tilt 0");
        // An oncoming police car 25 m behind turns round to ram, heading +z in a right-hand lane
        // and playing its "Rotate" animation.
        AICarPolice rammer = Put<AICarPolice>(-1.75f, -25, 180, -5.25f, -1.75f);
        AICarPolice boarded = Put<AICarPolice>(Car.position.x, 10, 0);
        Play.Do("wait 0.3");
        Assert.True(rammer.transform.forward.z > 0 && Lanes(rammer).Max() > 0);
        Assert.True(rammer.GetComponent<Animator>().GetBool("Rotate"));
        Assert.Equal("Sirens", boarded.GetComponentInChildren<MeshRenderer>().sharedMaterial.name);
        // A police car 110 m behind drops out of the pursuit, so its isInPursuit flag is on for
        // only 1 to 4 of 12 short steps.
        AICarPolice far = Put<AICarPolice>(1.75f, -110, 0);
        int sirens = 0;
        for (int i = 0; i < 12; i++, Play.Do("wait 0.01")) sirens += (bool)Play.Get(far, "isInPursuit") ? 1 : 0;
        Assert.InRange(sirens, 1, 4);
        // Boarding a police car ends the chase and switches its sirens, sound and police flag off.
        Play.Do("click AutoJumpButton OnClick");
        Play.Do("wait 3");
        Assert.Equal(boarded.gameObject, Character.instance.currentCarMovement.gameObject);
        Assert.False(AICarPolice.chasing);
        Assert.Equal("NoSirens", boarded.GetComponentInChildren<MeshRenderer>().sharedMaterial.name);
        Assert.False(boarded.GetComponent<AudioSource>().isPlaying || boarded.GetComponent<CarHealth>().isPolice);
    }

    static CitizenController Citizens => Obj.FindObjectOfType<CitizenController>();

    [Fact]
    public void WalkersComeFromThePoolAtWaypointsWalkTurnAndGoBackOnceBehindTheCamera()
    {
        Drive();
        CitizenWaypoint[] waypoints = Obj.FindObjectsOfType<CitizenWaypoint>();
        // The controller holds the scene's citizen waypoints, with its null slots skipped.
        Assert.Equal(ById(waypoints), ById(((CitizenWaypoint[])Play.Get(Citizens, "waypoints")).Where(w => w != null)));
        Citizen[] walkers = Obj.FindObjectsOfType<Citizen>();
        // Three citizens exist in all: the walkers plus the inactive ones in the pool.
        Assert.Equal(3, walkers.Length + Citizens.citizenPool.Count);
        Assert.All(Citizens.citizenPool, c => Assert.False(c.activeSelf));
        Citizen first = walkers.OrderBy(c => c.transform.position.z).First();
        Vector3 from = first.transform.position - Gen.transform.position;
        Play.Do("wait 0.5");
        // Measured against the Generator, so a world shift cannot fake the 0.4 to 1.1 m walked in
        // 0.5 s.
        Assert.InRange((first.transform.position - Gen.transform.position - from).magnitude, 0.4f, 1.1f);
        bool turned = false;
        // The test waits up to 15 s for a walker that turned left (yaw above 200) within 1 m of a
        // waypoint that does not spawn.
        for (int i = 0; i < 60 && !turned; i++, Play.Do("wait 0.25"))
            turned = Obj.FindObjectsOfType<Citizen>().Any(c => c.currentDirection == CitizenWaypoint.Directions.LEFT && c.transform.eulerAngles.y > 200
                && waypoints.Any(w => w != null && !w.allowSpawn && (w.transform.position - c.transform.position).magnitude < 1));
        Assert.True(turned);
        // The first walker goes back to the pool once it is behind the camera.
        for (int i = 0; i < 60 && first.gameObject.activeSelf; i++) Play.Do("wait 0.25");
        Assert.Contains(first.gameObject, Citizens.citizenPool);
    }

    [Fact]
    public void OnlyThePlayersFirstHitOnAPedestrianScoresAndAPooledWalkerCountsAgain()
    {
        Drive();
        // One walker is put 6 m ahead of the player. The other is put in the right lane 20 m
        // ahead, where an AI car placed 12 m ahead strikes it.
        Citizen walker = Obj.FindObjectsOfType<Citizen>()[0], struck = Obj.FindObjectsOfType<Citizen>()[1];
        walker.transform.position = Car.position + new Vector3(0, 0, 6);
        struck.transform.position = Car.position + new Vector3(3.5f, 0, 20);
        walker.transform.rotation = struck.transform.rotation = Quaternion.Euler(0, 180, 0);
        foreach (AICarBase ai in AI) Obj.Destroy(ai.gameObject);
        Play.Do("wait 0.02");
        Put<AICarBase>(3.5f, 12, 0);
        Play.Do("wait 1.5");
        Assert.False(walker.GetComponent<Animator>().enabled || struck.GetComponent<Animator>().enabled);
        Assert.True(((GameObject)Play.Get(walker, "bones")).activeSelf);
        Assert.True(AICarPolice.chasing);
        // Only the player's hit counts, so each achievement and the siren register once and the AI
        // car's hit adds nothing.
        Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { Progress(AchievementType.HitNRun), Progress(AchievementType.ManiacDriver), Progress(AchievementType.Genocide), Played("siren") });
        // Hitting the same pedestrian again does not count.
        struck.transform.position = Car.position + new Vector3(0, 0, 6);
        Play.Do("wait 1");
        Assert.Equal(1, Progress(AchievementType.Genocide));

        // The test waits until the walker comes back from the pool walking; hitting it then counts
        // again.
        for (int i = 0; i < 80 && !(walker.gameObject.activeSelf && walker.GetComponent<Animator>().enabled); i++) Play.Do("wait 0.25");
        walker.transform.position = Car.position + new Vector3(0, 0, 6);
        Play.Do("wait 1");
        Assert.Equal(2, Progress(AchievementType.Genocide));

        // A pedestrian that is not a citizen also counts toward Genocide, without another siren.
        Place(Chunk(BiomeType.SUBURBS).GetComponentInChildren<NonCitizenPedestrian>(true).gameObject, 0, 6);
        Play.Do("wait 1");
        Assert.Equal(new[] { 3, 1 }, new[] { Progress(AchievementType.Genocide), Played("siren") });

        // With two continues used, all three citizens stay in the pool after 4 s of driving.
        Drive(4, () => ResetContainer.continueCount = 2);
        Assert.Equal(3, Citizens.citizenPool.Count);
    }
}
