using UnityEngine;

/// <summary>
/// Lasts 1 to 4 segments, then back into City or out into Country.
/// </summary>
public class Suburbs : Biome
{
    public Suburbs()
    {
        allowedBiomes = new string[] { "City", "Country" };
        canSpawnCitizens = false;
        minBiomeSize = 1;
        maxBiomeSize = 4;
    }
}
