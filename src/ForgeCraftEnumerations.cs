public static class ForgeCraftEnumerations
{
    // MissionManager.OnChangeLanguage indexes two 13-long arrays by these values, so they start at
    // 0 and keep this order.
    public enum MissionType
    {
        Tap,
        Forge,
        PlayFor,
        UseSkill,
        CoverDistance,
        JumperScore,
        RunnerScore,
        BuyUnlockables,
        ReachGPS,
        ReachNetWorth,
        SpendGold,
        MakeGold,
        UpgradeTo
    }
}
