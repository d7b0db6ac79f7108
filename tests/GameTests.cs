/*
 * Each test gets a fresh village: the constructor sends console output into a string and rebuilds
 * the scene, and Dispose gives the console back. Tests drive the game with Village.Run commands,
 * or with Engine.Frame directly, and then check Village's static fields, the scene and the printed
 * sound lines. Helpers aim the mouse through the stub camera, which puts screen point (x, y) over
 * world point (x, 0, y), so a button's world x and z serve as its screen point.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One class, so the tests run one at a time: the engine and the console are shared.
public class GameTests : IDisposable
{
    private readonly TextWriter console = Console.Out;
    private readonly StringWriter printed = new StringWriter();

    public GameTests()
    {
        Console.SetOut(printed);
        // Build starts with Engine.NewScene, so each test begins at time 0 with no object left
        // from an earlier test.
        Village.Build();
    }

    public void Dispose() => Console.SetOut(console);

    private static void Run(params string[] commands)
    {
        // Asserting true makes a command that fell through to the usage line fail the test at
        // once.
        foreach (string command in commands) Assert.True(Village.Run(command));
    }

    private static GameObject Button(string tag) => Village.buttons.Single(b => b.tag == tag);

    private static string Over(string tag) => $"move {Button(tag).transform.position.x} {Button(tag).transform.position.z}";

    /// <summary>
    /// Four commands of one frame each: aim at the button, press to pick up, move to the spot,
    /// press to drop.
    /// </summary>
    private static void Place(string tag, int x, int y) => Run(Over(tag), "press", $"move {x} {y}", "press");

    private static bool Available(string tag) => Button(tag).GetComponent<Collider>().enabled;

    private static void SetPopulation(int population)
    {
        Village.gameCon.population = population;
        // Two frames, so that a behaviour updated before UITracker in scene order also sees the
        // demand worked out from the new population.
        Engine.Frame(Village.Step);
        Engine.Frame(Village.Step);
    }

    /// <summary>
    /// The prefix and the newline make "place" match neither "cantPlace" nor a longer name that
    /// starts with it.
    /// </summary>
    private bool Played(string clip) => printed.ToString().Contains("sound: " + clip + Environment.NewLine);

    [Fact]
    public void AmbientClipPlaysAfterTenToThirtySecondsThenWaitsThreeHundredToAThousand()
    {
        List<float> plays = new List<float>();
        bool wasPlaying = false;
        while (Time.time < 1100)
        {
            Engine.Frame(Village.Step);
            // Records only the frames where isPlaying turns from false to true.
            if (Village.ambient.isPlaying && !wasPlaying) plays.Add(Time.time);
            wasPlaying = Village.ambient.isPlaying;
        }
        Assert.InRange(plays[0], 10, 30);
        // The gap runs from start to start, so the upper bound leaves room for the clip's own 20
        // s.
        Assert.InRange(plays[1] - plays[0], 300, 1000 + Village.ambient.clip.length);
    }

    [Fact]
    public void ClickOnTheWellButtonThenOnAFreeSpotPlacesAWell()
    {
        Run(Over("Well"), "press");
        // The prefab is out of the scene, so the only Well-tagged object besides the button is the
        // copy now held.
        GameObject held = Engine.Scene().Single(g => g.tag == "Well" && g != Button("Well"));
        Assert.True(Played("pickup"));
        Run("move 300 300");
        Assert.Equal(new Vector3(300, 0, 300), held.transform.position);

        Run("press");
        Assert.Equal(new Vector3(300, 0, 300), Assert.Single(Village.gameCon.wells).transform.position);
        Assert.True(Played("place"));
        Assert.DoesNotContain(held, Engine.Scene());
    }

    [Fact]
    public void ReleaseAfterADragOfOverAQuarterSecondPlacesAWell()
    {
        // Press, move and release take three frames, about 0.09 s, which is too short. The wait of
        // 0.3 s runs 10 frames, 0.3125 s.
        Run(Over("Well"), "press", "move 300 300", "release");
        Assert.Empty(Village.gameCon.wells);

        Run("wait 0.3", "release");
        Assert.Single(Village.gameCon.wells);
    }

    [Fact]
    public void DropWithinFourUnitsOfABuildingIsRefused()
    {
        Place("Well", 300, 300);
        Place("Well", 306, 300);
        Assert.Single(Village.gameCon.wells);
        Assert.Single(Engine.Scene(), g => g.tag == "Well");
        Assert.True(Played("cantPlace"));
    }

    [Fact]
    public void PressOnGroundOrOnAPlacedBuildingGrabsNothing()
    {
        Place("Well", 300, 300);
        printed.GetStringBuilder().Clear();
        Run("move 500 300", "press", "move 300 300", "press", "move 400 300", "press");
        Assert.False(Played("pickup"));
        Assert.Single(Village.gameCon.wells);
    }

    [Fact]
    public void EachBuildingDrawsAVillagerEveryTenSeconds()
    {
        Place("Well", 300, 300);
        Place("Well", 400, 300);
        int before = Village.gameCon.population;
        Run("wait 30");
        // Two wells give 2 × 30 = 60 building-seconds, which is 6 villagers whatever growth under
        // 10 was left over.
        Assert.Equal(before + 6, Village.gameCon.population);
    }

    [Fact]
    public void AtTheStartOnlyTheWellButtonIsAvailable()
    {
        // The Market button's collider is disabled, so the raycast passes it by.
        Run(Over("Market"), "press");
        Assert.False(Played("pickup"));
        foreach (GameObject button in Village.buttons)
        {
            bool well = button.tag == "Well";
            Assert.Equal(well, button.GetComponent<Collider>().enabled);
            Assert.Equal(well ? 1f : 0.3f, button.GetComponent<MeshRenderer>().material.color.a);
        }
    }

    [Fact]
    public void PopulationUnlocksButtonsForGood()
    {
        foreach ((string tag, int population) in new[] { ("Market", 5), ("School", 25), ("HealthCenter", 100), ("Theater", 500) })
        {
            SetPopulation(population - 1);
            Assert.False(Available(tag));
            SetPopulation(population);
            Assert.True(Available(tag));
        }
        SetPopulation(0);
        Assert.All(Village.buttons, button => Assert.True(button.GetComponent<Collider>().enabled));
    }

    [Fact]
    public void OneWellCoversTheWaterDemandOfFiftyVillagers()
    {
        Place("Well", 300, 300);
        // Demand is a tenth of the population: 50 gives 5.0, which one well covers, and 51 gives
        // 5.1, which it does not.
        SetPopulation(50);
        Assert.True(Available("Well"));
        SetPopulation(51);
        Assert.False(Available("Well"));
        // A button short of supply shows alpha 0.2, unlike the 0.3 of a button still locked by
        // population.
        Assert.Equal(0.2f, Button("Well").GetComponent<MeshRenderer>().material.color.a);
        Assert.True(Available("Market"));
    }

    [Fact]
    public void AnUnknownCommandPrintsTheUsageAndRunsNoFrame()
    {
        Assert.False(Village.Run("jump 1"));
        Assert.Contains("usage:", printed.ToString());
        // No frame ran, so the clock is still at the 0 that Build set.
        Assert.Equal(0, Time.time);
    }
}
