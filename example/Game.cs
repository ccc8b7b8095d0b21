// The host's part of the game, as the editor and the player would do it: the scenes "Menu" and
// "MainGameLoop" built in code, and a command loop that runs frames, holds keys and clicks buttons.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the menu and race scenes in code and drives them from text commands. Start registers the
/// builders Menu and MainGameLoop in Engine.scenes and loads the menu. Main then passes each
/// console line to Command and prints its answer, until input runs out or Engine.quit is set.
/// Command either calls a menu button's handler, or holds input names for a number of frames
/// through Input.Hold and Engine.Step, and answers with Status. The static fields are filled by the
/// builders and read by Status and the tests, so they point at the objects of the scene built last.
/// </summary>
public static class Game
{
    /// <summary>
    /// Status reads menu only in the Menu scene and the other fields only outside it. After a scene
    /// change, these fields keep pointing at the old, destroyed objects until that scene's builder
    /// runs again.
    /// </summary>
    public static MenuScript menu;
    public static GameObject player1, player2, finish;
    public static ProgressBar bar;
    public static Camera[] cameras;

    public static void Main()
    {
        Start();
        Console.WriteLine(Status());
        // The loop stops when ReadLine gives null at the end of input, or once a command has set
        // Engine.quit, as the QuitGame button does in the tests.
        for (string line; !Engine.quit && (line = Console.ReadLine()) != null;)
            Console.WriteLine(Command(line));
    }

    public static void Start()
    {
        // The builders must be registered before any load, because Engine.Build looks the scene up
        // by name; Load also destroys everything first, so calling Start again resets the whole
        // game.
        Engine.scenes["Menu"] = Menu;
        Engine.scenes["MainGameLoop"] = MainGameLoop;
        Engine.Load("Menu");
    }

    /// <summary>"click NAME" for a menu button, or "N [name or axis=value ...]" for N frames holding those.</summary>
    public static string Command(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 2 && words[0] == "click")
        {
            // Outside the menu the table is empty, so every click is refused; the handlers are
            // bound to the menu that was built last.
            var buttons = Engine.scene != "Menu" ? new Dictionary<string, Action>() : new Dictionary<string, Action>
            {
                ["ShowPlay"] = menu.ShowPlay, ["ShowCredits"] = menu.ShowCredits, ["ShowMenu"] = menu.ShowMenu,
                ["StartGame"] = menu.StartGame, ["QuitGame"] = menu.QuitGame,
            };
            if (!buttons.TryGetValue(words[1], out var onClick))
                return "no button " + words[1] + " here";
            // No frame runs here, so a scene change the button asks for through
            // Application.LoadLevel waits for the end of the next Engine.Step, and Status still
            // reports the current scene.
            onClick();
            return Status();
        }
        var held = new Dictionary<string, float>();
        // Each word after the count is either a bare name, held at 1, or name=value; "10
        // Horizontal1=-0.5 FirePillow1" holds Horizontal1 at -0.5 and FirePillow1 at 1. A repeated
        // name keeps its last value.
        foreach (var pair in words.Skip(1).Select(w => w.Split('=')))
        {
            float value = 1;
            // A word with two '=' signs, or a value that isn't a float, rejects the whole command
            // before anything is held or run; the invariant culture parses "0.5" the same on any
            // system.
            if (pair.Length > 2 || pair.Length == 2 && !float.TryParse(pair[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                return "not a name or axis=value: " + string.Join("=", pair);
            held[pair[0]] = value;
        }
        // The count is checked after the names, so a bad name is reported first; a count of 0
        // holds the names and releases them without running a frame.
        if (words.Length == 0 || !int.TryParse(words[0], out int frames) || frames < 0)
            return "not a command: " + line + " (click NAME, or N [name or axis=value ...])";
        // Input.Hold marks as down the names that were not held before. Every command ends by
        // releasing all names, so each name given here is down in this command's first frame only,
        // because Input.EndFrame clears that set after each step.
        Input.Hold(held);
        for (int i = 0; i < frames && !Engine.quit; i++)
            Engine.Step();
        Input.Hold(new Dictionary<string, float>());
        return Status();
    }

    public static string Status()
    {
        var music = SoundSingleton.GetInstance().GetComponent<AudioSource>().isPlaying ? "on" : "off";
        if (Engine.scene == "Menu")
            return $"Menu | angle {menu.transform.eulerAngles.y:0} | music {music}";
        // The y position of each progress icon, rounded to whole units, or "hidden" once the bar's
        // object is inactive.
        var icons = bar.gameObject.activeSelf ? $"{bar.playerIcon1.rectTransform.anchoredPosition.y:0} {bar.playerIcon2.rectTransform.anchoredPosition.y:0}" : "hidden";
        var active = cameras.Where(c => c.gameObject.activeSelf).Select(c => c.gameObject.name);
        // Line breaks in the finish text become spaces, so that each status fits on one console
        // line.
        return $"MainGameLoop | t {Engine.time:0.00} | {Player(player1)} | {Player(player2)} | icons {icons} | "
            + $"text \"{finish.GetComponent<Text>().text.Replace("\n", " ")}\" | cameras {string.Join(",", active)} | music {music}";
    }

    static string Player(GameObject p) => $"{p.name} {p.transform.position} counter {p.GetComponent<SpeedControl>().speedFactorCounter}";

    static void Menu()
    {
        menu = new GameObject("Menu").AddComponent<MenuScript>();
        menu.RotationSpeed = 100;
        // The AudioSource is added first, so it is already on the object when SoundSingleton's
        // Awake is called from Attach.
        var music = new GameObject("Music");
        music.AddComponent<AudioSource>();
        music.AddComponent<SoundSingleton>();
    }

    static void MainGameLoop()
    {
        // Passing true makes a prefab: it stays out of Engine.objects and gets no Awake; only its
        // copies from Instantiate enter the scene.
        var decor = new GameObject("Decor", true);
        var kid = Body("Kid", new Vector3(0.6f, 1, 0.6f));
        kid.tag = "Kid";
        var pillow = Body("Pillow", new Vector3(0.3f, 0.3f, 0.3f));
        pillow.AddComponent<PillowScript>();
        var boost = new GameObject("SpeedBoost", true);
        // A thin trigger box whose centre is 0.75 below the boost's position, 3 wide and 0.2 deep
        // along the track.
        Box(boost, new Vector3(0, -0.75f, 0), new Vector3(3, 1, 0.2f), true);
        boost.AddComponent<BoostZone>().boost = 5000;
        player1 = Player("Player1", -2, pillow, boost);
        player2 = Player("Player2", 2, pillow, boost);

        var terrain = new GameObject("Terrain");
        terrain.AddComponent<ObstacleGenerator>().obstaclePrefabs = new[] { kid, Body("Crate", new Vector3(1, 1, 1)) };
        var track = terrain.AddComponent<TerrainGenerator>();
        // Relative to each module's position, Module(0, 30) lays ground from z -15 to 15, while
        // the last module, Module(15, 60), reaches from z -15 to 45.
        track.ModulePrefabs = new[] { Module(0, 30) };
        track.lastModule = Module(15, 60);
        track.DecorPrefabs = new[] { decor };
        track.player1 = player1;
        track.player2 = player2;

        var input = new GameObject("InputManager").AddComponent<InputManager>();
        input.Player1 = player1;
        input.Player2 = player2;
        input.animation1 = player1.GetComponent<Animator>();
        input.animation2 = player2.GetComponent<Animator>();

        var barObject = new GameObject("ProgressBar");
        // z = 175, the same 25 + 30 * 5 at which the tests expect the finish line.
        barObject.transform.position = new Vector3(0, 0, 25 + 30 * 5);
        bar = barObject.AddComponent<ProgressBar>();
        bar.player1 = player1;
        bar.player2 = player2;
        bar.playerIcon1 = barObject.AddComponent<Image>();
        bar.playerIcon2 = barObject.AddComponent<Image>();

        // Later lines rely on this order: indices 0 and 1 are the players' cameras, and 2 is the
        // end camera.
        cameras = new[] { "Camera1", "Camera2", "EndCamera" }.Select(n => new GameObject(n).AddComponent<Camera>()).ToArray();
        // Only the second camera has a mode set beforehand; the tests expect it to keep
        // DepthNormals, while the first camera ends up with Depth.
        cameras[1].depthTextureMode = DepthTextureMode.DepthNormals;
        cameras[0].gameObject.AddComponent<EnableCameraDepthInForward>();
        cameras[1].gameObject.AddComponent<EnableCameraDepthInForward>();

        var pinata = new GameObject("Pinata");
        pinata.transform.position = new Vector3(0, 5, 175);
        finish = new GameObject("Finish");
        Box(finish, Vector3.zero, new Vector3(20, 10, 1), true);
        finish.AddComponent<Text>();
        finish.AddComponent<AudioSource>();
        var state = finish.AddComponent<GameStateManager>();
        state.terrainGenerator = terrain;
        state.progressBar = barObject;
        state.playersCams = new[] { cameras[0], cameras[1] };
        state.endCamera = cameras[2];
        state.pinata = pinata;
        state.pina1 = Piece("Pina1", pinata.transform.position + new Vector3(-0.5f, 0, 0));
        state.pina2 = Piece("Pina2", pinata.transform.position + new Vector3(0.5f, 0, 0));
        state.centerPinata = pinata.transform;
        state.dust = new GameObject("Dust").AddComponent<ParticleSystem>();
    }

    static void Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
    {
        var box = go.AddComponent<Collider>();
        box.center = center;
        box.size = size;
        box.isTrigger = trigger;
    }

    /// <summary>A stretch of track: a ground box whose top is at y = 0, and a checkpoint gate at its start.</summary>
    static GameObject Module(float middle, float length)
    {
        var module = new GameObject("Module", true);
        Box(module, new Vector3(0, -0.5f, middle), new Vector3(10, 1, length), false);
        // The gate is 10 wide, 0.5 deep and 2 high, spanning y 0 to 2 at the module's own z.
        Box(module, new Vector3(0, 1, 0), new Vector3(10, 2, 0.5f), true);
        module.AddComponent<Checkpoint>();
        return module;
    }

    static GameObject Body(string name, Vector3 size)
    {
        var body = new GameObject(name, true);
        body.AddComponent<Rigidbody>();
        Box(body, Vector3.zero, size, false);
        return body;
    }

    static GameObject Player(string tag, float x, GameObject pillow, GameObject boost)
    {
        var player = new GameObject(tag) { tag = tag };
        // y = 0.25 is half the height of the 0.5-high box, so the car starts with its underside on
        // the ground top at y = 0.
        player.transform.position = new Vector3(x, 0.25f, 0);
        player.AddComponent<Rigidbody>().mass = 100;
        Box(player, Vector3.zero, new Vector3(1.5f, 0.5f, 1.6f), false);
        var speed = player.AddComponent<SpeedControl>();
        speed.ForwardSpeedUpgrade = 5000;
        speed.SpeedBoostPrefab = boost;
        speed.l1 = player.AddComponent<WheelCollider>();
        speed.l2 = player.AddComponent<WheelCollider>();
        speed.r1 = player.AddComponent<WheelCollider>();
        speed.r2 = player.AddComponent<WheelCollider>();
        player.AddComponent<playerMovement>().horizontalSpeedFactor = 25000;
        var fight = player.AddComponent<PillowFight>();
        fight.PillowPrefab = pillow;
        // Mathf.Sign points the sideways part across the track: player1 at x = -2 gets (250, 50,
        // 250), and player2 at x = 2 gets (-250, 50, 250).
        fight.launchAngle = new Vector3(-250 * Mathf.Sign(x), 50, 250);
        player.AddComponent<Animator>();
        return player;
    }

    static GameObject Piece(string name, Vector3 position)
    {
        var piece = new GameObject(name);
        piece.transform.position = position;
        piece.AddComponent<Rigidbody>();
        return piece;
    }
}
