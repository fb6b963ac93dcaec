using System.Collections.Generic;

/// <summary>
/// What the save file holds: the saved keys, each value as a string, and the mission list.
/// </summary>
[System.Serializable]
public class SaveData
{
    public Dictionary<string, string> Keys { get; set; } = new Dictionary<string, string>();
    public List<Mission> Missions { get; set; } = new List<Mission>();
}
