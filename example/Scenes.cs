// The scenes, built in code as the scene files would hold them: objects, components, serialized
// values, animator states and the buttons' click handlers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds each scene in code when SceneManager loads it. Each Build method creates inactive objects
/// with their fields filled, and Activate then turns them on together. The public fields keep the
/// handles that Program.Screen reads.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// These are layer numbers. Mask turns one into a bit mask, e.g. Player 6 gives 1 &lt;&lt; 6 =
    /// 64.
    /// </summary>
    public const int Ground = 3, Player = 6, Tap = 7, Goal = 8, Posavasos = 9;

    /// <summary>
    /// These are set again each time their scene is built.
    /// </summary>
    public static GameObject Menu, Player1, Player2, RoundPanel, WinnerPanel, PausePanel, GoalZone;
    public static GameObject SpikeOlive, PatrolOlive, VerticalPlatform, HorizontalPlatform;
    public static Transform Spike;
    public static readonly List<GameObject> Taps = new List<GameObject>();
    public static readonly TextMeshProUGUI[] Orders = new TextMeshProUGUI[2];
    public static readonly Image[][] Checks = new Image[2][];
    /// <summary>
    /// Parts to list on screen, grouped by parent object: the panels' texts and pictures, the taps'
    /// markers, and the orders and check images under the canvas.
    /// </summary>
    public static readonly Dictionary<GameObject, List<Component>> Shown = new Dictionary<GameObject, List<Component>>();
    /// <summary>
    /// Cleared at the start of each build, so Click only finds buttons of the scene built last.
    /// </summary>
    private static readonly List<(GameObject button, Action click)> buttons = new List<(GameObject, Action)>();
    /// <summary>
    /// Objects waiting for Activate. Hidden ones are never added here.
    /// </summary>
    private static readonly List<GameObject> built = new List<GameObject>();

    public static void Register()
    {
        // D alone gives +1, A alone gives -1 and both give 0. The arrow keys work the same way on
        // Player 2's axis.
        Input.AddAxis("Horizontal", KeyCode.A, KeyCode.D);
        Input.AddAxis("Horizontal2", KeyCode.LeftArrow, KeyCode.RightArrow);
        // The order sets the build indices: Menu is 0 and Bar is 1.
        SceneManager.AddScene("Menu", BuildMenu);
        SceneManager.AddScene("Bar", BuildBar);
    }

    /// <summary>Clicks a button of the scene by its name, if its panel lets it be clicked.</summary>
    public static bool Click(string name)
    {
        // The first match in registration order wins. Bar has two Menu buttons, one on the winner
        // panel and one on the pause panel. The winner panel's button is taken when that panel is
        // clickable, and the pause panel's otherwise.
        foreach (var (button, click) in buttons)
        {
            // Menu's buttons sit under a canvas without a CanvasGroup, so only whether they are
            // active counts.
            var panel = button.transform.parent?.GetComponent<CanvasGroup>();
            if (button.name == name && button.activeInHierarchy && (panel == null || panel.interactable && panel.blocksRaycasts))
            {
                click();
                return true;
            }
        }
        return false;
    }

    // The engine's loader: serialized fields are set before Awake, which runs when the object is activated.
    private static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
    {
        var c = go.AddComponent<T>();
        foreach (var (field, value) in fields)
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(c, value);
        return c;
    }

    private static GameObject Obj(string name, float x = 0, float y = 0, GameObject parent = null, int layer = 0, bool hidden = false)
    {
        var go = new GameObject(name) { layer = layer };
        go.SetActive(false);
        go.transform.SetParent(parent?.transform);
        // The position is local to the parent, so a child's x and y are offsets from it.
        go.transform.localPosition = new Vector3(x, y);
        // Hidden objects are left inactive by Activate, even under an active parent, so they stay
        // off until something turns them on. This covers the tap markers and the check images.
        if (!hidden) built.Add(go);
        return go;
    }

    private static GameObject Box(string name, float x, float y, float w, float h, int layer = Ground, bool trigger = false)
    {
        var go = Obj(name, x, y, layer: layer);
        Add<BoxCollider2D>(go, ("size", new Vector2(w, h)), ("isTrigger", trigger));
        return go;
    }

    private static GameObject Slope(string name, params Vector2[] points)
    {
        var go = Obj(name, layer: Ground);
        Add<PolygonCollider2D>(go, ("points", points));
        return go;
    }

    /// <summary>
    /// Assets are bare named objects here. Only their names show, sprites on screen and clips in
    /// Heard.
    /// </summary>
    private static Sprite Sprite(string name) => new Sprite { name = name };
    private static AudioClip Clip(string name) => new AudioClip { name = name };
    private static LayerMask Mask(int layer) => 1 << layer;

    private static AnimatorOverrideController Controller(string name, params AnimatorState[] states)
    {
        // The first state given becomes the default state.
        var c = new AnimatorOverrideController { name = name };
        c.states.AddRange(states);
        return c;
    }

    private static Animator Animate(GameObject go, RuntimeAnimatorController controller, bool unscaled = false)
    {
        // Unscaled animators advance by unscaled frame time, so panels and the menu still animate
        // while Time.timeScale is 0.
        var a = Add<Animator>(go, ("updateMode", unscaled ? AnimatorUpdateMode.UnscaledTime : AnimatorUpdateMode.Normal));
        a.runtimeAnimatorController = controller;
        return a;
    }

    private static GameObject Button(string name, GameObject panel, Action<ButtonBehaviour> click)
    {
        var go = Obj(name, parent: panel);
        var b = Add<ButtonBehaviour>(go);
        // The handler receives this button's own ButtonBehaviour.
        buttons.Add((go, () => click(b)));
        return go;
    }

    private static GameObject Panel(string name, GameObject canvas, string closeEvent)
    {
        var go = Obj(name, parent: canvas);
        // A panel starts invisible. With interactable and blocksRaycasts false, Click refuses its
        // buttons until game code changes the group.
        Add<CanvasGroup>(go, ("alpha", 0f), ("interactable", false), ("blocksRaycasts", false));
        // Open and Close are 0.3 s triggers, after which the animator returns to Closed. Close
        // first sends closeEvent to the panel's scripts.
        Animate(go, Controller(name, new AnimatorState("Closed"), new AnimatorState("Open", "Open", length: 0.3f),
            new AnimatorState("Close", "Close", length: 0.3f, animationEvent: closeEvent)), unscaled: true);
        return go;
    }

    private static T Show<T>(GameObject parent, T part) where T : Component
    {
        if (!Shown.ContainsKey(parent)) Shown[parent] = new List<Component>();
        Shown[parent].Add(part);
        return part;
    }

    private static Image Picture(string name, GameObject parent, bool hidden = false) => Show(parent, Add<Image>(Obj(name, parent: parent, hidden: hidden)));
    private static TextMeshProUGUI Text(string name, GameObject parent) => Show(parent, Add<TextMeshProUGUI>(Obj(name, parent: parent)));

    private static void Activate()
    {
        foreach (var go in built) go.SetActive(true);
        built.Clear();
    }

    private static void BuildMenu()
    {
        buttons.Clear();
        var canvas = Obj("Canvas");
        Menu = Obj("Menu", parent: canvas);
        // Idle is the default state. The Start trigger state lasts 1 s and then returns to Idle.
        Animate(Menu, Controller("Menu", new AnimatorState("Idle"), new AnimatorState("Start", "Start", length: 1f)), unscaled: true);
        var menu = Add<StartInitialMenu>(Menu);
        Button("Start", canvas, b => b.StartGame(menu));
        // Build index 1 is Bar.
        Button("Play", canvas, b => b.ChangeScene(1));
        Button("Quit", canvas, b => b.QuitGame());
        Activate();
    }

    private static void BuildBar()
    {
        buttons.Clear();
        Taps.Clear();
        // Shown and Taps are cleared too, since they would otherwise keep parts of the previous
        // Bar.
        Shown.Clear();
        var canvas = Obj("Canvas");

        // Level: ground top at y 0; a steep slope closes the left end, the goal and the taps follow.
        Slope("SteepSlope", new Vector2(-24, 0), new Vector2(-22, 0), new Vector2(-24, 3.46f));
        // GroundA is centred at x -8.5 with width 31, so it covers -24 to 7. At y -0.5 with height
        // 1, its top is at 0. GroundB covers 10 to 12, and GroundC covers 22 to 40.
        Box("GroundA", -8.5f, -0.5f, 31, 1);
        Box("GroundB", 11, -0.5f, 2, 1);
        Box("GroundC", 31, -0.5f, 18, 1);
        // This slope rises 2.31 over 4, about 30 degrees, which is under the players' maxSlopAngle
        // of 45. The steep slope above rises 3.46 over 2, about 60 degrees.
        Slope("Slope", new Vector2(-5, 0), new Vector2(-1, 2.31f), new Vector2(1, 2.31f), new Vector2(1, 0));
        // A trigger on layer 0 at y -10 that spans x -50 to 70, far below the ground.
        Add<MapLimits>(Box("MapLimits", 10, -10, 120, 1, 0, true), ("playerLayer", Mask(Player)));

        // The ice covers 12 to 22, filling the gap between GroundB and GroundC. The Coaster
        // trigger sits over its middle, from 16 to 18.
        var ice = Box("Ice", 17, -0.5f, 10, 1);
        Add<IcyZone>(ice, ("playerSpeedOnIcy", 4f), ("playerLayer", Mask(Player)));
        Box("Coaster", 17, 0.5f, 2, 1, Posavasos, true);

        // The goal spans x -21 to -19 and y 0 to 2. Its SpriteRenderer is passed to each player's
        // PlayerGoalZone.
        GoalZone = Box("Goal", -20, 1, 2, 2, Goal, true);
        var goalRenderer = Add<SpriteRenderer>(GoalZone, ("sprite", Sprite("goal")));

        string[] names = { "Rubia", "Tostada", "Negra" };
        for (int i = 0; i < names.Length; i++)
        {
            // The taps stand at x -12, -10 and -8 and get ids 1 to 3, in the order of names.
            var tap = Box("Tap " + names[i], -12 + 2 * i, 1, 1, 2, Tap, true);
            var so = ScriptableObject.CreateInstance<BeerSO>();
            so.Id = i + 1;
            so.BeerName = names[i];
            so.BeerLogo = Sprite("logo " + names[i]);
            Add<BeerData>(tap, ("beerSO", so));
            var correct = Obj("correct", 0, 1.5f, tap, hidden: true);
            var wrong = Obj("wrong", 0, 1.5f, tap, hidden: true);
            Show(tap, Add<SpriteRenderer>(correct, ("sprite", Sprite("correct beer"))));
            Show(tap, Add<SpriteRenderer>(wrong, ("sprite", Sprite("wrong beer"))));
            Add<BeerTap>(tap, ("correctBeer", correct), ("wrongBeer", wrong));
            Taps.Add(tap);
        }

        // The platform spans 7.5 to 9.5, in the gap between GroundA and GroundB. It starts at its
        // minY of -0.6.
        VerticalPlatform = Box("VerticalPlatform", 8.5f, -0.6f, 2, 0.4f);
        Add<ObstaclesVert>(VerticalPlatform, ("minY", -0.6f), ("maxY", 2.5f), ("speed", 1.5f), ("moveToMinPos", false));
        Add<PlatformSetParent>(VerticalPlatform, ("playerLayer", Mask(Player)));
        // Its top, 2.11 + 0.2 = 2.31, is level with the slope's flat top. It starts at its minX.
        HorizontalPlatform = Box("HorizontalPlatform", 2.4f, 2.11f, 2, 0.4f);
        Add<ObstaclesHor>(HorizontalPlatform, ("minX", 2.4f), ("maxX", 4.6f), ("speed", 1.5f), ("moveToMinPos", false));
        Add<PlatformSetParent>(HorizontalPlatform, ("playerLayer", Mask(Player)));

        SpikeOlive = Obj("SpikeOlive", 25, 0.5f);
        var spike = Obj("Spike", 0, 0, SpikeOlive);
        Spike = spike.transform;
        // The attack point is a child of the spike, so it moves with the spike.
        var point = Obj("AttackPoint", -0.3f, 0, spike);
        Add<AceitunaPinchona>(SpikeOlive, ("pincho", spike.transform), ("pinchoAttackPoint", point.transform), ("playerLayer", Mask(Player)),
            ("speedPincho", 3f), ("radioAttack", 0.4f), ("pinchoTargetPosition", new Vector3(-1.2f, 0)), ("timeBetweenAttack", 1f));
        PatrolOlive = Obj("PatrolOlive", 31, 0.5f);
        Add<SpriteRenderer>(PatrolOlive, ("sprite", Sprite("olive")));
        var patrolPoint = Obj("AttackPoint", 0.3f, 0, PatrolOlive);
        Add<AceitunaPinchonaMove>(PatrolOlive, ("pinchoAttackPoint", patrolPoint.transform), ("minX", 28f), ("maxX", 32f),
            ("speed", 2f), ("radioAttack", 0.4f), ("playerLayer", Mask(Player)));

        // Managers and panels.
        var roundPanel = RoundPanel = Panel("RoundPanel", canvas, "PopUpCloseAnim");
        Add<PopUpPanel>(roundPanel);
        var winnerPanel = WinnerPanel = Panel("WinnerPanel", canvas, "PopUpCloseAnim");
        Add<PopUpPanel>(winnerPanel);
        Button("Play again", winnerPanel, b => b.PlayAgain());
        Button("Menu", winnerPanel, b => b.ChangeScene(0));
        Button("Quit", winnerPanel, b => b.QuitGame());
        PausePanel = Panel("PausePanel", canvas, "ResumeGameAnim");
        var pause = Add<PauseManager>(PausePanel);
        Button("Resume", PausePanel, b => b.ResumeGame(pause));
        Button("Menu", PausePanel, b => pause.ChangeScene(0));

        // The panels' pictures and title text are created inside this argument list, so they are
        // also registered in Shown under their panels.
        Add<GameManager>(Obj("GameManager"), ("numRounds", 3), ("beers", Taps.Select(t => t.GetComponent<BeerData>()).ToArray()), ("timePopUp", 2f),
            ("panelWin", winnerPanel), ("winnerImage", Picture("Winner", winnerPanel)), ("loserImage", Picture("Loser", winnerPanel)),
            ("panelRound", roundPanel), ("titleText", Text("Title", roundPanel)),
            ("winnerRoundImage", Picture("RoundWinner", roundPanel)), ("loserRoundImage", Picture("RoundLoser", roundPanel)),
            ("player1Winner", Sprite("player 1 wins")), ("player1Lose", Sprite("player 1 loses")),
            ("player2Winner", Sprite("player 2 wins")), ("player2Lose", Sprite("player 2 loses")));
        var audio = Obj("AudioManager");
        // The AudioSource is added first and handed over as the field value. In this engine, its
        // PlayOneShot records clip names in Host.Heard.
        Add<AudioManger>(audio, ("source", Add<AudioSource>(audio)));

        // Both players start between the goal at -20 and the taps. Player 2's single-jump key is
        // KeyCode.None, and it gets a PlayerJump on UpArrow with its own values.
        Player1 = BuildPlayer(1, -17, "Horizontal", KeyCode.W, KeyCode.S, canvas, goalRenderer);
        Player2 = BuildPlayer(2, -15, "Horizontal2", KeyCode.None, KeyCode.DownArrow, canvas, goalRenderer);
        Add<PlayerJump>(Player2, ("jumpForce", 1.4f), ("jumpForceDown", 5f), ("maxTimeJump", 0.1f), ("offsetRayCenter", new Vector3(0, -0.75f)),
            ("offsetRayLeft", new Vector3(-0.35f, -0.75f)), ("offsetRayRight", new Vector3(0.35f, -0.75f)), ("layerGround", Mask(Ground)), ("jumpKey", KeyCode.UpArrow));
        Activate();
    }

    private static GameObject BuildPlayer(int n, float x, string axis, KeyCode jump, KeyCode down, GameObject canvas, SpriteRenderer goal)
    {
        // At y 0.8, the 1.6-tall capsule rests its base on the ground top at 0.
        var p = Obj("Player" + n, x, 0.8f, layer: Player);
        Add<Rigidbody2D>(p, ("gravityScale", 1.5f));
        Add<CapsuleCollider2D>(p, ("size", new Vector2(0.8f, 1.6f)));
        Add<SpriteRenderer>(p, ("sprite", Sprite("player " + n)));
        // This makes three controllers with the same states: one set now and two for
        // PlayerAnimation. Dead, Ice and Crouch are held while the bools onDead, izyZone and
        // crouch are true. Dead is tagged Dead and sends RestartPosition after 1 s. Jump is a 0.4
        // s trigger.
        AnimatorOverrideController PlayerController(string name) => Controller(name, new AnimatorState("Idle"),
            new AnimatorState("Dead", "onDead", false, 1f, "Dead", "RestartPosition"), new AnimatorState("Ice", "izyZone", false),
            new AnimatorState("Crouch", "crouch", false), new AnimatorState("Jump", "jump", length: 0.4f));
        Animate(p, PlayerController("player " + n + " empty"));
        Add<PlayerAnimation>(p, ("animatorWithBeer", PlayerController("player " + n + " with beer")), ("animatorEmpty", PlayerController("player " + n + " empty")));
        Add<PlayerMovement>(p, ("axisHorizontal", axis), ("keyCodeDown", down), ("clipAgacharse", Clip("crouch")), ("speed", 5f), ("speedOnJump", 4f));
        Add<PlayerSingleJump>(p, ("jumpForce", 8f), ("clipStartJump", Clip("jump")), ("clipFallJump", Clip("land")), ("offsetRayCenter", new Vector3(0, -0.75f)),
            ("offsetRayLeft", new Vector3(-0.35f, -0.75f)), ("offsetRayRight", new Vector3(0.35f, -0.75f)), ("layerGround", Mask(Ground)), ("jumpKey", jump));
        // The ground check sits 0.8 below the centre, at the capsule's base.
        Add<PlayerSlopes>(p, ("maxSlopAngle", 45f), ("layerGround", Mask(Ground)), ("groundCheckSlope", Obj("GroundCheck", 0, -0.8f, p).transform),
            ("noFriction", new PhysicsMaterial2D { name = "no friction", friction = 0 }), ("fullFriction", new PhysicsMaterial2D { name = "full friction", friction = 1 }));
        Add<PlayerIzyZone>(p, ("posavasosIzy", Mask(Posavasos)), ("reduceSpeed", true), ("timeRecoverControl", 1f));
        Add<PlayerDead>(p, ("deadClip", Clip("dead")));
        // Each player gets three hidden check images, e.g. Check1.0 to Check1.2. They are also
        // listed in Shown under the canvas.
        var checks = Checks[n - 1] = Enumerable.Range(0, 3).Select(i => Picture("Check" + n + "." + i, canvas, hidden: true)).ToArray();
        // The order text is also kept in Orders[n - 1] for the screen.
        Add<PlayerBeerManager>(p, ("player", n), ("beerText", Orders[n - 1] = Text("Order" + n, canvas)), ("checkImages", checks),
            ("okSprite", Sprite("ok")), ("wrongSprite", Sprite("wrong")));
        Add<PlayerBeerTap>(p, ("keyCodeDown", down), ("clipLlenarseCerveza", Clip("pour")), ("layerMask", Mask(Tap)));
        Add<PlayerGoalZone>(p, ("keyCodeDown", down), ("clipCorrectBeer", Clip("correct")), ("clipWrongBeer", Clip("wrong")), ("layerMask", Mask(Goal)), ("sr", goal));
        return p;
    }
}
