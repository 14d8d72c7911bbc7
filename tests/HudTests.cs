using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MenuScene;

public class HudTests : GameTest
{
    public HudTests()
    {
        HudController.allowPause = true;
        HudController.idlePromptsAllowed = false;
        HudController.idlePromptsTimer = 0f;
        HudController.idlePromptsUp = false;
        GameManager.timerEnabled = false;
        GameManager.satchelWeight = SatchelWeight.EMPTY;
        ModalBoxController.onModalDismissed = null;
        MischiefManager.cachedFeats.Clear();
        controllers();
    }

    [Fact]
    public void hudLaunchesCountsWidgetsAndSavesItsClockAtACheckpoint()
    {
        GameManager.currentGameData.widgets = 7;
        GameManager.currentGameData.gameTimeElapsed = 3600f;
        HudController hud = hudScene();
        TextMeshProUGUI counter = get<TextMeshProUGUI>(hud, "widgetCounterTextField");
        TextMeshProUGUI clock = get<TextMeshProUGUI>(hud, "elapsedTimeTextField");
        EngineLoop.Step();
        Assert.Equal("7", counter.text);
        Assert.False(GameManager.timerEnabled);

        run(0.5f);
        Assert.True(playing(hud, "Fade On"));
        Assert.True(GameManager.timerEnabled);
        run(1f);
        Assert.StartsWith("1;00;01.", shown(clock));

        GameManager.currentGameData.widgets = 9;
        Assert.Equal("7", counter.text);
        run(0.2f);
        Assert.Equal("9", counter.text);

        SaveOperations.checkpointReached(GameManager.currentGameData, EnterPointType.CHECKPOINT_1);
        run(1.6f);
        SaveOperations.gameDatas_CACHE.Clear();
        GameData saved = SaveOperations.getGameData(GameDataSlot.A);
        Assert.InRange(saved.gameTimeElapsed, 3602f, 3604f);
        Assert.InRange(saved.realTimeElapsed, 2f, 4f);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void satchelWeightIconWaitsForItsClipAndSplitsTheFrameWhenFarTooHeavy()
    {
        GameObject icon = new GameObject("Satchel Weight");
        icon.SetActive(false);
        Animator animator = icon.AddComponent<Animator>();
        HUDSatchelWeightController weight = icon.AddComponent<HUDSatchelWeightController>();
        TextMeshProUGUI label = child<TextMeshProUGUI>(icon, "Label");
        set(weight, "textField", label);
        set(weight, "textController", label.gameObject.AddComponent<LocalizedTextController>());
        Sprite empty = new Sprite(), heavy = new Sprite(), farTooHeavy = new Sprite();
        set(weight, "spriteEmpty", empty);
        set(weight, "spriteHvvvvy", heavy);
        set(weight, "spriteSooHvvvvy", farTooHeavy);
        set(weight, "stringEmpty", text("NONE"));
        set(weight, "stringHvvvvy", text("HVVVVY"));
        set(weight, "stringSooHvvvvy", text("SOO HVVVVY"));
        set(weight, "heavyFrameColor", Color.red);
        wire(weight);
        icon.SetActive(true);
        Image image = get<Image>(weight, "image");
        Image frame = get<Image>(weight, "frame");
        Assert.Same(empty, image.sprite);
        Assert.Equal("NONE", label.text);

        GameManager.currentGameData.widgets = 47;
        Assert.True(playing(animator, "ChangeSatchelWeightHeavy"));
        Assert.Same(empty, image.sprite);
        icon.SendMessage("changeHUDSatchelWeight");
        Assert.Same(farTooHeavy, image.sprite);
        Assert.Equal("SOO HVVVVY", label.text);
        Assert.False(frame.enabled);
        Assert.True(get<Image>(weight, "sooHvvvvyLeftFrame").enabled);

        GameManager.currentGameData.widgets = 42;
        Assert.True(playing(animator, "ChangeSatchelWeightLight"));
        icon.SendMessage("changeHUDSatchelWeight");
        Assert.Same(heavy, image.sprite);
        Assert.True(frame.enabled);
        Assert.Equal(Color.red, frame.color);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void savingIndicatorBlocksPauseAndIdlePromptsUntilItComesDown()
    {
        GameObject go = new GameObject("Saving Indicator");
        go.SetActive(false);
        SavingIndicatorController indicator = wire(go.AddComponent<SavingIndicatorController>());
        indicator.indicatorType = IndicatorType.SAVING;
        indicator.savingStringObject = text("SAVING");
        indicator.savedStringObject = text("SAVED");
        TextMeshProUGUI label = child<TextMeshProUGUI>(go, "Label");
        indicator.textController = label.gameObject.AddComponent<LocalizedTextController>();
        go.SetActive(true);
        EngineLoop.Step();
        bool written = false;
        SaveOperations.onWriteToDiskComplete = () => written = true;
        HudController.allowIdlePrompts(true);

        SaveOperations.checkpointReached(GameManager.currentGameData, EnterPointType.CHECKPOINT_1);
        Assert.True(playing(indicator.animator, "up"));
        Assert.Equal("SAVING", label.text);
        Assert.False(HudController.allowPause);
        Assert.False(HudController.idlePromptsAllowed);
        run(1.4f);
        Assert.True(indicator.indicatorIsUp);

        run(2.2f);
        Assert.False(indicator.indicatorIsUp);
        Assert.Equal("SAVED", label.text);
        Assert.True(HudController.allowPause);
        Assert.True(HudController.idlePromptsAllowed);
        Assert.True(written);
        SaveOperations.onWriteToDiskComplete = null;

        SaveOperations.checkpointReached(GameManager.currentGameData, EnterPointType.CHECKPOINT_1);
        Object.Destroy(go);
        EngineLoop.Step();
        Assert.True(HudController.allowPause && HudController.idlePromptsAllowed);
    }

    [Fact]
    public void idlePromptsRiseAfterFifteenIdleSecondsAndInputDropsThem()
    {
        HudController hud = hudScene();
        RectTransform bar = get<PromptsController>(hud, "idlePrompts").GetComponent<RectTransform>();
        run(14f);
        Assert.False(HudController.idlePromptsUp);
        run(1.6f);
        Assert.True(HudController.idlePromptsUp);
        run(1.1f);
        Assert.Equal(-950f, bar.anchoredPosition.y);

        Rewired.ReInput.players.GetPlayer(0).SetButton(WidgetSatchelAction.JUMP, true);
        EngineLoop.Step(2);
        Assert.False(HudController.idlePromptsUp);
        Assert.Equal(0f, HudController.idlePromptsTimer);
        run(0.6f);
        Assert.Equal(-1160f, bar.anchoredPosition.y);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void modalTriggerStopsTimeTypesItsTextAndConfirmDismissesIt()
    {
        ModalBoxController box = modalBox();
        ModalAtlas atlas = box.normalModal;
        GameObject zone = new GameObject("Modal Trigger");
        zone.AddComponent<ModalTrigger>().modalContentObject = content<ModalContentObject>("jumpHint", "Jumping", "Press jump to jump.");
        bool dismissed = false;
        ModalBoxController.onModalDismissed = () => dismissed = true;
        EngineLoop.Step();

        zone.SendMessage("OnTriggerEnter2D", sprocket());
        EngineLoop.Step(2);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(HudController.allowPause);
        Assert.True(atlas.background.activeSelf);
        Assert.Equal("Jumping", atlas.titleTextBox.text);
        Assert.Equal("Press jump to jump.", atlas.textBox.text);
        Assert.Equal(0, atlas.textBox.maxVisibleCharacters);
        atlas.SendMessage("startFillingInTextBlock");
        EngineLoop.Step();
        Assert.Equal(2, atlas.textBox.maxVisibleCharacters);
        EngineLoop.Step(2);
        Assert.Equal(6, atlas.textBox.maxVisibleCharacters);
        Assert.False(dismissed);

        readThrough(atlas);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(HudController.allowPause);
        Assert.False(box.modelBoxIsUp);
        Assert.False(atlas.background.activeSelf);
        Assert.True(dismissed);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void confirmWhileTypingShowsAllTheTextAndOnlyTheContinuePromptDismisses()
    {
        ModalBoxController box = modalBox();
        ModalAtlas atlas = box.normalModal;
        box.launchModal(content<ModalContentObject>("hint", "Hint", "A fairly long line of text."));
        atlas.SendMessage("startFillingInTextBlock");
        EngineLoop.Step();
        press(WidgetSatchelAction.CONFIRM);
        Assert.Equal(atlas.textBox.text.Length, atlas.textBox.maxVisibleCharacters);
        Assert.True(playing(atlas.animator, "Continue Enter"));
        press(WidgetSatchelAction.CONFIRM);
        Assert.True(playing(atlas.animator, "Continue Enter"));
        Assert.True(box.modelBoxIsUp);
        atlas.SendMessage("promptToContinue");
        press(WidgetSatchelAction.CONFIRM);
        Assert.True(playing(atlas.animator, "Continue Exit"));
    }

    [Fact]
    public void modalTriggersFireOnceForThePlayerOrTheWrenchAndTheCheckpointOneOnlyAtTheStart()
    {
        ModalBoxController box = modalBox();
        GameObject zone = new GameObject("Modal Trigger");
        zone.AddComponent<ModalTrigger>().modalContentObject = content<ModalContentObject>("hint", "Hint", "Text.");
        EngineLoop.Step();
        zone.SendMessage("OnTriggerEnter2D", sprocket("Untagged"));
        EngineLoop.Step(2);
        Assert.False(box.modelBoxIsUp);
        zone.SendMessage("OnTriggerEnter2D", sprocket("Wrench Swing"));
        EngineLoop.Step(2);
        Assert.True(box.modelBoxIsUp);
        box.endModal();
        zone.SendMessage("OnTriggerEnter2D", sprocket());
        EngineLoop.Step(2);
        Assert.False(box.modelBoxIsUp);

        foreach (EnterPointType enterPoint in new[] { EnterPointType.START, EnterPointType.CHECKPOINT_1 }) {
            GameManager.currentGameData.currentEnterPoint = enterPoint;
            GameObject checkpointTrigger = new GameObject("Checkpoint Modal Trigger");
            checkpointTrigger.AddComponent<ModalTriggerCheckpoint>().modalTriggerGameObject = zone;
            EngineLoop.Step();
            Assert.Equal(enterPoint == EnterPointType.START, zone.activeSelf);
        }
    }

    [Fact]
    public void terminalOpensOnInteractAtItsPromptAndCountsAsAccessedWhenClosed()
    {
        ModalBoxController box = modalBox();
        ModalAtlas atlas = box.terminalModal;
        TerminalModalObject log = content<TerminalModalObject>("expeditiopediaBotsA", "Bots A", "Bots are everywhere.");
        log.category = text("Bots");
        log.numberInCategory = 1;
        log.totalInCategory = 3;
        GameObject terminal = new GameObject("Terminal");
        terminal.SetActive(false);
        TerminalController controller = terminal.AddComponent<TerminalController>();
        controller.modalContent = log;
        GameObject promptObject = new GameObject("Prompt");
        promptObject.transform.SetParent(terminal.transform);
        BoxCollider2D promptCollider = promptObject.AddComponent<BoxCollider2D>();
        promptObject.AddComponent<Animator>();
        buttonPrompt(promptObject, WidgetSatchelAction.SWAT);
        DiageticButtonPromptController prompt = promptObject.AddComponent<DiageticButtonPromptController>();
        set(prompt, "usesSelfTrigger", true);
        set(controller, "diageticButtonPrompt", prompt);
        terminal.SetActive(true);
        EngineLoop.Step();

        press(WidgetSatchelAction.SWAT);
        Assert.False(box.modelBoxIsUp);
        promptObject.SendMessage("OnTriggerEnter2D", sprocket());
        press(WidgetSatchelAction.SWAT);
        Assert.True(box.modelBoxIsUp);
        Assert.False(promptCollider.enabled);
        Assert.Equal("Bots A", atlas.titleTextBox.text);
        Assert.Equal("Bots", atlas.categoryText.text);
        Assert.Equal("1", atlas.numberText.text);
        Assert.Equal("3", atlas.totalText.text);
        Assert.True(atlas.defaultImage.enabled);
        Assert.Empty(GameManager.currentGameData.terminalsAccessed);

        readThrough(atlas);
        Assert.True(promptCollider.enabled);
        Assert.Equal(new[] { "expeditiopediaBotsA" }, GameManager.currentGameData.terminalsAccessed);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void theSixteenthDifferentTerminalEarnsItsFeat()
    {
        for (int i = 1; i <= 15; i++) {
            MischiefManager.accessedATerminal(((Terminal)i).ToString());
        }
        MischiefManager.accessedATerminal(Terminal.expeditiopediaCrewKey.ToString());
        Assert.False(GameManager.currentGameData.featsEarned.ContainsKey(FeatType.featPastProspered));
        MischiefManager.accessedATerminal(Terminal.expeditiopediaManualBoxes.ToString());
        Assert.True(GameManager.currentGameData.featsEarned.ContainsKey(FeatType.featPastProspered));
        Assert.Equal(16, GameManager.currentGameData.terminalsAccessed.Count);
    }
}
