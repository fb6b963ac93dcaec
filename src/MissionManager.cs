/*
 * Tracks three active mission slots: it builds and stores one long, interleaved mission list,
 * hands missions out to the slots in list order, turns game events into slot progress, and drives
 * the mission panel and the reward animations. Start reads the dispense counter and builds the
 * list only when the saved list is empty. It then loads or fills the slots and starts a repeating
 * ten-second playtime timer. The On... handlers update ActualValue for slots of the matching type
 * and call RefreshMissionInfo, which also detects completion and updates the badge. Complete pays
 * out a finished slot and puts the next list entry into it, or empties the slot once the list is
 * used up; missionsDispensed, the saved list and the currentMissions/currentIDs arrays must stay
 * in step through all of this.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MissionManager : MonoBehaviour
{
    #region Singleton Setup
    /// <summary>
    /// Set in Awake to the first MissionManager that wakes; other scripts reach the manager through
    /// it.
    /// </summary>
    public static MissionManager Instance { get; private set; }
    /// <summary>
    /// Singleton Awake
    /// </summary>
    void Awake()
    {
        // if the singleton hasn't been initialized yet
        if (Instance == null)
        {
            Instance = this; //Review: Avoid doing this in Awake()
        }
        else if (Instance != this)
        {
            // A later duplicate destroys its whole GameObject, so only the first manager keeps
            // handling missions.
            Destroy(gameObject);
        }
    }
    #endregion

    private const int AVAILABLE_MISSIONS = 164; //Review: Unused
    /// <summary>
    /// Number of mission slots; it sizes currentMissions and currentIDs, and mPanel is indexed by
    /// the same slot numbers.
    /// </summary>
    public const int MISSIONS_NUMBER = 3;
    [SerializeField] private Transform panel; //Review: This is typically a simple Gameobject being toggled on/off, you could simply have the gameObject in the SetActive (true/false) state when needed
    /// <summary>
    /// Badge holder; its "Image" child shows how many finished missions are still unclaimed.
    /// </summary>
    [SerializeField] private Transform icon;
    /// <summary>
    /// One UI panel per slot, searched by child names such as "Name", "Percent", "Slider",
    /// "Reward", "Descr", "Finish" and "Ruby".
    /// </summary>
    [SerializeField] private Transform[] mPanel;
    [SerializeField] private Transform rubyPrefab;
    /// <summary>
    /// The mission in each slot, or null when no mission was left to hand out.
    /// </summary>
    public Mission[] currentMissions;
    /// <summary>
    /// For each slot, the index in the saved mission list of the mission it holds, or -1 when the
    /// slot is empty.
    /// </summary>
    [HideInInspector] public int[] currentIDs;
    /// <summary>
    /// Index of the next saved-list entry to hand out; it only grows, so each entry is dispensed at
    /// most once.
    /// </summary>
    public static int missionsDispensed;
    /// <summary>
    /// Missions detected as finished but not yet claimed through Complete; this drives the badge
    /// number.
    /// </summary>
    private int finishedMissions;
    /// <summary>
    /// Throttle flag for OnGoldMade; it is false during the two seconds after a refresh.
    /// </summary>
    private bool refreshAllowed = true;

    private void Start()
    {
        // A missing key falls back to zero, so a fresh save starts dispensing from the head of the
        // list.
        if (SaveManager.HasKey("MissionsDispensed"))
        {
            missionsDispensed = SaveManager.GetInt("MissionsDispensed", 0);
        }
        else
        {
            missionsDispensed = 0;
        }

        // Allocated before LoadMissions, which writes each slot's ID into it.
        currentIDs = new int[MISSIONS_NUMBER];
        finishedMissions = 0;

        // The list is built only on an empty save; otherwise the stored list and its order are
        // reused.
        if (SaveManager._saveData.Missions.Count == 0)
        {
            SetupAvailableMissions();
        }

        LoadMissions();

        // Starts the self-restarting ten-second playtime tick.
        StartCoroutine(OnTimeSpend());
    }

    public void Open()
    {
        // Cancels a Close queued by StartClosing, so reopening during the shrink tween isn't
        // undone when the old timer fires.
        CancelInvoke("Close");
        panel.gameObject.SetActive(true);
        panel.DOScale(1.0f, 0.35f).SetEase(Ease.OutBack); 
    }

    public void StartClosing()
    {
        // The delay equals the shrink tween's length, so the panel is deactivated just as it
        // reaches scale zero.
        Invoke("Close", 0.35f);
        panel.DOScale(0, 0.35f).SetEase(Ease.InBack);
    }

    private void Close()
    {
        panel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Redraws one slot's panel from its mission. The name text is rewritten only when newMission
    /// is true, so routine progress updates leave it alone.
    /// </summary>
    public void RefreshMissionInfo(int index, bool newMission = false)
    {
        // An empty slot gets placeholders and the localized "NoMoreMissions" text, and no
        // completion check runs.
        if(currentMissions[index] == null)
        {
            mPanel[index].Find("Name").GetComponent<Text>().text = "---";
            mPanel[index].Find("Percent").GetComponent<Text>().text = "---";
            mPanel[index].Find("Slider").GetComponent<Slider>().value = 0;
            mPanel[index].Find("Reward").GetComponent<Text>().text = "-";
            mPanel[index].Find("Descr").GetComponent<Text>().text = LocalizationText.GetText("NoMoreMissions");
            return;
        }
        // Fraction of the goal reached; e.g. ActualValue 900 of Threshold 2000 gives 0.45.
        var progress = currentMissions[index].ActualValue / currentMissions[index].Threshold;

        if (newMission)
        {
            mPanel[index].Find("Name").GetComponent<Text>().text = currentMissions[index].Name;
        }

        if (progress < 1)
        {
            // 0.45 shows as "45%" and 0.4567 as "45.67%"; at most two decimals are kept.
            mPanel[index].Find("Percent").GetComponent<Text>().text = string.Format("{0}%", (progress * 100).ToString("0.##"));
            mPanel[index].Find("Slider").GetComponent<Slider>().value = (float)progress;
            mPanel[index].Find("Descr").GetComponent<Text>().text = string.Format("{0}\n{1}/{2}", currentMissions[index].Objective, NumbersTools.Format(currentMissions[index].ActualValue), NumbersTools.Format(currentMissions[index].Threshold));
        }
        else
        {
            // At or past the goal, the bar is pinned full and the counter shows
            // threshold/threshold, so overshoot such as 2300/2000 is never displayed.
            mPanel[index].Find("Percent").GetComponent<Text>().text = "100%";
            mPanel[index].Find("Slider").GetComponent<Slider>().value = 1;
            mPanel[index].Find("Descr").GetComponent<Text>().text = string.Format("{0}\n{1}/{1}", currentMissions[index].Objective, NumbersTools.Format(currentMissions[index].Threshold));
        }

        mPanel[index].Find("Reward").GetComponent<Text>().text = currentMissions[index].Reward.ToString();
        // Every refresh also checks for completion, so the progress handlers need nothing else to
        // flag a finished mission.
        CheckForCompletion(index);
    }

    /// <summary>
    /// Skips missions already flagged Completed. When the mission's own check passes, it shows the
    /// slot's Finish object, raises the badge count and pulses the badge.
    /// </summary>
    private void CheckForCompletion(int index)
    {
        if (currentMissions[index].Completed)
        {
            return;
        }

        if (currentMissions[index].CheckForCompletion())
        {
            finishedMissions++; //Review: This could probably be named updatedCompletedCount or something <- this is slightly confusing (missions vs completed missions)
            mPanel[index].Find("Finish").gameObject.SetActive(true);
            icon.Find("Image").GetComponentInChildren<Text>().text = finishedMissions.ToString();
            icon.Find("Image").gameObject.SetActive(true);
            /// Setup Tween do scale a sequence or smth that will thrill/wiggle the icon
            Sequence s = DOTween.Sequence();
            // The pulse grows the badge to three times its size over half a second, then shrinks
            // it back over another half, played in sequence.
            s.Append(icon.Find("Image").DOScale(3.0f, 0.5f));
            s.Append(icon.Find("Image").DOScale(1.0f, 0.5f));
            s.Play();
        }
    }

    /// <summary>
    /// Spawns one ruby per reward unit at the slot's "Ruby" child, under the Canvas. Each ruby
    /// flies to the local position of the RubyTarget object while spinning a full turn over one
    /// second.
    /// </summary>
    IEnumerator RubyAnim(int index, int rubies)
    {
        Transform parent = GameObject.Find("Canvas").transform;
        Vector3 targetPos = GameObject.Find("RubyTarget").transform.localPosition;
        for (int i = 0; i < rubies; i++)
        {
            Transform ruby = Instantiate(rubyPrefab, mPanel[index].Find("Ruby").position, Quaternion.Euler(0f, 0f, 0f), parent);
            ruby.DOLocalMove(targetPos, 1f);
            ruby.DOLocalRotate(new Vector3(0, 0, 360), 1f, RotateMode.FastBeyond360);
            // Each ruby schedules its own +1, so the ruby counter rises as the rubies arrive
            // instead of all at once.
            StartCoroutine(RubyIncrement());
            // Destroyed when its one-second flight ends.
            Destroy(ruby.gameObject, 1.0f);
            // Staggers the rubies by 0.05 to 0.25 seconds of real time, so the animation also runs
            // when timeScale is zero.
            yield return new WaitForSecondsRealtime(Random.Range(0.05f, 0.25f));
        }
    }

    IEnumerator RubyIncrement() //waits a sec for the ruby to collide before increasing the quantity
    {
        // The real-time wait matches the one-second flight of the ruby that started it.
        yield return new WaitForSecondsRealtime(1);
        GameManager.Instance.rubies++;
        GameManager.Instance.RefreshRubies(); //Review: doesn't this do a lot of work in a fraction of a second?
    }

    /// <summary>
    /// Claims a finished slot: it lowers the badge count, pays the reward, updates stats and loads
    /// the next mission into the slot.
    /// </summary>
    public void Complete(int index)
    {
        Toast.Instance.ShowToast(LocalizationText.GetText("MissionCompleted"), 2);
        
        // Balances the increment in CheckForCompletion; at zero the badge is hidden instead of
        // showing 0.
        finishedMissions--;

        if (finishedMissions > 0)
        {
            icon.Find("Image").GetComponentInChildren<Text>().text = finishedMissions.ToString();
        }
        else
        {
            icon.Find("Image").gameObject.SetActive(false);
        }

        mPanel[index].Find("Finish").gameObject.SetActive(false);
        // Rubies reach GameManager one at a time through RubyAnim, while the overall stats below
        // are updated at once.
        StartCoroutine(RubyAnim(index, currentMissions[index].Reward));
        StatsManager.overallRubies += currentMissions[index].Reward;
        StatsManager.missionsCompleted++;
        Debug.Log(string.Format("Missions dispensed: {0}", missionsDispensed));
        // Missions are taken strictly in list order; missionsDispensed points at the next unused
        // entry.
        if (missionsDispensed < SaveManager._saveData.Missions.Count)
        {
            currentMissions[index] = SaveManager._saveData.Missions[missionsDispensed];
            currentIDs[index] = missionsDispensed;
            // Reach-type and upgrade missions measure a current level rather than a sum since
            // dispensing. They therefore start from the live gold per second, net worth or item
            // upgrade level.
            if (currentMissions[index].Type == ForgeCraftEnumerations.MissionType.ReachGPS)
            {
                currentMissions[index].ActualValue = GameManager.Instance.goldPerSec;
            }
            else if (currentMissions[index].Type == ForgeCraftEnumerations.MissionType.ReachNetWorth)
            {
                currentMissions[index].ActualValue = GameManager.Instance.GetWorth();
            }
            else if (currentMissions[index].Type == ForgeCraftEnumerations.MissionType.UpgradeTo)
            {
                // Index selects the entry of itemsToForge whose upgrade level counts.
                currentMissions[index].ActualValue = GameManager.Instance.itemsToForge[currentMissions[index].Index].UpgradeLevel;
            }
            missionsDispensed++;
        }
        else
        {
            // When the list is used up, the slot stays empty and RefreshMissionInfo shows the
            // placeholders.
            currentMissions[index] = null;
            currentIDs[index] = -1;
        }

        // newMission is true so the new mission's name replaces the old one.
        RefreshMissionInfo(index, true);
        SfxManager.Instance.PlayOpenCashSound();
    }

    /// <summary>
    /// Tap goals are multiplied by 100, so 10 becomes 1000 taps. The result is sorted ascending so
    /// easier goals come first.
    /// </summary>
    private List<Mission> SetupTapMissions()
    {
        List<Mission> missions = new List<Mission>();

        Queue<int> goals = new Queue<int>(new int[]
        {
            20, 48, 29, 32, 17, 39, 21, 45, 25, 10, 35, 44, 11, 47, 30, 14, 28, 16, 42, 22, 36, 38, 46, 31, 50
        });

        // The queue only walks the table once; the OrderBy at the end decides the order.
        while (goals.Any())
        {
            missions.Add(new Mission(ForgeCraftEnumerations.MissionType.Tap, goals.Dequeue() * 100, 0));
        }

        return missions.OrderBy(mission => mission.Threshold).ToList();
    }

    /// <summary>
    /// Forge goals are multiplied by 10, so 10 becomes 100 items forged, sorted ascending.
    /// </summary>
    private List<Mission> SetupForgeMissions()
    {
        List<Mission> missions = new List<Mission>();

        Queue<int> goals = new Queue<int>(new int[]
        {
            22, 19, 24, 10, 41, 38, 32, 45, 15, 30, 21, 44, 46, 37, 50, 26, 48, 31, 40, 42, 29, 25, 33, 49, 34
        });

        while (goals.Any())
        {
            missions.Add(new Mission(ForgeCraftEnumerations.MissionType.Forge, goals.Dequeue() * 10, 0));
        }

        return missions.OrderBy(mission => mission.Threshold).ToList();
    }

    /// <summary>
    /// Playtime goals are used as given. OnTimeSpend counts playtime in hours, so 0.57 means about
    /// 34 minutes.
    /// </summary>
    private List<Mission> SetupPlayForMissions()
    {
        List<Mission> missions = new List<Mission>();

        Queue<float> goals = new Queue<float>(new float[]
        {
            1.42f, 0.77f, 1.26f, 0.57f, 1.25f, 1.44f, 0.81f, 1.38f, 0.85f, 1.26f, 1.04f, 0.73f, 1.41f
        });

        while (goals.Any())
        {
            missions.Add(new Mission(ForgeCraftEnumerations.MissionType.PlayFor, goals.Dequeue(), 0));
        }

        return missions.OrderBy(mission => mission.Threshold).ToList();
    }

    /// <summary>
    /// Skill-use counts are used as given, sorted ascending.
    /// </summary>
    private List<Mission> SetupUseSkillMissions()
    {
        List<Mission> missions = new List<Mission>();

        Queue<int> goals = new Queue<int>(new int[]
        {
            3, 5, 6, 7, 9, 10, 11, 12, 13, 15, 16, 17, 18, 19, 20, 21
        });

        while (goals.Any())
        {
            missions.Add(new Mission(ForgeCraftEnumerations.MissionType.UseSkill, goals.Dequeue(), 0));
        }

        return missions.OrderBy(mission => mission.Threshold).ToList();
    }

    /// <summary>
    /// Distance goals are used as given, sorted ascending; progress comes from both minigame
    /// game-over handlers.
    /// </summary>
    private List<Mission> SetupCoverDistanceMissions()
    {
        List<Mission> missions = new List<Mission>();

        Queue<int> goals = new Queue<int>(new int[]
        {
            4841, 3152, 5233, 5577, 2531, 2731, 3241, 5182, 3300, 2664, 3806, 3116, 4075, 3799, 3086
        });

        while (goals.Any())
        {
            missions.Add(new Mission(ForgeCraftEnumerations.MissionType.CoverDistance, goals.Dequeue(), 0));
        }

        return missions.OrderBy(mission => mission.Threshold).ToList();
    }

    /// <summary>
    /// Jumper score goals, sorted ascending; progress sums scores across games, so no single game
    /// has to reach the goal.
    /// </summary>
    private List<Mission> SetupJumperScoreMissions()
    {
        List<Mission> missions = new List<Mission>();

        Queue<int> goals = new Queue<int>(new int[]
        {
            20, 35, 45, 60, 70, 95, 120, 150, 200, 350
        });

        while (goals.Any())
        {
            missions.Add(new Mission(ForgeCraftEnumerations.MissionType.JumperScore, goals.Dequeue(), 0));
        }

        return missions.OrderBy(mission => mission.Threshold).ToList();
    }

    /// <summary>
    /// Runner score goals, summed across runs like the jumper ones.
    /// </summary>
    private List<Mission> SetupRunnerScoreMissions()
    {
        List<Mission> missions = new List<Mission>();

        Queue<int> goals = new Queue<int>(new int[]
        {
            60, 105, 135, 180, 210, 285, 360, 450, 600, 1050
        });

        while (goals.Any())
        {
            missions.Add(new Mission(ForgeCraftEnumerations.MissionType.RunnerScore, goals.Dequeue(), 0));
        }

        return missions.OrderBy(mission => mission.Threshold).ToList();
    }

    /// <summary>
    /// Unlockable purchase counts, sorted ascending.
    /// </summary>
    private List<Mission> SetupBuyUnlockablesMissions()
    {
        List<Mission> missions = new List<Mission>();

        Queue<int> goals = new Queue<int>(new int[]
        {
            3, 5, 10, 15, 20, 25, 30, 50, 75, 100, 110, 125, 130, 150, 200
        });

        while (goals.Any())
        {
            missions.Add(new Mission(ForgeCraftEnumerations.MissionType.BuyUnlockables, goals.Dequeue(), 0));
        }

        return missions.OrderBy(mission => mission.Threshold).ToList();
    }

    /// <summary>
    /// Gold-per-second targets; each mission's third argument is the gold per second at build time.
    /// </summary>
    private List<Mission> SetupReachGpsMissions()
    {
        List<Mission> missions = new List<Mission>();

        Queue<double> goals = new Queue<double>(new double[]
        {
            100, 5000, 250000, 1.5e+07, 2e+09, 7e+11, 3e+13, 5e+16, 7.5e+18, 1e+22, 1.1e+25, 2.5e+28, 3e+30
            , 1.5e+33, 2e+36, 6e+40, 1.2e+44, 3e+47, 9e+50, 1.5e+54, 2.5e+58, 4.2e+62
            , 5.4e+64, 7.2e+70, 1e+75, 1e+80, 2.5e+84, 3.2e+88, 6.2e+92, 5e+93
        });

        while (goals.Any())
        {
            missions.Add(new Mission(ForgeCraftEnumerations.MissionType.ReachGPS, goals.Dequeue(), GameManager.Instance.goldPerSec));
        }

        return missions.OrderBy(mission => mission.Threshold).ToList();
    }

    /// <summary>
    /// Net worth targets; each mission's third argument is the GetWorth result at build time.
    /// </summary>
    private List<Mission> SetupReachNetWorthMissions()
    {
        List<Mission> missions = new List<Mission>();

        Queue<double> goals = new Queue<double>(new double[]
        {
            100000, 15000000, 35000000000, 55000000000000, 75000000000000000, 9.5e+19, 1.5e+23, 3.5e+27, 5.5e+31, 7.5e+35, 9.5e+39, 1.5e+44, 3.5e+49, 5.5e+54, 7.5e+59
            , 9.5e+64, 1.5e+70, 3.5e+76, 5.5e+82, 7.5e+88, 9.5e+94, 1.5e+100
        });

        while (goals.Any())
        {
            missions.Add(new Mission(ForgeCraftEnumerations.MissionType.ReachNetWorth, goals.Dequeue(), GameManager.Instance.GetWorth()));
        }

        return missions.OrderBy(mission => mission.Threshold).ToList();
    }

    /// <summary>
    /// Gold-spent totals that start at zero and grow through OnGoldSpend.
    /// </summary>
    private List<Mission> SetupSpendGoldMissions()
    {
        List<Mission> missions = new List<Mission>();

        Queue<double> goals = new Queue<double>(new double[]
        {
            2000, 250000, 4.5e+08, 6e+11, 8e+14, 1e+18, 2e+21, 4e+25
            , 6e+29, 8e+33, 1e+38, 2e+42, 4e+47, 6e+52, 8e+57
            , 1e+63, 2e+67, 4e+72, 6e+77, 8e+82, 1e+88, 2e+92
        });

        while (goals.Any())
        {
            missions.Add(new Mission(ForgeCraftEnumerations.MissionType.SpendGold, goals.Dequeue(), 0));
        }

        return missions.OrderBy(mission => mission.Threshold).ToList();
    }

    /// <summary>
    /// Gold-earned totals using the same table as spending; they grow through OnGoldMade.
    /// </summary>
    private List<Mission> SetupMakeGoldMissions()
    {
        List<Mission> missions = new List<Mission>();

        Queue<double> goals = new Queue<double>(new double[]
        {
            2000, 250000, 4.5e+08, 6e+11, 8e+14, 1e+18, 2e+21, 4e+25
            , 6e+29, 8e+33, 1e+38, 2e+42, 4e+47, 6e+52, 8e+57
            , 1e+63, 2e+67, 4e+72, 6e+77, 8e+82, 1e+88, 2e+92
        });

        while (goals.Any())
        {
            missions.Add(new Mission(ForgeCraftEnumerations.MissionType.MakeGold, goals.Dequeue(), 0));
        }

        return missions.OrderBy(mission => mission.Threshold).ToList();
    }

    /// <summary>
    /// Builds the whole saved mission list by round robin over the per-type queues. Each round adds
    /// at most one mission of each type in a fixed type order, and each type gives up its easiest
    /// remaining goal first.
    /// </summary>
    private void SetupAvailableMissions()
    {
        var TapMissions = new Queue<Mission>(SetupTapMissions());
        var ForgeMissions = new Queue<Mission>(SetupForgeMissions());
        var PlayForMissions = new Queue<Mission>(SetupPlayForMissions());
        var UseSkillMissions = new Queue<Mission>(SetupUseSkillMissions());
        var CoverDistanceMissions = new Queue<Mission>(SetupCoverDistanceMissions());
        var JumperScoreMissions = new Queue<Mission>(SetupJumperScoreMissions());
        var RunnerScoreMissions = new Queue<Mission>(SetupRunnerScoreMissions());
        var BuyUnlockablesMissions = new Queue<Mission>(SetupBuyUnlockablesMissions());
        var ReachGpsMissions = new Queue<Mission>(SetupReachGpsMissions());
        var ReachNetWorthMissions = new Queue<Mission>(SetupReachNetWorthMissions());
        var SpendGoldMissions = new Queue<Mission>(SetupSpendGoldMissions());
        var MakeGoldMissions = new Queue<Mission>(SetupMakeGoldMissions());

        SaveManager._saveData.Missions = new List<Mission>();
        bool oddPlayFor = false;

        // Runs until the longest queue is empty; shorter queues simply stop contributing.
        while (TapMissions.Any() || ForgeMissions.Any() || PlayForMissions.Any() || UseSkillMissions.Any() || CoverDistanceMissions.Any()
            || JumperScoreMissions.Any() || RunnerScoreMissions.Any() || BuyUnlockablesMissions.Any() || ReachGpsMissions.Any() || ReachNetWorthMissions.Any()
            || SpendGoldMissions.Any() || MakeGoldMissions.Any())
        {
            // For example, round one adds MakeGold 2000, Tap 1000, ReachGPS 100 and so on, ending
            // with RunnerScore 60.
            if (MakeGoldMissions.Any())
            {
                SaveManager._saveData.Missions.Add(MakeGoldMissions.Dequeue());
            }

            if (TapMissions.Any())
            {
                SaveManager._saveData.Missions.Add(TapMissions.Dequeue());
            }

            if (ReachGpsMissions.Any())
            {
                SaveManager._saveData.Missions.Add(ReachGpsMissions.Dequeue());
            }

            if (ReachNetWorthMissions.Any())
            {
                SaveManager._saveData.Missions.Add(ReachNetWorthMissions.Dequeue());
            }

            if (BuyUnlockablesMissions.Any())
            {
                SaveManager._saveData.Missions.Add(BuyUnlockablesMissions.Dequeue());
            }

            if (SpendGoldMissions.Any())
            {
                SaveManager._saveData.Missions.Add(SpendGoldMissions.Dequeue());
            }

            if (CoverDistanceMissions.Any())
            {
                SaveManager._saveData.Missions.Add(CoverDistanceMissions.Dequeue());
            }

            //will only add playformission once every 2 iterations just so they won't stack on the misison panel
            if (!oddPlayFor && PlayForMissions.Any())
            {
                SaveManager._saveData.Missions.Add(PlayForMissions.Dequeue());
            }
            // The flag flips every round whether or not a mission was added, so PlayFor entries
            // land in rounds one, three, five and so on.
            oddPlayFor = !oddPlayFor;

            if (JumperScoreMissions.Any())
            {
                SaveManager._saveData.Missions.Add(JumperScoreMissions.Dequeue());
            }

            if (ForgeMissions.Any())
            {
                SaveManager._saveData.Missions.Add(ForgeMissions.Dequeue());
            }

            if (UseSkillMissions.Any())
            {
                SaveManager._saveData.Missions.Add(UseSkillMissions.Dequeue());
            }

            if (RunnerScoreMissions.Any())
            {
                SaveManager._saveData.Missions.Add(RunnerScoreMissions.Dequeue());
            }
        }

        // Names and objectives are filled in only after the whole list exists, because naming
        // walks the list in order.
        OnChangeLanguage();
    }

    /// <summary>
    /// Sets a localized name and objective on every saved mission, then copies them onto the slot
    /// missions.
    /// </summary>
    public void OnChangeLanguage()
    {
        string objective = string.Empty;
        string missionName = string.Empty;

        // Per-type name counters, indexed by the type's integer value. A type's n-th mission gets
        // the key of its type name plus the counter, e.g. "Tap1", "Tap2".
        int[] missionIds = new int[13] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
        // When a counter passes its type's limit it wraps back to 1; with limit 7, the eighth
        // mission reuses suffix 1.
        int[] missionIdLimits = new int[13] { 7, 6, 6, 7, 4, 6, 10, 7, 4, 3, 3, 6, 5 };

        foreach (var mission in SaveManager._saveData.Missions)
        {
            // The type's text is a format string. Its placeholder takes the formatted threshold,
            // and for UpgradeTo the lowercased recipe name comes first.
            objective = LocalizationText.GetText(mission.Type.ToString());
            if (mission.Type == ForgeCraftEnumerations.MissionType.UpgradeTo)
                objective = string.Format(objective, LocalizationText.GetText("RecipeName" + (mission.Index + 1)).ToLower(), NumbersTools.Format(mission.Threshold));
            else
                objective = string.Format(objective, NumbersTools.Format(mission.Threshold));
            missionName = LocalizationText.GetText(string.Format("{0}{1}", mission.Type.ToString(), missionIds[(int)mission.Type]));
            missionIds[(int)mission.Type]++;
            if (missionIds[(int)mission.Type] > missionIdLimits[(int)mission.Type])
            {
                missionIds[(int)mission.Type] = 1;
            }
            mission.ChangeLanguage(missionName, objective);
        }

        CurrentMissionsLanguageChange();
    }

    /// <summary>
    /// Slot missions rebuilt from saved keys are separate objects. Their texts are therefore copied
    /// from the list entry that has the same Threshold and Type.
    /// </summary>
    private void CurrentMissionsLanguageChange()
    {
        if (currentMissions == null) return;
        for (int i = 0; i < currentMissions.Length; i++)
        {

            if (currentMissions[i] != null)
            {
                var m = SaveManager._saveData.Missions.Find(x => x.Threshold == currentMissions[i].Threshold && x.Type == currentMissions[i].Type);
                // With no match, the objective is rebuilt from the type and the name is set to
                // "???".
                if (m != null) currentMissions[i].ChangeLanguage(m.Name, m.Objective);
                else
                {
                    string objective = LocalizationText.GetText(currentMissions[i].Type.ToString());
                    if (currentMissions[i].Type == ForgeCraftEnumerations.MissionType.UpgradeTo)
                        objective = string.Format(objective, LocalizationText.GetText("RecipeName" + (currentMissions[i].Index + 1)).ToLower(), NumbersTools.Format(currentMissions[i].Threshold));
                    else
                        objective = string.Format(objective, NumbersTools.Format(currentMissions[i].Threshold));
                    currentMissions[i].ChangeLanguage("???", objective);
                }

            }
        }
    }

    /// <summary>
    /// Fills each slot from its saved per-slot keys when they exist; otherwise it takes the next
    /// undispensed entry of the list.
    /// </summary>
    private void LoadMissions()
    {
        currentMissions = new Mission[MISSIONS_NUMBER];

        for (int i = 0; i < currentMissions.Length; i++)
        {
            // Keys are numbered from 1, so slot 0 reads "Mission1Type", "Mission1Threshold" and so
            // on.
            if (SaveManager.HasKey(string.Format("Mission{0}Type", i + 1)))
            {
                var missionType = (ForgeCraftEnumerations.MissionType)SaveManager.GetInt(string.Format("Mission{0}Type", i + 1));

                // Reach and upgrade missions also restore their starting value and item index; the
                // other types are rebuilt with a zero start.
                if(missionType == ForgeCraftEnumerations.MissionType.ReachGPS || missionType == ForgeCraftEnumerations.MissionType.ReachNetWorth || missionType == ForgeCraftEnumerations.MissionType.UpgradeTo)
                {
                    currentMissions[i] = new Mission(missionType, 
                                                    System.Convert.ToDouble(SaveManager.GetString(string.Format("Mission{0}Threshold", i + 1))), 
                                                    System.Convert.ToDouble(SaveManager.GetString(string.Format("Mission{0}StartingValue", i + 1))),
                                                    SaveManager.GetInt(string.Format("Mission{0}Index", i + 1)));
                }
                else
                {
                    currentMissions[i] = new Mission(missionType, System.Convert.ToDouble(SaveManager.GetString(string.Format("Mission{0}Threshold", i + 1))), 0.0d);
                }
                currentIDs[i] = SaveManager.GetInt(string.Format("Mission{0}ID", i + 1));
                // Saved progress is assigned after construction, so it replaces whatever the
                // constructor stored.
                currentMissions[i].ActualValue = System.Convert.ToDouble(SaveManager.GetString(string.Format("Mission{0}ActualValue", i + 1)));
            }
            else
            {
                // Follows the same dispensing rule as Complete: take the next entry and advance
                // the counter, or leave the slot empty with ID -1.
                if (missionsDispensed < SaveManager._saveData.Missions.Count)
                {
                    currentMissions[i] = SaveManager._saveData.Missions[missionsDispensed];
                    currentIDs[i] = missionsDispensed;
                    missionsDispensed++;
                }
                else
                {
                    currentMissions[i] = null;
                    currentIDs[i] = -1;
                }
            }

            // Texts are set before the refresh so that RefreshMissionInfo(i, true) writes the
            // localized name.
            CurrentMissionsLanguageChange();
            RefreshMissionInfo(i, true);
        }
    }

    /// <summary>
    /// Uses scaled time, unlike the real-time waits for rubies and playtime.
    /// </summary>
    IEnumerator AllowRefresh()
    {
        yield return new WaitForSeconds(2);
        refreshAllowed = true;
    }

    /// <summary>
    /// Gold earned is always added, but the panels are redrawn at most once per two seconds.
    /// Completion, which is checked inside RefreshMissionInfo, can therefore show up to two seconds
    /// late.
    /// </summary>
    public void OnGoldMade(double value)
    {
        for (int i = 0; i < currentMissions.Length; i++)
        {
            if (currentMissions[i] != null && currentMissions[i].Type == ForgeCraftEnumerations.MissionType.MakeGold)
            {
                currentMissions[i].ActualValue += value;
                if (refreshAllowed) RefreshMissionInfo(i);
            }
        }
        // The throttle starts even when no slot holds a MakeGold mission.
        if (refreshAllowed)
        {
            StartCoroutine(AllowRefresh());
            refreshAllowed = false;
        }
    }

    public void OnItemForged()
    {
        for (int i = 0; i < currentMissions.Length; i++)
        {
            if (currentMissions[i] != null && currentMissions[i].Type == ForgeCraftEnumerations.MissionType.Forge)
            {
                currentMissions[i].ActualValue++;
                RefreshMissionInfo(i);
            }
        }
    }

    public void OnGoldSpend(double value)
    {
        for (int i = 0; i < currentMissions.Length; i++)
        {
            if (currentMissions[i] != null && currentMissions[i].Type == ForgeCraftEnumerations.MissionType.SpendGold)
            {
                currentMissions[i].ActualValue += value;
                RefreshMissionInfo(i);
            }
        }
    }

    /// <summary>
    /// value is the new upgrade level and is assigned rather than added; only slots whose Index
    /// equals indx are touched.
    /// </summary>
    public void OnItemUpgraded(int value, int indx)
    {
        for (int i = 0; i < currentMissions.Length; i++)
        {
            if (currentMissions[i] != null && currentMissions[i].Type == ForgeCraftEnumerations.MissionType.UpgradeTo && currentMissions[i].Index == indx)
            {
                currentMissions[i].ActualValue = value;
                RefreshMissionInfo(i);
            }
        }
    }

    public void OnUnlockableBought()
    {
        for (int i = 0; i < currentMissions.Length; i++)
        {
            if (currentMissions[i] != null && currentMissions[i].Type == ForgeCraftEnumerations.MissionType.BuyUnlockables)
            {
                currentMissions[i].ActualValue++;
                RefreshMissionInfo(i);
            }
        }
    }

    /// <summary>
    /// Assigns the new gold per second rather than adding it, since these missions track a level.
    /// </summary>
    public void OnGPSChanged(double value)
    {
        if (currentMissions == null) return;
        for (int i = 0; i < currentMissions.Length; i++)
        {
            if (currentMissions[i] != null && currentMissions[i].Type == ForgeCraftEnumerations.MissionType.ReachGPS)
            {
                currentMissions[i].ActualValue = value;
                RefreshMissionInfo(i);
            }
        }
    }

    /// <summary>
    /// Assigns the new net worth rather than adding it, as with gold per second.
    /// </summary>
    public void OnNetWorthChanged(double value)
    {
        for (int i = 0; i < currentMissions.Length; i++)
        {
            if (currentMissions[i] != null && currentMissions[i].Type == ForgeCraftEnumerations.MissionType.ReachNetWorth)
            {
                currentMissions[i].ActualValue = value;
                RefreshMissionInfo(i);
            }
        }
    }

    /// <summary>
    /// This is a coroutine, so callers must run it with StartCoroutine. It waits one scaled second
    /// before applying the game's score and distance.
    /// </summary>
    public IEnumerator OnJumperGameOver(int score, float distance)
    {
        yield return new WaitForSeconds(1);

        for (int i = 0; i < currentMissions.Length; i++)
        {
            if (currentMissions[i] != null && currentMissions[i].Type == ForgeCraftEnumerations.MissionType.JumperScore)
            {
                // Scores add up over games; e.g. games of 12 and 15 count 27 toward a goal of 20.
                currentMissions[i].ActualValue += score;
                RefreshMissionInfo(i);
            }
            else if (currentMissions[i] != null && currentMissions[i].Type == ForgeCraftEnumerations.MissionType.CoverDistance)
            {
                // Each slot matches at most one branch, so score and distance never land on the
                // same mission.
                currentMissions[i].ActualValue += distance;
                RefreshMissionInfo(i);
            }
        }
    }

    /// <summary>
    /// Works like OnJumperGameOver but for runner scores; distance feeds the same CoverDistance
    /// missions.
    /// </summary>
    public IEnumerator OnRunnerGameOver(int score, float distance)
    {
        yield return new WaitForSeconds(1);

        for (int i = 0; i < currentMissions.Length; i++)
        {
            if (currentMissions[i] != null && currentMissions[i].Type == ForgeCraftEnumerations.MissionType.RunnerScore)
            {
                currentMissions[i].ActualValue += score;
                RefreshMissionInfo(i);
            }
            else if (currentMissions[i] != null && currentMissions[i].Type == ForgeCraftEnumerations.MissionType.CoverDistance)
            {
                currentMissions[i].ActualValue += distance;
                RefreshMissionInfo(i);
            }
        }
    }

    public void OnTap()
    {
        for (int i = 0; i < currentMissions.Length; i++)
        {
            if (currentMissions[i] != null && currentMissions[i].Type == ForgeCraftEnumerations.MissionType.Tap)
            {
                currentMissions[i].ActualValue++;
                RefreshMissionInfo(i);
            }
        }
    }

    public void OnSkillUse()
    {
        for (int i = 0; i < currentMissions.Length; i++)
        {
            if (currentMissions[i] != null && currentMissions[i].Type == ForgeCraftEnumerations.MissionType.UseSkill)
            {
                currentMissions[i].ActualValue++;
                RefreshMissionInfo(i);
            }
        }
    }

    /// <summary>
    /// Ticks every ten real seconds and then restarts itself, so the tick repeats for as long as
    /// the object runs coroutines.
    /// </summary>
    public IEnumerator OnTimeSpend()
    {
        yield return new WaitForSecondsRealtime(10);
        for (int i = 0; i < currentMissions.Length; i++)
        {
            if (currentMissions[i] != null && currentMissions[i].Type == ForgeCraftEnumerations.MissionType.PlayFor)
            {
                // Adds 10/3600 ≈ 0.00278 hours per tick, so a 0.57 goal needs about 206 ticks.
                currentMissions[i].ActualValue += 1d / 3600 * 10;
                RefreshMissionInfo(i);
            }
        }
        StartCoroutine(OnTimeSpend());
    }
}
