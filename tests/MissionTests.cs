/*
 * Checks the mission system by driving a scripted scene: the mission list built on first start,
 * which events count toward which types, throttled redraws, minigame and play-time tallies, the
 * finished badge, claims and ruby payout, the panel animation, renaming on a language change, save
 * and resume, and number formatting. Each test points persistentDataPath at a random temp folder,
 * loads the save and builds a Scene. It then feeds text commands through Run and reads slots back
 * through scene.Show and the slot transforms. Dispose tears down the scene before deleting the
 * folder.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static ForgeCraftEnumerations;

// The game keeps its managers in static singletons, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game through the example's scene, on an empty save folder of its own.
/// </summary>
public class MissionTests : IDisposable
{
    /// <summary>
    /// The random name gives each test instance its own save folder; the folder may never be
    /// created, so Dispose checks before deleting.
    /// </summary>
    private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    private Scene scene;

    public MissionTests()
    {
        // Order matters: the path must point at the new folder before SaveManager.Load reads it,
        // and the Scene is built after the load so its managers start from that save.
        Application.persistentDataPath = folder;
        SaveManager.Load();
        scene = new Scene();
    }

    public void Dispose()
    {
        // The scene goes first, then the folder, which removes everything saved during the test.
        scene.Dispose();
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
    }

    private Mission Slot(int i) => scene.Missions.currentMissions[i];

    /// <summary>
    /// activeSelf reads the object's own flag, not whether its parents are active.
    /// </summary>
    private bool Shows(Transform item) => item.gameObject.activeSelf;

    private string BadgeText => scene.Badge.Find("Text").GetComponent<Text>().text;

    // Puts a mission into a slot and draws it, as a claim does.
    private void Put(int i, Mission mission)
    {
        scene.Missions.currentMissions[i] = mission;
        // Drawing right after the assignment puts the new mission's labels in the slot before any
        // command runs.
        scene.Missions.RefreshMissionInfo(i, true);
    }

    private void Run(params string[] commands)
    {
        // Commands run in the given order, so a "wait" affects only the commands after it.
        foreach (string command in commands) scene.Run(command);
    }

    [Fact]
    public void FirstStartBuildsTheListAndDrawsThreeSlots()
    {
        var list = SaveManager._saveData.Missions;
        // 225 missions in all; the first twelve are one of each listed type, in this order.
        Assert.Equal(225, list.Count);
        var firstPass = new[] { MissionType.MakeGold, MissionType.Tap, MissionType.ReachGPS, MissionType.ReachNetWorth, MissionType.BuyUnlockables,
            MissionType.SpendGold, MissionType.CoverDistance, MissionType.PlayFor, MissionType.JumperScore, MissionType.Forge, MissionType.UseSkill, MissionType.RunnerScore };
        Assert.Equal(firstPass, list.Take(12).Select(m => m.Type));
        // PlayFor is absent from the next eleven entries and first recurs at index 30.
        Assert.DoesNotContain(MissionType.PlayFor, list.Skip(12).Take(11).Select(m => m.Type));
        Assert.Equal(MissionType.PlayFor, list[23 + 7].Type);
        foreach (var missions in list.GroupBy(m => m.Type))
        {
            // Within one type, thresholds never fall as the list goes on.
            Assert.Equal(missions.Select(m => m.Threshold).OrderBy(t => t), missions.Select(m => m.Threshold));
        }
        Assert.All(list, m => Assert.False(string.IsNullOrEmpty(m.Name) || string.IsNullOrEmpty(m.Objective)));

        Assert.Equal(3, MissionManager.missionsDispensed);
        Assert.Equal(list.Take(3), scene.Missions.currentMissions);
        Assert.Equal(list[0].Name, scene.Show(0, "Name"));
        Assert.All(Enumerable.Range(0, 3), i => Assert.Equal("0%", scene.Show(i, "Percent")));
        // Slot 0 holds the first entry, MakeGold at 2000, so its progress reads 0/2000.
        Assert.Equal("Make 2000 gold\n0/2000", scene.Show(0, "Descr"));
        Assert.Equal("5", scene.Show(0, "Reward"));
    }

    [Fact]
    public void EachCountedEventCountsItsOwnMissionsOnly()
    {
        var events = new[] { (MissionType.Tap, "tap"), (MissionType.Forge, "forge"), (MissionType.UseSkill, "skill"), (MissionType.BuyUnlockables, "unlock") };
        foreach (var (type, _) in events)
        {
            // Each pass puts a fresh mission in slot 0, so counts from earlier passes don't carry
            // over.
            Put(0, new Mission(type, 10, 0));
            foreach (var (_, command) in events) Run(command + " 2");
            // All four commands add 2, but only the matching one counts: 2 of 10 is 20%.
            Assert.Equal("20%", scene.Show(0, "Percent"));
        }
    }

    [Fact]
    public void SpendingAddsWhileGpsWorthAndUpgradesSet()
    {
        Put(0, new Mission(MissionType.SpendGold, 100, 0));
        Put(1, new Mission(MissionType.ReachGPS, 100, 0));
        Put(2, new Mission(MissionType.UpgradeTo, 10, 0, 1));
        Run("spend 10", "spend 20", "gps 60", "gps 40", "upgrade 1 5", "upgrade 0 7");
        // Spending adds (10 + 20 = 30), GPS keeps the last value (40, not 60), and only "upgrade 1
        // 5" matches the mission built with 1, so it stays at 5.
        Assert.Equal(new[] { 30d, 40, 5 }, scene.Missions.currentMissions.Select(m => m.ActualValue));
        Put(1, new Mission(MissionType.ReachNetWorth, 100, 0));
        Run("worth 60", "worth 45");
        // Net worth also keeps the last value: 45 after 60 gives 45%.
        Assert.Equal("45%", scene.Show(1, "Percent"));
    }

    [Fact]
    public void GoldMadeIsDrawnAtMostOnceInTwoSeconds()
    {
        Run("make 100", "make 100");
        // The value is 200, but the drawn 5% (100 of 2000) shows that the second "make" was not
        // redrawn.
        Assert.Equal(200, Slot(0).ActualValue);
        Assert.Equal("5%", scene.Show(0, "Percent"));
        Run("wait 1.9", "make 100");
        // At 1.9 s no redraw has happened yet, though the value is 300.
        Assert.Equal("5%", scene.Show(0, "Percent"));
        Run("wait 0.2", "make 100");
        // At 2.1 s the slot redraws: 400 of 2000 is 20%.
        Assert.Equal("20%", scene.Show(0, "Percent"));
    }

    [Fact]
    public void MinigamesCountAfterASecondAndPlayTimeEveryTenSeconds()
    {
        Put(0, new Mission(MissionType.JumperScore, 100, 0));
        Put(1, new Mission(MissionType.RunnerScore, 100, 0));
        Put(2, new Mission(MissionType.CoverDistance, 1000, 0));
        Run("jumper 30 250", "runner 20 100", "wait 0.9");
        // The distances are not added until a full second has passed.
        Assert.Equal(0, Slot(2).ActualValue);
        Run("wait 0.2");
        // Jumper 250 plus runner 100 gives 350 for CoverDistance; the scores count as given.
        Assert.Equal(new[] { 30d, 20, 350 }, scene.Missions.currentMissions.Select(m => m.ActualValue));

        Put(2, new Mission(MissionType.PlayFor, 1, 0));
        Run("wait 9");
        // The earlier 1.1 s plus 9 crosses the ten-second mark, and PlayFor gains 10/3600 of an
        // hour.
        Assert.Equal(10d / 3600, Slot(2).ActualValue, 9);
        Run("wait 10");
        Assert.Equal(20d / 3600, Slot(2).ActualValue, 9);
    }

    [Fact]
    public void AFinishedSlotShowsFinishAndTheBadgeCountsEachMissionOnce()
    {
        Run("tap 1000", "tap 5");
        Assert.True(Shows(scene.Slots[1].Find("Finish")));
        // Progress is capped at the threshold, so 1005 taps show as 1000/1000.
        Assert.Equal("Tap the anvil 1000 times\n1000/1000", scene.Show(1, "Descr"));
        Assert.True(Shows(scene.Badge));
        Assert.Equal("1", BadgeText);
        Run("wait 0.6");
        // At 0.6 s the badge is at three times its size; by 1.1 s it is back to 1.
        Assert.Equal(3, scene.Badge.localScale.x);
        Run("wait 0.5", "gps 100");
        Assert.Equal(1, scene.Badge.localScale.x);
        // Finishing the GPS mission raises the count to 2.
        Assert.Equal("2", BadgeText);
    }

    [Fact]
    public void AClaimPaysRubiesOneAtATimeAndFillsTheSlotWithTheNextMission()
    {
        int overallRubies = StatsManager.overallRubies, missionsCompleted = StatsManager.missionsCompleted;
        // "claim 2" claims the middle slot, index 1.
        Run("tap 1000", "gps 100", "worth 50000", "claim 2");
        Assert.True(Shows(scene.Toast.transform));
        Assert.Equal(LocalizationText.GetText("MissionCompleted"), scene.Toast.text);
        // The badge drops to 1 because the GPS slot is still finished.
        Assert.Equal("1", BadgeText);
        Assert.False(Shows(scene.Slots[1].Find("Finish")));
        // Stats gain all 5 rubies at once, while the visible total counts up one per second.
        Assert.Equal(overallRubies + 5, StatsManager.overallRubies);
        Assert.Equal(missionsCompleted + 1, StatsManager.missionsCompleted);

        var next = SaveManager._saveData.Missions[3];
        Assert.Same(next, Slot(1));
        Assert.Equal(3, scene.Missions.currentIDs[1]);
        Assert.Equal(4, MissionManager.missionsDispensed);
        Assert.Equal(next.Name, scene.Show(1, "Name"));
        // The new mission at index 3 picks up the net worth already reported, so 50000 shows as
        // 50%.
        Assert.Equal("50%", scene.Show(1, "Percent"));

        Run("wait 1");
        Assert.Equal((1, "1"), (scene.Game.rubies, scene.Rubies.text));
        Run("wait 1.1");
        Assert.Equal((5, "5"), (scene.Game.rubies, scene.Rubies.text));
        Assert.False(Shows(scene.Toast.transform));
    }

    [Fact]
    public void AClaimWithTheListUsedUpLeavesTheSlotEmpty()
    {
        Run("tap 1000");
        // Setting the dispensed count to the list size leaves nothing for the claim to hand out.
        MissionManager.missionsDispensed = SaveManager._saveData.Missions.Count;
        Run("claim 2");
        Assert.Null(Slot(1));
        Assert.Equal(-1, scene.Missions.currentIDs[1]);
        Assert.Equal("---", scene.Show(1, "Name"));
        Assert.Equal(LocalizationText.GetText("NoMoreMissions"), scene.Show(1, "Descr"));
        // No slot is finished after the claim, so the badge hides.
        Assert.False(Shows(scene.Badge));
    }

    [Fact]
    public void ThePanelClosesAfterItShrinksUnlessOpenedAgain()
    {
        Run("open");
        Assert.True(Shows(scene.Panel));
        // Closing starts a shrink; 0.3 s later the panel is still shown.
        Run("wait 0.4", "close", "wait 0.3");
        Assert.True(Shows(scene.Panel));
        Run("wait 0.1");
        Assert.False(Shows(scene.Panel));
        Assert.Equal(0, scene.Panel.localScale.x);
        // Opening again 0.2 s into the shrink cancels the close, and the panel returns to full
        // scale.
        Run("open", "wait 0.4", "close", "wait 0.2", "open", "wait 0.5");
        Assert.True(Shows(scene.Panel));
        Assert.Equal(1, scene.Panel.localScale.x);
    }

    [Fact]
    public void NamesWrapPerTypeAndSlotsAreMatchedByThresholdAndType()
    {
        var taps = SaveManager._saveData.Missions.Where(m => m.Type == MissionType.Tap).ToList();
        Assert.Equal(LocalizationText.GetText("Tap7"), taps[6].Name);
        // Tap names cycle through seven keys, so the eighth Tap takes Tap1 again.
        Assert.Equal(LocalizationText.GetText("Tap1"), taps[7].Name);

        Put(0, new Mission(MissionType.Tap, 1234, 0));
        Put(1, new Mission(MissionType.Tap, 1000, 0));
        Put(2, new Mission(MissionType.UpgradeTo, 5, 0, 1));
        Run("language");
        // After a language change, a threshold with no match in the list gets the name "???", but
        // its objective is rebuilt from type and threshold.
        Assert.Equal(("???", "Tap the anvil 1234 times"), (Slot(0).Name, Slot(0).Objective));
        Assert.Equal(taps[0].Name, Slot(1).Name);
        Assert.Equal("Upgrade the shield to level 5", Slot(2).Objective);
    }

    [Fact]
    public void QuitSavesAndTheNextStartResumesWithoutRebuildingTheList()
    {
        Slot(2).StartingValue = 7;
        Run("tap 1000", "claim 2", "make 500", "worth 30000", "gps 40", "quit");
        string[] names = Enumerable.Range(0, 3).Select(i => scene.Show(i, "Name")).ToArray();
        scene.Dispose();
        SaveManager.Load();
        scene = new Scene();

        Assert.Equal(4, MissionManager.missionsDispensed);
        Assert.Equal(new[] { 0, 3, 2 }, scene.Missions.currentIDs);
        Assert.Equal(names, Enumerable.Range(0, 3).Select(i => scene.Show(i, "Name")));
        // The percentages come from the saved values: 500/2000, 30000 of the net worth goal (30%),
        // and 40/100.
        Assert.Equal(new[] { "25%", "30%", "40%" }, Enumerable.Range(0, 3).Select(i => scene.Show(i, "Percent")));
        Assert.Equal(7, Slot(2).StartingValue);
        Assert.Equal(500, SaveManager._saveData.Missions[0].ActualValue);
    }

    [Fact]
    public void NumbersKeepTwoDecimalsAndTurnScientificFromAMillion()
    {
        // Invariant culture fixes "." as the decimal separator for the expected strings.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Assert.Equal("999999.99", NumbersTools.Format(999999.994));
        // From a million up, numbers are written in exponent form.
        Assert.Equal("1e+6", NumbersTools.Format(1e6));
        Assert.Equal("1.5e+100", NumbersTools.Format(1.5e100));
    }
}
