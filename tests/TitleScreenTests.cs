/*
 * Tests the title screen's save-slot menu: continuing a saved slot, starting a new one, opening a
 * finished slot's level snapshots, deleting a slot, opening stats and the hidden debug menu. Each
 * test writes save files first, then builds the scene and opens the play menu, because the title
 * reads the slots from disk when it starts. The titleScene helper creates the menus, one
 * current-snapshot card for each of the three slots, the delete modal and the transition on an
 * inactive root, and openPlayMenu runs the intro and switches from the main menu to the play menu.
 * Tests then press actions through the first Rewired player or call card handlers, and check what
 * was loaded and which scene the transition targets.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static MenuScene;

public class TitleScreenTests : GameTest
{
    readonly Rewired.Player player;
    TitleScreenController title;
    TransitionController transition;
    /// <summary>
    /// Holds the play menu's cards for slots A, B and C in that order.
    /// </summary>
    readonly GameButtonController[] cards = new GameButtonController[3];

    public TitleScreenTests()
    {
        // Back at the title after the splash: the title reads the slots from disk again.
        SplashScreenController.firstRun = false;
        TitleScreenController.currentlySelectedGameDataSlot = GameDataSlot.A;
        WidgetSatchelUtilities.loadAssetBundles();
        controllers();
        // Player 0 is the one press and SetButton act on in the tests.
        player = Rewired.ReInput.players.GetPlayer(0);
    }

    /// <summary>
    /// Creates a Button under the given menu and makes it a card for one slot and snapshot; main
    /// marks it as its slot's main item.
    /// </summary>
    static GameButtonController card(MenuController menu, GameDataSlot slot, GameDataSnapshot snapshot, bool main)
    {
        GameObject button = child<Button>(menu.gameObject, "Game " + slot + snapshot).gameObject;
        GameButtonController card = wire(button.AddComponent<GameButtonController>());
        card.gameDataSlot = slot;
        card.gameDataSnapshot = snapshot;
        card.mainItemForThisGameData = main;
        return card;
    }

    /// <summary>The title scene: its menus, the three slot cards, the delete modal and the transition.</summary>
    void titleScene()
    {
        GameObject root = new GameObject("Title Screen");
        root.SetActive(false);
        SceneManifest manifest = root.AddComponent<SceneManifest>();
        manifest.sceneManifestObject = ScriptableObject.CreateInstance<SceneManifestObject>();
        // Two scenes in the manifest order; the new-game test expects level0, the first one, as
        // the new game's destination.
        manifest.sceneManifestObject.sceneOrder = new List<WidgetSatchelScene> { WidgetSatchelScene.level0, WidgetSatchelScene.level1 };
        title = screen<TitleScreenController>(root);
        transition = title.transitionScreen;
        title.mainMenu = menu(root, "Main");
        title.playMenu = menu(root, "Play");
        title.playMenu.menutoGoBackTo = title.mainMenu;
        title.gameAMenu = menu(root, "Game A");
        title.gameBMenu = menu(root, "Game B");
        title.gameCMenu = menu(root, "Game C");
        title.optionsMenu = menu(root, "Options");
        title.steamWorkshopMenu = menu(root, "Workshop");
        title.steamWorkshopPreviewMenu = menu(root, "Workshop Preview");
        for (int i = 0; i < 3; i++) {
            // Slot A plus i gives slots A, B and C, each shown by its current snapshot.
            cards[i] = card(title.playMenu, GameDataSlot.A + i, GameDataSnapshot._current, true);
        }
        title.youSureModalDeleteGame = new GameObject("Delete Game?");
        title.youSureModalDeleteGame.transform.SetParent(root.transform);
        title.youSureModalDeleteGame.SetActive(false);
        YouSureModalController modal = title.youSureModalDeleteGame.AddComponent<YouSureModalController>();
        // The modal's yes path deletes the selected slot's data and its no path only dismisses it.
        modal.onYes.AddListener(title.deleteGameDataHander);
        modal.onNope.AddListener(title.dismissYouSureModal);
        title.debugMenu = new GameObject("Debug");
        title.debugMenu.transform.SetParent(root.transform);
        TitleScreenSprocketRandomizer sprocket = wire(child<Animator>(root, "Sprocket").gameObject.AddComponent<TitleScreenSprocketRandomizer>());
        sprocket.satchel = child<Animator>(sprocket.gameObject, "Satchel").gameObject.AddComponent<SatchelController>();
        set(title, "sprocketRandomizer", sprocket);
        WidgetSatchelScenePreprocessor.preprocessScene();
        // Activation comes last so the title starts only after every reference is set and the
        // scene is preprocessed.
        root.SetActive(true);
    }

    /// <summary>Opens the play menu as the player would from the main menu, clips included.</summary>
    void openPlayMenu()
    {
        titleScene();
        // Runs 1.1 seconds so the main menu reaches its On state before it is driven.
        run(1.1f);
        Assert.Empty(EngineLoop.Exceptions);
        Assert.True(playing(title.mainMenu.animator, "On"));
        title.mainMenu.SendMessage("enableMenu");
        title.playButtonHandler();
        Assert.True(playing(title.mainMenu.animator, "Off"));
        title.mainMenu.SendMessage("disableMenu");
        title.playMenu.SendMessage("enableMenu");
        // One more step lets the play menu select its first card before the tests check selection.
        EngineLoop.Step();
    }

    static GameData savedGame(GameDataSlot slot, WidgetSatchelScene scene)
    {
        // newGame false marks the slot as saved progress, so its card shows stats instead of the
        // new display.
        GameData saved = new GameData(slot) { newGame = false, currentScene = scene };
        SaveOperations.writeGameData(saved);
        return saved;
    }

    [Fact]
    public void continuingASavedSlotLoadsItsSceneAndItsCardShowsTheProgress()
    {
        // 3723.4 seconds is 1 hour, 2 minutes and 3.4 seconds; the float stores a value just under
        // 3723.4, and the card is expected to show tenths of 3.
        GameData saved = new GameData(GameDataSlot.A) { newGame = false, currentScene = WidgetSatchelScene.level2, gameTimeElapsed = 3723.4f, mischiefScore = 12345 };
        saved.widgets = 12;
        saved.socksCollectionStatus[7] = true;
        saved.trinketCollectionStatus[3] = true;
        saved.terminalsAccessed.Add("expeditiopediaBotsA");
        SaveOperations.writeGameData(saved);

        openPlayMenu();
        Assert.Empty(EngineLoop.Exceptions);
        Assert.Same(cards[0].gameObject, title.eventSystem.currentSelectedGameObject);
        Assert.Equal("1;02;03.3", cards[0].elapsedTime.text);
        // Widgets are shown zero-padded to three digits, 12 as 012.
        Assert.Equal("012", cards[0].widgets.text);
        Assert.Equal("04/54", cards[0].secrets.text);
        Assert.Equal("12,345", cards[0].mischiefScore.text);
        // Slot B has no save, so its card shows the new-game display.
        Assert.True(cards[1].newDisplay.activeSelf);

        cards[0].gameButtonHandler();
        // The card must hand over the stored current snapshot object itself, not a copy.
        Assert.Same(SaveOperations.gameDatas[GameDataSlot.A][GameDataSnapshot._current], GameManager.currentGameData);
        // The transition's screen-up message is what starts the scene load; two steps let it
        // finish.
        transition.SendMessage("screenIsUpHandler");
        EngineLoop.Step(2);
        Assert.Equal("level2", SceneManager.GetActiveScene().name);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void aNewGameStartsAtTheManifestsFirstSceneAndASnapshotPlaysOnAsACopy()
    {
        // Slot C is saved as completed and copied into the _complete snapshot, then saved again at
        // level3 and copied into the _level3 snapshot; the _current file ends as the level3 save.
        savedGame(GameDataSlot.C, WidgetSatchelScene.levelShuttlebay).gameCompleted = true;
        SaveOperations.writeGameData(SaveOperations.gameDatas[GameDataSlot.C][GameDataSnapshot._current], GameDataSnapshot._complete);
        savedGame(GameDataSlot.C, WidgetSatchelScene.level3);
        SaveOperations.writeGameData(SaveOperations.gameDatas[GameDataSlot.C][GameDataSnapshot._current], GameDataSnapshot._level3);
        openPlayMenu();

        cards[1].gameButtonHandler();
        Assert.Same(SaveOperations.gameDatas[GameDataSlot.B][GameDataSnapshot._current], GameManager.currentGameData);
        // Starting a new slot clears newGame straight away, while the scene stays the title until
        // the load.
        Assert.False(GameManager.currentGameData.newGame);
        Assert.Equal(WidgetSatchelScene.titleScreen, GameManager.currentGameData.currentScene);
        Assert.Equal(WidgetSatchelScene.level0, transition.nextScene);

        // A finished slot opens its own menu of level snapshots instead of loading.
        Assert.Equal(GameDataSnapshot._complete, cards[2].gameDataSnapshot);
        cards[2].gameButtonHandler();
        Assert.True(playing(title.playMenu.animator, "Off"));
        title.playMenu.SendMessage("disableMenu");
        Assert.True(title.gameCMenu.gameObject.activeSelf);
        GameButtonController level3 = card(title.gameCMenu, GameDataSlot.C, GameDataSnapshot._level3, false);
        // The snapshot card is created after the Game C menu is shown, so one step lets it start
        // before it is pressed.
        EngineLoop.Step();
        level3.gameButtonHandler();
        Assert.Equal(GameDataSnapshot._current, GameManager.currentGameData.snapshot);
        Assert.Equal(WidgetSatchelScene.level3, GameManager.currentGameData.currentScene);
        // The stored _level3 entry keeps its own snapshot while the game data it starts plays as
        // _current, so playing on never alters the snapshot.
        Assert.Equal(GameDataSnapshot._level3, SaveOperations.gameDatas[GameDataSlot.C][GameDataSnapshot._level3].snapshot);
        Assert.Equal(WidgetSatchelScene.level3, transition.nextScene);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void downOnASavedSlotAsksBeforeDeletingItAndRightOpensItsStats()
    {
        savedGame(GameDataSlot.A, WidgetSatchelScene.level1);
        savedGame(GameDataSlot.C, WidgetSatchelScene.level4);
        openPlayMenu();

        // Up on a saved slot does nothing; only down opens the delete modal.
        press(WidgetSatchelAction.SELECT_VERTICAL, 1f);
        Assert.False(title.youSureModalDeleteGame.activeSelf);
        press(WidgetSatchelAction.SELECT_VERTICAL, -1f);
        Assert.True(title.youSureModalDeleteGame.activeSelf);
        // A confirm pressed right as the modal opens leaves the file; after 0.4 more seconds the
        // second confirm deletes it.
        press(WidgetSatchelAction.CONFIRM);
        Assert.True(File.Exists(Application.persistentDataPath + "/GameA_current.satchel"));
        run(0.4f);
        press(WidgetSatchelAction.CONFIRM);
        Assert.False(File.Exists(Application.persistentDataPath + "/GameA_current.satchel"));
        Assert.False(title.youSureModalDeleteGame.activeSelf);
        Assert.Equal("0;00;00.0", cards[0].elapsedTime.text);
        // After deletion the card shows zero time and slot A counts as a new game.
        Assert.True(SaveOperations.saveDataIsNewGame(GameDataSlot.A, GameDataSnapshot._current));

        // A new slot offers neither stats nor delete.
        run(0.5f);
        // On slot A, now new, neither right nor down may start a transition or open the modal.
        press(WidgetSatchelAction.SELECT_HORIZONTAL);
        press(WidgetSatchelAction.SELECT_VERTICAL, -1f);
        Assert.False(transition.transitioning);
        Assert.False(title.youSureModalDeleteGame.activeSelf);

        title.eventSystem.SetSelectedGameObject(cards[2].gameObject);
        press(WidgetSatchelAction.SELECT_HORIZONTAL);
        // Right on saved slot C makes its current data the active game and targets the stats
        // screen.
        Assert.Same(SaveOperations.gameDatas[GameDataSlot.C][GameDataSnapshot._current], GameManager.currentGameData);
        Assert.Equal(WidgetSatchelScene.statsScreen, transition.nextScene);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void holdingBothBumpersForFiveSecondsOpensTheDebugMenu()
    {
        openPlayMenu();
        title.debugMenu.SetActive(false);
        player.SetButton(WidgetSatchelAction.PAGE_LEFT, true);
        player.SetButton(WidgetSatchelAction.PAGE_RIGHT, true);
        // Both bumpers held 3 seconds, then only left for 3 more: six seconds in all, but never
        // five with both down, so the menu stays hidden.
        run(3f);
        player.SetButton(WidgetSatchelAction.PAGE_RIGHT, false);
        run(3f);
        Assert.False(title.debugMenu.activeSelf);

        player.SetButton(WidgetSatchelAction.PAGE_RIGHT, true);
        // Left has stayed down throughout, so the count runs from when right is pressed again: 4.9
        // seconds is not enough, and 5.1 opens the menu.
        run(4.9f);
        Assert.False(title.debugMenu.activeSelf);
        run(0.2f);
        Assert.True(title.debugMenu.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
