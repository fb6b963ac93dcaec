using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The save: one JSON file in Application.persistentDataPath, read at first use and written when
/// the game quits.
/// </summary>
public static class SaveManager
{
    // The keys of each slot, Mission{n}Type and so on, as MissionManager.LoadMissions reads them.
    private static readonly string[] missionKeys = { "Type", "Threshold", "StartingValue", "Index", "ID", "ActualValue" };

    public static SaveData _saveData;

    static SaveManager()
    {
        Load();
    }

    private static string FilePath => Path.Combine(Application.persistentDataPath, "save.json");

    public static void Load()
    {
        _saveData = File.Exists(FilePath) ? JsonSerializer.Deserialize<SaveData>(File.ReadAllText(FilePath)) : new SaveData();
    }

    public static bool HasKey(string key)
    {
        return _saveData.Keys.ContainsKey(key);
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        return HasKey(key) ? int.Parse(_saveData.Keys[key]) : defaultValue;
    }

    public static string GetString(string key)
    {
        return _saveData.Keys[key];
    }

    /// <summary>
    /// Stores the dispensed count and each slot's mission, with doubles as the strings that
    /// System.Convert.ToDouble reads back; an empty slot's keys are removed. The list is written
    /// with each mission's progress, name and objective.
    /// </summary>
    public static void Save()
    {
        MissionManager missions = MissionManager.Instance;
        _saveData.Keys["MissionsDispensed"] = MissionManager.missionsDispensed.ToString();
        for (int i = 0; i < MissionManager.MISSIONS_NUMBER; i++)
        {
            Mission mission = missions.currentMissions[i];
            object[] values = mission == null ? null : new object[] { (int)mission.Type, mission.Threshold, mission.StartingValue, mission.Index, missions.currentIDs[i], mission.ActualValue };
            for (int k = 0; k < missionKeys.Length; k++)
            {
                string key = string.Format("Mission{0}{1}", i + 1, missionKeys[k]);
                if (values == null) _saveData.Keys.Remove(key);
                else _saveData.Keys[key] = values[k].ToString();
            }
        }
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(FilePath, JsonSerializer.Serialize(_saveData));
    }
}
