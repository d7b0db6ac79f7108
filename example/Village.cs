// The host's part, which Unity plays in the game: builds in code the scene that Unity would load,
// wires the fields that its inspector would, and turns typed mouse commands into frames.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Village
{
    /// <summary>Seconds a frame; a power of two, so that times add up exactly.</summary>
    public const float Step = 1f / 32;

    /// <summary>
    /// These are set by Build and read by Run and the tests, and each Build replaces them.
    /// </summary>
    public static GameController gameCon;
    public static AudioSource ambient;
    public static GameObject[] buttons;

    /// <summary>
    /// Index ties the arrays together: button i stands at x = 100 + 100 × i, and held[i], real[i]
    /// and lockoutFields[i] all belong to tags[i].
    /// </summary>
    private static readonly string[] tags = { "Well", "Market", "School", "HealthCenter", "Theater" };

    public static void Build()
    {
        Engine.NewScene();
        // Tagged MainCamera for Camera.main and for UITracker's Awake. It must exist before
        // UITracker is added, because AddComponent runs Awake at once. Looking straight down from
        // height 50, it puts screen point (x, y) over world point (x, 0, y).
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(400, 50, 300);
        camera.AddComponent<Camera>();
        AudioSource speaker = camera.AddComponent<AudioSource>();
        gameCon = camera.AddComponent<GameController>();
        gameCon.sfxSpeaker = speaker;

        GameObject music = new GameObject("Ambient Audio");
        ambient = music.AddComponent<AudioSource>();
        // isPlaying stays true for 20 s after each play.
        ambient.clip = Clip("ambient", 20);
        music.AddComponent<AmbientAudioController>();

        // The menu: a row of buttons along the bottom of the screen.
        buttons = tags.Select((tag, i) =>
        {
            GameObject button = Collide(new GameObject(tag + " Button") { tag = tag }, 30);
            // With radius 30 at z = 40, screen point (100 + 100 × i, 40) hits button i; for
            // example Market, i = 1, is hit at (200, 40).
            button.transform.position = new Vector3(100 + 100 * i, 0, 40);
            button.AddComponent<MeshRenderer>().material = new Material { color = new Color(1, 1, 1, 1) };
            return button;
        }).ToArray();
        // The prefabs are taken out of the scene, so they get no frames and no raycast hits. Held
        // prefabs carry their type's tag, while real ones stay Untagged.
        GameObject[] held = tags.Select(tag => Engine.Prefab(Collide(new GameObject(tag) { tag = tag }, 3))).ToArray();
        GameObject[] real = tags.Select(tag => Engine.Prefab(Collide(new GameObject("Real " + tag), 3))).ToArray();

        GameObject ui = new GameObject("UI");
        BuildingPlacer placer = ui.AddComponent<BuildingPlacer>();
        (placer.well, placer.market, placer.school, placer.health, placer.theater) = (held[0], held[1], held[2], held[3], held[4]);
        (placer.rWell, placer.rMarket, placer.rSchool, placer.rHealth, placer.rTheater) = (real[0], real[1], real[2], real[3], real[4]);
        placer.bounder = Engine.Prefab(new GameObject("Bounder"));
        (placer.pickup, placer.place, placer.cantPlace) = (Clip("pickup", 0.5f), Clip("place", 1), Clip("cantPlace", 1));

        ButtonLockout lockout = ui.AddComponent<ButtonLockout>();
        // A field name that ButtonLockout lacks makes GetField return null, and then SetValue
        // throws.
        Serialize(lockout, "ui_tracker", ui.AddComponent<UITracker>());
        string[] lockoutFields = { "well", "market", "school", "clinic", "theatre" };
        for (int i = 0; i < buttons.Length; i++) Serialize(lockout, lockoutFields[i], buttons[i]);
    }

    /// <summary>Runs one command and prints the status line; an unknown one prints the usage line.</summary>
    public static bool Run(string command)
    {
        // Repeated spaces are dropped, and an empty line has no first word, so it falls to the
        // usage line.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Every accepted command except wait advances exactly one frame.
        int frames = 1;
        switch (words.FirstOrDefault())
        {
            // A wrong word count or a number that does not parse falls to default.
            case "move" when words.Length == 3 && Number(words[1], out float x) && Number(words[2], out float y):
                Input.mousePosition = new Vector3(x, y, 0);
                break;
            case "press":
                // Engine.Frame clears down and up after Update, so a press lasts one frame.
                Input.down = KeyCode.Mouse0;
                break;
            case "release":
                Input.up = KeyCode.Mouse0;
                break;
            case "wait" when words.Length == 2 && Number(words[1], out float seconds):
                // S seconds become round(S × 32) frames; for example 0.3 gives 9.6, so 10 frames,
                // or 0.3125 s. Zero or less runs no frame.
                frames = (int)Math.Round(seconds / Step);
                break;
            default:
                Console.WriteLine("usage: move X Y | press | release | wait S");
                return false;
        }
        for (; frames > 0; frames--) Engine.Frame(Step);
        string available = string.Join(" ", buttons.Where(b => b.GetComponent<Collider>().enabled).Select(b => b.tag));
        // The invariant culture prints times with a point in any locale.
        Console.WriteLine(FormattableString.Invariant(
            $"{Time.time,8:0.00} s  population {gameCon.population}  wells {gameCon.wells.Count} markets {gameCon.markets.Count} schools {gameCon.schools.Count} clinics {gameCon.clinics.Count} theatres {gameCon.theatres.Count}  available: {available}"));
        return true;
    }

    public static void Main()
    {
        Build();
        for (string line; (line = Console.ReadLine()) != null;) Run(line);
    }

    /// <summary>
    /// NumberStyles.Float accepts signs, a decimal point and exponents whatever the locale is.
    /// </summary>
    private static bool Number(string word, out float value) =>
        float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

    private static GameObject Collide(GameObject gameObject, float radius)
    {
        gameObject.AddComponent<Collider>().radius = radius;
        return gameObject;
    }

    private static AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };

    /// <summary>Sets a private [SerializeField] field, as Unity's serializer does.</summary>
    private static void Serialize(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
