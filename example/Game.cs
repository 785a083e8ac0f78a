// The host's part: builds in code the scene that Unity would load, runs its frames and plays the player's commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Game
{
    /// <summary>
    /// Each Engine.Frame advances Engine.time by this value. "wait S" runs S / FrameTime frames,
    /// rounded, so "wait 0.9" runs 28.8, rounded to 29 frames. Math.Round rounds halves to even, so
    /// 0.078125 s (2.5 frames) gives 2.
    /// </summary>
    public const float FrameTime = 1 / 32f;
    /// <summary>
    /// The number of prices sets how many shop and info entries are built (three). It also sets
    /// planetSprites to one more than that (four).
    /// </summary>
    public static readonly string[] Prices = { "10", "250", "1500" };
    public readonly List<Sprite> planetSprites;
    /// <summary>The buttons that "open info|settings|shop" and "close" click.</summary>
    public readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();
    /// <summary>
    /// Passed as the "parent" field of the generators; the tests expect each generated entry's
    /// parent to sit directly under these objects.
    /// </summary>
    public readonly GameObject shopContent, infoContent;

    /// <summary>Builds the scene and runs its first frame, in which every behaviour starts.</summary>
    public Game()
    {
        // The scene and Input are static, so every new Game, and the tests make several, must
        // first empty them or it would inherit earlier objects, timers and held buttons.
        Engine.Reset();
        // A fixed step keeps every run identical in time: each frame is exactly 1/32 s.
        Time.deltaTime = FrameTime;
        Input.buttonsHeld.Clear();
        Input.keysDown.Clear();
        // Range(1, 4) gives sprites named planet1 to planet4.
        planetSprites = Enumerable.Range(1, Prices.Length + 1).Select(n => new Sprite { name = "planet" + n }).ToList();
        // The "MainCamera" tag is what Camera.main looks for, and Drag and Screen both need it. At
        // (0, 0) the world origin maps to the screen centre (540, 960).
        var camera = Make("Main Camera", null, 0, 0).AddComponent<Camera>();
        camera.gameObject.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        // Press writes currentSelectedGameObject on this, so it must exist before any click.
        EventSystem.current = Make("EventSystem").AddComponent<EventSystem>();

        var info = Make("Info");
        infoContent = Make("Content", info);
        var infoEntries = Enumerable.Range(1, Prices.Length).Select(n =>
        {
            var entry = Make("Planet " + n);
            // isPrefab keeps the entry and its Picture and Description children out of
            // activeInHierarchy, so they never show on Screen. Only clones, which Instantiate
            // marks as not prefabs, appear.
            entry.isPrefab = true;
            var item = entry.AddComponent<PlanetInfo>();
            // Each name must match a field of the behaviour exactly. GetField gives null for an
            // unknown name, and Set then throws a NullReferenceException.
            Set(item, "planetDescription", $"Planet {n} earns {2 * n} a second", "planetImage", planetSprites[n - 1],
                "infoImage", Picture("Picture", entry, 200, 1900), "info", Text("Description", entry, 600, 1900));
            return item;
        }).ToArray();
        Set(info.AddComponent<PlanetsInfoGen>(), "planetsInfo", infoEntries, "parent", infoContent);
        var settings = Make("Settings");
        var shop = Make("Shop");
        shopContent = Make("Content", shop);
        var seller = shop.AddComponent<Shop>();
        var shopEntries = Enumerable.Range(1, Prices.Length).Select(n =>
        {
            // Entries are named "1", "2", "3". "buy N" finds the Buy button whose parent is N +
            // "(Clone)", so these names are what that command matches.
            var entry = Make(n.ToString());
            entry.isPrefab = true;
            var item = entry.AddComponent<planetShop>();
            Set(item, "planetPrice", Prices[n - 1], "planetImage", planetSprites[n - 1],
                "sizeBar", new Sprite { name = "size bar " + n }, "earningsBar", new Sprite { name = "earnings bar " + n },
                "price", Text("Price", entry, -250, 700), "planet", Picture("Picture", entry, -400, 700),
                "bar", Picture("Size", entry, 0, 720), "bar2", Picture("Earnings", entry, 0, 680));
            // Every entry's Buy button gets the same listener; Press selects the clicked button
            // first so the handler can tell which one it was.
            Click("Buy", entry, 300, 700, seller.BoughtPlanet);
            return item;
        }).ToArray();
        Set(shop.AddComponent<PlanetsShopGen>(), "planetsShop", shopEntries, "parent", shopContent);

        var planets = Make("Planets");
        planets.AddComponent<Planets>();
        var mainUI = Make("Main UI");
        var moneyCount = Text("MoneyCount", mainUI, 540, 1800);
        var moneyIncome = Text("MoneyIncome", mainUI, 540, 1740);
        var secondaryUI = Make("Secondary UI");
        var loader = Make("UILoader").AddComponent<UILoader>();
        Set(loader, "mainUI", mainUI, "secondaryUI", secondaryUI, "planetsParent", planets, "title", Text("Title", secondaryUI, 540, 1850),
            "planetInfo", info, "settings", settings, "shop", shop);
        buttons["info"] = Click("Info button", mainUI, 180, 100, loader.openPlanetInfo);
        buttons["settings"] = Click("Settings button", mainUI, 540, 100, loader.openSettings);
        buttons["shop"] = Click("Shop button", mainUI, 900, 100, loader.openShop);
        buttons["close"] = Click("Close", secondaryUI, 540, 100, loader.closeScreen);
        Set(Make("CashCollector").AddComponent<CashCollector>(), "MoneyCount", moneyCount, "MoneyIncome", moneyIncome);

        // The prefab carries the "Planet" tag, but isPrefab keeps it out of
        // FindGameObjectsWithTag, so Planets() counts only spawned clones.
        var prefab = Make("Planet");
        prefab.isPrefab = true;
        prefab.tag = "Planet";
        prefab.AddComponent<SpriteRenderer>().sprite = planetSprites[0];
        Set(prefab.AddComponent<Planet>(), "sprites", planetSprites);
        Set(Make("PlanetSpawner").AddComponent<PlanetSpawner>(), "PlanetPrefab", prefab, "PlanetParent", planets);
        // Until this frame no Start has run, so the Screen shown right after construction already
        // reflects what the behaviours' Start methods set up.
        Engine.Frame();
    }

    private static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        var made = new GameObject(name);
        // The parent is set before the position, so x and y end up as world coordinates, not
        // offsets from the parent.
        made.transform.parent = parent?.transform;
        made.transform.position = new Vector3(x, y);
        return made;
    }

    private static TextMeshProUGUI Text(string name, GameObject parent, float x, float y) => Make(name, parent, x, y).AddComponent<TextMeshProUGUI>();

    private static Image Picture(string name, GameObject parent, float x, float y) => Make(name, parent, x, y).AddComponent<Image>();

    private static Button Click(string name, GameObject parent, float x, float y, UnityAction onClick)
    {
        var button = Make(name, parent, x, y).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>Sets serialized fields by name, as loading a scene would: name, value, name, value...</summary>
    private static void Set(object target, params object[] namesAndValues)
    {
        // The arguments are read in name-value pairs. An odd count leaves the last name without a
        // value, and i + 1 then throws an IndexOutOfRangeException.
        for (int i = 0; i < namesAndValues.Length; i += 2)
            target.GetType().GetField((string)namesAndValues[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .SetValue(target, namesAndValues[i + 1]);
    }

    /// <summary>
    /// Only active tagged objects are returned, in creation order. That order is the 1-based
    /// numbering used by "drag I J" and by Screen's "planet N". It is empty while a secondary
    /// screen hides the planets' parent.
    /// </summary>
    public static GameObject[] Planets() => GameObject.FindGameObjectsWithTag("Planet");

    /// <summary>Plays one command and returns what it said, then what the screen shows.</summary>
    public string Run(string command)
    {
        var said = new StringBuilder();
        // An empty or blank command gives no words; FirstOrDefault is then null and falls to the
        // help text.
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "wait":
                // A missing S throws IndexOutOfRangeException and a bad number FormatException;
                // Program reports both as "not understood".
                for (var frames = Math.Round(double.Parse(words[1], CultureInfo.InvariantCulture) / FrameTime); frames > 0; frames--)
                    Engine.Frame();
                break;
            case "space":
                // The key is cleared after one frame, so GetKeyDown is true in exactly one frame.
                Input.keysDown.Add("space");
                Engine.Frame();
                Input.keysDown.Clear();
                break;
            case "drag":
                // Indices are 1-based, and Planets() is read again for each. A number past the
                // count throws IndexOutOfRangeException.
                Drag(Planets()[int.Parse(words[1]) - 1], Planets()[int.Parse(words[2]) - 1]);
                break;
            case "open":
            case "close":
                // Unknown keys give null, which Press reports. A bare "open" uses "open" as its
                // key and also finds nothing.
                Press(buttons.GetValueOrDefault(words.Last()), command, said);
                break;
            case "buy":
                // Engine.objects includes prefabs, but the prefab entry is named "2", not
                // "2(Clone)", so only shown clones match. A missing N throws
                // IndexOutOfRangeException.
                var buy = Engine.objects.FirstOrDefault(o => o.name == "Buy" && o.transform.parent?.name == words[1] + "(Clone)");
                Press(buy?.GetComponent<Button>(), command, said);
                break;
            default:
                said.AppendLine("commands: wait S, space, drag I J, open info|settings|shop, close, buy N, quit");
                break;
        }
        // Messages come first, then the state of the screen after the command.
        return said + Screen();
    }

    /// <summary>Clicks a button on screen: it becomes the selected object, its onClick runs, then a frame.</summary>
    private static void Press(Button button, string command, StringBuilder said)
    {
        // A button under a hidden screen counts as absent; for example, "open info" while the shop
        // is open.
        if (button == null || !button.gameObject.activeInHierarchy)
        {
            said.AppendLine($"no button for \"{command}\" on screen");
            return;
        }
        EventSystem.current.currentSelectedGameObject = button.gameObject;
        button.onClick.Invoke();
        // The frame lets the screen reflect the click before Screen is read.
        Engine.Frame();
    }

    /// <summary>
    /// Holds Fire1 over one planet and moves the mouse to the other in steps of a third of the planet's width a
    /// frame, until it is there or gone, then releases.
    /// </summary>
    private static void Drag(GameObject from, GameObject to)
    {
        // With the default sprite size of 1 and scale s, each step is s / 3 world units.
        var step = from.GetComponent<SpriteRenderer>().bounds.size.x / 3;
        Input.buttonsHeld.Add("Fire1");
        // The first frame presses Fire1 with the mouse on the dragged planet itself, before any
        // movement.
        for (Vector2 mouse = from.transform.position; ; mouse = Vector2.MoveTowards(mouse, to.transform.position, step))
        {
            Input.mousePosition = Camera.main.WorldToScreenPoint(mouse);
            Engine.Frame();
            // The loop stops once the target has left the scene, as after a merge, or once the
            // mouse lands on it. A target that drifts is chased. Dragging a planet onto itself
            // stops after the first frame.
            if (!Engine.objects.Contains(to) || ((Vector2)(to.transform.position - mouse)).magnitude < 1e-3f)
                break;
        }
        Input.buttonsHeld.Remove("Fire1");
        // One more frame lets the behaviours see the button released.
        Engine.Frame();
    }

    /// <summary>Every active text and picture with its screen position, then each active planet.</summary>
    public string Screen()
    {
        var shown = new StringBuilder();
        foreach (var text in Engine.Active<TextMeshProUGUI>())
            shown.AppendLine($"text \"{text.text?.Replace("\n", "\\n")}\" at {Place(text.transform.position)}");
        foreach (var picture in Engine.Active<Image>())
            shown.AppendLine($"picture {picture.sprite?.name ?? "none"} at {Place(picture.transform.position)}");
        var planets = Planets();
        for (int i = 0; i < planets.Length; i++)
            shown.AppendLine($"planet {i + 1}: {planets[i].GetComponent<SpriteRenderer>().sprite.name}, earns {planets[i].GetComponent<Planet>().getEarnings()}" +
                $" at {Place(Camera.main.WorldToScreenPoint(planets[i].transform.position))}");
        return shown.ToString();
    }

    private static string Place(Vector3 point) => $"({point.x:0}, {point.y:0})";
}
