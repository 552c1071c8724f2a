/// <summary>
/// Enumerates biome kinds, including entries that join two biome names, such as CITY2SEA.
/// </summary>
public enum BiomeType
{
    CITY,
    COUNTRY,
    SUBURBS,
    DESERT,
    GRASS2DESERT,
    GRASSLAND,
    DESERT2GRASS,
    SEA,
    SEA2CITY,
    CITY2SEA,
    PORT,
    CITY2PORT,
    PORT2SEA,
    DESERT2WAR,
    WAR2DESERT,
    WAR
}
