using UnityEngine;

/// <summary>
/// City biome settings: citizens spawn, size 5 to 15, three allowed biome names.
/// </summary>
public class City : Biome {

    public City()
    {
        allowedBiomes = new string[] { "City2Sea", "Suburbs", "City2Port" };
        canSpawnCitizens = true;        
        minBiomeSize = 5;
        maxBiomeSize =15;
    }
}
