// An example that does the Unity player's part for the scripts in src/, which Unity cannot run here: it
// builds the scene the editor would have saved, runs the frame loop, presses buttons from typed commands
// and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
    public const string Commands = "Commands: click [N], buy I, fr, en, play, wait S";
    private static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
    private static Button tie, play, flagFR, flagEN;
    private static Image central, background, tieBar;
    private static RectTransform stageBar;
    private static Transform helpersPanel;
    private static Animator explosion;
    private static AudioSource explosionAudio;

    public static void Main()
    {
        Build();
        Console.WriteLine(Screen());
        for (string line; (line = Console.ReadLine()) != null;)
        {
            Console.WriteLine("\n> " + line + "\n" + Run(line));
        }
    }

    // Builds the scene as the editor would have saved it, then lets 0.3 s of frames pass.
    public static void Build()
    {
        GameObject.sceneRoots.Clear();
        started.Clear();
        Transform ui = new GameObject("Canvas", typeof(RectTransform)).transform;
        GameManager gm = new GameObject("GameManager", typeof(GameManager)).GetComponent<GameManager>();

        Label("MoneyLabel", ui, "Argent", "Money");
        Set(gm, "moneyText", Add<Text>("Money", ui));
        Label("ClickPowerLabel", ui, "Puissance clic", "Click power");
        Set(gm, "clickPowerText", Add<Text>("ClickPower", ui));
        Label("AutoPowerLabel", ui, "Puissance/s", "Power/s");
        Set(gm, "autoPowerText", Add<Text>("AutoPower", ui));
        Set(gm, "currentLevelText", Add<Text>("CurrentLevel", ui));
        Set(gm, "levelProgressText", Add<Text>("LevelProgress", ui));
        Set(gm, "currentProgressText", Add<Text>("CurrentProgress", ui));
        Label("StatsLabel", ui, "Statistiques", "Statistics");
        Set(gm, "StatsText", Add<Text>("Stats", ui));

        background = Add<Image>("Background", ui);
        central = Add<Image>("Tie", ui, typeof(Button));
        tie = central.GetComponent<Button>();
        tie.onClick.AddListener(gm.ClickOnCenterElem);
        tieBar = Add<Image>("TieBar", ui);
        stageBar = Add<RectTransform>("StageBar", ui, typeof(Image));
        explosion = Add<Animator>("Explosion", ui, typeof(AudioSource));
        explosionAudio = explosion.GetComponent<AudioSource>();
        flagFR = Add<Button>("FlagFR", ui, typeof(Image));
        flagEN = Add<Button>("FlagEN", ui, typeof(Image));
        Set(gm, "buttonCentral", central);
        Set(gm, "background", background);
        Set(gm, "progressBarImage", tieBar);
        Set(gm, "progressBarRectTransform", tieBar.GetComponent<RectTransform>());
        Set(gm, "levelProgressBar", stageBar);
        Set(gm, "explosion", explosion);
        Set(gm, "explosionAudio", explosionAudio);
        Set(gm, "flagFR", flagFR);
        Set(gm, "flagEN", flagEN);
        Set(gm, "textLove", Label("LoveText", ui, "Le cœur y est !", "Love is in the air!").gameObject);

        Label("HelpersLabel", ui, "Améliorations", "Upgrades");
        helpersPanel = Add<RectTransform>("Helpers", ui);
        Set(gm, "helpersPanel", helpersPanel);
        // The helper prefab is an asset: it stays out of the scene, so it neither runs nor is found.
        GameObject prefab = new GameObject("Helper", typeof(RectTransform), typeof(Helper));
        GameObject.sceneRoots.Remove(prefab);
        Helper entry = prefab.GetComponent<Helper>();
        Button nextLevel = Add<Button>("NextLevel", prefab.transform, typeof(Image));
        Add<Text>("NextLevelText", nextLevel.transform);
        Set(entry, "nextLevelBt", nextLevel);
        Set(entry, "infoText", Add<Text>("Info", prefab.transform));
        Set(entry, "icon", Add<Image>("Icon", prefab.transform));
        Set(entry, "nameText", Add<Text>("Name", prefab.transform));
        Set(gm, "prefabHelper", prefab);

        Set(gm, "helperNameFr", new List<string> { "Couturier", "Machine à coudre", "Collègue charmante", "Usine" });
        Set(gm, "helperNameEn", new List<string> { "Tailor", "Sewing machine", "Charming colleague", "Factory" });
        Set(gm, "helperBasePrices", new List<long> { 5, 10, 15, 100 });
        Set(gm, "helperBasePowers", new List<long> { 1, 1, 2, 10 });
        Set(gm, "helperSprites", Sprites("helper", 4));
        Set(gm, "bosseSprites", Sprites("boss", 6));
        // One office per five stages, so that all six bosses can be beaten.
        List<Sprite> offices = Sprites("office", 7);
        Set(gm, "officeSprites", offices);
        background.sprite = offices[0];
        Set(gm, "necktieSprite", central.sprite = new Sprite("necktie"));

        LangTextIntro intro = Add<LangTextIntro>("Intro", ui, typeof(Text));
        play = Label("Play", intro.transform, "Jouer", "Play", typeof(Button)).GetComponent<Button>();
        play.onClick.AddListener(gm.HideIntro);
        Set(gm, "intro", intro.gameObject);
        Frames(0.3);
    }

    private static T Add<T>(string name, Transform parent, params Type[] more) where T : Component
    {
        GameObject go = new GameObject(name, new[] { typeof(RectTransform), typeof(T) }.Concat(more).ToArray());
        go.transform.SetParent(parent);
        return go.GetComponent<T>();
    }

    private static LangText Label(string name, Transform parent, string fr, string en, params Type[] more)
    {
        LangText label = Add<LangText>(name, parent, more.Append(typeof(Text)).ToArray());
        Set(label, "FR", fr);
        Set(label, "EN", en);
        return label;
    }

    // Fills a [SerializeField] field, as Unity's scene loading does.
    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    private static List<Sprite> Sprites(string name, int count)
    {
        return Enumerable.Range(1, count).Select(i => new Sprite(name + i)).ToList();
    }

    // Frames of 1/60 s: every MonoBehaviour active in the scene gets its Start once, before its first
    // Update, then its Update each frame.
    public static void Frames(double seconds)
    {
        Time.deltaTime = 1f / 60;
        for (int frame = 0; frame < Math.Round(seconds * 60); frame++)
        {
            List<MonoBehaviour> behaviours = GameObject.ActiveInScene().SelectMany(go => go.GetComponents<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour b in behaviours.Where(started.Add).ToList())
            {
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in behaviours)
            {
                Call(b, "Update");
            }
        }
    }

    private static void Call(MonoBehaviour behaviour, string method)
    {
        behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
    }

    // A press reaches a button only when its object is active and it is interactable, as with Unity's
    // event system; then the given seconds of frames pass.
    private static string Press(Button button, double pause)
    {
        bool reached = button.gameObject.activeInHierarchy && button.interactable;
        if (reached)
        {
            button.onClick.Invoke();
        }
        Frames(pause);
        return reached ? "" : button.gameObject.name + " cannot be pressed\n";
    }

    // Runs one typed command, with pause seconds of frames after each press, and returns the screen.
    public static string Run(string line, double pause = 0.3)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int n = 1;
        double seconds = 0;
        if (words.Length == 0 || words.Length > 2 || (words.Length == 2 && !(words[0] == "wait"
            ? double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)
            : int.TryParse(words[1], out n))))
        {
            return Commands;
        }
        string note = "";
        switch (words[0] + (words.Length == 2 ? " N" : ""))
        {
            case "click":
            case "click N":
                for (int i = 0; i < n; i++)
                {
                    note += Press(tie, pause);
                }
                break;
            case "buy N" when n >= 0 && n < helpersPanel.children.Count:
                note = Press(helpersPanel.children[n].GetComponentInChildren<Button>(), pause);
                break;
            case "fr":
                note = Press(flagFR, pause);
                break;
            case "en":
                note = Press(flagEN, pause);
                break;
            case "play":
                note = Press(play, pause);
                break;
            case "wait N":
                Frames(seconds);
                break;
            default:
                return Commands;
        }
        return note + Screen();
    }

    // Every active Text (its object's name and text, a line each), the sprites, the bars and the
    // explosion if it fired since the last screen.
    public static string Screen()
    {
        List<string> lines = GameObject.ActiveInScene().SelectMany(go => go.GetComponents<Text>())
            .Select(t => t.gameObject.name + ": " + string.Join(" | ", t.text.Split('\n').Select(l => l.Trim()).Where(l => l != "")))
            .ToList();
        lines.Add("Tie: " + central.sprite.name + ", background: " + background.sprite.name);
        lines.Add("Tie bar: " + Fill(tieBar.GetComponent<RectTransform>()) + (tieBar.color.r > tieBar.color.g ? " red" : " green") + ", stage bar: " + Fill(stageBar));
        if (explosion.lastTrigger != null)
        {
            lines.Add("Explosion: " + explosion.lastTrigger + (explosionAudio.played ? ", with its sound" : ""));
            explosion.lastTrigger = null;
            explosionAudio.played = false;
        }
        return string.Join("\n", lines);
    }

    private static string Fill(RectTransform bar)
    {
        return Math.Round(100 * (bar.offsetMax.x + 720) / 720) + "%";
    }
}
