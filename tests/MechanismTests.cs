/*
 * Tests of level mechanisms: levers, doors, lifts, pressure sensors, pillars, belts, consoles,
 * blocks and activation zones. MechanismScene builds each device under an inactive "Level" root,
 * giving every savable device a guid and a default status. Its wake method runs the scene build
 * step as an editor step, activates the root and steps one frame. The tests then stand in for
 * physics and animation by sending trigger, collision and animation-event messages by name. They
 * assert on animator states, on counters in the current game data and on statuses saved by guid.
 * Static game state is reset before and after each test, so tests do not depend on their order.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Builds the level objects that the mechanism tests share. Each scene is built under an inactive
/// root, preprocessed as the scene build step would, then woken.
/// </summary>
public abstract class MechanismScene : GameTest
{
    /// <summary>
    /// Root of the scene being built; newScene replaces it, and child parents new objects to it by
    /// default.
    /// </summary>
    protected GameObject level;

    /// <summary>
    /// Statics are reset before the bundles load, and the names listed for SpecialGeometry.png are
    /// the sprite names the lift and sensor tests later read back from sprite.name.
    /// </summary>
    protected MechanismScene()
    {
        resetStatics();
        WidgetSatchelUtilities.loadAssetBundles();
        AssetBundle.SubSpriteNames["SpecialGeometry.png"] = new List<string> {
            "LiftPanelStatus VERTICAL ON", "LiftPanelStatus VERTICAL OFF", "LiftPanelStatus HORIZONTAL ON", "LiftPanelStatus HORIZONTAL OFF",
            "TrapdoorPanelStatus OFF", "SensorBase0 ON", "SensorBase0 OFF",
        };
        newScene();
    }

    /// <summary>
    /// Statics are reset again after the base disposal, so the next test starts from the same
    /// values whichever test ran before.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
        resetStatics();
    }

    /// <summary>
    /// Restores each static this suite changes: satchel weight, jump heights, frame rate, 2D
    /// physics job options, and the most recently entered block that the block tests assert on.
    /// </summary>
    static void resetStatics()
    {
        GameManager.satchelWeight = SatchelWeight.EMPTY;
        PlayerController.JumpHeights = null;
        Application.targetFrameRate = -1;
        Physics2D.jobOptions = new PhysicsJobOptions2D { useConsistencySorting = true };
        BlockController.mostRecentlyEnteredBlock = null;
    }

    /// <summary>The inactive root that the next scene is built under.</summary>
    protected void newScene()
    {
        level = new GameObject("Level");
        level.SetActive(false);
    }

    /// <summary>
    /// With no parent given the object goes under the current level root, so it stays asleep until
    /// wake activates the root.
    /// </summary>
    protected GameObject child(string name, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = (parent ?? level).transform;
        return go;
    }

    /// <summary>
    /// A savable device as the scene holds it: its guid (from its first eight hex digits), and the
    /// status that Unity serialises inline (a default Status, never null, until Start replaces it).
    /// </summary>
    protected static T savable<T>(GameObject go, string guid) where T : SavableGameObject
    {
        // The eight digits are padded to a full 8-4-4-4-12 guid, so "0d000001" becomes
        // "0d000001-0000-0000-0000-000000000000"; a rebuilt scene reuses the same digits so saved
        // statuses match again.
        go.AddComponent<GuidComponent>().serializedGuid = guid + "-0000-0000-0000-000000000000";
        T savable = go.AddComponent<T>();
        savable.status = new Status(SavableGameObjectType.NULL);
        return savable;
    }

    /// <summary>
    /// The scene build step, then the scene wakes and runs its first frame. The build step runs in
    /// the editor, where the scene's objects are active and none has woken, and the preprocess
    /// handlers look up their active children; so the root counts as active for that step only,
    /// without waking anything.
    /// </summary>
    protected void wake()
    {
        inEditor(WidgetSatchelScenePreprocessor.preprocessScene);
        level.SetActive(true);
        EngineLoop.Step();
    }

    /// <summary>Runs an editor step on the built scene, seen as authored (active) and not woken.</summary>
    protected void inEditor(System.Action step)
    {
        EngineLoop.InEditor(level, step);
    }

    /// <summary>
    /// The handlers are called by message with the given collider, so no physics overlap is needed;
    /// the collider's tag and position are what the handler sees.
    /// </summary>
    protected static void enter(GameObject receiver, Collider2D other) { receiver.SendMessage("OnTriggerEnter2D", other); }
    protected static void stay(GameObject receiver, Collider2D other) { receiver.SendMessage("OnTriggerStay2D", other); }
    protected static void exit(GameObject receiver, Collider2D other) { receiver.SendMessage("OnTriggerExit2D", other); }

    /// <summary>A collider standing for something that touches a mechanism (the hero, a wrench swing, a bot).</summary>
    protected static Collider2D toucher(string tag, Vector2 position)
    {
        GameObject go = new GameObject(tag);
        // The object is made outside the level root and is active at once; its tag tells the
        // mechanism what touched it, and its position which side it came from.
        go.tag = tag;
        go.transform.position = position;
        return go.AddComponent<BoxCollider2D>();
    }

    /// <summary>
    /// A trigger box collider plus the relay component; used for lever sides, block zones and the
    /// pillar platform.
    /// </summary>
    protected static TriggerController trigger(GameObject go)
    {
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        return go.AddComponent<TriggerController>();
    }

    /// <summary>
    /// A door with its own animator, whose states the tests read as Closed, Opening, Open and
    /// Closing.
    /// </summary>
    protected DoorController door(string name, string guid)
    {
        GameObject go = child(name);
        DoorController door = savable<DoorController>(go, guid);
        door.animator = go.AddComponent<Animator>();
        return door;
    }

    /// <summary>
    /// A lever with left, right and bot triggers as children, no linked levers, and the given
    /// devices in its non-public controlled list, which a throw drives.
    /// </summary>
    protected SwitchController lever(string name, string guid, params ConsoleControllable[] controlled)
    {
        GameObject go = child(name);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Animator>();
        SwitchController lever = savable<SwitchController>(go, guid);
        lever.leftTrigger = trigger(child("Left Trigger", go));
        lever.rightTrigger = trigger(child("Right Trigger", go));
        lever.botTrigger = trigger(child("Bot Trigger", go));
        lever.pullbar = child("Pullbar", go);
        lever.pullbar.AddComponent<SpriteRenderer>();
        lever.otherSwitches = new List<SwitchController>();
        set(lever, "controlledObjects", new List<ConsoleControllable>(controlled));
        return lever;
    }

    /// <summary>
    /// The kinematic body holds the lift's position, which the block and checkpoint tests compare;
    /// the move curve is left empty.
    /// </summary>
    protected LiftController lift(string name, string guid, GameObject parent = null)
    {
        GameObject go = child(name, parent);
        LiftController lift = savable<LiftController>(go, guid);
        lift.body = go.AddComponent<Rigidbody2D>();
        lift.body.bodyType = RigidbodyType2D.Kinematic;
        lift.liftCollider = go.AddComponent<BoxCollider2D>();
        lift.animator = go.AddComponent<Animator>();
        lift.moveCurve = new AnimationCurve();
        lift.panelStatus = child("Panel Status", go).AddComponent<SpriteRenderer>();
        lift.panelBase = child("Panel Base", go).AddComponent<SpriteRenderer>();
        lift.sensorPlate = child("Sensor Plate", go).AddComponent<BoxCollider2D>();
        return lift;
    }

    /// <summary>
    /// The hero as a mechanism meets it: its tagged body and PlayerController. Its own start-up
    /// belongs to the hero's job, so the object stays asleep.
    /// </summary>
    protected static PlayerController hero(Vector2 position)
    {
        GameObject go = new GameObject("Sprocket");
        // Staying inactive means wake never starts this PlayerController.
        go.SetActive(false);
        go.tag = "Player";
        go.transform.position = position;
        go.AddComponent<BoxCollider2D>();
        return go.AddComponent<PlayerController>();
    }

    protected SensorController sensor(string name, string guid, params ConsoleControllable[] controlled)
    {
        GameObject go = child(name);
        SensorController sensor = savable<SensorController>(go, guid);
        sensor.body = go.AddComponent<Rigidbody2D>();
        sensor.body.bodyType = RigidbodyType2D.Kinematic;
        sensor.plate = child("Plate", go);
        // Raised, the plate sits at 0.09; the sensor test expects 0.09 under too little weight and
        // 0 when pressed.
        sensor.plate.transform.localPosition = new Vector3(0f, 0.09f, 0f);
        sensor.plate.AddComponent<SpriteRenderer>();
        sensor.plateBody = sensor.plate.AddComponent<Rigidbody2D>();
        sensor.plateBody.bodyType = RigidbodyType2D.Kinematic;
        sensor.baseSprite = child("Base", go).AddComponent<SpriteRenderer>();
        sensor.sign = child("Sign", go).AddComponent<SpriteRenderer>();
        sensor.tile = child("Tile", go).AddComponent<SpriteRenderer>();
        // The sensor's own trigger collider receives the hero's enter, stay and exit messages.
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        set(sensor, "controlledObjects", new List<ConsoleControllable>(controlled));
        return sensor;
    }

    protected PillarController pillar(string name, string guid)
    {
        GameObject go = child(name);
        PillarController pillar = savable<PillarController>(go, guid);
        pillar.animator = go.AddComponent<Animator>();
        pillar.platform = child("Platform", go);
        // The platform gets a trigger collider and relay of its own.
        trigger(pillar.platform);
        pillar.platformSprite = child("Platform Sprite", go).AddComponent<SpriteRenderer>();
        pillar.junkPusher = child("Junk Pusher", go);
        // The junk pusher starts inactive.
        pillar.junkPusher.SetActive(false);
        pillar.pillarLowerSound = go.AddComponent<AudioSource>();
        pillar.pillarRaiseSound = go.AddComponent<AudioSource>();
        return pillar;
    }

    /// <summary>
    /// The belt test checks this running light's active state, and reads the belt's speed setting
    /// from the speed of this Animator.
    /// </summary>
    protected BeltController belt(string name, string guid)
    {
        GameObject go = child(name);
        go.AddComponent<BoxCollider2D>();
        BeltController belt = savable<BeltController>(go, guid);
        GameObject light = child("Running Light", go);
        light.AddComponent<Animator>();
        light.AddComponent<BeltRunningLightController>();
        return belt;
    }

    /// <summary>
    /// Builds a collision between the toucher and the receiver's own collider and sends it under
    /// the given message name, for handlers that take a Collision2D.
    /// </summary>
    protected static void touch(string message, Component receiver, Collider2D other)
    {
        receiver.gameObject.SendMessage(message, new Collision2D(other, receiver.GetComponent<Collider2D>()));
    }

    /// <summary>
    /// Checks the current state of animator layer 0 by name, with the state name as the failure
    /// message.
    /// </summary>
    protected static void playing(Animator animator, string state)
    {
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName(state), state);
    }
}

/// <summary>
/// Each test builds devices, calls wake, drives them by message and time, and checks the result;
/// most also assert that no step raised an exception.
/// </summary>
public class MechanismTests : MechanismScene
{
    // The hero entering a block wakes what it holds, and leaving puts it back to sleep
    [Fact]
    public void enteringABlockWakesItsMechanismsJunkAndPeepholes()
    {
        GameObject block = child("Block A");
        BlockController blockController = block.AddComponent<BlockController>();
        blockController.blockActivationTrigger = trigger(child("Activation Zone", block));
        // The lift sits inside the block and moves right, so any movement shows as a larger x.
        LiftController lift = this.lift("Lift", "11000001", block);
        lift.liftDirection = LiftDirection.RIGHT;
        GameObject crate = child("Crate", block);
        JunkController junk = savable<JunkController>(crate, "1c000001");
        junk.ignoreRangeCheck = true;
        junk.body = crate.AddComponent<Rigidbody2D>();
        GameObject peephole = child("Peephole", block);
        peephole.AddComponent<HideGeometry>();
        SpriteRenderer cover = child("Cover", peephole).AddComponent<SpriteRenderer>();
        wake();
        Vector2 start = lift.body.position;
        // Half a second with no hero: waking alone leaves the block's contents asleep.
        run(0.5f);
        Assert.False(lift.enabled);
        Assert.Equal(start, lift.body.position);
        Assert.False(junk.body.simulated);
        Assert.True(cover.enabled);

        Collider2D sprocket = hero(new Vector2(0f, 1f)).GetComponent<Collider2D>();
        // The hero's entry reaches the block through its activation zone; the block records its
        // name and wakes its contents, and after half a second the lift has moved more than 0.05
        // to the right.
        enter(blockController.blockActivationTrigger.gameObject, sprocket);
        Assert.Equal("Block A", BlockController.mostRecentlyEnteredBlock);
        run(0.5f);
        Assert.True(lift.body.position.x > start.x + 0.05f);
        Assert.True(junk.body.simulated);
        Assert.False(cover.enabled);

        // Leaving freezes the lift where it stands rather than returning it, so its position is
        // compared with where it was when the hero left.
        exit(blockController.blockActivationTrigger.gameObject, sprocket);
        Vector2 stopped = lift.body.position;
        run(0.5f);
        Assert.Equal(stopped, lift.body.position);
        Assert.False(junk.body.simulated);
        Assert.True(cover.enabled);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // A wrench swing flips a lever, and its end event toggles the door it drives
    [Fact]
    public void wrenchedLeverOpensItsDoorAndTheStateIsSavedAtTheCheckpoint()
    {
        DoorController door = this.door("Door", "0d000001");
        // The door is the lever's only controlled device.
        SwitchController lever = this.lever("Switch", "5a000001", door);
        wake();
        Animator leverAnimator = lever.GetComponent<Animator>();
        // A new lever rests in Left with only its left trigger active, so it can only be struck
        // from that side.
        playing(leverAnimator, "Left");
        playing(door.animator, "Closed");
        Assert.True(lever.leftTrigger.gameObject.activeSelf);
        Assert.False(lever.rightTrigger.gameObject.activeSelf);

        // A wrench swing from x -1 hits the left trigger: the lever starts moving and the hero's
        // toggle is counted at once, before the move ends.
        enter(lever.leftTrigger.gameObject, toucher("Wrench Swing", new Vector2(-1f, 0f)));
        playing(leverAnimator, "to Right");
        Assert.Equal(1, GameManager.currentGameData.mechanismsToggled);

        // switchedRight stands for the animation's end event; only then does the door start
        // opening and the triggers swap sides.
        lever.gameObject.SendMessage("switchedRight");
        playing(door.animator, "Opening");
        Assert.Equal(Direction.RIGHT, lever.status.currentDirection);
        Assert.True(lever.rightTrigger.gameObject.activeSelf);
        Assert.False(lever.leftTrigger.gameObject.activeSelf);

        // The checkpoint stores each device's status in the game data under its guid: the door is
        // saved as open and of type DOOR, and the lever as facing right.
        SaveOperations.checkpointReached(GameManager.currentGameData, EnterPointType.CHECKPOINT_1);
        Status saved = GameManager.currentGameData.levelObjectsStatus[door.guid];
        Assert.True(saved.doorIsOpen);
        Assert.Equal(SavableGameObjectType.DOOR, saved.objectType);
        Assert.Equal(Direction.RIGHT, GameManager.currentGameData.levelObjectsStatus[lever.guid].currentDirection);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Lever rules: who may flip it from which side, and when
    [Fact]
    public void leverAnswersOnlyTheRightHitsAtTheRightTime()
    {
        DoorController door = this.door("Door", "0d000002");
        SwitchController lever = this.lever("Switch", "5a000002", door);
        DoorController machineDoor = this.door("Machine Door", "0d000003");
        SwitchController machineLever = this.lever("Machine Switch", "5a000003", machineDoor);
        // The machine lever stands at x 10 and is set to answer bots only.
        machineLever.transform.position = new Vector3(10f, 0f, 0f);
        set(machineLever, "botActivatedOnly", true);
        wake();
        Animator animator = lever.GetComponent<Animator>();

        // A bot walking in from the left pushes the lever right; a bot is not the hero, so nothing is counted.
        enter(lever.botTrigger.gameObject, toucher("Enemy", new Vector2(-1f, 0f)));
        playing(animator, "to Right");
        lever.gameObject.SendMessage("switchedRight");
        playing(door.animator, "Opening");
        Assert.Equal(0, GameManager.currentGameData.mechanismsToggled);

        // Until the lever has settled, a swing at it does nothing.
        enter(lever.rightTrigger.gameObject, toucher("Wrench Swing", new Vector2(1f, 0f)));
        playing(animator, "to Right");
        // Half a second lets the lever settle before the next hit.
        run(0.5f);

        // An explosion flips it only from the side it can be pushed from.
        enter(lever.rightTrigger.gameObject, toucher("Explosion", new Vector2(-3f, 0f)));
        playing(animator, "to Right");
        // The lever is at x 0 facing right; an explosion at x -3 leaves it alone, while one at x 3
        // pushes it back to the left.
        enter(lever.rightTrigger.gameObject, toucher("Explosion", new Vector2(3f, 0f)));
        playing(animator, "to Left");
        lever.gameObject.SendMessage("switchedLeft");
        playing(door.animator, "Closing");
        Assert.Equal(Direction.LEFT, lever.status.currentDirection);
        // Neither the bot nor the explosion counts as a toggle.
        Assert.Equal(0, GameManager.currentGameData.mechanismsToggled);

        // A machine lever ignores the hero's swat but not a bot.
        Animator machine = machineLever.GetComponent<Animator>();
        // A swat from x 9 reaches the machine lever's left trigger but leaves it in Left, while an
        // enemy at the same spot starts it moving right.
        enter(machineLever.leftTrigger.gameObject, toucher("Swat", new Vector2(9f, 0f)));
        playing(machine, "Left");
        enter(machineLever.botTrigger.gameObject, toucher("Enemy", new Vector2(9f, 0f)));
        playing(machine, "to Right");
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Lever helpers: a zone that throws a lever, a net-cast prompt that waits for it
    [Fact]
    public void leverHelpersThrowTheLeverAndFollowIt()
    {
        // Created outside the level root, so it is awake before the scene is.
        new GameObject("ControllerManager").AddComponent<ControllerManager>();
        DoorController door = this.door("Door", "0d00000a");
        SwitchController lever = this.lever("Switch", "5a00000a", door);
        GameObject zone = child("Switch Switcher");
        SwitchSwitcher switcher = zone.AddComponent<SwitchSwitcher>();
        switcher.switchToSwitch = lever;
        GameObject prompt = child("Net Prompt");
        NetCastChecker netCastChecker = prompt.AddComponent<NetCastChecker>();
        netCastChecker.promptCollider = prompt.AddComponent<BoxCollider2D>();
        netCastChecker.switchController = lever;
        wake();
        // While the lever rests left, the net prompt's collider is on.
        Assert.True(netCastChecker.promptCollider.enabled);

        // Holding duck for two steps turns the prompt collider off, and releasing it for two steps
        // turns it on again, so the prompt follows the button.
        Rewired.ReInput.players.GetPlayer(0).SetButton(WidgetSatchelAction.DUCK, true);
        EngineLoop.Step(2);
        Assert.False(netCastChecker.promptCollider.enabled);
        Rewired.ReInput.players.GetPlayer(0).SetButton(WidgetSatchelAction.DUCK, false);
        EngineLoop.Step(2);
        Assert.True(netCastChecker.promptCollider.enabled);

        // The switcher zone ignores junk, but when the hero enters it throws the lever and
        // deactivates itself.
        enter(zone, toucher("Junk", Vector2.zero));
        playing(lever.GetComponent<Animator>(), "Left");
        Collider2D sprocket = hero(Vector2.zero).GetComponent<Collider2D>();
        enter(zone, sprocket);
        playing(lever.GetComponent<Animator>(), "to Right");
        Assert.False(zone.activeSelf);
        lever.gameObject.SendMessage("switchedRight");
        playing(door.animator, "Opening");
        // One step after the lever reaches the right, the checker turns off its prompt collider
        // and disables itself.
        EngineLoop.Step();
        Assert.False(netCastChecker.promptCollider.enabled);
        Assert.False(netCastChecker.enabled);

        Assert.Empty(EngineLoop.Exceptions);
    }

    // Pressure sensor: the satchel's weight against the sensor's trigger weight
    [Fact]
    public void sensorHoldsItsDoorOpenOnlyUnderEnoughWeight()
    {
        DoorController door = this.door("Door", "0d000006");
        SensorController sensor = this.sensor("Sensor", "5e000001", door);
        sensor.triggerWeight = SatchelWeight.WEIGHTED;
        wake();
        // The hero stands 0.5 above the sensor; only the satchel weight set on GameManager decides
        // whether the plate goes down.
        Collider2D sprocket = hero(new Vector2(0f, 0.5f)).GetComponent<Collider2D>();

        // Nine widgets are below the trigger weight: the plate stays at 0.09, the door stays
        // closed and nothing is counted.
        GameManager.setSatchelWeightFromWidgetCount(9);
        enter(sensor.gameObject, sprocket);
        run(0.3f);
        playing(door.animator, "Closed");
        Assert.Equal(0.09f, sensor.plateBody.position.y, 4);
        exit(sensor.gameObject, sprocket);
        run(0.7f);
        Assert.Equal(0, GameManager.currentGameData.mechanismsToggled);

        // Picking up widgets while standing on it presses it down.
        GameManager.setSatchelWeightFromWidgetCount(10);
        // A stay message checks the weight again, so the change is seen without a fresh entry; ten
        // widgets press the plate to 0, show the ON base sprite, open the door and count one
        // toggle.
        stay(sensor.gameObject, sprocket);
        run(0.3f);
        Assert.Equal(0f, sensor.plateBody.position.y, 4);
        Assert.Equal("SensorBase0 ON", sensor.baseSprite.sprite.name);
        playing(door.animator, "Opening");
        Assert.Equal(1, GameManager.currentGameData.mechanismsToggled);

        // A bounce off and back within the grace time keeps the door open.
        exit(sensor.gameObject, sprocket);
        run(0.1f);
        enter(sensor.gameObject, sprocket);
        run(0.5f);
        playing(door.animator, "Opening");

        exit(sensor.gameObject, sprocket);
        // Off for 0.7 seconds is past the grace time that 0.1 seconds was within: the door closes,
        // the plate rises to 0.09 again and the base shows OFF.
        run(0.7f);
        playing(door.animator, "Closing");
        Assert.Equal(0.09f, sensor.plateBody.position.y, 4);
        Assert.Equal("SensorBase0 OFF", sensor.baseSprite.sprite.name);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Key doors: marked by the level's build step, opened once by a console when the hero holds the Key
    [Fact]
    public void keyConsoleOpensItsDoorOnceAndOnlyKeyDoorsCount()
    {
        DoorController keyDoor = this.door("Key Door", "0d000007");
        GameObject consoleObject = child("Key Console");
        consoleObject.AddComponent<BoxCollider2D>().isTrigger = true;
        // The console's only controlled device is the key door.
        ConsoleController console = savable<ConsoleController>(consoleObject, "c0000001");
        set(console, "controlledObjects", new List<ConsoleControllable> { keyDoor });
        // The editor's validation fills the console's element list, which the scene keeps.
        console.validationHandler();
        DoorController[] puzzleDoors = new DoorController[4];
        GameObject puzzle = child("Five Switches Puzzle");
        FiveSwitchesPuzzleController puzzleController = puzzle.AddComponent<FiveSwitchesPuzzleController>();
        // The four puzzle door guids run from 0d000100 to 0d000103.
        for (int i = 0; i < 4; i++) puzzleDoors[i] = this.door("Puzzle Door " + i, "0d00010" + i);
        puzzleController.door1 = puzzleDoors[0];
        puzzleController.door2 = puzzleDoors[1];
        puzzleController.door3 = puzzleDoors[2];
        puzzleController.door4 = puzzleDoors[3];

        // The level's controller takes part in the build step only: its start belongs to the level's job.
        GameObject levelControllerObject = new GameObject("Level Controller");
        levelControllerObject.SetActive(false);
        LevelController levelController = levelControllerObject.AddComponent<LevelController>();
        // The inactive level controller gets a camera with ProCamera2D, a dust particle system and
        // the game values object.
        levelController.cameraComponent = new GameObject("Camera").AddComponent<Camera>();
        levelController.cameraComponent.gameObject.AddComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2D>();
        set(levelController, "dustParticleSystem", levelControllerObject.AddComponent<ParticleSystem>());
        levelController.staticGameValuesObject = MischiefManager.staticGameValuesObject;
        wake();
        // After the build step the console's door is marked key-controlled, and the puzzle's doors
        // are not.
        Assert.True(keyDoor.isKeyControlled);
        Assert.False(puzzleDoors[0].isKeyControlled);

        Collider2D sprocket = hero(Vector2.zero).GetComponent<Collider2D>();
        // Without the Key, the console leaves its door closed.
        enter(consoleObject, sprocket);
        playing(keyDoor.animator, "Closed");

        GameManager.currentGameData.ownedDoohickies.Add(DoohickeyType.Key);
        // The score before opening, so the test can check that opening adds exactly the key-door
        // points from the game values.
        int mischief = GameManager.currentGameData.mischiefScore;
        enter(consoleObject, sprocket);
        playing(keyDoor.animator, "Opening");
        Assert.Equal(1, GameManager.currentGameData.keyDoorsOpened);
        Assert.Equal(1, GameManager.currentGameData.mechanismsToggled);
        Assert.Equal(mischief + MischiefManager.staticGameValuesObject.mischiefPointsKeyDoorOpened, GameManager.currentGameData.mischiefScore);
        Assert.True(console.status.isInActivatedState);
        // A third entry changes nothing: the console is already activated, so keyDoorsOpened stays
        // at 1.
        enter(consoleObject, sprocket);
        Assert.Equal(1, GameManager.currentGameData.keyDoorsOpened);

        // A bot tripping the puzzle opens its four doors, which are no key doors.
        enter(puzzle, toucher("Enemy", Vector2.zero));
        foreach (DoorController door in puzzleDoors) playing(door.animator, "Opening");
        Assert.Equal(1, GameManager.currentGameData.keyDoorsOpened);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Block stats: the editor's tally of what a block holds
    [Fact]
    public void blockStatsTallyTheWidgetsAndCollectablesOfTheirBlockOnly()
    {
        GameObject block = child("Block C");
        BlockController blockController = block.AddComponent<BlockController>();
        // Four widgets in the block, worth 1, 1, 10 and 50, and one worth 5 outside it.
        foreach (WidgetValue value in new[] { WidgetValue.ONE, WidgetValue.ONE, WidgetValue.TEN, WidgetValue.FIFTY })
            child("Widget", block).AddComponent<WidgetController>().widgetValue = value;
        child("Widget Elsewhere").AddComponent<WidgetController>().widgetValue = WidgetValue.FIVE;
        (string name, LocalizedScriptableObjectType type, float x)[] collectables = {
            ("Argyle", LocalizedScriptableObjectType.Socks, 4f), ("Spoon", LocalizedScriptableObjectType.Trinket, 7f),
            ("Boots", LocalizedScriptableObjectType.Doohickey, 9f) };
        // Each collectable is a TrinketController with its own type, name and x; the Doohickey is
        // placed, but none of the lists checked below holds it.
        foreach (var collectable in collectables)
        {
            GameObject go = child(collectable.name, block);
            go.transform.position = new Vector3(collectable.x, 1f, 0f);
            TrinketObject trinket = ScriptableObject.CreateInstance<TrinketObject>();
            trinket.type = collectable.type;
            trinket.displayName = collectable.name;
            go.AddComponent<TrinketController>().trinketObject = trinket;
        }
        GameObject terminal = child("Terminal", block);
        terminal.transform.position = new Vector3(12f, 0f, 0f);
        terminal.AddComponent<TerminalController>().modalContent = ScriptableObject.CreateInstance<TerminalModalObject>();
        terminal.GetComponent<TerminalController>().modalContent.displayName = "Log 3";
        // The stats are gathered twice as an editor step on the unwoken scene; the counts below
        // are those of one pass, so a second pass replaces the tally instead of adding to it.
        inEditor(blockController.getBlockStats);
        inEditor(blockController.getBlockStats);

        BlockStats stats = blockController.blockStats;
        Assert.Equal("Block C", stats.blockName);
        Assert.Equal(4, stats.widgetObjectCount);
        // Counted by value: two ones, one ten, one fifty and no five, since the five lies outside
        // the block.
        Assert.Equal((2, 0, 0, 1, 0, 1), (stats.widgets01, stats.widgets03, stats.widgets05, stats.widgets10, stats.widgets20, stats.widgets50));
        // 1 + 1 + 10 + 50 = 62.
        Assert.Equal(62, stats.totalWidgetsValue);
        // Each entry keeps its name and its x position.
        Assert.Equal(("Argyle", 4f), (Assert.Single(stats.socks).name, stats.socks[0].x));
        Assert.Equal(("Spoon", 7f), (Assert.Single(stats.trinkets).name, stats.trinkets[0].x));
        Assert.Equal(("Log 3", 12f), (Assert.Single(stats.terminals).name, stats.terminals[0].x));
    }

    // Zones that show and hide scenery, and the relays between triggers and their listeners
    [Fact]
    public void zonesShowAndHideTheirObjectsForWhatEntersThem()
    {
        GameObject zone = child("Activation Zone");
        zone.AddComponent<BoxCollider2D>().isTrigger = true;
        PlayerActivationOnEnter activation = zone.AddComponent<PlayerActivationOnEnter>();
        // The activated list set below also holds a null entry, and the test expects the zone to
        // pass over it without an exception.
        activation.revertOnExit = true;
        GameObject shown = child("Shown");
        GameObject hidden = child("Hidden");
        set(activation, "activatedObjects", new List<GameObject> { shown, null });
        set(activation, "deactivatedObjects", new List<GameObject> { hidden });

        GameObject special = child("Special Zone");
        special.AddComponent<SpriteRenderer>();
        SpecialObjectActivateOnEnter specialZone = special.AddComponent<SpecialObjectActivateOnEnter>();
        // Only an identifier with id 3 opens this zone.
        specialZone.specialObjectID = 3;
        GameObject bridge = child("Bridge");
        set(specialZone, "activatedObjects", new List<GameObject> { bridge });

        GameObject carrier = child("Carrier");
        GameObject cargo = child("Cargo");
        // The attacher makes cargo a child of carrier when the scene wakes.
        Attacher attacher = child("Attacher").AddComponent<Attacher>();
        attacher.parent = carrier;
        attacher.child = cargo;
        wake();
        // After waking, each listed object starts opposite its on-enter state, and the special
        // zone's sprite is hidden.
        Assert.False(shown.activeSelf);
        Assert.True(hidden.activeSelf);
        Assert.False(bridge.activeSelf);
        Assert.False(special.GetComponent<SpriteRenderer>().enabled);
        Assert.Same(carrier.transform, cargo.transform.parent);

        // A junk toucher enters this zone too; with revertOnExit, leaving puts both lists back.
        Collider2D junk = toucher("Junk", Vector2.zero);
        enter(zone, junk);
        Assert.True(shown.activeSelf);
        Assert.False(hidden.activeSelf);
        exit(zone, junk);
        Assert.False(shown.activeSelf);
        Assert.True(hidden.activeSelf);

        // Only the object carrying the zone's id opens it, and leaving does not close it again.
        enter(special, junk);
        Collider2D wrongKey = toucher("Junk", Vector2.zero);
        wrongKey.gameObject.AddComponent<SpecialObjectIdentifier>().specialObjectID = 2;
        enter(special, wrongKey);
        Assert.False(bridge.activeSelf);
        // The matching identifier sits on a child of the toucher and is still found.
        Collider2D rightKey = toucher("Junk", Vector2.zero);
        GameObject mark = new GameObject("Id");
        mark.transform.parent = rightKey.transform;
        mark.AddComponent<SpecialObjectIdentifier>().specialObjectID = 3;
        enter(special, rightKey);
        Assert.True(bridge.activeSelf);
        exit(special, rightKey);
        Assert.True(bridge.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Block membership: junk carried into another block sleeps with it; relays can be silenced
    [Fact]
    public void junkCarriedIntoAnotherBlockSleepsWithThatBlock()
    {
        GameObject blockA = child("Block A");
        BlockController a = blockA.AddComponent<BlockController>();
        // Block A's trigger collider is on the block itself, so messages go straight to it; Block
        // B takes them through its zone's relay.
        blockA.AddComponent<BoxCollider2D>().isTrigger = true;
        GameObject blockB = child("Block B");
        BlockController b = blockB.AddComponent<BlockController>();
        b.blockActivationTrigger = trigger(child("Block B Zone", blockB));
        // Block B ignores an exit sent to its own object.
        b.preventExit = true;
        GameObject crate = child("Crate", blockA);
        crate.tag = "Junk";
        JunkController junk = savable<JunkController>(crate, "1c000002");
        junk.ignoreRangeCheck = true;
        junk.body = crate.AddComponent<Rigidbody2D>();
        Collider2D crateCollider = crate.AddComponent<BoxCollider2D>();
        wake();
        // On waking, the crate lists the block it was built under.
        Assert.Equal(new List<string> { "Block A" }, junk.blockNames);

        Collider2D sprocket = hero(Vector2.zero).GetComponent<Collider2D>();
        enter(blockA, sprocket);
        Assert.True(junk.body.simulated);
        // Entering B's zone twice lists Block B only once.
        enter(b.blockActivationTrigger.gameObject, crateCollider);
        enter(b.blockActivationTrigger.gameObject, crateCollider);
        Assert.Equal(new List<string> { "Block A", "Block B" }, junk.blockNames);
        // Leaving A's collider drops A, so B is the crate's only block.
        exit(blockA, crateCollider);
        Assert.Equal(new List<string> { "Block B" }, junk.blockNames);

        // The crate is block B's now: leaving block A leaves it be.
        exit(blockA, sprocket);
        Assert.True(junk.body.simulated);
        enter(b.blockActivationTrigger.gameObject, sprocket);
        Assert.Equal("Block B", BlockController.mostRecentlyEnteredBlock);

        // Block B's own exit is held back; its zone's exit is not, unless the zone's relays are off.
        exit(blockB, sprocket);
        Assert.True(junk.body.simulated);
        // With triggersEnabled off, the zone does not pass the exit on and the crate stays awake;
        // once it is on again, the same exit puts the crate to sleep.
        b.blockActivationTrigger.triggersEnabled = false;
        exit(b.blockActivationTrigger.gameObject, sprocket);
        Assert.True(junk.body.simulated);
        b.blockActivationTrigger.triggersEnabled = true;
        exit(b.blockActivationTrigger.gameObject, sprocket);
        Assert.False(junk.body.simulated);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Belts: what rides them is carried while they run, along their direction at their speed
    [Fact]
    public void runningBeltCarriesWhatRidesItAndStopsOrTurnsWhenToggled()
    {
        BeltController powerBelt = this.belt("Belt", "be000001");
        BeltController turningBelt = this.belt("Turning Belt", "be000002");
        // The turning belt is controlled by direction and runs fast, which shows as an animator
        // speed of 1.5 on its light.
        turningBelt.controlType = BeltControlType.DIRECTION;
        turningBelt.beltSpeed = BeltSpeed.fast;
        wake();
        GameObject powerLight = powerBelt.GetComponentInChildren<BeltRunningLightController>(true).gameObject;
        Assert.True(powerLight.activeSelf);
        Assert.Equal(1.5f, turningBelt.GetComponentInChildren<Animator>().speed);

        PlayerController sprocket = hero(Vector2.zero);
        Collider2D sprocketBody = sprocket.GetComponent<Collider2D>();
        Collider2D crate = toucher("Junk", Vector2.zero);
        Rigidbody2D crateBody = crate.gameObject.AddComponent<Rigidbody2D>();
        // The crate falls at -1, so the test can show that the belt sets only the horizontal part
        // of a rider's velocity.
        crateBody.velocity = new Vector2(0f, -1f);
        touch("OnCollisionStay2D", powerBelt, sprocketBody);
        touch("OnCollisionStay2D", powerBelt, crate);
        // The default belt pushes 3 to the right: the hero gets it as beltVelocityModify, and the
        // crate's x becomes 3 while its y stays -1.
        Assert.Equal(new Vector2(3f, 0f), sprocket.beltVelocityModify);
        Assert.Equal(new Vector2(3f, -1f), crateBody.velocity);

        // Jumping off keeps the belt's push until the hero lands.
        touch("OnCollisionExit2D", powerBelt, sprocketBody);
        Assert.True(sprocket.beltVelocityAfterEffectInEffect);
        Assert.Equal(new Vector2(3f, 0f), sprocket.beltVelocityModify);

        // Toggling the power belt stops it: its light goes off and riders get no push.
        powerBelt.toggle();
        Assert.False(powerLight.activeSelf);
        crateBody.velocity = Vector2.zero;
        touch("OnCollisionStay2D", powerBelt, sprocketBody);
        touch("OnCollisionStay2D", powerBelt, crate);
        Assert.Equal(Vector2.zero, sprocket.beltVelocityModify);
        Assert.Equal(Vector2.zero, crateBody.velocity);

        // The direction belt moves riders both ways: left at 6 when on and right at 6 when off,
        // where the default belt gave 3.
        turningBelt.toggleOn();
        touch("OnCollisionStay2D", turningBelt, crate);
        Assert.Equal(new Vector2(-6f, 0f), crateBody.velocity);
        turningBelt.toggleOff();
        touch("OnCollisionStay2D", turningBelt, crate);
        Assert.Equal(new Vector2(6f, 0f), crateBody.velocity);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Checkpoints: each device's state is kept by its guid and comes back after a reload
    [Fact]
    public void devicesComeBackFromACheckpointAsTheyWereLeft()
    {
        (SwitchController lever, DoorController door, LiftController lift, BeltController belt, PillarController pillar) build()
        {
            // Each build starts a fresh root and reuses the same guids, so the rebuilt devices
            // find their saved statuses; the lever drives all four devices.
            newScene();
            DoorController door = this.door("Door", "0d000008");
            LiftController lift = this.lift("Lift", "11000003");
            lift.liftDirection = LiftDirection.RIGHT;
            BeltController belt = this.belt("Belt", "be000003");
            PillarController pillar = this.pillar("Pillar", "9e000001");
            SwitchController lever = this.lever("Switch", "5a000006", door, lift, belt, pillar);
            wake();
            return (lever, door, lift, belt, pillar);
        }

        var before = build();
        // Half a second lets the lift move right before the lever is thrown.
        run(0.5f);
        enter(before.lever.leftTrigger.gameObject, toucher("Wrench Swing", new Vector2(-1f, 0f)));
        before.lever.gameObject.SendMessage("switchedRight");
        EngineLoop.Step();
        // The throw asks the pillar to lower through its animator; pillarIsLoweredHandler stands
        // for the end of that animation.
        Assert.True(before.pillar.animator.GetBool("lowerTrigger"));
        before.pillar.gameObject.SendMessage("pillarIsLoweredHandler");
        // The reloaded lift must match the x it had when it stopped.
        Vector2 liftStopped = before.lift.body.position;
        Assert.True(liftStopped.x > 0.05f);

        SaveOperations.checkpointReached(GameManager.currentGameData, EnterPointType.CHECKPOINT_1);
        // 1.6 seconds run before the save file for slot A is checked.
        run(1.6f);
        Assert.True(System.IO.File.Exists(Application.persistentDataPath + "/GameA_current.satchel"));

        // Restart from the checkpoint: the saved game is read back and the level is built again.
        SaveOperations.setCurrentGameData(SaveOperations.getGameData(GameDataSlot.A, GameDataSnapshot._current));
        // Loading the scene and stepping once destroys the old objects, and Unity's == reports a
        // destroyed object as null.
        UnityEngine.SceneManagement.SceneManager.LoadScene("level1");
        EngineLoop.Step();
        Assert.True(before.lever == null);
        var after = build();
        run(0.5f);
        // The rebuilt devices start from their saved statuses, not their defaults: lever right,
        // door open, lift at the saved x to four places, panel showing horizontal off, belt
        // stopped with its light off, and pillar lowered.
        playing(after.lever.GetComponent<Animator>(), "Right");
        Assert.True(after.lever.rightTrigger.gameObject.activeSelf);
        playing(after.door.animator, "Open");
        Assert.Equal(liftStopped.x, after.lift.body.position.x, 4);
        Assert.Equal("LiftPanelStatus HORIZONTAL OFF", after.lift.panelStatus.sprite.name);
        Assert.False(after.belt.running);
        Assert.False(after.belt.GetComponentInChildren<BeltRunningLightController>(true).gameObject.activeSelf);
        playing(after.pillar.animator, "Lowered");
        Assert.Equal(4, GameManager.currentGameData.mechanismsToggled);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
