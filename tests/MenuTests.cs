/*
 * Builds menu, pause, HUD, modal and options objects in code as a scene would hold them, then
 * drives them with simulated Rewired input and engine frames and checks their state, titles,
 * sounds and the written options file. MenuScene's helpers create named children holding
 * components, and wire fills the remaining serialized references by reflection. Roots stay
 * inactive while parts are attached and WidgetSatchelScenePreprocessor runs, then are activated so
 * Awake and OnEnable see complete objects. In place of animation clips, tests check the animator's
 * current state with playing, then send the clip's event method by name with SendMessage.
 */
using static GameTest;
using System;
using System.IO;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using static MenuScene;

/// <summary>
/// Builds the objects a menu scene holds, as the scene file would: children holding the
/// components a field names, and the serialized fields set before Awake.
/// </summary>
static class MenuScene
{
    /// <summary>
    /// Field types that wire fills with a child holding a new component of that type. Array.IndexOf
    /// matches the exact type, so a field declared as a base or derived type of these is left null
    /// for the caller to set.
    /// </summary>
    static readonly Type[] leafTypes = { typeof(Image), typeof(TextMeshProUGUI), typeof(SpriteRenderer), typeof(Animator), typeof(Canvas), typeof(RectTransform), typeof(AudioSource),
        typeof(HorizontalLayoutGroup), typeof(ContentSizeFitter), typeof(LayoutGroupCacher) };

    /// <summary>A child of parent holding T.</summary>
    public static T child<T>(GameObject parent, string name = null) where T : Component
    {
        // The name defaults to the component's type name, so child<Canvas>(p) makes a child called
        // "Canvas"; wire passes the field name instead.
        GameObject go = new GameObject(name ?? typeof(T).Name);
        go.transform.SetParent(parent.transform);
        // GetComponent comes first because every GameObject already has a Transform, which
        // AddComponent cannot add a second time; for other types the lookup on a new object finds
        // nothing and the component is added.
        return (T)(go.GetComponent(typeof(T)) ?? go.AddComponent(typeof(T)));
    }

    /// <summary>
    /// Fills each unset serialized reference to a GameObject or to a plain UI/art component with a
    /// child holding it, as the prefab has them.
    /// </summary>
    public static T wire<T>(T component) where T : Component
    {
        // Walks from the runtime type up to, but not including, MonoBehaviour, so serialized
        // fields of intermediate base classes are filled too; the null check ends the walk for a
        // type that never reaches MonoBehaviour.
        for (Type type = component.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType) {
            // DeclaredOnly makes each class's private fields appear once, at the level that
            // declares them, rather than being missed or repeated.
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                // Keeps only the fields Unity would serialize: public ones, or private ones marked
                // SerializeField.
                if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) continue;
                if (field.GetCustomAttribute<HideInInspector>() != null || field.GetCustomAttribute<NonSerializedAttribute>() != null) continue;
                object value = field.GetValue(component);
                // UnityEngine.Object overloads ==, so a destroyed reference also counts as unset.
                // Any field already set is kept, which lets callers assign some references before
                // calling wire, as buttonPrompt and atlas do.
                if (value is UnityEngine.Object o ? o != null : value != null) continue;
                if (field.FieldType == typeof(GameObject)) {
                    // A GameObject field gets an empty child named after the field.
                    field.SetValue(component, child<Transform>(component.gameObject, field.Name).gameObject);
                }
                else if (Array.IndexOf(leafTypes, field.FieldType) >= 0) {
                    // A leaf-type field gets a child named after the field, holding a new
                    // component of the field's type.
                    field.SetValue(component, child<Transform>(component.gameObject, field.Name).gameObject.AddComponent(field.FieldType));
                }
            }
        }
        // Returns the same component so construction and wiring can be chained in one expression.
        return component;
    }

    public static bool playing(Component component, string state)
    {
        // Reads the current state on base layer 0 of the Animator on the component's own
        // GameObject, so the Animator must sit on that object and not on a child.
        return component.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);
    }

    /// <summary>A localized string asset whose current-language text is text.</summary>
    public static LocalizedStringObject text(string text) { return text<LocalizedStringObject>(text); }
    public static T text<T>(string text) where T : LocalizedStringObject
    {
        // The string is stored only under the current language, so Language.languageOption must be
        // set before this runs; the test constructor sets English.
        T asset = ScriptableObject.CreateInstance<T>();
        asset.localizedString[Language.languageOption] = text;
        // Called so the asset takes up the entry just written, as it would after a language
        // change.
        asset.onLanguageChangeHandler();
        return asset;
    }

    /// <summary>Text with TextMesh Pro's rich-text tags taken out, as the player reads it.</summary>
    public static string shown(TMP_Text field)
    {
        // Removes every span from '<' to the next '>', so "<b>FULL</b>" reads as "FULL".
        return System.Text.RegularExpressions.Regex.Replace(field.text, "<[^>]+>", "");
    }

    /// <summary>A button prompt with its layout parts and its prompt asset.</summary>
    public static ButtonPromptController buttonPrompt(GameObject parent, int action = WidgetSatchelAction.CONFIRM)
    {
        ButtonPromptController prompt = child<RectTransform>(parent, "Button Prompt").gameObject.AddComponent<ButtonPromptController>();
        // The prompt asset is made here because wire fills only GameObject and leaf-type fields;
        // its action picks the button the prompt stands for, and tests pass these assets to
        // MenuButtonPromptController lists.
        prompt.buttonPromptObject = ScriptableObject.CreateInstance<ButtonPromptObject>();
        prompt.buttonPromptObject.action = action;
        return wire(prompt);
    }

    /// <summary>The level's modal box with its normal and terminal layouts.</summary>
    public static ModalBoxController modalBox()
    {
        GameObject go = new GameObject("Modal Box");
        // Kept inactive until both layouts are assigned, so the controller's Awake and OnEnable
        // run only once normalModal and terminalModal are set.
        go.SetActive(false);
        ModalBoxController box = go.AddComponent<ModalBoxController>();
        box.normalModal = atlas(go, "Normal");
        box.terminalModal = atlas(go, "Terminal");
        go.SetActive(true);
        return box;
    }

    /// <summary>
    /// The canvas, animator and prompt are set before wire so that wire leaves them alone. The
    /// Animator is added to the atlas object itself, because playing looks up the Animator on the
    /// component's own GameObject.
    /// </summary>
    static ModalAtlas atlas(GameObject parent, string name)
    {
        ModalAtlas atlas = child<Canvas>(parent, name).gameObject.AddComponent<ModalAtlas>();
        atlas.canvas = atlas.GetComponent<Canvas>();
        atlas.animator = atlas.gameObject.AddComponent<Animator>();
        atlas.buttonPrompt = buttonPrompt(atlas.gameObject);
        return wire(atlas);
    }

    /// <summary>Modal content whose title and text in the current language are given.</summary>
    public static T content<T>(string id, string title, string description) where T : ModalContentObject
    {
        // Title and description are stored under the current language only, then
        // onLanguageChangeHandler is called so the asset takes them up, as in text.
        T content = ScriptableObject.CreateInstance<T>();
        content.id = id;
        content.localizedTitle[Language.languageOption] = title;
        content.localizedDecription[Language.languageOption] = description;
        content.onLanguageChangeHandler();
        return content;
    }

    /// <summary>A press and release of a button, read on the frames after.</summary>
    public static void press(int action, float value = 1f)
    {
        // Drives player 0's action through SetAxis: held for two frames, then released for one
        // more, so three frames pass in all and handlers acting on the press or on the release
        // both get to run.
        Rewired.Player player = Rewired.ReInput.players.GetPlayer(0);
        player.SetAxis(action, value);
        EngineLoop.Step(2);
        player.SetAxis(action, 0f);
        EngineLoop.Step();
    }

    /// <summary>The player's collider, as it enters a trigger.</summary>
    public static Collider2D sprocket(string tag = "Player")
    {
        // The tag defaults to "Player", the tag a trigger checks for; pass another to test a
        // collider it should ignore.
        GameObject go = new GameObject("Sprocket") { tag = tag };
        return go.AddComponent<BoxCollider2D>();
    }

    /// <summary>The level's HUD: counter, clock and the idle prompts bar under one root.</summary>
    public static HudController hudScene()
    {
        GameObject root = new GameObject("HUD");
        // The root stays inactive until the idle prompts are attached and the preprocessor has
        // run.
        root.SetActive(false);
        // The Animator sits on the root so playing(pause.hud, …) can read the HUD's fade states.
        root.AddComponent<Animator>();
        HudController hud = wire(root.AddComponent<HudController>());
        PromptsController idle = child<RectTransform>(root, "Idle Prompts").gameObject.AddComponent<PromptsController>();
        idle.gameObject.AddComponent<Canvas>();
        set(hud, "idlePrompts", idle);
        WidgetSatchelScenePreprocessor.preprocessScene();
        root.SetActive(true);
        return hud;
    }

    /// <summary>A menu page, hidden until shown, with the animator that shows and hides it.</summary>
    public static MenuController menu(GameObject parent, string name)
    {
        // The page's MenuController sits on the same object as its Animator, and the page starts
        // inactive so only a menu change brings it up.
        MenuController menu = child<Animator>(parent, name).gameObject.AddComponent<MenuController>();
        menu.animator = menu.GetComponent<Animator>();
        menu.gameObject.SetActive(false);
        return menu;
    }

    /// <summary>The scene's screen transition, which loads the next scene behind its wipe.</summary>
    public static TransitionController transition(GameObject parent)
    {
        TransitionController transition = child<Animator>(parent, "Screen Transition").gameObject.AddComponent<TransitionController>();
        // canvasObject is a child of the transition, so it moves and is deactivated together with
        // it; tests read the scene it will load from nextScene.
        transition.canvasObject = new GameObject("Canvas");
        transition.canvasObject.transform.SetParent(transition.transform);
        return transition;
    }

    /// <summary>Reads a launched modal to its end: the clips' events and the player's confirm.</summary>
    public static void readThrough(ModalAtlas atlas)
    {
        // Goes through the modal's states in order, Enter, Continue Enter, Continue Exit and Exit,
        // sending each clip's event by name where the clip would fire it and checking the state
        // before each step.
        Assert.True(playing(atlas.animator, "Enter"));
        atlas.SendMessage("startFillingInTextBlock");
        // The wait scales with the text's length: a 20-character text gives 20 / 2 + 2 = 12 frames
        // before the next state is checked.
        EngineLoop.Step(atlas.textBox.text.Length / 2 + 2);
        Assert.True(playing(atlas.animator, "Continue Enter"));
        atlas.SendMessage("promptToContinue");
        // The confirm press is what moves the modal from Continue Enter to Continue Exit.
        press(WidgetSatchelAction.CONFIRM);
        Assert.True(playing(atlas.animator, "Continue Exit"));
        atlas.SendMessage("dismissModal");
        Assert.True(playing(atlas.animator, "Exit"));
        atlas.SendMessage("endModal");
    }

    /// <summary>A menu screen on root with the parts every screen has: selection, prompts, title, transition.</summary>
    public static T screen<T>(GameObject root) where T : MenuScreenController
    {
        // The EventSystem sits on the root, and tests read the selected object from it; the title
        // is a TextMeshProUGUI child driven by a LocalizedTextController, which tests read back as
        // shown text.
        T screen = root.AddComponent<T>();
        screen.eventSystem = root.AddComponent<EventSystem>();
        screen.prompts = child<RectTransform>(root, "Prompts").gameObject.AddComponent<PromptsController>();
        screen.titleComponent = child<TextMeshProUGUI>(root, "Title").gameObject.AddComponent<LocalizedTextController>();
        screen.transitionScreen = transition(root);
        return screen;
    }

    /// <summary>The objects kept across scenes that a menu reads input through.</summary>
    public static void controllers()
    {
        // Creates the ControllerManager that the constructor then sets the input layout on.
        new GameObject("ControllerManager").AddComponent<ControllerManager>();
    }
}

/// <summary>
/// Menu tests that share one language, pause permission and controller setup, reset by the
/// constructor and Dispose.
/// </summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// Each test starts in English with pausing allowed and a ControllerManager present; Dispose
    /// puts English back because the options test switches to Japanese.
    /// </summary>
    public MenuTests()
    {
        Language.languageOption = LanguageOption.English;
        HudController.allowPause = true;
        controllers();
        // The level has handed the player control.
        ControllerManager.setInputLayout(WidgetSatchelInputLayout.Joystick.DEFAULT);
    }

    /// <summary>The level's pause menu: its pages, footer, mischief display and HUD.</summary>
    static PauseMenuController pauseScene()
    {
        // The HUD is built first so it can be assigned to the pause screen before the pause root
        // is activated.
        HudController hud = hudScene();
        GameObject root = new GameObject("Pause Menu");
        root.SetActive(false);
        root.AddComponent<Animator>();
        // screen sets the parts every screen shares, and wire then fills the pause controller's
        // other GameObject and leaf-type fields.
        PauseMenuController pause = wire(screen<PauseMenuController>(root));
        pause.hud = hud;
        // The canvas starts disabled, so the tests can see a pause press turning it on and the end
        // of the exit clip turning it off.
        pause.canvas.enabled = false;
        pause.mischiefScoreDisplay = wire(child<RectTransform>(root, "Mischief").gameObject.AddComponent<MischiefScoreDisplay>());
        pause.pauseMenu = menu(root, "Pause");
        pause.pauseMenu.title = text("PAUSED");
        // The Resume button is the page's only button, and the pause test expects it to be
        // selected once the enter clip completes.
        child<Button>(pause.pauseMenu.gameObject, "Resume");
        pause.collectionMenu = menu(root, "Collection");
        pause.collectionMenu.title = text("STASH");
        // menutoGoBackTo is the page that back returns to, so back from the stash or options page
        // lands on the pause page instead of closing the menu.
        pause.collectionMenu.menutoGoBackTo = pause.pauseMenu;
        pause.optionsMenu = menu(root, "Options");
        pause.optionsMenu.menutoGoBackTo = pause.pauseMenu;
        // The options controller joins its pages to the screen that holds them.
        pause.optionsMenu.onMenuDisabled += pause.menuDisabledHandler;
        // Subscribing both handlers lets the screen learn when the options pages are disabled and
        // enabled.
        pause.optionsMenu.onMenuEnabled += pause.menuEnabledHandler;
        pause.debugMenu = menu(root, "Debug");
        WidgetSatchelScenePreprocessor.preprocessScene();
        root.SetActive(true);
        // One frame runs after activation so start-up code has run before the test presses
        // anything.
        EngineLoop.Step();
        return pause;
    }

    [Fact]
    public void pauseStopsTimeAndEitherResumesOrRestartsFromTheCheckpoint()
    {
        // The save holds 5 widgets, while memory is then changed to 9; restarting from the
        // checkpoint must read back the saved 5 and count one reload.
        GameData game = GameManager.currentGameData;
        game.currentScene = WidgetSatchelScene.level2;
        game.widgets = 5;
        SaveOperations.writeGameData(game);
        game.widgets = 9;
        PauseMenuController pause = pauseScene();

        press(WidgetSatchelAction.PAUSE);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(pause.canvas.enabled);
        Assert.True(pause.pauseMenu.gameObject.activeSelf);
        Assert.Equal("PAUSED", pause.titleComponent.GetComponent<TextMeshProUGUI>().text);
        Assert.True(playing(pause, "Enter"));
        // A second pause press during the Enter clip is ignored, so the state stays Enter.
        press(WidgetSatchelAction.PAUSE);
        Assert.True(playing(pause, "Enter"));
        pause.SendMessage("enterComplete");
        Assert.Equal("Resume", pause.eventSystem.currentSelectedGameObject.name);
        // After enterComplete, pause closes the menu, but time stays stopped until the exit clip
        // reports exitComplete.
        press(WidgetSatchelAction.PAUSE);
        Assert.True(playing(pause, "Exit"));
        Assert.Equal(0f, Time.timeScale);
        pause.SendMessage("exitComplete");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(pause.canvas.enabled);

        // Reopens the pause so the restart handler runs from an open menu.
        press(WidgetSatchelAction.PAUSE);
        pause.SendMessage("enterComplete");
        pause.restartCheckpointButtonHandler();
        Assert.Equal(5, GameManager.currentGameData.widgets);
        Assert.Equal(1, GameManager.currentGameData.checkpointReloads);
        Assert.Equal(WidgetSatchelScene.level2, pause.transitionScreen.nextScene);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void theStashAndOptionsPagesOpenFromThePauseAndBackStepsOutOneLevelAtATime()
    {
        SaveOperations.writeGameData(GameManager.currentGameData);
        PauseMenuController pause = pauseScene();
        // The stash action opens the collection page directly and sets the screen title to that
        // page's title.
        press(WidgetSatchelAction.VIEW_STASH);
        Assert.True(pause.collectionMenu.gameObject.activeSelf);
        Assert.False(pause.pauseMenu.gameObject.activeSelf);
        Assert.Equal("STASH", pause.titleComponent.GetComponent<TextMeshProUGUI>().text);
        pause.SendMessage("enterComplete");

        // Back from the stash turns off only that page; the screen's Exit clip is not started.
        press(WidgetSatchelAction.BACK);
        Assert.True(playing(pause.collectionMenu, "Off"));
        Assert.False(playing(pause, "Exit"));
        pause.SendMessage("swapFooterObjects");
        pause.collectionMenu.SendMessage("disableMenu");
        pause.pauseMenu.SendMessage("enableMenu");
        Assert.Equal("PAUSED", pause.titleComponent.GetComponent<TextMeshProUGUI>().text);

        // Opening options hides the footer and fades the HUD; back from options reverses both.
        pause.optionsButtonHandler();
        Assert.True(playing(pause, "Hide Footer"));
        Assert.True(playing(pause.hud, "Fade Off"));
        pause.pauseMenu.SendMessage("disableMenu");
        pause.optionsMenu.SendMessage("enableMenu");
        press(WidgetSatchelAction.BACK);
        Assert.True(playing(pause, "Show Footer"));
        Assert.True(playing(pause.hud, "Fade On"));
        pause.optionsMenu.SendMessage("disableMenu");
        pause.pauseMenu.SendMessage("enableMenu");
        // Back from the pause page itself starts the screen's Exit clip, closing the menu.
        press(WidgetSatchelAction.BACK);
        Assert.True(playing(pause, "Exit"));

        pause.mainMenuButtonHandler();
        Assert.Equal(1, GameManager.currentGameData.checkpointReloads);
        Assert.Equal(WidgetSatchelScene.titleScreen, pause.transitionScreen.nextScene);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void pauseIsRefusedWhileBlockedAndTheSteamOverlayPausesOnlyARunningGame()
    {
        PauseMenuController pause = pauseScene();
        // With allowPause off, a pause press leaves the canvas hidden.
        HudController.allowPause = false;
        press(WidgetSatchelAction.PAUSE);
        Assert.False(pause.canvas.enabled);
        HudController.allowPause = true;

        new GameObject("Steam").AddComponent<SteamIntegration>();
        // One frame passes so the Steam component starts before the overlay event is raised.
        EngineLoop.Step();
        Steamworks.SteamFriends.RaiseGameOverlayActivated();
        Assert.True(pause.canvas.enabled);
        Assert.Equal(0f, Time.timeScale);
        pause.SendMessage("enterComplete");
        pause.resumeButtonHandler();
        // Once resume has started the Exit clip, a second overlay activation leaves it running
        // instead of reopening the pause.
        Steamworks.SteamFriends.RaiseGameOverlayActivated();
        Assert.True(playing(pause, "Exit"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    public override void Dispose()
    {
        Language.languageOption = LanguageOption.English;
        base.Dispose();
    }

    /// <summary>A button as the menus have it: its click, and its Select event playing the select sound.</summary>
    static T button<T>(MenuController page, string name) where T : MenuButtonController
    {
        // Selecting the button through the EventSystem fires the Select trigger and so
        // selectHandler. confirmHandler is the first click listener; UnityEvent calls runtime
        // listeners in the order they were added, so listeners added later run after it.
        GameObject go = child<Button>(page.gameObject, name).gameObject;
        T controller = go.AddComponent<T>();
        EventTrigger.Entry select = new EventTrigger.Entry { eventID = EventTriggerType.Select };
        select.callback.AddListener(data => controller.selectHandler());
        go.AddComponent<EventTrigger>().triggers.Add(select);
        go.GetComponent<Button>().onClick.AddListener(controller.confirmHandler);
        return controller;
    }

    static MenuScreenController menuScreen(GameObject root)
    {
        MenuScreenController screen = screen<MenuScreenController>(root);
        // selectSounds is a list, and one entry is enough for the select sound check.
        screen.selectSounds.Add(child<AudioSource>(root, "Select"));
        screen.confirmSound = child<AudioSource>(root, "Confirm");
        screen.toggleSound = child<AudioSource>(root, "Toggle");
        screen.backSound = child<AudioSource>(root, "Back");
        return screen;
    }

    [Fact]
    public void menuPagesChangeThroughTheirClipsAndButtonsSoundAndShowTheirPrompts()
    {
        GameObject root = new GameObject("Menus");
        // The root stays inactive until pages, buttons and prompts are joined and the preprocessor
        // has run.
        root.SetActive(false);
        MenuScreenController screen = menuScreen(root);
        ButtonPromptController confirmPrompt = buttonPrompt(screen.prompts.gameObject, WidgetSatchelAction.CONFIRM);
        ButtonPromptController backPrompt = buttonPrompt(screen.prompts.gameObject, WidgetSatchelAction.BACK);
        MenuController main = menu(root, "Main");
        MenuController options = menu(root, "Options");
        options.menutoGoBackTo = main;
        foreach (MenuController page in new[] { main, options }) {
            page.onMenuDisabled += screen.menuDisabledHandler;
            page.onMenuEnabled += screen.menuEnabledHandler;
        }
        MenuButtonController play = button<MenuButtonController>(main, "Play");
        play.GetComponent<Button>().onClick.AddListener(() => screen.changeMenu(options));
        // Each button lists the prompts shown while it is selected: Play shows confirm only, while
        // Rumble shows confirm and back.
        MenuButtonPromptController playPrompts = play.gameObject.AddComponent<MenuButtonPromptController>();
        playPrompts.promptsController = screen.prompts;
        playPrompts.promptsToEnable.Add(confirmPrompt.buttonPromptObject);
        MenuCheckboxController rumble = button<MenuCheckboxController>(main, "Rumble");
        rumble.checkbox = rumble.gameObject.AddComponent<Toggle>();
        rumble.checkbox.onValueChanged.AddListener(rumble.toggleHandler);
        MenuButtonPromptController rumblePrompts = rumble.gameObject.AddComponent<MenuButtonPromptController>();
        rumblePrompts.promptsController = screen.prompts;
        rumblePrompts.promptsToEnable.AddRange(new[] { confirmPrompt.buttonPromptObject, backPrompt.buttonPromptObject });
        MenuButtonController back = button<MenuButtonController>(options, "Back");
        back.GetComponent<Button>().onClick.AddListener(back.backHandler);
        GameObject switchOnly = child<Button>(main.gameObject, "Change Controllers").gameObject;
        // A button registered as unique to the Switch; the assertion below expects it hidden after
        // start-up here.
        screen.uniqueButtonsSwitch.Add(switchOnly);
        WidgetSatchelScenePreprocessor.preprocessScene();
        root.SetActive(true);
        EngineLoop.Step();
        Assert.False(switchOnly.activeSelf);

        // changeMenu starts the page's On clip, and the enableMenu event that clip would send
        // selects the page's first button, Play.
        screen.changeMenu(main);
        Assert.True(playing(main, "On"));
        main.SendMessage("enableMenu");
        Assert.Same(play.gameObject, screen.eventSystem.currentSelectedGameObject);
        Assert.True(confirmPrompt.gameObject.activeSelf);
        Assert.False(backPrompt.gameObject.activeSelf);
        // Selecting Rumble plays the select sound and shows its back prompt as well.
        screen.eventSystem.SetSelectedGameObject(rumble.gameObject);
        Assert.True(screen.selectSounds[0].isPlaying);
        Assert.True(backPrompt.gameObject.activeSelf);
        rumble.checkbox.isOn = true;
        Assert.True(screen.toggleSound.isPlaying);

        // Clicking Play plays the confirm sound, clears the selection and starts Main's Off clip;
        // the disableMenu event then brings up Options with its Back button selected.
        play.GetComponent<Button>().onClick.Invoke();
        Assert.True(screen.confirmSound.isPlaying);
        Assert.Null(screen.eventSystem.currentSelectedGameObject);
        Assert.True(playing(main, "Off"));
        main.SendMessage("disableMenu");
        Assert.False(main.gameObject.activeSelf);
        Assert.True(playing(options, "On"));
        options.SendMessage("enableMenu");
        Assert.Same(back.gameObject, screen.eventSystem.currentSelectedGameObject);

        back.GetComponent<Button>().onClick.Invoke();
        Assert.True(screen.backSound.isPlaying);
        Assert.True(playing(options, "Off"));
        // Select sounds are optional: a screen without them stays silent.
        screen.selectSounds.Clear();
        // onSelect is called on the type itself, with the list now empty.
        MenuScreenController.onSelect();
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void areYouSureAnswersOnlyOnReleaseAndOnlyAfterItsFirstMoment()
    {
        GameObject modal = new GameObject("You Sure?");
        // The modal stays inactive while listeners are added, so its start-up runs with both of
        // them in place.
        modal.SetActive(false);
        YouSureModalController youSure = modal.AddComponent<YouSureModalController>();
        int yes = 0, no = 0;
        youSure.onYes.AddListener(() => yes++);
        youSure.onNope.AddListener(() => no++);
        modal.SetActive(true);
        // A confirm press just after the modal appears gives no answer.
        press(WidgetSatchelAction.CONFIRM);
        Assert.Equal(0, yes);

        // After 0.4 s a held back gives no answer over three frames, and answers no only once
        // released; a later confirm then answers yes.
        run(0.4f);
        Rewired.ReInput.players.GetPlayer(0).SetButton(WidgetSatchelAction.BACK, true);
        EngineLoop.Step(3);
        Assert.Equal(0, no);
        Rewired.ReInput.players.GetPlayer(0).SetButton(WidgetSatchelAction.BACK, false);
        EngineLoop.Step(2);
        Assert.Equal((0, 1), (yes, no));
        press(WidgetSatchelAction.CONFIRM);
        Assert.Equal((1, 1), (yes, no));
    }

    static MenuSliderController slider(MenuController page, string name, float max, UnityEngine.Events.UnityAction<float> handler)
    {
        // wholeNumbers makes the slider's values steps from minValue to max, and the Animator on
        // the slider object is where the Fail flag appears.
        MenuSliderController controller = button<MenuSliderController>(page, name);
        controller.slider = controller.gameObject.AddComponent<Slider>();
        controller.slider.maxValue = max;
        controller.slider.wholeNumbers = true;
        controller.slider.onValueChanged.AddListener(handler);
        controller.valueText = child<TextMeshProUGUI>(controller.gameObject, "Value").gameObject.AddComponent<LocalizedTextController>();
        controller.gameObject.AddComponent<Animator>();
        return controller;
    }

    static MenuCheckboxController checkbox(MenuController page, string name, UnityEngine.Events.UnityAction<bool> handler)
    {
        MenuCheckboxController controller = button<MenuCheckboxController>(page, name);
        controller.checkbox = controller.gameObject.AddComponent<Toggle>();
        controller.checkbox.onValueChanged.AddListener(handler);
        return controller;
    }

    /// <summary>The options pages with their sliders, checkboxes and language toggles, joined to their handlers.</summary>
    static OptionsMenuController optionsScene()
    {
        // Slider ranges: the volumes and resolution go from 0 to 6, channels from 1 to 2, quality
        // from 0 to 2 and Joy-Con orientation from 0 to 1.
        GameObject root = new GameObject("Options");
        root.SetActive(false);
        OptionsMenuController options = wire(root.AddComponent<OptionsMenuController>());
        options.menuScreenController = menuScreen(root);
        options.optionsMenu = menu(root, "Options");
        options.optionsSoundMenu = menu(root, "Sound");
        options.optionsVisionMenu = menu(root, "Vision");
        options.optionsControlsMenu = menu(root, "Controls");
        options.optionsLanguageMenu = menu(root, "Language");
        options.volumeFull = text("FULL");
        options.volumeMute = text("MUTE");
        options.lowQualityString = text("LOW");
        options.volumeMaster = slider(options.optionsSoundMenu, "Master", 6, options.volumeMasterHandler);
        options.volumeMusic = slider(options.optionsSoundMenu, "Music", 6, options.volumeMusicHandler);
        options.volumeSFX = slider(options.optionsSoundMenu, "SFX", 6, options.volumeSFXHandler);
        options.channels = slider(options.optionsSoundMenu, "Channels", 2, options.channelsHandler);
        options.channels.slider.minValue = 1;
        options.resolution = slider(options.optionsVisionMenu, "Resolution", 6, options.resolutionHandler);
        options.quality = slider(options.optionsVisionMenu, "Quality", 2, options.qualityHandler);
        options.fullscreen = checkbox(options.optionsVisionMenu, "Fullscreen", options.fullscreenHandler);
        options.singleJoyConOrientation = slider(options.optionsControlsMenu, "Joy-Con", 1, options.singleJoyConOrientationHandler);
        options.useMotionControls = checkbox(options.optionsControlsMenu, "Motion", options.useMotionControlsHandler);
        options.useRumble = checkbox(options.optionsControlsMenu, "Rumble", options.useRumbleHandler);
        options.useMouseButtons = checkbox(options.optionsControlsMenu, "Mouse", options.useMouseButtonsHandler);
        // The language toggles share one group, so turning one on turns the other off; English is
        // added before Japanese.
        ToggleGroup languages = options.optionsLanguageMenu.gameObject.AddComponent<ToggleGroup>();
        options.optionsLanguageMenu.gameObject.AddComponent<ToggleGroupBugFixer>();
        foreach (LanguageOption language in new[] { LanguageOption.English, LanguageOption.Japanese }) {
            MenuButtonLanguageValue value = button<MenuButtonLanguageValue>(options.optionsLanguageMenu, language.ToString());
            Toggle toggle = value.gameObject.AddComponent<Toggle>();
            value.languageOption = language;
            toggle.group = languages;
            toggle.onValueChanged.AddListener(value.toggleLanguage);
        }
        WidgetSatchelScenePreprocessor.preprocessScene();
        root.SetActive(true);
        EngineLoop.Step();
        return options;
    }

    static GameOptions written()
    {
        // Reads back the options file as JsonUtility parses it; File.ReadAllText throws if the
        // file does not exist, so tests that expect no file check File.Exists instead.
        return JsonUtility.FromJson<GameOptions>(File.ReadAllText(Application.persistentDataPath + "/options.json"));
    }

    [Fact]
    public void optionsShowTheSettingsAndWriteEachChangeToTheOptionsFile()
    {
        // Settings are loaded from disk first, so the asserted values are the ones readFromDisk
        // provides when the test starts.
        GameOptionsOperations.readFromDisk();
        OptionsMenuController options = optionsScene();
        options.optionsSoundButtonHandler();
        EngineLoop.Step();
        Assert.Equal(6f, options.volumeMaster.slider.value);
        Assert.Equal("FULL", options.volumeMaster.valueText.GetComponent<TextMeshProUGUI>().text);
        Assert.Equal("FHD: 1920 x 1080", options.resolutionValueText.text);
        Assert.True(options.useRumble.checkbox.isOn);
        Assert.True(options.gamepadKeyXboxOne.activeSelf);
        // Waits 0.8 s so that later changes are written; the next test shows that a change after
        // 0.6 s is not yet written.
        run(0.8f);

        // Master at 0 shows the mute text and makes the music slider non-interactable.
        options.volumeMaster.slider.value = 0;
        Assert.Equal("MUTE", options.volumeMaster.valueText.GetComponent<TextMeshProUGUI>().text);
        Assert.False(options.volumeMusic.slider.interactable);
        // A channels value of 1 is written as Mono and is also applied to the audio configuration.
        options.channels.slider.value = 1;
        options.quality.slider.value = 0;
        options.useRumble.checkbox.isOn = false;
        options.useMouseButtons.checkbox.isOn = true;
        Assert.True(options.gamepadKeyMouse.activeSelf);
        GameOptions file = written();
        Assert.Equal(0, file.volumeMaster);
        Assert.Equal(AudioSpeakerMode.Mono, file.channels);
        Assert.Equal(AudioSpeakerMode.Mono, AudioSettings.GetConfiguration().speakerMode);
        Assert.Equal(0, file.qualityLevel);
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.False(file.useRumble);
        Assert.True(file.useMouseButtons);

        // Opening the language page marks the current language without changing it.
        ToggleGroup languages = options.optionsLanguageMenu.GetComponent<ToggleGroup>();
        // allowSwitchOff is true until the language page is enabled, and false afterwards.
        Assert.True(languages.allowSwitchOff);
        options.optionsLanguageButtonHandler();
        EngineLoop.Step();
        options.optionsLanguageMenu.SendMessage("enableMenu");
        Assert.False(languages.allowSwitchOff);
        Toggle japanese = options.optionsLanguageMenu.transform.Find("Japanese").GetComponent<Toggle>();
        Assert.True(options.optionsLanguageMenu.transform.Find("English").GetComponent<Toggle>().isOn);
        Assert.Equal(LanguageOption.English, Language.languageOption);
        options.menuScreenController.eventSystem.SetSelectedGameObject(japanese.gameObject);
        // Turning on the Japanese toggle switches the current language and writes it to the
        // options file.
        japanese.isOn = true;
        Assert.Equal(LanguageOption.Japanese, Language.languageOption);
        Assert.Equal(LanguageOption.Japanese, written().langauge);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void valuesPushedInAtStartAreNotWrittenUntilTheMenuHasSettled()
    {
        GameOptionsOperations.readFromDisk();
        // The in-memory music volume is changed and the file is deleted, so a file appearing later
        // can only come from the menu's write.
        GameManager.currentGameSettings.volumeMusic = 2;
        File.Delete(Application.persistentDataPath + "/options.json");
        OptionsMenuController options = optionsScene();
        // Building the scene pushes the in-memory value 2 into the music slider.
        Assert.Equal(2f, options.volumeMusic.slider.value);
        run(0.6f);
        // At 0.6 s a change is not written; at 0.8 s a change writes the whole settings, with
        // music still 2 and SFX 4.
        options.volumeSFX.slider.value = 3;
        Assert.False(File.Exists(Application.persistentDataPath + "/options.json"));
        run(0.2f);
        options.volumeSFX.slider.value = 4;
        Assert.Equal(2, written().volumeMusic);
        Assert.Equal(4, written().volumeSFX);
    }

    [Fact]
    public void aResolutionTooTallForTheDisplayFailsAndStepsDownUntilOneFits()
    {
        GameOptionsOperations.readFromDisk();
        OptionsMenuController options = optionsScene();
        run(0.8f);
        // Size 6 is UHD, which this display cannot hold: the Fail flag is set and the stored
        // setting stays 4 while the label still reads UHD.
        options.resolution.slider.value = 6;
        Assert.True(options.resolution.GetComponent<Animator>().GetBool("Fail"));
        Assert.Equal("UHD: 3840 x 2160", options.resolutionValueText.text);
        Assert.Equal(4, GameManager.currentGameSettings.resolution);
        // Every 0.6 s the slider steps down by one, 6 to 5 and then 5 to 4, where FHD fits.
        run(0.6f);
        Assert.Equal(5f, options.resolution.slider.value);
        run(0.6f);
        Assert.Equal(4f, options.resolution.slider.value);
        Assert.Equal("FHD: 1920 x 1080", options.resolutionValueText.text);
        // After the step-down, the keyboard map for the current input layout is enabled, and 4 is
        // the resolution written to the file.
        Assert.True(Rewired.ReInput.players.GetPlayer(0).controllers.maps.IsEnabled(Rewired.ControllerType.Keyboard, 0, ControllerManager.currentInputLayout));
        Assert.Equal(4, written().resolution);
    }
}
