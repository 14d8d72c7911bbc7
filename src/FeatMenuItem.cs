/*
 * Shows one feat's name and check mark in the feats menu and, on Select, passes the feat and its
 * earned state to the text container. Hidden feats that are not earned show ??? instead of their
 * name.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class FeatMenuItem : MonoBehaviour
{
    [SerializeField] FeatObject featObject;
    [SerializeField] TextMeshProUGUI textField;
    [SerializeField] GameObject check;
    [HideInInspector] public string featName;
    public bool debugEarned;
    EventTrigger highlightedEventTrigger;

    [SerializeField] private FeatTextContainerController textContainer;


    public bool earned
    {
        get
        {
            // True when the saved game lists the feat or debugEarned is set. Needs currentGameData
            // to be loaded.
            return GameManager.currentGameData.featsEarned.ContainsKey(featObject.featType) || debugEarned;
        }
    }


    void Start()
    {
        // Cleared on Start, so a value set in the inspector does not carry into the menu.
        debugEarned = false;

        if(featObject.featRevealType == FeatRevealType.HIDDEN && !earned)
        {
            featName = "???";
        }
        else
        {
            featName = featObject.displayName;
        }

        textField.text = featName;

        check.SetActive(GameManager.currentGameData.featsEarned.ContainsKey(featObject.featType) || earned);

        highlightedEventTrigger = GetComponentInParent<EventTrigger>();

        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.Select;
        entry.callback.AddListener((eventData) => { textContainer.onHighlighted(featObject, earned); });
        highlightedEventTrigger.triggers.Add(entry);
    }
}
