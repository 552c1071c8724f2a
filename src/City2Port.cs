using UnityEngine;

/// <summary>
/// Zero-size biome without citizens whose only allowed biome is Port.
/// </summary>
public class City2Port : Biome {

    public City2Port()
    {
        allowedBiomes = new string[] { "Port" };
        canSpawnCitizens = false;
        minBiomeSize = 0;
        maxBiomeSize = 0;
    }
}
