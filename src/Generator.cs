using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lays the endless road: chunks of chunkLength along its local z, kept chunksAhead chunks in front
/// of the player's car and removed once a chunk is behind it. The road runs biome by biome; a
/// biome lasts minBiomeSize to maxBiomeSize chunks (one for a transition of size 0), then goes on
/// to one of its allowedBiomes. Distances are taken in local space, since ResetObjectPositions
/// shifts this object together with the cars.
/// </summary>
public class Generator : MonoBehaviour {

    /// <summary>
    /// The chunk prefabs of one biome. A biome without any uses the first entry's.
    /// </summary>
    [System.Serializable]
    public class BiomeChunks
    {
        public BiomeType type;
        public GameObject[] chunks;
    }

    [SerializeField]
    private BiomeChunks[] biomes;
    [SerializeField]
    private float chunkLength = 100;
    [SerializeField]
    private int chunksAhead = 4;

    private static Generator instance;

    private List<GameObject> chunks = new List<GameObject>();
    /// <summary>
    /// Local z where the laid road ends. It starts one chunk behind the origin.
    /// </summary>
    private float endZ;
    /// <summary>
    /// Local z up to which chunks were counted for the distance score.
    /// </summary>
    private float scoredZ = 0;
    private BiomeType biome;
    private Biome settings;
    private int chunksLeft;
    private bool findWaypoints = false;

    void Awake()
    {
        instance = this;
        endZ = -chunkLength;
        // A continue resumes the biome the player died in.
        SetBiome(ResetContainer.hasReset ? ResetContainer.roadID : BiomeType.CITY);
    }

    /// <summary>
    /// World z where the generated road ends; without a road anything counts as on it.
    /// </summary>
    public static float getEndOfChunk()
    {
        return instance != null ? instance.transform.position.z + instance.endZ : Mathf.Infinity;
    }

    void Start()
    {
        // A continue puts the car further along: its chunk is the first one laid, and only the road
        // it drives from there counts.
        if (ResetContainer.hasReset && ResetObjectPositions.car != null)
        {
            scoredZ = ResetObjectPositions.car.position.z - transform.position.z;
            endZ = scoredZ - chunkLength / 2;
        }
        Generate();
    }

    void Update()
    {
        if (findWaypoints)
        {
            findWaypoints = false;
            CitizenController citizens = FindObjectOfType<CitizenController>();
            if (citizens != null)
            {
                citizens.FindWaypoints();
            }
        }
        Generate();
    }

    private void Generate()
    {
        Transform car = ResetObjectPositions.car;
        float carZ = car != null ? car.position.z - transform.position.z : 0;

        while (endZ < carZ + chunkLength * chunksAhead)
        {
            LayChunk();
        }

        // A chunk counts once the car has passed its end.
        bool dead = Character.instance != null && Character.instance.isDead;
        while (car != null && !dead && carZ > scoredZ + chunkLength)
        {
            scoredZ += chunkLength;
            ScoreSystem.AddDistanceScore((int)chunkLength);
        }

        while (chunks.Count > 0 && chunks[0].transform.localPosition.z + chunkLength * 2 < carZ)
        {
            // Waypoints of removed chunks are dropped on the next refresh.
            findWaypoints = true;
            Destroy(chunks[0]);
            chunks.RemoveAt(0);
        }
    }

    private void LayChunk()
    {
        if (chunksLeft <= 0)
        {
            string next = settings.allowedBiomes[Random.Range(0, settings.allowedBiomes.Length)];
            SetBiome((BiomeType)System.Enum.Parse(typeof(BiomeType), next, true));
        }
        chunksLeft--;

        GameObject[] prefabs = biomes[0].chunks;
        foreach (BiomeChunks b in biomes)
        {
            if (b.type == biome && b.chunks != null && b.chunks.Length > 0)
            {
                prefabs = b.chunks;
            }
        }
        GameObject chunk = (GameObject)Instantiate(prefabs[Random.Range(0, prefabs.Length)]);
        chunk.transform.parent = transform;
        chunk.transform.localPosition = new Vector3(0, 0, endZ);
        Road road = chunk.GetComponent<Road>();
        if (road == null)
        {
            road = chunk.AddComponent<Road>();
        }
        road.id = biome;
        chunks.Add(chunk);
        endZ += chunkLength;

        if (settings.canSpawnCitizens)
        {
            findWaypoints = true;
        }
    }

    /// <summary>
    /// The Biome class is found by name, e.g. CITY2SEA gives City2Sea.
    /// </summary>
    private void SetBiome(BiomeType type)
    {
        biome = type;
        settings = (Biome)System.Activator.CreateInstance(System.Type.GetType(type.ToString(), true, true));
        chunksLeft = Mathf.Max(1, Random.Range(settings.minBiomeSize, settings.maxBiomeSize + 1));
    }
}
