/*
 * Drives a fresh Game per test through Run and Engine.Frame, then checks spawning, drifting,
 * dragging and merging, earnings, saving and loading, and the info, settings and shop screens.
 * Engine, Input, Console and Application.persistentDataPath are all static. Each test therefore
 * builds its own Game after pointing saves at a new temporary folder and capturing console output.
 * Some tests replace game mid-way, which resets the engine but keeps the same save folder, to
 * check what a later start loads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the example's scene as the player would; each test has a save folder of its own.</summary>
public class GameTests
{
    /// <summary>
    /// Engine's caught exceptions and Debug.Log both reach this writer, so tests can assert on
    /// logged text.
    /// </summary>
    private readonly StringWriter log = new StringWriter();
    private Game game;

    public GameTests()
    {
        // This must be set before new Game, whose start-up reads saves from this folder.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Console.SetOut(log);
        game = new Game();
    }

    /// <summary>
    /// GameObject.Find sees only active objects.
    /// </summary>
    private static CashCollector Cash => GameObject.Find("CashCollector").GetComponent<CashCollector>();

    private static Planet[] Planets() => Game.Planets().Select(p => p.GetComponent<Planet>()).ToArray();

    /// <summary>
    /// The conversion to Vector2 drops z, so only planar movement is measured.
    /// </summary>
    private static Vector2 Shift(Transform moved, Vector3 from) => moved.position - from;

    [Fact]
    public void StartWithoutSaveHasNoMoneyAndLogsTheMissingFile()
    {
        Assert.Equal(0, Cash.moneyInBank);
        Assert.Contains("Save file not found in " + Application.persistentDataPath + "/money.bin", log.ToString());
        Assert.Null(SaveSystem.LoadPlanets());
    }

    [Fact]
    public void PlanetsAppearOneSecondInThenEveryThreeSeconds()
    {
        // The constructor's frame plus 29 puts time at 30/32 = 0.9375 s. Six more frames (0.2 /
        // FrameTime = 6.4, rounded) reach 1.125 s.
        game.Run("wait 0.9");
        Assert.Empty(Game.Planets());
        game.Run("wait 0.2");
        Assert.Single(Game.Planets());
        // That is 96 frames, bringing time to 132/32 = 4.125 s.
        game.Run("wait 3");
        Assert.Equal(2, Game.Planets().Length);
    }

    [Fact]
    public void SpaceSpawnsAtOnceAndNothingSpawnsPastFifteen()
    {
        Assert.Contains("planet 1: planet1, earns 1", game.Run("space"));
        for (int i = 0; i < 20; i++)
            game.Run("space");
        // After 21 presses, planets are expected on both sides of the origin in x and y.
        Assert.Contains(Game.Planets(), p => p.transform.position.x < 0);
        Assert.Contains(Game.Planets(), p => p.transform.position.y < 0);
        game.Run("wait 4");
        Assert.Equal(15, Game.Planets().Length);
    }

    [Fact]
    public void PlanetDriftsSlowlyWithinTwoUnitsOfItsAnchor()
    {
        game.Run("space");
        var planet = Game.Planets()[0].transform;
        var anchor = planet.position;
        var path = 0f;
        // 300 frames is about 9.4 s. Each step may be at most 0.3 × 1/32 = 0.009375 units, with
        // 1e-5 of float slack.
        for (int i = 0; i < 300; i++)
        {
            var before = planet.position;
            Engine.Frame();
            path += Shift(planet, before).magnitude;
            Assert.True(Shift(planet, before).magnitude <= 0.3f * Game.FrameTime + 1e-5f);
            Assert.True(Math.Abs(planet.position.x - anchor.x) <= 2.0001f && Math.Abs(planet.position.y - anchor.y) <= 2.0001f);
        }
        Assert.True(path > 1);
    }

    [Fact]
    public void DraggedPlanetFollowsTheMouseThenDriftsAroundTheDrop()
    {
        game.Run("space");
        game.Run("wait 0.1");
        var planet = Game.Planets()[0].transform;
        Input.mousePosition = Camera.main.WorldToScreenPoint(planet.position);
        Input.buttonsHeld.Add("Fire1");
        // The first held frame grabs the planet under the mouse; the next frame moves the mouse,
        // and the planet must land exactly on the drop point.
        Engine.Frame();
        var drop = new Vector3(-1, -2);
        Input.mousePosition = Camera.main.WorldToScreenPoint(drop);
        Engine.Frame();
        Assert.True(planet.position == drop);
        Input.buttonsHeld.Clear();
        game.Run("wait 0.5");
        // Half a second is 16 frames. The planet must have moved at least 0.01 and no more than
        // 0.3 × 0.5 = 0.15 units.
        Assert.InRange(Shift(planet, drop).magnitude, 0.01f, 0.3f * 0.5f + 1e-4f);
    }

    /// <summary>Two planets three units apart with the given sprite numbers; the first is dragged onto the second.</summary>
    private void DragOntoPlanet(int draggedSpriteNumber, int spriteNumber)
    {
        game.Run("space");
        game.Run("space");
        game.Run("wait 0.1");
        // The planets sit on the same row, three units apart in x, so Drag moves straight along x.
        Game.Planets()[0].transform.position = new Vector3(-2, -3);
        Game.Planets()[1].transform.position = new Vector3(1, -3);
        // The tests here expect changeSpriteTo(n) to leave currentSpriteIndex at n - 1.
        Planets()[0].changeSpriteTo(draggedSpriteNumber);
        Planets()[1].changeSpriteTo(spriteNumber);
        game.Run("drag 1 2");
    }

    [Fact]
    public void DraggingOntoTheSameSpriteMergesAndOntoAnotherDoesNot()
    {
        DragOntoPlanet(1, 1);
        var merged = Assert.Single(Planets());
        Assert.Equal(1, merged.currentSpriteIndex);
        Assert.Same(game.planetSprites[1], merged.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(2, merged.getEarnings());
        Assert.Equal(0.48725f, merged.transform.localScale.x, 5);

        // Different sprites (1 onto 2) must not merge. Neither must two planets both on sprite 4,
        // the last of the four.
        foreach (var (dragged, other) in new[] { (1, 2), (4, 4) })
        {
            game = new Game();
            DragOntoPlanet(dragged, other);
            Assert.Equal(2, Planets().Length);
            Assert.All(Planets(), p => Assert.Equal(1, p.getEarnings()));
        }
    }

    [Fact]
    public void EachSecondTheBalanceRisesByAllEarnings()
    {
        game.Run("space");
        Planets()[0].setEarnings(5);
        game.Run("wait 1");
        var before = Cash.moneyInBank;
        var screen = game.Run("wait 1");
        // The rise of 6 is the 5 set here plus 1 from another planet earning 1. The first
        // one-second wait gives the timed spawn time to add it.
        Assert.Equal(before + 6, Cash.moneyInBank);
        Assert.Contains($"text \"$ {before + 6}\"", screen);
        Assert.Contains("text \"6 p/sec\"", screen);
    }

    [Fact]
    public void SavesEveryTenSecondsAndTheNextStartRestoresThem()
    {
        game.Run("wait 9");
        Planets()[0].changeSpriteTo(3);
        // Together with the constructor's frame and the space press, this passes the ten-second
        // mark, so a save must have happened.
        game.Run("wait 1.1");
        var money = Cash.moneyInBank;
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "planets.bin")));

        game = new Game();
        Assert.Equal(money, Cash.moneyInBank);
        Assert.Equal(new[] { 2, 0, 0 }, Planets().Select(p => p.currentSpriteIndex));
        // Earnings are expected to follow the restored sprite, with 6 for index 2 and 2 for index
        // 0.
        Assert.Equal(new[] { 6.0, 2, 2 }, Planets().Select(p => p.getEarnings()));

        foreach (var name in new[] { "money.bin", "planets.bin" })
        {
            var file = Path.Combine(Application.persistentDataPath, name);
            // Each save file is cut to its first 40 bytes. The next start must still run, and the
            // following ten-second save must rewrite readable files.
            File.WriteAllBytes(file, File.ReadAllBytes(file)[..40]);
        }
        game = new Game();
        game.Run("wait 10.1");
        Assert.Equal(Cash.moneyInBank, SaveSystem.LoadMoney().moneyInBank);
        game.Run("open shop");
        game.Run("wait 10");
        // The save runs while the shop hides the planets. The Transform enumeration includes
        // inactive children, so every planet must still be counted.
        Assert.Equal(GameObject.Find("Planets").transform.Cast<Transform>().Count(), SaveSystem.LoadPlanets().planetsIndex.Length);
    }

    [Fact]
    public void LoadingAnotherTypeThrowsOrGivesNothing()
    {
        SaveSystem.SavePlanets(GameObject.Find("Planets").GetComponent<Planets>());
        // A planets save read as money must give null rather than throw.
        File.Move(Path.Combine(Application.persistentDataPath, "planets.bin"), Path.Combine(Application.persistentDataPath, "money.bin"));
        Assert.Null(SaveSystem.LoadMoney());

        using (var file = File.Create(Path.Combine(Application.persistentDataPath, "planets.bin")))
            new BinaryFormatter().Serialize(file, new Version(1, 0));
        Assert.Throws<SerializationException>(() => SaveSystem.LoadPlanets());
    }

    [Fact]
    public void ScreensHideTheMainViewUntilClosed()
    {
        game.Run("space");
        foreach (var (command, title) in new[] { ("info", "Info"), ("settings", "Settings"), ("shop", "Shop") })
        {
            var screen = game.Run("open " + command);
            Assert.Contains($"text \"{title}\"", screen);
            Assert.Null(GameObject.Find("Main UI"));
            Assert.Empty(Game.Planets());
            // The main view's buttons are hidden, so Press reports there is no button.
            Assert.Contains("no button", game.Run("open info"));
            game.Run("close");
            Assert.NotNull(GameObject.Find("Main UI"));
            Assert.Single(Game.Planets());
            Assert.Null(GameObject.Find(title));
        }
    }

    private static List<TextMeshProUGUI> Texts(string name) => Engine.Active<TextMeshProUGUI>().Where(t => t.name == name).ToList();

    [Fact]
    public void ShopListsItsEntriesInRows()
    {
        var screen = game.Run("open shop");
        var prices = Texts("Price");
        // The third price starts with a newline.
        Assert.Equal(new[] { "$10", "$250", "\n$1500" }, prices.Select(t => t.text));
        // Each Price sits under an entry clone, which sits under the shop's Content.
        Assert.All(prices, t => Assert.Same(game.shopContent.transform, t.transform.parent.parent));
        // Rows are expected 1.35 × 192 = 259.2 pixels apart.
        Assert.Equal(1.35f * 192, prices[1].transform.position.y - prices[2].transform.position.y, 3);
        Assert.Contains("picture planet3 at", screen);
        Assert.Contains("picture size bar 3 at", screen);
        Assert.Contains("picture earnings bar 3 at", screen);
    }

    [Fact]
    public void BuyingTakesThePriceAndSpawnsThatPlanetOnlyWhenAffordable()
    {
        game.Run("open shop");
        Cash.moneyInBank = 300;
        game.Run("buy 2");
        // Buying planet 2 costs 250 of the 300, leaving 50. The second buy cannot be afforded and
        // changes nothing.
        Assert.Equal(50, Cash.moneyInBank);
        var bought = Assert.Single(Planets());
        Assert.Equal(1, bought.currentSpriteIndex);
        Assert.Equal(4, bought.getEarnings());
        Assert.Equal(0.12f, bought.transform.localScale.x, 5);

        game.Run("buy 2");
        Assert.Equal(50, Cash.moneyInBank);
        Assert.Single(Planets());
    }

    [Fact]
    public void InfoListsDescriptionsAndPicturesInRows()
    {
        var screen = game.Run("open info");
        var descriptions = Texts("Description");
        Assert.Equal("Planet 2 earns 4 a second", descriptions[1].text);
        Assert.Same(game.infoContent.transform, descriptions[1].transform.parent.parent);
        // Info rows use the same 259.2-pixel spacing as the shop.
        Assert.Equal(1.35f * 192, descriptions[0].transform.position.y - descriptions[1].transform.position.y, 3);
        Assert.Contains("picture planet2 at", screen);
    }

    [Fact]
    public void MergerKeepsEachPlanetWithItsPositionWhenAdded()
    {
        var merger = new GameObject("PlanetMerger").AddComponent<PlanetMerger>();
        // No planet has spawned yet after construction, so this normally falls back to a new,
        // untagged object.
        var planet = Game.Planets().FirstOrDefault() ?? new GameObject("planet");
        planet.transform.position = new Vector3(1, 2);
        merger.addPlanetToPlanetMerger(planet);
        // Moving the planet after adding it shows the merger kept the position from the moment it
        // was added; a Vector3 is a struct, so it is stored as a copy.
        planet.transform.position = new Vector3(3, 4);
        List<T> Field<T>(string name) => (List<T>)typeof(PlanetMerger).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(merger);
        Assert.Same(planet, Assert.Single(Field<GameObject>("Planets")));
        Assert.True(new Vector3(1, 2) == Assert.Single(Field<Vector3>("PlanetPositions")));
    }
}
