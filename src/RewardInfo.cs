/// <summary>
/// One entry of PrefabPool.rewards; unlockDistance is in metres, and 0 means never unlocked by
/// distance.
/// </summary>
[System.Serializable]
public class RewardInfo
{
    public string name;
    public int unlockDistance;
    public bool isCharacter;
}
