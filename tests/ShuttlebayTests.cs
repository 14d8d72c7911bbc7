/*
 * Plays the shuttle bay sequence in hand-built scenes. The bay's fabricator sells a shuttle,
 * raises its lift, and prints the shuttle layer by layer with a nozzle moved by two screws; the
 * hero then boards and takes the shuttle controls. After that, the bay door, the space zones, a
 * blocker, ramps and the exploding zone each act on the shuttle. Each test builds its objects with
 * FabScene helpers and private-field setters, calls scene.start, then advances the engine loop by
 * seconds or frames. It checks positions, input layouts, saved statuses and the persistent record.
 * The constructor resets the fabricator tests' shared state before the scene is built.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using Xunit;

public class ShuttlebayTests : GameTest
{
    /// <summary>
    /// xUnit creates the class once per test, so each test gets a fresh scene.
    /// </summary>
    readonly FabScene scene;

    public ShuttlebayTests()
    {
        FabricatorTests.reset();
        scene = new FabScene();
    }

    /// <summary>
    /// True while any of player 0's controller maps is enabled; the tests read false as control
    /// taken away from the hero.
    /// </summary>
    static bool inputOn => Rewired.ReInput.players.GetPlayer(0).controllers.maps.AllMaps.Exists(m => m.enabled);

    /// <summary>
    /// Steps one frame at a time until done holds, trying at most seconds × 60 frames, so 30 s
    /// allows 1800 steps. It fails, naming the time limit, if the condition never comes true.
    /// </summary>
    static void runUntil(Func<bool> done, float seconds)
    {
        for (int i = 0; i < seconds * 60 && !done(); i++) EngineLoop.Step(1);
        Assert.True(done(), "not reached in " + seconds + " s");
    }

    /// <summary>The shuttle prefab that a shop entry prints: a door shuttle, or a ramp shuttle.</summary>
    static ShuttleObject shuttle(ShuttleClass shuttleClass, int price, bool withRamp = false)
    {
        // The prefab root is tagged Shuttle, the tag the door and the fixtures respond to, and
        // carries the rigidbody and colliders that the controller's private fields point at.
        GameObject go = FabScene.prefab(shuttleClass.ToString());
        go.tag = "Shuttle";
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<SubmarineTilt>();
        ShuttleController controller = go.AddComponent<ShuttleController>();
        set(controller, "bodyCollider", go.AddComponent<BoxCollider2D>());
        set(controller, "doorway", FabScene.add<BoxCollider2D>("Doorway", go));
        set(controller, "buttonPrompt", FabScene.prompt(go));
        set(controller, "door1", FabScene.add<SpriteRenderer>("Door 1", go).gameObject);
        set(controller, "door2", FabScene.add<SpriteRenderer>("Door 2", go).gameObject);
        // Only ramp shuttles get a ramp. Its physics start off and turn on once the shuttle is
        // printed, and it opens to 330 degrees.
        if (withRamp) {
            ShuttleRampController ramp = FabScene.add<ShuttleRampController>("Ramp", go);
            ramp.body = ramp.gameObject.AddComponent<Rigidbody2D>();
            ramp.body.simulated = false;
            ramp.gameObject.AddComponent<SpriteRenderer>();
            ramp.openRotationValue = 330f;
            set(controller, "ramp", ramp);
        }
        GameObject stripes = FabScene.child("Stripe Masks", go);
        // Two mask stripes 0.1 apart in height, each a trigger the nozzle can pick up.
        for (int i = 0; i < 2; i++) {
            ShuttleMaskStripController strip = FabScene.add<ShuttleMaskStripController>("Stripe " + i, stripes);
            strip.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
            strip.transform.localPosition = new Vector3(0f, i * 0.1f);
        }
        set(controller, "stripeMasks", stripes);
        GameObject lights = FabScene.child("Lights", go);
        FabScene.child("Light 1", lights);
        FabScene.child("Light 2", lights);
        set(controller, "lights", lights);
        FabScene.wire(controller, go, 1);
        // 4 × 44100 samples at 44100 Hz make the four-second start-up clip that the boarding test
        // waits on.
        controller.engineStartup = AudioClip.Create("Startup", 4 * 44100, 1, 44100, false);
        controller.speed = 10f;

        // The shop entry carries the prefab as its collectable object, and its price is subtracted
        // from the hero's widgets on purchase.
        ShuttleObject item = FabScene.doohickey<ShuttleObject>(DoohickeyType.Nothing, price);
        item.shuttleClass = shuttleClass;
        item.collectableObject = go;
        return item;
    }

    /// <summary>The bay's fabricator: its lift, its printer nozzle on two screws, its shop trigger.</summary>
    ShuttlebayFabricator bay(params ShuttleObject[] shuttles)
    {
        ShuttlebayFabricator fab = scene.fabricator<ShuttlebayFabricator>(6, 1, shuttles);
        GameObject go = fab.gameObject;

        ShuttlebayLiftController lift = FabScene.add<ShuttlebayLiftController>("Lift", go);
        lift.leftArm = FabScene.child("Left Arm", lift.gameObject);
        lift.rightArm = FabScene.child("Right Arm", lift.gameObject);
        lift.heightMarker = FabScene.child("Height Marker", lift.leftArm);
        // The height marker sits 4 units along the left arm, so with the arm at armExtendedAngle
        // the plate rises by 4 × sin(angle), the value the boarding test checks.
        lift.heightMarker.transform.localPosition = new Vector3(4f, 0f);
        lift.plate = FabScene.child("Plate", lift.gameObject);
        ShuttlebayLiftArmController arm = lift.leftArm.AddComponent<ShuttlebayLiftArmController>();
        arm.childrenArms = new List<GameObject> { FabScene.child("Scissor", lift.leftArm) };
        fab.liftPlate = lift.plate;
        set(fab, "shuttlebayLiftController", lift);

        GameObject gantry = FabScene.child("Gantry", go);
        // The gantry starts 4.5 to the left. The vertical screw moves it in 0.1 steps, and the
        // horizontal screw drives the nozzle head at 15 while printing and 30 while travelling.
        gantry.transform.localPosition = new Vector3(-4.5f, 2f);
        GameObject head = FabScene.child("Nozzle", gantry);
        head.AddComponent<ParticleSystem>();
        NozzleController nozzle = head.AddComponent<NozzleController>();
        nozzle.nozzleCollider = FabScene.child("Nozzle Collider", head);
        nozzle.nozzleCollider.tag = "Nozzle";
        nozzle.nozzleCollider.AddComponent<BoxCollider2D>().isTrigger = true;
        nozzle.printSound = head.AddComponent<AudioSource>();
        nozzle.printSound.clip = AudioClip.Create("Print", 44100, 1, 44100, false);
        nozzle.horizontalPrintingSpeed = 15f;
        nozzle.horizontalNonPrintingSpeed = 30f;
        nozzle.verticalSpeed = 3f;
        nozzle.horizontalScrew = FabScene.add<ShuttlebayFabricatorScrewController>("Horizontal Screw", go);
        nozzle.horizontalScrew.carriage = head.transform;
        nozzle.horizontalScrew.threadSound = nozzle.horizontalScrew.gameObject.AddComponent<AudioSource>();
        nozzle.verticalScrew = FabScene.add<ShuttlebayFabricatorScrewController>("Vertical Screw", go);
        nozzle.verticalScrew.carriage = gantry.transform;
        nozzle.verticalScrew.stepDistance = new Vector2(0f, 0.1f);
        nozzle.verticalScrew.threadSound = nozzle.verticalScrew.gameObject.AddComponent<AudioSource>();
        set(fab, "nozzle", nozzle);

        ProCamera2DTriggerInfluenceExtended shopTrigger = FabScene.add<ProCamera2DTriggerInfluenceExtended>("Shop Camera Influence", go);
        shopTrigger.FocusPoint = FabScene.child("Shop Focus", go).transform;
        set(fab, "shopTrigger", shopTrigger);
        set(fab, "cameraTarget", FabScene.child("Camera Target", go));
        set(fab, "cameraTargetDuringPrinting", FabScene.child("Camera Target During Printing", go));
        set(fab, "cameraTargetWhilePrinting", FabScene.child("Focus While Printing", go).transform);
        // The hero is parked here during printing, at local x -8, which the purchase test checks.
        Transform sprocketSpot = FabScene.child("Sprocket During Printing", go).transform;
        sprocketSpot.localPosition = new Vector3(-8f, 0f);
        set(fab, "locationForSprocketDuringPrinting", sprocketSpot);
        set(fab, "invisibleWalls", FabScene.child("Invisible Walls", go));
        // The wreck starts hidden; a reload shows it when the shuttle was already flown or
        // destroyed.
        GameObject wreck = FabScene.child("Exploded Shuttle Barrels", go);
        wreck.SetActive(false);
        set(fab, "explodedShuttleBarrels", wreck);
        return fab;
    }

    /// <summary>The bay door that opens onto space as the shuttle comes.</summary>
    ShuttlebayDoorController bayDoor()
    {
        // The door is saved by GUID and opened through its animator's Open flag. The decompression
        // magnitude curve rises from 0 at time 0 to 8 at 5 s.
        GameObject go = FabScene.child("Shuttlebay Door", scene.root);
        go.AddComponent<GuidComponent>().serializedGuid = "5a000000-0000-0000-0000-000000000001";
        go.AddComponent<Animator>();
        ShuttlebayDoorController door = go.AddComponent<ShuttlebayDoorController>();
        set(door, "decompressionZoneForward", FabScene.add<AreaEffector2D>("Forward", go));
        set(door, "decompressionZoneReverse", FabScene.add<AreaEffector2D>("Reverse", go));
        set(door, "decompressionMagitudeOverTime", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(5f, 8f)));
        set(door, "cinematic", FabScene.add<ProCamera2DCinematics>("Door Cinematic", go));
        door.hud = scene.hud;
        FabScene.wire(door, go, 1);
        return door;
    }

    [Fact]
    public void aPrintedShuttleIsBoardedAndFlownOutOfTheBay()
    {
        // Node costs 40 and Britzka 20, with 30 widgets on hand. Britzka is the one picked,
        // leaving 30 − 20 = 10.
        ShuttlebayFabricator fab = bay(shuttle(ShuttleClass.Node, 40), shuttle(ShuttleClass.Britzka, 20));
        ShuttlebayLiftController lift = get<ShuttlebayLiftController>(fab, "shuttlebayLiftController");
        NozzleController nozzle = get<NozzleController>(fab, "nozzle");
        ShuttlebayDoorController door = bayDoor();
        scene.start();
        GameManager.currentGameData.widgets = 30;
        float plateDown = lift.plate.transform.position.y;

        // Walking in takes control away while the lift rises, then the shop opens.
        FabScene.touch(fab.shopZone, "OnTriggerEnter2D", scene.sprocketBody);
        // Entering takes control away at once. After 5.2 s the lift is up and the menu layout is
        // active.
        Assert.False(inputOn);
        EngineLoop.RunSeconds(5.2f);
        Assert.True(lift.liftRaised);
        Assert.Equal(plateDown + 4f * Mathf.Sin(lift.armExtendedAngle * Mathf.Deg2Rad), lift.plate.transform.position.y, 3);
        Assert.Equal(WidgetSatchelInputLayout.Joystick.MENU, ControllerManager.currentInputLayout);
        EngineLoop.RunSeconds(0.6f);
        // Child 1 of the left arm is the scissor, which turns through twice the extended angle in
        // the opposite direction.
        Assert.Equal(-2f * lift.armExtendedAngle, Mathf.DeltaAngle(0f, lift.leftArm.transform.GetChild(1).localEulerAngles.z), 2);
        FabScene.press(WidgetSatchelAction.SELECT_HORIZONTAL, -1f);
        FabScene.press(WidgetSatchelAction.CONFIRM);
        // Confirming the purchase moves the shop camera's focus to the printing target.
        Assert.Same(get<Transform>(fab, "cameraTargetWhilePrinting"), get<ProCamera2DTriggerInfluenceExtended>(fab, "shopTrigger").FocusPoint);

        // The shuttle is printed on the plate; it counts as fabricated in every save slot.
        EngineLoop.RunSeconds(6f);
        // Printing records the shuttle in the fabricator status, as the slot's escape shuttle, and
        // in the persistent fabricated list. It also parks the hero behind raised invisible walls.
        Assert.Equal(ShuttleClass.Britzka, fab.status.printedShuttle);
        Assert.Equal(ShuttleClass.Britzka, GameManager.currentGameData.shuttleEscapedOn);
        Assert.Equal(new List<ShuttleClass> { ShuttleClass.Britzka }, SaveOperations.persistentGameData.shuttlesFabricated);
        Assert.Equal(10, GameManager.currentGameData.widgets);
        Assert.Equal(new Vector3(-8f, 0f), scene.sprocket.transform.localPosition);
        Assert.True(get<GameObject>(fab, "invisibleWalls").activeSelf);
        ShuttleController craft = lift.plate.GetComponentInChildren<ShuttleController>();
        Collider2D shuttleBody = craft.GetComponent<Collider2D>();
        Collider2D nozzleBody = nozzle.nozzleCollider.GetComponent<Collider2D>();

        // The nozzle sweeps a layer each way while it meets the shuttle, and stops after a clean pass.
        List<float> passStarts = new List<float>();
        // For each of three layers: wait until the nozzle is live and has not touched the shuttle
        // this pass, record where the pass began, then touch the shuttle for half a second so the
        // pass counts as a hit.
        for (int layer = 0; layer < 3; layer++) {
            runUntil(() => nozzle.nozzleCollider.activeSelf && !nozzle.hitShuttleOnThisPass, 30f);
            passStarts.Add(nozzle.transform.localPosition.x);
            FabScene.touch(craft, "OnTriggerEnter2D", nozzleBody);
            EngineLoop.RunSeconds(0.5f);
            FabScene.touch(craft, "OnTriggerExit2D", nozzleBody);
        }
        // Each layer's mask stripe rides the nozzle, keeping its height, until the pass ends.
        ShuttleMaskStripController stripe = craft.GetComponentInChildren<ShuttleMaskStripController>();
        Transform stripes = stripe.transform.parent;
        float stripeY = stripe.transform.position.y;
        // A stripe touched by the nozzle is parented to the nozzle collider and keeps its world
        // height. When the pass ends, it returns under its own parent with its collider off and
        // its local x reset to 0.
        FabScene.touch(stripe, "OnTriggerEnter2D", nozzleBody);
        Assert.Same(stripe, nozzle.currentMaskStripe);
        EngineLoop.Step(2);
        Assert.Same(nozzle.nozzleCollider.transform, stripe.transform.parent);
        Assert.Equal(stripeY, stripe.transform.position.y, 3);
        runUntil(() => stripe.transform.parent == stripes, 10f);
        Assert.False(stripe.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(0f, stripe.transform.localPosition.x);
        // The recorded starts alternate: the first and third match, and the second lies at 0, 4.5
        // away from the first.
        Assert.Equal(passStarts[0], passStarts[2], 3);
        Assert.Equal(4.5f, Math.Abs(passStarts[1] - passStarts[0]), 3);
        Assert.Equal(0f, passStarts[1], 3);
        // With no further touch the pass is clean and printing finishes: the doorway opens, the
        // masks hide, the walls drop and the mischief score reaches 1000.
        runUntil(() => craft.printed, 30f);
        Assert.True(get<BoxCollider2D>(craft, "doorway").enabled);
        Assert.False(get<GameObject>(craft, "stripeMasks").activeSelf);
        Assert.False(get<GameObject>(fab, "invisibleWalls").activeSelf);
        Assert.Equal(1000, GameManager.currentGameData.mischiefScore);

        // Boarding by the button: the lift lowers the shuttle, and its engine hands over the shuttle controls.
        FabScene.touch(craft, "OnTriggerEnter2D", scene.sprocketBody);
        // Walking up raises the prompt, and Swat boards. The hero is then disabled and input stays
        // off until the shuttle layout arrives.
        Assert.True(get<DiageticButtonPromptController>(craft, "buttonPrompt").promptUp);
        FabScene.press(WidgetSatchelAction.SWAT);
        EngineLoop.RunSeconds(2f);
        Assert.False(scene.sprocket.enabled);
        Assert.False(inputOn);
        runUntil(() => ControllerManager.currentInputLayout == WidgetSatchelInputLayout.Joystick.SHUTTLE, 10f);
        // By then the lift is fully down, the hero rides at the pilot transform, and the shuttle
        // body is dynamic.
        Assert.Equal(0f, lift.liftHeight);
        Assert.Same(get<Transform>(craft, "sprocketPilotTransform"), scene.sprocket.transform.parent);
        Assert.Equal(RigidbodyType2D.Dynamic, craft.GetComponent<Rigidbody2D>().bodyType);
        // The engine's loop follows its four-second start-up clip.
        Assert.False(craft.engineSound.isPlaying);
        // The engine is silent at first and within 2 s is playing the loop clip.
        runUntil(() => craft.engineSound.isPlaying, 2f);
        Assert.Same(craft.engineLoop, craft.engineSound.clip);
        // Holding full right and up for 11 frames must give a velocity that climbs more steeply
        // than it moves sideways.
        Rewired.ReInput.players.GetPlayer(0).SetAxis(WidgetSatchelAction.SHUTTLE_HORIZONTAL, 1f);
        Rewired.ReInput.players.GetPlayer(0).SetAxis(WidgetSatchelAction.SHUTTLE_VERTICAL, 1f);
        EngineLoop.Step(11);
        Vector2 velocity = craft.GetComponent<Rigidbody2D>().velocity;
        Assert.True(velocity.x > 0f && velocity.y > velocity.x);

        // The bay door opens for the shuttle; its cinematic hides the HUD and holds the controls meanwhile.
        FabScene.touch(door, "OnTriggerEnter2D", shuttleBody);
        Assert.True(door.GetComponent<Animator>().GetBool("Open"));
        Assert.True(get<ProCamera2DCinematics>(door, "cinematic").IsPlaying);
        door.SendMessage("disableShuttleControls");
        Assert.True(scene.hud.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Fade Off"));
        // While controls are disabled the velocity must stay the same for 7.5 s, by which time the
        // door is open and the score has reached 2000.
        EngineLoop.Step(1);
        velocity = craft.GetComponent<Rigidbody2D>().velocity;
        EngineLoop.RunSeconds(7.5f);
        Assert.Equal(velocity, craft.GetComponent<Rigidbody2D>().velocity);
        Assert.True(door.status.doorIsOpen);
        Assert.Equal(2000, GameManager.currentGameData.mischiefScore);
        // Re-enabling controls with the stick still held speeds the shuttle up within 3 frames.
        door.SendMessage("enableShuttleControls");
        EngineLoop.Step(3);
        Assert.True(craft.GetComponent<Rigidbody2D>().velocity.x > velocity.x);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void theBayDoorLeavesPauseAndScoreAloneForOthersAndAfterAnEarlyExit()
    {
        ShuttlebayDoorController door = bayDoor();
        Collider2D craft = FabScene.add<BoxCollider2D>("Craft", scene.root);
        craft.tag = "Shuttle";
        scene.start();
        // The hero touching the door leaves the score display shown.
        FabScene.touch(door, "OnTriggerEnter2D", scene.sprocketBody);
        Assert.False(MischiefScoreDisplay.suppressDisplay);
        // A shuttle that leaves after 1 s, before the door has opened, must 7 s later leave
        // pausing allowed, the score display on, and the door shut.
        FabScene.touch(door, "OnTriggerEnter2D", craft);
        EngineLoop.RunSeconds(1f);
        FabScene.touch(door, "OnTriggerExit2D", craft);
        EngineLoop.RunSeconds(7f);
        Assert.True(HudController.allowPause && !MischiefScoreDisplay.suppressDisplay);
        Assert.False(door.status.doorIsOpen);
    }

    [Fact]
    public void theBayRestoresItsPrintedShuttleOrItsWreckOnReload()
    {
        // The first status belongs to the bay that restores an Extractor: bought, not yet
        // collected. The second belongs to the wrecked bay and is collected as well.
        // abandonedShuttle is set so the reload can be seen clearing it.
        GameManager.currentGameData.levelObjectsStatus[new Guid("00000000-0000-0000-0000-0000000f0061")] =
            new Status(SavableGameObjectType.FABRICATOR) { successfulPurchaseMade = true, printedShuttle = ShuttleClass.Extractor };
        GameManager.currentGameData.levelObjectsStatus[new Guid("00000000-0000-0000-0000-0000000f0062")] =
            new Status(SavableGameObjectType.FABRICATOR) { successfulPurchaseMade = true, printedShuttle = ShuttleClass.Node, doohickeyCollected = true };
        GameManager.currentGameData.abandonedShuttle = true;
        ShuttlebayFabricator waiting = bay(shuttle(ShuttleClass.Node, 10), shuttle(ShuttleClass.Extractor, 20));
        ShuttlebayFabricator wrecked = scene.fabricator<ShuttlebayFabricator>(6, 2);
        // The second bay reuses the first bay's nozzle, lift, shop trigger and walls by copying
        // the private references, so only its wreck is its own.
        foreach (string part in new[] { "nozzle", "shuttlebayLiftController", "shopTrigger", "invisibleWalls" }) set(wrecked, part, get<object>(waiting, part));
        GameObject wreck = FabScene.child("Wreck", wrecked.gameObject);
        wreck.SetActive(false);
        set(wrecked, "explodedShuttleBarrels", wreck);
        scene.start();

        // The shuttle bought but never flown waits on the raised lift, printed, and is again the one to escape on.
        ShuttlebayLiftController lift = get<ShuttlebayLiftController>(waiting, "shuttlebayLiftController");
        ShuttleController craft = lift.plate.GetComponentInChildren<ShuttleController>();
        // The restored shuttle is an instance of the Extractor prefab, named with Unity's (Clone)
        // suffix, sitting on a lift at full height 1.
        Assert.Equal("Extractor(Clone)", craft.name);
        Assert.Equal(1f, lift.liftHeight);
        Assert.Equal(ShuttleClass.Extractor, GameManager.currentGameData.shuttleEscapedOn);
        Assert.False(GameManager.currentGameData.abandonedShuttle);
        // Both bays move their shop zone to local y 8000 once a purchase is on record.
        Assert.Equal(8000f, waiting.shopZone.transform.localPosition.y);
        // The restored shuttle is marked printed within 0.6 s, and restoring adds nothing to the
        // persistent fabricated list.
        Assert.False(craft.printed);
        EngineLoop.RunSeconds(0.6f);
        Assert.True(craft.printed);
        Assert.Empty(SaveOperations.persistentGameData.shuttlesFabricated);

        // A shuttle already flown or blown up leaves only its wreck.
        Assert.True(wreck.activeSelf);
        Assert.Equal(8000f, wrecked.shopZone.transform.localPosition.y);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void aRampShuttleBoardsOnContactAndBlowsUpInTheExplodingZone()
    {
        // A bought Landau that is not yet collected, so start places it printed on the lift and
        // its ramp's physics turn on within 0.6 s.
        GameManager.currentGameData.levelObjectsStatus[new Guid("00000000-0000-0000-0000-0000000f0061")] =
            new Status(SavableGameObjectType.FABRICATOR) { successfulPurchaseMade = true, printedShuttle = ShuttleClass.Landau };
        ShuttlebayFabricator fab = bay(shuttle(ShuttleClass.Landau, 30, withRamp: true));
        ExplodingShuttleZoneController zone = FabScene.add<ExplodingShuttleZoneController>("Exploding Zone", scene.root);
        set(zone, "sprocket", scene.sprocket.gameObject);
        GameObject recover = FabScene.child("Recover", scene.root);
        recover.transform.position = new Vector3(30f, 2f);
        set(zone, "sprocketRecoverPosition", recover);
        GameObject barrels = FabScene.child("Barrels", scene.root);
        barrels.SetActive(false);
        set(zone, "barrels", barrels);
        set(zone, "fabricator", fab);
        scene.start();
        EngineLoop.RunSeconds(0.6f);
        ShuttleController craft = get<ShuttlebayLiftController>(fab, "shuttlebayLiftController").plate.GetComponentInChildren<ShuttleController>();
        ShuttleRampController ramp = get<ShuttleRampController>(craft, "ramp");
        Assert.True(ramp.body.simulated);

        // Touching a ramp shuttle boards it at once: control goes, the ramp shuts.
        FabScene.touch(craft, "OnTriggerEnter2D", scene.sprocketBody);
        Assert.Same(get<Transform>(craft, "sprocketEnterTransform"), scene.sprocket.transform.parent);
        Assert.False(scene.sprocket.enabled);
        Assert.False(inputOn);
        Assert.False(ramp.body.simulated);
        Assert.False(get<BoxCollider2D>(craft, "doorway").enabled);

        // The exploding zone puts the hero back on his feet and destroys the shuttle; every slot counts it.
        FabScene.touch(zone, "OnTriggerEnter2D", craft.GetComponent<Collider2D>());
        // The zone unparents the hero, moves him to the recover point at (30, 2), and re-enables
        // him with input and the default layout. It also shows the barrels, marks the bay's
        // doohickey collected, and records Landau as destroyed.
        Assert.Null(scene.sprocket.transform.parent);
        Assert.Equal(new Vector3(30f, 2f), scene.sprocket.transform.position);
        Assert.True(scene.sprocket.enabled);
        Assert.True(inputOn);
        Assert.Equal(WidgetSatchelInputLayout.Joystick.DEFAULT, ControllerManager.currentInputLayout);
        Assert.True(barrels.activeSelf);
        Assert.True(fab.status.doohickeyCollected);
        Assert.Equal(new List<ShuttleClass> { ShuttleClass.Landau }, SaveOperations.persistentGameData.shuttlesDestroyed);
        EngineLoop.RunSeconds(0.6f);
        // Unity's overloaded == reports a destroyed object as null, so this check confirms the
        // shuttle was destroyed within 0.6 s; Assert.Null on the reference would not.
        Assert.True(craft == null);
        scene.sprocket.transform.position = Vector3.zero;
        // The hero touching the zone again is sent back to the recover point.
        FabScene.touch(zone, "OnTriggerEnter2D", scene.sprocketBody);
        Assert.Equal(new Vector3(30f, 2f), scene.sprocket.transform.position);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void theBayFixturesAnswerTheShuttle()
    {
        // A shuttle instantiated straight from the prefab, with no fabricator involved.
        ShuttleController craft = UnityEngine.Object.Instantiate(shuttle(ShuttleClass.Boatswain, 10).collectableObject, scene.root.transform).GetComponent<ShuttleController>();
        Collider2D craftBody = craft.GetComponent<Collider2D>();
        Rigidbody2D craftPhysics = craft.GetComponent<Rigidbody2D>();
        BoxCollider2D blocker = FabScene.add<ShuttleBlocker>("Blocker", scene.root).gameObject.AddComponent<BoxCollider2D>();
        blocker.isTrigger = true;
        OuterSpaceController space = FabScene.add<OuterSpaceController>("Outer Space", scene.root);
        OuterSpacePlayerMoverController mover = FabScene.add<OuterSpacePlayerMoverController>("Space Mover", scene.root);
        mover.area = mover.gameObject.AddComponent<AreaEffector2D>();
        ShuttlebayBarrelController barrels = FabScene.add<ShuttlebayBarrelController>("Barrels", scene.root);
        barrels.barrels = new List<Rigidbody2D> { FabScene.add<Rigidbody2D>("Barrel", barrels.gameObject) };
        barrels.barrels[0].simulated = false;
        ShuttleRampController ramp = FabScene.add<ShuttleRampController>("Loose Ramp", scene.root);
        ramp.body = ramp.gameObject.AddComponent<Rigidbody2D>();
        ramp.openRotationValue = 330f;
        scene.start();
        // Barrel physics, off when built, is on once the scene starts.
        Assert.True(barrels.barrels[0].simulated);

        // The blocker turns solid for the shuttle only, and soft again as it leaves.
        FabScene.touch(blocker, "OnTriggerEnter2D", scene.sprocketBody);
        Assert.True(blocker.isTrigger);
        FabScene.touch(blocker, "OnTriggerEnter2D", craftBody);
        Assert.False(blocker.isTrigger);
        blocker.SendMessage("OnCollisionExit2D", new Collision2D(craftBody, blocker));
        Assert.True(blocker.isTrigger);

        // Space takes gravity away and gives it back; the mover pushes by the shuttle's speed.
        FabScene.touch(space, "OnTriggerEnter2D", craftBody);
        Assert.Equal(0f, craftPhysics.gravityScale);
        FabScene.touch(space, "OnTriggerExit2D", craftBody);
        Assert.Equal(1f, craftPhysics.gravityScale);
        FabScene.touch(mover, "OnTriggerEnter2D", craftBody);
        Assert.Equal(0f, craftPhysics.gravityScale);
        // For a shuttle with speed 10, the mover's force is expected to be 25, and it zeroes
        // gravity as space does.
        Assert.Equal(25f, mover.area.forceMagnitude);

        // A ramp the hero lands on swings open and holds.
        ramp.SendMessage("OnCollisionEnter2D", new Collision2D(scene.sprocketBody, ramp.GetComponent<Collider2D>()));
        Assert.Equal(330f, ramp.transform.localEulerAngles.z, 3);
        Assert.Equal(RigidbodyType2D.Static, ramp.body.bodyType);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
