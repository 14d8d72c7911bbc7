/*
 * Tests the level-opening cutscenes, running them on the engine loop in a scene built by FabScene.
 * Each test builds a level controller and an opening cinematic under the shared root, then adds
 * the cutscene actors and camera targets and starts the scene. It then sends the camera-path and
 * animation-event messages by name with SendMessage, in the order the cutscene plays them. After
 * each step it asserts the state of the input maps, pause, HUD, sounds and animators. The last
 * test checks the letter-by-letter text reveal by stepping frames and moving its translate offset.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using TMPro;
using UnityEngine;
using Xunit;

public class CinematicTests : GameTest
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own FabScene.
    /// </summary>
    readonly FabScene scene;

    public CinematicTests()
    {
        // Static level state would otherwise carry a previous test's controller and scene-start
        // handler into this one.
        FabricatorTests.reset();
        LevelController.onSceneStarted = null;
        LevelController.instance = null;
        scene = new FabScene();
    }

    /// <summary>
    /// True when any of player 0's input maps is enabled; the tests read "no enabled map" as the
    /// cinematic holding the controls.
    /// </summary>
    static bool inputOn => Rewired.ReInput.players.GetPlayer(0).controllers.maps.AllMaps.Exists(m => m.enabled);

    /// <summary>The level's controller, which hands over control a second after the level starts.</summary>
    LevelController levelController()
    {
        LevelController level = FabScene.add<LevelController>("Level Controller", scene.root);
        level.cameraComponent = scene.camera;
        level.cameraObject = scene.camera.gameObject;
        level.staticGameValuesObject = MischiefManager.staticGameValuesObject;
        // The pause screen is another job's; the level only hands it the transition.
        level.pauseMenuController = FabScene.prefab("Pause Screen").AddComponent<PauseMenuController>();
        // The dust particle system field is not public, so it is filled by reflection.
        typeof(LevelController).GetField("dustParticleSystem", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .SetValue(level, FabScene.add<ParticleSystem>("Dust", level.gameObject));
        return level;
    }

    /// <summary>The cinematic that opens a level, with the camera path it plays.</summary>
    OpeningCinematic cinematic(LevelController level, bool allowPause)
    {
        OpeningCinematic opening = FabScene.add<OpeningCinematic>("Opening Cinematic", scene.root);
        opening.cinematics = opening.gameObject.AddComponent<ProCamera2DCinematics>();
        opening.levelController = level;
        opening.allowPause = allowPause;
        opening.moveItPrompt = FabScene.child("Move It Prompt", scene.root);
        // The prompt starts hidden so that seeing it active later shows the hand-over turned it
        // on.
        opening.moveItPrompt.SetActive(false);
        return opening;
    }

    [Fact]
    public void theOpeningCutsceneHoldsControlThenTheHeroPicksUpHisSatchel()
    {
        LevelController level = levelController();
        OpeningCinematic opening = cinematic(level, false);
        ProCamera2DCinematics cinematics = opening.cinematics;

        OpeningCutsceneControllerCmdrKey commander = FabScene.add<OpeningCutsceneControllerCmdrKey>("Commander Key", scene.root);
        commander.gameObject.AddComponent<SpriteRenderer>();
        Animator commanderAnimator = commander.gameObject.AddComponent<Animator>();
        OpeningCutsceneControllerSatchel satchel = FabScene.add<OpeningCutsceneControllerSatchel>("Satchel", scene.root);
        satchel.gameObject.AddComponent<SpriteRenderer>();
        BoxCollider2D satchelTrigger = satchel.gameObject.AddComponent<BoxCollider2D>();
        satchelTrigger.isTrigger = true;
        Animator satchelAnimator = satchel.gameObject.AddComponent<Animator>();
        satchel.landingSound = satchel.gameObject.AddComponent<AudioSource>();
        satchel.collectionSound = satchel.gameObject.AddComponent<AudioSource>();
        satchel.hudController = scene.hud;
        // The commander holds the satchel; after start the satchel is expected to be parented to
        // him until he drops it.
        commander.satchel = satchel.gameObject;
        OpeningCutsceneTarget2 target2 = FabScene.add<OpeningCutsceneTarget2>("Cinematic Target 2", scene.root);
        target2.animatorCmdrKey = commanderAnimator;
        OpeningCutsceneTarget3 target3 = FabScene.add<OpeningCutsceneTarget3>("Cinematic Target 3", scene.root);
        target3.animatorSatchel = satchelAnimator;
        PlayerController sprocket = scene.sprocket;
        SceneConfiguration configuration = FabScene.add<SceneConfiguration>("Scene Configuration", scene.root);
        configuration.transform.SetSiblingIndex(0);
        configuration.startWithoutSatchel = true;
        configuration.startHUDdisabled = true;
        configuration.sprocketObject = sprocket.gameObject;
        configuration.hud = scene.hud;
        configuration.musicController = scene.music;
        configuration.followSmoothnessBySpeed = scene.camera.gameObject.AddComponent<FollowSmoothnessBySpeed>();
        configuration.followSmoothnessBySpeed.proCamera2D = scene.camera.GetComponent<ProCamera2D>();
        // A linear curve from (0,0) to (1,1) returns its input unchanged over that range.
        configuration.followSmoothnessBySpeed.animationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        configuration.followFocus = scene.camera.gameObject.AddComponent<ProCamera2DForwardFocus>();
        // The configuration must be fully set up before start, because the level opens without the
        // satchel or the HUD.
        scene.start();

        // The level starts without the satchel or the HUD, and the cinematic keeps the controls.
        Assert.False(sprocket.satchelLeft.gameObject.activeSelf);
        Assert.True(sprocket.leftArmNoSatchel.activeSelf);
        Assert.True(cinematics.IsPlaying);
        Assert.False(inputOn);
        Assert.Same(commander.transform, satchel.transform.parent);
        // A little more than the one-second hand-over passes: the scene counts as started and time
        // runs at normal speed, yet input and the game timer stay off while the cinematic plays.
        EngineLoop.RunSeconds(1.1f);
        Assert.True(level.sceneStarted);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(inputOn);
        Assert.False(GameManager.timerEnabled);

        // Commander Key walks in and drops the satchel, which falls to the deck.
        target2.SendMessage("OnReachedHandler");
        Assert.True(commanderAnimator.GetCurrentAnimatorStateInfo(0).IsName("Enter"));
        commander.SendMessage("goBehindRailing");
        // Going behind the railing raises his sorting order to 10, and dropping the satchel sets
        // it back to 0.
        Assert.Equal(10, commander.GetComponent<SpriteRenderer>().sortingOrder);
        commander.SendMessage("dropSatchel");
        Assert.Null(satchel.transform.parent);
        Assert.Equal(0, commander.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.True(satchelAnimator.GetCurrentAnimatorStateInfo(0).IsName("Place"));
        target3.SendMessage("OnReachedHandler");
        Assert.True(satchelAnimator.GetCurrentAnimatorStateInfo(0).IsName("Fall"));
        satchel.SendMessage("playLandingSound");
        Assert.True(satchel.landingSound.isPlaying);

        // The cinematic's end hands control over, pause stays off, the prompt to move shows.
        opening.SendMessage("enablePlayerControl");
        Assert.True(inputOn);
        Assert.Equal(WidgetSatchelInputLayout.Joystick.DEFAULT, ControllerManager.currentInputLayout);
        Assert.False(HudController.allowPause);
        Assert.True(opening.moveItPrompt.activeSelf);
        // One frame after the hand-over the cinematic object is destroyed. Unity's overloaded ==
        // reports a destroyed object as null, which Assert.Null would not see.
        EngineLoop.Step(1);
        Assert.True(opening == null);

        // Picking up the satchel puts it on the hero and launches the HUD; pause returns a second later.
        FabScene.touch(satchel, "OnTriggerEnter2D", scene.sprocketBody);
        Assert.True(sprocket.satchelLeft.gameObject.activeSelf);
        Assert.False(sprocket.leftArmNoSatchel.activeSelf);
        Assert.True(GameManager.timerEnabled);
        Assert.True(scene.hud.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Fade On"));
        // Once collected, the satchel hides its sprite and disables its trigger, so it cannot be
        // picked up twice.
        Assert.False(satchel.GetComponent<SpriteRenderer>().enabled);
        Assert.False(satchelTrigger.enabled);
        Assert.True(satchel.collectionSound.isPlaying);
        Assert.False(HudController.allowPause);
        // Pause stays off at pickup and comes back after about a second.
        EngineLoop.RunSeconds(1.1f);
        Assert.True(HudController.allowPause);
        // No script may have raised an exception at any point in the run.
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void theOperationsDeckCutsceneClosesTheElevatorAndMayAllowPause()
    {
        LevelController level = levelController();
        OpeningCinematic opening = cinematic(level, true);
        CommanderKeyOperationsDeckController commander = FabScene.add<CommanderKeyOperationsDeckController>("Commander Key", scene.root);
        commander.animator = commander.gameObject.AddComponent<Animator>();
        OperationsDeckTarget1 target1 = FabScene.add<OperationsDeckTarget1>("Cinematic Target 1", scene.root);
        target1.buttonPrompt = FabScene.prompt(scene.root);
        ElevatorController elevator = FabScene.add<ElevatorController>("Elevator", scene.root);
        elevator.doorAnimator = FabScene.add<Animator>("Elevator Door", elevator.gameObject);
        // The elevator's door animator is added before the scene starts, so its Close state can be
        // read later.
        FabScene.wire(elevator, elevator.gameObject, 2);
        OperationsDeckTarget2 target2 = FabScene.add<OperationsDeckTarget2>("Cinematic Target 2", scene.root);
        target2.elevator = elevator;
        scene.start();
        // At start the commander is already in his Operate state.
        Assert.True(commander.animator.GetCurrentAnimatorStateInfo(0).IsName("Operate"));

        // The prompt is shown first so that target 1's arrival can be seen to dismiss it.
        target1.buttonPrompt.appear();
        target1.SendMessage("OnReachedHandler");
        Assert.False(target1.buttonPrompt.promptUp);
        target2.SendMessage("OnReachedHandler");
        Assert.True(elevator.doorAnimator.GetCurrentAnimatorStateInfo(0).IsName("Close"));

        // With pause allowed the hand-over leaves pause on.
        opening.SendMessage("enablePlayerControl");
        Assert.True(inputOn);
        Assert.True(HudController.allowPause);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void cutsceneTextShowsTheNextLetterOnlyOnceTheLastHasSettled()
    {
        // The object is built without FabScene, so only the text, its animator and the reveal
        // controller are involved.
        GameObject go = new GameObject("Cutscene Text");
        TextMeshProUGUI text = go.AddComponent<TextMeshProUGUI>();
        Animator animator = go.AddComponent<Animator>();
        CutsceneTextController reveal = go.AddComponent<CutsceneTextController>();
        // The text is laid out only after Awake, as on a scene load.
        text.text = "Key!";
        // The text is set after AddComponent has already run Awake, and one frame lays it out.
        EngineLoop.Step(1);

        // The first letter shows and its animation starts; the clip moves it back into place.
        Assert.Equal(1, text.maxVisibleCharacters);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Text"));
        // A 5-unit upward offset keeps the letter away from rest. Three frames later only one
        // letter shows, and its first vertex sits at y = 5.
        reveal.translate = new Vector3(0f, 5f);
        EngineLoop.Step(3);
        Assert.Equal(1, text.maxVisibleCharacters);
        Assert.Equal(5f, text.mesh.vertices[0].y);
        // Back at a zero offset, the letter counts as settled, and within two frames a second
        // letter appears.
        reveal.translate = Vector3.zero;
        EngineLoop.Step(2);
        Assert.Equal(2, text.maxVisibleCharacters);

        // With the clip holding at rest each letter follows the last, and the text ends whole.
        EngineLoop.Step(10);
        Assert.Equal(4, text.maxVisibleCharacters);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
