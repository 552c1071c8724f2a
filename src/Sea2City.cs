using UnityEngine;

/// <summary>
/// Size 0 with a single successor, so it only links into City.
/// </summary>
public class Sea2City : Biome
{
    public Sea2City()
    {
        allowedBiomes = new string[] { "City" };
        canSpawnCitizens = false;
        minBiomeSize = 0;
        maxBiomeSize = 0;
    }
}
