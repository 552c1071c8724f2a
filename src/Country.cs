using UnityEngine;

/// <summary>
/// Country biome settings: no citizens, size 1 to 4, three allowed biome names.
/// </summary>
class Country : Biome
{
    public Country()
    {
        allowedBiomes = new string[] { "Grassland", "Suburbs", "Grass2Desert" };
        canSpawnCitizens = false;
        minBiomeSize = 1;
        maxBiomeSize = 4;
    }
}
