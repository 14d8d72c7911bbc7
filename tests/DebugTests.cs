/*
 * Tests the debug tools on the pause menu's debug page, along with the standalone debug helpers. A
 * builder assembles a level under an inactive root and fills empty serialized references by
 * reflection. It then preprocesses the scene, activates the root and steps frames until the level
 * reports it has started. Tests then call the page's handlers or flip its toggles and sliders, and
 * check game data, the hero, the camera, the HUD and scene loading. The constructor and Dispose
 * reset the static cheat flags, GameManager hooks, time scale, level instance and transition
 * checkpoint flags, so no test sees another's changes.
 */
using System;
using System.Reflection;
using ProCamera2DNamespace = Com.LuisPedroFonseca.ProCamera2D;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class DebugTests : GameTest
{
    public DebugTests()
    {
        // The chained assignment clears all three cheat flags at once.
        WidgetSatchelDebug.noclip = WidgetSatchelDebug.botproof = WidgetSatchelDebug.weightless = false;
        GameManager.onAwardDoohickey = null;
        GameManager.onClearDoohickeys = null;
        GameManager.onCollectSocks = null;
        GameManager.onEquipSocks = null;
        GameManager.onCollectTrinket = null;
        GameManager.defaultTimeScale = 1f;
        GameManager.satchelWeight = SatchelWeight.EMPTY;
        LevelController.instance = null;
        LevelController.onSceneStarted = null;
        HudController.allowPause = true;
    }

    /// <summary>
    /// These are the statics the tests change: cheats from the toggles, the default time scale from
    /// the time-scale handler, and the transition's checkpoint flags, restored to false and true.
    /// </summary>
    public override void Dispose()
    {
        WidgetSatchelDebug.noclip = WidgetSatchelDebug.botproof = WidgetSatchelDebug.weightless = false;
        GameManager.defaultTimeScale = 1f;
        (TransitionController.triggerCheckpoint, TransitionController.triggerCheckpointOnPlay) = (false, true);
        LevelController.instance = null;
        base.Dispose();
    }

    static GameObject child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        // Unity's bool conversion of a GameObject is false for null, so a child with no parent
        // stays at the scene root.
        if (parent) go.transform.SetParent(parent.transform);
        return go;
    }

    static T child<T>(GameObject parent, string name) where T : Component => child(parent, name).AddComponent<T>();

    /// <summary>
    /// Gives every empty serialized GameObject field a child object and every empty serialized
    /// engine-component field (sprites, texts, sliders …) a child holding that component, as the
    /// prefab's references would.
    /// </summary>
    static void wire(MonoBehaviour behaviour)
    {
        // The walk goes from the concrete type up to, but not including, MonoBehaviour.
        // DeclaredOnly lists each class's own fields once, and private base-class fields are
        // reached when their class is visited.
        for (Type t = behaviour.GetType(); t != typeof(MonoBehaviour); t = t.BaseType) {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                // Fields are skipped if they are [NonSerialized], if they are private without
                // [SerializeField], or if they are already set. Skipping set fields keeps the
                // references a caller assigned before wiring.
                if (f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(behaviour) != null) continue;
                // The && binds tighter than ||, so a TextMeshProUGUI field is filled whatever its
                // namespace. Other fields are filled only when they are non-abstract components
                // from a UnityEngine namespace; for example, a Slider field gets a child holding a
                // Slider.
                if (f.FieldType == typeof(GameObject)) f.SetValue(behaviour, child(behaviour.gameObject, f.Name));
                else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract && (f.FieldType.Namespace ?? "").StartsWith("UnityEngine") || f.FieldType == typeof(TextMeshProUGUI))
                    f.SetValue(behaviour, child(behaviour.gameObject, f.Name).AddComponent(f.FieldType));
            }
        }
    }

    /// <summary>
    /// The field is looked up by name among WidgetSatchelDebug's public fields. Whole numbers from
    /// the default minimum of 0 up to max give one slider per digit: 0–9 for a single digit, 0–59
    /// for minutes or seconds.
    /// </summary>
    static Slider slider(WidgetSatchelDebug page, string field, float max)
    {
        Slider s = (Slider)typeof(WidgetSatchelDebug).GetField(field).GetValue(page);
        s.wholeNumbers = true;
        s.maxValue = max;
        return s;
    }

    /// <summary>
    /// These are the handles a test needs into the level that level() builds.
    /// </summary>
    sealed class Level
    {
        public LevelController level;
        public PlayerController sprocket;
        public HudController hud;
        public WidgetSatchelDebug page;
        public TransitionController transition;
        public GameObject camera;
    }

    /// <summary>A level with its enter points, camera, hero, HUD, pause menu and the pause menu's debug page.</summary>
    static Level level()
    {
        Level l = new Level();
        // Asset bundles are loaded before anything that may read them during start.
        WidgetSatchelUtilities.loadAssetBundles();
        new GameObject("ControllerManager").AddComponent<ControllerManager>();
        EnterPointController start = new GameObject("Start").AddComponent<EnterPointController>();
        EnterPointController checkpoint = new GameObject("Checkpoint 2").AddComponent<EnterPointController>();
        checkpoint.enterPointType = EnterPointType.CHECKPOINT_2;
        checkpoint.transform.position = new Vector3(40, 12, 0);
        // Only a start point and a second checkpoint at (40, 12, 0) exist. Each is given an empty
        // list of extra blocks.
        foreach (EnterPointController point in new[] { start, checkpoint }) set(point, "extraBlocksToActivate", new System.Collections.Generic.List<GameObject>());

        GameObject root = new GameObject("Level");
        // The root stays inactive while it is assembled, so no Awake or OnEnable beneath it runs
        // before all references are set.
        root.SetActive(false);
        child<GameManager>(root, "Game Manager");
        l.camera = child(root, "Camera");
        Camera camera = l.camera.AddComponent<Camera>();
        l.camera.AddComponent<ProCamera2DNamespace.ProCamera2D>();
        l.transition = child<TransitionController>(root, "Screen Transition");
        l.transition.gameObject.AddComponent<Animator>();
        l.transition.canvasObject = child(l.transition.gameObject, "Canvas");

        GameObject hero = child(root, "Sprocket");
        hero.tag = "Player";
        hero.AddComponent<Rigidbody2D>();
        hero.AddComponent<Animator>();
        l.sprocket = hero.AddComponent<PlayerController>();
        child<SatchelController>(hero, "Satchel").gameObject.AddComponent<Animator>();
        l.sprocket.attackController = child<WrenchAttackController>(hero, "Wrench");
        l.sprocket.attackController.sfxExecuteSlider = child<SFXPackageSlider>(l.sprocket.attackController.gameObject, "Swing SFX");
        set(l.sprocket, "jumpHeightCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1)));
        // Wiring comes after the explicit assignments, because it only fills fields that are still
        // null.
        wire(l.sprocket);

        l.hud = child<HudController>(root, "HUD");
        l.hud.gameObject.AddComponent<Animator>();
        // The HUD is not launched at start; launching it is left to the level flow.
        l.hud.launchAtStart = false;
        wire(l.hud);

        PauseMenuController pause = child<PauseMenuController>(root, "Pause Menu");
        foreach (string list in new[] { "uniqueButtonsStandalone", "uniqueButtonsSwitch", "uniqueButtonsXboxOne", "uniqueButtonsPS4" })
            set(pause, list, new System.Collections.Generic.List<GameObject>());
        pause.eventSystem = child<EventSystem>(root, "EventSystem");
        pause.pauseMenu = child<MenuController>(pause.gameObject, "Pause");
        pause.collectionMenu = child<MenuController>(pause.gameObject, "Collection");
        pause.canvas = pause.gameObject.AddComponent<Canvas>();
        // The pause canvas starts hidden.
        pause.canvas.enabled = false;

        l.page = child<WidgetSatchelDebug>(pause.gameObject, "Debug");
        // The page stays inactive until a test has added its listeners and set the data its enable
        // step reads.
        l.page.gameObject.SetActive(false);
        wire(l.page);
        l.page.hud = l.hud;

        l.level = child<LevelController>(root, "Level Controller");
        (l.level.cameraComponent, l.level.transitionController, l.level.pauseMenuController) = (camera, l.transition, pause);
        set(l.level, "dustParticleSystem", child<ParticleSystem>(root, "Dust"));
        l.level.staticGameValuesObject = Resources.Load<StaticGameValuesObject>("StaticGameValuesObject");

        // Preprocessing runs on the finished hierarchy, just before the root is activated.
        WidgetSatchelScenePreprocessor.preprocessScene();
        root.SetActive(true);
        while (!l.level.sceneStarted) EngineLoop.Step();
        return l;
    }

    // The pause menu's debug page awards and clears tools and socks, teleports, cheats, sets widgets, clock and time scale, and jumps scenes.
    [Fact]
    public void debugPageDrivesTheLevel()
    {
        Level l = level();
        WidgetSatchelDebug page = l.page;
        // With 47 widgets, opening the page sets the ones slider to 7 and the tens slider to 4.
        GameManager.currentGameData.widgets = 47;
        slider(page, "widgetsOnes", 9); slider(page, "widgetsTens", 9); slider(page, "widgetsHundreds", 9);
        slider(page, "timeHours", 9); slider(page, "timeMinutes", 59); slider(page, "timeSeconds", 59);
        // The listeners are added by hand, as a prefab's event wiring would add them.
        page.noclipToggle.onValueChanged.AddListener(page.cheatHandlerNoclip);
        page.widgetsHundreds.onValueChanged.AddListener(_ => page.widgetsOverrideHandler());
        page.timeMinutes.onValueChanged.AddListener(_ => page.timeOverrideHandler());
        // Time is frozen, as it is while the pause menu is open.
        Time.timeScale = 0f;
        page.gameObject.SetActive(true);
        // Only Checkpoint 2 exists in this level, and only its button is expected to be
        // interactable.
        Assert.False(page.buttonCheckpoint1.interactable);
        Assert.True(page.buttonCheckpoint2.interactable);
        Assert.False(page.buttonSnapshotLevel1.interactable);
        Assert.Equal((7f, 4f), (page.widgetsOnes.value, page.widgetsTens.value));

        page.awardWrenchHandler();
        page.awardMagnetHandler();
        Assert.Equal(2, GameManager.currentGameData.ownedDoohickies.Count);
        Assert.True(l.sprocket.ownWrench);
        page.clearDoohickeysHandler();
        Assert.Empty(GameManager.currentGameData.ownedDoohickies);
        Assert.False(l.sprocket.ownMagnet);
        page.allSocksHandler();
        Assert.Equal(31, GameManager.currentGameData.socksCollectionStatus.Count);
        Assert.Equal(8, GameManager.currentGameData.trinketCollectionStatus.Count);

        page.moveToCheckpoint2Handler();
        // The hero lands on the checkpoint's position, and the camera moves to the same x and y at
        // z = -10.
        Assert.Equal(new Vector3(40, 12, 0), l.sprocket.transform.position);
        Assert.Equal(new Vector3(40, 12, -10), l.camera.transform.position);
        page.noclipToggle.isOn = true;
        Assert.True(WidgetSatchelDebug.noclip);
        // Noclip makes the hero's body static.
        Assert.Equal(RigidbodyType2D.Static, l.sprocket.GetComponent<Rigidbody2D>().bodyType);

        // With the hundreds slider at 2 over the existing 7 and 4, the count becomes 247. With
        // minutes at 5, the HUD clock reads 5 × 60 = 300 seconds.
        page.widgetsHundreds.value = 2;
        page.timeMinutes.value = 5;
        page.overrideTimescaleHandler(4);
        run(0.3f);
        Assert.Equal(247, GameManager.currentGameData.widgets);
        Assert.Equal("247", page.hudWidgetsText.text);
        Assert.Equal(300f, l.hud.gameTimeElapsed);
        Assert.Equal("X;05;XX.X", page.minutesText.text);
        Assert.Equal(2f, GameManager.defaultTimeScale);

        // Time runs again and input pushes right, so the hero moves past x = 40 even with his body
        // static.
        Time.timeScale = 1f;
        ReInputAxis(WidgetSatchelAction.HORIZONTAL, 1f);
        EngineLoop.Step(2);
        Assert.True(l.sprocket.transform.position.x > 40f);

        // Skipping to the cutscene restores the default time scale of 2 set earlier and starts the
        // wipe.
        page.skipToCutscene2Handler();
        Assert.Equal(2f, Time.timeScale);
        Assert.True(l.transition.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("WipeOn"));
        // The wipe's screen-up event is called directly, and two frames later the cutscene2 scene
        // is the active one.
        l.transition.screenIsUpHandler();
        EngineLoop.Step(2);
        Assert.Equal("cutscene2", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void cheatTogglesKeepNoclipApartFromTheOthers()
    {
        Level l = level();
        WidgetSatchelDebug page = l.page;
        page.noclipToggle.onValueChanged.AddListener(page.cheatHandlerNoclip);
        page.botproofToggle.onValueChanged.AddListener(page.cheatHandlerBotproof);
        page.weightlessToggle.onValueChanged.AddListener(page.cheatHandlerWeightless);
        page.gameObject.SetActive(true);

        // Botproof and weightless can be on together.
        page.botproofToggle.isOn = true;
        page.weightlessToggle.isOn = true;
        Assert.True(WidgetSatchelDebug.botproof && WidgetSatchelDebug.weightless);
        // Turning noclip on clears both other flags and unticks the weightless toggle.
        page.noclipToggle.isOn = true;
        Assert.True(WidgetSatchelDebug.noclip);
        Assert.False(WidgetSatchelDebug.botproof || WidgetSatchelDebug.weightless || page.weightlessToggle.isOn);
        // Turning botproof back on clears noclip and its toggle, and returns the body to Dynamic.
        page.botproofToggle.isOn = true;
        Assert.False(WidgetSatchelDebug.noclip || page.noclipToggle.isOn);
        Assert.True(WidgetSatchelDebug.botproof);
        Assert.Equal(RigidbodyType2D.Dynamic, l.sprocket.GetComponent<Rigidbody2D>().bodyType);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void debugToolsCycleSocksResizeTheJumpPlatformAndTurnTheScrew()
    {
        // Only a GameManager is created, with no level, so these helpers run on their own.
        new GameObject("Game Manager").AddComponent<GameManager>();
        SprocketSockCycler cycler = new GameObject("Sprocket").AddComponent<SprocketSockCycler>();
        JumpTester tester = new GameObject("Jump Tester").AddComponent<JumpTester>();
        tester.satchelWeight = SatchelWeight.EMPTY;
        tester.platformCollider = new GameObject("Platform").AddComponent<SpriteRenderer>();
        ShuttlebayFabricatorScrewController screw = new GameObject("Screw").AddComponent<ShuttlebayFabricatorScrewController>();
        screw.speed = 60f;
        ScrewDebugControl forward = new GameObject("Forward").AddComponent<ScrewDebugControl>();
        (forward.screwController, forward.animationString) = (screw, "Forward");

        // After 40 frames the cycler has equipped sock 2, and after 580 more it is back at sock 0.
        EngineLoop.Step(40);
        Assert.Equal(2, GameManager.currentGameData.currentEquippedSocks);
        EngineLoop.Step(580);
        Assert.Equal(0, GameManager.currentGameData.currentEquippedSocks);

        // For the HVVVVY weight, the platform's size becomes 1 by 1.25 on the next frame.
        GameManager.satchelWeight = SatchelWeight.HVVVVY;
        EngineLoop.Step();
        Assert.Equal(new Vector2(1, 1.25f), tester.platformCollider.size);

        // The forward control is triggered by a collider on an object named Sprocket. Five frames
        // later the screw sits at x = 0.4 to three decimal places.
        forward.gameObject.SendMessage("OnTriggerEnter2D", new GameObject("Sprocket").AddComponent<BoxCollider2D>());
        EngineLoop.Step(5);
        Assert.Equal(0.4f, screw.transform.localPosition.x, 3);
        Assert.Empty(EngineLoop.Exceptions);
    }

    /// <summary>
    /// Sets player 0's axis value for an action id, as held input would.
    /// </summary>
    static void ReInputAxis(int action, float value) => Rewired.ReInput.players.GetPlayer(0).SetAxis(action, value);
}
