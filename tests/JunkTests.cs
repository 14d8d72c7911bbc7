using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class JunkTests : GameTest
{
    public JunkTests()
    {
        LevelController.sprocketTransform = null;
        MischiefManager.cachedFeats.Clear();
    }

    static T junk<T>(Transform root, string name, Vector3 position, JunkSize size, int n) where T : JunkController
    {
        GameObject go = PlayScene.child(name, root);
        go.tag = "Junk";
        go.layer = PhysicsLayer.JUNK;
        go.transform.position = position;
        go.AddComponent<GuidComponent>().serializedGuid = "00000000-0000-0000-0000-0000000000" + n.ToString("00");
        T junk = go.AddComponent<T>();
        junk.body = go.AddComponent<Rigidbody2D>();
        junk.junkCollider = go.AddComponent<BoxCollider2D>();
        set(junk, "audioSource", go.AddComponent<AudioSource>());
        junk.collisionSounds = new List<AudioClip> { new AudioClip() };
        junk.junkSize = size;
        junk.awardPointsForMoving = true;
        return junk;
    }

    static Collider2D hitbox(string tag, Transform parent)
    {
        GameObject go = PlayScene.child(tag, parent);
        go.tag = tag;
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        return box;
    }

    /// <summary>The level holds the player, whose position the junk's range listeners follow.</summary>
    static (GameObject, Transform) junkLevel(bool livePlayer = false)
    {
        GameObject root = MischiefScene.level();
        GameObject player = livePlayer ? MischiefScene.player(root.transform, Vector3.zero).gameObject : PlayScene.child("Player", root.transform);
        player.tag = "Player";
        LevelController.sprocketTransform = player.transform;
        return (root, player.transform);
    }

    static void land(JunkController junk, Collider2D on, float speed = 1f)
    {
        junk.SendMessage("OnCollisionEnter2D", new Collision2D(on, junk.junkCollider, new Vector2(0f, speed)));
    }

    [Fact]
    public void junkNearThePlayerWakesAndScoresForASwatThenForBeingMovedAndFlipped()
    {
        (GameObject root, Transform player) = junkLevel();
        Collider2D floor = MischiefScene.terrain(root.transform, new Vector3(0f, -1f, 0f));
        JunkController crate = junk<JunkController>(root.transform, "Crate", new Vector3(3f, 0f, 0f), JunkSize.SMALL, 1);
        crate.awardPointsForFlipping = true;
        MischiefScene.start(root);
        Assert.False(crate.enabled);
        EngineLoop.Step();
        Assert.True(crate.enabled);
        Assert.True(crate.body.simulated);
        run(4.1f);

        crate.SendMessage("OnTriggerEnter2D", hitbox("Swat", player));
        crate.SendMessage("OnTriggerEnter2D", hitbox("Swat", player));
        crate.transform.position = new Vector3(5.5f, 0f, 0f);
        crate.transform.eulerAngles = new Vector3(0f, 0f, 180f);
        land(crate, floor);

        Assert.True(crate.status.swatted && crate.status.moved && crate.status.flipped);
        Assert.Equal(1, GameManager.currentGameData.junkInterferedWith);
        Assert.Equal(2 * 10 + 20 + 5 * 10, GameManager.currentGameData.mischiefScore);
        Assert.Equal(floor.transform, crate.transform.parent);

        player.position = new Vector3(40f, 0f, 0f);
        EngineLoop.Step();
        Assert.False(crate.enabled);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void movedJunkScoresByItsSizeBandOnlyOnceAndOnlyAfterThePlayerInterfered()
    {
        (GameObject root, Transform player) = junkLevel(true);
        Collider2D floor = MischiefScene.terrain(root.transform, new Vector3(0f, -1f, 0f));
        JunkController tiny = junk<JunkController>(root.transform, "Tiny", new Vector3(1f, 0f, 0f), JunkSize.TINY, 1);
        JunkController giant = junk<JunkController>(root.transform, "Giant", new Vector3(2f, 0f, 0f), JunkSize.GIANT, 2);
        JunkController medium = junk<JunkController>(root.transform, "Medium", new Vector3(3f, 0f, 0f), JunkSize.MEDIUM, 3);
        Collider2D pusher = hitbox("Junk Pusher", player);
        MischiefScene.start(root);
        run(4.1f);

        tiny.SendMessage("OnTriggerEnter2D", hitbox("Swat", player));
        tiny.SendMessage("OnTriggerEnter2D", hitbox("Wrench Swing", player));
        Assert.False(tiny.status.wrenched);
        tiny.transform.position += new Vector3(1f, 0f, 0f);
        land(tiny, floor);
        Assert.Equal(20 + 10, GameManager.currentGameData.mischiefScore);

        player.GetComponent<Rigidbody2D>().velocity = new Vector2(4.9f, 0f);
        giant.SendMessage("OnTriggerEnter2D", pusher);
        Assert.False(giant.status.touched);
        player.GetComponent<Rigidbody2D>().velocity = new Vector2(5f, 0f);
        giant.SendMessage("OnTriggerEnter2D", pusher);
        giant.transform.position += new Vector3(4.9f, 0f, 0f);
        land(giant, floor);
        Assert.False(giant.status.moved);
        giant.transform.position += new Vector3(0.2f, 0f, 0f);
        land(giant, floor);
        Assert.Equal(30 + 10 + 160, GameManager.currentGameData.mischiefScore);

        medium.transform.position += new Vector3(3f, 0f, 0f);
        land(medium, floor);
        medium.SendMessage("OnTriggerEnter2D", hitbox("Swat", player));
        land(medium, floor);
        Assert.True(medium.status.moved);
        Assert.Equal(200 + 20, GameManager.currentGameData.mischiefScore);
        Assert.Equal(3, GameManager.currentGameData.junkInterferedWith);
        Assert.Empty(EngineLoop.Exceptions);
    }

    /// <summary>An exploding barrel prefab: lights, steam, a hidden explosion and hidden pieces that are junk themselves.</summary>
    static ExplodingJunkController explodingBarrel(Transform root, Vector3 position)
    {
        ExplodingJunkController barrel = junk<ExplodingJunkController>(root, "Barrel", position, JunkSize.MEDIUM, 10);
        barrel.gameObject.tag = "Barrel";
        barrel.awardPointsForExploding = true;
        barrel.awardPointsForMoving = false;
        barrel.gameObject.AddComponent<Animator>();
        barrel.barrel = PlayScene.child("Barrel Art", barrel.transform);
        barrel.steam = PlayScene.child("Steam", barrel.transform);
        barrel.steam.AddComponent<ParticleSystem>();
        barrel.explosion = PlayScene.child("Explosion", barrel.transform);
        barrel.explosion.tag = "Explosion";
        barrel.explosion.AddComponent<CircleCollider2D>().isTrigger = true;
        barrel.explosion.SetActive(false);
        barrel.pieces = PlayScene.child("Pieces", barrel.transform);
        barrel.pieces.SetActive(false);
        for (int i = 0; i < 2; i++)
            barrel.piecesObjects.Add(junk<BarrelPieceController>(barrel.pieces.transform, "Piece", position, JunkSize.TINY, 11 + i).gameObject);
        barrel.explosionSounds = new List<AudioClip> { new AudioClip() };
        return barrel;
    }

    [Fact]
    public void aBarrelExplodesOnTheFourthWellSpacedHitUnlessHeldByAProtectingZoneAndItsPiecesScoreUpToTheirLimit()
    {
        (GameObject root, Transform player) = junkLevel();
        ExplodingJunkController barrel = explodingBarrel(root.transform, new Vector3(2f, 0f, 0f));
        Collider2D hull = hitbox("Hull", barrel.transform);
        BarrelRotationEnforcer upright = PlayScene.child("Upright Zone", root.transform).AddComponent<BarrelRotationEnforcer>();
        upright.protectFromHits = true;
        JunkController crate = junk<JunkController>(root.transform, "Crate", new Vector3(4f, 0f, 0f), JunkSize.SMALL, 20);
        MischiefScene.start(root);
        run(4.1f);
        Collider2D wrench = hitbox("Wrench Swing", player);

        barrel.transform.eulerAngles = new Vector3(0f, 0f, 30f);
        upright.SendMessage("OnTriggerEnter2D", hull);
        Assert.Equal(0f, barrel.transform.eulerAngles.z);
        Assert.True(barrel.body.freezeRotation);
        barrel.SendMessage("OnTriggerEnter2D", wrench);
        Assert.Equal(0, barrel.currentIndicators);
        upright.SendMessage("OnTriggerExit2D", hull);
        Collider2D loose = new GameObject("Loose").AddComponent<BoxCollider2D>();
        foreach (string m in new[] { "OnTriggerEnter2D", "OnTriggerStay2D", "OnTriggerExit2D" }) upright.SendMessage(m, loose);

        barrel.SendMessage("OnTriggerEnter2D", wrench);
        barrel.SendMessage("OnTriggerEnter2D", wrench);
        Assert.Equal(1, barrel.currentIndicators);
        for (int i = 0; i < 3; i++)
        {
            run(0.6f);
            barrel.SendMessage("OnTriggerEnter2D", wrench);
        }
        Assert.Equal(3, barrel.currentIndicators);
        Assert.True(barrel.status.exploded);
        Assert.Equal(1, GameManager.currentGameData.explosionsCaused);
        Assert.True(barrel.pieces.activeSelf && barrel.explosion.activeSelf);
        Assert.Equal(3 * 10 + 10 * 10, GameManager.currentGameData.mischiefScore);
        run(0.5f);
        Assert.False(barrel.explosion.GetComponent<CircleCollider2D>().enabled);

        JunkController piece = barrel.piecesObjects[0].GetComponent<JunkController>();
        for (int i = 0; i < 4; i++) land(piece, crate.junkCollider, 2f);
        Assert.Equal(130 + 3 * 10, GameManager.currentGameData.mischiefScore);
        run(5f);
        Assert.True(barrel.steam == null && barrel.explosion == null);
        barrel.SendMessage("OnTriggerEnter2D", wrench);
        Assert.Equal(1, GameManager.currentGameData.explosionsCaused);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void aWrenchedFboxShowsItsTrinketThatIsCollectableOnlyOnceTheLidAnimationEndsAndAnExplodedYboxDropsItsTrinket()
    {
        (GameObject root, Transform player) = junkLevel();
        FboxController fbox = junk<FboxController>(root.transform, "Fbox", new Vector3(1f, 0f, 0f), JunkSize.SMALL, 30);
        fbox.gameObject.AddComponent<Animator>();
        PlayScene.wire(fbox);
        fbox.trinket.AddComponent<CircleCollider2D>();
        PlayScene.child("Trinket Sprite", fbox.trinket.transform).AddComponent<SpriteRenderer>();
        YBoxController ybox = junk<YBoxController>(root.transform, "Ybox", new Vector3(3f, 0f, 0f), JunkSize.SMALL, 31);
        PlayScene.wire(ybox);
        ybox.trinket.AddComponent<CircleCollider2D>().enabled = false;
        ybox.trinket.SetActive(false);
        ybox.pieces.SetActive(false);
        MischiefScene.start(root);
        EngineLoop.Step();
        Collider2D trinketCollider = fbox.trinket.GetComponent<CircleCollider2D>();
        Assert.False(trinketCollider.enabled);
        Assert.False(fbox.trinket.GetComponentInChildren<SpriteRenderer>().enabled);

        fbox.SendMessage("OnTriggerEnter2D", hitbox("Wrench Swing", player));
        EngineLoop.Step(3);
        Assert.True(fbox.opened);
        Assert.True(fbox.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Fbox"));
        Assert.True(fbox.trinket.GetComponentInChildren<SpriteRenderer>().enabled);
        Assert.True(fbox.cover == null);
        Assert.False(trinketCollider.enabled);
        fbox.SendMessage("makeTrinketAvailable");
        Assert.True(trinketCollider.enabled);

        GameObject blast = new GameObject("Explosion");
        blast.tag = "Explosion";
        ybox.SendMessage("OnTriggerEnter2D", blast.AddComponent<CircleCollider2D>());
        Assert.False(ybox.gameObject.activeSelf);
        Assert.True(ybox.trinket.activeInHierarchy && ybox.pieces.activeInHierarchy);
        Assert.Null(ybox.trinket.transform.parent);
        Assert.True(ybox.trinket.GetComponent<CircleCollider2D>().enabled);
        Assert.Equal("Widgets", ybox.trinketSprite.sortingLayerName);
        Assert.Equal(3 * 10, GameManager.currentGameData.mischiefScore);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void aMonitorSwapsItsScreensOnEachVisibleHitAndBreaksOnceAtItsThreshold()
    {
        (GameObject root, Transform player) = junkLevel();
        Collider2D floor = MischiefScene.terrain(root.transform, new Vector3(0f, -1f, 0f));
        JunkMonitorController monitor = junk<JunkMonitorController>(root.transform, "Monitor", new Vector3(1f, 0f, 0f), JunkSize.SMALL, 40);
        monitor.awardPointsForMoving = false;
        monitor.awardPointsForBreaking = true;
        monitor.breakThreshold = 3;
        PlayScene.wire(monitor);
        monitor.onRenderer = monitor.on.AddComponent<SpriteRenderer>();
        monitor.offRenderer = monitor.off.AddComponent<SpriteRenderer>();
        monitor.off.SetActive(false);
        monitor.broken.SetActive(false);
        MischiefScene.start(root);
        EngineLoop.Step();

        land(monitor, floor);
        Assert.False(monitor.on.activeSelf);
        Assert.True(monitor.off.activeSelf);
        land(monitor, floor);
        land(monitor, floor);
        Assert.False(monitor.broken.activeSelf);
        land(monitor, floor);
        land(monitor, floor);
        EngineLoop.Step();

        Assert.True(monitor.status.broken);
        Assert.True(monitor.broken.activeSelf);
        Assert.True(monitor.on == null && monitor.off == null);
        Assert.Equal(10 * 10, GameManager.currentGameData.mischiefScore);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void pushersAimAlongTheSprocketsMotionOrTheBotsFacing()
    {
        GameObject root = MischiefScene.level();
        Rigidbody2D sprocket = PlayScene.child("Player", root.transform).AddComponent<Rigidbody2D>();
        GameObject shovel = PlayScene.child("Junk Pusher", sprocket.transform);
        AreaEffector2D push = shovel.AddComponent<AreaEffector2D>();
        shovel.AddComponent<JunkPusherController>().sproketRigidbody2D = sprocket;
        BotController bot = MischiefScene.bot(root.transform, Vector3.zero);
        GameObject plough = PlayScene.child("Bot Junk Pusher", bot.transform);
        AreaEffector2D botPush = plough.AddComponent<AreaEffector2D>();
        plough.AddComponent<JunkPusherBotController>().enemy = bot;
        MischiefScene.start(root);

        sprocket.velocity = new Vector2(0f, 3f);
        EngineLoop.Step();
        Assert.Equal(90f, push.forceAngle, 3);
        Assert.Equal(30f, push.forceMagnitude, 3);
        sprocket.velocity = Vector2.zero;
        EngineLoop.Step();
        Assert.Equal(0f, push.forceMagnitude);

        bot.direction = Direction.LEFT;
        plough.SendMessage("OnTriggerStay2D", sprocket.gameObject.AddComponent<BoxCollider2D>());
        Assert.Equal(180f, botPush.forceAngle, 3);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
