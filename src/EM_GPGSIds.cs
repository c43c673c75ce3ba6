/// <summary>
/// Compile-time string constants naming ten level achievements, from 10 to 100 in steps of ten,
/// plus one level leaderboard. Because they are const, each value is copied into calling code at
/// build time, so changing one needs its users rebuilt.
/// </summary>
public static class EM_GPGSIds {
    public const string achievement_level_40 = "ACHIEVEMENT_LEVEL_40_ID";
    public const string achievement_level_100 = "ACHIEVEMENT_LEVEL_100_ID";
    public const string leaderboard_level = "LEADERBOARD_LEVEL_ID";
    public const string achievement_level_30 = "ACHIEVEMENT_LEVEL_30_ID";
    public const string achievement_level_90 = "ACHIEVEMENT_LEVEL_90_ID";
    public const string achievement_level_20 = "ACHIEVEMENT_LEVEL_20_ID";
    public const string achievement_level_80 = "ACHIEVEMENT_LEVEL_80_ID";
    public const string achievement_level_10 = "ACHIEVEMENT_LEVEL_10_ID";
    public const string achievement_level_70 = "ACHIEVEMENT_LEVEL_70_ID";
    public const string achievement_level_60 = "ACHIEVEMENT_LEVEL_60_ID";
    public const string achievement_level_50 = "ACHIEVEMENT_LEVEL_50_ID";
}
