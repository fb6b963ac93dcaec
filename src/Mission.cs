/// <summary>
/// One mission: its goal (Threshold) and how far the player has come (ActualValue). The save
/// stores it as it is.
/// </summary>
[System.Serializable]
public class Mission
{
    public Mission(ForgeCraftEnumerations.MissionType type, double threshold, double startingValue, int index = 0)
    {
        Type = type;
        Threshold = threshold;
        StartingValue = startingValue;
        ActualValue = startingValue;
        Index = index;
    }

    public ForgeCraftEnumerations.MissionType Type { get; set; }
    public double Threshold { get; set; }
    public double StartingValue { get; set; }
    public double ActualValue { get; set; }
    // The item of GameManager.itemsToForge that an UpgradeTo mission is about.
    public int Index { get; set; }
    public string Name { get; set; }
    public string Objective { get; set; }
    public bool Completed { get; set; }

    // Every mission pays the same number of rubies.
    public int Reward => 5;

    public bool CheckForCompletion()
    {
        Completed = ActualValue >= Threshold;
        return Completed;
    }

    public void ChangeLanguage(string name, string objective)
    {
        Name = name;
        Objective = objective;
    }
}
