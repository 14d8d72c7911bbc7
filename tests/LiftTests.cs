/*
 * Exercises lift, pillar, trapdoor, scissor-lift and small platform components in a scripted
 * scene. Each test builds game objects with helpers inherited from MechanismScene, calls wake,
 * then drives the components with trigger enters, stays and exits, direct messages and timed runs.
 * At each stage it asserts positions, power states, sprites and saved game counters. Satchel
 * weight is set globally through GameManager.setSatchelWeightFromWidgetCount, so where that call
 * sits relative to an enter or stay decides what a component sees. Every test ends by requiring
 * EngineLoop.Exceptions to be empty, so an exception thrown inside a component fails the test even
 * when every assertion passes.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Lifts, pillars, trapdoors and the platform pieces beside them.
/// </summary>
public class LiftTests : MechanismScene
{
    /// <summary>
    /// Builds a trapdoor with the child objects its private fields need and returns it without
    /// waking it; the trapdoor test's build function calls wake only after both trapdoors and the
    /// lever exist.
    /// </summary>
    TrapdoorController trapdoor(string name, string guid)
    {
        GameObject go = child(name);
        go.AddComponent<ParticleSystem>();
        TrapdoorController trapdoor = savable<TrapdoorController>(go, guid);
        // With AMPLE as the threshold, the trapdoor test expects 5 widgets only to sag the door
        // and 25 widgets to drop it.
        trapdoor.triggerWeight = SatchelWeight.AMPLE;
        trapdoor.trigger = child("Trigger", go);
        trigger(trapdoor.trigger);
        GameObject pinBase = child("Pin Base", go);
        pinBase.AddComponent<SpriteRenderer>();
        // The pin base starts kinematic; on collapse the test expects it to be unparented, dynamic
        // and on the JUNK layer.
        pinBase.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        // This particle system is the one expected to play when the door collapses, separate from
        // the sag dust on the trapdoor root.
        pinBase.AddComponent<ParticleSystem>();
        set(trapdoor, "pinBase", pinBase);
        set(trapdoor, "pinStatus", child("Pin Status", go).AddComponent<SpriteRenderer>().gameObject);
        set(trapdoor, "leftDoor", child("Left Door", go));
        set(trapdoor, "rightDoor", child("Right Door", go));
        set(trapdoor, "warning", child("Warning", go).AddComponent<SpriteRenderer>());
        return trapdoor;
    }

    // A weighted hero steps on a player-activated lift, rides it to its end and it stops there
    [Fact]
    public void heavyEnoughHeroStartsALiftAndRidesItToItsEnd()
    {
        // The lift is powered off and player-activated with a SLIGHT trigger weight, so only a
        // hero carrying enough weight starts it.
        LiftController lift = this.lift("Lift", "11000002");
        lift.transform.position = new Vector3(4f, 2f, 0f);
        lift.initialPowerState = PowerState.OFF;
        lift.stopAtEndingPoint = true;
        set(lift, "playerActivated", true);
        set(lift, "triggerWeight", SatchelWeight.SLIGHT);
        wake();
        Assert.Equal("LiftPanelStatus VERTICAL OFF", lift.panelStatus.sprite.name);

        // The hero is placed just above the lift so the contacts below correspond to standing on
        // it.
        PlayerController sprocket = hero(new Vector2(4f, 2.5f));
        Collider2D body = sprocket.GetComponent<Collider2D>();
        // Two widgets are not enough for SLIGHT: the lift stays at (4, 2) after half a second, yet
        // the hero is still parented and flagged onALift, so riding does not depend on weight.
        GameManager.setSatchelWeightFromWidgetCount(2);
        enter(lift.gameObject, body);
        run(0.5f);
        Assert.Equal(new Vector2(4f, 2f), lift.body.position);
        Assert.Same(lift.transform, sprocket.transform.parent);
        Assert.True(sprocket.onALift);
        // The hero leaves and re-enters because the raised weight takes effect on the next enter:
        // with 7 widgets that enter switches the panel ON and counts one mechanism toggle.
        exit(lift.gameObject, body);

        GameManager.setSatchelWeightFromWidgetCount(7);
        enter(lift.gameObject, body);
        Assert.Equal("LiftPanelStatus VERTICAL ON", lift.panelStatus.sprite.name);
        Assert.Equal(1, GameManager.currentGameData.mechanismsToggled);
        run(1f);
        // After one second the lift has moved above 2.5 and the hero's liftVelocityModify carries
        // a positive y component.
        Assert.True(lift.body.position.y > 2.5f);
        Assert.True(sprocket.liftVelocityModify.y > 0f);

        run(1.5f);
        Assert.Equal(4f, lift.body.position.x, 4);
        // At 2.5 seconds the lift has stopped at its start plus liftDistance plus 0.0075, within
        // four decimals; the lever-driven lift test expects the same 0.0075 overshoot (2.0075 from
        // y 0).
        Assert.Equal(2f + lift.liftDistance + 0.0075f, lift.body.position.y, 4);
        // stopAtEndingPoint turns the power off at the end, leaving the duration offset equal to
        // liftDuration and the panel back on OFF.
        Assert.Equal(PowerState.OFF, lift.status.currentPowerState);
        Assert.Equal(lift.liftDuration, lift.status.currentLiftDurationOffset);
        Assert.Equal("LiftPanelStatus VERTICAL OFF", lift.panelStatus.sprite.name);

        // Leaving the stopped lift must unparent the hero, clear onALift and reset
        // liftVelocityModify to zero.
        exit(lift.gameObject, body);
        Assert.Null(sprocket.transform.parent);
        Assert.False(sprocket.onALift);
        Assert.Equal(Vector2.zero, sprocket.liftVelocityModify);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Pillar launcher: the sensor on it raises it, the clip's events launch the hero and bring it down
    [Fact]
    public void launcherPillarThrowsTheHeroAndComesBackDownReadyAgain()
    {
        // The pillar starts lowered through invertDefaultState and is allowed to launch;
        // junkPusherTime of 0.4 s is why the junk pusher is expected off after the 0.5 s run that
        // follows the raise.
        PillarController pillar = this.pillar("Launcher", "9e000002");
        pillar.invertDefaultState = true;
        pillar.ableToLaunchPlayer = true;
        pillar.junkPusherTime = 0.4f;
        GameObject mover = child("Platform Mover", pillar.platform);
        // The platform animator's body should track topTransform, as shown when the top is moved
        // to y 3 and the body follows after one step.
        PillarPlatformAnimator platformAnimator = mover.AddComponent<PillarPlatformAnimator>();
        platformAnimator.body = mover.AddComponent<Rigidbody2D>();
        platformAnimator.topTransform = child("Top", pillar.gameObject).transform;
        // The sensor is tied to the pillar with a BOUYANT threshold; the launcher link below joins
        // the same sensor and pillar.
        SensorController sensor = this.sensor("Sensor", "5e000002", pillar);
        sensor.triggerWeight = SatchelWeight.BOUYANT;
        PillarLauncherController launcher = child("Launcher Link").AddComponent<PillarLauncherController>();
        launcher.pillar = pillar;
        launcher.sensor = sensor;
        wake();
        playing(pillar.animator, "Lowered");
        Assert.True(pillar.status.pillarIsLowered);

        PlayerController sprocket = hero(new Vector2(0f, 1f));
        Collider2D body = sprocket.GetComponent<Collider2D>();
        // The first sensor enter happens before any widget count is set in this test, and no
        // launch trigger follows.
        enter(sensor.gameObject, body);
        EngineLoop.Step();
        Assert.False(pillar.animator.GetBool("launchTrigger"));

        // With one widget, a stay on the sensor plus the hero entering the platform sets
        // launchTrigger, plays the raise sound and parents the hero to the platform.
        GameManager.setSatchelWeightFromWidgetCount(1);
        stay(sensor.gameObject, body);
        enter(pillar.platform, body);
        EngineLoop.Step();
        Assert.True(pillar.animator.GetBool("launchTrigger"));
        Assert.True(pillar.pillarRaiseSound.isPlaying);
        Assert.Same(pillar.platform.transform, sprocket.transform.parent);
        platformAnimator.topTransform.position = new Vector3(0f, 3f, 0f);
        EngineLoop.Step();
        Assert.Equal(3f, platformAnimator.body.position.y, 4);

        // The messages sent here stand in for the animation clip's events: launchPlayer clears
        // launchTrigger, puts the hero into isPillarLaunching and enables the junk pusher.
        pillar.gameObject.SendMessage("launchPlayer");
        Assert.False(pillar.animator.GetBool("launchTrigger"));
        Assert.True(get<bool>(sprocket, "isPillarLaunching"));
        Assert.True(pillar.junkPusher.activeSelf);
        exit(pillar.platform, body);
        Assert.Null(sprocket.transform.parent);

        // pillarIsRaisedHandler marks the pillar raised and sets lowerTrigger, starting the
        // descent.
        pillar.gameObject.SendMessage("pillarIsRaisedHandler");
        Assert.False(pillar.status.pillarIsLowered);
        Assert.True(pillar.animator.GetBool("lowerTrigger"));
        run(0.5f);
        Assert.False(pillar.junkPusher.activeSelf);

        // Down again, the sensor rearms and the next step on it launches again.
        pillar.gameObject.SendMessage("pillarIsLoweredHandler");
        Assert.True(pillar.status.pillarIsLowered);
        run(0.5f);
        Assert.Equal(0.09f, sensor.plateBody.position.y, 4);
        // The trigger is reset so the next assertion can only pass if the new sensor enter sets it
        // again.
        pillar.animator.ResetTrigger("launchTrigger");
        enter(sensor.gameObject, body);
        EngineLoop.Step();
        Assert.True(pillar.animator.GetBool("launchTrigger"));
        Assert.Equal(3, GameManager.currentGameData.mechanismsToggled);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Trapdoors: the satchel's weight sags them, enough of it drops them, once
    [Fact]
    public void trapdoorSagsUnderLightLoadsAndCollapsesOnceUnderItsWeight()
    {
        (TrapdoorController trapdoor, TrapdoorController leverDoor, SwitchController lever) build()
        {
            // newScene runs first so build can be called a second time after the reload,
            // recreating both trapdoors and the lever with the same guids.
            newScene();
            TrapdoorController trapdoor = this.trapdoor("Trapdoor", "a0000001");
            TrapdoorController leverDoor = this.trapdoor("Lever Trapdoor", "30000001");
            // The lever is wired to the second trapdoor, whose weight trigger must then stay
            // active whatever the hero carries.
            SwitchController lever = this.lever("Switch", "5a000007", leverDoor);
            wake();
            return (trapdoor, leverDoor, lever);
        }
        var scene = build();
        GameObject pinBase = get<GameObject>(scene.trapdoor, "pinBase");
        ParticleSystem dust = scene.trapdoor.GetComponent<ParticleSystem>();
        Collider2D sprocket = hero(Vector2.zero).GetComponent<Collider2D>();

        // Five widgets sag the pin base to -0.025 within 0.3 s and play the trapdoor's dust at a
        // rate of 80; stepping off returns the pin to 0.
        GameManager.setSatchelWeightFromWidgetCount(5);
        enter(scene.trapdoor.trigger, sprocket);
        run(0.3f);
        Assert.Equal(-0.025f, pinBase.transform.position.y, 4);
        Assert.True(dust.isPlaying);
        Assert.Equal(80f, dust.emission.rateOverTime.constant);
        exit(scene.trapdoor.trigger, sprocket);
        run(0.3f);
        Assert.Equal(0f, pinBase.transform.position.y, 4);

        // Widgets picked up while standing on it bring it down: once, for its mischief.
        enter(scene.trapdoor.trigger, sprocket);
        GameManager.setSatchelWeightFromWidgetCount(25);
        stay(scene.trapdoor.trigger, sprocket);
        // Collapse disables the trigger, releases the pin base as junk and switches the status
        // panel to OFF.
        Assert.False(scene.trapdoor.trigger.activeSelf);
        Assert.Null(pinBase.transform.parent);
        Assert.Equal(RigidbodyType2D.Dynamic, pinBase.GetComponent<Rigidbody2D>().bodyType);
        Assert.Equal(PhysicsLayer.JUNK, pinBase.layer);
        Assert.Equal("TrapdoorPanelStatus OFF", get<GameObject>(scene.trapdoor, "pinStatus").GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(pinBase.GetComponent<ParticleSystem>().isPlaying);
        // The first trapdoor is worth 20 times the per-trapdoor mischief value; calling toggleOn
        // again must leave the score unchanged.
        int points = MischiefManager.staticGameValuesObject.mischiefPointsOpenedATrapdoor * 20;
        Assert.Equal(points, GameManager.currentGameData.mischiefScore);
        scene.trapdoor.toggleOn();
        Assert.Equal(points, GameManager.currentGameData.mischiefScore);

        // A lever's trapdoor holds any weight and drops only when the lever is pulled.
        enter(scene.leverDoor.trigger, sprocket);
        Assert.True(scene.leverDoor.trigger.activeSelf);
        // The wrench swing touches the lever's left trigger from x -1 before switchedRight
        // arrives; the lever door collapses and adds 13 times the per-trapdoor value.
        enter(scene.lever.leftTrigger.gameObject, toucher("Wrench Swing", new Vector2(-1f, 0f)));
        scene.lever.gameObject.SendMessage("switchedRight");
        Assert.True(scene.leverDoor.status.trapdoorCollapsed);
        Assert.Equal(points + MischiefManager.staticGameValuesObject.mischiefPointsOpenedATrapdoor * 13, GameManager.currentGameData.mischiefScore);

        // Reloaded from the checkpoint, both lie open and give nothing again.
        SaveOperations.checkpointReached(GameManager.currentGameData, EnterPointType.CHECKPOINT_1);
        run(1.6f);
        int saved = GameManager.currentGameData.mischiefScore;
        SaveOperations.setCurrentGameData(SaveOperations.getGameData(GameDataSlot.A, GameDataSnapshot._current));
        UnityEngine.SceneManagement.SceneManager.LoadScene("level1");
        EngineLoop.Step();
        var reloaded = build();
        Assert.False(reloaded.trapdoor.trigger.activeSelf);
        // The rebuilt trapdoor shows its opened state through the left door at 70 degrees, within
        // three decimals, and its trigger is off.
        Assert.Equal(70f, get<GameObject>(reloaded.trapdoor, "leftDoor").transform.eulerAngles.z, 3);
        Assert.False(reloaded.leverDoor.trigger.activeSelf);
        // The rebuilt doors must not score mischief again, so the score equals the value read
        // before the reload.
        Assert.Equal(saved, GameManager.currentGameData.mischiefScore);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Lever-driven lift: at its end it returns its lever, and switched off it rewinds to its start
    [Fact]
    public void liftAtItsEndReturnsItsLeverAndRewindsWhenSwitchedOff()
    {
        // The lift is given a one-second duration, rewinds when switched off, stops at its end and
        // sends its controlling switches back at the end.
        LiftController lift = this.lift("Lift", "11000004");
        lift.initialPowerState = PowerState.OFF;
        lift.liftDuration = 1f;
        lift.resetUponOff = true;
        lift.stopAtEndingPoint = true;
        lift.resetControllingSwitchesAtEnd = true;
        // The lever drives the lift with useGenericToggle off, and its animator states show the
        // lever being returned.
        SwitchController lever = this.lever("Switch", "5a000008", lift);
        lever.useGenericToggle = false;
        wake();
        Animator leverAnimator = lever.GetComponent<Animator>();

        // After the wrench touch and switchedRight the lift is powered at once; the lever animator
        // is in "to Right" at half a second.
        enter(lever.leftTrigger.gameObject, toucher("Wrench Swing", new Vector2(-1f, 0f)));
        lever.gameObject.SendMessage("switchedRight");
        Assert.Equal(PowerState.ON, lift.status.currentPowerState);
        run(0.5f);
        playing(leverAnimator, "to Right");
        // By 1.2 s the lift has stopped at 2.0075 and powered off, and the lever animator is in
        // "to Left", which is the lift returning its lever.
        run(0.7f);
        Assert.Equal(2.0075f, lift.body.position.y, 4);
        Assert.Equal(PowerState.OFF, lift.status.currentPowerState);
        playing(leverAnimator, "to Left");

        // Switching left rewinds the lift to y 0 with a zero duration offset within 0.3 s, and
        // power and panel stay OFF.
        lever.gameObject.SendMessage("switchedLeft");
        run(0.3f);
        Assert.Equal(0f, lift.body.position.y, 4);
        Assert.Equal(0f, lift.status.currentLiftDurationOffset);
        Assert.Equal(PowerState.OFF, lift.status.currentPowerState);
        Assert.Equal("LiftPanelStatus VERTICAL OFF", lift.panelStatus.sprite.name);
        Assert.Equal(Direction.LEFT, lever.status.currentDirection);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Bot clock: two door toggles by a bot-driven lever time a lift, which waits for the second one
    [Fact]
    public void botClockTimesItsLiftBetweenTwoDoorToggles()
    {
        DoorController door = this.door("Clock Door", "0d000009");
        LiftController lift = this.lift("Clock Lift", "11000005");
        // The clock calculator on the lift watches the door; before two door toggles the lift
        // stays disabled and at y 0.
        LiftBotClockCalculator clock = lift.gameObject.AddComponent<LiftBotClockCalculator>();
        clock.door = door;
        // The lever toggles the door, and it is switched through its bot trigger by touchers named
        // "Enemy".
        SwitchController lever = this.lever("Bot Switch", "5a000009", door);
        LiftController botLift = this.lift("Bot Lift", "11000006");
        botLift.initialPowerState = PowerState.OFF;
        botLift.transform.position = new Vector3(5f, 0f, 0f);
        LiftTrigger liftTrigger = child("Lift Trigger").AddComponent<LiftTrigger>();
        // The lift trigger's list holds only the powered-off bot lift placed at x 5.
        liftTrigger.lifts = new List<LiftController> { botLift };
        wake();
        run(0.5f);
        Assert.False(lift.enabled);
        Assert.Equal(0f, lift.body.position.y);

        enter(lever.botTrigger.gameObject, toucher("Enemy", new Vector2(-1f, 0f)));
        lever.gameObject.SendMessage("switchedRight");
        // The second door toggle comes 1.2 s after the first; only then is the lift enabled, with
        // liftDuration equal to 1.2 to one decimal, the measured gap.
        run(1.2f);
        Assert.False(lift.enabled);
        enter(lever.botTrigger.gameObject, toucher("Enemy", new Vector2(2f, 0f)));
        lever.gameObject.SendMessage("switchedLeft");
        Assert.True(lift.enabled);
        Assert.Equal(1.2f, lift.liftDuration, 1);
        run(0.5f);
        Assert.True(lift.body.position.y > 0f);

        // A bot walking into a lift trigger powers its lifts.
        enter(liftTrigger.gameObject, toucher("Junk", Vector2.zero));
        Assert.Equal(PowerState.OFF, botLift.status.currentPowerState);
        enter(liftTrigger.gameObject, toucher("Enemy", Vector2.zero));
        run(0.5f);
        Assert.True(botLift.body.position.y > 0f);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Scissor lift: raised to just above the hero's jump for the satchel's weight, and back down
    [Fact]
    public void scissorLiftRisesAboveTheHerosJumpAndDropsItsLoadOnTop()
    {
        // JumpHeights is replaced with a seven-entry table so the scissor lift's target height
        // comes from known values.
        PlayerController.JumpHeights = new float[] { 3f, 2.8f, 2.5f, 2.2f, 1.9f, 1.6f, 1.3f };
        GameObject go = child("Scissor Lift");
        go.AddComponent<BoxCollider2D>();
        ScissorLiftController scissorLift = savable<ScissorLiftController>(go, "5c000001");
        scissorLift.boxCollider2D = go.GetComponent<BoxCollider2D>();
        scissorLift.timePerUnit = 0.25f;
        scissorLift.arms = child("Arms", go);
        scissorLift.leftArm = child("Left Arm", scissorLift.arms);
        scissorLift.rightArm = child("Right Arm", scissorLift.arms);
        scissorLift.heightMarker = child("Height Marker", go);
        scissorLift.plate = child("Plate", go);
        // A plate 2 units wide gives two arm sets, the second at local x 1, and a box collider of
        // 2.02 by 0.5.
        scissorLift.plate.AddComponent<SpriteRenderer>().size = new Vector2(2f, 0.25f);
        LiftController load = this.lift("Load", "11000007");
        // The load's body is not simulated until the scissor lift is activated; the drop-off then
        // re-enables simulation and records (0, 3), where the load was placed, as its start
        // position.
        load.body.simulated = false;
        ScissorLiftDropOff dropOff = child("Drop Off").AddComponent<ScissorLiftDropOff>();
        dropOff.body = load.body;
        dropOff.scissorLift = scissorLift;
        wake();
        EngineLoop.Step();
        // One more set of arms for each unit of plate width past the first.
        Transform[] armSets = System.Array.FindAll(go.GetComponentsInChildren<Transform>(), t => t.name.StartsWith("Arms"));
        Assert.Equal(2, armSets.Length);
        Assert.Equal(new Vector3(1f, 0f, 0f), armSets[1].localPosition);
        Assert.Equal(new Vector2(2.02f, 0.5f), scissorLift.boxCollider2D.size);
        Assert.Same(scissorLift.heightMarker.transform, scissorLift.plate.transform.parent);

        // With 5 widgets, toggling on raises the lift to 3 within one second and grows the
        // collider to 2.02 by 3.
        GameManager.setSatchelWeightFromWidgetCount(5);
        scissorLift.toggleOn();
        load.transform.position = new Vector3(0f, 3f, 0f);
        run(1f);
        Assert.Equal(3f, scissorLift.liftHeight, 3);
        Assert.Equal(new Vector2(2.02f, 3f), scissorLift.boxCollider2D.size);
        Assert.True(scissorLift.status.isInActivatedState);
        Assert.True(load.body.simulated);
        Assert.Equal(new Vector2(0f, 3f), load.startPosition);

        // Lowering presses a hero landing on it down with it.
        PlayerController sprocket = hero(new Vector2(0f, 3f));
        // A hero landing on the lift while it lowers gets liftVelocityModify (0, -20) and onALift;
        // after one second the height is back to 0.5 and the lift is no longer activated.
        scissorLift.toggleOff();
        touch("OnCollisionEnter2D", scissorLift, sprocket.GetComponent<Collider2D>());
        Assert.Equal(new Vector2(0f, -20f), sprocket.liftVelocityModify);
        Assert.True(sprocket.onALift);
        run(1f);
        Assert.Equal(0.5f, scissorLift.liftHeight, 3);
        Assert.False(scissorLift.status.isInActivatedState);
        // Ending the collision must clear onALift and leave the hero unparented.
        touch("OnCollisionExit2D", scissorLift, sprocket.GetComponent<Collider2D>());
        Assert.False(sprocket.onALift);
        Assert.Null(sprocket.transform.parent);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Small platform pieces that follow what they are tied to
    [Fact]
    public void platformPiecesFollowWhatTheyAreTiedTo()
    {
        GameObject floor = child("Plinko Floor");
        PlinkoFloorController plinko = floor.AddComponent<PlinkoFloorController>();
        plinko.lifts = new List<Transform>();
        // Four lifts at y 3, -1, 2 and 5; the floor is expected at -5.05, which is 4.05 below the
        // second lift at -1, also the lowest of the four.
        foreach (float y in new[] { 3f, -1f, 2f, 5f })
        {
            GameObject plinkoLift = child("Plinko Lift");
            plinkoLift.transform.position = new Vector3(4f, y, 0f);
            plinko.lifts.Add(plinkoLift.transform);
        }
        GameObject ledge = child("One Way Platform");
        // The one-way platform's edge runs from x 0 to x 3, the sprite width.
        ledge.AddComponent<SpriteRenderer>().size = new Vector2(3f, 1f);
        EdgeCollider2D edge = ledge.AddComponent<EdgeCollider2D>();
        ledge.AddComponent<OneWayPlatformController>();
        GameObject tube = child("Tube");
        GameObject extruder = child("Extruder");
        // The tube's attach point should keep the tube on the extruder, and physics multithreading
        // is expected off while the tube is active and on while it is inactive.
        TubeExtruderAttachPoint attachPoint = tube.AddComponent<TubeExtruderAttachPoint>();
        set(attachPoint, "extruder", extruder);
        set(attachPoint, "body", tube.AddComponent<Rigidbody2D>());
        GameObject dangles = child("Lift Dangles");
        dangles.AddComponent<LiftDanglesController>();
        GameObject dangle = child("Dangle", dangles);
        // Both dangles objects start on the DANGLES layer and are expected back on DEFAULT after
        // wake.
        dangles.layer = dangle.layer = PhysicsLayer.DANGLES;
        GameObject slowZone = child("Slow Zone");
        FixedTimescaleChangeZone timescaleZone = slowZone.AddComponent<FixedTimescaleChangeZone>();
        timescaleZone.temporaryFixedDeltaTime = 0.01f;
        timescaleZone.temporaryTargetFramerate = 120;
        wake();
        EngineLoop.Step();
        Assert.Equal(new Vector3(0f, -5.05f, 0f), floor.transform.position);
        Assert.Equal(0f, edge.points[0].x);
        Assert.Equal(3f, edge.points[1].x);
        Assert.False(Physics2D.jobOptions.useMultithreading);
        Assert.Equal((PhysicsLayer.DEFAULT, PhysicsLayer.DEFAULT), (dangles.layer, dangle.layer));

        // Moving the second lift to y 1 is expected to move the floor to -3.05 within two steps,
        // again 4.05 below that lift.
        plinko.lifts[1].position = new Vector3(4f, 1f, 0f);
        extruder.transform.position = new Vector3(2f, 7f, 0f);
        EngineLoop.Step(2);
        Assert.Equal(-3.05f, floor.transform.position.y, 4);
        Assert.Equal(new Vector3(2f, 7f, 0f), tube.transform.position);
        tube.SetActive(false);
        Assert.True(Physics2D.jobOptions.useMultithreading);
        tube.SetActive(true);
        Assert.False(Physics2D.jobOptions.useMultithreading);

        Collider2D sprocket = hero(Vector2.zero).GetComponent<Collider2D>();
        // A "Junk" toucher leaves the fixed step at 0.02; the hero entering applies 0.01 s and 120
        // fps.
        enter(slowZone, toucher("Junk", Vector2.zero));
        Assert.Equal(0.02f, Time.fixedDeltaTime);
        enter(slowZone, sprocket);
        enter(slowZone, toucher("Player", Vector2.zero));
        Assert.Equal(0.01f, Time.fixedDeltaTime);
        Assert.Equal(120, Application.targetFrameRate);
        // When the hero exits, the fixed step returns to 0.02 and the target frame rate to -1,
        // even though the second "Player" toucher never exited.
        exit(slowZone, sprocket);
        Assert.Equal(0.02f, Time.fixedDeltaTime);
        Assert.Equal(-1, Application.targetFrameRate);

        // A lift passing a sprocket remover sets the hero down and never parents it again, yet carries it.
        LiftController lift = this.lift("Lift", "11000008");
        // The remover's sprite is hidden after one step.
        GameObject remover = child("Sprocket Remover");
        LiftSprocketRemover sprocketRemover = remover.AddComponent<LiftSprocketRemover>();
        sprocketRemover.sprite = remover.AddComponent<SpriteRenderer>();
        EngineLoop.Step();
        Assert.False(sprocketRemover.sprite.enabled);
        enter(lift.gameObject, sprocket);
        Assert.Same(lift.transform, sprocket.transform.parent);
        // When the lift's collider reaches the remover, the hero is unparented and loses onALift;
        // entering the lift again sets onALift but does not parent the hero.
        enter(remover, lift.liftCollider);
        Assert.Null(sprocket.transform.parent);
        Assert.False(sprocket.GetComponent<PlayerController>().onALift);
        enter(lift.gameObject, sprocket);
        Assert.Null(sprocket.transform.parent);
        Assert.True(sprocket.GetComponent<PlayerController>().onALift);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
