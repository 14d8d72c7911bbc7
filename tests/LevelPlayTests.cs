/*
 * Builds level scenes out of plain GameObjects in code and drives them through the engine loop to
 * check level play end to end. PlayScene assembles the managers, camera, HUD, wipe, pause screen,
 * enter points, floor and player under one inactive root, using reflection in wire to fill every
 * serialized reference the code does not set itself. PlayTest resets the static state of the level
 * in its constructor, and its startedLevel helper loads a scene, adds the enter point and player,
 * lets a test add its own objects, wakes the root, runs past the frozen start and lands the
 * player. The tests then press buttons and set axes on input player 0, or send engine callbacks
 * and animation events with SendMessage. After stepping, they check the game data, transforms,
 * animator states and that EngineLoop recorded no exceptions.
 */
using static GameTest;
using System;
using System.Collections.Generic;
using System.Reflection;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// A level scene as the editor holds it: the managers, camera, HUD, wipe and pause screen, the
/// enter points, a floor, and the player with his parts. Everything is built under one inactive
/// root, so that the fields are set before anything wakes.
/// </summary>
internal static class PlayScene
{
    /// <summary>
    /// Passing false to SetParent keeps the new object's local position at zero, so it sits exactly
    /// at its parent. The active flag only sets activeSelf, so a child of the inactive level root
    /// still does not wake until wake activates the root.
    /// </summary>
    public static GameObject child(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Lists the fields the engine would serialize: instance fields that are public or marked
    /// SerializeField and are not marked NonSerialized.
    /// </summary>
    static IEnumerable<FieldInfo> sceneFields(Type type)
    {
        // Walks from the concrete type up through its base classes and stops at MonoBehaviour or
        // Component, so engine base-class fields are never touched. DeclaredOnly returns each
        // level's own fields, including private ones that a single GetFields call on the derived
        // type would not return, and it lists no inherited field twice.
        for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsStatic && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), true))
                    yield return f;
    }

    /// <summary>
    /// Gives every unset GameObject, Transform or engine component reference a child holding it, as
    /// the prefab would; references to the game's own components are filled only for the types named.
    /// </summary>
    public static void wire(Component c, params Type[] parts)
    {
        foreach (FieldInfo f in sceneFields(c.GetType()))
        {
            Type t = f.FieldType;
            // Because the cast gives UnityEngine.Object, the engine's own null test is used. A
            // field holding a non-object value such as a curve or an array matches no branch
            // below. A field typed as the component's own class is skipped; filling it would add a
            // child of the same type, which would then be wired again without end.
            if (f.GetValue(c) as UnityEngine.Object != null || t == c.GetType()) continue;
            // A GameObject field gets a new active child named after the field, and a Transform
            // field gets that child's transform.
            if (t == typeof(GameObject)) f.SetValue(c, child(f.Name, c.transform));
            else if (t == typeof(Transform)) f.SetValue(c, child(f.Name, c.transform).transform);
            else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && (t.Assembly != typeof(GameManager).Assembly || Array.IndexOf(parts, t) >= 0))
            {
                // Engine and library components are always added, and the game's own components
                // are added only if listed in parts; abstract types are skipped because
                // AddComponent cannot create them. Each one lives on its own child named after the
                // field.
                Component part = child(f.Name, c.transform).AddComponent(t);
                f.SetValue(c, part);
                // Game components are wired in turn with the same parts list. For example,
                // wire(player, typeof(FeetParticlesController)) gives the feet component a child,
                // and that component's own empty references are then filled the same way.
                if (t.Assembly == typeof(GameManager).Assembly) wire(part, parts);
            }
        }
    }

    /// <summary>
    /// The player prefab, "Sprocket": body, feet, satchel, arms, the attack rig (the wrench swing on
    /// the wrench object, shown only with the wrench; the unarmed swat beside the attack animator,
    /// which raises its events), the magnet with its four fields, and his per-weight tables.
    /// </summary>
    public static PlayerController player(Transform root, Vector3 position)
    {
        // The player is placed at the given world position. The tests start him at the origin,
        // which is the top of the floor built in levelObjects.
        GameObject go = child("Sprocket", root);
        go.tag = "Player";
        go.layer = PhysicsLayer.PLAYER;
        go.transform.position = position;
        go.AddComponent<Rigidbody2D>();
        // A 0.5 by 1.4 box; the Rigidbody2D above keeps its engine defaults.
        go.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 1.4f);
        go.AddComponent<Animator>();
        SpriteAlphaFlash flash = go.AddComponent<SpriteAlphaFlash>();
        // Wired with no parts, so only engine-type references on the flash are filled.
        wire(flash);
        GameObject satchel = child("Satchel", go.transform);
        satchel.AddComponent<Animator>();
        satchel.AddComponent<SatchelController>();
        child("Tilt", go.transform).AddComponent<SubmarineTilt>();

        // PlayerController is added after the body, satchel and tilt parts, so those already exist
        // when the player's own references are assigned below.
        PlayerController player = go.AddComponent<PlayerController>();
        player.bodyFlash = flash;

        // The wrench object starts inactive; the level tests expect it to be active once the
        // wrench is owned.
        GameObject wrench = child("wrench_attackObject", go.transform, false);
        player.wrench_attackObject = wrench;
        // The three hitboxes are set before wire runs, so wire skips them. The enemy and junk
        // hitboxes share the "Wrench Swing" tag. All three start disabled, and the swing test
        // expects the enemy and junk hitboxes to switch on only during the middle of the swing.
        WrenchAttackController wrenchSwing = wrench.AddComponent<WrenchAttackController>();
        set(wrenchSwing, "hitboxForEnemies", hitbox("Wrench Swing", wrench.transform));
        set(wrenchSwing, "swatHitbox", hitbox("Swat", wrench.transform));
        set(wrenchSwing, "hitboxForJunk", hitbox("Wrench Swing", wrench.transform));
        // The SFX package types are the only game components wire may create under the wrench
        // swing.
        wire(wrenchSwing, typeof(SFX_PackageController), typeof(SFXPackageSlider));
        player.attackController = wrenchSwing;

        // The attack animator and the unarmed swat share one object, so animation events played by
        // that animator reach the swat controller.
        GameObject attack = child("Attack", go.transform);
        player.attackAnimator = attack.AddComponent<Animator>();
        player.swatController = attack.AddComponent<UnarmedAttackController>();
        // The swat object starts inactive and tagged "Swat".
        player.swatController.unarmedAttack = child("Swat", attack.transform, false);
        player.swatController.unarmedAttack.tag = "Swat";
        GameObject junkPusher = child("Junk Pusher", attack.transform);
        junkPusher.AddComponent<AreaEffector2D>();
        // The junk pusher's area effector lives under the attack object, beside the swat.
        junkPusher.AddComponent<JunkAttackController>().playerController = player;

        MagnetController magnet = child("Magnet", go.transform).AddComponent<MagnetController>();
        magnet.playerController = player;
        // The masks are single-layer bit masks: bots only for bots, and junk only for widgets and
        // junk. A mask of 0 matches no layer, so the mechanism field catches nothing.
        magnet.layerMaskBots = 1 << PhysicsLayer.BOTS;
        magnet.layerMaskWidgetsAndJunk = 1 << PhysicsLayer.JUNK;
        magnet.layerMaskMechanisms = 0;
        // Each field is an inactive trigger box from field(). The magnet test expects the widget
        // and bot fields to become active only after ducking has charged the magnet.
        magnet.fieldForBots = field("Bot Field", magnet.transform);
        magnet.fieldForWidgets = field("Widget Field", magnet.transform);
        magnet.fieldForMechanisms = field("Mechanism Field", magnet.transform);
        magnet.fieldForJunk = field("Junk Field", magnet.transform);
        // The junk field gets an area effector, while the other three fields get
        // TriggerControllers.
        magnet.fieldForJunk.gameObject.AddComponent<AreaEffector2D>();
        magnet.triggerForBots = magnet.fieldForBots.gameObject.AddComponent<TriggerController>();
        magnet.triggerForWidgets = magnet.fieldForWidgets.gameObject.AddComponent<TriggerController>();
        magnet.triggerForMechanisms = magnet.fieldForMechanisms.gameObject.AddComponent<TriggerController>();
        magnet.junkBackstop = child("Junk Backstop", magnet.transform, false);
        magnet.junkBackstop.AddComponent<AreaEffector2D>();
        // A straight ramp from (0,0) to (1,1), so the loop volume equals the normalized time
        // passed to it.
        magnet.loopVolumeByTime = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        // Wired after the explicit assignments, so only references still empty get children.
        wire(magnet);
        player.magnetController = magnet;

        // Builds the remaining child objects of the player, such as the hands, arms, key card and
        // antigrav object, as active children. The calls below then set the starting look: unarmed
        // hand shown, the other props hidden.
        wire(player, typeof(FeetParticlesController));
        player.wrench_unarmedHand.SetActive(true);
        player.wrench_armedHand.SetActive(false);
        player.leftArmMagnet.SetActive(false);
        player.leftArmNoSatchel.SetActive(false);
        player.keyCard.SetActive(false);
        player.anitgravObject.SetActive(false);
        // Only the terrain layer counts as ground, and the floor is on that layer.
        player.groundedLayers = 1 << PhysicsLayer.TERRAIN;
        player.jumpBufferFrameLimit = 4;
        player.knockbackSpeed = 300f;
        player.knockbackDecayRate = 8f;
        player.knockbackControlThreshold = 20f;
        player.spikeKnockbackAmount = 1f;
        // The list holds a single empty clip.
        player.dookingClips = new List<AudioClip> { new AudioClip() };
        set(player, "jumpHeightCurve", new AnimationCurve(new Keyframe(0f, 0f, 4f, 4f), new Keyframe(0.5f, 1f, 0f, 0f)));
        set(player, "speedMultipliers", new[] { 1f, 0.95f, 0.9f, 0.85f, 0.75f, 0.65f, 0.55f });
        set(player, "jumpHeights", new[] { 3f, 2.9f, 2.8f, 2.6f, 2.3f, 2f, 1.6f });
        set(player, "jumpSpeedMultipiliers", new[] { 1f, 1f, 1f, 1f, 1f, 1f, 1f });
        // This table and the three set above each have seven entries, one per satchel weight. They
        // go from light to heavy: the speed multiplier falls from 1 to 0.55 and the jump height
        // from 3 to 1.6, while the antigrav boost rises from 0.5 to 1. The jump curve rises from 0
        // with slope 4 and flattens at 1 at time 0.5.
        player.antiGravJumpBoosts = new[] { 0.5f, 0.5f, 0.6f, 0.7f, 0.8f, 0.9f, 1f };
        return player;
    }

    /// <summary>
    /// Names the object by its tag plus " Hitbox", for example "Swat Hitbox". The box is a trigger
    /// and starts disabled.
    /// </summary>
    static Collider2D hitbox(string tag, Transform parent)
    {
        GameObject go = child(tag + " Hitbox", parent);
        go.tag = tag;
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.enabled = false;
        return box;
    }

    /// <summary>
    /// Each field object starts inactive and tagged "Magnetic Field", holding a trigger box of the
    /// default size.
    /// </summary>
    static BoxCollider2D field(string name, Transform parent)
    {
        GameObject go = child(name, parent, false);
        go.tag = "Magnetic Field";
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        return box;
    }

    /// <summary>
    /// A level called sceneName: it is loaded first (the title or a wipe did that), the input
    /// manager is kept from boot, and the asset bundles are loaded. The scene's objects are under
    /// the returned root, built inactive.
    /// </summary>
    public static LevelController level(string sceneName, out GameObject root)
    {
        // The engine finishes a LoadScene call on the next frame, so the step is needed before the
        // level objects are built. Without it they would land in the old scene and be destroyed by
        // the load.
        SceneManager.LoadScene(sceneName);
        EngineLoop.Step();
        WidgetSatchelUtilities.loadAssetBundles();
        // The input manager is created outside the level root, so it is active at once in the
        // loaded scene instead of waiting for wake.
        new GameObject("ControllerManager").AddComponent<ControllerManager>();
        return levelObjects(out root);
    }

    /// <summary>The objects of a level scene, under an inactive root, in the active scene.</summary>
    public static LevelController levelObjects(out GameObject root)
    {
        // The root is deactivated before anything is added, so every component below is set up
        // fully before it wakes. None of them wakes until wake activates the root.
        root = new GameObject("Level");
        root.SetActive(false);
        child("GameManager", root.transform).AddComponent<GameManager>();

        GameObject cameraObject = child("Camera", root.transform);
        Camera camera = cameraObject.AddComponent<Camera>();
        ProCamera2D proCamera = cameraObject.AddComponent<ProCamera2D>();
        FollowSmoothnessBySpeed follow = cameraObject.AddComponent<FollowSmoothnessBySpeed>();
        follow.proCamera2D = proCamera;
        // The follow curve is a straight ramp from (0,0) to (1,1).
        follow.animationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

        GameObject canvas = child("Canvas", root.transform);
        CanvasAtlas atlas = canvas.AddComponent<CanvasAtlas>();
        GameObject hudObject = child("HUD", canvas.transform);
        hudObject.AddComponent<Animator>();
        atlas.hud = hudObject.AddComponent<HudController>();
        // The HUD is wired with PromptsController as the only game component it may create.
        wire(atlas.hud, typeof(PromptsController));

        GameObject wipe = child("Screen Transition", canvas.transform);
        wipe.AddComponent<Animator>();
        TransitionController transition = wipe.AddComponent<TransitionController>();
        // The wipe's canvas child starts inactive.
        transition.canvasObject = child("Wipe Canvas", wipe.transform, false);

        PauseMenuController pause = child("Pause Screen", canvas.transform).AddComponent<PauseMenuController>();
        // wire gives the pause screen a child holding its Canvas along with its other references.
        // That canvas is then disabled, so the pause screen starts hidden.
        wire(pause, typeof(MenuController), typeof(MischiefScoreDisplay));
        pause.hud = atlas.hud;
        pause.canvas.enabled = false;

        GameObject managers = child("Level Controller", root.transform);
        LevelController level = managers.AddComponent<LevelController>();
        level.canvasObject = canvas;
        level.cameraObject = cameraObject;
        level.cameraComponent = camera;
        level.proCamera2DComponent = proCamera;
        level.transitionController = transition;
        level.pauseMenuController = pause;
        // Reuses the static game values object held by MischiefManager rather than building a new
        // one.
        level.staticGameValuesObject = MischiefManager.staticGameValuesObject;
        // Runs after the explicit assignments, so only the remaining references of the level
        // controller get children.
        wire(level);
        // SceneConfiguration is added to the same object as LevelController.
        managers.AddComponent<SceneConfiguration>();

        GameObject floor = child("Floor", root.transform);
        floor.layer = PhysicsLayer.TERRAIN;
        floor.tag = "Terrain";
        floor.transform.position = new Vector3(0f, -0.5f, 0f);
        // A 200 by 1 box centered at y -0.5 spans y -1 to 0, so its top is at y 0, where the tests
        // place the player and enter points. It reaches 100 units either side of the origin.
        floor.AddComponent<BoxCollider2D>().size = new Vector2(200f, 1f);
        return level;
    }

    public static EnterPointController enterPoint(Transform root, EnterPointType type, Vector3 position, Direction facing)
    {
        // The object is named after the type, for example "Enter Point START".
        GameObject go = child("Enter Point " + type, root);
        go.transform.position = position;
        EnterPointController enterPoint = go.AddComponent<EnterPointController>();
        enterPoint.enterPointType = type;
        enterPoint.sprocketFacingDirection = facing;
        return enterPoint;
    }

    /// <summary>
    /// The scene build step, then the scene wakes and runs its first frame. The build step runs in
    /// the editor, where the scene's objects are active and none has woken; so the root counts as
    /// active for that step only, without waking anything.
    /// </summary>
    public static void wake(GameObject root, bool runFrame = true)
    {
        // Runs the scene preprocessor while the root counts as active in the editor sense, before
        // any object wakes.
        EngineLoop.InEditor(root, WidgetSatchelScenePreprocessor.preprocessScene);
        // Activating the root wakes every object under it, in the already built state.
        root.SetActive(true);
        // Passing false skips the frame. The level-change test does this inside its scene-load
        // handler and leaves the stepping to the wipe that is already running.
        if (runFrame) EngineLoop.Step();
    }

    /// <summary>Physics: the player's collider lands on the floor.</summary>
    public static void land(PlayerController player)
    {
        // Finds the first active object named "Floor", so it assumes the scene holds one level
        // root.
        Collider2D floor = GameObject.Find("Floor").GetComponent<Collider2D>();
        // The collision message is delivered directly to the player instead of being produced by a
        // physics step.
        player.SendMessage("OnCollisionEnter2D", new Collision2D(floor, player.GetComponent<Collider2D>()));
    }
}

/// <summary>
/// The level tests: static state of the level, the player and the debug switches back to a fresh
/// start, and the level started with the player on the floor.
/// </summary>
public abstract class PlayTest : GameTest
{
    /// <summary>
    /// Input player 0, on which the tests set buttons and axes.
    /// </summary>
    protected static Rewired.Player input => Rewired.ReInput.players.GetPlayer(0);

    /// <summary>
    /// Static fields keep their values from one test to the next, so each one the level reads is
    /// reset here to its fresh-start value before the test builds a scene. The satchel weight of
    /// EMPTY selects the first entry of the player's per-weight tables.
    /// </summary>
    protected PlayTest()
    {
        LevelController.onSceneStarted = null;
        LevelController.instance = null;
        TransitionController.triggerCheckpoint = false;
        TransitionController.triggerCheckpointOnPlay = true;
        ExitZone.tookExitZone = false;
        GameManager.satchelWeight = SatchelWeight.EMPTY;
        WidgetSatchelDebug.noclip = false;
        WidgetSatchelDebug.weightless = false;
        HudController.idlePromptsAllowed = false;
        HudController.idlePromptsTimer = 0f;
        HudController.idlePromptsUp = false;
        ControllerManager.currentInputLayout = WidgetSatchelInputLayout.Joystick.MENU;
        // Screenshake's shake amount is a private static, so it is reset through reflection;
        // otherwise a shake from an earlier test would still move the camera.
        typeof(Screenshake).GetField("shakeAmount", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0f);
    }

    /// <summary>The debug switches are left off for the tests that follow.</summary>
    public override void Dispose()
    {
        WidgetSatchelDebug.noclip = false;
        WidgetSatchelDebug.weightless = false;
        base.Dispose();
    }

    /// <summary>
    /// True while the keyboard map in the current input layout is enabled for player 0. The tests
    /// check it to see input taken away during a wipe and given back afterwards.
    /// </summary>
    protected static bool inputOn() { return input.controllers.maps.IsEnabled(Rewired.ControllerType.Keyboard, 0, ControllerManager.currentInputLayout); }

    /// <summary>
    /// Checks the state on animator layer 0 only.
    /// </summary>
    protected static bool playing(Animator animator, string state) { return animator.GetCurrentAnimatorStateInfo(0).IsName(state); }

    /// <summary>The level with its enter point, started and handed over to the player.</summary>
    protected static PlayerController startedLevel(string sceneName, out GameObject root, Action<GameObject> build = null)
    {
        // The started level always has a START enter point at the origin facing right, and the
        // player is placed there too.
        PlayScene.level(sceneName, out root);
        PlayScene.enterPoint(root.transform, EnterPointType.START, Vector3.zero, Direction.RIGHT);
        PlayerController player = PlayScene.player(root.transform, Vector3.zero);
        // Objects added by build are under the inactive root, so the preprocessor sees them and
        // they wake together with the rest of the scene.
        build?.Invoke(root);
        PlayScene.wake(root);
        // The level starts frozen, with timeScale 0 and the player's body not simulated. The first
        // test shows that after run(1.1f) the scene has started and control is handed over.
        run(1.1f);
        // Landing after the start leaves the player grounded on the floor, ready for the movement
        // tests.
        PlayScene.land(player);
        return player;
    }
}

public class LevelPlayTests : PlayTest
{
    /// <summary>
    /// The saved enter point chooses where the player appears, and the level stays frozen until the
    /// start sequence has run.
    /// </summary>
    [Fact]
    public void levelStartsFrozenWithThePlayerAtTheSavedEnterPointThenHandsOverControl()
    {
        // CHECKPOINT_1 is saved, so of the two points added below, the one at x 12 facing left is
        // used instead of START at x -20.
        GameManager.currentGameData.currentEnterPoint = EnterPointType.CHECKPOINT_1;
        GameManager.currentGameData.ownedDoohickies.Add(DoohickeyType.Wrench);
        LevelController level = PlayScene.level("level2", out GameObject root);
        PlayScene.enterPoint(root.transform, EnterPointType.START, new Vector3(-20f, 0f, 0f), Direction.RIGHT);
        PlayScene.enterPoint(root.transform, EnterPointType.CHECKPOINT_1, new Vector3(12f, 0f, 0f), Direction.LEFT);
        PlayerController player = PlayScene.player(root.transform, Vector3.zero);
        int started = 0;
        LevelController.onSceneStarted += () => started++;

        PlayScene.wake(root);

        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(new Vector3(12f, 0f, 0f), player.transform.position);
        Assert.False(player.facingRight);
        // The wrench is owned before loading, so the wrench object is already shown when the scene
        // wakes.
        Assert.True(player.wrench_attackObject.activeSelf);
        Assert.Equal(WidgetSatchelScene.level2, GameManager.currentGameData.currentScene);
        Assert.False(player.GetComponent<Rigidbody2D>().simulated);
        // onSceneStarted has not fired yet while the level is frozen.
        Assert.Equal(0, started);

        run(1.1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(level.sceneStarted);
        Assert.Equal(1, started);
        Assert.True(player.GetComponent<Rigidbody2D>().simulated);
        input.SetButton(WidgetSatchelAction.JUMP, true);
        EngineLoop.Step();
        // After the handover, a jump pressed on player 0 reads as pressed through
        // ControllerManager within one step.
        Assert.True(ControllerManager.getButton(WidgetSatchelAction.JUMP));
        // Replaying the owned wrench at load adds no second Wrench entry to the owned list.
        Assert.Single(GameManager.currentGameData.ownedDoohickies);
        Assert.Empty(EngineLoop.Exceptions);
    }

    /// <summary>
    /// The manifest order from level1 is cutscene3, then level2. Because cutscene3 is marked seen,
    /// the wipe goes to level2.
    /// </summary>
    [Fact]
    public void exitZoneWipesToTheNextSceneOfTheManifestSkippingASeenCutscene()
    {
        GameManager.currentGameData.cutscenesSeen.Add(WidgetSatchelScene.cutscene3);
        ExitZone exit = null;
        PlayerController player = startedLevel("level1", out GameObject root, r => {
            SceneManifestObject manifest = ScriptableObject.CreateInstance<SceneManifestObject>();
            manifest.sceneOrder = new List<WidgetSatchelScene> { WidgetSatchelScene.level0, WidgetSatchelScene.level1, WidgetSatchelScene.cutscene3, WidgetSatchelScene.level2 };
            PlayScene.child("Scene Manifest", r.transform).AddComponent<SceneManifest>().sceneManifestObject = manifest;
            exit = PlayScene.child("Exit Zone", r.transform).AddComponent<ExitZone>();
            exit.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
            set(exit, "nextLevelEnterPoint", EnterPointType.ELEVATOR_A);
        });
        GameObject wipe = GameObject.Find("Screen Transition");

        // Sends the trigger message directly with the player's collider, with no physics contact.
        exit.SendMessage("OnTriggerEnter2D", player.GetComponent<Collider2D>());
        EngineLoop.Step();
        Assert.Equal(EnterPointType.ELEVATOR_A, GameManager.currentGameData.currentEnterPoint);
        Assert.True(TransitionController.triggerCheckpoint);
        // Once the wipe starts, input is off and the old scene stays active until the screen is
        // covered.
        Assert.False(inputOn());
        Assert.True(wipe.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("WipeOn"));
        Assert.Equal("level1", SceneManager.GetActiveScene().name);

        // screenIsUpHandler is the animation event sent when the wipe covers the screen; the three
        // steps let the scene load finish.
        wipe.SendMessage("screenIsUpHandler");
        EngineLoop.Step(3);
        Assert.Equal("level2", SceneManager.GetActiveScene().name);
        // The old scene's player has been destroyed by the load, so the engine's null test reports
        // true.
        Assert.True(player == null);
        Assert.True(wipe.GetComponent<Animator>().GetBool("WipeOff"));

        // screenIsDownHandler is the event sent when the wipe has uncovered the screen; one step
        // later the wipe object itself is gone.
        wipe.SendMessage("screenIsDownHandler");
        EngineLoop.Step();
        Assert.True(wipe == null);
        Assert.Empty(EngineLoop.Exceptions);
    }

    /// <summary>
    /// Movement, turning, ducking and jumping each show in velocity, facing and animator state.
    /// Ducks and jumps are counted once per press.
    /// </summary>
    [Fact]
    public void playerRunsTurnsDucksAndJumpsCountingEachInTheGameData()
    {
        PlayerController player = startedLevel("level1", out _);
        Rigidbody2D body = player.GetComponent<Rigidbody2D>();
        Animator animator = player.GetComponent<Animator>();

        input.SetAxis(WidgetSatchelAction.MOVE, 1f);
        run(0.5f);
        // Full right input for 0.5 gives a horizontal speed between 9 and 10, with the EMPTY
        // weight multiplier of 1.
        Assert.InRange(body.velocity.x, 9f, 10f);
        Assert.True(player.facingRight);
        Assert.True(playing(animator, "Walk"));
        input.SetAxis(WidgetSatchelAction.MOVE, -1f);
        run(0.5f);
        Assert.InRange(body.velocity.x, -10f, -9f);
        Assert.False(player.facingRight);
        input.SetAxis(WidgetSatchelAction.MOVE, 0f);
        run(0.5f);
        // With no input, the horizontal speed drops to exactly zero within 0.5.
        Assert.Equal(0f, body.velocity.x);
        Assert.True(playing(animator, "Idle"));

        input.SetButton(WidgetSatchelAction.DUCK, true);
        run(0.3f);
        // Holding duck for 0.3 counts one duck, not one per frame.
        Assert.Equal(1, GameManager.currentGameData.totalDucks);
        Assert.True(playing(animator, "Prone (down)"));
        input.SetButton(WidgetSatchelAction.DUCK, false);
        run(0.3f);
        Assert.True(playing(animator, "Prone (up)"));
        // standUp is the event the prone animation would raise; sending it directly returns the
        // player to Idle.
        player.SendMessage("standUp");
        Assert.True(playing(animator, "Idle"));

        input.SetButton(WidgetSatchelAction.JUMP, true);
        // Two steps after pressing jump, the jump is counted and the body is rising.
        EngineLoop.Step(2);
        Assert.Equal(1, GameManager.currentGameData.totalJumps);
        Assert.True(body.velocity.y > 0f);
        Assert.True(playing(animator, "Jump"));
        // Jumping does not add a duck.
        Assert.Equal(1, GameManager.currentGameData.totalDucks);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void toolsOwnedAtLoadAreReplayedAndToolsAwardedLaterAppearOnThePlayer()
    {
        // Gives the socks sheet at least the two sprite names that the boots award looks up,
        // creating the list if the table has no entry.
        if (!AssetBundle.SubSpriteNames.TryGetValue("Socks.png", out List<string> socks)) AssetBundle.SubSpriteNames["Socks.png"] = socks = new List<string>();
        socks.AddRange(new[] { "Sock 40 L", "Sock 40 R" });
        // Only the magnet is owned at load; the others are awarded once the level is running.
        GameManager.currentGameData.ownedDoohickies.Add(DoohickeyType.Magnet);
        BounceHitboxSwitch bounce = null;
        PlayerController player = startedLevel("level3", out _, r => {
            GameObject platform = PlayScene.child("Bouncy Platform", r.transform);
            bounce = platform.AddComponent<BounceHitboxSwitch>();
            bounce.platform = platform.AddComponent<PlatformEffector2D>();
            bounce.layerMaskNormal = 1 << PhysicsLayer.BOTS;
            // Bit masks: the normal platform collides with bots only, and with boots it also
            // collides with the player layer.
            bounce.layerMaskBoots = (1 << PhysicsLayer.BOTS) | (1 << PhysicsLayer.PLAYER);
        });
        Assert.True(player.ownMagnet);
        Assert.True(player.leftArmMagnet.activeSelf);
        Assert.False(player.leftArmEmpty.activeSelf);
        Assert.Equal(new[] { DoohickeyType.Magnet }, GameManager.currentGameData.ownedDoohickies);
        // Before boots are owned, the platform uses the bots-only mask.
        Assert.Equal(1 << PhysicsLayer.BOTS, bounce.platform.colliderMask);

        foreach (DoohickeyType tool in new[] { DoohickeyType.Wrench, DoohickeyType.Boots, DoohickeyType.Key, DoohickeyType.Satchel })
        {
            // Each award goes through the same GameManager entry point the game uses.
            GameManager.onAwardDoohickey(tool);
        }
        // Awarded tools are appended after the magnet in award order.
        Assert.Equal(new[] { DoohickeyType.Magnet, DoohickeyType.Wrench, DoohickeyType.Boots, DoohickeyType.Key, DoohickeyType.Satchel }, GameManager.currentGameData.ownedDoohickies);
        Assert.True(player.wrench_attackObject.activeSelf && player.wrench_armedHand.activeSelf && !player.wrench_unarmedHand.activeSelf);
        Assert.True(get<SpriteRenderer>(player, "leftBoot").enabled && get<SpriteRenderer>(player, "rightBoot").enabled);
        // With equipped socks at index 0, the right sock uses "Sock 40 R" from the names added
        // above.
        Assert.Equal("Sock 40 R", get<SpriteRenderer>(player, "rightSock").sprite.name);
        Assert.Equal(0, GameManager.currentGameData.currentEquippedSocks);
        Assert.True(player.keyCard.activeSelf && player.ownKey);
        // After the awards, the antigrav object is shown and the antigrav flag is set.
        Assert.True(player.anitgravObject.activeSelf && player.ownAntigrav);
        // Owning boots switches the platform to the mask that includes the player.
        Assert.Equal((1 << PhysicsLayer.BOTS) | (1 << PhysicsLayer.PLAYER), bounce.platform.colliderMask);
        Assert.Empty(EngineLoop.Exceptions);
    }

    /// <summary>
    /// A held button gives one swing. The hitboxes are live only mid-swing, and the swing faces the
    /// way the player faces.
    /// </summary>
    [Fact]
    public void wrenchSwingsOncePerPressWithItsHitboxesLiveMidSwing()
    {
        GameManager.currentGameData.ownedDoohickies.Add(DoohickeyType.Wrench);
        PlayerController player = startedLevel("level2", out _);
        Collider2D enemies = get<Collider2D>(player.attackController, "hitboxForEnemies");
        Collider2D junk = get<Collider2D>(player.attackController, "hitboxForJunk");
        // Moving left for 0.2 turns the player, so the swing is mirrored.
        input.SetAxis(WidgetSatchelAction.MOVE, -1f);
        run(0.2f);

        input.SetButton(WidgetSatchelAction.SWAT, true);
        run(0.1f);
        Assert.Equal(1, GameManager.currentGameData.totalSwats);
        Assert.True(playing(player.attackAnimator, "Attack"));
        // A local x scale of -1 mirrors the swing to the left.
        Assert.Equal(-1f, player.attackController.transform.localScale.x);
        Assert.False(enemies.enabled || junk.enabled);
        Assert.False(player.attackController.canSwingNow);
        // The timeline is off at 0.1 after the press, on at 0.25 and off again at 0.45.
        run(0.15f);
        Assert.True(enemies.enabled && junk.enabled);
        run(0.2f);
        Assert.False(enemies.enabled || junk.enabled);
        run(1f);
        Assert.True(player.attackController.canSwingNow);
        // After 1.45 the swing can be used again, but the held button has not started a second
        // swing.
        Assert.Equal(1, GameManager.currentGameData.totalSwats);

        input.SetButton(WidgetSatchelAction.SWAT, false);
        run(0.1f);
        input.SetButton(WidgetSatchelAction.SWAT, true);
        // Releasing for 0.1 and pressing again starts a new swing, and 0.25 into it the enemy
        // hitbox is live again.
        run(0.25f);
        Assert.Equal(2, GameManager.currentGameData.totalSwats);
        Assert.True(enemies.enabled);
        Assert.Empty(EngineLoop.Exceptions);
    }

    static WidgetController widget(Transform root, Vector3 position, WidgetValue value)
    {
        GameObject go = PlayScene.child("Widget", root);
        go.tag = "Widget";
        go.transform.position = position;
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<CircleCollider2D>();
        go.AddComponent<WidgetController>().widgetValue = value;
        // Returns the component added on the line above.
        return go.GetComponent<WidgetController>();
    }

    /// <summary>
    /// Ducking with the magnet charges it before the fields appear. A widget that enters a field is
    /// carried in and counted by its value.
    /// </summary>
    [Fact]
    public void duckingWithTheMagnetChargesThenNetsAWidgetAndPullsItIntoTheSatchel()
    {
        GameManager.currentGameData.ownedDoohickies.Add(DoohickeyType.Magnet);
        WidgetController pulled = null;
        // A widget worth FIVE sits 5 units to the right and 0.3 up.
        PlayerController player = startedLevel("level1", out _, r => pulled = widget(r.transform, new Vector3(5f, 0.3f, 0f), WidgetValue.FIVE));
        MagnetController magnet = player.magnetController;
        // The satchel point is offset from the magnet by (-0.3, 0.6).
        magnet.satchelPointOffset = new Vector2(-0.3f, 0.6f);

        input.SetButton(WidgetSatchelAction.DUCK, true);
        run(0.5f);
        Assert.True(magnet.isOn);
        // After 0.5 the magnet is on but the widget field is still hidden.
        Assert.False(magnet.fieldForWidgets.gameObject.activeSelf);
        run(0.4f);
        Assert.True(magnet.fieldForWidgets.gameObject.activeSelf && magnet.fieldForBots.gameObject.activeSelf);
        Assert.Equal(magnet.maxDistance, magnet.fieldForWidgets.size.x);
        // After 0.9 of ducking, the field is maxDistance wide with its center at half that. It
        // therefore spans from the magnet out to maxDistance in front of it.
        Assert.Equal(magnet.maxDistance / 2f, magnet.fieldForWidgets.offset.x);

        magnet.fieldForWidgets.SendMessage("OnTriggerEnter2D", pulled.GetComponent<Collider2D>());
        run(0.2f);
        // Once caught, the widget's body stops simulating and within 0.2 it has moved from x 5 to
        // below 4.9.
        Assert.False(pulled.GetComponent<Rigidbody2D>().simulated);
        Assert.InRange(pulled.transform.position.x, 0f, 4.9f);
        run(1f);
        Assert.True(pulled == null);
        Assert.Equal(5, GameManager.currentGameData.widgets);
        // After another second the widget is gone, and both the widget count and the collected
        // total rise by its value of 5.
        Assert.Equal(5, GameManager.currentGameData.widgetsCollected);

        input.SetButton(WidgetSatchelAction.DUCK, false);
        run(0.1f);
        Assert.False(magnet.isOn);
        Assert.False(magnet.fieldForWidgets.gameObject.activeSelf);
        // The whole duck, charge and pull counts one duck.
        Assert.Equal(1, GameManager.currentGameData.totalDucks);
        Assert.Empty(EngineLoop.Exceptions);
    }

    /// <summary>
    /// The camera eases its vertical follow during a jump and then tightens back to 0.25. An offset
    /// trigger swaps the Y offset and restores the old one on exit.
    /// </summary>
    [Fact]
    public void cameraFollowsThePlayerLoosensOnAJumpAndShiftsInsideAnOffsetTrigger()
    {
        CameraOffsetTrigger offsetTrigger = null;
        PlayerController player = startedLevel("level4", out _, r => {
            // The base Y offset is 0.5 and the trigger's is -2, so enter and exit can be told
            // apart.
            r.GetComponentInChildren<ProCamera2D>(true).OffsetY = 0.5f;
            GameObject zone = PlayScene.child("Camera Offset", r.transform);
            zone.AddComponent<BoxCollider2D>().isTrigger = true;
            offsetTrigger = zone.AddComponent<CameraOffsetTrigger>();
            offsetTrigger.proCamera2D = r.GetComponentInChildren<ProCamera2D>(true);
            offsetTrigger.newYOffset = -2f;
        });
        ProCamera2D camera = ProCamera2D.Instance;
        Assert.Contains(camera.CameraTargets, t => t.TargetTransform == player.transform);

        input.SetButton(WidgetSatchelAction.JUMP, true);
        run(0.2f);
        Assert.True(player.finalVelocity.y > 5f);
        // 0.2 into the jump the vertical smoothness lies between 0.15 and 0.24.
        Assert.InRange(camera.VerticalFollowSmoothness, 0.15f, 0.24f);
        run(1.4f);
        // 1.4 later it settles at exactly 0.25.
        Assert.Equal(0.25f, camera.VerticalFollowSmoothness);

        offsetTrigger.SendMessage("OnTriggerEnter2D", player.GetComponent<Collider2D>());
        Assert.Equal(-2f, camera.OffsetY);
        offsetTrigger.SendMessage("OnTriggerExit2D", player.GetComponent<Collider2D>());
        // Leaving the trigger puts back the 0.5 from before entering.
        Assert.Equal(0.5f, camera.OffsetY);
        Assert.Empty(EngineLoop.Exceptions);
    }

    /// <summary>
    /// Each elevator is a trigger box with its own walls child and door animator, and both
    /// elevators share the one intralevel wipe passed in.
    /// </summary>
    static IntralevelElevatorController elevator(Transform root, string name, Vector3 position, IntralevelTransitionController transition)
    {
        GameObject go = PlayScene.child(name, root);
        go.transform.position = position;
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        IntralevelElevatorController elevator = go.AddComponent<IntralevelElevatorController>();
        elevator.intralevelTransitionController = transition;
        elevator.walls = PlayScene.child("Walls", go.transform);
        elevator.doorAnimator = PlayScene.child("Door", go.transform).AddComponent<Animator>();
        return elevator;
    }

    /// <summary>
    /// A level with two paired elevators sharing one intralevel wipe; riding the lower one puts the
    /// player, at 0.8 scale and facing left, into the upper floor's container.
    /// </summary>
    static PlayerController elevatorLevel(out IntralevelElevatorController lower, out IntralevelElevatorController upper)
    {
        IntralevelElevatorController a = null, b = null;
        PlayerController player = startedLevel("level5", out _, r => {
            GameObject wipe = PlayScene.child("Intralevel Transition", r.transform);
            wipe.AddComponent<Animator>();
            IntralevelTransitionController transition = wipe.AddComponent<IntralevelTransitionController>();
            transition.canvasObject = PlayScene.child("Wipe Canvas", wipe.transform, false);
            a = elevator(r.transform, "Lower Elevator", new Vector3(10f, 0f, 0f), transition);
            b = elevator(r.transform, "Upper Elevator", new Vector3(40f, 30f, 0f), transition);
            a.otherElevator = b;
            b.otherElevator = a;
            a.sprocketContainer = PlayScene.child("Upper Floor", r.transform);
            a.sprocketScaleAtOtherElevator = 0.8f;
            a.sprocketFacingDirection = Direction.LEFT;
            b.sprocketContainer = PlayScene.child("Lower Floor", r.transform);
            b.sprocketScaleAtOtherElevator = 1f;
            // Gives the flash one sprite renderer, so the ride test can read the sorting layer it
            // switches.
            SpriteAlphaFlash flash = r.GetComponentInChildren<SpriteAlphaFlash>(true);
            flash.SpritesAffected.Add(PlayScene.child("Body Sprite", flash.transform).AddComponent<SpriteRenderer>());
        });
        lower = a;
        upper = b;
        return player;
    }

    /// <summary>
    /// Entering the lower elevator closes its walls, backgrounds the player and wipes. At full
    /// cover the player is moved to the upper elevator in its container, and when the wipe clears
    /// input returns.
    /// </summary>
    [Fact]
    public void ridingAnIntralevelElevatorWipesThePlayerOverToItsPairedElevator()
    {
        PlayerController player = elevatorLevel(out IntralevelElevatorController lower, out IntralevelElevatorController upper);
        GameObject upperContainer = lower.sprocketContainer;
        Collider2D body = player.GetComponent<Collider2D>();
        SpriteRenderer sprite = player.GetComponent<SpriteAlphaFlash>().SpritesAffected[0];
        Animator wipeAnimator = lower.intralevelTransitionController.GetComponent<Animator>();
        Assert.False(lower.walls.activeSelf);

        lower.SendMessage("OnTriggerEnter2D", body);
        Assert.True(lower.walls.activeSelf);
        // During the ride the player's sprite uses the "Backgrounded Player" sorting layer and the
        // tilt is off.
        Assert.Equal("Backgrounded Player", sprite.sortingLayerName);
        Assert.False(player.GetComponentInChildren<SubmarineTilt>().enabled);
        Assert.True(playing(wipeAnimator, "WipeOn"));
        Assert.False(inputOn());

        lower.intralevelTransitionController.SendMessage("screenIsUpHandler");
        // The player lands on the upper elevator's position, (40, 30).
        Assert.Equal(new Vector3(40f, 30f, 0f), player.transform.position);
        Assert.Same(upperContainer.transform, player.transform.parent);
        // The 0.8 scale is set on the container the player is moved into, not on the player.
        Assert.Equal(Vector3.one * 0.8f, upperContainer.transform.localScale);
        Assert.False(player.facingRight);
        Assert.False(lower.walls.activeSelf);
        Assert.True(playing(lower.doorAnimator, "Close"));
        // At full cover the sorting layer is back to "Player" and the wipe is told to clear.
        Assert.Equal("Player", sprite.sortingLayerName);
        Assert.True(wipeAnimator.GetBool("WipeOff"));

        lower.intralevelTransitionController.SendMessage("screenIsDownHandler");
        Assert.True(inputOn());
        // When the wipe has cleared, input is on again and the wipe canvas is hidden.
        Assert.False(lower.intralevelTransitionController.canvasObject.activeSelf);
        upper.SendMessage("OnTriggerEnter2D", body);
        // Arriving inside the upper elevator does not send him straight back.
        Assert.False(upper.walls.activeSelf);
        run(0.6f);
        // After 0.6 the tilt is running again.
        Assert.True(player.GetComponentInChildren<SubmarineTilt>().enabled);
        Assert.Empty(EngineLoop.Exceptions);
    }

    static ExitZone exitZone(Transform root, EnterPointType nextEnterPoint, params WidgetSatchelScene[] sceneOrder)
    {
        SceneManifestObject manifest = ScriptableObject.CreateInstance<SceneManifestObject>();
        manifest.sceneOrder = new List<WidgetSatchelScene>(sceneOrder);
        // The manifest and the exit zone are both children of the given root.
        PlayScene.child("Scene Manifest", root).AddComponent<SceneManifest>().sceneManifestObject = manifest;
        ExitZone exit = PlayScene.child("Exit Zone", root).AddComponent<ExitZone>();
        exit.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        set(exit, "nextLevelEnterPoint", nextEnterPoint);
        return exit;
    }

    /// <summary>
    /// A bare collider with the given tag, outside the level root. It stands for any non-player
    /// object touching a trigger.
    /// </summary>
    static Collider2D toucher(string tag)
    {
        GameObject go = new GameObject(tag);
        go.tag = tag;
        return go.AddComponent<BoxCollider2D>();
    }

    /// <summary>
    /// An enemy touching the exit changes nothing. A shuttle is let through, and the next scene in
    /// the manifest is an unseen cutscene, so the wipe goes there.
    /// </summary>
    [Fact]
    public void exitZoneLetsOnlyThePlayerOrTheShuttleLeaveAndPlaysAnUnseenCutscene()
    {
        ExitZone exit = null;
        startedLevel("level1", out _, r => exit = exitZone(r.transform, EnterPointType.ALTERNATE,
            WidgetSatchelScene.level1, WidgetSatchelScene.cutscene3, WidgetSatchelScene.level2));
        TransitionController wipe = GameObject.Find("Screen Transition").GetComponent<TransitionController>();

        exit.SendMessage("OnTriggerEnter2D", toucher("Enemy"));
        EngineLoop.Step();
        Assert.False(wipe.transitioning);
        // The enemy leaves the saved enter point at START and input on.
        Assert.Equal(EnterPointType.START, GameManager.currentGameData.currentEnterPoint);
        Assert.True(inputOn());

        exit.SendMessage("OnTriggerEnter2D", toucher("Shuttle"));
        EngineLoop.Step();
        Assert.True(playing(wipe.GetComponent<Animator>(), "WipeOn"));
        // The order runs level1, cutscene3, level2, and cutscene3 has not been seen, so it is the
        // next scene.
        Assert.Equal(WidgetSatchelScene.cutscene3, wipe.nextScene);
        Assert.Equal(EnterPointType.ALTERNATE, GameManager.currentGameData.currentEnterPoint);
        wipe.SendMessage("screenIsUpHandler");
        EngineLoop.Step(3);
        Assert.Equal("cutscene3", SceneManager.GetActiveScene().name);
        Assert.Empty(EngineLoop.Exceptions);
    }

    /// <summary>
    /// The exit still chooses the next scene when the game data is null.
    /// </summary>
    [Fact]
    public void exitZoneWithoutGameDataStillWipesToTheCutscene()
    {
        ExitZone exit = null;
        startedLevel("level1", out _, r => exit = exitZone(r.transform, EnterPointType.ALTERNATE, WidgetSatchelScene.level1, WidgetSatchelScene.cutscene3));
        TransitionController wipe = GameObject.Find("Screen Transition").GetComponent<TransitionController>();
        GameManager.currentGameData = null;
        exit.exitScene();
        Assert.Equal(WidgetSatchelScene.cutscene3, wipe.nextScene);
    }

    /// <summary>
    /// The next level is built as it loads. The wipe stays up while that level is frozen and comes
    /// down only once it has started.
    /// </summary>
    [Fact]
    public void wipeHoldsUntilTheNextLevelHasStartedWithThePlayerAtTheExitsEnterPoint()
    {
        ExitZone exit = null;
        PlayerController leaving = startedLevel("level1", out _, r => exit = exitZone(r.transform, EnterPointType.ALTERNATE,
            WidgetSatchelScene.level1, WidgetSatchelScene.level2));
        Animator wipe = GameObject.Find("Screen Transition").GetComponent<Animator>();
        PlayerController arrived = null;
        // On each scene load, this handler builds a fresh level in the new scene with START at x
        // -30 and ALTERNATE at (55, 4). It wakes that level without stepping, so the load and the
        // wipe drive the frames.
        SceneManager.sceneLoaded += (scene, mode) => {
            PlayScene.levelObjects(out GameObject next);
            PlayScene.enterPoint(next.transform, EnterPointType.START, new Vector3(-30f, 0f, 0f), Direction.RIGHT);
            PlayScene.enterPoint(next.transform, EnterPointType.ALTERNATE, new Vector3(55f, 4f, 0f), Direction.LEFT);
            arrived = PlayScene.player(next.transform, Vector3.zero);
            PlayScene.wake(next, false);
        };

        exit.SendMessage("OnTriggerEnter2D", leaving.GetComponent<Collider2D>());
        EngineLoop.Step();
        wipe.SendMessage("screenIsUpHandler");
        EngineLoop.Step(3);
        Assert.Equal("level2", SceneManager.GetActiveScene().name);
        // The exit's ALTERNATE point places the arriving player at (55, 4), facing left.
        Assert.Equal(new Vector3(55f, 4f, 0f), arrived.transform.position);
        Assert.False(arrived.facingRight);
        Assert.Equal(WidgetSatchelScene.level2, GameManager.currentGameData.currentScene);
        Assert.Equal(0f, Time.timeScale);
        run(0.8f);
        // At 0.8 after arrival the level is still frozen and the wipe is still covering the
        // screen.
        Assert.False(wipe.GetBool("WipeOff"));
        run(0.3f);
        // By 1.1 the level has started, the wipe is clearing, time runs at 1 and input is back.
        Assert.True(wipe.GetBool("WipeOff"));
        Assert.Equal(1f, Time.timeScale);
        Assert.True(inputOn());
        Assert.Empty(EngineLoop.Exceptions);
    }

    /// <summary>
    /// The elevator ignores non-player touches. After arriving, the player has to leave the arrival
    /// elevator's trigger and come back in before it takes him back.
    /// </summary>
    [Fact]
    public void elevatorTakesOnlyThePlayerAndNotBackUntilHeHasSteppedOutOfTheArrivalCabin()
    {
        PlayerController player = elevatorLevel(out IntralevelElevatorController lower, out IntralevelElevatorController upper);
        Collider2D body = player.GetComponent<Collider2D>();
        Animator wipe = lower.intralevelTransitionController.GetComponent<Animator>();

        lower.SendMessage("OnTriggerEnter2D", toucher("Enemy"));
        Assert.False(lower.walls.activeSelf);
        Assert.False(playing(wipe, "WipeOn"));

        lower.SendMessage("OnTriggerEnter2D", body);
        lower.intralevelTransitionController.SendMessage("screenIsUpHandler");
        lower.intralevelTransitionController.SendMessage("screenIsDownHandler");
        // Playing Idle resets the wipe animator, so the later WipeOn checks see only a new ride.
        wipe.Play("Idle");
        upper.SendMessage("OnTriggerEnter2D", body);
        Assert.False(playing(wipe, "WipeOn"));

        // Stepping out and back in re-arms the upper elevator, which then closes and wipes.
        upper.SendMessage("OnTriggerExit2D", body);
        upper.SendMessage("OnTriggerEnter2D", body);
        Assert.True(upper.walls.activeSelf);
        Assert.True(playing(wipe, "WipeOn"));
        lower.intralevelTransitionController.SendMessage("screenIsUpHandler");
        // The return trip puts him at the lower elevator's position, (10, 0), facing right.
        Assert.Equal(new Vector3(10f, 0f, 0f), player.transform.position);
        Assert.True(player.facingRight);
        Assert.Empty(EngineLoop.Exceptions);
    }

    /// <summary>
    /// Of two shakes, the stronger one sets the movement, and the shake dies away. A junk touch
    /// tweens the influence to its end value over one second while a reached event moves the top
    /// boundary.
    /// </summary>
    [Fact]
    public void cameraShakeKeepsTheStrongestAndDiesAwayWhileTriggersTweenInfluenceAndBoundary()
    {
        CameraInfluenceController influence = null;
        CameraTriggerEnabler boundaryTarget = null;
        startedLevel("level3", out _, r => {
            Screenshake shake = r.GetComponentInChildren<Camera>(true).gameObject.AddComponent<Screenshake>();
            shake.shakeCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            shake.decayRate = 3f;
            GameObject zone = PlayScene.child("Camera Influence", r.transform);
            zone.AddComponent<BoxCollider2D>().isTrigger = true;
            influence = zone.AddComponent<CameraInfluenceController>();
            influence.triggerInfluence = PlayScene.child("Influence", r.transform).AddComponent<ProCamera2DTriggerInfluence>();
            influence.endValue = 1f;
            influence.duration = 1f;
            boundaryTarget = PlayScene.child("Cinematic Target", r.transform).AddComponent<CameraTriggerEnabler>();
            boundaryTarget.proCamera2DNumericBoundaries = r.GetComponentInChildren<Camera>(true).gameObject.AddComponent<ProCamera2DNumericBoundaries>();
        });
        Transform camera = Camera.FindObjectOfType<Camera>().transform;

        // The shakes are added together, 1 and then 0.1, and the first frame that moves the camera
        // moves it by 0.015 to 0.021.
        Screenshake.Add(1f);
        Screenshake.Add(0.1f);
        Vector3 before = camera.position;
        while (camera.position == before) EngineLoop.Step();
        Assert.InRange((camera.position - before).magnitude, 0.015f, 0.021f);
        run(4f);
        before = camera.position;
        run(0.1f);
        // After 4 more, the camera moves less than 1e-4 over 0.1, so the shake has decayed.
        Assert.True((camera.position - before).magnitude < 1e-4f);

        // A junk-tagged collider is enough to start the influence tween.
        influence.SendMessage("OnTriggerEnter2D", toucher("Junk"));
        boundaryTarget.SendMessage("OnReachedHandler");
        run(0.5f);
        // Halfway through the one-second tween the influence is between 0.6 and 0.65, and by 1.5
        // it has reached the end value of 1.
        Assert.InRange(influence.triggerInfluence.ExclusiveInfluencePercentage, 0.6f, 0.65f);
        run(1f);
        Assert.Equal(1f, influence.triggerInfluence.ExclusiveInfluencePercentage);
        Assert.InRange(boundaryTarget.proCamera2DNumericBoundaries.TopBoundary, -3.2f, -2.8f);
        run(1.6f);
        // The top boundary is between -3.2 and -2.8 after 1.5, and at exactly -6 by 3.1.
        Assert.Equal(-6f, boundaryTarget.proCamera2DNumericBoundaries.TopBoundary);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
