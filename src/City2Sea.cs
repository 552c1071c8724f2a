using UnityEngine;

/// <summary>
/// Zero-size biome without citizens whose only allowed biome is Sea.
/// </summary>
public class City2Sea : Biome
{

    public City2Sea()
    {
        allowedBiomes = new string[] { "Sea" };
        canSpawnCitizens = false;
        minBiomeSize = 0;
        maxBiomeSize = 0;
    }
}
