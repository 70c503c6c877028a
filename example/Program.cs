// The start: a console program that does the host engine's part. It lays out in code the objects that the game's
// scene would hold (the engine's scene files are not part of the game), runs the frames at 60 a second, takes typed
// commands as the player's input and prints the screen.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using Object = UnityEngine.Object;
using JetSystems;

/// <summary>
/// Reassigned each time scene 0 is built. Container hands it to every container it makes, and tests
/// instantiate balls from it.
/// </summary>
public static class Program
{
    public static GameObject ballPrefab;

    /// <summary>
    /// Console.ReadLine returns null at the end of input, which ends the loop; each line is one
    /// command for Run.
    /// </summary>
    public static void Main()
    {
        Load();
        for(string line; (line = Console.ReadLine()) != null;)
        {
            Run(line);
        }
    }

    /// <summary>
    /// Tests call this again. The guard registers the scene builder and the two console printers
    /// only on the first call, so events are not printed twice. LoadScene only records the index,
    /// and the Step after it builds the scene at the end of that frame. On return, the objects have
    /// had Awake but not yet Start or Update.
    /// </summary>
    public static void Load()
    {
        if(Engine.scenes.Count == 0)
        {
            Engine.scenes.Add(BuildScene);
            UIManager.onLevelCompleteSet += stars => Console.WriteLine("Level complete: " + stars + " stars");
            UIManager.setGameoverDelegate += () => Console.WriteLine("Game over");
        }
        Input.mouseHeld = false;
        SceneManager.LoadScene(0);
        Engine.Step();
    }

    /// <summary>
    /// Every command except wait, show and unknown ones ends with one engine frame, so that frame's
    /// Update reads the input it set. The engine clears mouseDown after that frame, while mouseHeld
    /// stays until release. A blank line has no first word, so it falls to the unknown-command
    /// branch.
    /// </summary>
    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        UIManager ui = Object.FindObjectOfType<UIManager>();
        switch(words.FirstOrDefault())
        {
            case "play": Input.mouseHeld = false; ui.PlayButtonCallback(); break;
            case "next": Input.mouseHeld = false; ui.NextButtonCallback(); break;
            case "retry": Input.mouseHeld = false; ui.RetryButtonCallback(); break;
            case "click": Input.mouseDown = Input.mouseHeld = true; break;
            // Adds up across drags: drag 50 then drag 300 leaves the pointer 350 pixels right of
            // where it began.
            case "drag": Input.mousePosition.x += float.Parse(words[1]); break;
            case "release": Input.mouseHeld = false; break;
            case "key": Input.keysDown.Add(Enum.Parse<KeyCode>(words[1])); break;
            case "wait":
                // Runs seconds times 60 frames, e.g. wait 0.5 runs 30. It steps by itself, so it
                // returns instead of taking the extra frame below.
                for(int i = 0; i < float.Parse(words[1]) * 60; i++)
                {
                    Engine.Step();
                }
                return;
            case "show": Show(); return;
            default: Console.WriteLine("Unknown command: " + line); return;
        }
        Engine.Step();
    }

    static void Show()
    {
        foreach(TextMeshPro label in Engine.Live<TextMeshPro>())
        {
            Console.WriteLine(label.gameObject.name + " " + label.transform.position + ": " + label.text);
        }
        // The camera is read through the Sky's target, which BuildScene sets to the camera.
        Console.WriteLine("Camera " + Object.FindObjectOfType<Sky>().target.position
            + ", balls: " + BallsParent.instance.GetTransform().childCount
            + ", particles playing: " + string.Join(", ", Engine.Live<ParticleSystem>().Where(p => p.isPlaying).Select(p => p.gameObject.name))
            + ", haptic taps: " + Taptic.lightTaps + ", LEVEL " + PlayerPrefs.GetInt("LEVEL"));
    }

    static GameObject Make(string name, float x, float y, Transform parent = null)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent);
        // The parent is set first, so x and y are world coordinates even for children; the
        // position setter subtracts the parent's position.
        gameObject.transform.position = new Vector3(x, y, 0);
        return gameObject;
    }

    /// <summary>
    /// fields alternates name and value. Each pair is written by reflection, which throws
    /// MissingFieldException for a name found on neither the type nor its bases.
    /// </summary>
    static T Add<T>(GameObject gameObject, params object[] fields) where T : Component
    {
        T component = gameObject.AddComponent<T>();
        for(int i = 0; i < fields.Length; i += 2)
        {
            Engine.Set(component, (string)fields[i], fields[i + 1]);
        }
        return component;
    }

    static BoxCollider Trigger(GameObject gameObject, float width)
    {
        return Add<BoxCollider>(gameObject, "isTrigger", true, "size", new Vector3(width, 0.5f, 1));
    }

    /// <summary>
    /// Runs on each load of scene 0. The ball prefab must exist before any Container call, because
    /// Container reads ballPrefab.
    /// </summary>
    static void BuildScene()
    {
        GameObject camera = Make("Camera", 0, 5);
        Add<Sky>(Make("Sky", 0, 5), "target", camera.transform);
        GameObject managers = Make("Managers", 0, 0);
        Add<UIManager>(managers);
        Add<GameManager>(managers);
        Add<EffectsManager>(managers, "levelCompleteParticles", Add<ParticleSystem>(Make("Level complete particles", 0, 5)));
        Add<PlusOneParticleSystem>(managers, "plusOneParticleSystem", Add<ParticleSystem>(Make("Plus one particles", 0, 0)));
        Add<BallsParent>(Make("Balls", 0, 0));

        ballPrefab = Engine.Prefab(Make("Ball", 0, 0));
        Add<Ball>(ballPrefab, "renderer", Add<Renderer>(ballPrefab));
        Add<SphereCollider>(ballPrefab, "radius", 0.25f);
        Add<Rigidbody>(ballPrefab);
        // A container with 0 balls, kept as a prefab and given to the non-final pickers as their
        // ballsContainerPrefab.
        BallsContainer pickerContainer = Container("Picker container", 0, 0, 0, null);
        Engine.Prefab(pickerContainer.gameObject);

        // The final picker is live in the scene, 10 wide at y -8, with no container prefab. The
        // two level prefabs differ only in the first gate's multiplier, 3 and 4.
        Add<LevelManager>(Make("Level manager", 0, 0), "cameraTransform", camera.transform,
            "cameraSecondPhasePosition", new Vector3(0, -4, 0), "finalBallsPicker", Picker("Final picker", 0, -8, 10, null, true, null),
            "levelPrefabs", new[] { Level("Level 0", 3, pickerContainer), Level("Level 1", 4, pickerContainer) });
    }

    // From the top: the container, a gate under it with the obstacle on its left, the moving gate, two pickers with a
    // border on the right; below, where the camera moves for phase two, a gate under each picker.
    static GameObject Level(string name, int multiplier, BallsContainer pickerContainer)
    {
        // As a prefab, the whole level tree stays out of the scene until it is copied.
        Transform level = Engine.Prefab(Make(name, 0, 0)).transform;
        Add<BallsContainerMovement>(Container("Container", 0, 10, 20, level).gameObject, "maxX", 4f, "unitsPerPixel", 0.02f);
        Gate<Multiplier>("Gate", level, 0, 7, 3, multiplier);
        // The obstacle spans x -4.5 to -2.5 at the first gate's height, left of the gate's -1.5 to
        // 1.5.
        GameObject obstacle = Make("Obstacle", -3.5f, 7, level);
        Trigger(obstacle, 2);
        Add<Diminisher>(obstacle, "diminishAmount", 10, "diminishAmountText", Add<TextMeshPro>(obstacle));
        // These extra fields go in ahead of the ones Gate appends.
        Gate<MovingMultiplier>("Moving gate", level, 0, 4, 1, 2, "maxX", 1.5f, "moveSpeed", 1f);
        // The two pickers meet at x 0: left covers -4.5 to 0, right covers 0 to 3.5.
        Picker("Left picker", -2.25f, 0, 4.5f, level, false, pickerContainer);
        Picker("Right picker", 1.75f, 0, 3.5f, level, false, pickerContainer);
        // The border covers x 3.5 to 11.5, from the right picker's right edge outward, so a ball
        // falling right of that picker lands in it.
        GameObject border = Make("Border", 7.5f, 0, level);
        Trigger(border, 8);
        Add<Border>(border);
        // Each lower gate matches its picker's x and width, 4 units lower.
        Gate<Multiplier>("Lower left gate", level, -2.25f, -4, 4.5f, 2);
        Gate<Multiplier>("Lower right gate", level, 1.75f, -4, 3.5f, 2);
        return level.gameObject;
    }

    static BallsContainer Container(string name, float x, float y, int ballCount, Transform parent)
    {
        // The spawn point is a child 0.5 below the container, so it moves with it.
        GameObject container = Make(name, x, y, parent);
        return Add<BallsContainer>(container, "ballPrefab", ballPrefab, "ballCountText", Add<TextMeshPro>(container),
            "ballsSpawnPosTransform", Make("Spawn point", x, y - 0.5f, container.transform).transform,
            "droppingRate", 0.1f, "ballCount", ballCount);
    }

    /// <summary>
    /// Fields are set in array order, so a caller's field with the same name as an appended one is
    /// overwritten.
    /// </summary>
    static void Gate<T>(string name, Transform parent, float x, float y, float width, int multiplier, params object[] fields) where T : Multiplier
    {
        GameObject gate = Make(name, x, y, parent);
        GameObject band = Make("Band", x, y, gate.transform);
        Add<T>(gate, fields.Concat(new object[] { "multiplierText", Add<TextMeshPro>(gate),
            "bandSpriteRenderer", Add<SpriteRenderer>(band), "multiplier", multiplier }).ToArray());
        // The visualizer gets the same trigger the gate uses, the band's transform and a thickness
        // of 3.
        Add<MultiplierVisualizer>(gate, "boxCollider", Trigger(gate, width), "spriteBandTransform", band.transform, "thickness", 3);
    }

    static BallsPicker Picker(string name, float x, float y, float width, Transform parent, bool isFinal, BallsContainer containerPrefab)
    {
        GameObject picker = Make(name, x, y, parent);
        Trigger(picker, width);
        return Add<BallsPicker>(picker, "isFinal", isFinal, "ballCountText", Add<TextMeshPro>(picker), "ballsContainerPrefab", containerPrefab);
    }
}
