/*
 * Builds the three scenes by hand; Menu, Levels and Game are handed to Engine.Register and run
 * each time that scene loads. Obj, Box, Label and Button create objects, and Add and Set write the
 * components' fields by reflection, so every field name here has to match the component's field
 * exactly, or GetField gives null and SetValue throws. Objects that refer to each other are built
 * first and wired afterwards with Set, which is why LevelManager, PlayerMovement and DeathMenu get
 * most of their fields at the end of Game.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes "menu", "levels" and "scene", built as Unity's inspector would set them: private
/// fields are set by reflection, as Unity's serializer does. Level pieces are blank boxes and clips
/// blank placeholders with a name and a length.
/// </summary>
public static class Scenes
{
    public static void Menu()
    {
        var sound = Sound();
        var analytics = Add<GoogleAnalyticsV4>(Obj("Analytics"));
        var robot = Player("Robot", Vector3.zero, sound);
        // The Spawner goes on the robot's own object and lays copies of the Tile object ahead of
        // the robot's transform.
        var spawner = Add<Spawner>(robot.gameObject, ("piece", Obj("Tile")), ("target", robot.transform));
        Add<Menu_screen>(Obj("Menu_screen"));
        Add<Leaderboard>(Obj("Leaderboard"), ("soundmanager", sound));
        // MainMenu is created before the Play button so the button can call its StartGame
        // directly.
        var peep = Add<MainMenuPeep>(Obj("MainMenu"), ("player", robot), ("soundmanager", sound), ("googleAnalytics", analytics));
        Button("Play", null, peep.StartGame);
        var levelSelect = Obj("LevelSelect");
        // SceneLoader shares the LevelSelect object with LevelSelect; its Awake sets
        // SceneLoader.Instance on the first step.
        Add<SceneLoader>(levelSelect);
        Button("Levels", null, Add<LevelSelect>(levelSelect, ("soundmanager", sound)).ToLevelSelection);
        // RobotSelect starts inactive, so Robot1, Robot2 and CloseRobots cannot be tapped until
        // something activates it.
        var robotSelect = Obj("RobotSelect", null, false);
        var choose = Add<RobotChoose>(Obj("RobotChoose"), ("robotSelect", robotSelect));
        var manager = Add<RobotManager>(Obj("RobotManager"), ("player", robot), ("robotSelect", robotSelect),
            ("tiles", Add<TileManager>(Obj("Tiles"))));
        Button("Robots", null, choose.OpenChoser);
        Button("Robot1", robotSelect, () => manager.SetRobotMain(1));
        Button("Robot2", robotSelect, () => manager.SetRobotMain(2));
        Button("CloseRobots", robotSelect, choose.CloseChoser);
        Button("Quit", null, Add<Quit>(Obj("QuitApp")).QuitGame);
        var levelUp = Obj("LevelUp");
        var up = Add<LevelUp>(levelUp, ("player", robot), ("spawner", spawner));
        Button("DecreaseSpeed", levelUp, up.DecreaseSpeed);
        Button("IncreaseRange", levelUp, up.IncreaseRange);
        // Upgrade calls SetActive(true) on the LevelUp panel, whose DecreaseSpeed and
        // IncreaseRange buttons are its children.
        Button("Upgrade", null, () => levelUp.SetActive(true));
    }

    public static void Levels()
    {
        // This class names its field "soundManager" with a capital M, unlike the "soundmanager"
        // fields above; Set needs each class's own spelling.
        var selector = Add<LevelSelector>(Obj("LevelSelector"), ("soundManager", Sound()));
        // With a null parent the list sits at the root, and each Level button calls LoadScene with
        // a zero-based index: Level1 passes 0.
        LevelList(null, selector.LoadScene);
    }

    public static void Game()
    {
        var sound = Sound();
        var manager = Obj("LevelManager");
        manager.tag = "LevelManager";
        // The component is added bare because nearly all its fields point at objects built later;
        // Set fills them at the end of this method.
        var levelManager = manager.AddComponent<LevelManager>();
        var levels = Obj("Levels");
        for (int i = 0; i < 25; i++)
            Pieces(Obj("Level" + (i + 1), levels, false), i);

        var game = Obj("GameCanvas");
        var joystickCanvas = Obj("JoystickCanvas");
        var joystickBase = Obj("JoystickBase", joystickCanvas);
        joystickBase.AddComponent<Image>();
        var joystick = Obj("JoystickButton", joystickCanvas);
        joystick.AddComponent<UltimateJoystick>();
        var charges = Label("Charges", game);
        var deathMenu = Obj("DeathMenu");
        var death = deathMenu.AddComponent<DeathMenu>();
        // The player starts one unit up, on top of the floors, whose centres sit at y 0 with a
        // height of 1.
        var player = Player("Player", new Vector3(0, 1, 0), sound, ("levelmanager", levelManager), ("dm", death));
        var scanner = Add<ScannerEffectDemo>(Obj("Scanner"), ("levelmanager", levelManager), ("player", player), ("chargesText", charges));
        var camera = Obj("Camera");
        camera.transform.position = new Vector3(-6, 5, 0);
        // The Shrink button is built before Set so its label can be its child and be passed as
        // ShrinkButtonText.
        var shrink = Button("Shrink", game, player.Shrink);
        // The scanner and camera motor both need the player first, so the player's own references
        // to them are set only now.
        Set(player, ("scanner", scanner), ("camera", Add<CameraMotor>(camera, ("lookAt", player.transform))),
            ("ShrinkButtonText", Label("ShrinkText", shrink.gameObject)));

        // LevelsCanvas and ShowInfo start hidden, so the level list, Next and the stat buttons
        // cannot be tapped at first.
        var levelsCanvas = Obj("LevelsCanvas", null, false);
        var scroll = Add<ScrollRect>(Obj("LevelsScroll", levelsCanvas));
        var showInfo = Obj("ShowInfo", null, false);
        for (int star = 1; star <= 3; star++)
            Obj("Star" + star, showInfo, false).AddComponent<Image>();
        Button("Next", showInfo, levelManager.NextLevel);
        Button("ShrinkPower", showInfo, () => player.IncShrink_Power(0.1f));
        Button("ShrinkTime", showInfo, () => player.IncShrink_Time(0.5f));
        Button("ScanTime", showInfo, () => player.IncScan_Time(0.5f));
        Button("ResetStats", showInfo, player.ResetStats);
        var gameFinished = Obj("GameFinished");

        var background = Obj("Background", deathMenu).AddComponent<Image>();
        // "JoysticCanvas" is spelled as the field is declared, and Set looks it up by that exact
        // name.
        Set(death, ("levelmanager", levelManager), ("GameCanvas", game), ("JoysticCanvas", joystickCanvas),
            ("LevelsCanvas", levelsCanvas), ("soundManager", sound), ("levelsScrollRect", scroll),
            ("deathReason", Label("DeathReason", deathMenu)), ("scoreFinal", Label("Score", deathMenu)),
            ("bgImage", background));
        Button("PlayAgain", deathMenu, death.PlayAgain);
        Button("Menu", deathMenu, death.ToMenu);
        Button("QuitGame", deathMenu, death.QuitGame);
        Button("LevelSelect", deathMenu, death.LevelSelect);
        Obj("Frame", deathMenu);
        // Skip sits inside an Offer object under the death menu.
        Button("Skip", Obj("Offer", deathMenu), death.Skip);

        // Arguments run left to right, so the labels, the Scan button and the game's level list
        // are built in this order. The three arrays have 25 entries, one per Level object, and
        // GetChild(4) and GetChild(5) pick ShrinkPower and ShrinkTime, so adding a child to
        // ShowInfo before them shifts both.
        Set(levelManager, ("timers", Enumerable.Repeat(30f, 25).ToArray()), ("charges", Enumerable.Repeat(3, 25).ToArray()),
            ("stars", Enumerable.Repeat(20f, 25).ToArray()), ("levels", levels), ("player", player), ("deathMenu", death),
            ("starsImage", showInfo), ("gameFinished", gameFinished), ("scanner", scanner), ("GameCanvas", game),
            ("JoysticCanvas", joystickCanvas), ("LevelsCanvas", levelsCanvas), ("showInfo", showInfo),
            ("levelEnabler", LevelList(scroll.gameObject, levelManager.LoadLevel).GetComponent<LevelsEnabler>()),
            ("timerText", Label("Timer", game)), ("levelText", Label("LevelText", game)), ("tutorialText", Label("Tutorial", game)),
            ("ScanButtonSprite", Button("Scan", game, scanner.Scan)), ("ScanButtonTime", Obj("ScanTimer", game)),
            ("ShrinkButtonPW", showInfo.transform.GetChild(4).GetComponent<Button>()),
            ("ShrinkButtonTime", showInfo.transform.GetChild(5).GetComponent<Button>()),
            ("JoysticBase", joystickBase), ("JoysticButton", joystick), ("tutorialArrow", Obj("Arrow1", game)),
            ("tutorialArrow2", Obj("Arrow2", game)), ("soundManager", sound), ("sumStarsText", Label("SumStars", gameFinished)),
            ("pointsText", Label("Points", showInfo)), ("googleAnalytics", Add<GoogleAnalyticsV4>(Obj("Analytics"))));
    }

    // Each level: a Floor, an Exit 8 units ahead on +x (the stick's forward), and the pieces its hint speaks of.
    static void Pieces(GameObject level, int index)
    {
        // Only Level6 (index 5) gets the short floor: normally the Floor covers x from -2 to 10,
        // but here it covers -2 to 2 and FallingFloor fills 2 to 10.
        bool falling = index == 5;
        Box("Floor", level, "Floor", new Vector3(falling ? 0 : 4, 0, 0), new Vector3(falling ? 4 : 12, 1, 8));
        // Level9 (index 8) gets no Exit box; its GateDisabled object stands at the same x of 8.
        if (index != 8) Box("Exit", level, "Exit", new Vector3(8, 1, 0), new Vector3(1, 1, 8));
        // The Enemy covers x from -2 to -1, just behind the player's start at x 0.
        if (index == 0) Box("Enemy", level, "Enemy", new Vector3(-1.5f, 1, 0), new Vector3(1, 1, 8));
        if (index == 2)
        {
            Add<MovingObject>(Box("MovingEnemy", level, "MovingEnemy", new Vector3(4, 1, 3), Vector3.one),
                ("moveTo", "circle1"), ("moveValue", 1f));
            Add<MovingObject>(Box("ForwardEnemy", level, "MovingEnemy", new Vector3(2, 1, -3), Vector3.one),
                ("moveTo", "forward"), ("moveValue", 1f), ("speed", 2f));
        }
        // The Void covers x from 2 to 4, across the whole width of the path.
        if (index == 3) Box("Void", level, "Void", new Vector3(3, 0, 0), new Vector3(2, 1, 8));
        if (index == 5) Box("FallingFloor", level, "FallingFloor", new Vector3(6, 0, 0), new Vector3(8, 1, 8));
        if (index == 8)
        {
            // ExitActivator lies to the side at z -3, off the straight line to the gate.
            Box("ExitActivator", level, "ExitActivator", new Vector3(0, 0, -3), new Vector3(2, 1, 2));
            var gate = Obj("GateDisabled", level);
            gate.tag = "GateDisabled";
            gate.transform.localPosition = new Vector3(8, 1, 0);
            gate.AddComponent<Rigidbody>();
            // The collider is "Untagged", so Host's visible count never includes it.
            Box("GateCollider", gate, "Untagged", Vector3.zero, new Vector3(1, 1, 8));
            Obj("Portal", gate);
            Obj("GateFrame", gate).AddComponent<MeshRenderer>();
        }
        if (index == 16) Box("Blind", level, "Blind", new Vector3(3, 0, 0), new Vector3(2, 1, 8));
        if (index == 17)
        {
            Box("Opener", level, "Opener", new Vector3(0, 0, -3), new Vector3(2, 1, 2));
            // The closed door at x 5 blocks the path between the start and the Exit at 8.
            Box("DoorClosed", level, "DoorClosed", new Vector3(5, 1, 0), new Vector3(1, 1, 8));
        }
    }

    // Level1…Level25 under a LevelsEnabler; each button's child 0 is its label (blank), children 1–3 its stars.
    static GameObject LevelList(GameObject parent, Action<int> load)
    {
        var list = Obj("LevelsEnabler", parent);
        // The red star sprite is named "red", the name Host prints for any Image that shows it.
        Add<LevelsEnabler>(list, ("redStar", new Sprite { name = "red" }));
        for (int i = 0; i < 25; i++)
        {
            // Each lambda needs its own copy: the loop variable i is shared, so capturing it would
            // make every button pass 25.
            int level = i;
            var button = Button("Level" + (i + 1), list, () => load(level));
            // Every level button starts locked, so tapping one prints "is locked" until something
            // sets interactable.
            button.interactable = false;
            Obj("Label", button.gameObject);
            for (int star = 1; star <= 3; star++)
                Obj("Star" + star, button.gameObject).AddComponent<Image>();
        }
        return list;
    }

    static SoundManager Sound()
    {
        var go = Obj("SoundManager");
        // The first AudioSource becomes the voice source and the second the effects source.
        var sound = Add<SoundManager>(go, ("voice", go.AddComponent<AudioSource>()), ("effects", go.AddComponent<AudioSource>()));
        // Every AudioClip field, public or private, gets a placeholder named after the field:
        // anna_ voice lines last 2 s, the others 0.3 s, so a voice line waited on with
        // PlayTutorial holds for 2 s.
        foreach (var field in typeof(SoundManager).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                     .Where(f => f.FieldType == typeof(AudioClip)))
            field.SetValue(sound, Clip(field.Name, field.Name.StartsWith("anna") ? 2 : 0.3f));
        return sound;
    }

    static PlayerMovement Player(string name, Vector3 position, SoundManager sound, params (string, object)[] fields)
    {
        var go = Obj(name);
        go.transform.position = position;
        go.AddComponent<CharacterController>();
        // The caller's fields come first, then the sound manager and the two robot models that
        // every player gets.
        return Add<PlayerMovement>(go, fields.Concat(new (string, object)[]
            { ("soundManager", sound), ("Robot1", Model("Robot1Model")), ("Robot2", Model("Robot2Model")) }).ToArray());
    }

    static GameObject Model(string name)
    {
        var go = Obj(name);
        go.AddComponent<Animator>();
        go.AddComponent<Rigidbody>();
        Add<AudioSource>(go, ("clip", Clip("step", 0.5f)));
        return go;
    }

    static AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };

    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        // A null parent leaves the object at the root.
        go.transform.parent = parent?.transform;
        // The position is reset after parenting, so every new object starts at its parent's origin
        // or at the world origin.
        go.transform.localPosition = Vector3.zero;
        // An inactive object also hides its children, because activeInHierarchy needs every parent
        // to be active.
        go.SetActive(active);
        return go;
    }

    static GameObject Box(string name, GameObject parent, string tag, Vector3 position, Vector3 scale)
    {
        var go = Obj(name, parent);
        // The tag decides whether ScannerEffectDemo may reveal the piece and whether Host counts
        // it as visible.
        go.tag = tag;
        go.transform.localPosition = position;
        go.transform.localScale = scale;
        go.AddComponent<MeshRenderer>();
        go.AddComponent<BoxCollider>();
        return go;
    }

    static Text Label(string name, GameObject parent) => Obj(name, parent).AddComponent<Text>();

    static Button Button(string name, GameObject parent, Action click)
    {
        var go = Obj(name, parent);
        go.AddComponent<Image>();
        var button = go.AddComponent<Button>();
        button.onClick.AddListener(click);
        return button;
    }

    static T Add<T>(GameObject go, params (string, object)[] fields) where T : Component, new()
    {
        var component = go.AddComponent<T>();
        Set(component, fields);
        return component;
    }

    /// <summary>
    /// GetField looks only at the runtime type's own private fields and all public ones; a
    /// misspelled name gives null and SetValue then throws NullReferenceException.
    /// </summary>
    static void Set(object target, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields)
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
