using System;
using System.Collections.Generic;
using System.Reflection;
using Com.LuisPedroFonseca.ProCamera2D;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The pieces of a level that the fabricator, shuttlebay and cinematic jobs meet, built as the
/// scene holds them: inactive under one root until start() wakes the scene.
/// </summary>
public class FabScene
{
    public readonly GameObject root;
    public readonly PlayerController sprocket;
    public readonly Collider2D sprocketBody;
    public readonly ShopController shop;
    public readonly MusicController music;
    public readonly HudController hud;
    public readonly Camera camera;

    public FabScene()
    {
        WidgetSatchelUtilities.loadAssetBundles();
        // One ControllerManager serves the whole process and sits outside root, so it is already
        // awake when the level starts.
        if (!ControllerManager.instance) new GameObject("ControllerManager").AddComponent<ControllerManager>();
        root = new GameObject("Level");
        // Kept inactive so no Awake runs while parts are still being added; everything under root
        // wakes together in start().
        root.SetActive(false);
        child("GameManager", root).AddComponent<GameManager>();
        camera = add<Camera>("Main Camera", root);
        camera.gameObject.AddComponent<ProCamera2D>();
        // The music plays its tracks from Start; the jobs only set its shop flag.
        music = add<MusicController>("Music", root);
        music.enabled = false;
        // Depth 2 gives the music only engine components, no child scripts.
        wire(music, music.gameObject, 2);
        sprocket = hero(root);
        sprocketBody = sprocket.GetComponent<Collider2D>();
        shop = shopHud(root);
        hud = shop.HUDAnimator.gameObject.AddComponent<HudController>();
        // Wired after shopHud so the HUD animator the shop already holds is kept.
        wire(hud, hud.gameObject, 0);
    }

    public static GameObject child(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    public static T add<T>(string name, GameObject parent) where T : Component => child(name, parent).AddComponent<T>();

    /// <summary>A prefab asset: active itself, kept under an inactive holder, so a copy wakes where it is put.</summary>
    public static GameObject prefab(string name)
    {
        GameObject holder = new GameObject("Prefab " + name);
        // The holder being inactive keeps Awake off the prefab itself. The child stays active, so
        // a copy made with Instantiate wakes under its new parent.
        holder.SetActive(false);
        return child(name, holder);
    }

    public static T doohickey<T>(DoohickeyType type, int price) where T : DoohickeyObject
    {
        T item = ScriptableObject.CreateInstance<T>();
        item.doohickeyType = type;
        item.price = price;
        // The English name must be in place before the language handler runs, since that handler
        // builds the displayed texts from it.
        item.localizedName[LanguageOption.English] = type.ToString();
        item.sprite = new Sprite();
        item.onLanguageChangeHandler();
        return item;
    }

    /// <summary>
    /// The scene build step, which sees the scene as authored (active) without waking it, then
    /// Awake, OnEnable and the first frame.
    /// </summary>
    public void start()
    {
        // Runs while root is still inactive, so the preprocessor sees the hierarchy as authored
        // without any component waking.
        EngineLoop.InEditor(root, WidgetSatchelScenePreprocessor.preprocessScene);
        root.SetActive(true);
        // One frame lets Start run on everything before a test acts.
        EngineLoop.Step(1);
    }

    public static void touch(Component target, string message, Collider2D other) => target.gameObject.SendMessage(message, other);

    /// <summary>The player's input for one frame; a value set in frame N is read in frame N + 1.</summary>
    public static void press(int action, float value = 1f)
    {
        Rewired.ReInput.players.GetPlayer(0).SetAxis(action, value);
        EngineLoop.Step(1);
        // Resetting to zero and stepping again gives a release frame, so two calls in a row count
        // as two separate presses.
        Rewired.ReInput.players.GetPlayer(0).SetAxis(action, 0f);
        EngineLoop.Step(1);
    }

    /// <summary>
    /// The hero prefab: "Sprocket", tagged Player, with its body, satchel, attack, sprites and
    /// sounds; every part the prefab wires is a child of its own.
    /// </summary>
    public static PlayerController hero(GameObject parent)
    {
        GameObject go = child("Sprocket", parent);
        go.tag = "Player";
        go.layer = PhysicsLayer.PLAYER;
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<Animator>();
        SpriteAlphaFlash flash = go.AddComponent<SpriteAlphaFlash>();
        // Depth 2: the flash gets only engine components.
        wire(flash, go, 2);
        add<SubmarineTilt>("Tilt", go);
        PlayerController player = go.AddComponent<PlayerController>();
        player.bodyFlash = flash;
        player.satchelController = add<SatchelController>("Satchel", go);
        player.satchelController.gameObject.AddComponent<Animator>();
        // Wired after bodyFlash and satchelController are set, so wire() leaves those two in
        // place.
        wire(player, go, 0);
        // An AnimationCurve is not a Unity object, so wire() never fills it; it is set by
        // reflection because the field is private. It rises from height 0 to 1 over half a second.
        typeof(PlayerController).GetField("jumpHeightCurve", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(player, new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f)));
        return player;
    }

    /// <summary>
    /// Fields of exactly these types are left null by wire(); a subclass of one of them is still
    /// created. A PlayerController field therefore never gets a second hero.
    /// </summary>
    static readonly Type[] unwired = { typeof(MagnetController), typeof(PlayerController), typeof(ButtonPromptController), typeof(ShuttleRampController) };

    /// <summary>
    /// Gives each unset serialized object field a child holding that part, or an asset of its own;
    /// scripts only down to the second level (prompts, ramps and the magnet arm are wired by hand).
    /// </summary>
    public static void wire(object owner, GameObject go, int depth)
    {
        // The owner must derive from MonoBehaviour, since the walk up the base types stops only
        // there. Fields declared on MonoBehaviour and its bases are never touched.
        for (Type t = owner.GetType(); t != typeof(MonoBehaviour); t = t.BaseType) {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                // Only fields the serializer would see are filled, and one already set is kept.
                // That is why callers assign parts by hand before calling wire(). The null test
                // uses Unity's overloaded comparison, so a destroyed object counts as unset.
                if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || f.GetValue(owner) is UnityEngine.Object o && o != null) continue;
                if (f.FieldType == typeof(GameObject)) {
                    f.SetValue(owner, child(f.Name, go));
                } else if (f.FieldType == typeof(Transform)) {
                    f.SetValue(owner, child(f.Name, go).transform);
                } else if (typeof(Component).IsAssignableFrom(f.FieldType) && Array.IndexOf(unwired, f.FieldType) < 0 && (depth < 2 || !typeof(MonoBehaviour).IsAssignableFrom(f.FieldType))) {
                    Component part = child(f.Name, go).AddComponent(f.FieldType);
                    f.SetValue(owner, part);
                    // Each script part is wired on its own child, so nested parts sit under that
                    // child rather than under the owner.
                    if (part is MonoBehaviour) wire(part, part.gameObject, depth + 1);
                } else if (typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) && !typeof(ScriptableObject).IsAssignableFrom(f.FieldType)
                           && !typeof(Component).IsAssignableFrom(f.FieldType) && f.FieldType.GetConstructor(Type.EmptyTypes) != null) {
                    f.SetValue(owner, Activator.CreateInstance(f.FieldType));
                }
            }
        }
    }

    /// <summary>The HUD's fabricator shop, with its entry prefab.</summary>
    static ShopController shopHud(GameObject parent)
    {
        GameObject hud = child("HUD", parent);
        GameObject go = child("Shop", hud);
        go.AddComponent<Animator>();
        ShopController shop = go.AddComponent<ShopController>();
        // The HUD animator lives on the HUD parent, not on the shop; the constructor later puts
        // the HudController on that same object.
        shop.HUDAnimator = hud.AddComponent<Animator>();
        shop.entryParent = child("Entries", go);
        shop.prompts = add<PromptsController>("Prompts", go);
        shop.audioSource = go.AddComponent<AudioSource>();
        shop.sfxSelect = new List<AudioClip> { new AudioClip() };

        GameObject entry = prefab("Shop Entry");
        entry.AddComponent<Animator>();
        DoohickeyShopSlider slider = entry.AddComponent<DoohickeyShopSlider>();
        slider.shopImage = add<Image>("Image", entry);
        slider.nameText = add<TextMeshProUGUI>("Name", entry);
        slider.descriptionText = add<TextMeshProUGUI>("Description", entry);
        slider.priceText = add<TextMeshProUGUI>("Price", entry);
        slider.youGotItBanner = child("You Got It", entry);
        // The banner starts hidden; the shop shows it only for doohickeys already owned.
        slider.youGotItBanner.SetActive(false);
        shop.entryObject = entry;
        return shop;
    }

    /// <summary>A diagetic button prompt, as the fabricator's and the shuttle's doorways hold it.</summary>
    public static DiageticButtonPromptController prompt(GameObject parent)
    {
        GameObject go = child("Button Prompt", parent);
        go.AddComponent<Animator>();
        ButtonPromptController button = add<ButtonPromptController>("Prompt", go);
        button.doNotTranslate = true;
        button.doNotUpdatePromptImage = true;
        button.layoutGroupCacher = button.gameObject.AddComponent<LayoutGroupCacher>();
        button.contentSizeFitter = button.gameObject.AddComponent<ContentSizeFitter>();
        button.horizontalLayoutGroup = button.gameObject.AddComponent<HorizontalLayoutGroup>();
        return go.AddComponent<DiageticButtonPromptController>();
    }

    /// <summary>A fabricator as the level holds it, selling the given doohickeys.</summary>
    public T fabricator<T>(int levelID, int fabricatorID, params DoohickeyObject[] wares) where T : FabricatorController
    {
        // The name carries both ids, for example "Fabricator 2-1".
        GameObject go = child("Fabricator " + levelID + "-" + fabricatorID, root);
        T fab = go.AddComponent<T>();
        fab.levelID = levelID;
        fab.fabricatorID = fabricatorID;
        fab.doohickeyObjects = new List<DoohickeyObject>(wares);
        fab.shopZone = add<ShopZone>("Shop Zone", go);
        fab.shopZone.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        // A restored purchase moves this zone to a local y of 8000, which
        // aSavedPurchaseIsRestoredWhenTheLevelLoads checks.
        fab.shopZone.transform.localPosition = new Vector3(-2f, -4.5f);
        fab.shopZoneObject = fab.shopZone.gameObject;
        fab.shopZoneCameraTrigger = child("Shop Camera Trigger", go);
        fab.pickupZone = add<TriggerController>("Pickup Zone", go);
        fab.pickupZone.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        fab.collectableDoohickey = add<CollectableDoohickeyController>("Collectable Doohickey", go);
        fab.collectableDoohickey.spriteRenderer = fab.collectableDoohickey.gameObject.AddComponent<SpriteRenderer>();
        fab.collectableDoohickey.collectSfxPrefab = prefab("Collect Sfx");
        fab.collectableDoohickey.landSfxPrefab = prefab("Land Sfx");
        fab.widgetFeedPoint = child("Widget Feed Point", go);
        fab.widgetFeedPoint.transform.localPosition = new Vector3(0f, 3f);
        fab.widgetFeedPointParticleSystem = fab.widgetFeedPoint.AddComponent<ParticleSystem>();
        GameObject widget = prefab("Widget");
        widget.tag = "Widget";
        widget.AddComponent<Rigidbody2D>();
        widget.AddComponent<CircleCollider2D>().isTrigger = true;
        widget.AddComponent<WidgetController>();
        add<SpriteRenderer>("Sprite", widget);
        fab.widgetPrefab = widget;
        fab.fabricatorProximityTrigger = go.AddComponent<CircleCollider2D>();
        fab.backgroundCamshakeAndRumble = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        fab.startupSoundCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        fab.startupSound = go.AddComponent<AudioSource>();
        fab.RumbleSound1 = go.AddComponent<AudioSource>();
        fab.RumbleSound2 = go.AddComponent<AudioSource>();
        fab.RumbleSound3 = go.AddComponent<AudioSource>();
        fab.fireLoopSound = go.AddComponent<AudioSource>();
        fab.ItemReadySound = go.AddComponent<AudioSource>();
        fab.fluidAnimator = add<Animator>("Fluid", go);
        fab.dropStartPoint = child("Drop Start", go);
        fab.dropEndPoint = child("Drop End", go);
        // The prompt field is private, so it is set by reflection.
        typeof(FabricatorController).GetField("diageticButtonPrompt", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(fab, prompt(go));
        return fab;
    }

    /// <summary>The tutorial room beside a fabricator, one display per doohickey and two exits.</summary>
    public TutorialRoomController tutorialRoom()
    {
        TutorialRoomController room = add<TutorialRoomController>("Tutorial Room", root);
        room.nothing = child("Nothing", room.gameObject);
        room.wrench = child("Wrench", room.gameObject);
        room.boots = child("Boots", room.gameObject);
        room.magnet = child("Magnet", room.gameObject);
        room.key = child("Key", room.gameObject);
        room.antigrav = child("Antigrav", room.gameObject);
        room.passageExit = child("Passage", room.gameObject);
        room.chuteExit = child("Chute", room.gameObject);
        return room;
    }
}

public class FabricatorTests : GameTest
{
    public FabricatorTests()
    {
        reset();
    }

    /// <summary>The static state of the shop, the HUD, the shuttle and the feats, as a fresh start leaves it.</summary>
    public static void reset()
    {
        // These statics outlive a single scene, so every test clears them first. xUnit builds a
        // new FabricatorTests for each test, which runs this each time.
        ShopController.instance = null;
        HudController.allowPause = true;
        HudController.idlePromptsAllowed = false;
        HudController.idlePromptsUp = false;
        HudController.idlePromptsTimer = 0f;
        GameManager.timerEnabled = false;
        ShuttleController.controlsEnabled = true;
        MischiefScoreDisplay.suppressDisplay = false;
        ModalBoxController.onModalDismissed = null;
        MischiefManager.cachedFeats.Clear();
    }

    static string selected(ShopController shop) => shop.selectedDoohickey.doohickeyObject.doohickeyType.ToString();

    [Fact]
    public void buyingAToolPaysTheFabricatorAndTheToolIsPickedUp()
    {
        FabScene scene = new FabScene();
        FabricatorController fabricator = scene.fabricator<FabricatorController>(2, 1,
            FabScene.doohickey<DoohickeyObject>(DoohickeyType.Wrench, 5), FabScene.doohickey<DoohickeyObject>(DoohickeyType.Key, 10));
        TutorialRoomController room = scene.tutorialRoom();
        fabricator.attachedTutorialRoom = room;
        scene.start();
        GameManager.currentGameData.widgets = 30;

        // Walking in opens the shop on the menu layout; the stick and the buy button answer half a second later.
        FabScene.touch(fabricator.shopZone, "OnTriggerEnter2D", scene.sprocketBody);
        Assert.Equal(WidgetSatchelInputLayout.Joystick.MENU, ControllerManager.currentInputLayout);
        Assert.True(Rewired.ReInput.players.GetPlayer(0).controllers.maps.IsEnabled(Rewired.ControllerType.Keyboard, 0, WidgetSatchelInputLayout.Keyboard.MENU));
        Assert.True(scene.music.inTheShop);
        EngineLoop.RunSeconds(0.6f);
        Assert.True(scene.shop.shopOpen);
        // Entries keep the order of the wares passed to fabricator().
        Assert.Equal(new[] { "5", "10" }, Array.ConvertAll(scene.shop.entryParent.GetComponentsInChildren<DoohickeyShopSlider>(), s => s.priceText.text));
        FabScene.press(WidgetSatchelAction.SELECT_HORIZONTAL, -1f);
        Assert.Equal("Key", selected(scene.shop));
        FabScene.press(WidgetSatchelAction.CONFIRM);
        Assert.False(scene.shop.shopOpen);
        Assert.True(fabricator.status.successfulPurchaseMade);

        // The fabricator pulls the price from the satchel, shakes, and drops the tool in the pickup zone.
        EngineLoop.RunSeconds(7.5f);
        // 30 widgets minus the key's price of 10 leaves 20, and all 10 count as fed to
        // fabricators.
        Assert.Equal(20, GameManager.currentGameData.widgets);
        Assert.Equal(10, GameManager.currentGameData.widgetsFedToFabricators);
        // Every widget sent into the feed point has been consumed by now.
        Assert.Null(GameObject.Find("Widget(Clone)"));
        // The shake preset carries the level id, 2 here.
        Assert.Equal("Fabricator 2", ProCamera2DShake.Instance.LastPreset);
        Assert.Contains(2, GameManager.currentGameData.levelsWhereFabricatorsAreDestroyed);
        Assert.True(fabricator.pickupZone.gameObject.activeSelf);
        Assert.True(room.key.activeSelf);
        Assert.False(room.nothing.activeSelf);

        FabScene.touch(fabricator.pickupZone, "OnTriggerEnter2D", scene.sprocketBody);
        Assert.Equal(new List<DoohickeyType> { DoohickeyType.Key }, GameManager.currentGameData.ownedDoohickies);
        Assert.True(scene.sprocket.ownKey);
        Assert.True(fabricator.status.doohickeyCollected);
        Assert.False(fabricator.pickupZone.gameObject.activeSelf);

        // Two seconds after the drop the fabricator burns, and that is mischief.
        EngineLoop.RunSeconds(2.1f);
        Assert.True(fabricator.widgetFeedPointParticleSystem.isPlaying);
        // The burning fabricator scores 1000 mischief.
        Assert.Equal(1000, GameManager.currentGameData.mischiefScore);
        Assert.Empty(EngineLoop.Exceptions);
    }

    static DoohickeyShopSlider[] entries(ShopController shop) => shop.entryParent.GetComponentsInChildren<DoohickeyShopSlider>();

    [Fact]
    public void aPurchaseIsRefusedForTooFewWidgetsOrAnOwnedTool()
    {
        FabScene scene = new FabScene();
        FabricatorController fabricator = scene.fabricator<FabricatorController>(1, 1,
            FabScene.doohickey<DoohickeyObject>(DoohickeyType.Wrench, 5), FabScene.doohickey<DoohickeyObject>(DoohickeyType.Boots, 10));
        GameManager.currentGameData.ownedDoohickies.Add(DoohickeyType.Wrench);
        scene.start();
        // Boots cost 10, so 9 is one short, while the owned wrench at 5 would be affordable.
        GameManager.currentGameData.widgets = 9;
        FabScene.touch(fabricator.shopZone, "OnTriggerEnter2D", scene.sprocketBody);
        EngineLoop.RunSeconds(0.6f);
        Assert.True(entries(scene.shop)[0].youGotItBanner.activeSelf);
        Assert.False(entries(scene.shop)[1].youGotItBanner.activeSelf);

        // The owned wrench is refused though affordable, the boots for one widget short.
        FabScene.press(WidgetSatchelAction.CONFIRM);
        Assert.True(entries(scene.shop)[0].GetComponent<Animator>().GetBool("Purchase Failure"));
        FabScene.press(WidgetSatchelAction.SELECT_HORIZONTAL, -1f);
        FabScene.press(WidgetSatchelAction.SELECT_HORIZONTAL, -1f);
        Assert.Equal("Boots", selected(scene.shop));
        FabScene.press(WidgetSatchelAction.CONFIRM);
        Assert.True(entries(scene.shop)[1].GetComponent<Animator>().GetBool("Purchase Failure"));
        EngineLoop.RunSeconds(3f);
        Assert.True(scene.shop.shopOpen);
        Assert.False(fabricator.status.successfulPurchaseMade);
        Assert.Equal(9, GameManager.currentGameData.widgets);

        // The price exactly is enough.
        GameManager.currentGameData.widgets = 10;
        FabScene.press(WidgetSatchelAction.CONFIRM);
        Assert.True(fabricator.status.successfulPurchaseMade);
        EngineLoop.RunSeconds(7.5f);
        Assert.Equal(0, GameManager.currentGameData.widgets);
        Assert.Equal(DoohickeyType.Boots, fabricator.collectableDoohickey.type);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void afterLeavingTheShopOnlyTheButtonReopensIt()
    {
        FabScene scene = new FabScene();
        FabricatorController fabricator = scene.fabricator<FabricatorController>(1, 2, FabScene.doohickey<DoohickeyObject>(DoohickeyType.Magnet, 10));
        scene.start();
        DiageticButtonPromptController prompt = fabricator.GetComponentInChildren<DiageticButtonPromptController>();
        Animator shopAnimator = scene.shop.GetComponent<Animator>();
        FabScene.touch(fabricator.shopZone, "OnTriggerEnter2D", scene.sprocketBody);
        EngineLoop.RunSeconds(0.6f);

        // Leaving gives gameplay input back and, while the hero stands in the zone, the prompt.
        FabScene.press(WidgetSatchelAction.BACK);
        Assert.False(scene.shop.shopOpen);
        Assert.True(shopAnimator.GetCurrentAnimatorStateInfo(0).IsName("ShopDisappear"));
        Assert.Equal(WidgetSatchelInputLayout.Joystick.DEFAULT, ControllerManager.currentInputLayout);
        Assert.False(scene.music.inTheShop);
        Assert.True(prompt.promptUp);
        FabScene.touch(fabricator.shopZone, "OnTriggerExit2D", scene.sprocketBody);
        Assert.False(prompt.promptUp);

        // Coming back shows the prompt instead of the shop; the swat button opens it.
        FabScene.touch(fabricator.shopZone, "OnTriggerEnter2D", scene.sprocketBody);
        EngineLoop.RunSeconds(1f);
        Assert.True(prompt.promptUp);
        Assert.True(shopAnimator.GetCurrentAnimatorStateInfo(0).IsName("ShopDisappear"));
        FabScene.press(WidgetSatchelAction.SWAT);
        Assert.False(prompt.promptUp);
        Assert.True(shopAnimator.GetCurrentAnimatorStateInfo(0).IsName("ShopAppear"));
        EngineLoop.RunSeconds(0.6f);
        Assert.True(scene.shop.shopOpen);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void aSavedPurchaseIsRestoredWhenTheLevelLoads()
    {
        // Level 3's fabricators 1 and 2 and level 0's keep their status under ids built from their numbers.
        GameManager.currentGameData.levelObjectsStatus[new Guid("00000000-0000-0000-0000-0000000f0031")] =
            new Status(SavableGameObjectType.FABRICATOR) { successfulPurchaseMade = true, purchasedDoohickey = DoohickeyType.Boots };
        GameManager.currentGameData.levelObjectsStatus[new Guid("00000000-0000-0000-0000-0000000f0032")] =
            new Status(SavableGameObjectType.FABRICATOR) { successfulPurchaseMade = true, purchasedDoohickey = DoohickeyType.Magnet, doohickeyCollected = true };
        GameManager.currentGameData.levelObjectsStatus[new Guid("00000000-0000-0000-0000-0000000f0001")] =
            new Status(SavableGameObjectType.FABRICATOR) { successfulPurchaseMade = true, purchasedDoohickey = DoohickeyType.Barrel, doohickeyCollected = true };
        FabScene scene = new FabScene();
        DoohickeyObject boots = FabScene.doohickey<DoohickeyObject>(DoohickeyType.Boots, 10);
        DoohickeyObject magnet = FabScene.doohickey<DoohickeyObject>(DoohickeyType.Magnet, 10);
        FabricatorController uncollected = scene.fabricator<FabricatorController>(3, 1, boots, magnet);
        FabricatorController collected = scene.fabricator<FabricatorController>(3, 2, boots, magnet);
        // Level 0's saved record is collected, so its floor is hidden on load.
        FabricatorLevel0 tutorial = scene.fabricator<FabricatorLevel0>(0, 1, FabScene.doohickey<FabricatableJunkObject>(DoohickeyType.Barrel, 3));
        tutorial.floor = FabScene.child("Floor", tutorial.gameObject);
        TutorialRoomController room = scene.tutorialRoom();
        uncollected.attachedTutorialRoom = room;
        scene.start();

        Assert.True(uncollected.status.successfulPurchaseMade);
        // Both restored purchases move their shop zones to y 8000, whether or not the tool was
        // collected.
        Assert.Equal(8000f, uncollected.shopZone.transform.localPosition.y);
        Assert.True(uncollected.pickupZone.gameObject.activeSelf);
        Assert.Same(boots.sprite, uncollected.collectableDoohickey.spriteRenderer.sprite);
        Assert.True(uncollected.widgetFeedPointParticleSystem.isPlaying);
        Assert.True(room.boots.activeSelf);
        Assert.Equal(8000f, collected.shopZone.transform.localPosition.y);
        Assert.False(collected.pickupZone.gameObject.activeSelf);
        Assert.False(tutorial.floor.activeSelf);

        FabScene.touch(uncollected.pickupZone, "OnTriggerEnter2D", scene.sprocketBody);
        Assert.Equal(new List<DoohickeyType> { DoohickeyType.Boots }, GameManager.currentGameData.ownedDoohickies);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void theTutorialFabricatorOpensAfterItsModalOnceAndDropsTheJunk()
    {
        FabScene scene = new FabScene();
        ModalBoxController modalBox = FabScene.add<ModalBoxController>("Modal Box", scene.root);
        FabScene.wire(modalBox, modalBox.gameObject, 0);
        // The root is still inactive here, so the search must include inactive children or it
        // finds nothing.
        modalBox.normalModal.buttonPrompt = FabScene.prompt(modalBox.gameObject).GetComponentInChildren<ButtonPromptController>(true);
        FabricatableJunkObject toolbox = FabScene.doohickey<FabricatableJunkObject>(DoohickeyType.Barrel, 3);
        toolbox.collectableObject = FabScene.prefab("Toolbox");
        FabricatorLevel0 fabricator = scene.fabricator<FabricatorLevel0>(0, 1, toolbox);
        fabricator.modalTrigger = FabScene.add<ModalTrigger>("Modal Trigger", fabricator.gameObject);
        fabricator.modalTrigger.modalContentObject = ScriptableObject.CreateInstance<ModalContentObject>();
        // The dropped junk is expected at this point, 6 units above the fabricator.
        fabricator.dropStartPoint.transform.localPosition = new Vector3(0f, 6f);
        scene.start();
        // The junk costs 3, so the purchase later empties the satchel to 0.
        GameManager.currentGameData.widgets = 3;

        FabScene.touch(fabricator.shopZone, "OnTriggerEnter2D", scene.sprocketBody);
        EngineLoop.Step(2);
        Assert.True(modalBox.modelBoxIsUp);
        Assert.Empty(EngineLoop.Exceptions);
        // Time stays stopped while the modal is up.
        Assert.Equal(0f, Time.timeScale);
        Assert.False(scene.shop.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShopAppear"));
        modalBox.normalModal.SendMessage("endModal");
        Assert.True(scene.shop.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShopAppear"));
        EngineLoop.RunSeconds(0.6f);
        FabScene.press(WidgetSatchelAction.CONFIRM);
        EngineLoop.RunSeconds(7.5f);
        GameObject dropped = GameObject.Find("Toolbox(Clone)");
        Assert.Equal(fabricator.dropStartPoint.transform.position, dropped.transform.position);
        Assert.Equal(DoohickeyType.Barrel, fabricator.status.purchasedDoohickey);
        Assert.Equal(0, GameManager.currentGameData.widgets);

        // A later modal no longer opens the shop.
        scene.shop.GetComponent<Animator>().Play("None");
        ModalBoxController.onModalDismissed?.Invoke();
        Assert.True(scene.shop.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("None"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void theSecretKeeperSlidesTheCameraBarrierAwayFromTheHero()
    {
        GameObject level = new GameObject("Level");
        FabricatorSecretKeeperController keeper = FabScene.add<FabricatorSecretKeeperController>("Secret Keeper", level);
        keeper.cameraBarrier = FabScene.child("Camera Barrier", keeper.gameObject);
        // The barrier starts at x 0.5. It slides 20 units away from the side the hero enters on:
        // to 20.5 from the left and to -19.5 from the right.
        keeper.cameraBarrier.transform.localPosition = new Vector3(0.5f, 2f);
        GameObject hero = new GameObject("Sprocket") { tag = "Player" };
        Collider2D body = hero.AddComponent<BoxCollider2D>();

        hero.transform.position = new Vector3(-3f, 0f);
        FabScene.touch(keeper, "OnTriggerEnter2D", body);
        EngineLoop.RunSeconds(1.6f);
        Assert.Equal(new Vector3(20.5f, 2f), keeper.cameraBarrier.transform.localPosition);
        Assert.False(keeper.cameraBarrier.activeSelf);

        FabScene.touch(keeper, "OnTriggerExit2D", body);
        // Leaving shows the barrier again at once, and it slides back to its start.
        Assert.True(keeper.cameraBarrier.activeSelf);
        EngineLoop.RunSeconds(1.6f);
        Assert.Equal(new Vector3(0.5f, 2f), keeper.cameraBarrier.transform.localPosition);

        hero.transform.position = new Vector3(3f, 0f);
        FabScene.touch(keeper, "OnTriggerEnter2D", body);
        EngineLoop.RunSeconds(1.6f);
        Assert.Equal(new Vector3(-19.5f, 2f), keeper.cameraBarrier.transform.localPosition);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
