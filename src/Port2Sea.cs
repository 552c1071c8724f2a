/*
 * A Biome that allows only Sea, spawns no citizens and has zero size bounds.
 */
using UnityEngine;

public class Port2Sea : Biome
{
    public Port2Sea() {
        allowedBiomes = new string[]{"Sea"};
        canSpawnCitizens = false;
        minBiomeSize = 0;
        maxBiomeSize = 0;
    }
}
