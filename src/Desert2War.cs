using UnityEngine;

/// <summary>
/// Size 0 with a single successor, so it only links into War.
/// </summary>
public class Desert2War : Biome
{
    public Desert2War()
    {
        allowedBiomes = new string[] { "War" };
        canSpawnCitizens = false;
        minBiomeSize = 0;
        maxBiomeSize = 0;
    }
}
