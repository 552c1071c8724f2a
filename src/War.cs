using UnityEngine;

/// <summary>
/// Lasts 1 to 4 segments, and leads only back toward the desert.
/// </summary>
public class War : Biome
{
    public War()
    {
        allowedBiomes = new string[] { "War2Desert" };
        canSpawnCitizens = false;
        minBiomeSize = 1;
        maxBiomeSize = 4;
    }
}
