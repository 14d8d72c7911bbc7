using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
/// <summary>
/// <para>This class controls the save data buttons</para>
/// </summary>
public class GameButtonController : MenuButtonController, ISelectHandler, IDeselectHandler
{
    /// <summary>
    /// <para>Title of the button, is the same as the associated save data, is an empty field if no save data exists</para>
    /// </summary>
    public TextMeshProUGUI saveDataTitle;
    /// <summary>
    /// <para>The specific save data slot number</para>
    /// </summary>
    public GameDataSlot gameDataSlot;
    /// <summary>
    /// <para>The save data snapshot number</para>
    /// </summary>
    public GameDataSnapshot gameDataSnapshot;
    /// <summary>
    /// <para>Is this button the main thing you see on the title menu screen (aka not a version under the sub-buttons)</para>
    /// </summary>
    public bool mainItemForThisGameData;
    /// <summary>
    /// <para>This object is the one with the save stats display</para>
    /// </summary>
    public GameObject saveStatsDisplay;
    /// <summary>
    /// <para>This object is the one with the new game display</para>
    /// </summary>
    public GameObject newDisplay;
    /// <summary>
    /// <para>An image that displays the level icons</para>
    /// </summary>
    public Image levelIcon;
    public Image levelBackground;
    /// <summary>
    /// <para>This is save data elapsed game time</para>
    /// </summary>
    public TextMeshProUGUI elapsedTime;
    /// <summary>
    /// <para>Widgets collected count</para>
    /// </summary>
    public TextMeshProUGUI widgets;
    /// <summary>
    /// <para>An extra accessory that gives a spacer for the widgets, but only is present if there are accessories</para>
    /// </summary>
    public GameObject doohickeyExtraSpacer;
    public GameObject wrenchIcon;
    public GameObject bootsIcon;
    public GameObject magnetIcon;
    public GameObject keyIcon;
    public GameObject antigravIcon;
    /// <summary>
    /// <para>The collected count for collectables like terminals, trinkets, socks, etc.</para>
    /// </summary>
    public TextMeshProUGUI secrets;
    private int collectedSecrets;
    private int totalSecrets;
    /// <summary>
    /// <para>An extra object that gives a spacer for the completion display, but only is present if the complete display is active</para>
    /// </summary>
    public GameObject completeExtraSpacer;
    /// <summary>
    /// <para>Set of objects that represent which way you escaped (Node, Extractor, Britzka, Boatswain, Landau)</para>
    /// </summary>
    public GameObject completeContainer;
    public GameObject completeNode;
    public GameObject completeExtractor;
    public GameObject completeBritzka;
    public GameObject completeBoatswain;
    public GameObject completeLandau;
    public GameObject completeKey;
    /// <summary>
    /// <para>Mischeif score rectTransform, used for the animations when changing selection</para>
    /// </summary>
    public RectTransform mischiefRectTransform;
    /// <summary>
    /// <para>Mischeif score value</para>
    /// </summary>
    public TextMeshProUGUI mischiefScore;
    /// <summary>
    /// <para>Controller for the button prompts</para>
    /// </summary>
    [Header("Prompts")]
    public MenuButtonPromptController menuButtonPromptController;
    /// <summary>
    /// <para>The button prompt for starting a new game</para>
    /// </summary>
    public ButtonPromptObject playPrompt;
    /// <summary>
    /// <para>The button prompt for continuing a game</para>
    /// </summary>
    public ButtonPromptObject checkpointPrompt;
    /// <summary>
    /// <para>The button prompt for showing game stats</para>
    /// </summary>
    public ButtonPromptObject statsPrompt;
    /// <summary>
    /// <para>The button prompt for deleting game data</para>
    /// </summary>
    public ButtonPromptObject deletePrompt;
    /// <summary>
    /// <para>Does not show up in the editor, the actual game data for the save data slot</para>
    /// </summary>
    [HideInInspector]
    public GameData saveData;
    /// <summary>
    /// Puts the button back into its new-game look, used both at start for an empty slot and after
    /// the slot's data is deleted. totalSecrets must already be set, so Start assigns it before
    /// calling this.
    /// </summary>
    private void resetItem()
    {
        elapsedTime.text = "0;00;00.0";
            widgets.text = "000";
            // Shows "01/54" rather than "00/54" on a new-game button; the text is fixed here and
            // is not built from collectedSecrets.
            secrets.text = "01/" + totalSecrets;
            levelIcon.sprite = WidgetSatchelUtilities.getSpriteAsset("UI/Main Menu", "LevelIcons.png", "LevelIcon B");
            levelBackground.color = WidgetSatchelColors.LEVEL0_MAIN;
            elapsedTime.color = WidgetSatchelColors.LEVEL0_ACCENT1;
            wrenchIcon.SetActive(false);
            bootsIcon.SetActive(false);
            magnetIcon.SetActive(false);
            keyIcon.SetActive(false);
            antigravIcon.SetActive(false);
            doohickeyExtraSpacer.SetActive(false);
            completeContainer.SetActive(false);
            completeExtraSpacer.SetActive(false);
            mischiefScore.text = "0";
            saveStatsDisplay.SetActive(false);
            newDisplay.SetActive(true);
            if (menuButtonPromptController && playPrompt)
            {
                // Index 1 of promptsToEnable is the slot that Start swaps between the play and
                // checkpoint prompts, so the list must hold at least two entries.
                menuButtonPromptController.promptsToEnable[1] = playPrompt;
            }
        if (mainItemForThisGameData)
        {
            if (mainItemForThisGameData)
            {
                // The main button always falls back to the current snapshot here, because a
                // completed snapshot may have been picked in Start before the data was deleted.
                gameDataSnapshot = GameDataSnapshot._current;
            }
            //remove details and delete prompts:
            if (menuButtonPromptController && menuButtonPromptController.promptsToEnable.Contains(statsPrompt))
            {
                menuButtonPromptController.promptAddRemoveHandler(false, statsPrompt);
            }
            if (menuButtonPromptController && menuButtonPromptController.promptsToEnable.Contains(deletePrompt))
            {
                menuButtonPromptController.promptAddRemoveHandler(false, deletePrompt);
            }
        }
    }
    private void Start()
    {
        // The total is fixed at 54 and is not counted from the save data, so the display reads
        // "12/54" whether or not that many entries exist.
        totalSecrets = 54; //An update will be forced if the number changes, prob won't
        // A slot with no data shows the new-game layout. Only the current-snapshot button stays
        // active, so an empty slot shows one button rather than one per snapshot.
        if (SaveOperations.saveDataIsNewGame(gameDataSlot, gameDataSnapshot))
        {
            resetItem();
            gameObject.SetActive(gameDataSnapshot == GameDataSnapshot._current);
            return;
        }
        // A finished game opens on its completed snapshot, and its prompt becomes the checkpoint
        // prompt instead of the play prompt.
        if (mainItemForThisGameData && SaveOperations.gameDatas[gameDataSlot][GameDataSnapshot._complete].gameCompleted)
        {
            gameDataSnapshot = GameDataSnapshot._complete;
            if (menuButtonPromptController && checkpointPrompt)
            {
                menuButtonPromptController.promptsToEnable[1] = checkpointPrompt;
            }
            
        }
        else
        {
            if (mainItemForThisGameData)
            {
                gameDataSnapshot = GameDataSnapshot._current;
            }
            if (menuButtonPromptController && playPrompt)
            {
                menuButtonPromptController.promptsToEnable[1] = playPrompt;
            }
        }
        // Only the main button gets the stats and delete prompts, so the sub-buttons never add
        // them a second time.
        if (mainItemForThisGameData)
        {
            //add details and delete prompts:
            if (menuButtonPromptController && statsPrompt)
            {
                menuButtonPromptController.promptAddRemoveHandler(true, statsPrompt);
            }
            if (menuButtonPromptController && deletePrompt)
            {
                menuButtonPromptController.promptAddRemoveHandler(true, deletePrompt);
            }
        }
        // This local hides the saveData field, which is never assigned here. Reads must go through
        // gameDataSnapshot, which is already final at this point.
        GameData saveData = SaveOperations.gameDatas[gameDataSlot][gameDataSnapshot];
        saveStatsDisplay.SetActive(true);
        newDisplay.SetActive(false);
        elapsedTime.text = WidgetSatchelUtilities.timeToString(saveData.gameTimeElapsed, false);
        widgets.text = saveData.widgets.ToString("000");
        //Add total secrets:
        foreach (KeyValuePair<int, bool> entry in saveData.socksCollectionStatus)
        {
            if (entry.Value)
            {// Current status of whether the item has been collected
                // collectedSecrets is never reset, so Start must run only once per instance. A
                // second pass would double the count.
                collectedSecrets++;
            }
        }
        foreach (KeyValuePair<int, bool> entry in saveData.trinketCollectionStatus)
        {// Current status of whether the item has been collected
            if (entry.Value)
            {// Current status of whether the item has been collected
                collectedSecrets++;
            }
        }
        // Every accessed terminal counts as one secret. For example, 10 socks, 5 trinkets and 3
        // terminals give "18/54".
        foreach (string entry in saveData.terminalsAccessed)
        {
            collectedSecrets++;
        }
        secrets.text = collectedSecrets.ToString("00") + "/" + totalSecrets;
        // The "#,##0" format adds group separators, so 12345 shows as "12,345".
        mischiefScore.text = saveData.mischiefScore.ToString("#,##0");

        WidgetSatchelScene scene = saveData.currentScene;
        // The completed check comes first, so a finished save shows the logo whatever its
        // currentScene is. Any scene not listed below keeps the icon and colours already set on
        // the prefab.
        if (saveData.gameCompleted)
        {
            levelIcon.sprite = WidgetSatchelUtilities.getSpriteAsset("UI/Main Menu", "TitleScreen.png", "ExpeditionCommandLogoSmall");
            levelBackground.color = WidgetSatchelColors.LEVEL0_MAIN;
            elapsedTime.color = WidgetSatchelColors.LEVEL0_ACCENT1;
        }
        else if (scene == WidgetSatchelScene.level0 || scene == WidgetSatchelScene.levelOperationsDeck)
        {
            levelIcon.sprite = WidgetSatchelUtilities.getSpriteAsset("UI/Main Menu", "TitleScreen.png", "Badge Level 0");
            levelBackground.color = WidgetSatchelColors.LEVEL0_MAIN;
            elapsedTime.color = WidgetSatchelColors.LEVEL0_ACCENT1;
        }
        else if (scene == WidgetSatchelScene.level1)
        {
            levelIcon.sprite = WidgetSatchelUtilities.getSpriteAsset("UI/Main Menu", "TitleScreen.png", "Badge Level 1");
            levelBackground.color = WidgetSatchelColors.LEVEL1_MAIN;
            elapsedTime.color = WidgetSatchelColors.LEVEL1_HIGHLIGHT;
        }
        else if (scene == WidgetSatchelScene.level2)
        {
            levelIcon.sprite = WidgetSatchelUtilities.getSpriteAsset("UI/Main Menu", "TitleScreen.png", "Badge Level 2");
            levelBackground.color = WidgetSatchelColors.LEVEL2_MAIN;
            elapsedTime.color = WidgetSatchelColors.LEVEL2_ACCENT1;
        }
        else if (scene == WidgetSatchelScene.level3)
        {
            levelIcon.sprite = WidgetSatchelUtilities.getSpriteAsset("UI/Main Menu", "TitleScreen.png", "Badge Level 3");
            levelBackground.color = WidgetSatchelColors.LEVEL3_MAIN;
            elapsedTime.color = WidgetSatchelColors.LEVEL3_HIGHLIGHT;
        }
        else if (scene == WidgetSatchelScene.level4)
        {
            levelIcon.sprite = WidgetSatchelUtilities.getSpriteAsset("UI/Main Menu", "TitleScreen.png", "Badge Level 4");
            levelBackground.color = WidgetSatchelColors.LEVEL4_MAIN;
            elapsedTime.color = WidgetSatchelColors.LEVEL4_ACCENT1;
        }
        else if (scene == WidgetSatchelScene.level5)
        {
            levelIcon.sprite = WidgetSatchelUtilities.getSpriteAsset("UI/Main Menu", "TitleScreen.png", "Badge Level 5");
            levelBackground.color = WidgetSatchelColors.LEVEL5_MAIN;
            elapsedTime.color = WidgetSatchelColors.LEVEL5_ACCENT1;
        }
        else if (scene == WidgetSatchelScene.levelShuttlebay)
        {
            levelIcon.sprite = WidgetSatchelUtilities.getSpriteAsset("UI/Main Menu", "TitleScreen.png", "Badge Level S");
            levelBackground.color = WidgetSatchelColors.LEVEL0_MAIN;
            elapsedTime.color = WidgetSatchelColors.LEVEL0_ACCENT1;
        }
        if (saveData.ownedDoohickies.Contains(DoohickeyType.Wrench))
        {
            wrenchIcon.SetActive(true);
        }
        else
        {
            wrenchIcon.SetActive(false);
        }
        if (saveData.ownedDoohickies.Contains(DoohickeyType.Boots))
        {
            bootsIcon.SetActive(true);
        }
        else
        {
            bootsIcon.SetActive(false);
        }
        if (saveData.ownedDoohickies.Contains(DoohickeyType.Magnet))
        {
            magnetIcon.SetActive(true);
        }
        else
        {
            magnetIcon.SetActive(false);
        }
        if (saveData.ownedDoohickies.Contains(DoohickeyType.Key))
        {
            keyIcon.SetActive(true);
        }
        else
        {
            keyIcon.SetActive(false);
        }
        if (saveData.ownedDoohickies.Contains(DoohickeyType.Satchel))
        {
            antigravIcon.SetActive(true);
        }
        else
        {
            antigravIcon.SetActive(false);
        }
        // The spacer only shows when at least one item is owned. It counts every owned item,
        // including any without an icon here.
        if (saveData.ownedDoohickies.Count == 0)
        {
            doohickeyExtraSpacer.SetActive(false);
        }
        else
        {
            doohickeyExtraSpacer.SetActive(true);
        }
        // The escape markers are set only when the game is completed. Otherwise the whole
        // container is hidden and their states are left as they were.
        completeContainer.SetActive(saveData.gameCompleted);
        completeExtraSpacer.SetActive(saveData.gameCompleted);
        if (saveData.gameCompleted)
        {
            if (saveData.shuttleEscapedOn == ShuttleClass.Node)
            {
                completeNode.SetActive(true);
            }
            else
            {
                completeNode.SetActive(false);
            }
            if (saveData.shuttleEscapedOn == ShuttleClass.Extractor)
            {
                completeExtractor.SetActive(true);
            }
            else
            {
                completeExtractor.SetActive(false);
            }
            if (saveData.shuttleEscapedOn == ShuttleClass.Britzka)
            {
                completeBritzka.SetActive(true);
            }
            else
            {
                completeBritzka.SetActive(false);
            }
            if (saveData.shuttleEscapedOn == ShuttleClass.Boatswain)
            {
                completeBoatswain.SetActive(true);
            }
            else
            {
                completeBoatswain.SetActive(false);
            }
            if (saveData.shuttleEscapedOn == ShuttleClass.Landau)
            {
                completeLandau.SetActive(true);
            }
            else
            {
                completeLandau.SetActive(false);
            }
            // A NONE escape shows the key marker, so a completed game always has exactly one
            // marker active.
            if (saveData.shuttleEscapedOn == ShuttleClass.NONE)
            {
                completeKey.SetActive(true);
            }
            else
            {
                completeKey.SetActive(false);
            }
        }
    }
    /// <summary>
    /// <para>This will delete the game data associated with this save data slot</para>
    /// <para>It also deletes all forms of save data (except global data)</para>
    /// <para>Like snapshot, seeded backups, and checkpoints, and it clears out the sock and trinket collection status</para>
    /// </summary>
    public void gameDataDeletedHandler()
    {
        //Reset all information (should be mostly the same as start), because this is not a reference to the game manager it does NOT test for "complete" status
        resetItem();
    }
    public void OnSelect(BaseEventData baseEventData)
    {
        // The title screen reads these statics to learn which slot and snapshot is focused, so the
        // snapshot must be final before the button can be selected.
        TitleScreenController.currentlySelectedGameDataSlot = gameDataSlot;
        TitleScreenController.currentlySelectedGameDataSnapshot = gameDataSnapshot;
    }
    public void OnDeselect(BaseEventData baseEventData)
    {
    }
    public void gameButtonHandler()
    {
        // Passes this button's slot and snapshot on, which needs a TitleScreenController above
        // this object in the hierarchy.
        base.GetComponentInParent<TitleScreenController>().gameButtonHandler(gameDataSlot, gameDataSnapshot);
    }
}
