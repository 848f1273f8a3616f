// The two scenes, laid out in code as the editor would have: 0 the main menu, 1 the level.
using System;
using System.Collections.Generic;
using System.Reflection;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Layer index of the floor. Player.whatIsGround is set below to 1 &lt;&lt; 8 = 256, the mask
    /// bit of this layer, so the two must stay in step.
    /// </summary>
    public const int GroundLayer = 8;

    public static void Register()
    {
        Engine.RegisterScene(0, Menu);
        Engine.RegisterScene(1, Level);
    }

    /// <summary>
    /// The parent is set before the position, so x and y are local to the parent. With no parent
    /// they are scene coordinates.
    /// </summary>
    static GameObject Make(string name, float x, float y, Transform parent = null)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    /// <summary>Sets a private [SerializeField] field, as the editor's serialized scene does.</summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// Returns the collider so callers can keep it, as Player.BodyCollider does, or reach its
    /// gameObject, as the towers do.
    /// </summary>
    static Collider2D Box(GameObject go, float width, float height, bool trigger)
    {
        var box = go.AddComponent<Collider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// Gives the object a named placeholder sprite, which Show prints as sprite=name. It then adds
    /// the script T and returns it for setup.
    /// </summary>
    static T Show<T>(GameObject go, string sprite) where T : Component, new()
    {
        go.AddComponent<SpriteRenderer>().sprite = new Sprite { name = sprite };
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The name given here is what the audio stub prints when the clip starts.
    /// </summary>
    static CustomAudioClip Clip(string name) => new CustomAudioClip(new AudioClip { name = name }, 1);

    /// <summary>
    /// Each scene builds its own sound manager, because Engine.LoadScene destroys every root object
    /// of the previous scene. The three sources are its children. The player's source is a public
    /// field, while the background and UI sources are private and go through Set.
    /// </summary>
    static void Sounds()
    {
        var go = Make("SoundManager", 0, 0);
        var sounds = go.AddComponent<SoundManager>();
        sounds.m_playerAudioSource = Make("PlayerAudio", 0, 0, go.transform).AddComponent<AudioSource>();
        Set(sounds, "m_backgroundAudioSource", Make("BackgroundAudio", 0, 0, go.transform).AddComponent<AudioSource>());
        Set(sounds, "m_UIAudioSource", Make("UIAudio", 0, 0, go.transform).AddComponent<AudioSource>());
        sounds.PlayerWalkAudioClip = Clip("walk");
        sounds.DelayWalkSound = 0.4f;
        sounds.PlayerFallAudioClip = Clip("fall");
        sounds.PlayerJumpAudioClip = Clip("jump");
        sounds.ThrowingNeedleAudioClip = Clip("throw");
        sounds.RecoverNeedleAudioClip = Clip("recover");
        sounds.HittedNode = Clip("node");
        sounds.HittedGround = Clip("ground");
        sounds.BackgroundAudioClips = Clip("music");
        sounds.VictoryAudioClip = Clip("victory");
        sounds.LoseAudioClip = Clip("lose");
        sounds.MenuConfirm = Clip("confirm");
        sounds.countdown = Clip("countdown");
    }

    /// <summary>
    /// The Text repeats the name so Show prints it, and the host's click step finds the button by
    /// this object name. The listener runs when onClick is invoked.
    /// </summary>
    static GameObject Button(string name, Transform parent, Action onClick)
    {
        var go = Make(name, 0, 0, parent);
        go.AddComponent<Text>().text = name;
        go.AddComponent<Button>().onClick.AddListener(onClick);
        return go;
    }

    /// <summary>
    /// Scene 0 holds sound, a fade image starting transparent for MenuFade, a ButtonManager holding
    /// that fade, a hidden credits panel, and the Play, Quit and Credits buttons.
    /// </summary>
    static void Menu()
    {
        Sounds();
        var fadeImage = Make("MenuFade", 0, 0);
        var fade = fadeImage.AddComponent<MenuFade>();
        fade.image = fadeImage.AddComponent<Image>();
        fade.image.color = Color.clear;
        var buttons = Make("ButtonManager", 0, 0).AddComponent<ButtonManager>();
        buttons.fade = fade;
        // The panel starts inactive, so neither Show nor a click reaches it. The Credits button
        // hands it to ButtonManager.Credits.
        var credits = Make("CreditsPanel", 0, -3);
        credits.AddComponent<Text>().text = "Credits";
        credits.SetActive(false);
        var menu = new Dictionary<string, Action>
        {
            ["Play"] = buttons.PlayGame,
            ["Quit"] = buttons.QuitGame,
            ["Credits"] = () => buttons.Credits(credits),
        };
        // Each button is a root object named by its key. Its ButtonBhv and ButtonMnInpt both get
        // the input name "Menu_" plus the key, e.g. "Menu_Play".
        foreach (var entry in menu)
        {
            var button = Button(entry.Key, null, entry.Value);
            Set(button.AddComponent<ButtonBhv>(), "inputButton", "Menu_" + entry.Key);
            button.AddComponent<ButtonMnInpt>().InpCommand = "Menu_" + entry.Key;
        }
    }

    /// <summary>
    /// A template outside the scene that is sent no messages; the pool below clones it. StartPoint
    /// and EndPoint start at the rope's origin. EndPoint gets a 0.1 by 0.1 trigger and a body with
    /// gravityScale 0.
    /// </summary>
    static GameObject RopePrefab()
    {
        var rope = Engine.Prefab("Rope");
        var bridge = rope.AddComponent<RopeBridge>();
        rope.AddComponent<LineRenderer>();
        bridge.MinLenghtClamp = 4;
        bridge.StartPoint = Make("StartPoint", 0, 0, rope.transform).transform;
        var end = Make("EndPoint", 0, 0, rope.transform);
        bridge.EndPoint = end.transform;
        end.AddComponent<EndPointBhv>();
        Box(end, 0.1f, 0.1f, true);
        end.AddComponent<Rigidbody2D>().gravityScale = 0;
        return rope;
    }

    /// <summary>
    /// Template for thrown needles: tagged "Needle", with Force 15, a body made with simulated off,
    /// a 0.4 by 0.4 trigger and its own AudioSource.
    /// </summary>
    static GameObject NeedlePrefab()
    {
        var needle = Engine.Prefab("Needle");
        needle.tag = "Needle";
        Show<NeedleBehaviour>(needle, "needle").Force = 15;
        needle.AddComponent<Rigidbody2D>().simulated = false;
        Box(needle, 0.4f, 0.4f, true);
        needle.AddComponent<AudioSource>();
        return needle;
    }

    /// <summary>
    /// Scene 1, the level. Builders run while the engine is loading, so no Awake or OnEnable fires
    /// until the whole scene exists. That lets objects be made first and wired to each other
    /// afterwards.
    /// </summary>
    static void Level()
    {
        Sounds();
        var camera = Make("Camera", 0, 0).AddComponent<CinemachineVirtualCamera>();
        // Show prints this as size=8 for the camera.
        camera.m_Lens.OrthographicSize = 8;

        // The floor sits at y = -1 on GroundLayer, 60 wide and 2 high, solid rather than a
        // trigger.
        var ground = Make("Ground", 0, -1);
        ground.layer = GroundLayer;
        Box(ground, 60, 2, false);
        ground.AddComponent<GroundBhv>();
        // Towers on both sides, higher than any throw goes, even from the top of a jump.
        Box(Make("Tower", 12, 15), 1, 30, false).gameObject.AddComponent<TowerBhv>();
        // The left tower stands at x = -18 and the other at x = 12. Both are 30 high and solid.
        Box(Make("LeftTower", -18, 15), 1, 30, false).gameObject.AddComponent<TowerBhv>();

        var pool = Make("PoolManager", 0, 0).AddComponent<PoolManager>();
        // ObjectsToPool is private, so it is set by reflection. It holds three ropes with
        // CanSpawnNew on and two pooled audio objects with it off; the audio prefab is a bare
        // template.
        Set(pool, "ObjectsToPool", new List<ObjectToPool>
        {
            new ObjectToPool { PoolType = PoolType.Rope, ObjectPrefab = RopePrefab(), amountToPool = 3, CanSpawnNew = true },
            new ObjectToPool { PoolType = PoolType.Audio, ObjectPrefab = Engine.Prefab("PooledAudio"), amountToPool = 2, CanSpawnNew = false },
        });

        // The player starts at (-6, 1), where the crosshair also starts.
        var playerObject = Make("Player", -6, 1);
        playerObject.tag = "Player";
        var player = Show<Player>(playerObject, "player");
        playerObject.AddComponent<Animator>();
        // Gravity scale 2, with a solid 1 by 2 body box kept as BodyCollider.
        playerObject.AddComponent<Rigidbody2D>().gravityScale = 2;
        player.BodyCollider = Box(playerObject, 1, 2, false);
        player.playerSpeed = 5;
        player.jumpForce = 10;
        player.jumpTime = 0.25f;
        // 256, the mask bit of GroundLayer.
        player.whatIsGround = 1 << GroundLayer;
        // These children are placed relative to the player: Feet lands at (-6, 0) in the scene and
        // SpawnPoint at (-5.4, 1.5).
        player.feetPosition = Make("Feet", 0, -1, playerObject.transform).transform;
        player.SpawnPoint = Make("SpawnPoint", 0.6f, 0.5f, playerObject.transform).transform;
        player.NeedleAnchor = Make("NeedleAnchor", 0.3f, 0.3f, playerObject.transform).transform;
        // PickUp is a 1.4 by 0.6 trigger just below the player's centre.
        var pickUp = Make("PickUp", 0, -0.6f, playerObject.transform);
        Box(pickUp, 1.4f, 0.6f, true);
        pickUp.AddComponent<PickUp>();
        // NeeldePrefab is the field's name as spelled in Player.
        player.NeeldePrefab = NeedlePrefab();

        var crossair = Make("Crossair", -6, 1).AddComponent<Crossair>();
        crossair.lenght = 3;
        // The target sprite is a child at the crosshair's origin, and player.target is that
        // child's transform.
        crossair.target = Make("Target", 0, 0, crossair.transform);
        crossair.target.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "target" };
        player.target = crossair.target.transform;

        var breach = Show<Breach>(Make("Breach", 3, 5), "breach");
        breach.lerpTime = 1;
        // Three rift sprites become children at x = -3, 0 and 3, from i * 3 - 3.
        breach.breachSprites = new SpriteRenderer[3];
        for (int i = 0; i < 3; i++)
        {
            breach.breachSprites[i] = Make("BreachSprite" + (i + 1), i * 3 - 3, 0, breach.transform).AddComponent<SpriteRenderer>();
            breach.breachSprites[i].sprite = new Sprite { name = "rift" };
        }
        // Six nodes. i = 0 to 2 are BotNode1 to BotNode3 at x = -3, 0, 3 and y = -1.5. i = 3 to 5
        // are TopNode1 to TopNode3, shifted 1.5 right at y = 2; e.g. i = 4 gives TopNode2 at (1.5,
        // 2). Each node goes to the breach's top or bottom list.
        for (int i = 0; i < 6; i++)
        {
            bool top = i >= 3;
            var node = Make((top ? "TopNode" : "BotNode") + (i % 3 + 1), (i % 3) * 3 - 3 + (top ? 1.5f : 0), top ? 2 : -1.5f, breach.transform);
            node.tag = "Node";
            Box(node, 1, 1, true);
            var script = Show<Node>(node, "node");
            node.AddComponent<Animator>();
            script.ActiveSprite = new Sprite { name = "node-live" };
            script.InActiveSprite = new Sprite { name = "node-off" };
            script.LinkedColor = new Color(0, 1, 0);
            (top ? breach.TopNodes : breach.BotNodes).Add(script);
        }
        // The count text starts at ": 6", the number of nodes just made.
        breach.NText = Make("NodeCount", 8, 10).AddComponent<Text>();
        breach.NText.text = ": 6";
        breach.nImage = Make("NodeCountImage", 7, 10).AddComponent<Image>();

        // Decoration and test objects: the rainbow star, a flash image with FadeComponent, and a
        // test mover.
        Show<RainbowLerp>(Make("Rainbow", -10, 6), "star");
        var flash = Make("Flash", 0, 10);
        flash.AddComponent<Image>();
        flash.AddComponent<FadeComponent>();
        Show<Test>(Make("TestMover", -12, 8), "test");

        var managerObject = Make("GameManager", 0, 0);
        // InputManager shares the GameManager object.
        var manager = managerObject.AddComponent<GameManager>();
        managerObject.AddComponent<InputManager>();
        // The screen fade starts opaque black.
        manager.fade = Make("ScreenFade", 0, 0).AddComponent<Image>();
        manager.fade.color = Color.black;
        var counter = Make("Counter", 0, 4);
        manager.counter = counter.AddComponent<TextMeshPro>();
        // Counter's asd and the manager's counter are the same TextMeshPro.
        counter.AddComponent<Counter>().asd = manager.counter;
        manager.LevelTime = 60;
        manager.cam = camera;
        // The virtual camera follows the player. The manager keeps both the camera and the breach
        // transform.
        camera.Follow = playerObject.transform;
        manager.BreachToLook = breach.transform;
        manager.PlayerRef = player;
        // m_player is private and set to the player object, while PlayerRef holds its Player
        // script.
        Set(manager, "m_player", playerObject);

        var ui = Make("UIManager", 0, 0).AddComponent<UIManager>();
        // The level has its own ButtonManager, since the menu's was destroyed with scene 0.
        var levelButtons = Make("ButtonManager", 0, 0).AddComponent<ButtonManager>();
        var panels = new Dictionary<string, GameObject>();
        // Each panel shows its name without "Panel", e.g. "Pause", and gets Restart, Menu and Quit
        // buttons. Pause adds Resume and Win adds Next, both placed before the shared buttons. All
        // panels start inactive.
        foreach (string panelName in new[] { "PausePanel", "LosePanel", "WinPanel" })
        {
            var panel = panels[panelName] = Make(panelName, 0, 0);
            panel.AddComponent<Text>().text = panelName.Replace("Panel", "");
            // Resume calls ButtonManager.Resume first, then GamePause(false).
            if (panelName == "PausePanel") Button("Resume", panel.transform, () => { levelButtons.Resume(); manager.GamePause(false); });
            if (panelName == "WinPanel") Button("Next", panel.transform, manager.ChangeToNextScene);
            Button("Restart", panel.transform, manager.ResetScene);
            Button("Menu", panel.transform, manager.LoadMainMenu);
            Button("Quit", panel.transform, manager.CloseGame);
            panel.SetActive(false);
        }
        // UIManager's private panel and timer fields are set by reflection, once the panels exist.
        Set(ui, "m_pausePanel", panels["PausePanel"]);
        Set(ui, "m_losePanel", panels["LosePanel"]);
        Set(ui, "m_winPanel", panels["WinPanel"]);
        Set(ui, "m_timeText", Make("TimeText", -8, 10).AddComponent<Text>());
    }
}
