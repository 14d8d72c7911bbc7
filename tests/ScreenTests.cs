/*
 * Drives the menu screens around the end of play: the four-page stats screen with its counters,
 * feats and logs, the stash of socks and gear, the credits roll and the end screen. Each scene is
 * built under an inactive root, so every field is wired before Unity runs the components' startup
 * callbacks, and is then activated and stepped once. Input arrives through press. Animation events
 * that clips would raise are sent by hand with SendMessage, in the order the clips would send
 * them. Most tests finish by checking that the engine loop recorded no exceptions.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static MenuScene;

public class ScreenTests : GameTest
{
    /// <summary>
    /// Set by statsScene and read by the stats tests: the screen, its counters page, and the two
    /// text panels that feat and log items write into.
    /// </summary>
    StatsScreenController stats;
    StatsMenuController counters;
    FeatTextContainerController featText;
    LogTextContainerController logText;

    /// <summary>
    /// Each test starts with pausing allowed and no leftover modal-dismiss callback, because both
    /// are static and would otherwise carry over from an earlier test.
    /// </summary>
    public ScreenTests()
    {
        HudController.allowPause = true;
        ModalBoxController.onModalDismissed = null;
        controllers();
        // The transition that opened the screen switched input off.
        ControllerManager.setInputLayout(false);
    }

    /// <summary>
    /// Creates a named Button child with an EventTrigger. Tests select these through the event
    /// system, and the one named Counters becomes the stats screen's first selection.
    /// </summary>
    static GameObject selectable(GameObject parent, string name)
    {
        GameObject go = child<Button>(parent, name).gameObject;
        go.AddComponent<EventTrigger>();
        return go;
    }

    /// <summary>
    /// Creates an active page whose title is its name upper-cased, so "Stash" appears as "STASH" in
    /// the heading. Its tab controller sits on a "&lt;name&gt; Tab" child of the screen root, whose
    /// selected flag the tab assertions read.
    /// </summary>
    static MenuController page(GameObject root, string name)
    {
        MenuController page = menu(root, name);
        page.gameObject.SetActive(true);
        page.title = text(name.ToUpper());
        page.tab = wire(child<Animator>(root, name + " Tab").gameObject.AddComponent<StatsScreenTabController>());
        return page;
    }

    /// <summary>
    /// Creates a feat asset with a name and description for the current language only, then calls
    /// onLanguageChangeHandler. For the name "Vanity", the description reads "Vanity done.".
    /// </summary>
    static FeatObject feat(FeatType type, FeatRevealType reveal, string name)
    {
        FeatObject feat = ScriptableObject.CreateInstance<FeatObject>();
        feat.featType = type;
        feat.featRevealType = reveal;
        feat.localizedName[Language.languageOption] = name;
        feat.localizedDecription[Language.languageOption] = name + " done.";
        feat.onLanguageChangeHandler();
        return feat;
    }

    /// <summary>
    /// The stats scene: four tabbed pages (counters, stash, logs, feats), the modal box the logs
    /// open, and the transition back to the title.
    /// </summary>
    void statsScene(params (FeatObject feat, TerminalModalObject log)[] entries)
    {
        modalBox();
        GameObject root = new GameObject("Stats Screen");
        // The root stays inactive until every page, item and text panel is wired, because
        // activating it is what starts the components.
        root.SetActive(false);
        stats = screen<StatsScreenController>(root);
        stats.animator = root.AddComponent<Animator>();
        stats.statsMenu = page(root, "Stats");
        stats.stashMenu = page(root, "Stash");
        stats.logsMenu = page(root, "Logs");
        stats.featsMenu = page(root, "Feats");
        counters = wire(stats.statsMenu.gameObject.AddComponent<StatsMenuController>());
        stats.eventSystem.firstSelectedGameObject = selectable(stats.statsMenu.gameObject, "Counters");
        featText = wire(child<RectTransform>(stats.featsMenu.gameObject, "Feat Text").gameObject.AddComponent<FeatTextContainerController>());
        featText.loggedTextController = featText.loggedText.gameObject.AddComponent<LocalizedTextControllerAppend>();
        featText.loggedTextController.localizedStringObject = text("Logged");
        logText = wire(child<RectTransform>(stats.logsMenu.gameObject, "Log Text").gameObject.AddComponent<LogTextContainerController>());
        logText.accessDeniedText = text("ACCESS DENIED");
        // One index numbers both kinds of entry, so a tuple holding only a log still advances it:
        // (feat, null) then (null, log) gives "Feat 0" and "Log 1".
        int i = 0;
        foreach ((FeatObject feat, TerminalModalObject log) in entries) {
            if (feat != null) {
                FeatMenuItem item = wire(selectable(stats.featsMenu.gameObject, "Feat " + i).AddComponent<FeatMenuItem>());
                set(item, "featObject", feat);
                set(item, "textContainer", featText);
            }
            if (log != null) {
                GameObject button = selectable(stats.logsMenu.gameObject, "Log " + i);
                MenuButtonPromptController prompts = button.AddComponent<MenuButtonPromptController>();
                // Each log button gets a prompt controller tied to the screen's prompts, plus a
                // click listener calling the item's clickHandler, which is the path the tests'
                // onClick.Invoke takes.
                prompts.promptsController = stats.prompts;
                LogMenuItem item = wire(button.AddComponent<LogMenuItem>());
                item.menuButtonPromptController = prompts;
                button.GetComponent<Button>().onClick.AddListener(item.clickHandler);
                set(item, "logObject", log);
                set(item, "textContainer", logText);
            }
            i++;
        }
        // Scene preprocessing runs while the root is still inactive. One step after activation
        // lets the screen start and its Enter clip begin.
        WidgetSatchelScenePreprocessor.preprocessScene();
        root.SetActive(true);
        EngineLoop.Step();
    }

    /// <summary>Turns a page with the bumper, raising the clips' events as they play.</summary>
    void turnPage(int action, MenuController to)
    {
        // The outgoing page is read from the private currentMenu before the press replaces it.
        MenuController from = get<MenuController>(stats, "currentMenu");
        press(action);
        Assert.True(playing(stats.animator, "Swap Footer"));
        // The footer swaps first, then the old page is disabled, then the new page is enabled; the
        // press must already have activated that new page.
        stats.swapFooterObjects();
        from.SendMessage("disableMenu");
        Assert.True(to.gameObject.activeSelf);
        to.SendMessage("enableMenu");
        EngineLoop.Step();
    }

    /// <summary>
    /// The title text the screen shows; after a page turn it holds that page's upper-cased name.
    /// </summary>
    string heading => stats.titleComponent.GetComponent<TextMeshProUGUI>().text;

    [Fact]
    public void statsScreenShowsTheSlotsCountersPagesThroughTabsAndReturnsToTheTitle()
    {
        GameData game = GameManager.currentGameData;
        // 3725.5 seconds is 1 hour, 2 minutes and 5.5 seconds, so the elapsed time reads
        // "1;02;05.5". The 12345 jumps show with a thousands separator.
        game.realTimeElapsed = 3725.5f;
        game.checkpointReloads = 3;
        game.widgetsCollected = 120;
        game.totalJumps = 12345;
        game.botsBooted = 7;
        statsScene();
        Assert.Equal("3", get<TextMeshProUGUI>(counters, "checkpointReloadsText").text);
        Assert.Equal("120", get<TextMeshProUGUI>(counters, "widgetsCollectedText").text);
        Assert.Equal("12,345", get<TextMeshProUGUI>(counters, "totalJumpsText").text);
        Assert.Equal("7", get<TextMeshProUGUI>(counters, "botsHoppedOnText").text);
        Assert.Equal("1;02;05.5", shown(get<TextMeshProUGUI>(counters, "realTimeElapsedText")));
        Assert.True(playing(stats.animator, "Enter"));
        // The stash page stays off until the screen pages to it.
        Assert.False(stats.stashMenu.gameObject.activeSelf);

        // enterComplete is the Enter clip's event. Only after it does Counters, the first
        // selectable, hold the selection.
        stats.SendMessage("enterComplete");
        Assert.Equal("Counters", stats.eventSystem.currentSelectedGameObject.name);
        turnPage(WidgetSatchelAction.PAGE_RIGHT, stats.stashMenu);
        Assert.Equal("STASH", heading);
        Assert.True(stats.stashMenu.tab.selected);
        Assert.False(stats.statsMenu.tab.selected);
        turnPage(WidgetSatchelAction.PAGE_LEFT, stats.statsMenu);
        // Pages wrap around: paging left from Stats, the first page, lands on Feats, the last.
        turnPage(WidgetSatchelAction.PAGE_LEFT, stats.featsMenu);
        Assert.Equal("FEATS", heading);

        // Back starts the Exit clip, and the title appears as the next scene once exitComplete
        // arrives.
        press(WidgetSatchelAction.BACK);
        Assert.True(playing(stats.animator, "Exit"));
        stats.SendMessage("exitComplete");
        Assert.Equal(WidgetSatchelScene.titleScreen, stats.transitionScreen.nextScene);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void hiddenFeatsReadAsQuestionMarksUntilEarnedAndEarnedOnesShowWhen()
    {
        // Only Vanity is earned. Impossible is hidden and unearned, so its name, check mark and
        // description stay concealed.
        GameManager.currentGameData.featsEarned[FeatType.featVanity] = new Feat(FeatType.featVanity, new DateTime(2024, 3, 3, 14, 5, 0));
        statsScene((feat(FeatType.featVanity, FeatRevealType.HIDDEN, "Vanity"), null), (feat(FeatType.featImpossible, FeatRevealType.HIDDEN, "Impossible"), null));
        stats.SendMessage("enterComplete");
        turnPage(WidgetSatchelAction.PAGE_LEFT, stats.featsMenu);
        FeatMenuItem[] items = stats.featsMenu.GetComponentsInChildren<FeatMenuItem>();
        Assert.Equal("Vanity", items[0].featName);
        Assert.Equal("???", items[1].featName);
        Assert.True(get<GameObject>(items[0], "check").activeSelf);
        Assert.False(get<GameObject>(items[1], "check").activeSelf);

        stats.eventSystem.SetSelectedGameObject(items[1].gameObject);
        Assert.Equal("???", featText.description.text);
        // An unearned feat shows "???" and disables the logged line entirely.
        Assert.False(featText.loggedText.enabled);
        stats.eventSystem.SetSelectedGameObject(items[0].gameObject);
        Assert.Equal("Vanity done.", featText.description.text);
        // The logged line ends with the earning time as year, month and day, a dot, then hours and
        // minutes.
        Assert.EndsWith(" 20240303.1405", featText.loggedText.text);
        Assert.Empty(EngineLoop.Exceptions);
    }

    /// <summary>
    /// Creates a terminal entry in the Bots category; its id is what terminalsAccessed is matched
    /// against.
    /// </summary>
    static TerminalModalObject log(string id, string title)
    {
        TerminalModalObject log = content<TerminalModalObject>(id, title, title + " text.");
        log.category = text("Bots");
        log.sprite = new Sprite();
        return log;
    }

    [Fact]
    public void anAccessedLogOpensInTheTerminalModalWhileOthersAreDenied()
    {
        // Only the first log's id is recorded as accessed, so the second stays locked.
        GameManager.currentGameData.terminalsAccessed.Add("expeditiopediaBotsA");
        statsScene((null, log("expeditiopediaBotsA", "Bots A")), (null, log("expeditiopediaBotsB", "Bots B")));
        stats.SendMessage("enterComplete");
        // Logs is two pages to the right of Stats.
        turnPage(WidgetSatchelAction.PAGE_RIGHT, stats.stashMenu);
        turnPage(WidgetSatchelAction.PAGE_RIGHT, stats.logsMenu);
        LogMenuItem[] items = stats.logsMenu.GetComponentsInChildren<LogMenuItem>();
        Assert.True(get<GameObject>(items[0], "check").activeSelf);
        Assert.False(get<GameObject>(items[1], "check").activeSelf);
        // A locked log still lists its own title; only the text panel shows the denial and loses
        // the icon.
        Assert.Equal("Bots B", get<TextMeshProUGUI>(items[1], "textField").text);

        stats.eventSystem.SetSelectedGameObject(items[1].gameObject);
        Assert.Equal("ACCESS DENIED", logText.title.text);
        Assert.Null(logText.icon.sprite);
        // Clicking a locked log must not raise the modal.
        items[1].GetComponent<Button>().onClick.Invoke();
        Assert.False(ModalBoxController.instance.modelBoxIsUp);

        stats.eventSystem.SetSelectedGameObject(items[0].gameObject);
        Assert.Equal("Bots A", logText.title.text);
        items[0].GetComponent<Button>().onClick.Invoke();
        // Opening an accessed log raises the terminal modal with that log's title, plays Prompts
        // Off, and disables the event system so the page underneath takes no navigation.
        Assert.True(ModalBoxController.instance.modelBoxIsUp);
        Assert.Equal("Bots A", ModalBoxController.instance.terminalModal.titleTextBox.text);
        Assert.True(playing(stats.animator, "Prompts Off"));
        Assert.False(stats.eventSystem.enabled);
        // While the modal is up, paging and Back are ignored: the prompts stay off and no Exit
        // starts.
        press(WidgetSatchelAction.PAGE_RIGHT);
        press(WidgetSatchelAction.BACK);
        Assert.True(playing(stats.animator, "Prompts Off"));

        // Reading the modal through gives input back, restores the selection to the log that
        // opened it, and clears logModalUp. Only after that does Back exit the screen.
        readThrough(ModalBoxController.instance.terminalModal);
        Assert.True(stats.eventSystem.enabled);
        Assert.Same(items[0].gameObject, stats.eventSystem.currentSelectedGameObject);
        Assert.False(stats.logModalUp);
        press(WidgetSatchelAction.BACK);
        Assert.True(playing(stats.animator, "Exit"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    /// <summary>
    /// Creates a sock trinket found in level 1, with name, description and sprite, so a cell can
    /// show its icon and the text panel its strings.
    /// </summary>
    static TrinketObject sock(int id, string name)
    {
        TrinketObject sock = ScriptableObject.CreateInstance<TrinketObject>();
        sock.type = LocalizedScriptableObjectType.Socks;
        sock.trinketID = id;
        sock.foundInLevel = 1;
        sock.localizedName[Language.languageOption] = name;
        sock.localizedDecription[Language.languageOption] = name + " text.";
        sock.onLanguageChangeHandler();
        sock.sprite = new Sprite();
        return sock;
    }

    /// <summary>One stash cell: its toggle in the page's group, the Select trigger, the equip prompt.</summary>
    static CollectionItem cell(MenuController page, LocalizedMediaScriptableObject content, CollectionTextContainerController text, PromptsController prompts)
    {
        // The toggle joins the page's ToggleGroup, so turning one cell on turns the previously
        // equipped cell off.
        GameObject go = child<Toggle>(page.gameObject, content.displayName).gameObject;
        go.GetComponent<Toggle>().group = page.GetComponent<ToggleGroup>();
        go.AddComponent<EventTrigger>();
        go.AddComponent<Animator>();
        go.AddComponent<MenuButtonPromptController>().promptsController = prompts;
        CollectionItem item = wire(go.AddComponent<CollectionItem>());
        item.scriptableObject = content;
        set(item, "equipPrompt", ScriptableObject.CreateInstance<ButtonPromptObject>());
        set(item, "textContainer", text);
        return item;
    }

    /// <summary>
    /// True when the object of the named private Image field is active.
    /// </summary>
    static bool shows(CollectionItem item, string icon)
    {
        return get<Image>(item, icon).gameObject.activeSelf;
    }

    [Fact]
    public void theStashShowsOwnedSocksAndEquipsOnlyAnOwnedPair()
    {
        GameData game = GameManager.currentGameData;
        // Sock 7 is owned and equipped. Sock 12 is set to false and should show the lost icon, and
        // sock 9 should show the empty icon.
        game.socksCollectionStatus[7] = true;
        game.socksCollectionStatus[12] = false;
        game.currentEquippedSocks = 7;
        game.ownedDoohickies.Add(DoohickeyType.Boots);
        new GameObject("GameManager").AddComponent<GameManager>();

        GameObject root = new GameObject("Collection");
        root.SetActive(false);
        MenuController page = root.AddComponent<MenuController>();
        root.AddComponent<ToggleGroup>();
        StashMenuController stash = root.AddComponent<StashMenuController>();
        EventSystem eventSystem = child<EventSystem>(root);
        PromptsController prompts = child<RectTransform>(root, "Prompts").gameObject.AddComponent<PromptsController>();
        CollectionTextContainerController details = wire(child<RectTransform>(root, "Text").gameObject.AddComponent<CollectionTextContainerController>());
        details.socksString = text("Socks");
        details.hiddenSocks = sock(0, "Unknown socks");
        details.hiddenTrinket = sock(0, "Unknown trinket");
        details.lostSocks = sock(0, "Lost socks");
        // Four sock cells, a boots cell and a console-exclusive cell all sit under the page, but
        // only the four socks are handed to the stash's collectionItems below.
        CollectionItem[] items = { cell(page, sock(1, "Sock 1"), details, prompts), cell(page, sock(7, "Sock 7"), details, prompts), cell(page, sock(9, "Sock 9"), details, prompts), cell(page, sock(12, "Sock 12"), details, prompts) };
        DoohickeyObject boots = ScriptableObject.CreateInstance<DoohickeyObject>();
        boots.type = LocalizedScriptableObjectType.Doohickey;
        boots.doohickeyType = DoohickeyType.Boots;
        CollectionItem bootsCell = cell(page, boots, details, prompts);
        bootsCell.gameObject.AddComponent<CollectionItemBootUppers>();
        CollectionItem switchSocks = cell(page, sock(41, "Joy Socks"), details, prompts);
        switchSocks.gameObject.AddComponent<CollectionItemConsoleExclusiveSocks>().theseSocksExclusiveTo = WidgetSatchelPlatform.SWITCH;
        WidgetSatchelScenePreprocessor.preprocessScene();
        // What the build step found under the page as the scene was saved.
        set(stash, "collectionItems", new[] { items[0], items[1], items[2], items[3] });
        root.SetActive(true);
        EngineLoop.Step();

        // The equipped sock 7 is the page's first selection, its toggle is on, and its animator
        // shows the equipped highlight.
        Assert.Same(items[1].gameObject, page.firstSelectedObject);
        Assert.True(items[1].GetComponent<Toggle>().isOn);
        Assert.True(items[1].GetComponent<Animator>().GetBool("Equipped Highlighted"));
        Assert.True(shows(items[0], "itemIcon"));
        Assert.True(shows(items[2], "itemEmptyIcon"));
        Assert.True(shows(items[3], "itemLostIcon"));
        Assert.True(shows(bootsCell, "itemIcon"));
        // The console-exclusive cell is expected to be inactive in this run.
        Assert.False(switchSocks.gameObject.activeSelf);

        eventSystem.SetSelectedGameObject(items[2].gameObject);
        // Selecting an empty or lost cell shows the panel's placeholder descriptions instead of
        // that sock's own text.
        Assert.Equal("Unknown socks text.", details.description.text);
        eventSystem.SetSelectedGameObject(items[3].gameObject);
        Assert.Equal("Lost socks text.", details.description.text);
        eventSystem.SetSelectedGameObject(items[0].gameObject);
        Assert.Equal("Socks", details.title.text);
        Assert.Equal("Sock 1 text.", details.description.text);

        // Turning Sock 1 on equips it, and the group turns Sock 7 off. Trying Sock 9, which is not
        // owned, sets Failed Equip, switches its toggle back off and leaves sock 1 equipped.
        items[0].GetComponent<Toggle>().isOn = true;
        Assert.Equal(1, game.currentEquippedSocks);
        Assert.False(items[1].GetComponent<Toggle>().isOn);
        items[2].GetComponent<Toggle>().isOn = true;
        Assert.True(items[2].GetComponent<Animator>().GetBool("Failed Equip"));
        Assert.False(items[2].GetComponent<Toggle>().isOn);
        Assert.Equal(1, game.currentEquippedSocks);
        Assert.Empty(EngineLoop.Exceptions);
    }

    static ButtonPromptObject promptNamed(string name)
    {
        ButtonPromptObject prompt = ScriptableObject.CreateInstance<ButtonPromptObject>();
        prompt.localizedName[Language.languageOption] = name;
        prompt.onLanguageChangeHandler();
        return prompt;
    }

    /// <summary>The credits scene: the roll with a credit line, its overlay, prompts and the are-you-sure modal.</summary>
    static CreditScrollController creditsScene(float height)
    {
        GameObject root = new GameObject("Credits");
        root.SetActive(false);
        CreditScrollController credits = wire(root.AddComponent<CreditScrollController>());
        credits.transitionController = transition(root);
        // The roll's height decides when it ends: 5000 units for the long roll, 100 for the test
        // that reaches the end.
        credits.credits.sizeDelta = new Vector2(1920, height);
        credits.mainMenuPromptObject = promptNamed("Main Menu");
        credits.statsPromptObject = promptNamed("Stats");
        LocalizedCreditController line = child<TextMeshProUGUI>(credits.credits.gameObject, "Credit").gameObject.AddComponent<LocalizedCreditController>();
        // Two credit strings joined by the divider produce the line "Design / A. Person".
        line.credits = new LocalizedStringObject[] { text<CreditObject>("Design"), text<CreditObject>("A. Person") };
        line.dividerCharacter = "/";
        credits.youSureModal.SetActive(false);
        YouSureModalController youSure = credits.youSureModal.AddComponent<YouSureModalController>();
        // The modal's yes and no events call back into the roll, which is how Confirm and Back
        // reach returnToMainMenu and disengageYouSureModal.
        youSure.onYes.AddListener(credits.returnToMainMenu);
        youSure.onNope.AddListener(credits.disengageYouSureModal);
        root.SetActive(true);
        EngineLoop.Step();
        return credits;
    }

    [Fact]
    public void creditsRollUpAndBackAsksBeforeReturningToTheTitle()
    {
        // With no current game data, the stats prompt stays hidden and Confirm offers nothing.
        SaveOperations.setCurrentGameData(null);
        CreditScrollController credits = creditsScene(5000);
        Assert.Equal("Design / A. Person", credits.credits.GetComponentInChildren<TextMeshProUGUI>().text);
        Assert.False(credits.statsPrompt.activeSelf);
        EngineLoop.Step(9);
        Assert.Equal(-540f, credits.credits.anchoredPosition.y);
        Assert.Equal(-135f, credits.overlay.anchoredPosition.y);
        // Back in the first frames is ignored. A second later Confirm still does nothing, while
        // Back opens the modal with the Main Menu text and hides the roll.
        press(WidgetSatchelAction.BACK);
        Assert.False(credits.youSureModal.activeSelf);

        run(1f);
        press(WidgetSatchelAction.CONFIRM);
        Assert.False(credits.youSureModal.activeSelf);
        press(WidgetSatchelAction.BACK);
        Assert.True(credits.youSureModal.activeSelf);
        Assert.Equal("Main Menu", credits.textField.text);
        Assert.False(credits.credits.gameObject.activeSelf);
        // The test waits 0.4 s with the modal up before confirming, as the other confirmations in
        // these tests do.
        run(0.4f);
        press(WidgetSatchelAction.CONFIRM);
        Assert.Equal(WidgetSatchelScene.titleScreen, credits.transitionController.nextScene);
        Assert.True(credits.transitionController.transitioning);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void theRollAsksAtItsEndTheWheelRewindsItAndConfirmOffersTheStats()
    {
        CreditScrollController credits = creditsScene(100);
        run(1f);
        // Holding the scroll wheel at -1 for two seconds rewinds the roll to between -1600 and
        // -1580.
        Rewired.ReInput.players.GetPlayer(0).SetAxis(WidgetSatchelAction.MOUSE_SCROLL, -1f);
        run(2f);
        Assert.InRange(credits.credits.anchoredPosition.y, -1600f, -1580f);
        Rewired.ReInput.players.GetPlayer(0).SetAxis(WidgetSatchelAction.MOUSE_SCROLL, 0f);
        // With game data present, Confirm asks about the stats, and Back closes the modal again
        // through onNope.
        press(WidgetSatchelAction.CONFIRM);
        Assert.True(credits.youSureModal.activeSelf);
        Assert.Equal("Stats", credits.textField.text);
        run(0.4f);
        press(WidgetSatchelAction.BACK);
        Assert.False(credits.youSureModal.activeSelf);

        // Left alone, the roll reaches its end between 14 and 14.5 s later and opens the Main Menu
        // question by itself. It stops at -560 without starting a transition.
        run(14f);
        Assert.False(credits.youSureModal.activeSelf);
        run(0.5f);
        Assert.True(credits.youSureModal.activeSelf);
        Assert.Equal("Main Menu", credits.textField.text);
        Assert.Equal(-560f, credits.credits.anchoredPosition.y);
        Assert.False(credits.transitionController.transitioning);
        // resetCredits shows the roll and prompts again, and Back still opens the modal.
        credits.resetCredits();
        Assert.True(credits.credits.gameObject.activeSelf && credits.prompts.activeSelf);
        press(WidgetSatchelAction.BACK);
        Assert.True(credits.youSureModal.activeSelf);
    }

    [Fact]
    public void theEndScreenWaitsAMomentThenConfirmOpensTheStats()
    {
        GameObject root = new GameObject("End Screen");
        root.SetActive(false);
        EndScreenController end = wire(root.AddComponent<EndScreenController>());
        end.transitionController = transition(root);
        root.SetActive(true);
        // Confirm is ignored at 2.9 s and accepted once 3 s have passed, starting the transition
        // to the stats screen.
        run(2.9f);
        press(WidgetSatchelAction.CONFIRM);
        Assert.False(end.transitionController.transitioning);
        run(0.1f);
        press(WidgetSatchelAction.CONFIRM);
        Assert.Equal(WidgetSatchelScene.statsScreen, end.transitionController.nextScene);
        Assert.True(end.transitionController.transitioning);
    }

    [Fact]
    public void backOnTheEndScreenAsksBeforeReturningToTheTitle()
    {
        GameObject root = new GameObject("End Screen");
        root.SetActive(false);
        EndScreenController end = wire(root.AddComponent<EndScreenController>());
        end.transitionController = transition(root);
        end.youSureModal.SetActive(false);
        end.youSureModal.AddComponent<YouSureModalController>().onYes.AddListener(end.returnToMainMenu);
        root.SetActive(true);
        // Back after 3.1 s raises the are-you-sure modal, and confirming it 0.4 s later sends the
        // transition to the title.
        run(3.1f);
        press(WidgetSatchelAction.BACK);
        Assert.True(end.youSureModal.activeSelf);
        run(0.4f);
        press(WidgetSatchelAction.CONFIRM);
        Assert.Equal(WidgetSatchelScene.titleScreen, end.transitionController.nextScene);
    }
}
