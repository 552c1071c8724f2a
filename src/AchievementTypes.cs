/// <summary>
/// Declares enums naming score categories, currencies, settings options and achievements, plus a
/// static class of string constants identifying achievements and a leaderboard.
/// </summary>
internal enum ScoreType
{ 
    Distance,
    Combo,
    Pedestrians,
    Total,
    Wrecked,
    Oncoming
}
internal enum Currency 
{ 
    gears, 
    coins 
}
internal enum Settings 
{ 
    HighGraphics, 
    OnScreenControls, 
    GodMode, 
    ResetPlayerPrefs, 
    AutoJump 
}
public enum AchievementType
{
    HitNRun,
    ManiacDriver,
    Genocide,
    Lucky,
    PIMP,
    GearsOfCar
}
public static class GPGSids
{
    /// <summary>
    /// Const strings are inlined into any assembly that uses them, so changing one means
    /// recompiling those assemblies.
    /// </summary>
    public const string achievement_hidden_achievement_4 = "YOUR_ACHIEVEMENT_ID_4";
    public const string achievement_hidden_achievement_5 = "YOUR_ACHIEVEMENT_ID_5";
    public const string leaderboard_highscores = "YOUR_LEADERBOARD_ID";
    public const string achievement_hidden_achievement_1 = "YOUR_ACHIEVEMENT_ID_1";
    public const string achievement_hidden_achievement_2 = "YOUR_ACHIEVEMENT_ID_2";
    public const string achievement_hidden_achievement_3 = "YOUR_ACHIEVEMENT_ID_3";
}
