/*
 * Drives one slot in the collection menu for a sock, trinket or doohickey: it reads the slot's
 * type from the assigned scriptable object, subscribes to GameManager collect, lose, award and
 * clear events, and switches the slot between collected, lost and not-collected looks. Start wires
 * up those events, the toggle, and a Select entry on the parent EventTrigger that sends the right
 * text (the real item, the lost text or a hidden placeholder) to the text container. If a game is
 * loaded, Start then applies the saved state. Equipping goes through the toggle's value change,
 * which raises GameManager.onEquipSocks only for a collected item. OnDestroy removes the five
 * subscriptions Start added.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class CollectionItem : MonoBehaviour, IWidgetSatchelPreprocessable
{
    public LocalizedMediaScriptableObject scriptableObject;//determines whether this is a sock or a trinket (eventually pin/patch/toy)

    [Header("References")]
    [SerializeField] private Image itemFrame;
    [SerializeField] private Image itemEmptyIcon;
    [SerializeField] private Image itemLostIcon;
    [SerializeField] private Image itemIcon;
    [SerializeField] [HideInInspector] public MenuButtonPromptController menuButtonPromptController;
    [SerializeField] private ButtonPromptObject equipPrompt;
    public bool debugCollected;

    /// <summary>
    /// Read by the Select callback and by equipSocksHandler; set by collected, notCollected and
    /// gotLost.
    /// </summary>
    private bool isCollected;//should be updated when gameManager tells us something has been collected
    /// <summary>
    /// Set true only by gotLost and never cleared here. The Select callback checks isCollected
    /// first, so a lost sock shows the lost text until it is collected again.
    /// </summary>
    private bool wasLost;

    private Animator animator;//used for triggers
    private Toggle toggleComponent;
    private ToggleGroup savedToggleGroup;//a reference to the toggle group we belong to. needed when we turn off the toggle component on collect
    private EventTrigger highlightedEventTrigger;

    /// <summary>
    /// Holds the trinket ID for socks and trinkets. It stays 0 for a doohickey, whose events match
    /// on DoohickeyType instead.
    /// </summary>
    int socksId;
    [SerializeField] private CollectionTextContainerController textContainer;//reference to the text container, so the text can be updated with relevant trinket

    /// <summary>
    /// Fills the serialized menuButtonPromptController field that is hidden from the inspector.
    /// collected, notCollected and gotLost need it to add or remove the equip prompt.
    /// </summary>
    public void preprocessHandler()
    {
        menuButtonPromptController = GetComponent<MenuButtonPromptController>();
    }

    void Start()
    {
        // Every non-doohickey object is cast to TrinketObject here, so socks and trinket assets
        // must be TrinketObject instances.
        if (scriptableObject.type != LocalizedScriptableObjectType.Doohickey)
        {

            socksId = ((TrinketObject)scriptableObject).trinketID;
        }
        // Socks and trinket collection share one handler because both match on the same trinket
        // ID.
        GameManager.onCollectSocks += collectSocksOrTrinketHandler;
        GameManager.onCollectTrinket += collectSocksOrTrinketHandler;
        GameManager.onLoseSocks += loseSocksHandler;
        GameManager.onAwardDoohickey += awardDoohickeyHandler;
        GameManager.onClearDoohickeys += clearDoohickeysHandler;

        animator = GetComponent<Animator>();
        
       
        // The Toggle is optional. Its group is saved so notCollected and gotLost can detach it and
        // collected can reattach it.
        if(GetComponent<Toggle>())
        {
            toggleComponent = GetComponent<Toggle>();
            toggleComponent.onValueChanged.AddListener(equipSocksHandler);
            savedToggleGroup = toggleComponent.group;
        }

        // The Select entry goes on an EventTrigger on this object or a parent, so highlighting the
        // slot updates the shared text container.
        highlightedEventTrigger = GetComponentInParent<EventTrigger>();

        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.Select;
        // Order of checks: a collected item or any doohickey shows its own text; otherwise a lost
        // item shows lostSocks; otherwise socks show hiddenSocks and trinkets show hiddenTrinket.
        entry.callback.AddListener((eventData) => { if (isCollected || scriptableObject.type == LocalizedScriptableObjectType.Doohickey) { textContainer.onHighlighted(scriptableObject); } else if (wasLost) { textContainer.onHighlighted(textContainer.lostSocks); } else { if (scriptableObject.type == LocalizedScriptableObjectType.Socks) { textContainer.onHighlighted(textContainer.hiddenSocks); } else { textContainer.onHighlighted(textContainer.hiddenTrinket); }; } });
        highlightedEventTrigger.triggers.Add(entry);


        //if the game is already in progress, we need to check it manually
        //in GameManager.cs we separately handle the trinkets that are collected midgame
        if(GameManager.currentGameData != null)
        {
            //check to see if we should be collected right off the bat
            if (scriptableObject.type == LocalizedScriptableObjectType.Socks && GameManager.currentGameData.socksCollectionStatus.ContainsKey(socksId) && GameManager.currentGameData.socksCollectionStatus[socksId] == true ||
                scriptableObject.type == LocalizedScriptableObjectType.Trinket && GameManager.currentGameData.trinketCollectionStatus.ContainsKey(socksId) && GameManager.currentGameData.trinketCollectionStatus[socksId] == true ||
                scriptableObject.type == LocalizedScriptableObjectType.Doohickey && GameManager.currentGameData.ownedDoohickies.Contains(((DoohickeyObject)scriptableObject).doohickeyType))
            {
                // Reached when the saved status for this ID is true for socks or a trinket, or
                // when the doohickey type is owned.
                collected();
            }
            else if (scriptableObject.type == LocalizedScriptableObjectType.Socks && GameManager.currentGameData.socksCollectionStatus.ContainsKey(socksId) && GameManager.currentGameData.socksCollectionStatus[socksId] == false)
            {
                // A socks entry that exists but is false means the sock was held and then lost; a
                // missing entry falls through to notCollected.
                gotLost();
            }
            else
            {
                notCollected();
            }

            //check to see if we should be equipped right off the bat
            if (scriptableObject.type == LocalizedScriptableObjectType.Socks && GameManager.currentGameData.currentEquippedSocks == socksId && toggleComponent)
            {
                // Setting isOn fires equipSocksHandler through onValueChanged, which switches the
                // toggle to the equipped animation triggers.
                toggleComponent.isOn = true;
            }
        }


        // Socks take the color of the level they were found in, indexed by foundInLevel; trinkets
        // and doohickeys use the shared trinket color.
        itemFrame.color = scriptableObject.type == LocalizedScriptableObjectType.Socks ? WidgetSatchelColors.LEVEL_COLORS[((TrinketObject)scriptableObject).foundInLevel] : WidgetSatchelColors.TRINKET_THEME;
        itemEmptyIcon.color = scriptableObject.type == LocalizedScriptableObjectType.Socks ? WidgetSatchelColors.LEVEL_COLORS[((TrinketObject)scriptableObject).foundInLevel] : WidgetSatchelColors.TRINKET_THEME;

        // The lost icon is optional and is only tinted when assigned.
        if (itemLostIcon)
        {
            itemLostIcon.color = scriptableObject.type == LocalizedScriptableObjectType.Socks ? WidgetSatchelColors.LEVEL_COLORS[((TrinketObject)scriptableObject).foundInLevel] : WidgetSatchelColors.TRINKET_THEME;
        }

        itemIcon.sprite = scriptableObject.sprite;

    }

    private void OnDestroy()
    {
        // Removes this slot from the static GameManager events so a destroyed slot is no longer
        // called.
        GameManager.onCollectSocks -= collectSocksOrTrinketHandler;
        GameManager.onCollectTrinket -= collectSocksOrTrinketHandler;
        GameManager.onLoseSocks -= loseSocksHandler;
        GameManager.onAwardDoohickey -= awardDoohickeyHandler;
        GameManager.onClearDoohickeys -= clearDoohickeysHandler;
    }

    void OnValidate()
    {

    }

    /// <summary>
    /// Shows the item icon, hides the empty and lost icons, rejoins the saved toggle group and adds
    /// the equip prompt. CollectionItemBootUppers also calls it.
    /// </summary>
    public void collected()
    {
        isCollected = true;
        itemEmptyIcon.gameObject.SetActive(false);

        if (itemLostIcon)
        {
            itemLostIcon.gameObject.SetActive(false);
        }

        itemIcon.gameObject.SetActive(true);


        if (toggleComponent)
        {
            toggleComponent.group = savedToggleGroup;
        }
        menuButtonPromptController.promptAddRemoveHandler(true, equipPrompt);
    }

    /// <summary>
    /// Shows the empty icon, detaches the toggle from its group and removes the equip prompt. It
    /// leaves wasLost as it is.
    /// </summary>
    void notCollected()
    {
        isCollected = false;
        itemEmptyIcon.gameObject.SetActive(true);

        if (itemLostIcon)
        {
            itemLostIcon.gameObject.SetActive(false);
        }

        itemIcon.gameObject.SetActive(false);

        if (toggleComponent)
        {
            toggleComponent.group = null;
        }

        menuButtonPromptController.promptAddRemoveHandler(false, equipPrompt);
    }

    /// <summary>
    /// Like notCollected, but shows the lost icon instead of the empty one and marks wasLost for
    /// the highlight text.
    /// </summary>
    void gotLost()
    {
        isCollected = false;
        wasLost = true;
        itemEmptyIcon.gameObject.SetActive(false);

        if (itemLostIcon)
        {
            itemLostIcon.gameObject.SetActive(true);
        }

        itemIcon.gameObject.SetActive(false);

        if (toggleComponent)
        {
            toggleComponent.group = null;
        }

        menuButtonPromptController.promptAddRemoveHandler(false, equipPrompt);
    }

    void collectSocksOrTrinketHandler(int id)
    {
        // Doohickeys keep socksId at 0, so the type check stops an ID of 0 from collecting them.
        if (scriptableObject.type != LocalizedScriptableObjectType.Doohickey && id == socksId)
        {
            collected();
        }
    }

    /// <summary>
    /// Called by the toggle's onValueChanged and by loseSocksHandler. Turning it on for a collected
    /// item announces the equip and swaps the toggle's animation triggers to the equipped set. For
    /// an uncollected item it plays Failed Equip and turns the toggle back off, which calls this
    /// again with false.
    /// </summary>
    public void equipSocksHandler(bool equip)
    {
        if(equip)
        {
            if (isCollected)
            {
                // The event is raised only when it has subscribers.
                if (GameManager.onEquipSocks != null)
                {
                    GameManager.onEquipSocks(socksId);
                }

                toggleComponent.animationTriggers.normalTrigger = "Equipped Normal";
                toggleComponent.animationTriggers.highlightedTrigger = "Equipped Highlighted";

                animator.SetTrigger("Equipped Highlighted");
            }
            else
            {
                animator.SetTrigger("Failed Equip");

                if (toggleComponent)
                {
                    toggleComponent.isOn = false;
                }
            }
        }
        else//unequip if necessary so animation goes back to normal
        {
            // Restores the default trigger names so later normal and highlight transitions stop
            // showing the equipped look.
            toggleComponent.animationTriggers.normalTrigger = "Normal";
            toggleComponent.animationTriggers.highlightedTrigger = "Highlighted";
            animator.SetTrigger("Normal");

            if (toggleComponent)
            {
                toggleComponent.isOn = false;
            }
            animator.StopPlayback();
        }
    }

    /// <summary>
    /// Unequips first so the animation returns to normal, then shows the lost look.
    /// </summary>
    public void loseSocksHandler(int _socksId)
    {
        if(_socksId == socksId)
        {

            equipSocksHandler(false);

            gotLost();
        }
    }

    void awardDoohickeyHandler(DoohickeyType doohickeyType)
    {
        // Doohickeys match on DoohickeyType rather than on an ID.
        if (scriptableObject.type == LocalizedScriptableObjectType.Doohickey && doohickeyType == ((DoohickeyObject)scriptableObject).doohickeyType)
        {
            collected();
        }
    }

    void clearDoohickeysHandler()
    {
        // Clearing resets every doohickey slot to not collected; sock and trinket slots ignore it.
        if (scriptableObject.type == LocalizedScriptableObjectType.Doohickey)
        {
            notCollected();
        }
    }
}
