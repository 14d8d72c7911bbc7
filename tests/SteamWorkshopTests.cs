using System;
using System.IO;
using System.Linq;
using Steamworks;
using Steamworks.Ugc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class SteamWorkshopTests : GameTest
{
    readonly TextWriter console = Console.Out;
    /// <summary>
    /// Receives everything written to Console while a test runs, so assertions can search the log
    /// text.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    public SteamWorkshopTests()
    {
        WidgetSatchelPlatform.ecosystem = WidgetSatchelPlatform.STEAM;
        SteamIntegration.onSteamOverlayEvent = null;
        SteamClient.InitFailure = null;
        SFB.StandaloneFileBrowser.ChosenFiles = Array.Empty<string>();
        Editor.Submitted.Clear();
        // Must come after the static resets; from here until Dispose, console output goes only to
        // the buffer.
        Console.SetOut(log);
    }

    public override void Dispose()
    {
        // Restores the writer captured at construction so later tests write to the real console
        // again.
        Console.SetOut(console);
        WidgetSatchelPlatform.ecosystem = WidgetSatchelPlatform.STEAM;
        SteamClient.InitFailure = null;
        base.Dispose();
    }

    // Steam starts with the game and its overlay reaches the game's listeners.
    [Fact]
    public void steamStartsAndReportsTheOverlay()
    {
        bool overlay = false;
        // The handler records the latest value the overlay event passes, so the assertion below
        // only passes if the event reached this subscriber.
        SteamIntegration.onSteamOverlayEvent += value => overlay = value;
        new GameObject("Steam").AddComponent<SteamIntegration>();
        // One step lets the new component start and bring up the client before the app id and
        // validity are checked.
        EngineLoop.Step();
        Assert.Equal(480u, SteamClient.AppId);
        Assert.True(SteamClient.IsValid);
        Assert.Contains("Steam initialized.", log.ToString());

        SteamFriends.RaiseGameOverlayActivated();
        Assert.True(overlay);
    }

    [Fact]
    public void failedSteamStartLeavesTheGameWithoutAnEcosystem()
    {
        SteamClient.InitFailure = new Exception("Steam is not running");
        bool overlay = false;
        SteamIntegration.onSteamOverlayEvent += value => overlay = value;
        new GameObject("Steam").AddComponent<SteamIntegration>();
        EngineLoop.Step();
        Assert.Equal(WidgetSatchelPlatform.NONE, WidgetSatchelPlatform.ecosystem);
        SteamFriends.RaiseGameOverlayActivated();
        // The overlay event must not reach the listener once start-up has failed, and the failure
        // must not leave an uncaught exception in the engine loop.
        Assert.False(overlay);
        Assert.Empty(EngineLoop.Exceptions);
    }

    /// <summary>
    /// Creates a named child of parent carrying one new component of type T and returns that
    /// component.
    /// </summary>
    static T child<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }

    static GameObject child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    /// <summary>
    /// Menus get an Animator because the tests check their On and Off states through it.
    /// </summary>
    static MenuController menu(GameObject root, string name)
    {
        MenuController m = child<MenuController>(root, name);
        m.gameObject.AddComponent<Animator>();
        return m;
    }

    /// <summary>
    /// Builds a localized string asset that holds only an English value.
    /// </summary>
    static LocalizedStringObject text(string english) =>
        InputTests.asset<LocalizedStringObject>(o => o.localizedString = new LocalizedString { [LanguageOption.English] = english });

    /// <summary>The title scene's objects that the Workshop page uses.</summary>
    static TitleScreenController titleScene(GameObject root)
    {
        // The root passed in is still inactive, so no component added here starts until the caller
        // activates it after wiring.
        TitleScreenController title = child<TitleScreenController>(root, "Title Screen");
        title.eventSystem = child<EventSystem>(root, "EventSystem");
        title.prompts = child<PromptsController>(root, "Prompts");
        title.prompts.gameObject.AddComponent<RectTransform>();
        (title.mainMenu, title.playMenu, title.gameAMenu, title.gameBMenu, title.gameCMenu, title.steamWorkshopMenu, title.steamWorkshopPreviewMenu) =
            (menu(root, "Main"), menu(root, "Play"), menu(root, "Game A"), menu(root, "Game B"), menu(root, "Game C"), menu(root, "Workshop"), menu(root, "Workshop Preview"));
        title.debugMenu = child(root, "Debug");
        title.youSureModalUploadSocks = child(root, "Upload Modal");
        TitleScreenSprocketRandomizer sprocket = child<TitleScreenSprocketRandomizer>(root, "Sprocket");
        sprocket.gameObject.AddComponent<Animator>();
        GameObject s = sprocket.gameObject;
        (sprocket.armUnanarmed, sprocket.armWrench, sprocket.armEmpty, sprocket.armMagnet, sprocket.leftBoot, sprocket.rightBoot, sprocket.antigrav, sprocket.keysCard) =
            (child(s, "Arm"), child(s, "Wrench"), child(s, "Empty"), child(s, "Magnet"), child(s, "Boot L"), child(s, "Boot R"), child(s, "Antigrav"), child(s, "Key"));
        (sprocket.leftSock, sprocket.rightSock) = (child<SpriteRenderer>(s, "Sock L"), child<SpriteRenderer>(s, "Sock R"));
        sprocket.satchel = child<SatchelController>(s, "Satchel");
        sprocket.satchel.gameObject.AddComponent<Animator>();
        // sprocketRandomizer is a non-public instance field, so it is set through reflection.
        typeof(TitleScreenController).GetField("sprocketRandomizer", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(title, sprocket);
        // Each capture camera renders into its own texture; the preview camera's 512 by 512 size
        // matches the preview width asserted in the upload test.
        Camera camera(string name, int width, int height) { Camera c = child<Camera>(root, name); c.targetTexture = new RenderTexture(width, height, 24); return c; }
        (title.newSockMenuCamera, title.newSockPreviewCamera, title.newSockLeftCamera, title.newSockRightCamera) =
            (camera("Menu Camera", 400, 300), camera("Preview Camera", 512, 512), camera("Left Camera", 128, 128), camera("Right Camera", 128, 128));
        (title.newSockMenuLeft, title.newSockMenuRight, title.newSockPreviewLeft, title.newSockPreviewRight, title.newSockGameLeft, title.newSockGameRight, title.newSockPreviewUILeft, title.newSockPreviewUIRight) =
            (child<Image>(root, "1"), child<Image>(root, "2"), child<Image>(root, "3"), child<Image>(root, "4"), child<Image>(root, "5"), child<Image>(root, "6"), child<Image>(root, "7"), child<Image>(root, "8"));
        SavingIndicatorController indicator = child<SavingIndicatorController>(root, "Upload Indicator");
        // Sets the indicator to the uploading type, with Uploading and Uploaded as its two labels.
        indicator.indicatorType = IndicatorType.UPLOADING;
        indicator.canvas = indicator.gameObject.AddComponent<Canvas>();
        indicator.animator = indicator.gameObject.AddComponent<Animator>();
        indicator.textController = child<LocalizedTextController>(indicator.gameObject, "Label");
        child<TextMeshProUGUI>(indicator.textController.gameObject, "Text");
        (indicator.savingStringObject, indicator.savedStringObject) = (text("Uploading"), text("Uploaded"));
        title.uploadIndicator = indicator;
        return title;
    }

    // A chosen sock picture becomes the four Workshop images under New Socks/ and is submitted as a public item.
    [Fact]
    public void chosenSockPictureIsSavedAndSubmittedToTheWorkshop()
    {
        WidgetSatchelUtilities.loadAssetBundles();
        new GameObject("ControllerManager").AddComponent<ControllerManager>();
        string picture = Path.Combine(dataFolder, "argyle.png");
        // A blank 600 by 325 texture encoded as PNG gives the file browser a real, decodable
        // picture.
        File.WriteAllBytes(picture, new Texture2D(600, 325).EncodeToPNG());
        GameObject root = new GameObject("Title Scene");
        // The root stays inactive until all references are set and the scene preprocessor has run,
        // so Awake and OnEnable see a fully wired scene.
        root.SetActive(false);
        TitleScreenController title = titleScene(root);
        WidgetSatchelScenePreprocessor.preprocessScene();
        root.SetActive(true);
        run(1.2f);
        // The menu change is completed by hand, in order: main enabled, Workshop button, main
        // disabled, Workshop menu enabled.
        title.mainMenu.SendMessage("enableMenu");
        title.steamWorkshopButtonHandler();
        title.mainMenu.SendMessage("disableMenu");
        title.steamWorkshopMenu.SendMessage("enableMenu");

        SFB.StandaloneFileBrowser.ChosenFiles = new[] { picture };
        title.submitCustomSocksButtonHandler();
        // Two engine steps give the submission time to render and save the images before the
        // folder is read.
        EngineLoop.Step(2);
        string folder = Application.persistentDataPath + "/New Socks";
        Texture2D preview = new Texture2D(1, 1);
        Assert.True(preview.LoadImage(File.ReadAllBytes(folder + "/WORKSHOP_PREVIEW_IMAGE.png")));
        Assert.Equal(512, preview.width);
        Assert.Equal(new[] { "MENU_IMAGE.png", "SOCK_LEFT.png", "SOCK_RIGHT.png", "WORKSHOP_PREVIEW_IMAGE.png" },
            Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n));
        // The right game sprite starts at x 300, which is half of the 600-pixel picture's width.
        Assert.Equal(300f, title.newSockGameRight.sprite.rect.x);
        // Choosing a picture also moves the Workshop menu to its Off state.
        Assert.True(title.steamWorkshopMenu.animator.GetCurrentAnimatorStateInfo(0).IsName("Off"));

        title.newSocksNameExitHandler("Argyle");
        title.newSocksDescriptionExitHandler("Diamonds, both feet.");
        title.setTagRed(true);
        title.setTagCrew(true);
        // The upload button only opens the confirmation modal; the item is submitted by the
        // confirm handler that follows.
        title.uploadNewSocksButtonHandler();
        Assert.True(title.youSureModalUploadSocks.activeSelf);
        title.uploadNewSocksConfirmHandler();
        Editor item = Assert.Single(Editor.Submitted);
        Assert.Equal(("Argyle", "Diamonds, both feet.", folder, true), (item.Title, item.Description, item.ContentFolder, item.IsPublic));
        // Tags appear in the order the tag setters were called.
        Assert.Equal(new[] { "Red", "Crew" }, item.Tags);
        Assert.Contains("Success!: FalseTrue", log.ToString());
        // Confirming closes the modal again.
        Assert.False(title.youSureModalUploadSocks.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void cancelledOrUnreadablePictureSavesNothing()
    {
        WidgetSatchelUtilities.loadAssetBundles();
        new GameObject("ControllerManager").AddComponent<ControllerManager>();
        GameObject root = new GameObject("Title Scene");
        root.SetActive(false);
        TitleScreenController title = titleScene(root);
        WidgetSatchelScenePreprocessor.preprocessScene();
        root.SetActive(true);
        EngineLoop.Step();

        // ChosenFiles is still empty from the constructor, so this first call behaves like a
        // cancelled dialog.
        title.submitCustomSocksButtonHandler();
        string notes = Path.Combine(dataFolder, "notes.png");
        // Text under a .png name makes image decoding fail, which the code must log rather than
        // throw.
        File.WriteAllText(notes, "not a picture");
        SFB.StandaloneFileBrowser.ChosenFiles = new[] { notes };
        title.submitCustomSocksButtonHandler();
        EngineLoop.Step(2);
        // Neither case may create the folder or set a sprite.
        Assert.False(Directory.Exists(Application.persistentDataPath + "/New Socks"));
        Assert.Null(title.newSockMenuLeft.sprite);
        Assert.Contains("Failed to decode the image", log.ToString());
        Assert.Empty(EngineLoop.Exceptions);
    }
}
