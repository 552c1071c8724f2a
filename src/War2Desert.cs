using UnityEngine;

/// <summary>
/// Size 0 with a single successor, so it only links into Desert.
/// </summary>
public class War2Desert : Biome
{
    public War2Desert()
    {
        allowedBiomes = new string[] { "Desert" };
        canSpawnCitizens = false;
        minBiomeSize = 0;
        maxBiomeSize = 0;
    }
}
