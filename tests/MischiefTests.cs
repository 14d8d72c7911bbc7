/*
 * Drives the mischief and feat code through hand-built scenes: scores pushed past thresholds, a
 * trigger zone, the shuttlebay, tried-on socks, a boot that applies a global feat, and a socks
 * pickup shown in the modal box. Each test builds only the objects it needs with the helpers below
 * and sends engine messages itself. It advances the loop with run or EngineLoop.Step, then checks
 * the game data, the saved files and the HUD text. The constructor clears the static caches,
 * handlers and flags these tests touch, since statics outlive any single test. Several tests end
 * by asserting that the loop caught no exceptions.
 */
using static PlayScene;
using Steamworks;
using Steamworks.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MischiefTests : GameTest
{
    /// <summary>
    /// These are statics, so a feat cached, a handler added, a toast left up or a satchel weight
    /// set by an earlier test would otherwise carry into this one.
    /// </summary>
    public MischiefTests()
    {
        MischiefManager.cachedFeats.Clear();
        MischiefManager.onEarnedFeat = null;
        Achievement.Triggered.Clear();
        FeatToastController.toastIsUp = false;
        MischiefScoreDisplay.suppressDisplay = false;
        GameManager.satchelWeight = SatchelWeight.EMPTY;
    }

    /// <summary>
    /// Gives the child a RectTransform before the TextMeshProUGUI and returns the text component.
    /// </summary>
    static TextMeshProUGUI text(string name, Transform parent)
    {
        GameObject go = child(name, parent);
        go.AddComponent<RectTransform>();
        return go.AddComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// Holds only an English entry; the change handler is called so the object takes up that entry
    /// at once, without waiting for a language switch.
    /// </summary>
    static LocalizedStringObject localized(string english)
    {
        LocalizedStringObject so = ScriptableObject.CreateInstance<LocalizedStringObject>();
        so.localizedString[LanguageOption.English] = english;
        so.onLanguageChangeHandler();
        return so;
    }

    /// <summary>The HUD's score panel and feat banner, as the level's canvas holds them.</summary>
    static (MischiefScoreDisplay, FeatToastController) hud()
    {
        // The canvas stays inactive while every field is assigned, so no component wakes and reads
        // an unwired reference; activating it at the end wakes them together.
        GameObject canvas = new GameObject("HUD");
        canvas.SetActive(false);
        MischiefScoreDisplay display = child("Mischief", canvas.transform).AddComponent<MischiefScoreDisplay>();
        display.rectTransform = display.gameObject.AddComponent<RectTransform>();
        display.textMeshProText = text("Score", display.transform);
        display.fade = display.gameObject.AddComponent<Image>();
        display.animator = display.gameObject.AddComponent<Animator>();

        FeatToastController toast = child("Feat Toast", canvas.transform).AddComponent<FeatToastController>();
        toast.featText = text("Feat", toast.transform);
        toast.featIcon = toast.gameObject.AddComponent<Image>();
        toast.topBanner = child("Top", toast.transform).AddComponent<RectTransform>();
        toast.bottomBanner = child("Bottom", toast.transform).AddComponent<RectTransform>();
        toast.message = child("Message", toast.transform).AddComponent<LocalizedTextController>();
        // The test later reads the toast's message back through this TextMeshProUGUI under the
        // controller.
        text("Message Text", toast.message.transform);
        toast.messageReachCheckpoint = localized("Reach a checkpoint to save");
        toast.messageSaving = localized("Saving");
        toast.animator = toast.gameObject.AddComponent<Animator>();
        canvas.SetActive(true);
        // One step lets the newly woken display draw the current score before the caller checks
        // it.
        EngineLoop.Step();
        return (display, toast);
    }

    [Fact]
    public void mischiefPastAThresholdIsShownToastedAndAwardedAtTheNextCheckpoint()
    {
        SteamClient.Init(480);
        // Ten short of the threshold the next award crosses: 24,990 + 20 = 25,010, and the display
        // shows both with a thousands separator.
        GameManager.currentGameData.mischiefScore = 24990;
        (MischiefScoreDisplay display, FeatToastController toast) = hud();
        Assert.Equal("24,990", display.textMeshProText.text);

        // Half a second of loop time lets the score display and the toast catch up with the award.
        MischiefManager.awardMischief(20);
        run(0.5f);

        Assert.Equal(25010, GameManager.currentGameData.mischiefScore);
        Assert.Equal("25,010", display.textMeshProText.text);
        // The feat is earned into the current game at once but not yet awarded; the toast asks for
        // a checkpoint and no achievement fires.
        Feat feat = GameManager.currentGameData.featsEarned[FeatType.featPartialMischief];
        Assert.False(feat.awarded);
        Assert.Equal("\"Partial Mischief\"", toast.featText.text);
        Assert.Equal("Reach a checkpoint to save", toast.message.GetComponentInChildren<TextMeshProUGUI>().text);
        Assert.True(toast.animator.GetBool("launchToast"));
        Assert.Empty(Achievement.Triggered);

        // The checkpoint is what awards it: the feat is flagged, copied into the persistent data,
        // reported as an achievement under the enum's name, and dropped from the cache.
        SaveOperations.checkpointReached(GameManager.currentGameData, EnterPointType.CHECKPOINT_1);

        Assert.True(feat.awarded);
        Assert.True(SaveOperations.persistentGameData.featsAwarded.ContainsKey(FeatType.featPartialMischief));
        Assert.Equal(new[] { "featPartialMischief" }, Achievement.Triggered);
        Assert.Empty(MischiefManager.cachedFeats);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void aGlobalFeatIsAppliedToTheSlotsAtBootAndAnOlderSaveStillReachesItsCheckpoint()
    {
        // Slot B reaches disk before the global feat exists; the persistent data holding featHead
        // is written afterwards.
        SaveOperations.writeGameData(new GameData(GameDataSlot.B));
        SaveOperations.persistentGameData.globalFeatsEarned.Add(FeatType.featHead, new Feat(FeatType.featHead, System.DateTime.Now) { awarded = true });
        SaveOperations.writePersistentGameData();

        // The next start of the program: nothing cached, no game chosen yet, the splash wakes.
        SaveOperations.gameDatas_CACHE.Clear();
        SaveOperations.persistentGameData_CACHE = null;
        GameManager.currentGameData = null;
        // Activating the splash runs its start-up code, after which the slots are read back and
        // inspected below.
        GameObject splash = new GameObject("SplashScreen");
        splash.SetActive(false);
        SplashScreenController controller = splash.AddComponent<SplashScreenController>();
        controller.animator = splash.AddComponent<Animator>();
        controller.audioSource = splash.AddComponent<AudioSource>();
        controller.audioMixer = new UnityEngine.Audio.AudioMixer();
        splash.SetActive(true);
        Assert.Empty(EngineLoop.Exceptions);

        // After boot, slot A's current snapshot and the NEW slot's level 3 snapshot carry the
        // global feat, while slot B's current snapshot, saved before the feat, does not.
        Assert.True(SaveOperations.gameDatas[GameDataSlot.A][GameDataSnapshot._current].featsEarned.ContainsKey(FeatType.featHead));
        Assert.True(SaveOperations.gameDatas[GameDataSlot.NEW][GameDataSnapshot._level3].featsEarned.ContainsKey(FeatType.featHead));
        Assert.False(SaveOperations.gameDatas[GameDataSlot.B][GameDataSnapshot._current].featsEarned.ContainsKey(FeatType.featHead));

        // Slot B still plays on: its score of 77 goes out through the checkpoint and is read back
        // from the file after two seconds of loop time.
        SaveOperations.setCurrentGameData(SaveOperations.gameDatas[GameDataSlot.B][GameDataSnapshot._current]);
        GameManager.currentGameData.mischiefScore = 77;
        SaveOperations.checkpointReached(GameManager.currentGameData, EnterPointType.CHECKPOINT_2);
        run(2f);

        Assert.Equal(77, SaveOperations.getGameDataStandalone(GameDataSlot.B).mischiefScore);
        Assert.Empty(EngineLoop.Exceptions);
    }

    /// <summary>
    /// A bare collider tagged Player; the triggers in these tests accept it, while an Enemy-tagged
    /// one is ignored.
    /// </summary>
    static Collider2D playerCollider()
    {
        GameObject go = new GameObject("Player");
        go.tag = "Player";
        return go.AddComponent<BoxCollider2D>();
    }

    [Fact]
    public void aMistakeZoneCountsOnlyWithAHeavySatchelAndItsFeatIsSavedAtOnceAndOnlyOnce()
    {
        GameObject root = new GameObject("Level");
        root.SetActive(false);
        GameObject zone = PlayScene.child("Mistake Zone", root.transform);
        zone.AddComponent<SpriteRenderer>();
        // The zone is set to react to an AMPLE satchel.
        zone.AddComponent<MistakeZoneController>().satchelWeightTrigger = SatchelWeight.AMPLE;
        MischiefScene.start(root);
        Collider2D player = playerCollider();
        int toasts = 0;
        // Counts only the earnings announced with immediately set.
        MischiefManager.onEarnedFeat += (feat, immediately) => { if (immediately) toasts++; };

        // At 24 widgets the zone earns nothing and at 25 it does, so the satchel's weight for this
        // zone changes between those two counts.
        GameManager.currentGameData.widgets = 24;
        zone.SendMessage("OnTriggerEnter2D", player);
        Assert.Empty(GameManager.currentGameData.featsEarned);

        GameManager.currentGameData.widgets = 25;
        zone.SendMessage("OnTriggerEnter2D", player);
        // A second entry must not earn the feat again; the handler counts one.
        zone.SendMessage("OnTriggerEnter2D", player);

        // This feat is awarded and written out at once, to slot A's file and to the persistent
        // file, with no checkpoint.
        Assert.True(GameManager.currentGameData.featsEarned[FeatType.featHatcheth].awarded);
        Assert.Equal(1, toasts);
        Assert.True(SaveOperations.getGameDataStandalone(GameDataSlot.A).featsEarned.ContainsKey(FeatType.featHatcheth));
        Assert.True(SaveOperations.getPersistentGameDataStandalone().featsAwarded.ContainsKey(FeatType.featHatcheth));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void aBigAwardEarnsEveryThresholdReachedAndEachFeatOnce()
    {
        // 120,000 in one award earns three feats in that single call, in the key order asserted;
        // the extra point earns nothing new and all three stay cached.
        MischiefManager.awardMischief(120000);
        MischiefManager.awardMischief(1);

        Assert.Equal(new[] { FeatType.featEnoughMischief, FeatType.featPlentyMischief, FeatType.featPartialMischief }, GameManager.currentGameData.featsEarned.Keys);
        Assert.Equal(3, MischiefManager.cachedFeats.Count);

        // At 120,001 + 80,000 = 200,001 a fourth threshold is passed, adding featTotalMischief
        // after the other three.
        MischiefManager.awardMischief(80000);
        Assert.Equal(new[] { FeatType.featEnoughMischief, FeatType.featPlentyMischief, FeatType.featPartialMischief, FeatType.featTotalMischief }, GameManager.currentGameData.featsEarned.Keys);
    }

    [Fact]
    public void triedOnSocksCountOnceEachAndTheLastFeatBringsTheDoorShutFeat()
    {
        // Every feat but featVanity and featDoorShut is already earned, so featVanity is the last
        // one missing.
        foreach (FeatType type in System.Enum.GetValues(typeof(FeatType)))
            if (type != FeatType.featVanity && type != FeatType.featDoorShut)
                GameManager.currentGameData.featsEarned.Add(type, new Feat(type, System.DateTime.Now));

        // Ids 2 to 29 are 28 pairs; trying 29 again adds nothing and 40 makes 29 distinct pairs,
        // still short of featVanity.
        for (int id = 2; id <= 29; id++) MischiefManager.triedOnSocks(id);
        MischiefManager.triedOnSocks(29);
        MischiefManager.triedOnSocks(40);
        Assert.Equal(29, GameManager.currentGameData.socksTriedOn.Count);
        Assert.False(GameManager.currentGameData.featsEarned.ContainsKey(FeatType.featVanity));

        // The thirtieth distinct pair earns featVanity; with every other feat then held,
        // featDoorShut follows, giving 21 + 2 = 23 entries.
        MischiefManager.triedOnSocks(30);
        Assert.True(GameManager.currentGameData.featsEarned.ContainsKey(FeatType.featVanity));
        Assert.True(GameManager.currentGameData.featsEarned.ContainsKey(FeatType.featDoorShut));
        Assert.Equal(23, GameManager.currentGameData.featsEarned.Count);
    }

    [Fact]
    public void reachingTheShuttlebayChecksTimeKindnessAndWidgetsForThePlayerOnly()
    {
        GameObject bay = new GameObject("Shuttlebay");
        bay.AddComponent<ReachedShuttlebayManager>();
        GameObject bot = new GameObject("Bot");
        bot.tag = "Enemy";
        GameData game = GameManager.currentGameData;
        game.gameTimeElapsed = 2399f;
        game.fabricatedWrenchOnLevel1 = true;
        game.widgetsCollected = 50;

        // A collider tagged Enemy earns nothing.
        bay.SendMessage("OnTriggerEnter2D", bot.AddComponent<BoxCollider2D>());
        Assert.Empty(game.featsEarned);

        // For the player, 2,399 seconds, a wrench fabricated on level 1 with no bots wrenched, and
        // 50 widgets collected earn featSwift, featKindness and featInconvenience.
        bay.SendMessage("OnTriggerEnter2D", playerCollider());
        Assert.Equal(new[] { FeatType.featSwift, FeatType.featKindness, FeatType.featInconvenience }, game.featsEarned.Keys);

        // One step past each limit, 2,400 seconds, one bot wrenched and 51 widgets, earns none of
        // them.
        GameManager.currentGameData = game = new GameData(GameDataSlot.A);
        game.gameTimeElapsed = 2400f;
        game.fabricatedWrenchOnLevel1 = true;
        game.botsWrenched = 1;
        game.widgetsCollected = 51;
        bay.SendMessage("OnTriggerEnter2D", playerCollider());
        Assert.Empty(game.featsEarned);
    }

    /// <summary>The level's modal box with its normal layout, as the HUD canvas holds it.</summary>
    static ModalBoxController modalBox(Transform root)
    {
        GameObject go = PlayScene.child("Modal Box", root);
        ModalBoxController box = go.AddComponent<ModalBoxController>();
        box.normalModal = PlayScene.child("Normal Modal", go.transform).AddComponent<ModalAtlas>();
        PlayScene.wire(box.normalModal, typeof(ButtonPromptController), typeof(LayoutGroupCacher));
        box.normalModal.buttonPrompt.doNotUpdatePromptImage = true;
        box.normalModal.buttonPrompt.buttonPromptObject = ScriptableObject.CreateInstance<ButtonPromptObject>();
        box.youFoundSomeSocksTitle = localized("You found some socks!");
        box.youFoundATrinketTitle = localized("You found a trinket!");
        return box;
    }

    [Fact]
    public void socksPickedUpAreFoundChasedIntoTheSatchelCollectedAndPutOnBareFeet()
    {
        // Bare feet, so the collected socks will be put on.
        GameManager.currentGameData.currentEquippedSocks = 0;
        GameObject root = MischiefScene.level();
        PlayerController player = MischiefScene.player(root.transform, Vector3.zero);
        ModalBoxController box = modalBox(root.transform);
        GameObject pickup = PlayScene.child("Socks 7", root.transform);
        // The pickup sits one unit from the player, and the chase curve is flat at 10 from start
        // to end.
        pickup.transform.position = new Vector3(1f, 0f, 0f);
        pickup.AddComponent<CircleCollider2D>().isTrigger = true;
        pickup.AddComponent<Animator>();
        TrinketController trinket = pickup.AddComponent<TrinketController>();
        PlayScene.wire(trinket);
        trinket.collectionParticles.AddComponent<SFX_PackageController>();
        trinket.collectionParticles.SetActive(false);
        trinket.collectionChaseCurve = AnimationCurve.Linear(0f, 10f, 1f, 10f);
        trinket.trinketObject = ScriptableObject.CreateInstance<TrinketObject>();
        trinket.trinketObject.type = LocalizedScriptableObjectType.Socks;
        trinket.trinketObject.trinketID = 7;
        trinket.trinketObject.localizedDecription[LanguageOption.English] = "Striped, and only slightly used.";
        trinket.trinketObject.onLanguageChangeHandler();
        MischiefScene.start(root);

        // Touching the pickup opens the modal with the sock's title and description and sets the
        // time scale to 0, so the second of loop time that follows does not collect them.
        pickup.SendMessage("OnTriggerEnter2D", player.GetComponent<Collider2D>());
        Assert.True(box.modelBoxIsUp);
        Assert.Equal("You found some socks!", box.normalModal.titleTextBox.text);
        Assert.Equal("Striped, and only slightly used.", box.normalModal.textBox.text);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(pickup.GetComponent<Animator>().GetBool("Collect"));
        run(1f);
        Assert.False(GameManager.currentGameData.socksCollectionStatus.ContainsKey(7));

        // Closing the modal lets the pickup finish: the socks are collected, equipped since the
        // feet were bare, recorded as tried on, and the sprite hidden.
        box.normalModal.SendMessage("endModal");
        run(1f);

        Assert.True(GameManager.currentGameData.socksCollectionStatus[7]);
        Assert.Equal(7, GameManager.currentGameData.currentEquippedSocks);
        Assert.Contains(7, GameManager.currentGameData.socksTriedOn);
        Assert.False(trinket.sprite.activeSelf);
        // Three more seconds and the pickup object is gone.
        run(3f);
        Assert.True(pickup == null);
        // With no player in the scene, collecting socks leaves the equipped pair unchanged and
        // throws nothing.
        GameManager.currentGameData.currentEquippedSocks = 0;
        Object.DestroyImmediate(player.gameObject);
        GameManager.onCollectSocks(8);
        Assert.Equal(0, GameManager.currentGameData.currentEquippedSocks);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
