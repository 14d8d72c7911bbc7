/*
 * One entry in the stats screen's list of terminal logs. It shows the log's localized name, shows
 * a check mark when the current save has accessed that terminal, and adds a read prompt when
 * earned. Selecting the entry fills a shared text container with the log's title and icon, or with
 * access-denied text. Clicking an earned log disables the EventSystem, opens the terminal modal,
 * and waits for the modal-dismissed event to restore input and focus.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class LogMenuItem : MonoBehaviour
{
    [SerializeField]
    private TerminalModalObject logObject;
    [SerializeField]
    private TextMeshProUGUI textField;
    [SerializeField]
    private GameObject check;

    [HideInInspector]
    public Boolean earned = false;
    [HideInInspector]
    public string logDescription;
    public ButtonPromptObject readPromptObject;
    public MenuButtonPromptController menuButtonPromptController;

    public Boolean debugEarned;
    private EventTrigger highlightedEventTrigger;
    [SerializeField]
    private LogTextContainerController textContainer;

    private EventSystem eventSystem;
    private StatsScreenController menuController;

    private GameObject selectedLog;


    void Awake()
    {
        eventSystem = GetComponentInParent<EventSystem>();
        menuController = GetComponentInParent<StatsScreenController>();
        Language.onLanguageChange += languageChangeHandler;
    }

    void OnDestroy()
    {
        Language.onLanguageChange -= languageChangeHandler;
    }

    void Start()
    {
        // Earned means the current save's list of accessed terminals contains this log's id.
        earned = GameManager.currentGameData.terminalsAccessed.Contains(logObject.id);

        languageChangeHandler();
        check.SetActive(earned);

        if (earned)
        {
            menuButtonPromptController.promptAddRemoveHandler(true, readPromptObject);
        }

        // The Select entry goes on an EventTrigger on this object or a parent. Its lambda reads
        // earned when it fires, not when it is added.
        highlightedEventTrigger = GetComponentInParent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.Select;
        entry.callback.AddListener((eventData) => { textContainer.onHighlighted(logObject, earned); });
        highlightedEventTrigger.triggers.Add(entry);
    }

    private void languageChangeHandler()
    {
        logDescription = logObject.displayDescription;
        textField.text = logObject.displayNameWithoutLineBreaks();
    }

    public void clickHandler()
    {
        if (earned)
        {
            // Remembered so reestablishEventSystem can return focus to this entry after the modal
            // closes.
            selectedLog = eventSystem.currentSelectedGameObject;
            eventSystem.enabled = false;
            menuController.animator.Play("Prompts Off");

            // Subscribing before the launch ensures the dismissal is caught.
            // reestablishEventSystem removes itself again, so it runs once per click.
            ModalBoxController.onModalDismissed += reestablishEventSystem;
            ModalBoxController.instance.launchModal(logObject, ModalType.TERMINAL);
            menuController.logModalUp = true;
            // Sets Time.timeScale to the game's default value while the log modal is open.
            Time.timeScale = GameManager.defaultTimeScale;
        }
    }

    public void reestablishEventSystem()
    {
        // Puts the joystick back on the menu input layout before the EventSystem is re-enabled.
        ControllerManager.setInputLayout(WidgetSatchelInputLayout.Joystick.MENU, 0);
        ModalBoxController.onModalDismissed -= reestablishEventSystem;
        eventSystem.enabled = true;
        eventSystem.SetSelectedGameObject(selectedLog);
        menuController.animator.Play("Prompts On");
        menuController.logModalUp = false;
    }
}
