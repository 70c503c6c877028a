/*
 * xUnit tests that play the example scene through the same commands a player types, checking
 * labels, ball counts, positions, colours, saved prefs and printed events. The constructor wipes
 * saved prefs and redirects the console into a writer, so printed lines such as "Game over" can be
 * asserted. It then reloads scene 0 and steps one more frame, so every object has run Start and a
 * first Update. Helpers look up live objects by name and drop balls from the ball prefab into the
 * balls parent.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using TMPro;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the example's scene, as typed commands would.
public class GameTests
{
    StringWriter screen = new StringWriter();

    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        Console.SetOut(screen);
        Program.Load();
        Engine.Step();
    }

    static void Run(params string[] commands) => Array.ForEach(commands, Program.Run);
    /// <summary>
    /// Only live objects are searched, so prefabs are never found, and First throws when no live
    /// object has the name.
    /// </summary>
    static GameObject Find(string name) => Engine.Live<Transform>().First(t => t.gameObject.name == name).gameObject;
    static string Label(string name) => Find(name).GetComponent<TextMeshPro>().text;
    static SpriteRenderer Band(string gate) => Find(gate).transform.Cast<Transform>().Single().GetComponent<SpriteRenderer>();
    static Transform Balls => BallsParent.instance.GetTransform();
    static GameObject Drop(float x, float y) => Object.Instantiate(Program.ballPrefab, new Vector3(x, y, 0), Quaternion.identity, Balls);

    [Fact]
    public void SavedLevelSpawnsLoopingOverThePrefabsAndTheMenuWaitsForPlay()
    {
        // With two level prefabs, a saved LEVEL of 3 loads the second, whose gate shows x4. A
        // click before Play drops nothing.
        PlayerPrefs.SetInt("LEVEL", 3);
        Program.Load();
        Run("click", "wait 1");
        Assert.Equal("x4", Label("Gate"));
        Assert.Equal(0, Balls.childCount);
        Run("play", "click", "wait 0.5");
        Assert.Equal(4, Balls.childCount);
    }

    [Fact]
    public void ContainerDropsEveryDroppingRateUntilItsCountIsGoneAndShowsWhatIsLeft()
    {
        Run("play", "click", "wait 0.5");
        Assert.Equal("16", Label("Container"));
        Run("wait 4");
        Assert.Equal("0", Label("Container"));
    }

    [Fact]
    public void ContainerFollowsTheDragUpToMaxX()
    {
        // Pixels times unitsPerPixel 0.02: 50 px gives x 1. The total of 350 px would give 7, held
        // at maxX 4, and the newest ball falls from there.
        Run("play", "click", "drag 50", "wait 1");
        Assert.Equal(1, Find("Container").transform.position.x, 2);
        Run("drag 300", "wait 1");
        Assert.Equal(4, Find("Container").transform.position.x, 3);
        Assert.Equal(4, Balls.Cast<Transform>().MaxBy(b => b.position.y).position.x, 1);
    }

    [Fact]
    public void BallGetsARandomColourAndScaleAndIsMultipliedOnlyAfterATenthOfASecond()
    {
        // Dropped inside the first gate's trigger, the ball enters it on its first frame, inside
        // its first tenth of a second. Entry fires only once, so it stays one ball.
        GameObject ball = Drop(0, 7);
        Run("wait 0.2");
        Assert.Equal(1, Balls.childCount);
        Color colour = ball.GetComponent<Renderer>().material.GetColor("_BaseColor");
        // The brightest channel of an HSV colour equals its value, here 0.7.
        Assert.Equal(0.7f, Math.Max(colour.r, Math.Max(colour.g, colour.b)), 3);
        Assert.InRange(ball.transform.localScale.x, 0.7f, 1f);
    }

    [Fact]
    public void GateTurnsABallIntoNCopiesThatItNeverMultipliesAgain()
    {
        // From 8.5 the ball must fall 1 unit to touch the trigger, about 0.45 s, inside the 0.6 s
        // wait.
        Drop(0, 8.5f);
        Run("wait 0.6");
        Assert.Equal(3, Balls.childCount);
        Assert.Equal("x3", Label("Gate"));
        Assert.Equal(new Color(0.2f, 0.8f, 0.05f, 0.75f), Band("Gate").color);
        foreach(Transform copy in Balls)
        {
            copy.position = new Vector3(copy.position.x, 8.5f, 0);
            copy.GetComponent<Rigidbody>().velocity = new Vector3();
        }
        Run("wait 0.6");
        Assert.Equal(3, Balls.childCount);
    }

    [Fact]
    public void MovingGatePatrolsStopsAtItsFirstBallAndMovesAgainWhenFewerThanThreeAreLeft()
    {
        Transform gate = Find("Moving gate").transform;
        Run("wait 1.6");
        float x = gate.position.x;
        // Moving at 1 unit per second from x 0, it is near its 1.5 limit after 1.6 s and heading
        // back 0.5 s later.
        Assert.InRange(x, 1.3f, 1.5f);
        Run("wait 0.5");
        Assert.True(gate.position.x < x);
        Assert.Equal("x2", Label("Moving gate"));
        Assert.Equal(new Color(0, 1, 0.05f, 0.75f), Band("Moving gate").color);
        Drop(gate.position.x, 4.6f);
        Run("wait 0.3");
        x = gate.position.x;
        Run("wait 1");
        Assert.Equal(x, gate.position.x);
        Run("play", "click", "wait 0.3");
        Assert.NotEqual(x, gate.position.x);
    }

    [Fact]
    public void ObstacleSwallowsItsCountThenGoesAndTooFewBallsEndInGameOverThenRetry()
    {
        Run("play", "click", "drag -300", "wait 1.5");
        // The label starts at -10, as the retry check shows, and lies between that and 0 while
        // balls hit it.
        Assert.InRange(int.Parse(Label("Obstacle")), -9, -1);
        Run("wait 5");
        Assert.Null(Object.FindObjectOfType<Diminisher>());
        Run("click", "wait 4");
        Assert.Equal("20/50", Label("Final picker"));
        Assert.Contains("Game over", screen.ToString());
        Run("retry", "wait 0.1");
        Assert.Equal("-10", Label("Obstacle"));
        Assert.Equal("x3", Label("Gate"));
    }

    [Fact]
    public void PickerCountsWithATapAndKeyATurnsOnlyNonFinalPickersIntoContainers()
    {
        int taps = Taptic.lightTaps;
        Drop(-2.25f, 0.5f);
        Run("wait 0.2");
        Assert.Equal("1", Label("Left picker"));
        Assert.Equal(taps + 1, Taptic.lightTaps);
        Assert.Equal("0/50", Label("Final picker"));
        Run("key A");
        Assert.Equal("1", Label("Picker container"));
        Assert.Single(Engine.Live<BallsPicker>());
    }

    [Fact]
    public void AfterTheCameraMovesPickersBecomeContainersAndLevelCompleteSavesTheLevel()
    {
        Run("play", "click", "wait 5");
        string[] counts = { Label("Left picker"), Label("Right picker") };
        Run("wait 2");
        Assert.Equal(new Vector3(0, -4, 0), Find("Camera").transform.position);
        Assert.Equal(Find("Camera").transform.position, Find("Sky").transform.position);
        // Skip(1) leaves out the level's top container; the rest, made from the pickers, keep the
        // pickers' counts.
        Assert.Equal(counts, Engine.Live<BallsContainer>().Skip(1).Select(c => c.GetComponent<TextMeshPro>().text));
        Run("click", "wait 12");
        Assert.Contains("Level complete", screen.ToString());
        Assert.Equal(1, PlayerPrefs.GetInt("LEVEL"));
        Assert.True(Find("Level complete particles").GetComponent<ParticleSystem>().isPlaying);
        Run("next", "wait 0.1");
        Assert.Equal("x4", Label("Gate"));
        // Exactly one retry subscriber remains after the reload, so the old one was removed.
        Assert.Single(JetSystems.UIManager.onRetryButtonPressed.GetInvocationList());
    }

    // Dragged right, one ball reaches the right picker and the border takes the rest; the test fills the final picker.
    [Theory]
    [InlineData(49, "Game over")]
    [InlineData(120, "Level complete: 2 stars")]
    [InlineData(200, "Level complete: 3 stars")]
    public void BorderTakesStrayBallsAndStarsAreOnePerFiftyInTheFinalPickerAtMostThree(int total, string end)
    {
        // Stars are total/50 capped at 3: 49 gives none and game over, 120 gives 2, 200 gives 4
        // capped to 3.
        Run("play", "click", "drag 300", "wait 5");
        Assert.Equal(0, Balls.childCount);
        int picked = int.Parse(Label("Right picker"));
        Assert.InRange(picked, 1, 5);
        Run("wait 1.5");
        // The lower right gate doubles the picked balls, so the test tops the final picker up to
        // total; e.g. 120 with 3 picked drops 114.
        for(int i = 0; i < total - 2 * picked; i++)
        {
            Drop(0, -8);
        }
        Run("click", "wait 3");
        Assert.Equal(total + "/50", Label("Final picker"));
        Assert.Contains(end, screen.ToString());
    }

    [Fact]
    public void GameManagerRetryReloadsTheSameLevel()
    {
        LevelManager first = LevelManager.instance;
        Object.FindObjectOfType<GameManager>().Retry();
        Run("wait 0.1");
        // Assert.Null would not use the engine's ==, under which a destroyed object equals null,
        // so the check calls == directly.
        Assert.True(first == null);
        Assert.Equal("x3", Label("Gate"));
    }

    [Fact]
    public void DoublingAndConfiguringKeepTheBallsAlreadyDropped()
    {
        Run("play", "click", "wait 0.5");
        BallsContainer container = Object.FindObjectOfType<BallsContainer>();
        // 16 left plus 4 already dropped makes 20. Doubling to 40 keeps the 4 dropped, leaving 36,
        // and Configure(10) leaves 10 - 4 = 6.
        container.DoubleBallsAmount();
        Assert.Equal("36", Label("Container"));
        container.Configure(10);
        Assert.Equal("6", Label("Container"));
    }

    [Fact]
    public void PlusOneParticlesPlayAtTheGivenPosition()
    {
        PlusOneParticleSystem.PlayPlusOneParticles(new Vector3(1, 2, 3));
        Assert.True(Find("Plus one particles").GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal(new Vector3(1, 2, 3), Find("Plus one particles").transform.position);
    }

    [Fact]
    public void BandTakesTheColliderSizeAndTheGizmoDrawsThicknessNestedRedCubes()
    {
        BoxCollider box = Find("Gate").GetComponent<BoxCollider>();
        // Narrowing the trigger from 3 to 2 shows the band and gizmos follow the collider size.
        // Thickness 3 draws three cubes, each 0.01 narrower.
        box.size = new Vector3(2, 1, 1);
        Run("wait 0.1");
        Assert.Equal(box.size, Band("Gate").transform.localScale);
        Engine.DrawGizmos();
        var cubes = Gizmos.drawn.Where(c => c.center.y == 7).ToList();
        Assert.Equal(new[] { 2, 1.99, 1.98 }, cubes.Select(c => Math.Round(c.size.x, 2)));
        Assert.All(cubes, c => Assert.Equal(Color.red, c.color));
    }
}
