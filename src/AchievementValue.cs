/// <summary>
/// One entry of AchievementValues: the progress needed to unlock it and a value for its level.
/// </summary>
[System.Serializable]
public class AchievementValue
{
    public AchievementType type;
    public int maxValue;
    public float value;
}
