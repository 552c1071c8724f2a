using UnityEngine;

/// <summary>
/// Lasts 1 to 4 segments, and leads only out to sea.
/// </summary>
public class Port : Biome
{
    public Port()
    {
        allowedBiomes = new string[] { "Port2Sea" };
        canSpawnCitizens = false;
        minBiomeSize = 1;
        maxBiomeSize = 4;
    }
}
