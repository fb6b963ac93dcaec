/*
 * Builds in code a canvas with a ruby target, a hidden missions panel of
 * MissionManager.MISSIONS_NUMBER slots, a badged missions icon, a ruby counter and a toast. It
 * then adds GameManager, SfxManager and MissionManager and fills their private serialized fields
 * by reflection. Run turns one text command into GameManager changes and MissionManager calls, and
 * Screen reads the slots' texts, sliders and active flags back as lines. Dispose destroys the five
 * roots with their children.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scene, built in code as the engine would load it, and the calls that the game's
/// other scripts make, one command a line.
/// </summary>
public class Scene : IDisposable
{
    /// <summary>
    /// Program prints this when a command's number is missing or unreadable, and Run prints it for
    /// an unknown command word; the slot range matches claim, which subtracts one.
    /// </summary>
    public const string Commands = "commands: tap N, forge N, skill N, unlock N, make X, spend X, gps X, worth X, "
        + "upgrade ITEM LEVEL (items from 0), jumper SCORE DISTANCE, runner SCORE DISTANCE, wait SECONDS, claim SLOT (1 to 3), "
        + "open, close, language, quit";

    public readonly MissionManager Missions;
    public readonly GameManager Game;
    public readonly Transform Panel;
    public readonly Transform Badge;
    public readonly Transform[] Slots = new Transform[MissionManager.MISSIONS_NUMBER];
    public readonly Text Rubies;
    public readonly Text Toast;
    private readonly GameObject[] roots;

    public Scene()
    {
        Transform canvas = new GameObject("Canvas").transform;
        Child(canvas, "RubyTarget").localPosition = new Vector3(0, 500, 0);
        Panel = Child(canvas, "MissionsPanel");
        Panel.gameObject.SetActive(false);
        // The panel starts inactive and at zero scale, so the first screen shows it hidden with
        // scale 0.
        Panel.localScale = new Vector3(0, 0, 0);
        for (int i = 0; i < Slots.Length; i++)
        {
            Slots[i] = Child(Panel, "Mission" + (i + 1));
            // Slots stand 200 apart from the top: slot 0 at y 200, slot 1 at 0, slot 2 at -200.
            Slots[i].localPosition = new Vector3(0, 200 - 200 * i, 0);
            foreach (string text in new[] { "Name", "Percent", "Reward", "Descr" }) Add<Text>(Slots[i], text);
            Add<Slider>(Slots[i], "Slider");
            Child(Slots[i], "Finish").gameObject.SetActive(false);
            Child(Slots[i], "Ruby").localPosition = new Vector3(300, 0, 0);
        }
        Transform icon = Child(canvas, "MissionsIcon");
        Badge = Child(icon, "Image");
        Badge.gameObject.SetActive(false);
        Add<Text>(Badge, "Text");
        Rubies = Add<Text>(canvas, "Rubies");
        Rubies.text = "0";
        // The Text sits on a child named Text and the Toast component goes on its parent, so
        // hiding the text leaves the Toast object active.
        Toast = Add<Text>(Child(canvas, "Toast"), "Text");
        Toast.gameObject.SetActive(false);
        Serialize(Toast.transform.parent.gameObject.AddComponent<Toast>(), "text", Toast);
        var rubyPrefab = new GameObject("Ruby");

        var game = new GameObject("GameManager");
        Game = game.AddComponent<GameManager>();
        Serialize(Game, "rubiesText", Rubies);
        Game.itemsToForge = new[] { new Item(), new Item(), new Item() };

        var sfx = new GameObject("SfxManager");
        var sounds = sfx.AddComponent<SfxManager>();
        Serialize(sounds, "source", sfx.AddComponent<AudioSource>());
        Serialize(sounds, "openCashSound", new AudioClip { name = "OpenCash" });

        var missions = new GameObject("MissionManager");
        Missions = missions.AddComponent<MissionManager>();
        Serialize(Missions, "panel", Panel);
        Serialize(Missions, "icon", icon);
        Serialize(Missions, "mPanel", Slots);
        Serialize(Missions, "rubyPrefab", rubyPrefab.transform);

        roots = new[] { canvas.gameObject, rubyPrefab, game, sfx, missions };
        // Runs Start on every behaviour added above, now that all serialized fields are set; no
        // time passes, so only jobs already due run.
        Engine.Step(0);
    }

    /// <summary>
    /// Runs one command; false once the game quits.
    /// </summary>
    public bool Run(string line)
    {
        // Empty entries are dropped, so extra spaces are harmless, and a blank line yields no
        // words, whose null first word falls to default.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A missing word throws IndexOutOfRangeException and bad text throws FormatException, both
        // caught in Program.Main; the invariant culture reads 2.5 with a dot on any machine.
        double Number(int i) => double.Parse(words[i], CultureInfo.InvariantCulture);
        void Repeat(Action action)
        {
            // The count is parsed again on each pass and compared as a double, so tap 2.5 runs
            // three times (n = 0, 1, 2), and 0 or a negative count runs none.
            for (int n = 0; n < Number(1); n++) action();
        }

        switch (words.FirstOrDefault())
        {
            case "tap": Repeat(Missions.OnTap); break;
            case "forge": Repeat(Missions.OnItemForged); break;
            case "skill": Repeat(Missions.OnSkillUse); break;
            case "unlock": Repeat(Missions.OnUnlockableBought); break;
            case "make":
                Game.gold += Number(1);
                Missions.OnGoldMade(Number(1));
                break;
            case "spend":
                Game.gold -= Number(1);
                Missions.OnGoldSpend(Number(1));
                break;
            case "gps":
                Game.goldPerSec = Number(1);
                Missions.OnGPSChanged(Number(1));
                break;
            case "worth":
                Game.gold = Number(1);
                Missions.OnNetWorthChanged(Number(1));
                break;
            case "upgrade":
                // The casts truncate, so upgrade 1.9 3 sets item 1; OnItemUpgraded takes the level
                // first and the item second, the reverse of the command's order.
                Game.itemsToForge[(int)Number(1)].UpgradeLevel = (int)Number(2);
                Missions.OnItemUpgraded((int)Number(2), (int)Number(1));
                break;
            // The coroutine runs now up to its first yield; the rest resumes only on a later
            // Engine.Step, which wait calls.
            case "jumper": Missions.StartCoroutine(Missions.OnJumperGameOver((int)Number(1), (float)Number(2))); break;
            case "runner": Missions.StartCoroutine(Missions.OnRunnerGameOver((int)Number(1), (float)Number(2))); break;
            case "wait": Engine.Step((float)Number(1)); break;
            // Slots are numbered from 1 here and from 0 in Complete, so claim 1 completes slot 0.
            case "claim": Missions.Complete((int)Number(1) - 1); break;
            case "open": Missions.Open(); break;
            case "close": Missions.StartClosing(); break;
            case "language": Missions.OnChangeLanguage(); break;
            case "quit":
                // Quit sends OnApplicationQuit, on which GameManager saves; the false return ends
                // Main's loop, since Quit does not stop the process.
                Application.Quit();
                return false;
            default:
                Console.WriteLine(Commands);
                break;
        }
        return true;
    }

    public string Show(int slot, string child)
    {
        return Slots[slot].Find(child).GetComponent<Text>().text;
    }

    /// <summary>
    /// What the screen shows: the slots, the badge, the rubies, the toast and the panel.
    /// </summary>
    public string Screen()
    {
        // Newlines in the description become " | " so that each slot stays on one line.
        var lines = Slots.Select((slot, i) => string.Format("Mission {0}: {1} | {2} | slider {3} | {4} | reward {5}{6}", i + 1,
            Show(i, "Name"), Show(i, "Percent"), slot.Find("Slider").GetComponent<Slider>().value, Show(i, "Descr").Replace("\n", " | "),
            Show(i, "Reward"), slot.Find("Finish").gameObject.activeSelf ? " | Finish" : "")).ToList();
        lines.Add("badge: " + (Badge.gameObject.activeSelf ? Badge.GetComponentInChildren<Text>().text : "hidden"));
        lines.Add("rubies: " + Rubies.text);
        lines.Add("toast: " + (Toast.gameObject.activeSelf ? Toast.text : "hidden"));
        lines.Add(string.Format("panel: {0}, scale {1}", Panel.gameObject.activeSelf ? "shown" : "hidden", Panel.localScale.x));
        return string.Join(Environment.NewLine, lines);
    }

    // As the engine does when the scene is unloaded.
    public void Dispose()
    {
        foreach (GameObject root in roots) UnityEngine.Object.Destroy(root);
    }

    private static Transform Child(Transform parent, string name)
    {
        Transform child = new GameObject(name).transform;
        child.parent = parent;
        return child;
    }

    private static T Add<T>(Transform parent, string name) where T : Component, new()
    {
        return Child(parent, name).gameObject.AddComponent<T>();
    }

    // Sets a serialized field, as the engine does when it loads the scene.
    private static void Serialize(object target, string field, object value)
    {
        // The name must exactly match a non-public instance field of the target's type, such as
        // GameManager's rubiesText.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
