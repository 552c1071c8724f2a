using UnityEngine;

/// <summary>
/// Desert biome settings: no citizens, size 1 to 2, two allowed biome names.
/// </summary>
public class Desert : Biome
{
    public Desert()
    {
        allowedBiomes = new string[] { "Desert2War", "Desert2Grass" };
        canSpawnCitizens = false;
        minBiomeSize = 1;
        maxBiomeSize = 2;
    }
}
