/*
 * Maps string keys to English texts through one static dictionary that GetText reads. Objective
 * templates are keyed by a mission type's name, mission names by that name plus a number from 1,
 * and item names by RecipeName plus a number from 1. Two more keys hold fixed messages.
 */
using System.Collections.Generic;

/// <summary>
/// The game's texts by key. The English table is the only one, so a change of language draws the
/// same texts again.
/// </summary>
public static class LocalizationText
{
    /// <summary>
    /// The objective keys are spelt exactly as the MissionType members. Each of their texts is a
    /// composite format string, so string.Format("Score {0} points in Jumper", "1500") gives "Score
    /// 1500 points in Jumper". A name key adds its number without a separator, so "RunnerScore10"
    /// is the tenth and last RunnerScore name. A repeated key would not fail here, because the
    /// indexer form overwrites and the later text wins.
    /// </summary>
    private static readonly Dictionary<string, string> texts = new Dictionary<string, string>
    {
        // Objectives: {0} is the formatted threshold; for UpgradeTo, {0} is the item and {1} the level.
        ["Tap"] = "Tap the anvil {0} times",
        ["Forge"] = "Forge {0} items",
        ["PlayFor"] = "Play for {0} hours",
        ["UseSkill"] = "Use skills {0} times",
        ["CoverDistance"] = "Cover {0} m in the minigames",
        ["JumperScore"] = "Score {0} points in Jumper",
        ["RunnerScore"] = "Score {0} points in Runner",
        ["BuyUnlockables"] = "Buy {0} unlockables",
        ["ReachGPS"] = "Reach {0} gold per second",
        ["ReachNetWorth"] = "Reach a net worth of {0} gold",
        ["SpendGold"] = "Spend {0} gold",
        ["MakeGold"] = "Make {0} gold",
        ["UpgradeTo"] = "Upgrade the {0} to level {1}",

        // Mission names: each type counts up to its limit in MissionManager's missionIdLimits.
        ["Tap1"] = "Busy Hands",
        ["Tap2"] = "Hammer Time",
        ["Tap3"] = "Sparks Fly",
        ["Tap4"] = "Steady Rhythm",
        ["Tap5"] = "Iron Wrist",
        ["Tap6"] = "Thousand Blows",
        ["Tap7"] = "Anvil Drummer",
        ["Forge1"] = "Apprentice Smith",
        ["Forge2"] = "Hot Iron",
        ["Forge3"] = "Forge Fire",
        ["Forge4"] = "Master of Metal",
        ["Forge5"] = "Blade Maker",
        ["Forge6"] = "Forge Legend",
        ["PlayFor1"] = "Stay a While",
        ["PlayFor2"] = "Warm Hearth",
        ["PlayFor3"] = "Long Shift",
        ["PlayFor4"] = "Night at the Forge",
        ["PlayFor5"] = "Loyal Smith",
        ["PlayFor6"] = "Forge Keeper",
        ["UseSkill1"] = "First Trick",
        ["UseSkill2"] = "Skilled Hands",
        ["UseSkill3"] = "Know-how",
        ["UseSkill4"] = "Craft Secrets",
        ["UseSkill5"] = "Old Techniques",
        ["UseSkill6"] = "Guild Knowledge",
        ["UseSkill7"] = "True Artisan",
        ["CoverDistance1"] = "Long Road",
        ["CoverDistance2"] = "Far Traveller",
        ["CoverDistance3"] = "Mile Walker",
        ["CoverDistance4"] = "Roads Behind",
        ["JumperScore1"] = "Hop Along",
        ["JumperScore2"] = "High Jumper",
        ["JumperScore3"] = "Sky Leaper",
        ["JumperScore4"] = "Cloud Hopper",
        ["JumperScore5"] = "Gravity Defier",
        ["JumperScore6"] = "Jump Champion",
        ["RunnerScore1"] = "Quick Feet",
        ["RunnerScore2"] = "Sprinter",
        ["RunnerScore3"] = "Road Runner",
        ["RunnerScore4"] = "Dust Trail",
        ["RunnerScore5"] = "Swift Smith",
        ["RunnerScore6"] = "Fast Lane",
        ["RunnerScore7"] = "Wind Chaser",
        ["RunnerScore8"] = "Tireless",
        ["RunnerScore9"] = "Marathon",
        ["RunnerScore10"] = "Runner Legend",
        ["BuyUnlockables1"] = "Window Shopper",
        ["BuyUnlockables2"] = "New Tools",
        ["BuyUnlockables3"] = "Collector",
        ["BuyUnlockables4"] = "Workshop Upgrade",
        ["BuyUnlockables5"] = "Well Equipped",
        ["BuyUnlockables6"] = "Big Spender",
        ["BuyUnlockables7"] = "Full Workshop",
        ["ReachGPS1"] = "Steady Income",
        ["ReachGPS2"] = "Gold Stream",
        ["ReachGPS3"] = "Gold River",
        ["ReachGPS4"] = "Gold Flood",
        ["ReachNetWorth1"] = "Well Off",
        ["ReachNetWorth2"] = "Wealthy",
        ["ReachNetWorth3"] = "Tycoon",
        ["SpendGold1"] = "Open Purse",
        ["SpendGold2"] = "Free Spender",
        ["SpendGold3"] = "Empty Vault",
        ["MakeGold1"] = "First Coins",
        ["MakeGold2"] = "Pocket Money",
        ["MakeGold3"] = "Full Purse",
        ["MakeGold4"] = "Gold Hoard",
        ["MakeGold5"] = "Treasure Chest",
        ["MakeGold6"] = "Dragon's Share",
        ["UpgradeTo1"] = "Better Gear",
        ["UpgradeTo2"] = "Fine Tuning",
        ["UpgradeTo3"] = "Polished Steel",
        ["UpgradeTo4"] = "Masterwork",
        ["UpgradeTo5"] = "Perfection",

        ["NoMoreMissions"] = "No more missions",
        ["MissionCompleted"] = "Mission completed!",

        // The items of GameManager.itemsToForge, from 1.
        ["RecipeName1"] = "Sword",
        ["RecipeName2"] = "Shield",
        ["RecipeName3"] = "Axe",
    };

    /// <summary>
    /// Reads through the dictionary indexer, so an unknown key throws KeyNotFoundException instead
    /// of returning null or the key. For example, GetText("Tap8") throws, since the Tap names stop
    /// at Tap7. The lookup is ordinal and case-sensitive, so "tap1" throws as well.
    /// </summary>
    public static string GetText(string key)
    {
        return texts[key];
    }
}
