/// <summary>
/// Holds a biome's citizen-spawning flag, size range and allowed biome names.
/// </summary>
public class Biome
{
    public bool canSpawnCitizens;
    public int minBiomeSize;
    public int maxBiomeSize;
    public string[] allowedBiomes;
    public Biome() { }
}
