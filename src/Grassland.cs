using UnityEngine;

/// <summary>
/// Lasts 1 to 4 segments, then Country or the way into the desert.
/// </summary>
public class Grassland : Biome
{
    public Grassland()
    {
        allowedBiomes = new string[] { "Country", "Grass2Desert" };
        canSpawnCitizens = false;
        minBiomeSize = 1;
        maxBiomeSize = 4;
    }
}
