// The run's road: a chunk prefab per biome with what the biome brings (the walkers' waypoints in the
// city, lanes narrowing onto the sea bridge and widening back, the port's gate off the right shoulder
// where the police start chasing, a hitchhiker in the suburbs), the scene's fog, and the walk clip's
// root motion.
using UnityEngine;

public static partial class Scenes
{
    static Generator.BiomeChunks[] RoadChunks()
    {
        // Spawners and walkers past 5 km (or after a continue) only appear beyond the fog's end.
        RenderSettings.fogEndDistance = 60;
        BiomeType[] types = (BiomeType[])System.Enum.GetValues(typeof(BiomeType));
        Generator.BiomeChunks[] biomes = new Generator.BiomeChunks[types.Length];
        for (int i = 0; i < types.Length; i++)
        {
            GameObject chunk = Chunk(types[i] + "Chunk", types[i] == BiomeType.CITY);
            if (types[i] == BiomeType.CITY)
            {
                // Walkers spawn at the first waypoint only; this one turns them across the road or on.
                GameObject turn = Piece("Waypoint", chunk, new Vector3(7.5f, 0, 22), new Vector3(1, 2, 1));
                Add<CitizenWaypoint>(turn, "allowedDirections", new[] { CitizenWaypoint.Directions.LEFT, CitizenWaypoint.Directions.FORWARD }, "allowSpawn", false);
            }
            if (types[i] == BiomeType.CITY2SEA) LaneWaypoints(chunk, 1);
            if (types[i] == BiomeType.SEA2CITY) LaneWaypoints(chunk, 2);
            if (types[i] == BiomeType.CITY2PORT)
                Add<TriggerWanted>(Piece("PortGate", chunk, new Vector3(9.5f, 0.75f, 15), new Vector3(3, 1.5f, 8)));
            if (types[i] == BiomeType.SUBURBS)
                Add<NonCitizenPedestrian>(Piece("Hitchhiker", chunk, new Vector3(7.5f, 0.9f, 15), new Vector3(0.6f, 1.8f, 0.6f), false));
            // Triggers sit on the Ignore Raycast layer, out of the cars' sight rays.
            foreach (Collider c in chunk.GetComponentsInChildren<Collider>(true))
                if (c.isTrigger) c.gameObject.layer = 2;
            biomes[i] = new Generator.BiomeChunks { type = types[i], chunks = new[] { chunk } };
        }
        return biomes;
    }

    /// <summary>A child of a chunk with a box of the given size centred on it (a trigger unless told).</summary>
    static GameObject Piece(string name, GameObject chunk, Vector3 at, Vector3 size, bool trigger = true)
    {
        GameObject go = Obj(name, chunk);
        go.transform.localPosition = at;
        Box(go, Vector3.zero, size, trigger);
        return go;
    }

    /// <summary>A CarWaypoint across each side of the road handing on both lanes (2) or the inner one (1).</summary>
    static void LaneWaypoints(GameObject chunk, int lanes)
    {
        for (int side = -1; side <= 1; side += 2)
        {
            GameObject waypoint = Piece("CarWaypoint", chunk, new Vector3(4 * side, 0.75f, 15), new Vector3(8, 1.5f, 1));
            Transform[] next = new Transform[lanes];
            for (int i = 0; i < lanes; i++)
            {
                next[i] = Obj("Lane", waypoint).transform;
                next[i].position = new Vector3(Lanes[side < 0 ? 1 - i : 2 + i], 0, 15);
            }
            if (side < 0) System.Array.Reverse(next);
            Add<CarWaypoint>(waypoint, "nextLanes", next);
        }
    }
}

/// <summary>
/// Stands in for the walk clip's root motion: while its Animator plays, the walker moves forward at
/// the clip's pace times the animator's Speed_f.
/// </summary>
public class WalkRootMotion : MonoBehaviour
{
    void Update()
    {
        Animator animator = GetComponent<Animator>();
        if (animator.enabled) transform.position += transform.forward * animator.GetFloat("Speed_f") * 4 * Time.deltaTime;
    }
}
