// The start: plays the engine's part. It builds the game's scenes from the real scripts, keeps
// the phone bridge, runs frames and takes the player's settings, taps and keys as typed commands,
// one a line, printing the state of the loaded scene after each.
using System;
using System.Globalization;
using System.Linq;
using ControlFreak2;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Example
{
    /// <summary>
    /// Runs until standard input ends. A failing command only prints its error, taking
    /// InnerException first because a tapped method that throws arrives wrapped by reflection; the
    /// report prints after every line, failed and unknown ones too.
    /// </summary>
    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                Command(line.Trim());
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
            Console.WriteLine(Report());
        }
    }

    /// <summary>
    /// Builders must be registered before the first LoadScene. The bridge is made outside any scene
    /// build, so it wakes at once, and Frame(0f) gives it its Start with no game time passing,
    /// before the menu loads.
    /// </summary>
    public static void Start()
    {
        // Invariant culture makes float.Parse expect a dot and the report print one, whatever the
        // machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        SceneManager.scenes["MainMenu"] = BuildMenu;
        SceneManager.scenes["Game"] = BuildGame;
        new GameObject("AndrToJava").AddComponent<AndrToJava>();
        Engine.Frame(0f);
        SceneManager.LoadScene("MainMenu");
    }

    /// <summary>
    /// The line is split on single spaces and the first word picks the action. A missing argument
    /// throws IndexOutOfRangeException and a malformed number FormatException, both caught in Main;
    /// settings are only written to PlayerPrefs here.
    /// </summary>
    public static void Command(string line)
    {
        var word = line.Split(' ');
        switch (word[0])
        {
            case "volume": PlayerPrefs.SetFloat("Volume", float.Parse(word[1])); break;
            case "gearbox": PlayerPrefs.SetString("Gearbox", word[1]); break;
            case "controls": PlayerPrefs.SetString("Controls", word[1]); break;
            // Level is stored before LoadScene, which drops the old scene and builds, wakes and
            // starts the game scene within the call.
            case "play": PlayerPrefs.SetInt("Level", int.Parse(word[1])); SceneManager.LoadScene("Game"); break;
            // Only the word after the method name goes along, as a string argument; further words
            // are dropped, and none gives a parameterless call.
            case "tap": Tap(word[1], word.Skip(2).Take(1).ToArray()); break;
            // A key stays held across frames until released; a name outside KeyCode throws.
            case "hold": CF2Input.held.Add(Enum.Parse<KeyCode>(word[1])); break;
            case "release": CF2Input.held.Remove(Enum.Parse<KeyCode>(word[1])); break;
            case "wait":
                // Frames are 1/30 s and their count is rounded: wait 0.5 runs 15 frames, wait 7.4
                // runs 222. While timeScale is 0 the frames still run, with no game time in them.
                for (int frame = 0; frame < Math.Round(double.Parse(word[1]) * 30); frame++)
                {
                    Engine.Frame(1f / 30);
                }
                break;
            case "rewarded": AndrToJava.Instance.rewardVedioCab("success"); break;
            default: Console.WriteLine("unknown command: " + line); break;
        }
    }

    // As a button's On Click: the public method of that name on a game script of the scene or the bridge.
    static void Tap(string method, object[] args)
    {
        // All objects are searched, inactive ones too, in creation order, so the bridge, made
        // first in Start, wins a name it shares with a scene script; the first match is invoked
        // and the search stops.
        foreach (var script in Engine.objects.SelectMany(o => o.components).OfType<MonoBehaviour>())
        {
            // A match needs a public method with exactly as many string parameters as words given,
            // so tap giveReward x looks for a one-string overload.
            var found = script.GetType().GetMethod(method, args.Select(a => typeof(string)).ToArray());
            // Inherited methods are skipped, as are scripts from assemblies other than
            // GameManagerScript's, so engine base-class methods never match.
            if (found != null && found.DeclaringType == script.GetType() && script.GetType().Assembly == typeof(GameManagerScript).Assembly)
            {
                found.Invoke(script, args);
                return;
            }
        }
        Console.WriteLine("unknown method: " + method);
    }

    public static void BuildMenu()
    {
        // The panel is built inactive; MainMenuScript's Start sets it from LevelPanelOn once the
        // scene starts.
        Add<MainMenuScript>("MainMenu").levelPanel = Make("LevelPanel", false);
    }

    /// <summary>
    /// LoadScene runs this with Engine.loading set, so no script wakes until every field below is
    /// assigned.
    /// </summary>
    public static void BuildGame()
    {
        var rccCamera = Add<RCCCarCamera>("Main Camera");
        rccCamera.gameObject.AddComponent<Camera>();
        rccCamera.distance = 7;
        rccCamera.height = 4;
        Add<Timer>("Timer");
        Add<TypeWriterEffect>("TypeWriter");

        var level = Add<LevelManager>("LevelManager");
        level.Levels = Enumerable.Range(1, 8).Select(n => Make("Level" + n, false)).ToArray();
        // Pos n stands at (10n, 0, 5n) turned 40n degrees about y; Pos(3), for one, sits at (30,
        // 0, 15) turned 120.
        level.Pos = Enumerable.Range(1, 8).Select(Pos).ToArray();
        // x is minutes and y seconds, so level n counts down from 2:(5n): level 2 from 2:10, level
        // 6 from 2:30, which is 150 seconds.
        level.timer = Enumerable.Range(1, 8).Select(n => new Vector2(2, n * 5)).ToArray();
        level.Vehicles = Enumerable.Range(1, 4).Select(Vehicle).ToArray();
        level.notifyImage = Make("notifyImage", true);
        level.nText = Add<Text>("nText").gameObject;

        var game = Add<GameManagerScript>("GameManager");
        game.CraneUp = Make("CraneUp", false);
        game.CraneDown = Make("CraneDown", false);
        game.jeckUp = Make("jeckUp", false);
        game.jeckDown = Make("jeckDown", false);
        game.notificationPanel = Make("notificationPanel", true);
        game.GameOver = Make("GameOver", false);
        game.LevelComplete = Make("LevelComplete", false);
        game.PausePanel = Make("PausePanel", false);
        game.music = Add<AudioSource>("music").gameObject;
        game.s1 = new Sprite { name = "s1" };
        game.s2 = new Sprite { name = "s2" };
        game.Music_btn = Add<Button>("Music_btn");
        game.Music_btn.image = game.Music_btn.gameObject.AddComponent<Image>();
        game.gearUp = Add<Button>("gearUp");
        game.gearDown = Add<Button>("gearDown");
        game.gearBox = Add<Image>("gearBox");
        // The label must be child 0 and the text child 1, since Report reads the gear text by
        // GetChild(1).
        Make("gearLabel", true).transform.parent = game.gearBox.transform;
        Add<Text>("gearText").transform.parent = game.gearBox.transform;
        game.rccCamera = rccCamera;
        game.ResultText = Add<Text>("ResultText");
        game.rotateLeft = KeyCode.A;
        game.rotateRight = KeyCode.D;
        game.rotateUp = KeyCode.W;
        game.rotateDown = KeyCode.S;
        game.mainPipe = Make("mainPipe", true);
        game.innerPipe = Make("innerPipe", true);
        // Parented so innerPipe is active only while mainPipe is.
        game.innerPipe.transform.parent = game.mainPipe.transform;
        game.cf2Rig = Make("cf2Rig", false);
    }

    static GameObject Make(string name, bool active)
    {
        var made = new GameObject(name);
        made.SetActive(active);
        return made;
    }

    static T Add<T>(string name) where T : Component, new()
    {
        return new GameObject(name).AddComponent<T>();
    }

    static Transform Pos(int n)
    {
        var pos = new GameObject("Pos" + n).transform;
        pos.position = new Vector3(n * 10, 0, n * 5);
        pos.rotation = Quaternion.Euler(0, n * 40, 0);
        return pos;
    }

    // The scene's controllers start with both steering inputs on, so the saved Controls shows.
    static GameObject Vehicle(int n)
    {
        var vehicle = Make("Vehicle" + n, false);
        // The object starts inactive, so the controller's Awake, which sets
        // RCCCarControllerV2.Instance, waits until the vehicle is activated.
        var controller = vehicle.AddComponent<RCCCarControllerV2>();
        controller.automaticGear = controller.steeringWheelControl = controller.useAccelerometerForSteer = true;
        return vehicle;
    }

    public static string Report()
    {
        var scene = SceneManager.GetActiveScene().name;
        var head = $"[{scene}] Level {PlayerPrefs.GetInt("Level")}, jeepLevelCompleted {PlayerPrefs.GetInt("jeepLevelCompleted")}, timeScale {Time.timeScale}";
        // FindObjectOfType finds only active objects, so a live MainMenuScript selects the menu
        // line, and a scene without both managers reports only the head.
        var menu = UnityEngine.Object.FindObjectOfType<MainMenuScript>();
        var game = UnityEngine.Object.FindObjectOfType<GameManagerScript>();
        var level = UnityEngine.Object.FindObjectOfType<LevelManager>();
        if (menu != null)
        {
            return head + "\n  level panel " + (menu.levelPanel.activeSelf ? "open" : "closed");
        }
        if (game == null || level == null)
        {
            return head;
        }
        var timer = UnityEngine.Object.FindObjectOfType<Timer>();
        var shown = new[] { game.GameOver, game.LevelComplete, game.PausePanel, game.notificationPanel, level.notifyImage, game.ResultText.gameObject, game.CraneUp, game.CraneDown, game.jeckUp, game.jeckDown, game.cf2Rig, game.gearUp.gameObject, game.gearDown.gameObject, game.gearBox.gameObject };
        // The first active vehicle, or null when none was set up, which the ?. chains print as
        // blank.
        var vehicle = level.Vehicles.FirstOrDefault(v => v.activeSelf);
        // Minutes and seconds are truncated for display: 1 minute 59.9 seconds prints 1:59.
        return head + $", timer {(int)timer.minutes}:{(int)timer.seconds:00}"
            + "\n  active: " + string.Join(" ", shown.Where(o => o.activeSelf).Select(o => o.name))
            + $"\n  reward message \"{game.ResultText.text}\", gear box \"{game.gearBox.transform.GetChild(1).GetComponent<Text>().text}\", mission \"{level.nText.GetComponent<Text>().text}\""
            + $"\n  vehicle {vehicle?.name} at {vehicle?.transform.position} turned {vehicle?.transform.rotation.eulerAngles}, camera on {game.rccCamera.playerCar?.gameObject.name} distance {game.rccCamera.distance} height {game.rccCamera.height}"
            + $"\n  volume: listener {AudioListener.volume}, music {game.music.GetComponent<AudioSource>().volume}, button {game.Music_btn.image.sprite?.name}; pipes {game.mainPipe.transform.rotation.eulerAngles} {game.innerPipe.transform.rotation.eulerAngles}";
    }
}
