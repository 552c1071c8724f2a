using UnityEngine;

/// <summary>
/// Size 0 with a single successor, so it only links into Desert.
/// </summary>
public class Grass2Desert : Biome
{
    public Grass2Desert()
    {
        allowedBiomes = new string[] { "Desert" };
        canSpawnCitizens = false;
        minBiomeSize = 0;
        maxBiomeSize = 0;
    }
}
