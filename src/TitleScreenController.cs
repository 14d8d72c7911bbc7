/*
 * Drives the title screen. It hooks each menu to shared enable and disable handlers and reads
 * controller input to open stats, a delete confirmation or a hidden debug menu. Save slots are
 * routed into scenes through SaveOperations and the transition screen. A second path builds a
 * custom sock submission: a chosen PNG is split into left and right sprites, four cameras render
 * views that saveCameraView writes into a New Socks folder, and createWorkshopItem uploads that
 * folder with the chosen title, description and tags. Every menu change here also slides the
 * sprocket figure out and back in.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DigitalRuby.Tween;
using BrariZo;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Networking;
using System;
using System.IO;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using Steamworks.Ugc;
using SFB;

public class TitleScreenController : MenuScreenController {
    [Header("Menus")]
    public MenuController mainMenu;
    public MenuController playMenu;
    public MenuController gameAMenu;
    public MenuController gameBMenu;
    public MenuController gameCMenu;
    public MenuController optionsMenu;
    public MenuController steamWorkshopMenu;
    public MenuController steamWorkshopPreviewMenu;
    public GameObject youSureModalDeleteGame;
    public  GameObject youSureModalUploadSocks;
    /// <summary>
    /// Maps each save slot to its submenu. Awake fills in only A, B and C, and gameButtonHandler
    /// reads it, so a lookup for any other slot would throw.
    /// </summary>
    public Dictionary<GameDataSlot, MenuController> gameMenus = new Dictionary<GameDataSlot, MenuController>();

    [Header("Title Screen")]
    [SerializeField] private TitleScreenSprocketRandomizer sprocketRandomizer;
    /// <summary>
    /// Static, so the chosen slot and snapshot outlive this component; the delete handler reads the
    /// slot from here.
    /// </summary>
    public static GameDataSlot currentlySelectedGameDataSlot;
    public static GameDataSnapshot currentlySelectedGameDataSnapshot;

    public GameObject debugMenu;
    bool debugTimerEngaged = false;
    public bool useGameMenus;
    public GameObject workshopObjects;
    public static string labSceneName = "Localization Lab";

    // Reference to workshop cameras and things.
    public Camera newSockMenuCamera;
    /// <summary>
    /// Each of these cameras needs a targetTexture, because saveCameraView takes its size from that
    /// texture and reads its pixels.
    /// </summary>
    public Camera newSockPreviewCamera;
    public Camera newSockLeftCamera;
    public Camera newSockRightCamera;
    
    // For opening the sock textures
    Texture openedImage;

    /// <summary>
    /// openImageRoutine gives every left image the left half and every right image the right half
    /// of the opened pattern.
    /// </summary>
    public Image newSockMenuLeft;
    public Image newSockMenuRight;
    public Image newSockPreviewLeft;
    public Image newSockPreviewRight;
    public Image newSockGameLeft;
    public Image newSockGameRight;
    public Image newSockPreviewUILeft;
    public Image newSockPreviewUIRight;
    /// <summary>
    /// leftSprite and rightSprite are cut straight from the opened image, while newLeftSock and
    /// newRightSock are rebuilt from the rendered sock camera views.
    /// </summary>
    private Sprite leftSprite;
    private Sprite rightSprite;
    private Sprite newLeftSock;
    private Sprite newRightSock;

    // For creating new socks.
    Texture2D newSocksTexture2D;
    /// <summary>
    /// Name and description are filled only by the input exit handlers and stay null until those
    /// run; the file path is stored as a file URI.
    /// </summary>
    string newSocksName;
    string newSocksDescription;
    string newSocksFilePath;

    public GameObject nameMenuButton;
    public GameObject nameInputField;

    public GameObject descriptionMenuButton;
    public GameObject descriptionInputField;

    /// <summary>
    /// Each flag is set by its own setter from the UI and read once by createWorkshopItem; all of
    /// them start false.
    /// </summary>
    bool tagRed = false;
    bool tagOrange = false;
    bool tagYellow = false;
    bool tagGreen = false;
    bool tagBlue = false;
    bool tagPurple = false;
    bool tagPink = false;
    bool tagWhite = false;
    bool tagBlack = false;
    bool tagGray = false;
    bool tagMatched = false;
    bool tagMismatched = false;
    bool tagCrew = false;
    bool tagDress = false;
    bool tagQuarter = false;
    bool tagNovelty = false;
    bool tagSlippers = false;

    public SavingIndicatorController uploadIndicator;

    // On awake, setup our game datas and get our menus set.
    public override void Awake() {

        base.Awake();

        // The debug menu starts hidden; only the debug timer's completion toggles it.
        debugMenu.SetActive(false);

        // Setup our game data.
        if (!SplashScreenController.firstRun) {
            // Every later load of the title screen runs setupGameData. On the first run only the
            // flag is cleared, so the setup is skipped that once.
            SaveOperations.setupGameData();
        }
        else {
            SplashScreenController.firstRun = false;
        }

        // Set our initial time scale.
        Time.timeScale = GameManager.defaultTimeScale;

        // Setup our game menus.
        gameMenus[GameDataSlot.A] = gameAMenu;
        gameMenus[GameDataSlot.B] = gameBMenu;
        gameMenus[GameDataSlot.C] = gameCMenu;

        // Set up menu event delegates.
        mainMenu.onMenuDisabled += menuDisabledHandler;
        // Both handlers are inherited. Each menu listed here subscribes once per Awake, and
        // optionsMenu is not among them.
        mainMenu.onMenuEnabled += menuEnabledHandler;

        playMenu.onMenuDisabled += menuDisabledHandler;
        playMenu.onMenuEnabled += menuEnabledHandler;

        gameAMenu.onMenuDisabled += menuDisabledHandler;
        gameAMenu.onMenuEnabled += menuEnabledHandler;

        gameBMenu.onMenuDisabled += menuDisabledHandler;
        gameBMenu.onMenuEnabled += menuEnabledHandler;

        gameCMenu.onMenuDisabled += menuDisabledHandler;
        gameCMenu.onMenuEnabled += menuEnabledHandler;

        steamWorkshopMenu.onMenuDisabled += menuDisabledHandler;
        steamWorkshopMenu.onMenuEnabled += menuEnabledHandler;

        steamWorkshopPreviewMenu.onMenuDisabled += menuDisabledHandler;
        steamWorkshopPreviewMenu.onMenuEnabled += menuEnabledHandler;
    }

    private void Start() {

        // Make sure all menus are disabled.
        mainMenu.gameObject.SetActive(false);
        // All of these start inactive, so only the menu chosen by the intro timer appears.
        playMenu.gameObject.SetActive(false);
        steamWorkshopMenu.gameObject.SetActive(false);
        steamWorkshopPreviewMenu.gameObject.SetActive(false);

        // Bring up the mini menu.
        Timer _introTimer = new Timer(1000, () => {
            // Passing false for instantChange animates the main menu in, and the Idle state is
            // handed to the sprocket.
            changeMenu(mainMenu, false, "Idle");
        });
        _introTimer.start();
    }

    void Update() {
        
        // Check for player input on the title screen menus.
        if (!youSureModalUp && !textInputEnabled) {
            // No input is read until a current menu exists.
            if (currentMenu) {
                if (ControllerManager.getButtonDown(WidgetSatchelAction.BACK)) {
                    backHandler();
                }
                else if (ControllerManager.getButtonDown(WidgetSatchelAction.SELECT_HORIZONTAL) && currentMenu == playMenu) {
                    // Assumes the selected object is a save button with a GameButtonController.
                    // Stats open only when that slot is not a new game.
                    GameButtonController gameButtonController = eventSystem.currentSelectedGameObject.GetComponent<GameButtonController>();
                    if (!SaveOperations.saveDataIsNewGame(gameButtonController.gameDataSlot, gameButtonController.gameDataSnapshot)) {
                        statsButtonHandler();
                    }
                }
                else if (ControllerManager.getNegativeButtonDown(WidgetSatchelAction.SELECT_VERTICAL) && currentMenu == playMenu) {
                    // A negative press on the vertical select axis asks to delete the selected
                    // save, again only when it is not a new game.
                    GameButtonController gameButtonController = eventSystem.currentSelectedGameObject.GetComponent<GameButtonController>();
                    if (!SaveOperations.saveDataIsNewGame(gameButtonController.gameDataSlot, gameButtonController.gameDataSnapshot)) {
                        youSureModal = youSureModalDeleteGame;
                        engageYouSureModal();
                    }
                }
                else if (currentMenu == playMenu && !debugTimerEngaged && ControllerManager.getButton(WidgetSatchelAction.PAGE_LEFT) && ControllerManager.getButton(WidgetSatchelAction.PAGE_RIGHT)) {
                    startDebugTimer();
                    debugTimerEngaged = true;
                }
            }
        }
    }
    
    public void startDebugTimer() {
        Timer debugTimer = new Timer(1);

        // The lambdas capture the variable debugTimer, not its value, so stop and destroy act on
        // the timer created below with both handlers.
        Timer.TimerEvent onTickDebugTimer = () => {
            // Releasing either page button, or the flag being cleared, stops and destroys the
            // timer and resets the flag so the combo can start again.
            if (!debugTimerEngaged || !ControllerManager.getButton(WidgetSatchelAction.PAGE_LEFT) || !ControllerManager.getButton(WidgetSatchelAction.PAGE_RIGHT)) {
                debugTimer.stop(true);
                debugTimer.destroy();
                debugTimer = null;
                debugTimerEngaged = false;
            }
            Debug.Log("tick!");
        };

        Timer.TimerEvent onCompleteDebugTimer = () => {
            debugTimerEngaged = false;
            // Completion toggles the menu, so a second full hold hides it again. Selection then
            // returns to the play menu's first button.
            debugMenu.SetActive(!debugMenu.activeSelf);
            eventSystem.SetSelectedGameObject(playMenu.firstSelectedObject);
            Debug.Log("complete!");
        };

        debugTimer = new Timer(100, onCompleteDebugTimer, 50, onTickDebugTimer);
        debugTimer.start();
    }

    public override void backHandler() {
        base.backHandler();
    }

    // Start function which changes to the next menu.
    public void playButtonHandler() {
        changeMenu(playMenu);
    }

    public void optionsButtonHandler() {
        changeMenu(optionsMenu);
    }

    public void creditsButtonHandler() {

        // The current game data is cleared first, so no save is active when the credits scene
        // loads.
        SaveOperations.setCurrentGameData(null);
        transitionScreen.transitionToScene(WidgetSatchelScene.creditsScreen, false, true);
    }

    public void steamWorkshopButtonHandler() {
        changeMenu(steamWorkshopMenu);
    }

    // Exits the game.
    public void exitGame() {
        Application.Quit();
    }

    // Pointed to by our game's button listener objects.
    public void gameButtonHandler(GameDataSlot gameDataSlot, GameDataSnapshot gameDataSnapshot) {

        useGameMenus = false;

        // useGameMenus is cleared just above, so only a _complete snapshot opens the slot's
        // submenu; every other snapshot loads straight into a scene.
        if (gameDataSnapshot == GameDataSnapshot._complete || useGameMenus) {
            changeMenu(gameMenus[gameDataSlot]);
        }

        else {
            // An older snapshot is fetched through getGameData and relabelled _current once
            // loaded. The current snapshot is taken directly from the gameDatas table.
            if (gameDataSnapshot != GameDataSnapshot._current) {
                SaveOperations.setCurrentGameData(SaveOperations.getGameData(gameDataSlot, gameDataSnapshot));
                GameManager.currentGameData.snapshot = GameDataSnapshot._current;
            }
            else {
                SaveOperations.setCurrentGameData(SaveOperations.gameDatas[gameDataSlot][gameDataSnapshot]);
            }
            
            // A new game clears its flag, records the title screen as its scene and moves to the
            // scene SceneManifest lists after the title screen. An existing game resumes at its
            // stored currentScene.
            if (GameManager.currentGameData.newGame) {
                GameManager.currentGameData.newGame = false;
                GameManager.currentGameData.currentScene = WidgetSatchelScene.titleScreen;
                transitionScreen.transitionToScene(SceneManifest.nextScene[WidgetSatchelScene.titleScreen], false, true);
            } 
            else {
                transitionScreen.transitionToScene(GameManager.currentGameData.currentScene, false, true);
            }
        }
    }

    // Pointed to by the delete game data modals.
    public void deleteGameDataHander() {

        // Delete the game data in the slot.
        SaveOperations.deleteGameData(currentlySelectedGameDataSlot);

        // Rename the save data in the slot.
        currentlySelectedButton.GetComponent<GameButtonController>().gameDataDeletedHandler();

        // Dismiss the modal.
        dismissYouSureModal();
    }

    /// <summary>
    /// Each skip handler discards the NEW slot, starts a fresh current GameData there and jumps to
    /// one scene, with the title screen recorded as the current scene.
    /// </summary>
    public void skipToLevel1Handler() {
        SaveOperations.deleteGameData(GameDataSlot.NEW);
        SaveOperations.setCurrentGameData(new GameData(GameDataSlot.NEW, GameDataSnapshot._current));
        GameManager.currentGameData.currentScene = WidgetSatchelScene.titleScreen;
        transitionScreen.transitionToScene(WidgetSatchelScene.level1, false, true);
    }

    public void skipToLevel2Handler() {
        SaveOperations.deleteGameData(GameDataSlot.NEW);
        SaveOperations.setCurrentGameData(new GameData(GameDataSlot.NEW, GameDataSnapshot._current));
        GameManager.currentGameData.currentScene = WidgetSatchelScene.titleScreen;
        transitionScreen.transitionToScene(WidgetSatchelScene.level2, false, true);
    }

    public void skipToLevel3Handler() {
        SaveOperations.deleteGameData(GameDataSlot.NEW);
        SaveOperations.setCurrentGameData(new GameData(GameDataSlot.NEW, GameDataSnapshot._current));
        GameManager.currentGameData.currentScene = WidgetSatchelScene.titleScreen;
        transitionScreen.transitionToScene(WidgetSatchelScene.level3, false, true);
    }

    public void skipToLevel4Handler() {
        SaveOperations.deleteGameData(GameDataSlot.NEW);
        SaveOperations.setCurrentGameData(new GameData(GameDataSlot.NEW, GameDataSnapshot._current));
        GameManager.currentGameData.currentScene = WidgetSatchelScene.titleScreen;
        transitionScreen.transitionToScene(WidgetSatchelScene.level4, false, true);
    }

    public void skipToLevel5Handler() {
        SaveOperations.deleteGameData(GameDataSlot.NEW);
        SaveOperations.setCurrentGameData(new GameData(GameDataSlot.NEW, GameDataSnapshot._current));
        GameManager.currentGameData.currentScene = WidgetSatchelScene.titleScreen;
        transitionScreen.transitionToScene(WidgetSatchelScene.level5, false, true);
    }

    /// <summary>
    /// Same pattern as the level skips, ending in the LAB scene.
    /// </summary>
    public void skipToLabSceneHandler() {
        SaveOperations.deleteGameData(GameDataSlot.NEW);
        SaveOperations.setCurrentGameData(new GameData(GameDataSlot.NEW, GameDataSnapshot._current));
        GameManager.currentGameData.currentScene = WidgetSatchelScene.titleScreen;
        transitionScreen.transitionToScene(WidgetSatchelScene.LAB, false, true);
    }

    public void statsButtonHandler() {
        // Slot and snapshot come from the selected save button, so one must be selected. The
        // gameDatas lookup throws if that pair has no entry.
        GameButtonController gameButtonController = eventSystem.currentSelectedGameObject.GetComponent<GameButtonController>();
        SaveOperations.setCurrentGameData(SaveOperations.gameDatas[gameButtonController.gameDataSlot][gameButtonController.gameDataSnapshot]);

        transitionScreen.transitionToScene(WidgetSatchelScene.statsScreen, false, true);
    }

    public void viewWorkshopButtonHandler() {
        Application.OpenURL("steam://url/SteamWorkshopPage/STEAM_APP_ID");
    }

    public void downloadTemplateButtonHandler() {}

    public void submitCustomSocksButtonHandler() {

        // Only one PNG can be picked, as multiselect is false.
        string[] paths = StandaloneFileBrowser.OpenFilePanel("Submit Sock Pattern", "", "png", false);

        if (paths.Length > 0) {
            // The local path becomes an absolute file URI so UnityWebRequestTexture can load it
            // like any URL; with no path chosen nothing happens.
            StartCoroutine(openImageRoutine(new System.Uri(paths[0]).AbsoluteUri));
        }
    }

    private IEnumerator openImageRoutine(string url) {
        using (UnityWebRequest loader = UnityWebRequestTexture.GetTexture(url)) {

            yield return loader.SendWebRequest();

            // A failed load is only logged and no sock state changes.
            if (loader.isNetworkError || loader.isHttpError) {
                Debug.Log(loader.error);
            }
            else {
                // The path is stored before the size check, so even a rejected image replaces
                // newSocksFilePath.
                newSocksFilePath = url;
                openedImage = DownloadHandlerTexture.GetContent(loader);
                // Images smaller than 600 by 325 are logged and dropped, and the menu stays where
                // it is.
                if (openedImage.width < 600 || openedImage.height < 325) {
                    Debug.Log("The sock pattern must be at least 600 by 325 pixels.");
                    yield break;
                }

                // Texture rects start at the bottom-left. A 600 by 325 image splits into x 0 to
                // 299 for the left sock and 300 to 599 for the right, and anything beyond that
                // area in a larger image is left out.
                leftSprite = Sprite.Create((Texture2D)openedImage, new Rect(0, 0, 300, 325), new Vector2(90,55));
                rightSprite = Sprite.Create((Texture2D)openedImage, new Rect(300, 0, 300, 325), new Vector2(90,55));
                
                newSockMenuLeft.sprite = leftSprite;
                newSockMenuRight.sprite = rightSprite;
                newSockPreviewLeft.sprite = leftSprite;
                newSockPreviewRight.sprite = rightSprite;
                newSockPreviewUILeft.sprite = leftSprite;
                newSockPreviewUIRight.sprite = rightSprite;
                newSockGameLeft.sprite = leftSprite;
                newSockGameRight.sprite = rightSprite;

                // Use our cameras to save the images.
                StartCoroutine(saveCameraView(newSockMenuCamera, WorkshopAssetType.MENU_IMAGE));
                // All four coroutines start in the same frame and each waits for the frame's end
                // before rendering. Each file name comes from the asset type.
                StartCoroutine(saveCameraView(newSockPreviewCamera, WorkshopAssetType.WORKSHOP_PREVIEW_IMAGE));
                StartCoroutine(saveCameraView(newSockLeftCamera, WorkshopAssetType.SOCK_LEFT));
                StartCoroutine(saveCameraView(newSockRightCamera, WorkshopAssetType.SOCK_RIGHT));

                // Passing false for randomizeSocks makes the sprocket show the cached custom socks
                // instead of a random pair, entering in the Walk state.
                changeMenu(steamWorkshopPreviewMenu, false, "Walk", false);
                Debug.Log("changing menu!");
            }
        }
    }

    public IEnumerator saveCameraView(Camera camera, WorkshopAssetType workshopAssetType) {

        // We should only read the screen buffer after rendering is complete.
        yield return new WaitForEndOfFrame();

        // Create a texture the size of the camera's target texture.
        int width = camera.targetTexture.width;
        // Width and height come from the camera's target texture, which must be assigned.
        int height = camera.targetTexture.height;
        // The active render texture is swapped so ReadPixels copies this camera's output, and it
        // is restored after the copy.
        RenderTexture oldRenderTexture = RenderTexture.active;
        RenderTexture.active = camera.targetTexture;
        camera.Render();

        TextureFormat textureFormat;
        // The menu image drops alpha with RGB24; the preview and both sock images keep
        // transparency with RGBA32.
        if (workshopAssetType == WorkshopAssetType.MENU_IMAGE) {
            textureFormat = TextureFormat.RGB24;
        }
        else {
            textureFormat = TextureFormat.RGBA32;
        }

        Texture2D newTexture = new Texture2D(width, height, textureFormat, false);
        newTexture.ReadPixels(new Rect(0, 0, camera.targetTexture.width, camera.targetTexture.height), 0, 0);

        // Apply pushes the copied pixels into the texture so sprites built from it show them.
        newTexture.Apply();
        RenderTexture.active = oldRenderTexture;

        // For our left and right socks, cache them where we can use then in the walk out animation.
        if (workshopAssetType == WorkshopAssetType.SOCK_LEFT) {
            newLeftSock = putOnSock(newTexture);
            sprocketRandomizer.cachedSockLeft = newLeftSock;
        }
        else if (workshopAssetType == WorkshopAssetType.SOCK_RIGHT) {
            newRightSock = putOnSock(newTexture);
            sprocketRandomizer.cachedSockRight = newRightSock;
        }

        // Save the image to disk.
        var bytes = newTexture.EncodeToPNG();
        // The folder is created if missing, and each asset type overwrites its own file.
        // createWorkshopItem later uploads this folder and its WORKSHOP_PREVIEW_IMAGE.png.
        Directory.CreateDirectory(Application.persistentDataPath + "/New Socks");
        File.WriteAllBytes(Application.persistentDataPath + "/New Socks/" + workshopAssetType.ToString() + ".png", bytes);
    }

    private Sprite putOnSock(Texture2D texture2D) {
        // Builds a sprite over the whole texture with its pivot 40% across and 20% up, at 200
        // pixels per unit, so a 400 by 200 texture is 2 by 1 units.
        return Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.4f, 0.2f), 200);
    }

    public void newSocksNameButtonHandler() {
        eventSystem.SetSelectedGameObject(nameInputField);
    }

    public void newSocksNameExitHandler(string value) {
        // The entered text is kept for createWorkshopItem, and selection returns to the name
        // button.
        newSocksName = value;
        eventSystem.SetSelectedGameObject(nameMenuButton);
    }

    public void newSocksDescriptionButtonHandler() {
        eventSystem.SetSelectedGameObject(descriptionInputField);
    }

    public void newSocksDescriptionExitHandler(string value) {
        newSocksDescription = value;
        eventSystem.SetSelectedGameObject(descriptionMenuButton);
    }

    public void uploadNewSocksButtonHandler() {
        // Points the shared modal field at the upload confirmation before engaging it.
        youSureModal = youSureModalUploadSocks;
        engageYouSureModal();
    }

    public void uploadNewSocksConfirmHandler() {
        // createWorkshopItem is async void, so it returns at its first await and the modal hides
        // while the upload is still running.
        createWorkshopItem();
        youSureModal.SetActive(false);
    }

    public void onTextInputSelect() {
        // While this is true, Update ignores menu input, so typing cannot trigger back, stats or
        // delete.
        textInputEnabled = true;
    }

    public void onTextInputDeselect() {
        textInputEnabled = false;
    }

    /// <summary>
    /// Each setter stores one toggle value; the editor sees them only when createWorkshopItem runs.
    /// </summary>
    public void setTagRed(bool value) {
        tagRed = value;
    }
    
    public void setTagOrange(bool value) {
        tagOrange = value;
    }

    public void setTagYellow(bool value) {
        tagYellow = value;
    }

    public void setTagGreen(bool value) {
        tagGreen = value;
    }
    
    public void setTagBlue(bool value) {
        tagBlue = value;
    }

    public void setTagPurple(bool value) {
        tagPurple = value;
    }

    public void setTagPink(bool value) {
        tagPink = value;
    }

    public void setTagBlack(bool value) {
        tagBlack = value;
    }

    public void setTagWhite(bool value) {
        tagWhite = value;
    }

    public void setTagGray (bool value) {
        tagGray = value;
    }

    public void setTagMatched(bool value) {
        tagMatched = value;
    }

    public void setTagMismatched(bool value) {
        tagMismatched = value;
    }

    public void setTagCrew(bool value) {
        tagCrew = value;
    }

    public void setTagDress(bool value) {
        tagDress = value;
    }

    public void setTagQuarter(bool value) {
        tagQuarter = value;
    }

    public void setTagNovelty(bool value) {
        tagNovelty = value;
    }

    public void setTagSlippers(bool value) {
        tagSlippers = value;
    }

    public async void createWorkshopItem() {

        prompts.changePrompts(null);

        // Enable the save indicator to let the player know things have been saved.
        uploadIndicator.gameObject.SetActive(true);
        uploadIndicator.indicatorUp();
        
        Editor createdItem;
        // Each With call returns an updated editor, so every result is assigned back to
        // createdItem.
        createdItem = Editor.NewCommunityFile;

        // Depending on which tags are in effect, add them to the list of item tags.
        if (tagRed)
            createdItem = createdItem.WithTag("Red");
        if (tagOrange)
            createdItem = createdItem.WithTag("Orange");
        if (tagYellow)
            createdItem = createdItem.WithTag("Yellow");
        if (tagGreen)
            createdItem = createdItem.WithTag("Green");
        if (tagBlue)
            createdItem = createdItem.WithTag("Blue");
        if (tagPurple)
            createdItem = createdItem.WithTag("Purple");
        if (tagPink)
            createdItem = createdItem.WithTag("Pink");
        if (tagBlack)
            createdItem = createdItem.WithTag("Black");
        if (tagWhite)
            createdItem = createdItem.WithTag("White");
        if (tagGray)
            createdItem = createdItem.WithTag("Gray");
        if (tagMatched)
            createdItem = createdItem.WithTag("Matched");
        if (tagMismatched)
            createdItem = createdItem.WithTag("Mismatched");
        if (tagCrew)
            createdItem = createdItem.WithTag("Crew");
        if (tagDress)
            createdItem = createdItem.WithTag("Dress");
        if (tagQuarter)
            createdItem = createdItem.WithTag("Quarter");
        if (tagNovelty)
            createdItem = createdItem.WithTag("Novelty");
        // The slippers toggle is sent as the tag Slippers/Shoes.
        if (tagSlippers)
            createdItem = createdItem.WithTag("Slippers/Shoes");

        // Add our values.
        createdItem = createdItem.WithTitle(newSocksName);
        // Title and description are null if their input fields were never exited.
        createdItem = createdItem.WithDescription(newSocksDescription);

        // Send our folder
        createdItem = createdItem.WithContent(Application.persistentDataPath + "/New Socks");
        // This preview path matches the file saveCameraView writes for WORKSHOP_PREVIEW_IMAGE.
        createdItem = createdItem.WithPreviewFile(Application.persistentDataPath + "/New Socks/WORKSHOP_PREVIEW_IMAGE.png");
        createdItem = createdItem.WithPublicVisibility();

        // A submit that throws is logged as a failure, and the menu still comes back below.
        PublishResult item = new PublishResult();
        try {
            item = await createdItem.SubmitAsync();
        } catch (Exception e) {
            Debug.Log(e.Message);
        }
        // The log shows success or failure, then whether the workshop agreement is needed, then
        // the success flag.
        Debug.Log((item.Success ? "Success!: " : "Failed!: ") + item.NeedsWorkshopAgreement.ToString() + item.Success.ToString());

        // Set up a timer to give the indicator a little while to animate.
        uploadIndicator.indicatorDown();
        // Whatever the result, the timer re-enables the event system, clears the modal flag and
        // returns to the workshop menu.
        Timer timer = new Timer(1250, () => {
            eventSystem.enabled = true;
            youSureModalUp = false;
            changeMenu(steamWorkshopMenu);
        });
        timer.start();
    }

    public void loadDebugLevel(string nameOfLevel) {
        // Loads the named scene directly, without the transition screen and without touching the
        // current game data.
        SceneManager.LoadScene(nameOfLevel);
    }

    // More granular functions
    protected void changeMenu(MenuController _nextMenu, bool instantChange = false, string sprocketAnimationState = "Idle", bool randomizeSocks = true) {
        // After the base menu change the sprocket slides out and back in. When randomizeSocks is
        // false, it keeps the custom socks cached by saveCameraView.
        base.changeMenu(_nextMenu, instantChange);
        sprocketRandomizer.changeSprocketOut(sprocketAnimationState, randomizeSocks);
    }
}
