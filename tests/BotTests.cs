/*
 * Tests bot mischief in levels built in code: stealing widgets and socks, wrenches, hops,
 * explosions, nets, direction enforcers, entanglement, resets, movers and home platforms.
 * MischiefScene builds the pieces inactive under one root, and its start method runs the scene
 * build step, wakes the root and steps one frame. Triggers and collisions are delivered with
 * SendMessage and hand-made Collision2D values instead of physics contacts. Mischief scores and
 * counts are read back from the current game data.
 */
using static GameTest;
using static PlayScene;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The scene parts that bots, junk and pickups meet: the player, the level's managers, and a way to
/// give a prefab's unset references the child objects that the prefab would hold.
/// </summary>
internal static class MischiefScene
{
    /// <summary>The level's player, built inactive under root.</summary>
    public static PlayerController player(Transform root, Vector3 position)
    {
        // child, set, get and wire come from the static imports of GameTest and PlayScene.
        GameObject go = child("Player", root);
        go.tag = "Player";
        go.layer = PhysicsLayer.PLAYER;
        go.transform.position = position;
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<Animator>();
        GameObject satchel = child("Satchel", go.transform);
        satchel.AddComponent<Animator>();
        satchel.AddComponent<SatchelController>();
        // After wire, the magnet controller, its junk backstop and its junk field are reachable,
        // and the next lines link the magnet back to the player and give both areas an effector.
        PlayerController player = go.AddComponent<PlayerController>();
        wire(player, typeof(WrenchAttackController), typeof(UnarmedAttackController), typeof(MagnetController), typeof(SpriteAlphaFlash),
            typeof(FeetParticlesController), typeof(SFXPackageSlider), typeof(TriggerController));
        player.magnetController.playerController = player;
        player.magnetController.junkBackstop.AddComponent<AreaEffector2D>();
        player.magnetController.fieldForJunk.gameObject.AddComponent<AreaEffector2D>();
        set(player, "jumpHeightCurve", AnimationCurve.Linear(0f, 0f, 0.5f, 1f));
        // The private jump curve and the spring curve both rise linearly from 0 to 1 over half a
        // second.
        player.springVelocity = AnimationCurve.Linear(0f, 0f, 0.5f, 1f);
        return player;
    }

    /// <summary>
    /// Stats shared by every bot type: only Steel cannot be wrenched, and a theft is worth five
    /// widgets, so ten widgets drop to five in the first test.
    /// </summary>
    public static BotObject botObject(BotType type)
    {
        BotObject o = ScriptableObject.CreateInstance<BotObject>();
        o.botType = type;
        o.regularMoveSpeed = 2f;
        o.aggressiveMoveSpeed = 4f;
        o.wrenchedStunDuration = 2f;
        o.bouncedStunDuration = 0.5f;
        o.canBeWrenched = type != BotType.Steel;
        o.canBeMagnetized = true;
        o.stolenWidgetValue = WidgetValue.FIVE;
        return o;
    }

    /// <summary>A bot prefab placed in the level under root, with its stolen-object prefab held inactive.</summary>
    public static BotController bot(Transform root, Vector3 position, BotType type = BotType.Regular, string guid = "0b0b0b0b-0000-0000-0000-000000000001")
    {
        // Callers that place more than one bot pass distinct GUIDs. The stolen-object child starts
        // inactive, and a theft activates it, which the socks test counts.
        GameObject go = child("Bot", root);
        go.tag = "Enemy";
        go.layer = PhysicsLayer.BOTS;
        go.transform.position = position;
        go.AddComponent<GuidComponent>().serializedGuid = guid;
        go.AddComponent<BoxCollider2D>();
        BotController bot = go.AddComponent<BotController>();
        bot.body = go.AddComponent<Rigidbody2D>();
        bot.botObject = botObject(type);
        GameObject stolen = child("Stolen Object", go.transform);
        stolen.SetActive(false);
        StolenObjectController stolenController = stolen.AddComponent<StolenObjectController>();
        stolenController.spriteRenderer = child("Sprite", stolen.transform).AddComponent<SpriteRenderer>();
        set(stolenController, "widgetAppearanceEndPosition", new Vector2(0f, 1f));
        set(stolenController, "widgetAppearanceTime", 0.25f);
        set(stolenController, "widgetStealTime", 0.5f);
        // All four stolen-object curves run linearly from 0 to 1, with a 0.25 s appearance and a
        // 0.5 s steal; the in-flight test wrenches the bot five steps into a theft.
        foreach (string curve in new[] { "widgetAppearanceMovementCurve", "widgetAppearanceSizeCurve", "widgetStealMovementCurve", "widgetStealSizeCurve" })
            set(stolenController, curve, AnimationCurve.Linear(0f, 0f, 1f, 1f));
        set(bot, "stolenObject", stolen);
        set(bot, "hurt", new AnimationClip { length = 0.5f });
        set(bot, "recover", new AnimationClip { length = 0.5f });
        // Once wired, the detection box exists and is given its own collider.
        wire(bot, typeof(TriggerController), typeof(SFX_PackageController));
        get<TriggerController>(bot, "detectionBox").gameObject.AddComponent<BoxCollider2D>();
        return bot;
    }

    /// <summary>A piece of terrain, as the bot's ground trigger meets it.</summary>
    public static Collider2D terrain(Transform root, Vector3 position)
    {
        // Tests place it one unit below a bot standing at y 0, then pass it to land.
        GameObject go = child("Platform", root);
        go.tag = "Terrain";
        go.layer = PhysicsLayer.TERRAIN;
        go.transform.position = position;
        return go.AddComponent<BoxCollider2D>();
    }

    /// <summary>The bot lands: its ground trigger meets the platform.</summary>
    public static void land(BotController bot, Collider2D platform)
    {
        // Lands the bot without physics by sending the trigger message straight to its private
        // ground trigger object.
        get<TriggerController>(bot, "groundTrigger").gameObject.SendMessage("OnTriggerEnter2D", platform);
    }

    /// <summary>The wrench's hitbox, live during the swing, as the player's attack holds it.</summary>
    public static Collider2D wrenchSwing(PlayerController player)
    {
        // A bot reacts to the Wrench Swing tag; the trigger box is parented to the player.
        GameObject go = child("Wrench Swing", player.transform);
        go.tag = "Wrench Swing";
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        return box;
    }

    /// <summary>The objects every level scene holds: the game manager and the input manager.</summary>
    public static GameObject level()
    {
        // The controller manager and camera are created at the top level, outside the inactive
        // root, so they already exist when the level wakes.
        WidgetSatchelUtilities.loadAssetBundles();
        new GameObject("ControllerManager").AddComponent<ControllerManager>();
        new GameObject("Camera").AddComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2D>();
        GameObject root = new GameObject("Level");
        root.SetActive(false);
        child("GameManager", root.transform).AddComponent<GameManager>();
        return root;
    }

    /// <summary>The scene build step, then the scene wakes and runs its first frame.</summary>
    public static void start(GameObject root)
    {
        // The build step runs while the root is still inactive, then the root wakes and one step
        // runs its first frame.
        WidgetSatchelScenePreprocessor.preprocessScene();
        root.SetActive(true);
        EngineLoop.Step();
    }
}

public class BotTests : GameTest
{
    [Fact]
    public void aPatrollingBotStealsWidgetsAndGivesThemBackWhenWrenched()
    {
        // Ten widgets, a platform one unit below the origin, the player three units to the left of
        // the bot.
        GameManager.currentGameData.widgets = 10;
        GameObject root = MischiefScene.level();
        Collider2D platform = MischiefScene.terrain(root.transform, new Vector3(0f, -1f, 0f));
        PlayerController player = MischiefScene.player(root.transform, new Vector3(-3f, 0f, 0f));
        BotController bot = MischiefScene.bot(root.transform, Vector3.zero);
        MischiefScene.start(root);
        MischiefScene.land(bot, platform);
        // Thirty steps after landing, the bot has patrolled right past x 0.9.
        EngineLoop.Step(30);
        Assert.True(bot.transform.position.x > 0.9f);

        // Touching the player steals five of the ten widgets, counts them as lost and stuns the
        // player; one second later the bot holds the stolen widget.
        bot.SendMessage("OnCollisionEnter2D", new Collision2D(player.GetComponent<Collider2D>(), bot.GetComponent<Collider2D>()));
        Assert.Equal(5, GameManager.currentGameData.widgets);
        Assert.Equal(5, GameManager.currentGameData.widgetsLost);
        Assert.True(player.stunned);
        run(1f);
        Assert.True(bot.currentlyHoldingAStolenWidget);

        // A wrench stuns the bot and counts one wrench; a second later the five widgets are back.
        // The 150 is 100 for the first wrench plus 50 for the recovered widgets.
        bot.SendMessage("OnTriggerEnter2D", MischiefScene.wrenchSwing(player));
        Assert.True(bot.stunned);
        Assert.Equal(1, bot.status.timesWrenched);
        Assert.Equal(1, GameManager.currentGameData.botsWrenched);
        run(1f);
        Assert.Equal(10, GameManager.currentGameData.widgets);
        Assert.Equal(5, GameManager.currentGameData.widgetsRecovered);
        Assert.Equal(bot.pointsForFirstWrench + bot.pointsForWidgetsRecovered, GameManager.currentGameData.mischiefScore);
        Assert.Equal(150, GameManager.currentGameData.mischiefScore);
        Assert.Empty(EngineLoop.Exceptions);
    }

    /// <summary>A level with a player at playerAt and bots of the given types standing on a platform from the origin on.</summary>
    static (PlayerController, BotController[]) botLevel(Vector3 playerAt, params BotType[] types)
    {
        GameObject root = MischiefScene.level();
        Collider2D platform = MischiefScene.terrain(root.transform, new Vector3(0f, -1f, 0f));
        PlayerController player = MischiefScene.player(root.transform, playerAt);
        // Bot i stands at x = 4i and gets a GUID ending in i, so two bots sit at 0 and 4 with
        // suffixes 0 and 1.
        BotController[] bots = new BotController[types.Length];
        for (int i = 0; i < types.Length; i++)
            bots[i] = MischiefScene.bot(root.transform, new Vector3(4f * i, 0f, 0f), types[i], "0b0b0b0b-0000-0000-0000-00000000000" + i);
        MischiefScene.start(root);
        foreach (BotController bot in bots) MischiefScene.land(bot, platform);
        return (player, bots);
    }

    static void touch(BotController bot, PlayerController player)
    {
        // Delivers a player-on-bot collision without physics, with the player's collider first and
        // the bot's second.
        bot.SendMessage("OnCollisionEnter2D", new Collision2D(player.GetComponent<Collider2D>(), bot.GetComponent<Collider2D>()));
    }

    [Fact]
    public void wrenchesScoreUpToTheLimitPerBotAndFailedWrenchesOnlyOnABotNeverWrenched()
    {
        (PlayerController player, BotController[] bots) = botLevel(new Vector3(-1f, 0f, 0f), BotType.Regular, BotType.Steel);
        // The player stands one unit left of the regular bot at 0; the steel bot is at x 4.
        BotController bot = bots[0], steel = bots[1];
        Collider2D swing = MischiefScene.wrenchSwing(player);

        // Two swings in a row score only 100, since the second hits a bot still stunned from the
        // first.
        bot.SendMessage("OnTriggerEnter2D", swing);
        bot.SendMessage("OnTriggerEnter2D", swing);
        Assert.Equal(100, GameManager.currentGameData.mischiefScore);
        // Each 2 s wait outlasts the 2 s wrenched stun, so all three further swings count, 4
        // wrenches in all, yet only two add 50 each: 100 + 50 + 50 = 200, one bot wrenched.
        for (int i = 0; i < 3; i++)
        {
            run(2f);
            Assert.False(bot.stunned);
            bot.SendMessage("OnTriggerEnter2D", swing);
        }
        Assert.Equal(4, bot.status.timesWrenched);
        Assert.Equal(1, GameManager.currentGameData.botsWrenched);
        Assert.Equal(100 + 50 + 50, GameManager.currentGameData.mischiefScore);

        // The steel bot cannot be wrenched: two swings a second apart leave it unwrenched and
        // unstunned, and each adds 20 as a failed wrench, 200 + 20 + 20 = 240.
        steel.SendMessage("OnTriggerEnter2D", swing);
        run(1f);
        steel.SendMessage("OnTriggerEnter2D", swing);
        Assert.Equal(0, steel.status.timesWrenched);
        Assert.False(steel.stunned);
        Assert.Equal(200 + 20 + 20, GameManager.currentGameData.mischiefScore);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void aBotTakesSocksFromAPlayerWithoutWidgetsButNotTheDogSocksAndRubberBotsTakeNothing()
    {
        // Sock pair 7 is collected and equipped, and the player is given no widgets.
        GameManager.currentGameData.socksCollectionStatus[7] = true;
        GameManager.currentGameData.currentEquippedSocks = 7;
        (PlayerController player, BotController[] bots) = botLevel(new Vector3(-1f, 0f, 0f), BotType.Regular, BotType.Rubber);
        BotController bot = bots[0], rubber = bots[1];

        // The bot takes the socks: pair 7 is no longer collected, the player falls back to pair 0
        // and is stunned, and exactly one stolen object is active, because the rubber bot's is
        // still inactive and FindObjectsOfType skips inactive objects.
        touch(bot, player);
        Assert.False(GameManager.currentGameData.socksCollectionStatus[7]);
        Assert.Equal(0, GameManager.currentGameData.currentEquippedSocks);
        Assert.True(player.stunned);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<StolenObjectController>());
        run(2f);
        Assert.False(player.stunned);

        // Pair 1 is not taken: it stays equipped and no stolen object becomes active.
        GameManager.currentGameData.currentEquippedSocks = 1;
        touch(bot, player);
        Assert.Equal(1, GameManager.currentGameData.currentEquippedSocks);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<StolenObjectController>());
        run(2f);

        // The rubber bot takes nothing from ten widgets, loses none of them and does not stun the
        // player.
        GameManager.currentGameData.widgets = 10;
        touch(rubber, player);
        Assert.Equal(10, GameManager.currentGameData.widgets);
        Assert.False(player.stunned);
        Assert.Equal(0, GameManager.currentGameData.widgetsLost);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void hopsWithBootsSpringOffTheBotAndScoreUpToTheHopLimit()
    {
        // The player starts one unit above the bot and owns boots.
        GameManager.currentGameData.widgets = 10;
        (PlayerController player, BotController[] bots) = botLevel(new Vector3(0f, 1f, 0f), BotType.Regular);
        BotController bot = bots[0];
        player.ownBoots = true;

        // Four hops a second apart all count on the bot, but only three score 30 each, so the
        // total is 90, with one bot booted and no widgets changing hands.
        for (int i = 0; i < 4; i++)
        {
            touch(bot, player);
            run(1f);
        }
        Assert.Equal(4, bot.status.timesHoppedUpon);
        Assert.Equal(1, GameManager.currentGameData.botsBooted);
        Assert.Equal(3 * 30, GameManager.currentGameData.mischiefScore);
        Assert.Equal(10, GameManager.currentGameData.widgets);
        // A fifth hop puts the bot out of action within 0.45 s.
        touch(bot, player);
        run(0.45f);
        Assert.False(bot.active);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void explosionsStunBotsButNotCompanionBotsAndANetScoresOncePerBot()
    {
        // No player or platform here; the companion gets its own GUID and a
        // CompanionBotController.
        GameObject root = MischiefScene.level();
        BotController bot = MischiefScene.bot(root.transform, Vector3.zero);
        BotController companion = MischiefScene.bot(root.transform, new Vector3(3f, 0f, 0f), BotType.Regular, "0b0b0b0b-0000-0000-0000-000000000004");
        companion.gameObject.AddComponent<CompanionBotController>();
        MischiefScene.start(root);
        GameObject blast = new GameObject("Explosion");
        blast.tag = "Explosion";
        Collider2D explosion = blast.AddComponent<CircleCollider2D>();

        // An Explosion-tagged collider stuns the plain bot but not the companion.
        bot.SendMessage("OnTriggerEnter2D", explosion);
        companion.SendMessage("OnTriggerEnter2D", explosion);
        Assert.True(bot.stunned);
        Assert.False(companion.stunned);

        // Two net cycles: magnetizing stuns and releasing unstuns. Both count on the bot, but only
        // the first nets it for the game, scoring 30.
        for (int i = 0; i < 2; i++)
        {
            companion.Magnetize(new Vector2(3f, 2f));
            Assert.True(companion.stunned);
            companion.MagnetRelease(0f);
            Assert.False(companion.stunned);
        }
        Assert.Equal(2, companion.status.timesNetted);
        Assert.Equal(1, GameManager.currentGameData.botsNetted);
        Assert.Equal(30, GameManager.currentGameData.mischiefScore);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void aWidgetStillInFlightFliesBackToThePlayerWhenTheThiefIsWrenched()
    {
        GameManager.currentGameData.widgets = 10;
        (PlayerController player, BotController[] bots) = botLevel(new Vector3(-1f, 0f, 0f), BotType.Regular);
        BotController bot = bots[0];

        // Five steps after the theft the widget is still in flight, so the wrench leaves the count
        // at 5; 1.5 s later the widget has flown back, nothing is held, and the score is only the
        // 100 for the first wrench.
        touch(bot, player);
        EngineLoop.Step(5);
        bot.SendMessage("OnTriggerEnter2D", MischiefScene.wrenchSwing(player));
        Assert.Equal(5, GameManager.currentGameData.widgets);
        run(1.5f);

        Assert.Equal(10, GameManager.currentGameData.widgets);
        Assert.Equal(5, GameManager.currentGameData.widgetsRecovered);
        Assert.False(bot.currentlyHoldingAStolenWidget);
        Assert.Equal(100, GameManager.currentGameData.mischiefScore);
        Assert.Empty(EngineLoop.Exceptions);
    }

    /// <summary>
    /// A trigger zone with a sprite renderer and a component of type T; the renderer lets tests
    /// check whether the zone hides itself.
    /// </summary>
    static T zone<T>(Transform root, string name, Vector3 position) where T : Component
    {
        GameObject go = PlayScene.child(name, root);
        go.transform.position = position;
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        go.AddComponent<SpriteRenderer>();
        return go.AddComponent<T>();
    }

    [Fact]
    public void aPlatformBotContainerTurnsABotBackAtTheEdgeOfItsPlatform()
    {
        // The enforcer prefab lives outside the level; the container on the platform at x 10
        // spawns copies of it at the platform's edges.
        GameObject prefab = new GameObject("Bot Direction Enforcer");
        prefab.AddComponent<BoxCollider2D>().isTrigger = true;
        prefab.AddComponent<BotDirectionEnforcer>();
        GameObject root = MischiefScene.level();
        Collider2D platform = MischiefScene.terrain(root.transform, new Vector3(10f, -1f, 0f));
        platform.gameObject.AddComponent<PlatformBotContainer>().BotDirectionEnforcerPrefab = prefab;
        BotController bot = MischiefScene.bot(root.transform, new Vector3(10.5f, 0f, 0f));
        MischiefScene.start(root);
        MischiefScene.land(bot, platform);
        // The spawned enforcers are told apart by position: the one at 9.75 faces right, the one
        // at 11.25 faces left, both at y -0.5, and the right one is scaled to half.
        BotDirectionEnforcer left = null, right = null;
        foreach (BotDirectionEnforcer e in UnityEngine.Object.FindObjectsOfType<BotDirectionEnforcer>())
        {
            if (e.transform.position == new Vector3(9.75f, -0.5f, 0f)) left = e;
            if (e.transform.position == new Vector3(11.25f, -0.5f, 0f)) right = e;
        }
        Assert.Equal(Direction.RIGHT, left.direction);
        Assert.Equal(Direction.LEFT, right.direction);
        Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), right.transform.localScale);

        // Entering the right enforcer turns the bot left under external enforcement, and twenty
        // steps later it has moved left; leaving releases it.
        EngineLoop.Step(20);
        right.SendMessage("OnTriggerEnter2D", bot.GetComponent<Collider2D>());
        Assert.Equal(Direction.LEFT, bot.direction);
        Assert.True(bot.directionBeingExternallyEnforced);
        float x = bot.transform.position.x;
        EngineLoop.Step(20);
        Assert.True(bot.transform.position.x < x);

        right.SendMessage("OnTriggerExit2D", bot.GetComponent<Collider2D>());
        Assert.False(bot.directionBeingExternallyEnforced);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void aBotObeysOnlyTheEnforcerOfHighestPriorityUntilItLeavesIt()
    {
        // Two overlapping enforcers at the origin: high, priority 2, pushes left and holds still;
        // low, priority 1, pushes right.
        GameObject root = MischiefScene.level();
        BotDirectionEnforcer high = zone<BotDirectionEnforcer>(root.transform, "High", Vector3.zero);
        high.direction = Direction.LEFT;
        high.holdStill = true;
        set(high, "priority", 2);
        BotDirectionEnforcer low = zone<BotDirectionEnforcer>(root.transform, "Low", Vector3.zero);
        low.direction = Direction.RIGHT;
        set(low, "priority", 1);
        Collider2D platform = MischiefScene.terrain(root.transform, new Vector3(0f, -1f, 0f));
        BotController bot = MischiefScene.bot(root.transform, Vector3.zero);
        Collider2D body = bot.GetComponent<Collider2D>();
        MischiefScene.start(root);
        MischiefScene.land(bot, platform);
        // The enforcer's sprite is hidden once the scene has started.
        Assert.False(high.GetComponent<SpriteRenderer>().enabled);

        // With both entered, the bot keeps its x for ten steps, and leaving low changes nothing
        // because high still rules.
        high.SendMessage("OnTriggerEnter2D", body);
        low.SendMessage("OnTriggerEnter2D", body);
        low.SendMessage("OnTriggerStay2D", body);
        float x = bot.transform.position.x;
        EngineLoop.Step(10);
        Assert.Equal(x, bot.transform.position.x);
        low.SendMessage("OnTriggerExit2D", body);
        Assert.Equal(Direction.LEFT, bot.direction);
        Assert.True(bot.directionBeingExternallyEnforced);
        Assert.True(bot.holdStill);

        // Leaving high clears the enforcement, the hold and the priority back to 0, so low alone
        // then turns the bot right; with repelBots on, entering again turns it left.
        high.SendMessage("OnTriggerExit2D", body);
        Assert.False(bot.directionBeingExternallyEnforced);
        Assert.False(bot.holdStill);
        Assert.Equal(0, bot.enforcementPriority);
        low.SendMessage("OnTriggerEnter2D", body);
        Assert.Equal(Direction.RIGHT, bot.direction);
        set(low, "repelBots", true);
        low.SendMessage("OnTriggerEnter2D", body);
        low.SendMessage("OnTriggerStay2D", body);
        Assert.Equal(Direction.LEFT, bot.direction);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void entangledBotsTurnTogetherAWrenchPartsThemAndAResetJoinsThemAgain()
    {
        (PlayerController player, BotController[] bots) = botLevel(new Vector3(-5f, 0f, 0f), BotType.Regular, BotType.Regular);
        // Two regular bots 4 apart, the first joined to the second by a spring; the second one's
        // reset handler makes it go inactive on reset.
        BotController first = bots[0], second = bots[1];
        SpringJoint2D spring = first.gameObject.AddComponent<SpringJoint2D>();
        spring.connectedBody = second.body;
        first.gameObject.AddComponent<BotEntangler>();
        second.gameObject.AddComponent<BotResetHandler>().makeInactive = true;
        // The resetter sits far below at y -20 and sends bots to (2, 3) facing right.
        BotResetter resetter = zone<BotResetter>(first.transform.parent, "Reset", new Vector3(0f, -20f, 0f));
        resetter.resetPosition = PlayScene.child("Reset Point", first.transform.parent).transform;
        resetter.resetPosition.position = new Vector3(2f, 3f, 0f);
        resetter.resetDirection = Direction.RIGHT;
        // One step lets the entangler set up, after which the second bot follows the first.
        EngineLoop.Step();
        Assert.True(second.entangledAndFollowingOtherBot);

        // Another Enemy-tagged object at x 1 bumps the first bot: both turn left, and the
        // following role passes to the first bot.
        GameObject other = new GameObject("Other Bot");
        other.tag = "Enemy";
        other.transform.position = new Vector3(1f, 0f, 0f);
        first.SendMessage("OnCollisionEnter2D", new Collision2D(other.AddComponent<BoxCollider2D>(), first.GetComponent<Collider2D>()));
        Assert.Equal(Direction.LEFT, first.direction);
        Assert.Equal(Direction.LEFT, second.direction);
        Assert.True(first.entangledAndFollowingOtherBot);
        Assert.False(second.entangledAndFollowingOtherBot);

        // Wrenching the second bot disables the spring and ends the following.
        second.SendMessage("OnTriggerEnter2D", MischiefScene.wrenchSwing(player));
        Assert.False(spring.enabled);
        Assert.False(first.entangledAndFollowingOtherBot);

        // Resetting the first bot moves it to (2, 3), re-enables the spring and makes the second
        // face right and follow again; resetting the second, marked makeInactive, deactivates it.
        resetter.SendMessage("OnTriggerEnter2D", first.GetComponent<Collider2D>());
        Assert.Equal(new Vector3(2f, 3f, 0f), first.transform.position);
        Assert.True(spring.enabled);
        Assert.Equal(Direction.RIGHT, second.direction);
        Assert.True(second.entangledAndFollowingOtherBot);

        resetter.SendMessage("OnTriggerEnter2D", second.GetComponent<Collider2D>());
        Assert.False(second.gameObject.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void moversPushBotsEvenWhenHeldAndHomeAssignersKeepListedBotsOffASharedPlatform()
    {
        // A mover pushing right and a home assigner whose main and fallback platforms are 8 apart,
        // sharing the origin with two listed bots.
        GameObject root = MischiefScene.level();
        Collider2D platform = MischiefScene.terrain(root.transform, new Vector3(0f, -1f, 0f));
        Collider2D fallback = MischiefScene.terrain(root.transform, new Vector3(8f, -1f, 0f));
        BotMover mover = zone<BotMover>(root.transform, "Mover", Vector3.zero);
        mover.cardinalDirection = CardinalDirection.RIGHT;
        BotHomePlatformAssignerExtended assigner = zone<BotHomePlatformAssignerExtended>(root.transform, "Home", Vector3.zero);
        assigner.platform = platform.gameObject;
        assigner.fallbackPlatform = fallback.gameObject;
        BotController first = MischiefScene.bot(root.transform, Vector3.zero, BotType.Regular, "0b0b0b0b-0000-0000-0000-000000000001");
        BotController second = MischiefScene.bot(root.transform, new Vector3(1f, 0f, 0f), BotType.Regular, "0b0b0b0b-0000-0000-0000-000000000002");
        assigner.bots = new[] { first, second };
        MischiefScene.start(root);

        // Even a bot holding still is pushed past x 0.05 in six steps; leaving the mover sets the
        // lift velocity added to it back to zero.
        first.holdStill = true;
        mover.SendMessage("OnTriggerEnter2D", first.GetComponent<Collider2D>());
        EngineLoop.Step(6);
        Assert.True(first.transform.position.x > 0.05f);
        mover.SendMessage("OnTriggerExit2D", first.GetComponent<Collider2D>());
        Assert.Equal(Vector2.zero, first.liftVelocityModify);

        // The first bot to enter gets the main platform as home and as parent; the second,
        // entering while the first is on it, gets the fallback platform.
        assigner.SendMessage("OnTriggerEnter2D", first.GetComponent<Collider2D>());
        assigner.SendMessage("OnTriggerEnter2D", second.GetComponent<Collider2D>());
        Assert.Equal(platform.gameObject, first.homePlatform);
        Assert.Equal(platform.transform, first.transform.parent);
        Assert.Equal(fallback.gameObject, second.homePlatform);
        Assert.Equal(fallback.transform, second.transform.parent);
        // A platform collider entering either kind of assigner must not raise an exception.
        assigner.SendMessage("OnTriggerEnter2D", platform);
        zone<BotHomePlatformAssigner>(root.transform, "Home 2", Vector3.zero).SendMessage("OnTriggerEnter2D", platform);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
