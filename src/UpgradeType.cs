/// <summary>
/// The garage upgrades. Each name is also the SecurePlayerPrefs key of its level.
/// </summary>
public enum UpgradeType
{
    Armor,
    Jumpdistance,
    Nitro
}
