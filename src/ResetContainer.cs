using UnityEngine;

/// <summary>
/// Carries a run over a continue, which reloads the scene: the speed, the car, the road the player
/// died on and how many continues were used.
/// </summary>
public static class ResetContainer
{
    public static bool hasReset = false;
    public static float power;
    public static string car;
    public static int continueCount = 0;
    public static GameObject currentRoad;
    public static BiomeType roadID = BiomeType.CITY;
}
