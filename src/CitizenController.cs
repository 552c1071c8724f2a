/*
 * Keeps up to population pedestrians using a pool of inactive citizen instances made at Start.
 * Update spawns them at scene waypoints on a timer and returns citizens that report isInvisible to
 * the pool. Once the run is under way, with a distance score above 5 or more than one continue, a
 * spawn pass stops at the first waypoint that is still within fog distance ahead of the camera.
 */
using UnityEngine;
using System.Collections.Generic;

public class CitizenController : MonoBehaviour {

    [SerializeField]
    GameObject[] citizenPrefabs;

    CitizenWaypoint[] waypoints;

    List<Citizen> citizens;

    [SerializeField]
    int population = 5;

    float spawnTimer = 0;

    public List <GameObject> citizenPool;

    // Use this for initialization
    void Start () {
        citizens = new List<Citizen>();
        CreatePool();
        FindWaypoints();
    }
	
    // Update is called once per frame
    void Update () {
        if (waypoints.Length != 0)
        {
            // The timer drains at 4 per second. Resetting it to 2 gives a spawn pass every 0.5 s.
            spawnTimer -= Time.deltaTime * 4;
            if (spawnTimer < 0)
            {
                for (int i = 0; i < waypoints.Length; i++)
                {
                    // Early in a run the visibility test is skipped, so citizens may appear in
                    // view.
                    if (ScoreSystem.GetDistanceScore() > 5 || ResetContainer.continueCount > 1)
                    {
                        if (waypoints[i] != null && CheckVisible(waypoints[i].transform.position))
                        {
                            // Cancel loop if this one is visible on camera
                            return;
                        }
                    }

                    // Waypoints are visited in order, and each visit spawns at most one citizen.
                    if (citizens.Count < population && waypoints[i].allowSpawn)
                    {
                        SpawnCitizen(i);
                    }

                    spawnTimer = 2;
                }
            }
        }

        // Check citizen validity to despawn

        if (citizens.Count != 0)
        {
            for (int i = 0; i < citizens.Count; i++)
            {
                if (citizens[i].isInvisible)
                {
                    // Disable citizen game object
                    citizens[i].gameObject.SetActive(false);
                    citizenPool.Add(citizens[i].gameObject);
                    citizens.RemoveAt(i);
                    // The next citizen has moved into this index.
                    i--;
                }
            }
        }
    }


    bool CheckVisible(Vector3 pos)
    {
        // Compares z only. Any point closer than the camera z plus the fog end distance counts as
        // visible, including points behind the camera.
        if (pos.z < Camera.main.transform.position.z + RenderSettings.fogEndDistance)
        {
            return true;
        }

        return false;
    }

    public void FindWaypoints()
    {
        waypoints = FindObjectsOfType<CitizenWaypoint>();
    }

    void SpawnCitizen(int i)
    {
        if (waypoints[i] != null)
        {
            // Takes the front pooled instance.
            GameObject citizen = citizenPool[0];
            citizen.SetActive(true);
            citizen.GetComponent<Citizen>().Reset();
            citizen.transform.position = waypoints[i].transform.position;
            citizen.transform.rotation = Quaternion.identity;
            // Active citizens sit under the controller. Pooled ones are parented elsewhere in
            // CreatePool.
            citizen.transform.parent = this.transform;

			citizenPool.RemoveAt(0);

            CitizenWaypoint.Directions[] directions = waypoints[i].allowedDirections;
            Citizen currentCitizen = citizen.GetComponent<Citizen>();
            currentCitizen.currentDirection = directions[Random.Range(0, directions.Length)];
            currentCitizen.ChangeDirection();
            citizens.Add(currentCitizen);
        }
    }

    public void CreatePool()
    {
        citizenPool = new List<GameObject>();

        // Makes population instances from randomly chosen prefabs, parents them under
        // ResetObjectPositions.instance, and leaves them inactive.
        for (int i = 0; i < population; i++)
        {
            GameObject citizen = (GameObject)Instantiate(citizenPrefabs[Random.Range(0, citizenPrefabs.Length)]);
            citizen.transform.parent = ResetObjectPositions.instance.transform;
            citizen.SetActive(false);
            citizenPool.Add(citizen);
        }
    }
}
