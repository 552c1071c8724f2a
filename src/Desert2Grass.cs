using UnityEngine;

/// <summary>
/// Size 0 with a single successor, so it only links into Grassland.
/// </summary>
public class Desert2Grass : Biome
{
    public Desert2Grass()
    {
        allowedBiomes = new string[] { "Grassland" };
        canSpawnCitizens = false;
        minBiomeSize = 0;
        maxBiomeSize = 0;
    }
}
