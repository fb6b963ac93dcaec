/// <summary>
/// The player's totals over the whole game.
/// </summary>
public static class StatsManager
{
    public static int overallRubies;
    public static int missionsCompleted;
}
