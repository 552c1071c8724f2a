using UnityEngine;

/// <summary>
/// Lasts 1 to 4 segments, and leads only back toward the city.
/// </summary>
public class Sea : Biome
{
    public Sea()
    {
        allowedBiomes = new string[] { "Sea2City" };
        canSpawnCitizens = false;
        minBiomeSize = 1;
        maxBiomeSize = 4;
    }
}
