/*
 * Spawns AI cars at this spawner's position, either once, after which the spawner destroys itself,
 * or repeatedly at random intervals. Update runs the timer, SpawnCar picks a prefab and gives it
 * the lane list, and CheckIfCarIsGone clears the recentlySpawned lock once the last car has moved
 * off. Trigger callbacks and a static multiplier shared by all spawners hold spawning back.
 */
using UnityEngine;

public class CarSpawner : MonoBehaviour
{
    private bool recentlySpawned = false;
    /// <summary>
    /// Seconds since the last spawn; Start may preset it to 5.
    /// </summary>
    private float spawnTimer;

    [SerializeField]
    private bool spawnContinuously;    
    private float randomValue;

    [SerializeField]
    public System.Collections.Generic.List<float> lanes;
    [SerializeField]
    private int currentLane;

    [SerializeField]
    private GameObject[] carsToSpawn;
    bool isVisible;

    [SerializeField]
    private bool isMainMenu = false;
    
    /// <summary>
    /// Shared by every spawner: each passed one-shot roll raises it by 0.1 for one second, which
    /// lowers the pass chance for the others.
    /// </summary>
    static float carSpawnMultiplier = 1.0f;
    GameObject lastSpawned;

	/// <summary>
	/// Cleared by a failed one-shot roll, by a main-menu spawn or by a car entering the trigger;
	/// set again when one leaves.
	/// </summary>
	bool canSpawn = true;
    private void Start()
    {
        randomValue = Random.value * 2;
        // If the array contains one value: add the spawner transform.

        if (lanes.Count < 2)
        {
            lanes = new System.Collections.Generic.List<float>();
            lanes.Add(transform.position.x);
        }
        
        
        // Early in a run the timer already starts past the 0.8 s threshold, so the one-shot spawn
        // happens on the first frame.
        if (!isMainMenu && ScoreSystem.GetDistanceScore() < 5)
            spawnTimer = 5;
    }

    static System.Collections.IEnumerator DecreaseMultiplier(float value)
    {
        yield return new WaitForSeconds(1);
        carSpawnMultiplier -= value;
    }

    private void Update()
    {
        if (PrefabPool.cars == null)
            return;

        if (spawnContinuously == false)
        {
            spawnTimer += Time.deltaTime;

            if (spawnTimer >= 0.8f && canSpawn)
            {
                // Random.Range(0, m) < 1 passes about 1/m of the time: with m = 1.5, roughly two
                // rolls in three.
                canSpawn = Random.Range(0, carSpawnMultiplier) < 1;

                if (canSpawn)
                {
                    carSpawnMultiplier += 0.1f;
                    Coroutiner.StartCoroutine(DecreaseMultiplier(0.1f));
                }

                // SpawnCar returns early if the roll failed, yet the spawner is destroyed either
                // way, so each one-shot spawner gets a single chance.
                SpawnCar();
                Destroy(this.gameObject);

            }
        }
        else
        {
            spawnTimer += Time.deltaTime;

            if (spawnTimer > randomValue)
            {
                SpawnCar();
                spawnTimer = 0;
                randomValue = Random.value * 2;
            }
        }
    }

    bool CheckVisible(Vector3 pos)
    {
        // True when the point is nearer along z than the camera plus the fog end distance, that
        // is, inside the visible range.
        return pos.z < Camera.main.transform.position.z + RenderSettings.fogEndDistance;
    }
    
    private void SpawnCar()
    {
        if (canSpawn == false || recentlySpawned)
            return;


        if (!isMainMenu)
        {
            // Once the run is past a distance score of 5 or has been continued, a spawner inside
            // the visible range places nothing.
            if (ScoreSystem.GetDistanceScore() > 5 || ResetContainer.continueCount > 0)
            {
                if (CheckVisible(transform.position))
                    return;
            }
        }

        Vector3 spawnPos = transform.position;
        GameObject carToSpawn;

        spawnPos.x += Random.Range(-1.6f, 1.6f);
        // The int overload excludes the maximum, so z shifts by a whole number from -2 to 1.
        spawnPos.z += Random.Range(-2, 2);

        bool swat = Random.Range(PrefabPool.swatCarProbability, 100) > 99;

        Quaternion rot = Quaternion.identity;
        if (transform.position.x < 0)
        {
            rot = Quaternion.Euler(0, 180, 0);
        }

        // Prefab choice falls through: a swat car outside the MainMenu scene, then this spawner's
        // own list, then the shared pool.
        if (swat && (Application.loadedLevelName != "MainMenu"))
        {
            carToSpawn = (GameObject)Instantiate(PrefabPool.swatCar, spawnPos, rot);
            PrefabPool.swatCarProbability = 50;
        }
        else if (carsToSpawn != null && carsToSpawn.Length > 0)
        {
            carToSpawn = (GameObject)Instantiate(carsToSpawn[Random.Range(0, carsToSpawn.Length)], spawnPos, rot);
        }
        else
        {
            carToSpawn = (GameObject)Instantiate(PrefabPool.cars[Random.Range(0, PrefabPool.cars.Length)], spawnPos, rot);
        }

        if (!spawnContinuously)
            carToSpawn.transform.parent = ResetObjectPositions.instance.transform;

        carToSpawn.GetComponent<AICarBase>().SetLanes(lanes, currentLane);

        // Menu cars drop coin spawning, expire on their own and are not culled; canSpawn stays
        // false until a car leaves the trigger.
        if (isMainMenu)
        {
            Destroy(carToSpawn.GetComponent<CoinSpawner>());
            carToSpawn.AddComponent<DestroyAfterTime>();
            carToSpawn.GetComponent<AICarBase>().cull = false;
			canSpawn = false;
        }        

        lastSpawned = carToSpawn;
        // A powerup that PowerupTimer allowed is placed with the next car spawned in a run.
        if (PowerupTimer.canSpawn && !isMainMenu)
        {
            PowerupTimer.canSpawn = false;
            SpawnPowerup();
        }
        recentlySpawned = true;
        
        Invoke("CheckIfCarIsGone", 1);
    }

    private void CheckIfCarIsGone ()
    {
        // Polls again every second while the car exists and is within 2 units; a destroyed car
        // releases the lock at once.
        if (lastSpawned != null)
        {
            if (Vector3.Distance(lastSpawned.transform.position, transform.position) < 2f)
            {
                Invoke("CheckIfCarIsGone", 1);
                return;
            }
        }

        recentlySpawned = false;
    }

    private void SpawnPowerup()
    {
        GameObject powerupToSpawn = PrefabPool.powerups[Random.Range(0, PrefabPool.powerups.Length)];
        GameObject spawnedObj = (GameObject)Instantiate(powerupToSpawn, this.transform.position, Quaternion.identity);
        spawnedObj.transform.parent = ResetObjectPositions.instance.transform;
    }

	private void OnTriggerEnter(Collider other)
	{
		// A car, police car or cow catcher overlapping the spawner volume blocks spawning.
		if(other.tag == "Car" || other.tag == "CarPolice" || other.tag == "CowCatcher")
		{
			canSpawn = false;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if(other.tag == "Car" || other.tag == "CarPolice" || other.tag == "CowCatcher")
		{
			canSpawn = true;
		}
	}

  
}
